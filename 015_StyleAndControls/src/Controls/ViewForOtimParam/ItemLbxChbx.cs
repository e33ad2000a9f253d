/*
 * Parameter row whose editor is a check box.
 */
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Логический параметр.
    /// </summary>
    public class ItemLbxChbx : ItemLbxBase
    {
        private readonly CheckBox _chbx = new CheckBox();

        public ItemLbxChbx()
        {
            SetEditor(_chbx);
        }

        public bool ChbxChecked
        {
            // An unset (null) check state reads as false.
            get => _chbx.IsChecked == true;
            set => _chbx.IsChecked = value;
        }
    }
}
