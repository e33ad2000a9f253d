/*
 * A horizontal row of a 120-wide label and a combo box. The chosen value goes in and out as text,
 * matched against each item's ToString.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewIndikators
{
    /// <summary>
    /// Параметр линии с выбором из списка; выбранный элемент передаётся строкой.
    /// </summary>
    public class ItemStplCmbx : UserControl
    {
        private readonly TextBlock _txbl = new TextBlock { Width = 120, VerticalAlignment = VerticalAlignment.Center };
        private readonly ComboBox _cmbx = new ComboBox { MinWidth = 80 };

        public ItemStplCmbx()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 3) };
            panel.Children.Add(_txbl);
            panel.Children.Add(_cmbx);
            Content = panel;
        }

        public string TxblText
        {
            get => _txbl.Text;
            set => _txbl.Text = value;
        }

        public IEnumerable CmbxSource
        {
            get => _cmbx.ItemsSource;
            set => _cmbx.ItemsSource = value;
        }

        public int SelectedInex
        {
            get => _cmbx.SelectedIndex;
            set => _cmbx.SelectedIndex = value;
        }

        /// <summary>
        /// Выбирает элемент с таким текстом; текст, которого нет в списке, оставляет прежний выбор.
        /// </summary>
        public string SelectedItem
        {
            // No selection gives null.
            get => _cmbx.SelectedItem?.ToString();
            set
            {
                // Walks Items, which reflect ItemsSource, so CmbxSource must be set before this
                // value. The first item whose ToString equals the text wins: with items Close and
                // Open, "Open" selects the second. A null value matches a null item.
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
