namespace BelbeNor.Robot
{
    /// <summary>
    /// Statistics of a robot's deals.
    /// </summary>
    public interface IStatistic
    {
    }
}
