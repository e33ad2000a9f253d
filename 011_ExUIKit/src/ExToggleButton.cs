using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExToggleButton : CheckBox
    {

        #region Dependency properties
      
        

        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register(nameof(ContentMargin), typeof(Thickness), typeof(ExToggleButton));

        #endregion
        #region Props

        public Thickness ContentMargin
        {
            get => (Thickness)GetValue(ContentMarginProperty);
            set => SetValue(ContentMarginProperty, value);
        }

        #endregion
    }
}
