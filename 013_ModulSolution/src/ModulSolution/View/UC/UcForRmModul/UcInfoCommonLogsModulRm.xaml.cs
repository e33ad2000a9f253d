/*
 * Displays a PersonalLog collection in a grid. SetParam binds the given ObservableCollection
 * directly, so entries added to it or removed from it later appear without further calls.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using ScriptSolution.Model;

namespace ModulSolution.View.UC.UcForRmModul
{
    /// <summary>
    /// Логика взаимодействия для UcInfoCommonLogsModulRm.xaml
    /// </summary>
    public partial class UcInfoCommonLogsModulRm : UserControl
    {
        public UcInfoCommonLogsModulRm()
        {
            InitializeComponent();
        }

        public void SetParam(ObservableCollection<PersonalLog> personalLog)
        {
            DtgdCommonLog.ItemsSource = personalLog;
        }
    }
}
