using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExProgressBar : ProgressBar
    {
        #region Dependency properties

        public static readonly DependencyProperty ProgressBarTextProperty = DependencyProperty.Register(
            nameof(ProgressBarText), typeof(string), typeof(ExProgressBar), new PropertyMetadata(default(string))); 

        #endregion
        

        #region Props

        public string ProgressBarText
        {
            get => (string)GetValue(ProgressBarTextProperty);
            set => SetValue(ProgressBarTextProperty,value);
        }

        #endregion
        
    }
}
