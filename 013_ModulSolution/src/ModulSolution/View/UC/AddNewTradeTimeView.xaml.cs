/*
 * A dialog that edits a TimeOpenPozModel trading-time entry in place. The constructor copies the
 * model's start and end times, action type, order-kill flags, close-position flag and weekday
 * flags into the controls. Save validates the input, writes it back to the same model and closes
 * with DialogResult true. Whether the order-kill controls are enabled depends on both the selected
 * action and the close-position checkbox. SetControls and EnabledControl combine these two inputs,
 * and the checkbox and combo-box handlers call into them.
 */
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ScriptSolution.Model.ModelsForRobots;
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using BelbeNor.Config;
using StyleAndControls.Controls;
using BelbeNor;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для AddNewTradeTimeView.xaml
    /// </summary>
    public partial class AddNewTradeTimeView : ExWindow
    {
        /// <summary>
        /// The model passed in by the caller. Save mutates it directly, so the caller sees the
        /// edits through its own reference.
        /// </summary>
        private TimeOpenPozModel _timeOpenPozModel;

        #region Конструктор

        /// <summary>
        /// Добавление нового элемента на торговое время
        /// </summary>
        /// <param name="timeOpenPozModel">Модель времени работы</param>
        /// <param name="isNew">Признак добавления нового элемента</param>
        public AddNewTradeTimeView(TimeOpenPozModel timeOpenPozModel, bool isNew)
        {
            InitializeComponent();

            _timeOpenPozModel = timeOpenPozModel;

            // TimeOfDay.ToString gives text such as "09:30:00". Save parses it back with
            // Convert.ToDateTime, which attaches the current date to that time.
            TxbxStartTime.Text = _timeOpenPozModel.TimeStart.TimeOfDay.ToString();
            TxbxEndTime.Text = _timeOpenPozModel.TimeEnd.TimeOfDay.ToString();
            ChbxKillCloseOrder.IsChecked = _timeOpenPozModel.IsKillOrdersForClose;
            ChbxKillOpenOrder.IsChecked = _timeOpenPozModel.IsKillOrdersForOpen;

            CmbxTypeAction.ItemsSource = CfgBelbeNor.TypeTimeActions;
            CmbxTypeAction.SelectedItem = _timeOpenPozModel.TypeAction;

            // Runs after the action is selected, so EnabledControl can read the model's TypeAction
            // from the combo box.
            EnabledControl(_timeOpenPozModel.IsClosePoz);
            ChbxIsClosePoz.IsChecked = _timeOpenPozModel.IsClosePoz;

            ChbxMonday.IsChecked = _timeOpenPozModel.IsTorgMonday;
            ChbxTuesday.IsChecked = _timeOpenPozModel.IsTorgTuesday;
            ChbxWednesday.IsChecked = _timeOpenPozModel.IsTorgWednesday;
            ChbxThursday.IsChecked = _timeOpenPozModel.IsTorgThursday;
            ChbxFriday.IsChecked = _timeOpenPozModel.IsTorgFriday;
            ChbxSaturday.IsChecked = _timeOpenPozModel.IsTorgSaturday;
            ChbxSunday.IsChecked = _timeOpenPozModel.IsTorgSunday;
            // A new entry starts with all seven days checked, replacing whatever the model's
            // weekday flags held.
            if (isNew)
            {
                ChbxMonday.IsChecked = true;
                ChbxTuesday.IsChecked = true;
                ChbxWednesday.IsChecked = true;
                ChbxThursday.IsChecked = true;
                ChbxFriday.IsChecked = true;
                ChbxSaturday.IsChecked = true;
                ChbxSunday.IsChecked = true;
            }
        }
        #endregion

        /// <summary>
        /// Only acts when the selected action is KillOrders. In that case tmp true, meaning
        /// positions are being closed, disables the four order-kill controls, and tmp false enables
        /// them. For any other action, or no selection, nothing changes.
        /// </summary>
        private void EnabledControl(bool tmp)
        {
            if (CmbxTypeAction.SelectedItem != null)
            {
                if ((EnumTimeAction)CmbxTypeAction.SelectedItem == EnumTimeAction.KillOrders)
                {
                    TxblKillOpenOrder.IsEnabled = !tmp;
                    ChbxKillOpenOrder.IsEnabled = !tmp;

                    TxblKillCloseOrder.IsEnabled = !tmp;
                    ChbxKillCloseOrder.IsEnabled = !tmp;
                }
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An entry whose DayTorg is null or empty is marked as in use.
                if (string.IsNullOrEmpty(_timeOpenPozModel.DayTorg))
                {
                    _timeOpenPozModel.IsUse = true;
                }
                // The start must be strictly earlier than the end, so 09:00 to 09:00 is rejected.
                // Text that cannot be parsed throws instead, and the catch below reports it.
                if (Convert.ToDateTime(TxbxStartTime.Text) >= Convert.ToDateTime(TxbxEndTime.Text))
                {
                    new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.EndTimeDayKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
                    return;
                }
                // At least one weekday must be checked; otherwise the entry is refused without
                // changing any day flags.
                if (!Convert.ToBoolean(ChbxMonday.IsChecked) && !Convert.ToBoolean(ChbxTuesday.IsChecked) &&
                    !Convert.ToBoolean(ChbxWednesday.IsChecked) && !Convert.ToBoolean(ChbxThursday.IsChecked) &&
                    !Convert.ToBoolean(ChbxFriday.IsChecked) && !Convert.ToBoolean(ChbxSaturday.IsChecked) &&
                    !Convert.ToBoolean(ChbxSunday.IsChecked))
                {
                    new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.TradeDayNotSelectKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
                    return;
                }
                _timeOpenPozModel.IsTorgMonday = Convert.ToBoolean(ChbxMonday.IsChecked);
                _timeOpenPozModel.IsTorgTuesday = Convert.ToBoolean(ChbxTuesday.IsChecked);
                _timeOpenPozModel.IsTorgWednesday = Convert.ToBoolean(ChbxWednesday.IsChecked);
                _timeOpenPozModel.IsTorgThursday = Convert.ToBoolean(ChbxThursday.IsChecked);
                _timeOpenPozModel.IsTorgFriday = Convert.ToBoolean(ChbxFriday.IsChecked);
                _timeOpenPozModel.IsTorgSaturday = Convert.ToBoolean(ChbxSaturday.IsChecked);
                _timeOpenPozModel.IsTorgSunday = Convert.ToBoolean(ChbxSunday.IsChecked);

                // Called after all seven day flags are assigned, so it works from the new values.
                _timeOpenPozModel.SetTradeDays();

                _timeOpenPozModel.TimeStart = Convert.ToDateTime(TxbxStartTime.Text);
                _timeOpenPozModel.TimeEnd = Convert.ToDateTime(TxbxEndTime.Text);
                // If nothing is selected, unboxing null into the enum throws, and the generic
                // error message is shown.
                _timeOpenPozModel.TypeAction = (EnumTimeAction)CmbxTypeAction.SelectedItem;
                _timeOpenPozModel.IsClosePoz = Convert.ToBoolean(ChbxIsClosePoz.IsChecked);
                _timeOpenPozModel.IsKillOrdersForOpen = Convert.ToBoolean(ChbxKillOpenOrder.IsChecked);
                _timeOpenPozModel.IsKillOrdersForClose = Convert.ToBoolean(ChbxKillCloseOrder.IsChecked);

                DialogResult = true;
                Close();
            }
            catch (Exception)
            {
                // Any exception in the save path, such as bad time text, ends up here and the
                // dialog stays open.
                new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.ErrorDataKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Checking "close position" passes true, which disables the order-kill controls when the
        /// action is KillOrders.
        /// </summary>
        private void ChbxIsClosePoz_OnChecked(object sender, RoutedEventArgs e)
        {
            EnabledControl(true);
        }

        private void ChbxIsClosePoz_OnUnchecked(object sender, RoutedEventArgs e)
        {
            EnabledControl(false);
        }

        private void CmbxTypeAction_SelectedChanged(object sender, RoutedEventArgs e)
        {
            var tmp = sender as ExComboBox;
            if (tmp != null)
            {
                if (tmp.SelectedItem != null)
                {
                    // Any action other than KillOrders passes false, which disables both the
                    // order-kill and close-position controls.
                    SetControls((EnumTimeAction)tmp.SelectedItem == EnumTimeAction.KillOrders);
                }
            }
        }

        /// <summary>
        /// Enables or disables the kill and close-position controls together, then lets
        /// EnabledControl apply the close-position rule. For example, KillOrders with
        /// close-position checked calls EnabledControl(true), which disables the kill checkboxes
        /// again.
        /// </summary>
        private void SetControls(bool active)
        {
            ChbxKillOpenOrder.IsEnabled = active;
            ChbxKillCloseOrder.IsEnabled = active;
            TxblKillOpenOrder.IsEnabled = active;
            TxblKillCloseOrder.IsEnabled = active;

            ChbxIsClosePoz.IsEnabled = active;
            TxblIsClosePos.IsEnabled = active;
            EnabledControl(active && Convert.ToBoolean(ChbxIsClosePoz.IsChecked));
        }
    }
}
