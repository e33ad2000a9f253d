/*
 * One plain TextBox serves both as the stored Txbx and as the row's editor.
 */
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Строковый параметр.
    /// </summary>
    public class ItemLbxTxbxString : ItemLbxTxbxBase
    {
        public ItemLbxTxbxString() : base(new TextBox())
        {
            SetEditor(Txbx);
        }
    }
}
