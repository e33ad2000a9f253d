/*
 * Wraps the Transaq settings control in a dialog titled with the item's name. The control is
 * loaded from trCon and item, and only pressing OK writes its values back into item.
 */
using System.Windows;
using System.Windows.Controls;
using Adapter;
using Adapter.TransaqConnector;
using Adapter.TransaqConnector.Model;
using Adapter.TransaqConnector.View;
using ModulSolution.Model;

namespace TerminalZenravo.View
{
    /// <summary>
    /// Окно подключения Transaq: настройки UcTrConSettngs (адрес, порт, логин, пароль, смена пароля, доп. настройки); OK записывает их.
    /// </summary>
    public class AddNewTerminal : Window
    {
        public AddNewTerminal(AllTerminals allTerminals, DataRobots dataRobots, TrConItem item, TransaqConnectorClass trCon)
        {
            // Owner is null when there is no main settings window, and the dialog then has no
            // owner.
            Owner = allTerminals.MainSettings?.Owner;
            Title = item.Name;
            SizeToContent = SizeToContent.WidthAndHeight;

            var settings = new UcTrConSettngs();
            settings.LoadSetting(trCon, item, trCon);
            var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(0, 10, 0, 0) };
            ok.Click += (s, e) =>
            {
                settings.SaveSetting(item);
                // Setting DialogResult closes the window and makes ShowDialog return true.
                DialogResult = true;
            };

            var panel = new StackPanel { Margin = new Thickness(10), MinWidth = 250 };
            panel.Children.Add(settings);
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
