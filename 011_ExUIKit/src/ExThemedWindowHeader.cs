/*
 * Themed window header whose Width follows its enclosing ExWindow. When its template is applied,
 * it binds Width through a multi-binding to the window's ActualWidth, Margin, WindowState and
 * ShowInTaskbar. The nested converter turns those four values into a header width. Headers inside
 * themed message box windows are left unbound.
 */
namespace Ex.UI.Kit
{
    using System;
    using System.Globalization;
    using DevExpress.Xpf.Bars.Native;
    using DevExpress.Xpf.Core;

    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class ExThemedWindowHeader : ThemedWindowHeader
    {
        private ExWindow exWindow;

        public override void OnApplyTemplate()
        {
            this.SetBindings();
        }

        public ExWindow ExWindow
        {
            get
            {
                // The enclosing ExWindow is looked up once and cached. A null result is not
                // cached, so the lookup repeats until a window is found.
                return this.exWindow ?? (this.exWindow = this.ExGetWindow());
            }
        }

        private ExWindow ExGetWindow()
        {
            return TreeHelper.GetParent<ExWindow>(this);
        }

        private void SetBindings()
        {
            if (this.Window is ThemedMessageBoxWindow)
            {
                return;
            }

            // The order of the bindings matters: the converter reads value[0] as the width, [1] as
            // the margin, [2] as the window state and [3] as the taskbar flag.
            MultiBinding widthMultiBinding =
                new MultiBinding() { Converter = new ExWindowHeaderWidthConverterExtension() };

            widthMultiBinding.Bindings.Add(
                new Binding()
                {
                    Source = this.ExWindow,
                    Path = new PropertyPath("ActualWidth"),
                });

            widthMultiBinding.Bindings.Add(
                new Binding()
                {
                    Source = this.ExWindow,
                    Path = new PropertyPath("Margin"),
                });

            widthMultiBinding.Bindings.Add(
                new Binding()
                {
                    Source = this.ExWindow,
                    Path = new PropertyPath("WindowState"),
                });

            widthMultiBinding.Bindings.Add(
                new Binding()
                {
                    Source = this.ExWindow,
                    Path = new PropertyPath("ShowInTaskbar"),
                });

            this.SetBinding(WidthProperty, widthMultiBinding);
        }

        public class ExWindowHeaderWidthConverterExtension : MarkupExtension, IMultiValueConverter
        {
            public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
            {
                // Inputs that are still UnsetValue fall back to a width of 0, a zero thickness,
                // the Normal state and false.
                double width = 0.0;
                Thickness margin = new Thickness();
                WindowState state = WindowState.Normal;
                var showInTaskBar = false;

                if (value[0] != DependencyProperty.UnsetValue)
                {
                    width = (double)value[0];
                }

                if (value[1] != DependencyProperty.UnsetValue)
                {
                    margin = (Thickness)value[1];
                }

                if (value[2] != DependencyProperty.UnsetValue)
                {
                    state = (WindowState)value[2];
                }

                if (value[3] != DependencyProperty.UnsetValue)
                {
                    showInTaskBar = (bool)value[3];
                }

                // Example: ActualWidth 1000 with a margin of 5 left and right gives 1010 in the
                // Normal state. Maximized with no margin gives 1000 minus 16, which is 984. The
                // result never drops below SystemParameters.MinimumWindowWidth.
                if (state == WindowState.Maximized)
                {
                    width -= 16;
                }

                // A minimized window that is not shown in the taskbar gets a fixed width of 160.
                if (state == WindowState.Minimized && !showInTaskBar)
                {
                    return 160.0;
                }

                return Math.Max(width + margin.Left + margin.Right, SystemParameters.MinimumWindowWidth);
            }

            /// <summary>
            /// The binding is one-way, so converting back throws NotImplementedException.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Returns itself, so the converter can also be written as a markup extension in XAML.
            /// </summary>
            public override object ProvideValue(IServiceProvider serviceProvider) => this;
        }
    }
}
