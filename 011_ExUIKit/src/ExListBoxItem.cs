using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExListBoxItem : ListBoxItem
    {
        #region Dependency properties
        public static readonly DependencyProperty ItemContentProperty = DependencyProperty.Register(
            nameof(ItemContent), typeof(string), typeof(ExListBoxItem), new PropertyMetadata(default(string)));

        #endregion

        #region Props
        public string ItemContent
        {
            get => (string)GetValue(ItemContentProperty);
            set => SetValue(ItemContentProperty, value);
        }
        #endregion
    }
}
