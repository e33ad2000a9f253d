using DevExpress.Xpf.Core.Internal;
using System.Windows;
using System.Windows.Controls;
using ThemedWindow = DevExpress.Xpf.Core.ThemedWindow;

namespace Ex.UI.Kit
{
    public class ExCheckBox : CheckBox
    {
        #region Dependency properties       

        public static readonly DependencyProperty InActiveBrushProperty =
            DependencyProperty.Register(nameof(InActiveBrush), typeof(System.Windows.Media.Brush), typeof(ExCheckBox));

        public static readonly DependencyProperty ActiveBrushProperty =
            DependencyProperty.Register(nameof(ActiveBrush), typeof(System.Windows.Media.Brush), typeof(ExCheckBox));

        public static readonly DependencyProperty ContentMarginProperty =
                    DependencyProperty.Register(nameof(ContentMargin), typeof(Thickness), typeof(ExCheckBox));

        #endregion
        #region Props

        public System.Windows.Media.Brush InActiveBrush
        {
            get => (System.Windows.Media.Brush)GetValue(InActiveBrushProperty);
            set => SetValue(InActiveBrushProperty, value);
        }

        public System.Windows.Media.Brush ActiveBrush
        {
            get => (System.Windows.Media.Brush)GetValue(ActiveBrushProperty);
            set => SetValue(ActiveBrushProperty, value);
        }

        public Thickness ContentMargin
        {
            get => (Thickness)GetValue(ContentMarginProperty);
            set => SetValue(ContentMarginProperty, value);
        }

        #endregion
    }
}
