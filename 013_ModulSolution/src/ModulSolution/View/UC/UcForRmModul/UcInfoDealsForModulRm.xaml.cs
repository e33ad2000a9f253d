/*
 * Displays IStatisticDeal entries in a grid. SetParam binds the given ObservableCollection
 * directly, so later additions and removals show up without another call.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Ex.UI.Kit;
using BelbeNor.BaseClass;

namespace ModulSolution.View.UC.UcForRmModul
{
    /// <summary>
    /// Логика взаимодействия для UcInfoDealsForModulRm.xaml
    /// </summary>
    public partial class UcInfoDealsForModulRm : UserControl
    {
        public UcInfoDealsForModulRm()
        {
            InitializeComponent();
        }

        public void SetParam(ObservableCollection<IStatisticDeal> dealses)
        {
            DtgdPersonalDeals.ItemsSource = dealses;
        }
    }
}
