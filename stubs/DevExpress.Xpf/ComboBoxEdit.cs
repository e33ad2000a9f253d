// Stand-in for DevExpress WPF: ComboBoxEdit over the plain WPF ComboBox.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
        private int _lastIndex = -1;

        /// <summary>
        /// Raised when the selected index changes.
        /// </summary>
        public event RoutedEventHandler SelectedIndexChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedIndex == _lastIndex)
                return;
            _lastIndex = SelectedIndex;
            SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
        }
    }
}
