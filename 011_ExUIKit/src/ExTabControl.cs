/*
 * Tab control that adds a CornerRadius property for its template. The property is registered
 * without default metadata, so it starts as an all-zero CornerRadius.
 */
namespace Ex.UI.Kit
{
    using System.Windows;
    using System.Windows.Controls;

    public class ExTabControl : TabControl
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius), typeof(ExTabControl));

        public ExTabControl()
        {
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }
    }
}
