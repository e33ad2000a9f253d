using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ThemedWindow = DevExpress.Xpf.Core.ThemedWindow;

namespace Ex.UI.Kit
{
    public class ExTextBox : TextBox
    {
        #region Value converter
        
        public static ExTextBox.LabelMarginBuilder LabelMarginConverter = new ExTextBox.LabelMarginBuilder();

        #endregion
        #region Dependency properties

        public static readonly DependencyProperty CornerRadiusProperty =
                    DependencyProperty.Register(nameof(CornerRadius),
                        typeof(CornerRadius), typeof(ExTextBox), new PropertyMetadata(default(CornerRadius)));

        public static readonly DependencyProperty LabelProperty =
                    DependencyProperty.Register(nameof(Label),typeof(string),typeof(ExTextBox));

        public static readonly DependencyProperty PlaceholderProperty =
                    DependencyProperty.Register(nameof(Placeholder),typeof(string),typeof(ExTextBox));

        public static readonly DependencyProperty IsSquareProperty =
                    DependencyProperty.Register(nameof(IsSquare),typeof(bool),typeof(ExTextBox));
        
        public static readonly DependencyProperty DenseMarginProperty =
                    DependencyProperty.Register(nameof(DenseMargin),typeof(bool),typeof(ExTextBox));
        #endregion

        #region Props

        
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        
        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
        
        public bool IsSquare
        {
            get => (bool)GetValue(IsSquareProperty);
            set => SetValue(IsSquareProperty, value);
        }
        
        public bool DenseMargin
        {
            get => (bool)GetValue(DenseMarginProperty);
            set => SetValue(DenseMarginProperty, value);
        }


        #endregion



        #region Value converters

        public class LabelMarginBuilder : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value is double h)
                    return new Thickness(9, -(h / 2), 0, 0);
                return null;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        
        
    }
}
