using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Числовой параметр: текст поля читает вызывающий (Convert.ToDouble).
    /// </summary>
    public class ItemLbxTxbx : ItemLbxTxbxBase
    {
        public ItemLbxTxbx() : base(new TextBox())
        {
            SetEditor(Txbx);
        }
    }
}
