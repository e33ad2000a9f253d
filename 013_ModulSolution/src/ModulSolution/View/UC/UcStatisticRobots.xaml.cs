/*
 * Shows a robot's statistics by setting the given RobotsItem as the data context. The XAML
 * bindings read from it once LoadSetting is called.
 */
using System.Windows.Controls;
using ModulSolution.Model;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcStatisticRobots.xaml
    /// </summary>
    public partial class UcStatisticRobots : UserControl
    {
        public UcStatisticRobots()
        {
            InitializeComponent();
        }

        public void LoadSetting(RobotsItem robotItem)
        {
            DataContext = robotItem;
        }
    }
}
