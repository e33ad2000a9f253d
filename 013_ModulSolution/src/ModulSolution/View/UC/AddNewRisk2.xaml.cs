/*
 * A dialog window for editing one RiskModel handed in by the caller. The constructors fill three
 * combo boxes (risk type, unit of change, action) with the choices allowed in that context, then
 * Load copies the model's stored values into the controls. Selection handlers keep dependent
 * controls consistent: a risk type decides whether the activation condition is editable, which
 * units are offered and which captions SetTooltip shows, and SetEnable locks time and action for a
 * minimum-deposit risk. BtnSave_Click validates every text field, writes the values back into that
 * same RiskModel instance and closes with DialogResult true.
 */
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;
using BelbeNor.CommonSettings;
using System;
using System.Collections.Generic;
using System.Windows;
using Adapter;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для AddNewRisk2.xaml
    /// </summary>
    public partial class AddNewRisk2
    {
        /// <summary>
        /// The model being edited. BtnSave_Click mutates this instance in place rather than
        /// building a new one, so the caller sees the edits through its own reference. Only the two
        /// constructors that take a risk assign it.
        /// </summary>
        private RiskModel _risk;

        #region -BuilderFormRisk-
        /// <summary>
        ///     Конструктор отображения свойств риска в другой сборке
        /// </summary>
        public AddNewRisk2()
        {
            // Builds only the XAML controls; no combo lists are filled and no model is loaded.
            InitializeComponent();
        }

        /// <summary>
        ///     Конструктор для ставки
        /// </summary>
        /// <param name="brm"></param>
        /// <param name="risk"></param>
        /// <param name="mainSettings"></param>
        public AddNewRisk2(BaseRobotModel brm, RiskModel risk, MainSettingsModel mainSettings)
        {
            InitializeComponent();
            // Makes the main settings window the owner of this dialog.
            this.Owner = mainSettings.Owner;

            _risk = risk;
            
            // Steps comes first here, so index 0 preselects Steps; the risk-type handler can later
            // replace this list with a Money-first one.
            CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                {
                    EnumRiskTypeChange.Steps,
                    EnumRiskTypeChange.Money,
                };
            CmbxPointChange.SelectedIndex = 0;

            // With a robot model all 17 risk types are offered. Without one, a 12-type list is
            // used that leaves out MinDepositAccount, QuantityLossTradesMore2,
            // QuantityTradesMore2, EmulatorPositionLossLess and EmulatorPositionProfitLess.
            if (brm != null)
            {
                CmbxTypeRisk.ItemsSource = new List<EnumRisk>
                {
                    EnumRisk.MinDepositAccount,
                    EnumRisk.PlanningProfit,
                    EnumRisk.ProfitRecorded,
                    EnumRisk.QuantityLossTradesMore2,
                    EnumRisk.MaxAllowableLoss,
                    EnumRisk.LossRecorded,
                    EnumRisk.QuantityTradesMore2,
                    EnumRisk.EmulatorPositionLossMore,
                    EnumRisk.AfterActivated,
                    EnumRisk.EmulatorPositionLossLess,
                    EnumRisk.EmulatorPositionProfitMore,
                    EnumRisk.DefenseProfit,
                    EnumRisk.EmulatorPositionProfitLess,
                    EnumRisk.CountTrades,
                    EnumRisk.CountLossTrades,
                    EnumRisk.CountLossTradesSeries,
                    EnumRisk.CountProfitTradesSeries,
                };
            }
            else
            {
                CmbxTypeRisk.ItemsSource = new List<EnumRisk>
                {
                    EnumRisk.PlanningProfit,
                    EnumRisk.ProfitRecorded,
                    EnumRisk.MaxAllowableLoss,
                    EnumRisk.LossRecorded,
                    EnumRisk.EmulatorPositionLossMore,
                    EnumRisk.AfterActivated,
                    EnumRisk.EmulatorPositionProfitMore,
                    EnumRisk.DefenseProfit,
                    EnumRisk.CountTrades,
                    EnumRisk.CountLossTrades,
                    EnumRisk.CountLossTradesSeries,
                    EnumRisk.CountProfitTradesSeries,
                };
            }

            // Index 0 is only a default; Load replaces it with the model's stored type when that
            // type is not None.
            CmbxTypeRisk.SelectedIndex = 0;

            CmbxAction.ItemsSource = new List<EnumRiskAction>
                {
                    EnumRiskAction.PausaSeconds,
                    EnumRiskAction.PausaBars,
                    EnumRiskAction.StopToEndDay,
                    EnumRiskAction.StopBarShutdown,
                };
            CmbxAction.SelectedIndex = 0;
            // The name is copied here rather than in Load, so each constructor that fills the
            // lists also sets the name itself.
            TxbxName.Text = risk.Name;

            // Must come after every ItemsSource is set, because Load picks items by value and can
            // only match entries already present in the lists.
            Load();
        }

        /// <summary>
        /// Портфель
        /// </summary>
        public bool IsPortfel { get; set; }

        /// <summary>
        /// Риск в портфеле
        /// </summary>
        /// <param name="risk"></param>
        /// <param name="mainSettings"></param>
        /// <param name="name"></param>
        public AddNewRisk2(RiskModel risk, MainSettingsModel mainSettings, string name = "")
        {
            // The name argument chooses the variant. An empty name gives the general portfolio
            // lists and sets IsPortfel, "DealsRM" gives count-based risks and "LimitRM" gives
            // limit risks. Any other name fills no lists at all and only runs Load.
            InitializeComponent();
            this.Owner = mainSettings.Owner;

            _risk = risk;
            if (string.IsNullOrEmpty(name))
            {
                CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                {
                    EnumRiskTypeChange.Money,
                };
                CmbxPointChange.SelectedIndex = 0;

                // IsPortfel is read by the risk-type handler to restrict units to Money; only this
                // branch sets it.
                IsPortfel = true;

                CmbxTypeRisk.ItemsSource = new List<EnumRisk>
                {
                    EnumRisk.MinDepositAccount,
                    EnumRisk.PlanningProfit,
                    EnumRisk.MaxAllowableLoss,
                    EnumRisk.EmulatorPositionLossMore,
                    EnumRisk.EmulatorPositionProfitMore,
                    EnumRisk.CountTrades,
                    EnumRisk.CountLossTrades,
                };
                CmbxTypeRisk.SelectedIndex = 0;

                CmbxAction.ItemsSource = new List<EnumRiskAction>
                {
                    EnumRiskAction.PausaSeconds,
                    EnumRiskAction.StopToEndDay,
                    EnumRiskAction.StopBarShutdown,
                };
                CmbxAction.SelectedIndex = 0;
                TxbxName.Text = risk.Name;
            }

            // Count-based risks have a single unit, so the unit combo and its caption are
            // disabled. This branch leaves the unit list to the risk-type handler, which gives
            // these four types the Count unit.
            if (name == "DealsRM")
            {
                TxblChange.Text = "Количество, шт.";
                CmbxPointChange.IsEnabled = false;
                TxblPointChange.IsEnabled = false;

                CmbxTypeRisk.ItemsSource = new List<EnumRisk>
                {
                    EnumRisk.CountTrades,
                    EnumRisk.CountLossTrades,
                    EnumRisk.CountLossTradesSeries,
                    EnumRisk.CountProfitTradesSeries,
                };
                CmbxTypeRisk.SelectedIndex = 0;

                CmbxAction.ItemsSource = new List<EnumRiskAction>
                {
                    EnumRiskAction.PausaSeconds,
                    EnumRiskAction.StopToEndDay,
                    EnumRiskAction.StopBarShutdown,
                };
                CmbxAction.SelectedIndex = 0;
                TxbxName.Text = risk.Name;
            }

            // IsPortfel stays false here, so when the risk-type handler runs for the first three
            // of these types it offers Money and Steps, not only Money.
            if (name == "LimitRM")
            {
                CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                {
                    EnumRiskTypeChange.Money,
                };
                CmbxPointChange.SelectedIndex = 0;

                CmbxTypeRisk.ItemsSource = new List<EnumRisk>
                {
                    EnumRisk.QuantityLossTradesMore2,
                    EnumRisk.QuantityTradesMore2,
                    EnumRisk.EmulatorPositionLossLess,
                    EnumRisk.AfterActivated,
                    EnumRisk.EmulatorPositionProfitLess,
                    EnumRisk.DefenseProfit,
                };
                CmbxTypeRisk.SelectedIndex = 0;

                CmbxAction.ItemsSource = new List<EnumRiskAction>
                {
                    EnumRiskAction.PausaSeconds,
                    EnumRiskAction.StopToEndDay,
                    EnumRiskAction.StopBarShutdown,
                };
                CmbxAction.SelectedIndex = 0;
                TxbxName.Text = risk.Name;
            }

            Load();
        }
        #endregion

        /// <summary>
        /// Copies the model into the controls. A None type, unit or action leaves the constructor's
        /// index-0 default in place. Load sets the type before the unit, so any unit list rebuilt
        /// for that type is already in place when the stored unit is selected.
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

            // Numbers are written with the current culture, which matches how BtnSave_Click parses
            // them back.
            TxbxChange.Text = _risk.Change.ToString();
            ChbxKillAllOrdersAndClose.IsChecked = _risk.ClosePosAndKillOrders;
            TxbxCondition.Text = _risk.ConditionActivation.ToString();
            TxbxPause.Text = _risk.Pause.ToString();
            // Only the time of day is shown, as TimeSpan text such as "09:30:00"; the date part of
            // the stored values is dropped.
            TxbxTimeEndRisk.Text = _risk.TimeEdnRisk.TimeOfDay.ToString();
            TxbxTimeStartRisk.Text = _risk.TimeStartRisk.TimeOfDay.ToString();
            // An end time of exactly 00:00:00, as a default DateTime has, is shown as 23:59:59.
            // For example, a new model with both times unset opens as 00:00:00 to 23:59:59, a
            // whole-day window. That window then passes the end-not-before-start check on save.
            if (_risk.TimeEdnRisk.TimeOfDay.Hours == 0)
            {
                if (_risk.TimeEdnRisk.TimeOfDay.Minutes == 0)
                {
                    if (_risk.TimeEdnRisk.TimeOfDay.Seconds == 0)
                    {
                        TxbxTimeEndRisk.Text = new DateTime(1970, 1, 1, 23, 59, 59).TimeOfDay.ToString();
                    }
                }
            }
        }

        /// <summary>
        ///     Сохранение
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Только для паузы. Text that is not a whole number is refused for every action.
            if (!int.TryParse(TxbxPause.Text, out var pause) ||
                ((EnumRiskAction)CmbxAction.SelectedItem == EnumRiskAction.PausaSeconds && pause <= 0))
            {
                // Each check shows a message and returns before any field of _risk is written, so
                // a rejected save leaves the model unchanged. For PausaBars or a stop action, a
                // pause of 0 or below still passes.
                new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.ValuePauseKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                return;
            }

            // Threshold must be strictly positive for every risk type, so 0 and text that is not a
            // number are rejected.
            if (!double.TryParse(TxbxChange.Text, out var change) || change <= 0)
            {
                new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.ChangesMoreZeroKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                return;
            }

            // Parsed even when the condition box is disabled. Any number is accepted, including 0
            // and negatives, and the text is read with the current culture's decimal separator.
            if (!double.TryParse(TxbxCondition.Text, out var condition))
            {
                new DialogMessage("Некорректное значение условия активации",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                return;
            }

            // End earlier than start, or a time that is not a time, is refused. Equal times pass,
            // which gives a zero-length window.
            if (!DateTime.TryParse(TxbxTimeEndRisk.Text, out var timeEnd) ||
                !DateTime.TryParse(TxbxTimeStartRisk.Text, out var timeStart) || timeEnd < timeStart)
            {
                new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.TimeStartRiskKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                return;
            }
            // IsUse is switched on only for a model whose action is still None, such as a freshly
            // created risk. Editing a risk that already has an action keeps its IsUse as it was.
            if (_risk.Action == EnumRiskAction.None)
            {
                _risk.IsUse = true;
            }

            _risk.Action = (EnumRiskAction)CmbxAction.SelectedItem;
            _risk.Change = change;
            // The cast truncates toward zero, for example 2.7 becomes 2 and 0.5 becomes 0, even
            // though Change itself had to be above 0.
            _risk.ChangeInt = (int)_risk.Change;
            // IsChecked is a nullable bool; Convert.ToBoolean turns a boxed null into false.
            _risk.ClosePosAndKillOrders = Convert.ToBoolean(ChbxKillAllOrdersAndClose.IsChecked);
            _risk.ConditionActivation = condition;
            _risk.Pause = pause;
            _risk.TypePointChange = (EnumRiskTypeChange)CmbxPointChange.SelectedItem;
            _risk.TypeRisk = (EnumRisk)CmbxTypeRisk.SelectedItem;
            _risk.TimeEdnRisk = timeEnd;
            _risk.TimeStartRisk = timeStart;
            _risk.Name = TxbxName.Text;

            // Runs only after every field has been assigned, so whatever it derives reads the new
            // values.
            _risk.SetActionString();

            // A true DialogResult is what tells the caller that _risk was changed.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Закрытие окна
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, and _risk is
            // left as it was.
            Close();
        }

        /// <summary>
        /// Each change first resets the condition controls to disabled and the action combo to
        /// enabled, so a previous type's settings do not carry over. The checks below then
        /// re-enable only what the new type needs.
        /// </summary>
        private void CmbxTypeRisk_SelectedChanged(object sender, RoutedEventArgs e)
        {
            TxbxCondition.IsEnabled = false;
            TxblCondition.IsEnabled = false;
            TxblCondition2.IsEnabled = false;
            CmbxAction.IsEnabled = true;
            
            var cmb = sender as ExComboBox;
            if (cmb != null && cmb.SelectedItem != null)
            {
                SetTooltip((EnumRisk)cmb.SelectedItem);
                // Only these six emulator and profit-protection types use an activation condition.
                if ((EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionLossMore
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.AfterActivated
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionLossLess
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionProfitMore
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.DefenseProfit
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionProfitLess)
                {
                    TxbxCondition.IsEnabled = true;
                    TxblCondition.IsEnabled = true;
                    TxblCondition2.IsEnabled = true;
                }

                // For these types the unit list is rebuilt with Money first. A non-portfolio risk
                // therefore switches from the constructor's Steps default to Money unless Load
                // later picks a stored unit. In a portfolio only Money is offered.
                if ((EnumRisk)cmb.SelectedItem == EnumRisk.PlanningProfit
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.QuantityLossTradesMore2
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.ProfitRecorded
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.MaxAllowableLoss
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.QuantityTradesMore2
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.LossRecorded
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionLossMore
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.AfterActivated
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionLossLess
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionProfitMore
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.DefenseProfit
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.EmulatorPositionProfitLess
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.AccountMoneyMore)
                {
                    if (!IsPortfel)
                    {
                        CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                        {
                          EnumRiskTypeChange.Money,
                          EnumRiskTypeChange.Steps,
                        };
                    }
                    else
                    {
                        CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                        {
                          EnumRiskTypeChange.Money,
                        };
                    }

                    CmbxPointChange.SelectedIndex = 0;
                }

                // Count-based types measure a number of trades, so Count is the only unit.
                if ((EnumRisk)cmb.SelectedItem == EnumRisk.CountTrades
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.CountLossTrades
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.CountLossTradesSeries
                    || (EnumRisk)cmb.SelectedItem == EnumRisk.CountProfitTradesSeries)
                {
                    CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                        {
                          EnumRiskTypeChange.Count,
                        };
                    CmbxPointChange.SelectedIndex = 0;
                }

                // AccountMoneyMore is in the previous group too; this block overrides its two-unit
                // list with Money alone, even outside a portfolio.
                if ((EnumRisk)cmb.SelectedItem == EnumRisk.AccountMoneyMore)
                {
                    CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                    {
                      EnumRiskTypeChange.Money,
                    };
                    CmbxPointChange.SelectedIndex = 0;
                }
                if ((EnumRisk)cmb.SelectedItem == EnumRisk.MinDepositAccount)
                {
                    CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>
                    {
                      EnumRiskTypeChange.Money,
                    };
                    CmbxPointChange.SelectedIndex = 0;
                }
                // Called last so that the MinDepositAccount lock wins over the action enable done
                // at the top of this handler.
                SetEnable((EnumRisk)cmb.SelectedItem);
            }
        }
        /// <summary>
        /// The pause box is enabled only for PausaSeconds and PausaBars, with its caption switched
        /// between seconds and bars. For the stop actions it stays disabled, but BtnSave_Click
        /// still requires whole-number text in it.
        /// </summary>
        private void CmbxAction_SelectedChanged(object sender, RoutedEventArgs e)
        {
            TxbxPause.IsEnabled = false;
            TxblPausa.IsEnabled = false;

            var cmb = sender as ExComboBox;
            if (cmb != null && cmb.SelectedItem != null)
            {
                if ((EnumRiskAction)cmb.SelectedItem == EnumRiskAction.PausaSeconds)
                {
                    TxbxPause.IsEnabled = true;
                    TxblPausa.IsEnabled = true;
                    TxblPausa.Text = LanguageModel.GetString(LanguageRobotSettingKeys.PauseSecondKey);
                }

                if ((EnumRiskAction)cmb.SelectedItem == EnumRiskAction.PausaBars)
                {
                    TxbxPause.IsEnabled = true;
                    TxblPausa.IsEnabled = true;
                    TxblPausa.Text = LanguageModel.GetString(LanguageRobotSettingKeys.PauseBarsKey);
                }

                // Re-applied after every action change so that a MinDepositAccount risk keeps its
                // locked action and times.
                SetEnable((EnumRisk)CmbxTypeRisk.SelectedItem);
            }
        }

        /// <summary>
        /// Задание свойствам глбоких настроек видимости
        /// </summary>
        /// <param name="typeRisk">Тип риска</param>
        private void SetEnable(EnumRisk typeRisk)
        {
            // Time fields are re-enabled on each call, then disabled again only for
            // MinDepositAccount, so switching away from that type restores them.
            TxbxTimeEndRisk.IsEnabled = true;
            TxblTimeEndRisk.IsEnabled = true;
            TxbxTimeStartRisk.IsEnabled = true;
            TxblTimeStartRisk.IsEnabled = true;

            if (typeRisk != EnumRisk.None)
            {   
                if (typeRisk == EnumRisk.MinDepositAccount)
                {
                    // The first unit offered for MinDepositAccount is Money, as the risk-type
                    // handler builds it.
                    CmbxPointChange.SelectedIndex = 0;

                    TxbxTimeEndRisk.IsEnabled = false;
                    TxblTimeEndRisk.IsEnabled = false;
                    TxbxTimeStartRisk.IsEnabled = false;
                    TxblTimeStartRisk.IsEnabled = false;

                    // Index 2 depends on the action list in use. In the four-item robot list it
                    // selects StopToEndDay; in the three-item portfolio list it selects
                    // StopBarShutdown.
                    CmbxAction.SelectedIndex = 2;
                    CmbxAction.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Relabels the condition and change captions for the chosen unit. These overwrite the
        /// captions SetTooltip wrote to the same two labels, so the visible text comes from
        /// whichever handler ran last.
        /// </summary>
        private void CmbxPointChange_SelectedChanged(object sender, RoutedEventArgs e)
        {
            var cmb = sender as ExComboBox;
            if (cmb != null && cmb.SelectedItem != null)
            {
                if ((EnumRiskTypeChange)cmb.SelectedItem == EnumRiskTypeChange.Percents)
                {
                    TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ConditionActivatePercentKey);
                    TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ChangesPercentKey);
                }

                if ((EnumRiskTypeChange)cmb.SelectedItem == EnumRiskTypeChange.Money)
                {
                    TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ConditionActivateMoneyKey);
                    TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ChangesMoneyKey);
                }

                if ((EnumRiskTypeChange)cmb.SelectedItem == EnumRiskTypeChange.Steps)
                {
                    TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ConditionActivatePointsKey);
                    TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ChangesPointsKey);
                }

                if ((EnumRiskTypeChange)cmb.SelectedItem == EnumRiskTypeChange.Money)
                {
                    TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ConditionActivateMoneyKey);
                    TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ChangesMoneyKey);
                }

                if ((EnumRiskTypeChange)cmb.SelectedItem == EnumRiskTypeChange.Count)
                {
                    TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ConditionActivateQuantityKey);
                    TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityKey);
                }
            }
        }

        /// <summary>
        /// Sets the type description and the two field captions for the chosen risk.
        /// QuantityLossTradesMore2, QuantityTradesMore2 and AccountMoneyMore have no branch, so
        /// their captions keep the text from the previous selection.
        /// </summary>
        private void SetTooltip(EnumRisk nameRisk)
        {
            if (nameRisk == EnumRisk.CountTrades)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityTradesKey);
                // The condition caption is cleared for types whose condition box the risk-type
                // handler leaves disabled.
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityTrades2Key);
            }

            if (nameRisk == EnumRisk.CountLossTrades)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityLossTradesKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityTrades2Key);
            }

            if (nameRisk == EnumRisk.CountLossTradesSeries)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.CloseTradeLossInRowKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityTrades2Key);
            }

            if (nameRisk == EnumRisk.CountProfitTradesSeries)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityTradesProfitInRowKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.QuantityTrades2Key);
            }

            if (nameRisk == EnumRisk.EmulatorPositionLossMore || nameRisk == EnumRisk.EmulatorPositionLossLess
                || nameRisk == EnumRisk.AfterActivated)
            {
                // The three loss-emulator and after-activation types share the same captions, and
                // the same text is used for both the description and the condition caption.
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.SaveProfitKey);
                TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.SaveProfitKey);
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ValueOffsetKey);
            }

            if (nameRisk == EnumRisk.EmulatorPositionProfitMore || nameRisk == EnumRisk.EmulatorPositionProfitLess)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.SaveProfitProtectDescriptionKey);
                TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ValueProfitProtectKey);
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.AfterActivateKey);
            }

            if (nameRisk == EnumRisk.DefenseProfit)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.AfterActivateDescriptionKey);
                TxblCondition.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ValueProfitProtectKey);
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.AfterActivateKey);
            }

            if (nameRisk == EnumRisk.PlanningProfit)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.PlannedProfitKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ReachProfitKey);
            }

            if (nameRisk == EnumRisk.ProfitRecorded)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ProfitRecordedKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ReachProfit2Key);
            }

            if (nameRisk == EnumRisk.MaxAllowableLoss)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.MaxAllowableLossKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ReachProfit3Key);
            }

            if (nameRisk == EnumRisk.LossRecorded)
            {
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.LossRecordedKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.ReachLossKey);
            }

            if (nameRisk == EnumRisk.MinDepositAccount)
            {
                // MinDepositAccount has no condition, and its change field holds the money that
                // must remain on the account.
                TxblTypeRisk.Text = LanguageModel.GetString(LanguageRobotSettingKeys.MinDepositAccountKey);
                TxblCondition.Text = string.Empty;
                TxblChange.Text = LanguageModel.GetString(LanguageRobotSettingKeys.RemainingMoneyKey);
            }
        }
    }
}
