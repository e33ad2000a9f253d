using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExRadioButton : RadioButton
    {
        #region Dependency properties

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius),
                typeof(CornerRadius), typeof(ExRadioButton),new PropertyMetadata(default(CornerRadius)));
        #endregion
        


        #region Props
        
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        

        #endregion
    }
}
