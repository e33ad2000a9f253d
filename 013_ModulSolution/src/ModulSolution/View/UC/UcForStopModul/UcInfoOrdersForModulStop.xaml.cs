/*
 * Lists open trades in a DataGrid and passes the chosen one to a strategy. SetParam binds the
 * trade collection and keeps the strategy. Selecting a row sets the strategy's
 * TradeSelectedByStratetgy, and a left mouse press clears the grid's selection.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using ModulSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using DataGrid = System.Windows.Controls.DataGrid;

namespace ModulSolution.View.UC.UcForStopModul
{
    /// <summary>
    /// Логика взаимодействия для UcInfoOrdersForModulStop.xaml
    /// </summary>
    public partial class UcInfoOrdersForModulStop : UserControl
    {
        private StratetgyItem _stratetgy;
        public UcInfoOrdersForModulStop()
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
            var currentModel = ((DataGrid)sender).SelectedItem as TradesOpen;

            // A null item from a cleared selection is skipped, leaving the strategy's last trade
            // in place. Until SetParam supplies a strategy, selections change nothing.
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
