namespace Ex.UI.Kit
{
    /// <summary>
    /// Layout of the ExSimpleTableManager buttons.
    /// </summary>
    public enum ManagementButtonsType
    {
        Type1
    }
}
