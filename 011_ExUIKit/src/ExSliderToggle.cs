using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Ex.UI.Kit
{
    public class ExSliderToggle : Label
    {
        #region Constructor

        public ExSliderToggle()
        {
            CommandBindings.Add(
                new CommandBinding(SelectedGreenValueCommand, SelectedValueCommandExecuted)
            );
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (VisualTreeHelper.GetChildrenCount(this) > 0)
            {
                var root = VisualTreeHelper.GetChild(this, 0) as FrameworkElement;
                if (root != null)
                {
                    root.DataContext = this;
                }
            }
        }
        #endregion

        #region Event Handlers

        private void SelectedValueCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ((((e.OriginalSource as Border)?.Tag).ToString()) == "Green")
            {
                IsGreen = true;
            }
            else
            {
                IsGreen = false;
            }
        }

        #endregion

        #region Dependency properties

        public static readonly DependencyProperty LeftTextProperty =
            DependencyProperty.Register(nameof(LeftText), typeof(string), typeof(ExSliderToggle), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty RightTextProperty =
            DependencyProperty.Register(nameof(RightText), typeof(string), typeof(ExSliderToggle), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsGreenProperty =
            DependencyProperty.Register(nameof(IsGreen), typeof(bool), typeof(ExSliderToggle),
                new FrameworkPropertyMetadata {BindsTwoWayByDefault = true,
                                               DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        
        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(ExSliderToggle));
        
        public static readonly DependencyProperty SelectedGreenValueCommandProperty = 
            DependencyProperty.Register("SelectedGreenValueCommand", typeof(RoutedCommand), typeof(ExSliderToggle)
                                        , new FrameworkPropertyMetadata{ DefaultValue = new RoutedCommand("SelectedGreenValueCommand", typeof(ExSliderToggle)),
                                                                         BindsTwoWayByDefault = true,
                                                                         DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

        #endregion

        #region Props

        public string LeftText
        {
            get => (string)GetValue(LeftTextProperty);
            set => SetValue(LeftTextProperty, value);
        }

        public string RightText
        {
            get => (string)GetValue(RightTextProperty);
            set => SetValue(RightTextProperty, value);
        }

        public bool IsGreen
        {
            get => (bool)GetValue(IsGreenProperty);
            set => SetValue(IsGreenProperty, value);
        }
        
        public Thickness ContentMargin
        {
            get => (Thickness)GetValue(ContentMarginProperty);
            set => SetValue(ContentMarginProperty, value);
        }

        public RoutedCommand SelectedGreenValueCommand
        {
            get => (RoutedCommand)GetValue(SelectedGreenValueCommandProperty);
            set => SetValue(SelectedGreenValueCommandProperty, value);
        }

        #endregion
    }
}
