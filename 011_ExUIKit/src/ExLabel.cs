using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExLabel : Label
    {
        #region Dependency properties

        public static readonly DependencyProperty ForcedZoomProperty =
            DependencyProperty.Register(nameof(ForcedZoom), typeof(bool), typeof(ExLabel));
        #endregion

        #region Props

        public bool ForcedZoom
        {
            get => (bool)GetValue(ForcedZoomProperty);
            set => SetValue(ForcedZoomProperty, value);
        }
        #endregion
    }
}
