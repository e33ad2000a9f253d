/*
 * Extends the DevExpress ComboBoxEdit with properties for templates and a routed command raised on
 * each selection index change. The constructor binds the command to a handler on this control. It
 * also hooks SelectedIndexChanged to execute the command, with the selected item as the parameter
 * and SelectedChangedCommandTarget as the target, or the control itself when that is null. The
 * handler then re-raises the execution as the SelectedChanged event, so subscribers never deal
 * with the command directly.
 */
using DevExpress.Xpf.Editors;
using System.Windows.Input;
using System.Windows;

namespace Ex.UI.Kit
{
    public class ExComboBox : ComboBoxEdit
    {
        public static readonly DependencyProperty ContentHeightProperty =
            DependencyProperty.Register(nameof(ContentHeight), typeof(int), typeof(ExComboBox));
        /// <summary>
        /// The default value is one RoutedCommand created once in the static metadata, so every
        /// ExComboBox shares the same command instance unless another is assigned.
        /// </summary>
        public static readonly DependencyProperty SelectedChangedCommandProperty =
            DependencyProperty.Register(nameof(SelectedChangedCommand), typeof(RoutedCommand), typeof(ExComboBox),
              new FrameworkPropertyMetadata(new RoutedCommand(nameof(SelectedChangedCommand), typeof(ExComboBox))));
        public static readonly DependencyProperty SelectedChangedCommandTargetProperty
            = DependencyProperty.Register(nameof(SelectedChangedCommandTarget), typeof(IInputElement), typeof(ExComboBox));
        public static readonly DependencyProperty SelectedChangedCommandParameterProperty
            = DependencyProperty.Register(nameof(SelectedChangedCommandParameter), typeof(object), typeof(ExComboBox));
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(string), typeof(ExComboBox));
        public static readonly DependencyProperty DenseMarginProperty =
            DependencyProperty.Register(nameof(DenseMargin), typeof(bool), typeof(ExComboBox));
        public static readonly DependencyProperty IsSquareProperty = DependencyProperty.Register(nameof(IsSquare), typeof(bool), typeof(ExComboBox));

        public ExComboBox()
        {
            // The binding is made against the command value present at construction, which is the
            // shared default created in the metadata.
            this.CommandBindings.Add(new CommandBinding(SelectedChangedCommand, SelectedChangedCommandExecuted));
            this.SelectedIndexChanged += (s, e) =>
            {
                // With this control as target, the command reaches the binding above. With another
                // target, only elements on the route from that target upward can handle it.
                SelectedChangedCommand.Execute(this.SelectedItem, SelectedChangedCommandTarget ?? this);
            };
        }

        public int ContentHeight
        {
            get => (int)GetValue(ContentHeightProperty);
            set => SetValue(ContentHeightProperty, value);
        }


        #region SelectedChanged Event
        private void SelectedChangedCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes the command's sender and ExecutedRoutedEventArgs through unchanged, so
            // e.Parameter carries the selected item supplied in the constructor.
            SelectedChanged?.Invoke(sender, e);
        }
        public event RoutedEventHandler SelectedChanged;
        #endregion
        #region SelectedChangedCommand
        public RoutedCommand SelectedChangedCommand
        {
            get => (RoutedCommand)GetValue(SelectedChangedCommandProperty);
            set => SetValue(SelectedChangedCommandProperty, value);
        }
        #endregion
        #region SelectedChangedCommandTarget
        public IInputElement SelectedChangedCommandTarget
        {
            get => (IInputElement)GetValue(SelectedChangedCommandTargetProperty);
            set => SetValue(SelectedChangedCommandTargetProperty, value);
        }
        #endregion
        #region SelectedChangedCommandParameter
        public object SelectedChangedCommandParameter
        {
            get => GetValue(SelectedChangedCommandParameterProperty);
            set => SetValue(SelectedChangedCommandParameterProperty, value);
        }
        #endregion

        #region Header
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
        #endregion

        public bool DenseMargin
        {
            get => (bool)GetValue(DenseMarginProperty);
            set => SetValue(DenseMarginProperty, value);
        }

        public bool IsSquare
        {
            get => (bool)GetValue(IsSquareProperty);
            set => SetValue(IsSquareProperty, value);
        }
    }
}
