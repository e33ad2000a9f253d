/*
 * Shows and edits a list of TimeOpenPozModel rows in a grid, along with a flag for ignoring
 * exchange time. LoadInitialSettings replaces the working list from a TimeTradeModel. The add,
 * delete, edit and check-all actions change that list, and SaveInitialSettings hands the same list
 * instance and the flag back to a TimeTradeModel. A plain List raises no change notices, so each
 * change resets the grid's ItemsSource to null and back to make the grid read it again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using ScriptSolution.Model.ModelsForRobots;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UCTimeTradeView.xaml
    /// </summary>
    public partial class UcTimeTradeView : UserControl
    {
        /// <summary>
        /// Working list behind DtgdTimeWork; it is replaced on load and handed out on save.
        /// </summary>
        List<TimeOpenPozModel> list = new List<TimeOpenPozModel>();
        public UcTimeTradeView()
        {
            InitializeComponent();
            DtgdTimeWork.ItemsSource = list;
        }

        public void SetVisibileForRobotTest()
        {
            // Hidden keeps the check box's layout space while hiding it.
            ChbxIgnorWorkExchange.Visibility = Visibility.Hidden;
        }

        public void LoadInitialSettings(TimeTradeModel timeTradeModel)
        {
            // The cast requires DeepClone to return a List<TimeOpenPozModel>; any other result
            // throws InvalidCastException.
            list = (List<TimeOpenPozModel>)Adapter.Config.ConfigTermins.DeepClone(timeTradeModel.TimeOpenPozModelslist);
            ChbxIgnorWorkExchange.IsChecked = timeTradeModel.IgnorTimeExchange;
            // Setting null first forces the grid to rebind even when the same instance is assigned
            // again.
            DtgdTimeWork.ItemsSource = null;
            DtgdTimeWork.ItemsSource = list;
        }

        public void SaveInitialSettings(TimeTradeModel timeTradeModel)
        {
            // The list instance itself is stored, so later edits in this control also show up in
            // timeTradeModel's list.
            timeTradeModel.TimeOpenPozModelslist = list;
            // Convert.ToBoolean turns an unset (null) IsChecked into false.
            timeTradeModel.IgnorTimeExchange = Convert.ToBoolean(ChbxIgnorWorkExchange.IsChecked);
        }


        private void BtnDelete_OnClicktnDelete_Click(object sender, RoutedEventArgs e)
        {

            if (DtgdTimeWork.SelectedItems.Count > 0)
            {
                if (new DialogOkCancel(PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageMainSettingKeys.ReallyDeleteSelectedRowsKey),
                        PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey)).Result == MessageBoxResult.OK)
                {
                    List<TimeOpenPozModel> listDelItems = new List<TimeOpenPozModel>();

                    // Selected rows are copied out before removal, so list is not changed while
                    // the grid's selection is being enumerated.
                    foreach (var item in DtgdTimeWork.SelectedItems)
                    {
                        listDelItems.Add(item as TimeOpenPozModel);
                    }

                    foreach (var item in listDelItems)
                    {
                        list.Remove(item);
                    }

                    DtgdTimeWork.ItemsSource = null;
                    DtgdTimeWork.ItemsSource = list;
                }

            }
            else
            {
                new DialogOkCancel("Не выделено ни одной строки для удаления?",
                    PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        private void BtnAddRow_Click(object sender, RoutedEventArgs e)
        {
            TimeOpenPozModel dealsModel = new TimeOpenPozModel();
            AddNewTradeTimeView AddNewTradeTimeView = new AddNewTradeTimeView(dealsModel, true);
            AddNewTradeTimeView.ShowDialog();

            // The new row is kept only when the dialog reports success; on cancel it is discarded.
            if (AddNewTradeTimeView.DialogResult == true)
            {
                list.Add(dealsModel);
                DtgdTimeWork.ItemsSource = null;
                DtgdTimeWork.ItemsSource = list;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            ExCheckBox ckbx = (ExCheckBox)sender;

            if (ckbx != null)
            {
                // Every row's Check follows the clicked box; a null IsChecked sets them all to
                // false.
                foreach (var VARIABLE in list)
                {
                    VARIABLE.Check = Convert.ToBoolean(ckbx.IsChecked);
                }

                DtgdTimeWork.ItemsSource = null;
                DtgdTimeWork.ItemsSource = list;
            }
        }

        private void DtgdTimeWork_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing opens only when exactly one row is selected.
            if (DtgdTimeWork.SelectedIndex > -1 && DtgdTimeWork.SelectedItems.Count == 1)
            {
                TimeOpenPozModel item = ((DataGrid)sender).SelectedItem as TimeOpenPozModel;

                if (item != null)
                {
                    // The row is edited in place, and the grid is refreshed whatever the dialog
                    // result.
                    new AddNewTradeTimeView(item, false).ShowDialog();
                    DtgdTimeWork.ItemsSource = null;
                    DtgdTimeWork.ItemsSource = list;
                }
            }
        }

        private void ChbxIsTimeOpenNewPosition_OnUnchecked(object sender, RoutedEventArgs e)
        {
           EnabledDtgdTime(false);
        }

        private void ChbxIsTimeOpenNewPosition_OnChecked(object sender, RoutedEventArgs e)
        {
            EnabledDtgdTime(true);
        }

        private void EnabledDtgdTime(bool tmp)
        {
            DtgdTime.IsEnabled = tmp;
        }
    }
}
