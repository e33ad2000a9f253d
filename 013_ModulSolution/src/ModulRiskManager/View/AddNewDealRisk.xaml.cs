/*
 * Dialog that creates or edits a RiskModel for trade counts. The constructor fills the combo boxes
 * with four risk types and three actions, then Load copies the risk's current values into the
 * controls. Selection handlers rewrite the help texts and enable the pause box only for a pause
 * action. BtnSave validates every input, writes all fields back to the same RiskModel instance and
 * closes with DialogResult true; Cancel closes without touching it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Adapter;
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using PRIVALIN.Resources;
using ScriptSolution;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;

namespace ModulRiskManager.View
{
    /// <summary>
    /// Логика взаимодействия для AddNewDealRisk.xaml
    /// </summary>
    public partial class AddNewDealRisk : ExWindow
    {
        /// <summary>
        /// Only initializes the XAML: no risk is attached and no lists are filled.
        /// </summary>
        public AddNewDealRisk()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edited in place: BtnSave overwrites the fields of the caller's own object, and no copy
        /// is returned.
        /// </summary>
        private RiskModel _risk;

        public AddNewDealRisk(RiskModel risk, AllTerminals allTerminals)
        {
            InitializeComponent();
            // Takes its owner from allTerminals.MainSettings.Owner. An owned window stays in front
            // of its owner and closes with it.
            Owner = allTerminals.MainSettings.Owner;
            _risk = risk;
            TxblChange.Text = "Количество, шт.";
            // The point-change choice is shown but cannot be changed by the user.
            CmbxPointChange.IsEnabled = false;
            TxblPointChange.IsEnabled = false;
            CmbxTypeRisk.ItemsSource = new List<EnumRisk>()
            {EnumRisk.CountTrades,EnumRisk.CountLossTrades, EnumRisk.CountLossTradesSeries, EnumRisk.CountProfitTradesSeries };
            // Index 0 gives the defaults CountTrades and PausaSeconds. Load then replaces them
            // with the risk's own values where those are not None.
            CmbxTypeRisk.SelectedIndex = 0;
            CmbxAction.ItemsSource = new List<EnumRiskAction>() { EnumRiskAction.PausaSeconds, EnumRiskAction.StopToEndDay, EnumRiskAction.StopToEndTimeRisk };
            CmbxAction.SelectedIndex = 0;
            TxbxName.Text = risk.Name;
            // Load must run after the ItemsSource assignments, because SelectedItem can only pick
            // an item that is already in the list.
            Load();
        }

        /// <summary>
        /// Copies the risk into the controls. Enum fields equal to None keep the index-0 defaults
        /// chosen in the constructor.
        /// </summary>
        private void Load()
        {
            if (_risk.TypeRisk != EnumRisk.None)
            {
                CmbxTypeRisk.SelectedItem = _risk.TypeRisk;
            }

            if (_risk.TypePointChange != EnumRiskTypeChange.None)
            {
                CmbxPointChange.SelectedItem = _risk.TypePointChange;
            }

            if (_risk.Action != EnumRiskAction.None)
            {
                CmbxAction.SelectedItem = _risk.Action;
            }

            TxbxChange.Text = _risk.Change.ToString();
            TxbxChange.Text = _risk.ChangeInt.ToString();
            ChbxKillAllOrdersAndClose.IsChecked = _risk.ClosePosAndKillOrders;
            TxbxCondition.Text = _risk.ConditionActivation.ToString();
            TxbxPause.Text = _risk.Pause.ToString();
            // Only the time of day is shown, e.g. "18:45:00". On save, DateTime.TryParse reads
            // such text as that time on the current date, so the stored date part becomes the day
            // of saving.
            TxbxTimeEndRisk.Text = _risk.TimeEdnRisk.TimeOfDay.ToString();
            TxbxTimeStartRisk.Text = _risk.TimeStartRisk.TimeOfDay.ToString();
        }

        /// <summary>
        /// Empty or non-numeric text and unparsable times are refused with a message before any
        /// field of the risk is written.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            {
                // A pause action needs a positive number of seconds; other actions ignore the
                // pause value. Text that is not a whole number is refused for every action.
                if (!int.TryParse(TxbxPause.Text, out var pause) ||
                    ((EnumRiskAction)CmbxAction.SelectedItem == EnumRiskAction.PausaSeconds && pause <= 0))
                {

                    new ClassControlsAndStyle.Dialogs.DialogMessage("Величина паузы должна быть больше нуля",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    return;
                }
                if (!int.TryParse(TxbxChange.Text, out var change) || change <= 0)
                {
                    new ClassControlsAndStyle.Dialogs.DialogMessage("Количество должно быть больше нуля",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    return;
                }
                if (!double.TryParse(TxbxCondition.Text, out var condition))
                {
                    new ClassControlsAndStyle.Dialogs.DialogMessage("Некорректное значение условия активации",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    return;
                }
                if (!DateTime.TryParse(TxbxTimeEndRisk.Text, out var timeEnd) ||
                    !DateTime.TryParse(TxbxTimeStartRisk.Text, out var timeStart))
                {
                    new ClassControlsAndStyle.Dialogs.DialogMessage("Некорректное значение времени",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    return;
                }

                // Only a risk whose Action is still None, such as a newly created one, gets IsUse
                // set to true. Editing an existing risk keeps its IsUse as it was.
                if (_risk.Action == EnumRiskAction.None)
                {
                    _risk.IsUse = true;
                }
                _risk.Action = (EnumRiskAction)CmbxAction.SelectedItem;
                // Both fields come from the same number, so Change always equals ChangeInt after
                // saving.
                _risk.Change = change;
                _risk.ChangeInt = change;
                _risk.ClosePosAndKillOrders = Convert.ToBoolean(ChbxKillAllOrdersAndClose.IsChecked);
                _risk.ConditionActivation = condition;
                _risk.Pause = pause;
                _risk.TypeRisk = (EnumRisk)CmbxTypeRisk.SelectedItem;
                _risk.TimeEdnRisk = timeEnd;
                _risk.TimeStartRisk = timeStart;
                _risk.Name = TxbxName.Text;
                // ActionString falls back to the enum name, which is what StopToEndDay keeps. The
                // two branches below replace it: a Pause of 30 gives "Пауза 30 сек.", and an end
                // time of 18:45 gives "Остановить до 18:45:00".
                _risk.ActionString = _risk.Action.ToString();
                if (_risk.Action == EnumRiskAction.StopToEndTimeRisk)
                {
                    _risk.ActionString = "Остановить до " + _risk.TimeEdnRisk.TimeOfDay;
                }

                if (_risk.Action == EnumRiskAction.PausaSeconds)
                {
                    _risk.ActionString = "Пауза " + _risk.Pause + " сек.";
                }

                // The identifier is created only once, so saving an edited risk keeps its existing
                // NameGuid.
                if (string.IsNullOrEmpty(_risk.NameGuid))
                {
                    _risk.NameGuid = Guid.NewGuid().ToString();
                }
                // Setting DialogResult to true tells a ShowDialog caller that the risk was saved.
                DialogResult = true;
                Close();
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so ShowDialog returns false and _risk keeps its
            // old values.
            Close();
        }



        private void CmbxTypeRisk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comb = sender as ComboBox;
            if (comb != null && comb.SelectedItem != null)
            {
                // Updates the help texts for the chosen risk type; a null selection is skipped.
                SetTooltip((EnumRisk)comb.SelectedItem);
            }
        }

        private void CmbxAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The pause box is disabled first, so it stays disabled for a null selection and for
            // every action except PausaSeconds.
            TxbxPause.IsEnabled = false;
            TxblPausa.IsEnabled = false;
            ComboBox comb = sender as ComboBox;
            if (comb != null && comb.SelectedItem != null)
            {
                SetTooltip((EnumRisk)comb.SelectedItem);
                if ((EnumRiskAction)comb.SelectedItem == EnumRiskAction.PausaSeconds)
                {
                    TxbxPause.IsEnabled = true;
                    TxblPausa.IsEnabled = true;
                }
            }
        }

        private void CmbxPointChange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comb = sender as ComboBox;
            if (comb != null && comb.SelectedItem != null)
            {
                // Any non-null choice resets the label to the plain quantity caption that the
                // constructor also sets.
                TxblChange.Text = "Количество, шт.";
            }
        }

        /// <summary>
        /// Sets the type description and the quantity help for the four offered risk types and
        /// clears the condition text. Any other value leaves all three texts as they were.
        /// </summary>
        private void SetTooltip(EnumRisk nameRisk)
        {
            if (nameRisk == EnumRisk.CountTrades)
            {
                TxblTypeRisk.Text = "Общее количество сделок, которое разрешено совершить трейдеру";
                TxblCondition.Text = "";
                TxblChange.Text = "Количество сделок в штуках. Сделкой считается новая заявка, по которой была частично или полностью исполнена на увеличение текущей позиции или открытие позиции в противоположную сторону";
            }

            if (nameRisk == EnumRisk.CountLossTrades)
            {
                TxblTypeRisk.Text = "Общее количество убыточных сделок за день";
                TxblCondition.Text = "";
                TxblChange.Text = "Количество сделок в штуках. Сделкой считается новая заявка, по которой была частично или полностью исполнена на увеличение текущей позиции или открытие позиции в противоположную сторону";
            }

            if (nameRisk == EnumRisk.CountLossTradesSeries)
            {
                TxblTypeRisk.Text = "Закрытие подряд сделок с убытком";
                TxblCondition.Text = "";
                TxblChange.Text = "Количество сделок в штуках. Сделкой считается новая заявка, по которой была частично или полностью исполнена на увеличение текущей позиции или открытие позиции в противоположную сторону";
            }

            if (nameRisk == EnumRisk.CountProfitTradesSeries)
            {
                TxblTypeRisk.Text = "Закрытие подряд сделок с прибылью";
                TxblCondition.Text = "";
                TxblChange.Text = "Количество сделок в штуках. Сделкой считается новая заявка, по которой была частично или полностью исполнена на увеличение текущей позиции или открытие позиции в противоположную сторону";
            }
        }
    }
}
