/*
 * Clips the border's content to its rounded corners. It does this by using as its opacity mask a
 * black border whose corner radius, height and width follow this border's own through one-way
 * bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Data;

namespace Ex.UI.Kit
{
    public class ExBorder : Border
    {
        public ExBorder()
        {
            var maskElement = new Border
            {
                Background = Brushes.Black,
                SnapsToDevicePixels = true
            };

            maskElement.SetBinding(CornerRadiusProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(CornerRadius)),
                Mode = BindingMode.OneWay
            });

            // The mask binds to ActualHeight and ActualWidth rather than Height and Width, so it
            // tracks the laid-out size even when no explicit size is set on this border.
            maskElement.SetBinding(HeightProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(ActualHeight)),
                Mode = BindingMode.OneWay
            });

            maskElement.SetBinding(WidthProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(ActualWidth)),
                Mode = BindingMode.OneWay
            });

            this.OpacityMask = new VisualBrush(maskElement);
        }
    }
}
