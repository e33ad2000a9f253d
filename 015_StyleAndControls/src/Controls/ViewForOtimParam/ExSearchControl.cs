/*
 * The text box and the list bind to SearchControlViewModel properties through the inherited
 * DataContext. The list shows each item's Symbol and is capped at 200 pixels high.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Строка поиска над списком инструментов; DataContext - SearchControlViewModel.
    /// </summary>
    public class ExSearchControl : UserControl
    {
        public ExSearchControl()
        {
            var text = new TextBox();
            text.SetBinding(TextBox.TextProperty,
                new Binding(nameof(SearchControlViewModel.SearchText)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var list = new ListBox { MaxHeight = 200, DisplayMemberPath = nameof(BelbeNor.AvalibleInstrumentsModel.Symbol) };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SearchControlViewModel.Symbols)));
            var panel = new StackPanel();
            panel.Children.Add(text);
            panel.Children.Add(list);
            Content = panel;
        }
    }
}
