/*
 * Shows a personal log collection in a grid. The grid is bound to the caller's observable
 * collection, so new entries appear as they are added.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ScriptSolution.Model;
using System.Windows.Controls;


namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcInfoPersonalLogs.xaml
    /// </summary>
    public partial class UcInfoPersonalLogs : UserControl
    {
        public UcInfoPersonalLogs()
        {
            InitializeComponent();
        }

        #region Methods

        public void SetParam(ObservableCollection<PersonalLog> personalLog)
        {

            // Assigning a new collection replaces the previous source entirely.
            DtgdPersonalLog.ItemsSource = personalLog;
        }
        #endregion
    }
}
