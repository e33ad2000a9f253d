using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExListBox : ListBox
    {
        #region Dependency properties

        public static readonly DependencyProperty IsAllProperty =
            DependencyProperty.Register(nameof(IsAll), typeof(bool), typeof(ExListBox), new PropertyMetadata(true));

        public static readonly DependencyProperty IsOnlySpotProperty =
            DependencyProperty.Register(nameof(IsOnlySpot), typeof(bool), typeof(ExListBox), new PropertyMetadata(false));

        public static readonly DependencyProperty IsOnlyFutureProperty =
            DependencyProperty.Register(nameof(IsOnlyFuture), typeof(bool), typeof(ExListBox), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedAllProperty =
            DependencyProperty.Register(nameof(SelectedAll), typeof(bool), typeof(ExListBox), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectAllContentProperty =
            DependencyProperty.Register(nameof(SelectAllContent), typeof(string), typeof(ExListBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsAllContentProperty =
            DependencyProperty.Register(nameof(IsAllContent), typeof(string), typeof(ExListBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsOnlySpotContentProperty =
            DependencyProperty.Register(nameof(IsOnlySpotContent), typeof(string), typeof(ExListBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsOnlyFuturesContentProperty =
            DependencyProperty.Register(nameof(IsOnlyFuturesContent), typeof(string), typeof(ExListBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty QuantityAllProperty = DependencyProperty.Register(
                                                                        nameof(QuantityAll), typeof(int), typeof(ExListBox), new PropertyMetadata()); 

        public static readonly DependencyProperty QuantitySelectedProperty = DependencyProperty.Register(
                                                                            nameof(QuantitySelected), typeof(int), typeof(ExListBox), new PropertyMetadata());

        #endregion


        #region Props
        
        public bool IsAll
        {
            get => (bool)GetValue(IsAllProperty);
            set => SetValue(IsAllProperty, value);
        }

        public bool IsOnlySpot
        {
            get => (bool)GetValue(IsOnlySpotProperty);
            set => SetValue(IsOnlySpotProperty, value);
        }

        public bool IsOnlyFuture
        {
            get => (bool)GetValue(IsOnlyFutureProperty);
            set => SetValue(IsOnlyFutureProperty, value);
        }

        public bool SelectedAll
        {
            get => (bool)GetValue(SelectedAllProperty);
            set => SetValue(SelectedAllProperty, value);
        }

        public string SelectAllContent
        {
            get => (string)GetValue(SelectAllContentProperty);
            set => SetValue(SelectAllContentProperty, value);
        }

        public string IsAllContent
        {
            get => (string)GetValue(IsAllContentProperty);
            set => SetValue(IsAllContentProperty, value);
        }

        public string IsOnlySpotContent
        {
            get => (string)GetValue(IsOnlySpotContentProperty);
            set => SetValue(IsOnlySpotContentProperty, value);
        }

        public string IsOnlyFuturesContent
        {
            get => (string)GetValue(IsOnlyFuturesContentProperty);
            set => SetValue(IsOnlyFuturesContentProperty, value);
        }

        public int QuantityAll
        {
            get => (int)GetValue(QuantityAllProperty);
            set => SetValue(QuantityAllProperty, value);
        }

        public int QuantitySelected
        {
            get => (int)GetValue(QuantitySelectedProperty);
            set => SetValue(QuantitySelectedProperty, value);
        }

        #endregion
    }
}
