using DevExpress.Xpf.Core.Internal;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ex.UI.Kit
{
    public class ExSignal : Label
    {
        #region Dependency properties

        public static readonly DependencyProperty PingProperty =
            DependencyProperty.Register(nameof(Ping), typeof(string), typeof(ExSignal));

        public static readonly DependencyProperty SignalTypeProperty =
            DependencyProperty.Register(nameof(SignalType), typeof(SignalType), typeof(ExSignal));

        public static readonly DependencyProperty SignalImageSourceProperty = DependencyProperty.Register(nameof(SignalImageSource), typeof(ImageSource), typeof(ExSignal));

        #endregion

        #region Props

        public string Ping
        {
            get => (string)GetValue(PingProperty);
            set => SetValue(PingProperty, value);
        }

        public SignalType SignalType
        {
            get => (SignalType)GetValue(SignalTypeProperty);
            set => SetValue(SignalTypeProperty, value);
        }

        [TypeConverter(typeof(SvgImageSourceConverter))]
        public ImageSource SignalImageSource
        {
            get => (ImageSource)GetValue(SignalImageSourceProperty);
            set => SetValue(SignalImageSourceProperty, value);
        }

        #endregion

    }
}
