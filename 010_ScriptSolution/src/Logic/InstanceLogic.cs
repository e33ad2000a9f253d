namespace ScriptSolution.Logic
{
    /// <summary>
    /// Running instance of a strategy's logic, kept on its catalog entry.
    /// </summary>
    public class InstanceLogic
    {
    }
}
