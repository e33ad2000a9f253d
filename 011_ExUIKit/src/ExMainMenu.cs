/*
 * Vertical main menu that switches between a compact and a full layout. Executing
 * ToggleCompactMode on the menu or on an element inside it flips IsCompact. Each change of
 * IsCompact moves the control into the "Compact" or "Full" visual state with transitions, and the
 * template restyles it from there.
 */
namespace Ex.UI.Kit
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class ExMainMenu : Menu
    {
        public static readonly Duration AnimateDuration = new Duration(TimeSpan.FromMilliseconds(200));
        public static readonly RoutedCommand ToggleCompactMode = new RoutedCommand("ToggleCompactMode",
            typeof(ExMainMenu));
        public static readonly DependencyProperty IsCompactProperty = DependencyProperty.Register(
            "IsCompact",
            typeof(bool), typeof(ExMainMenu), new FrameworkPropertyMetadata(false, IsCompactChanged));
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register(
            "HeaderTemplate",
            typeof(ControlTemplate), typeof(ExMainMenu), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register(
            "FooterTemplate",
            typeof(ControlTemplate), typeof(ExMainMenu), new FrameworkPropertyMetadata());

        /// <summary>
        /// Widths in device-independent units. The menu picks CompactMenuWidth (58) or
        /// FullMenuWidth (80) from IsCompact. The two stick widths are only offered here as
        /// constants.
        /// </summary>
        public const double CompactMenuWidth = 58.0;
        public const double FullMenuWidth = 80.0;
        public const double FullStickWidth = 55.0;
        public const double CompactStickWidth = 58.0;

        public ExMainMenu()
        {
            this.CommandBindings.Add(new CommandBinding(ToggleCompactMode, ToggleCompactModeExecuted));
            // IsCompact still holds its default false at this point, so Width starts at 80. Later
            // toggles go through visual states, not through this line.
            this.Width = this.IsCompact ? CompactMenuWidth : FullMenuWidth;
        }

        public bool IsCompact
        {
            get { return (bool)this.GetValue(IsCompactProperty); }
            set { this.SetValue(IsCompactProperty, value); }
        }

        private static void IsCompactChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // useTransitions is true, so the template's state transitions play when the mode
            // changes.
            if ((bool)e.NewValue)
                VisualStateManager.GoToState((FrameworkElement)d, "Compact", true);
            else
                VisualStateManager.GoToState((FrameworkElement)d, "Full", true);
        }

        public ControlTemplate HeaderTemplate
        {
            get { return (ControlTemplate)this.GetValue(HeaderTemplateProperty); }
            set { this.SetValue(HeaderTemplateProperty, value); }
        }

        public ControlTemplate FooterTemplate
        {
            get { return (ControlTemplate)this.GetValue(FooterTemplateProperty); }
            set { this.SetValue(FooterTemplateProperty, value); }
        }

        private void ToggleCompactModeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.IsCompact = !this.IsCompact;
        }
    }
}
