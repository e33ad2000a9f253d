/*
 * Displays the stop order list of the given AllTerminals in a data grid, bound directly as the
 * grid's items source.
 */
using System.Windows.Controls;
using Adapter;

namespace TerminalZenravo.View.Table
{
    /// <summary>
    /// Логика взаимодействия для TableStopOrders.xaml
    /// </summary>
    public partial class TableStopOrders
    {
        public TableStopOrders(AllTerminals allTerminals)
        {
            InitializeComponent();
            DtgdStopOrders.ItemsSource = allTerminals.StopOrderList;
        }
    }
}
