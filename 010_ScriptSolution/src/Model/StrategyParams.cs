namespace ScriptSolution.Model
{
    /// <summary>
    /// One entry of the strategy list file (ListStrategy.xml).
    /// </summary>
    public class StrategyParams
    {
    }
}
