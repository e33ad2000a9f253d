/*
 * Makes a WPF combo box open its drop-down from the keyboard and on focus. A key press opens the
 * list, and gaining focus reopens it while IsKeepOpenPopup is set. Losing focus clears that flag,
 * so the reopen-on-focus lasts only until the control next loses focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ex.UI.Kit
{
    public class ExCustomComboBox : ComboBox
    {
        public static readonly DependencyProperty IsKeepOpenPopupProperty
            = DependencyProperty.Register(nameof(IsKeepOpenPopup), typeof(bool), typeof(ExCustomComboBox), new PropertyMetadata(false));

        public bool IsKeepOpenPopup
        {
            get => (bool)GetValue(IsKeepOpenPopupProperty);
            set => SetValue(IsKeepOpenPopupProperty, value);
        }

        public ExCustomComboBox()
        {
            this.GotFocus += ExCustomComboBox_GotFocus;
            this.LostFocus += ExCustomComboBox_LostFocus;
            this.KeyDown += ExCustomComboBox_KeyDown;
        }

        /// <summary>
        /// Only KeyDown events that reach this handler unhandled open the list; keys the combo box
        /// marks handled itself never arrive here.
        /// </summary>
        private void ExCustomComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            this.IsDropDownOpen = true;
        }

        private void ExCustomComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.IsKeepOpenPopup = false;
        }

        private void ExCustomComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.IsKeepOpenPopup)
            {
                IsDropDownOpen = true;
            }
        }
    }
}
