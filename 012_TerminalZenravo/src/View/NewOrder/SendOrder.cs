/*
 * Builds a small order window in code: four labelled text boxes, stacked vertically, for symbol,
 * class code, client code and account. Each overloaded constructor first runs the base constructor
 * and then fills the boxes through UpdateData. Other code can also call UpdateData to refill a
 * window that is already open.
 */
using System.Windows;
using System.Windows.Controls;
using Adapter;
using PRIVALIN.Resources;

namespace TerminalZenravo.View
{
    /// <summary>
    /// Окно новой заявки: инструмент, класс, код клиента и счёт (терминалы - для будущей отправки не используются); таблицы находят его по заголовку.
    /// </summary>
    public class SendOrder : Window
    {
        private readonly TextBox _symbol = new TextBox();
        private readonly TextBox _classCode = new TextBox();
        private readonly TextBox _clientCode = new TextBox();
        private readonly TextBox _account = new TextBox();

        public SendOrder(AllTerminals allTerminals)
        {
            // The title and labels are translated once here, so they keep the language that was
            // active when the window was created.
            Title = LanguageModel.GetString(LanguageNewOrder.NewOrderKey);
            // The window sizes itself to the panel, whose MinWidth of 250 keeps it from shrinking
            // to nothing when the boxes are empty.
            SizeToContent = SizeToContent.WidthAndHeight;

            var panel = new StackPanel { Margin = new Thickness(10), MinWidth = 250 };
            AddField(panel, LanguageNewOrder.SymbolKey, _symbol);
            AddField(panel, LanguageNewOrder.ClassCodeKey, _classCode);
            AddField(panel, LanguageTableOrdersKeys.ClientCodeKey, _clientCode);
            AddField(panel, LanguageNewOrder.AccountKey, _account);
            Content = panel;
        }

        public SendOrder(AllTerminals allTerminals, string symbol, string classCode) : this(allTerminals)
        {
            UpdateData(symbol, classCode);
        }

        public SendOrder(AllTerminals allTerminals, string symbol, string classCode, string clientCode, string account)
            : this(allTerminals)
        {
            UpdateData(symbol, classCode, clientCode, account);
        }

        public void UpdateData(string symbol, string classCode)
        {
            _symbol.Text = symbol;
            _classCode.Text = classCode;
        }

        public void UpdateData(string symbol, string classCode, string clientCode, string account)
        {
            // Reuses the two-field overload and then sets client code and account; the two-field
            // version leaves those two boxes unchanged.
            UpdateData(symbol, classCode);
            _clientCode.Text = clientCode;
            _account.Text = account;
        }

        private static void AddField(Panel panel, string key, TextBox box)
        {
            panel.Children.Add(new Label { Content = LanguageModel.GetString(key) });
            panel.Children.Add(box);
        }
    }
}
