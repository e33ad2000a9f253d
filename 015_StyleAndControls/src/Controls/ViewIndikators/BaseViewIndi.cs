/*
 * Builds a group box holding a vertical panel: first the period and type row, collapsed at start,
 * then a panel of child elements. Callers fill the type combo through CmbxTypeIntervalItemSource,
 * reveal the row with VisibleTimeFrame, and append lines through StplChildren. GetShildrenStplBase
 * returns that same children collection, so the added lines can later be walked or changed.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace StyleAndControls.Controls.ViewIndikators
{
    /// <summary>
    /// Группа настроек одного индикатора: заголовок, период и тип таймфрейма (скрыты, пока не вызван
    /// VisibleTimeFrame) и добавленные через StplChildren линии.
    /// </summary>
    public class BaseViewIndi : UserControl
    {
        private readonly GroupBox _gpbx = new GroupBox { Margin = new Thickness(0, 0, 0, 5) };
        /// <summary>
        /// Collapsed rather than Hidden, so the row takes no space until VisibleTimeFrame is
        /// called. Nothing here collapses it again.
        /// </summary>
        private readonly StackPanel _stplTimeFrame = new StackPanel { Orientation = Orientation.Horizontal, Visibility = Visibility.Collapsed, Margin = new Thickness(0, 0, 0, 5) };
        private readonly TextBox _txbxInterval = new TextBox { Width = 50, Margin = new Thickness(0, 0, 5, 0) };
        private readonly ComboBox _cmbxTypeInterval = new ComboBox { MinWidth = 90 };
        private readonly StackPanel _stpl = new StackPanel();

        public BaseViewIndi()
        {
            _stplTimeFrame.Children.Add(_txbxInterval);
            _stplTimeFrame.Children.Add(_cmbxTypeInterval);
            var panel = new StackPanel();
            panel.Children.Add(_stplTimeFrame);
            panel.Children.Add(_stpl);
            _gpbx.Content = panel;
            Content = _gpbx;
        }

        /// <summary>
        /// Имя индикатора, по которому его настройки находят эту группу.
        /// </summary>
        public string GpbxName { get; set; }

        public string GpbxHeader
        {
            // Reads back null if the header was set to anything other than a string.
            get => _gpbx.Header as string;
            set => _gpbx.Header = value;
        }

        public string TxbxIntervalText
        {
            get => _txbxInterval.Text;
            set => _txbxInterval.Text = value;
        }

        public IEnumerable CmbxTypeIntervalItemSource
        {
            get => _cmbxTypeInterval.ItemsSource;
            set => _cmbxTypeInterval.ItemsSource = value;
        }

        /// <summary>
        /// Index and item are two views of one selection: setting either changes the other, and -1
        /// or null means nothing is selected.
        /// </summary>
        public int CmbxTypeIntervalSelectedIndex
        {
            get => _cmbxTypeInterval.SelectedIndex;
            set => _cmbxTypeInterval.SelectedIndex = value;
        }

        public object CmbxTypeIntervalSelectedItem
        {
            get => _cmbxTypeInterval.SelectedItem;
            set => _cmbxTypeInterval.SelectedItem = value;
        }

        public void VisibleTimeFrame()
        {
            _stplTimeFrame.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Каждое присваивание добавляет элемент (линию индикатора) в группу.
        /// </summary>
        public UIElement StplChildren
        {
            set => _stpl.Children.Add(value);
        }

        /// <summary>
        /// Returns the live collection, not a copy, so removing from it removes lines from the
        /// group.
        /// </summary>
        public UIElementCollection GetShildrenStplBase()
        {
            return _stpl.Children;
        }
    }
}
