/*
 * Base for modal message dialogs: the constructor lays out wrapped text above an empty,
 * right-aligned button row. Subclasses add buttons with AddButton before calling ShowDialog. Each
 * button stores its MessageBoxResult in Result and closes the window, so Result stays Cancel when
 * the window is closed any other way.
 */
using System.Windows;
using System.Windows.Controls;
using PRIVALIN.Resources;

namespace ClassControlsAndStyle.Dialogs
{
    /// <summary>
    /// Общая основа диалогов: текст сообщения и ряд кнопок, окно по центру главного окна программы.
    /// </summary>
    public abstract class DialogWindow : Window
    {
        private readonly StackPanel _buttons;

        protected DialogWindow(string text, string caption)
        {
            Title = caption;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            MaxWidth = 600;

            var owner = Application.Current?.MainWindow;
            // The main window becomes the owner only when it is loaded and is not this dialog,
            // because a window cannot own itself; otherwise the dialog is centred on the screen.
            if (owner != null && owner != this && owner.IsLoaded)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            _buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new DockPanel { Margin = new Thickness(15) };
            DockPanel.SetDock(_buttons, Dock.Bottom);
            // The button row is added first and docked to the bottom, so the text block added
            // after it fills the space above.
            panel.Children.Add(_buttons);
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 15) });
            Content = panel;
        }

        /// <summary>
        /// Добавляет кнопку с текстом по ключу перевода; пустой перевод заменяется запасным текстом.
        /// </summary>
        protected Button AddButton(string key, string fallback, MessageBoxResult result)
        {
            var caption = LanguageModel.GetString(key);
            var button = new Button
            {
                Content = string.IsNullOrEmpty(caption) ? fallback : caption,
                MinWidth = 80,
                Margin = new Thickness(5, 0, 0, 0)
            };
            button.Click += (s, e) =>
            {
                // Result is set before Close, so it is already in place when ShowDialog returns.
                Result = result;
                Close();
            };
            _buttons.Children.Add(button);
            return button;
        }

        /// <summary>
        /// Кнопка, которой закрыто окно; закрытое крестиком окно даёт Cancel.
        /// </summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.Cancel;
    }
}
