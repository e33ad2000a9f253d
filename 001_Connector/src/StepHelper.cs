using System;

namespace Connector
{
    /// <summary>
    /// Decimal places of an exchange step (price tick or lot step): 0.001 gives 3, 0.5 gives 1,
    /// and a whole step such as 1 or 10 gives 0.
    /// </summary>
    public static class StepHelper
    {
        public static int GetDecimalCount(decimal step)
        {
            var count = 0;
            while (step != Math.Floor(step))
            {
                step *= 10;
                count++;
            }
            return count;
        }
    }
}
