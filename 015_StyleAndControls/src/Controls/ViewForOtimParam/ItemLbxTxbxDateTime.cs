namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Параметр-время суток в поле с маской "00:00:00".
    /// </summary>
    public class ItemLbxTxbxDateTime : ItemLbxTxbxBase
    {
        public ItemLbxTxbxDateTime() : base(new MyMaskedTextBox())
        {
            SetEditor(Txbx);
        }
    }
}
