/*
 * Lists open trades in a grid, sends the user's selection on to a strategy item, and lets a
 * context menu switch a selected trade between emulated and real. One SetParam overload pairs the
 * grid with a strategy that receives selections, and the other pairs it with a trade reference.
 * Callers adjust column and menu visibility after construction.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ModulSolution.Model;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcInfoOrders.xaml
    /// </summary>
    public partial class UcInfoOrders : UserControl
    {
        #region Property

        private TradesOpen _tradesOpen;
        private StratetgyItem _stratetgy;

        #endregion

        public UcInfoOrders()
        {

            InitializeComponent();
            
        }

        #region Methods

        public void SetParam(ObservableCollection<TradesOpen> trade, StratetgyItem stratetgy)
        {
            DtgdOrders.ItemsSource = trade;
            _stratetgy = stratetgy;
        }

        private void DtgdOrders_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast yields null when nothing is selected, and the method then changes nothing.
            TradesOpen selected = DtgdOrders.SelectedItem as TradesOpen;

            if (selected != null)
            {
                if (_stratetgy != null)
                {
                    _stratetgy.TradeSelectedByStratetgy = selected;
                }

                // The field is replaced only if the trade-reference overload of SetParam gave it a
                // value earlier; otherwise it stays null.
                if (_tradesOpen != null)
                {
                    _tradesOpen = selected;
                }
            }


        }

        public void SetParam(ObservableCollection<TradesOpen> trade, TradesOpen tradesOpen)
        {
            DtgdOrders.ItemsSource = trade;
            _tradesOpen = tradesOpen;
        }
        #endregion

        private void MnitCreateVirual_OnClick(object sender, RoutedEventArgs e)
        {
            TradesOpen trade = DtgdOrders.SelectedItem as TradesOpen;
            if (trade != null)
            {
                // Sets the trade and its statistic as emulated/historical together. Statistic must
                // not be null, or this line throws.
                trade.IsPretradeEmulationDeal = true;
                trade.Statistic.IsHistoricalDeal = true;
            }
        }

        private void MnitCreatReal_OnClick(object sender, RoutedEventArgs e)
        {
            TradesOpen trade = DtgdOrders.SelectedItem as TradesOpen;
            if (trade != null)
            {
                // Clears both flags together so the trade and its statistic stay in step.
                trade.IsPretradeEmulationDeal = false;
                trade.Statistic.IsHistoricalDeal = false;
            }
        }

        public void SetCntxMenuVisibility()
        {
            Ctxm.Visibility = Visibility.Collapsed;
        }

        public void SetVisibilityColumns(string name)
        {
            if (name == "Набор и сброс позиции")
            {
                DtgdOrders.Columns[0].Visibility = Visibility.Collapsed;
                // Hides the first column and every column from index 13 to the end. With fewer
                // than 14 columns, the loop hides nothing.
                for (int i = 13; i < DtgdOrders.Columns.Count; i++)
                {
                    DtgdOrders.Columns[i].Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
