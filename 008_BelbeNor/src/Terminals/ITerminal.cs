namespace BelbeNor.Terminals
{
    /// <summary>
    /// A terminal adapter whose settings view edits its connections.
    /// </summary>
    public interface ITerminal
    {
    }
}
