namespace Ex.UI.Kit
{
    /// <summary>
    /// Kind of an ExSimpleTable column: Text shows the bound value in every row; Binding shows it,
    /// with its own colours and weight, only in rows whose BindingColumnPropertyName property
    /// equals BindingColumnPropertyValue.
    /// </summary>
    public enum ExSimpleTableColumnType
    {
        Text,
        Binding
    }
}
