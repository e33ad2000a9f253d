/*
 * Lays out a row of two equal-width columns: the caption on the left and, once a subclass calls
 * SetEditor, its editor on the right.
 */
using System.Windows;
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Строка списка параметров робота: подпись с подсказкой слева, поле ввода справа.
    /// </summary>
    public abstract class ItemLbxBase : UserControl
    {
        private readonly TextBlock _txbl = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0) };
        private readonly Grid _grid = new Grid { Margin = new Thickness(0, 0, 0, 5) };

        protected ItemLbxBase()
        {
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _grid.Children.Add(_txbl);
            Content = _grid;
        }

        protected void SetEditor(UIElement editor)
        {
            // Puts the editor in the right column; the caption stays in column 0 by default.
            Grid.SetColumn(editor, 1);
            _grid.Children.Add(editor);
        }

        public string TxblText
        {
            get => _txbl.Text;
            set => _txbl.Text = value;
        }

        public string TxblToolTipText
        {
            get => _txbl.ToolTip as string;
            // An empty tooltip text clears the tooltip, so no empty popup appears and the getter
            // then returns null.
            set => _txbl.ToolTip = string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
