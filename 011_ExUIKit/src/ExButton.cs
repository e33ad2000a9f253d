using DevExpress.Xpf.Core.Internal;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ex.UI.Kit
{
    public class ExButton : Button
    {        
        #region Dependency properties

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(ExButton));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(ExButton));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(ImageSource), typeof(ExButton));

        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register(nameof(IconWidth), typeof(double), typeof(ExButton), new PropertyMetadata(13.0d));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register(nameof(IconHeight), typeof(double), typeof(ExButton), new PropertyMetadata(13.0d));

        public static readonly DependencyProperty ActiveBackgroundProperty =
            DependencyProperty.Register(nameof(ActiveBackground), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty DisabledBackgroundProperty =
            DependencyProperty.Register(nameof(DisabledBackground), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty HoveredBackgroundProperty =
            DependencyProperty.Register(nameof(HoveredBackground), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty ActiveForegroundProperty =
            DependencyProperty.Register(nameof(ActiveForeground), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty DisabledForegroundProperty =
            DependencyProperty.Register(nameof(DisabledForeground), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty HoveredForegroundProperty =
            DependencyProperty.Register(nameof(HoveredForeground), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty ActiveBorderProperty =
            DependencyProperty.Register(nameof(ActiveBorder), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty DisabledBorderProperty =
            DependencyProperty.Register(nameof(DisabledBorder), typeof(Brush), typeof(ExButton));

        public static readonly DependencyProperty HoveredBorderProperty =
            DependencyProperty.Register(nameof(HoveredBorder), typeof(Brush), typeof(ExButton));

        #endregion

        #region Props

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        [TypeConverter(typeof(SvgImageSourceConverter))]
        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public double IconWidth
        {
            get => (double)GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        public double IconHeight
        {
            get => (double)GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        public Brush ActiveBackground
        {
            get => (Brush)GetValue(ActiveBackgroundProperty);
            set => SetValue(ActiveBackgroundProperty, value);
        }

        public Brush DisabledBackground
        {
            get => (Brush)GetValue(DisabledBackgroundProperty);
            set => SetValue(DisabledBackgroundProperty, value);
        }

        public Brush HoveredBackground
        {
            get => (Brush)GetValue(HoveredBackgroundProperty);
            set => SetValue(HoveredBackgroundProperty, value);
        }

        public Brush ActiveForeground
        {
            get => (Brush)GetValue(ActiveForegroundProperty);
            set => SetValue(ActiveForegroundProperty, value);
        }

        public Brush DisabledForeground
        {
            get => (Brush)GetValue(DisabledForegroundProperty);
            set => SetValue(DisabledForegroundProperty, value);
        }

        public Brush HoveredForeground
        {
            get => (Brush)GetValue(HoveredForegroundProperty);
            set => SetValue(HoveredForegroundProperty, value);
        }

        public Brush ActiveBorder
        {
            get => (Brush)GetValue(ActiveBorderProperty);
            set => SetValue(ActiveBorderProperty, value);
        }

        public Brush DisabledBorder
        {
            get => (Brush)GetValue(DisabledBorderProperty);
            set => SetValue(DisabledBorderProperty, value);
        }

        public Brush HoveredBorder
        {
            get => (Brush)GetValue(HoveredBorderProperty);
            set => SetValue(HoveredBorderProperty, value);
        }

        #endregion
    }
}
