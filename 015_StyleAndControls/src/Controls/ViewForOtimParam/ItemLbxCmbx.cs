using System.Collections;
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Параметр-выбор из списка; выбранный элемент передаётся строкой.
    /// </summary>
    public class ItemLbxCmbx : ItemLbxBase
    {
        private readonly ComboBox _cmbx = new ComboBox();

        public ItemLbxCmbx()
        {
            SetEditor(_cmbx);
        }

        public IEnumerable CmbxSource
        {
            get => _cmbx.ItemsSource;
            set => _cmbx.ItemsSource = value;
        }

        /// <summary>
        /// Выбирает элемент с таким текстом; текст, которого нет в списке, выбор не меняет.
        /// </summary>
        public string SelectedItem
        {
            get => _cmbx.SelectedItem?.ToString();
            set
            {
                foreach (var item in _cmbx.Items)
                    if (item?.ToString() == value)
                    {
                        _cmbx.SelectedItem = item;
                        return;
                    }
            }
        }
    }
}
