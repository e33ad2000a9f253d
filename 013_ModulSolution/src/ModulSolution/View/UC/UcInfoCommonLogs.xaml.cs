/*
 * Shows a shared log collection in a grid supplied by the caller. A caller can also hide one
 * column when the control is used for a scanner.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ScriptSolution.Model;
using System.Windows.Controls;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcInfoCommonLogs.xaml
    /// </summary>
    public partial class UcInfoCommonLogs : UserControl
    {
        public UcInfoCommonLogs()
        {
            InitializeComponent();
        }

        #region Methods


        public void SetParam(ObservableCollection<PersonalLog> personalLog)
        {
            DtgdCommonLog.ItemsSource = personalLog;
        }

        public void CollapseColumnForScaner()
        {
            // Index 3 is the fourth column in XAML order, so reordering the columns there changes
            // which one gets hidden.
            DtgdCommonLog.Columns[3].Visibility = Visibility.Collapsed;
        }
        #endregion


    }
}
