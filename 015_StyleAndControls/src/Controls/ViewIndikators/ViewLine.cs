/*
 * Stacks a bold header over an indented panel that collects field rows. StplChildren appends to
 * that panel, and GetShildrenStpl returns its live collection for reading or changing rows.
 */
using System.Windows;
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewIndikators
{
    /// <summary>
    /// Линия индикатора: заголовок и добавленные через StplChildren поля её параметров.
    /// </summary>
    public class ViewLine : UserControl
    {
        private readonly TextBlock _header = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 3) };
        private readonly StackPanel _stpl = new StackPanel { Margin = new Thickness(10, 0, 0, 5) };

        public ViewLine()
        {
            var panel = new StackPanel();
            panel.Children.Add(_header);
            panel.Children.Add(_stpl);
            Content = panel;
        }

        public string Header
        {
            get => _header.Text;
            set => _header.Text = value;
        }

        /// <summary>
        /// Collapsed lets the fields move up into the header's space; Hidden keeps that space
        /// empty.
        /// </summary>
        public Visibility VisibleHeader
        {
            get => _header.Visibility;
            set => _header.Visibility = value;
        }

        /// <summary>
        /// Каждое присваивание добавляет поле в линию.
        /// </summary>
        public UIElement StplChildren
        {
            // WPF throws when an element that already has a parent is added, so each element can
            // be assigned only once.
            set => _stpl.Children.Add(value);
        }

        public UIElementCollection GetShildrenStpl()
        {
            return _stpl.Children;
        }
    }
}
