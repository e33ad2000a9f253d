/*
 * Lets a day-statistics view get its data from a robot model: SetParam sets that model as
 * DataContext, so the XAML bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;
using ScriptSolution.Model.Statistics;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcDayStatisticView.xaml
    /// </summary>
    public partial class UcDayStatisticView : UserControl
    {

        public UcDayStatisticView()
        {
            InitializeComponent();
        }

        public void SetParam(BaseRobotModel brm)
        {
            // Setting DataContext again later makes every binding re-evaluate against the new
            // model.
            DataContext = brm;
        }
    }
}
