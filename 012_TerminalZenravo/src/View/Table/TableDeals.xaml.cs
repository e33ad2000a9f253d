using Adapter;

namespace TerminalZenravo.View.Table
{
    /// <summary>
    /// Вкладка таблицы сделок всех терминалов.
    /// </summary>
    public partial class TableDeals
    {
        public TableDeals(AllTerminals allTerminals)
        {
            InitializeComponent();
            DtgdDeals.ItemsSource = allTerminals.DealList;
        }
    }
}
