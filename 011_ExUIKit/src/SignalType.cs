namespace Ex.UI.Kit
{
    /// <summary>
    /// Connection signal shown by ExSignal: Empty when not connecting, Orange when nothing is
    /// connected, Yelow when some terminals are not connected, Green when all are.
    /// </summary>
    public enum SignalType
    {
        Empty,
        Orange,
        Yelow,
        Green
    }
}
