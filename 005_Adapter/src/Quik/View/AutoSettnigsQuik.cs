/*
 * Builds a small dialog in code, with no XAML: two text boxes, a check box and an Ok button
 * stacked in a panel and filled from the item's current values. The window sizes itself to fit
 * that content.
 */
using System.Windows;
using System.Windows.Controls;
using Adapter.Model;

namespace Adapter.Quik.View
{
    /// <summary>
    /// Settings of one QUIK terminal: name, folder and whether it is a 64-bit QUIK. Tag is true once saved.
    /// </summary>
    internal class AutoSettnigsQuik : Window
    {
        public AutoSettnigsQuik(QuikClass quik, QuikItem item)
        {
            var name = new TextBox { Text = item.Name, Margin = new Thickness(4) };
            var path = new TextBox { Text = item.Path, Margin = new Thickness(4) };
            var is64 = new CheckBox { Content = "QUIK x64", IsChecked = item.Is64Bit, Margin = new Thickness(4) };
            var ok = new Button { Content = "Ok", IsDefault = true, Margin = new Thickness(4) };
            // Only Ok writes the edits back, so closing any other way leaves the item unchanged
            // and Tag false; an unset check box counts as false, and IsDefault lets Enter press
            // Ok.
            ok.Click += (s, e) =>
            {
                item.Name = name.Text;
                item.Path = path.Text;
                item.Is64Bit = is64.IsChecked == true;
                Tag = true;
                Close();
            };
            var panel = new StackPanel { MinWidth = 320 };
            panel.Children.Add(name);
            panel.Children.Add(path);
            panel.Children.Add(is64);
            panel.Children.Add(ok);
            Content = panel;
            Title = "QUIK";
            Tag = false;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
