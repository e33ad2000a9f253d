using System.Windows;
using System.Windows.Controls;
using Adapter;
using Adapter.TransaqConnector;
using Adapter.TransaqConnector.Model;
using ModulSolution.Model;

namespace TerminalZenravo.View
{
    /// <summary>
    /// Окно подключения Transaq: логин, пароль, адрес и порт сервера; OK записывает их в TrConItem.
    /// </summary>
    public class AddNewTerminal : Window
    {
        public AddNewTerminal(AllTerminals allTerminals, DataRobots dataRobots, TrConItem item, TransaqConnectorClass trCon)
        {
            Owner = allTerminals.MainSettings?.Owner;
            Title = item.Name;
            SizeToContent = SizeToContent.WidthAndHeight;

            var login = new TextBox { Text = item.Login };
            var password = new TextBox { Text = item.Password };
            var ip = new TextBox { Text = item.IpAdress };
            var port = new TextBox { Text = item.Port };
            var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(0, 10, 0, 0) };
            ok.Click += (s, e) =>
            {
                item.Login = login.Text.Trim();
                item.Password = password.Text.Trim();
                item.IpAdress = ip.Text.Trim();
                item.Port = port.Text.Trim();
                DialogResult = true;
            };

            var panel = new StackPanel { Margin = new Thickness(10), MinWidth = 250 };
            foreach (var (label, box) in new[] { ("Login", login), ("Password", password), ("IP", ip), ("Port", port) })
            {
                panel.Children.Add(new Label { Content = label });
                panel.Children.Add(box);
            }
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
