using Adapter;

namespace TerminalZenravo.View.Table
{
    /// <summary>
    /// Вкладка таблицы заявок всех терминалов.
    /// </summary>
    public partial class TableOrders
    {
        public TableOrders(AllTerminals allTerminals)
        {
            InitializeComponent();
            DtgdOrders.ItemsSource = allTerminals.OrdersList;
        }
    }
}
