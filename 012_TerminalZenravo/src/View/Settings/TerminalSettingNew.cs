using System.Windows.Controls;
using Adapter;
using DevExpress.Xpf.Docking;
using ModulSolution.Model;

namespace TerminalZenravo.View
{
    /// <summary>
    /// Вкладка "Терминалы": все терминалы программы с отметкой использования и состоянием связи.
    /// </summary>
    public class TerminalSettingNew : DocumentPanel
    {
        public TerminalSettingNew(AllTerminals allTerminals, DataRobots dataRobots)
        {
            Content = new DataGrid { ItemsSource = allTerminals.AllTerminalInfos.ToList(), AutoGenerateColumns = true };
        }
    }
}
