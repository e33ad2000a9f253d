/*
 * Displays IStatisticDeal entries in a grid. SetParam binds the given ObservableCollection
 * directly, so additions and removals made to it later appear without another call.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using BelbeNor.BaseClass;
using DataGrid = System.Windows.Controls.DataGrid;

namespace ModulSolution.View.UC.UcForStopModul
{
    /// <summary>
    /// Логика взаимодействия для UcInfoDealsForModulStop.xaml
    /// </summary>
    public partial class UcInfoDealsForModulStop : UserControl
    {
        public UcInfoDealsForModulStop()
        {
            InitializeComponent();
        }

        public void SetParam(ObservableCollection<IStatisticDeal> dealses)
        {
            DtgdPersonalDeals.ItemsSource = dealses;
        }
    }
}
