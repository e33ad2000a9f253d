/*
 * Lists open trades in a table and reports the chosen one to a strategy. SetParam binds the trade
 * collection and stores the strategy. Selecting a row sets the strategy's
 * TradeSelectedByStratetgy, and a left mouse press clears the table's selection.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Ex.UI.Kit;
using ModulSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;

namespace ModulSolution.View.UC.UcForRmModul
{
    /// <summary>
    /// Логика взаимодействия для UcInfoOrdersForModulRm.xaml
    /// </summary>
    public partial class UcInfoOrdersForModulRm : UserControl
    {
        private StratetgyItem _stratetgy;
        public UcInfoOrdersForModulRm()
        {
            InitializeComponent();
        }

        public void SetParam(ObservableCollection<TradesOpen> trade, StratetgyItem stratetgy)
        {
            DtgdOrders.ItemsSource = trade;
            _stratetgy = stratetgy;
        }

        private void DtgdOrders_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentModel = ((ExSimpleTable)sender).SelectedItem as TradesOpen;

            // A cleared selection gives a null item and is ignored, so the strategy keeps its last
            // selected trade. Before SetParam no strategy is set, and selections are ignored.
            if (currentModel != null && _stratetgy != null)
            {
                _stratetgy.TradeSelectedByStratetgy = currentModel;
            }
        }

        private void DtgdOrders_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DtgdOrders.SelectedItem = null;
        }
    }
}
