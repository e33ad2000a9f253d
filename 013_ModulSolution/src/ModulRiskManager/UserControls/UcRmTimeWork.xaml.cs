/*
 * Edits a trading-hours schedule, shown as a grid of TimeOpenPozModel rows, plus a flag to ignore
 * exchange working time. LoadInitialSettings puts a deep clone of the model's rows in the private
 * list, so grid edits change only the clone until SaveInitialSettings stores that same list
 * instance in the model. The add, edit, check-all and delete handlers change the list and then
 * rebind the grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ModulSolution.View.UC;
using ScriptSolution.Model.ModelsForRobots;



namespace ModulRiskManager.UserControls
{
    public partial class UcRmTimeWork
    {
        /// <summary>
        /// Starts empty so the grid has a source before LoadInitialSettings runs. Rows are added,
        /// edited and removed only through this instance.
        /// </summary>
        private List<TimeOpenPozModel> list = new List<TimeOpenPozModel>();
        public UcRmTimeWork()
        {
            InitializeComponent();
            DtgdTimeWork.ItemsSource = list;
        }

        public void SetVisibileForRobotTest()
        {
            // Visibility.Hidden keeps the layout space of both elements.
            ChbxIgnorWorkExchange.Visibility = Visibility.Hidden;
            TxblIgnorWorkExchange.Visibility = Visibility.Hidden;

        }

        public void LoadInitialSettings(TimeTradeModel timeTradeModel, bool isFirstLoad)
        {

            // The cast requires DeepClone to return a List<TimeOpenPozModel>. Reassigning the
            // field drops the earlier list, so the grid must be pointed at the new one.
            list = (List<TimeOpenPozModel>)ConfigTermins.DeepClone(timeTradeModel.TimeOpenPozModelslist);
            DtgdTimeWork.ItemsSource = list;

            // On first load, a default row covering all seven days and flagged as market time is
            // added after the cloned rows.
            if (isFirstLoad)
            {
                list.Add(new TimeOpenPozModel
                {
                    IsTorgFriday = true,
                    IsTorgMonday = true,
                    IsTorgSaturday = true,
                    IsTorgSunday = true,
                    IsTorgTuesday = true,
                    IsTorgThursday = true,
                    IsTorgWednesday = true,
                    DayTorg = "Вся неделя",
                    IsMarket = true,
                    TimeStart = new System.DateTime(2017, 1, 1, 10, 0, 0),
                    TimeEnd = new System.DateTime(2017, 1, 1, 23, 50, 0),
                });
            }

            ChbxIgnorWorkExchange.IsChecked = timeTradeModel.IgnorTimeExchange;
        }

        public void SaveInitialSettings(TimeTradeModel timeTradeModel)
        {
            // From here on, the model and the control share one list, so later grid edits reach
            // the model without another save.
            timeTradeModel.TimeOpenPozModelslist = list;
            timeTradeModel.IgnorTimeExchange = System.Convert.ToBoolean(ChbxIgnorWorkExchange.IsChecked);
        }


        /// <summary>
        /// Обработка нажатия кнопки удалить выбранные элементы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelete_OnClicktnDelete_Click(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel("Вы действительно хотите УДАЛИТЬ отмеченные строки?",
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

            // Deletes the rows whose Check box is ticked.
            if (dialog.Result == MessageBoxResult.OK)
            {

                // Removal goes through the list instance and not the grid's view.
                list.RemoveAll(x => x != null && x.Check == true);
                // List<T> raises no change notifications, so clearing and resetting ItemsSource is
                // how the grid shows the removal.
                DtgdTimeWork.ItemsSource = null;
                DtgdTimeWork.ItemsSource = list;
            }
        }

        /// <summary>
        ///  Добавить новую строку
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddRow_Click(object sender, RoutedEventArgs e)
        {
            TimeOpenPozModel temp = new TimeOpenPozModel();
            // The new row object is handed to the dialog and joins the list only when DialogResult
            // is true, so a cancelled dialog leaves the list unchanged.
            AddNewTradeTimeView newTimeWindow = new AddNewTradeTimeView(temp, true);
            newTimeWindow.ShowDialog();

            if (newTimeWindow.DialogResult == true)
            {
                list.Add(temp);
                DtgdTimeWork.ItemsSource = null;
                DtgdTimeWork.ItemsSource = list;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var temp = (CheckBox)sender;
            if (temp != null)
            {
                foreach (var item in list)
                {
                    // Every row gets the clicked check box's state, with null read as false, so
                    // the box works as select all or select none.
                    item.Check = System.Convert.ToBoolean(temp.IsChecked);
                }
                DtgdTimeWork.ItemsSource = null;
                DtgdTimeWork.ItemsSource = list;
            }
        }


        private void DtgdTimeWork_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Если что-то выделено
            if (DtgdTimeWork.SelectedIndex >= 0 && (DtgdTimeWork.SelectedItems.Count == 1))
            {
                var temp = (sender as DataGrid).SelectedItem as TimeOpenPozModel;

                if (temp != null)
                {
                    AddNewTradeTimeView newTimeWindow = new AddNewTradeTimeView(temp, false);
                    newTimeWindow.ShowDialog();

                    // The grid is rebound whatever the dialog result, because the row given to the
                    // dialog is the same object held in the list.
                    DtgdTimeWork.ItemsSource = null;
                    DtgdTimeWork.ItemsSource = list;
                }
            }
        }

        private void EnabledDtgdTime(bool tmp)
        {
            // DtgdTime is a different control from the DtgdTimeWork grid used elsewhere here.
            DtgdTime.IsEnabled = tmp;
        }
    }
}
