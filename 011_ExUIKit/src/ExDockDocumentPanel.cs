/*
 * Extends the DevExpress document panel with caption, sub-caption and tab-colour properties and
 * two routed commands. The constructor turns off the context menu and binds SettingCommand and
 * CaptionChangedCommand to handlers. Those handlers re-raise the commands as the SettingClick and
 * CaptionChanged events. Any element inside the panel that executes either command therefore
 * reaches ordinary event subscribers.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Docking;

namespace Ex.UI.Kit
{
    public class ExDockDocumentPanel : DocumentPanel
    {
        /// <summary>
        /// The default is one RoutedCommand created in the static metadata and shared by all
        /// panels; each panel's constructor binding is what connects it to that panel's handler.
        /// </summary>
        public static readonly DependencyProperty SettingCommandProperty
            = DependencyProperty.Register(nameof(SettingCommand), typeof(RoutedCommand), typeof(ExDockDocumentPanel),
                new FrameworkPropertyMetadata(new RoutedCommand(nameof(SettingCommand), typeof(ExDockDocumentPanel))));

        public static readonly DependencyProperty CaptionChangedCommandProperty
            = DependencyProperty.Register(nameof(CaptionChangedCommand), typeof(RoutedCommand), typeof(ExDockDocumentPanel),
                new FrameworkPropertyMetadata(new RoutedCommand(nameof(CaptionChangedCommand), typeof(ExDockDocumentPanel))));

        /// <summary>
        /// Captions and SubCaption are typed object, so either a string or any other content can be
        /// bound to them.
        /// </summary>
        public static readonly DependencyProperty CaptionsProperty
            = DependencyProperty.Register(nameof(Captions), typeof(object), typeof(ExDockDocumentPanel));

        public static readonly DependencyProperty SubCaptionProperty
           = DependencyProperty.Register(nameof(SubCaption), typeof(object), typeof(ExDockDocumentPanel));
        public static readonly DependencyProperty SubCaptionColorProperty
          = DependencyProperty.Register(nameof(SubCaptionColor), typeof(Brush), typeof(ExDockDocumentPanel));
        public static readonly DependencyProperty TabColorProperty
          = DependencyProperty.Register(nameof(TabColor), typeof(Brush), typeof(ExDockDocumentPanel));

        public ExDockDocumentPanel()
        {
            AllowContextMenu = false;
            // Both bindings are made against the command values present at construction, normally
            // the shared defaults from the metadata.
            CommandBindings.Add(new CommandBinding(SettingCommand, SettingCommandExecuted));
            CommandBindings.Add(new CommandBinding(CaptionChangedCommand, CaptionChangedCommandExecuted));
        }

        #region SettingCommand
        public RoutedCommand SettingCommand
        {
            get => (RoutedCommand)GetValue(SettingCommandProperty);
            set => SetValue(SettingCommandProperty, value);
        }

        private void CaptionChangedCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The full ExecutedRoutedEventArgs is passed on, so subscribers read whatever
            // parameter the executing element supplied from e.Parameter.
            CaptionChanged?.Invoke(sender, e);
        }
        #endregion
        #region CaptionChangedCommand
        public RoutedCommand CaptionChangedCommand
        {
            get => (RoutedCommand)GetValue(CaptionChangedCommandProperty);
            set => SetValue(CaptionChangedCommandProperty, value);
        }

        private void SettingCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // SettingClick is a RoutedEventHandler, so the ExecutedRoutedEventArgs is passed
            // through as its RoutedEventArgs base.
            SettingClick?.Invoke(sender, e);
        }
        #endregion


        public object Captions
        {
            get => GetValue(CaptionsProperty);
            set => SetValue(CaptionsProperty, value);
        }

        public object SubCaption
        {
            get => GetValue(SubCaptionProperty);
            set => SetValue(SubCaptionProperty, value);
        }

        public Brush SubCaptionColor
        {
            get => (Brush)GetValue(SubCaptionColorProperty);
            set => SetValue(SubCaptionColorProperty, value);
        }

        public Brush TabColor
        {
            get => (Brush)GetValue(TabColorProperty);
            set => SetValue(TabColorProperty, value);
        }


        #region SettingEvent
        public event RoutedEventHandler SettingClick;
        public event ExecutedRoutedEventHandler CaptionChanged;
        #endregion
    }
}
