/*
 * Menu used as a toolbar. It adds a CornerRadius property for its template, which defaults to
 * square corners.
 */
namespace Ex.UI.Kit
{
    using System.Windows;
    using System.Windows.Controls;

    public class ExToolBar : Menu
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius), typeof(ExToolBar), new FrameworkPropertyMetadata(new CornerRadius(0)));

        public ExToolBar()
        {
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }
    }
}
