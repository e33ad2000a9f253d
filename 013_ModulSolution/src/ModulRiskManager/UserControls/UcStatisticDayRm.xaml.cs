/*
 * Shows daily statistics. Both SetParam overloads replace the control's DataContext, one with a
 * robot model's StatisticDay and one with an IStatisticDay given directly, so the last call
 * decides what the bindings read.
 */
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;
using BelbeNor.BaseClass;
using BelbeNor.Config;

namespace ModulRiskManager.UserControls
{
    /// <summary>
    /// Логика взаимодействия для UcStatisticDayRm.xaml
    /// </summary>
    public partial class UcStatisticDayRm : UserControl
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public UcStatisticDayRm()
        {
            InitializeComponent();
        }

        public void SetParam(BaseRobotModel brm)
        {
            DataContext = brm.StatisticDay;
        }

        public void SetParam(IStatisticDay statistic)
        {
            DataContext = statistic;
        }
    }
}
