/*
 * A horizontal row of a 120-wide label and an 80-wide text box, exposing only their text. Nothing
 * here parses the field, so any number conversion is left to whoever reads TxbxText.
 */
using System.Windows;
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewIndikators
{
    /// <summary>
    /// Числовой параметр линии: подпись и поле.
    /// </summary>
    public class ItemStplTxbx : UserControl
    {
        private readonly TextBlock _txbl = new TextBlock { Width = 120, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox _txbx = new TextBox { Width = 80 };

        public ItemStplTxbx()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 3) };
            panel.Children.Add(_txbl);
            panel.Children.Add(_txbx);
            Content = panel;
        }

        public string TxblText
        {
            get => _txbl.Text;
            set => _txbl.Text = value;
        }

        public string TxbxText
        {
            get => _txbx.Text;
            set => _txbx.Text = value;
        }
    }
}
