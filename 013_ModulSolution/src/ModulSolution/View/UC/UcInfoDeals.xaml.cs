/*
 * Displays deal statistics in a grid bound directly to a caller-owned observable collection. Items
 * added to or removed from that collection appear in the grid without any further calls.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Adapter;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ScriptSolution.Model.Statistics;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcInfoDeals.xaml
    /// </summary>
    public partial class UcInfoDeals : UserControl
    {
        public UcInfoDeals()
        {

            InitializeComponent();
        }

        #region Methods

        public void SetParam(ObservableCollection<StatisticDeals> dealses, BaseRobotModel brm = null, AllTerminals allTerminal = null)
        {
            // The grid keeps a reference to the collection and follows its change notifications.
            DtgdPersonalDeals.ItemsSource = dealses;
        }

        private void DtgdPersonalDeals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion
    }
}
