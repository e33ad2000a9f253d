/*
 * A path field with a "..." button. A confirmed file dialog, opened at the field's current text,
 * replaces that text.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Параметр-путь к файлу: поле и кнопка выбора файла.
    /// </summary>
    public class ItemLbxPath : ItemLbxTxbxBase
    {
        public ItemLbxPath() : base(new TextBox())
        {
            var button = new Button { Content = "...", Width = 25, Margin = new Thickness(5, 0, 0, 0) };
            button.Click += (s, e) =>
            {
                var dialog = new OpenFileDialog { FileName = Txbx.Text };
                if (dialog.ShowDialog() == true)
                    Txbx.Text = dialog.FileName;
            };
            var panel = new DockPanel();
            DockPanel.SetDock(button, Dock.Right);
            panel.Children.Add(button);
            // The text box is added last so that, as a DockPanel's last child (which fills by
            // default), it takes all the width the button leaves.
            panel.Children.Add(Txbx);
            SetEditor(panel);
        }
    }
}
