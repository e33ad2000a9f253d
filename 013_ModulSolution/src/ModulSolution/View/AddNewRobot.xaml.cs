/*
 * Edits a trading robot's settings in a dialog and writes them back into the same robot object
 * when the user accepts. The constructor fills the account, market, instrument and mode lists from
 * the terminal, preselects the robot's saved values and hands the robot's stop, order, risk and
 * time settings to the embedded views through Load. Selection handlers keep the chosen account,
 * the instrument list and the instrument's lot accuracy and price step current while the dialog is
 * open. Save checks the input, wipes trade history when the instrument or account changes, copies
 * the controls and views back into the robot and resets runtime state when the window's Tag was
 * set true.
 */
using Adapter;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ModulSolution.Logic;
using ModulSolution.Model;
using ModulSolution.View.UC;
using ScriptSolution;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ModulSolution.View
{
    /// <summary>
    /// Логика взаимодействия для AddNewRobot.xaml
    /// </summary>
    public partial class AddNewRobot : ExWindow
    {
		/// <summary>
		/// Robot being edited in place; Save writes straight into this instance, so nothing is
		/// undone by Cancel except what Save has not yet reached.
		/// </summary>
		private BaseRobotModel _robot;
		/// <summary>
		/// Account and client code of the current selection; they start empty and are filled from
		/// the robot in the constructor, then replaced whenever GetClientCodeCmbx runs. Save treats
		/// an empty client code as a missing field.
		/// </summary>
		private string _account = "";
		private string _clientCode = "";
		private AllTerminals _absTerminal;
		private StratetgyItem _stratetgyItem;
		/// <summary>
		/// Script given by the caller; Save installs it as the robot's script only when runtime
		/// state is reset.
		/// </summary>
		private Script _script;
		/// <summary>
		/// Script the robot already had when the dialog opened; Load puts it back on the robot
		/// after the views are initialised.
		/// </summary>
		private Script _logic;
		private LogicModuls _logicModul;

        private BaseRobotModel _brmTamplate;        
        /// <summary>
        /// Set from the selected security each time the instrument or its market is resolved.
        /// </summary>
        private int _accuracyLotSize;//точность инструмента

        public AddNewRobot(
            BaseRobotModel robot,
            AllTerminals absAbsTerminal, 
            StratetgyItem stratetgyItem,
            Script reservScript,
            LogicModuls logicModul, 
            bool IsNotUseTimeFrame = false)
        {
            InitializeComponent();
            Owner = absAbsTerminal.MainSettings.Owner;
            // Marks the robot as under edit before any of its settings are read.
            robot.IsEdit = true;
            _logic = robot.ScriptRobot;
			_script = reservScript;
			_logicModul = logicModul;
			_stratetgyItem = stratetgyItem;
			_absTerminal = absAbsTerminal;
			_robot = robot;
			Title += ": " + stratetgyItem.NameStratetgy + " ( v." + stratetgyItem.Version + " )";

			// An empty Guid marks a robot that has never been saved; Save gives it a new Guid
			// later.
			if (_robot.GuidRobotItem == Guid.Empty)
            {
                // Seeds three disabled closing windows for a new robot, each fifteen seconds long
                // and active on all seven days: 13:59:45 to 14:00, 18:44:45 to 18:45 and 23:44:45
                // to 23:45.
                robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel { IsUse = false, IsClosePoz = true, TypeAction = EnumTimeAction.Close, TimeStart = new DateTime(1, 1, 1, 13, 59, 45), TimeEnd = new DateTime(1, 1, 1, 14, 0, 0), IsTorgFriday = true, IsTorgMonday = true, IsTorgSaturday = true, IsTorgSunday = true, IsTorgThursday = true, IsTorgTuesday = true, IsTorgWednesday = true });
                robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel { IsUse = false, IsClosePoz = true, TypeAction = EnumTimeAction.Close, TimeStart = new DateTime(1, 1, 1, 18, 44, 45), TimeEnd = new DateTime(1, 1, 1, 18, 45, 0), IsTorgFriday = true, IsTorgMonday = true, IsTorgSaturday = true, IsTorgSunday = true, IsTorgThursday = true, IsTorgTuesday = true, IsTorgWednesday = true });
                robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel { IsUse = false, IsClosePoz = true, TypeAction = EnumTimeAction.Close, TimeStart = new DateTime(1, 1, 1, 23, 44, 45), TimeEnd = new DateTime(1, 1, 1, 23, 45, 0), IsTorgFriday = true, IsTorgMonday = true, IsTorgSaturday = true, IsTorgSunday = true, IsTorgThursday = true, IsTorgTuesday = true, IsTorgWednesday = true });
                // SetTradeDays is called on every entry in the list, including any the robot
                // already held.
                for (int i = 0; i < robot.TimeTradeModel.TimeOpenPozModelslist.Count; i++)
                {
                    robot.TimeTradeModel.TimeOpenPozModelslist[i].SetTradeDays();
                }
            }

            List<AccountsPair> pairLsit = _absTerminal.GetPairClienCodesAccount();
			// Only a robot that already has a client code copies its account pair into the working
			// fields; a new robot keeps both empty until a pair is chosen.
			if (!string.IsNullOrEmpty(_robot.ClientCode))
			{
				_account = _robot.Account;
				_clientCode = _robot.ClientCode;
			}

			CmbxTypeClientCode.ItemsSource = pairLsit;
            // Defaults to the first pair, then moves to the pair whose account and client code
            // both match the robot's saved ones; with no match the first pair stays selected.
            CmbxTypeClientCode.SelectedIndex = 0;
            for(int i = 0; i < pairLsit.Count; i++)
            {
                AccountsPair accountsPair = pairLsit[i];
                if(accountsPair is not null && accountsPair.Account == _robot.Account && accountsPair.ClientCode == _robot.ClientCode)
                {
                    CmbxTypeClientCode.SelectedIndex = i;
                    break;
                }
            }
            //Чтобы не выпадала ошибка, когда этот торговый аккаунт отсутствует
            if(pairLsit.Count == 0)
            {
                // With no accounts available the list is replaced by one placeholder pair whose
                // text is the robot's error message, so the box is never empty; this pair carries
                // no client code, so Save still reports the field as missing.
                pairLsit = new List<AccountsPair>();
                AccountsPair empty = new AccountsPair { AccountClientCode = _robot.ExceptionJob };
				pairLsit.Add(empty);
                CmbxTypeClientCode.ItemsSource = pairLsit;
                CmbxTypeClientCode.SelectedIndex = 0;
            }
            // Index 0 is the paper mode and index 1 the real mode; Save maps the chosen text back
            // to the enum.
            if (_robot.TypeRobot == EnumTradingMode.Paper) CmbxTypeRobot.SelectedIndex = 0;
            if (_robot.TypeRobot == EnumTradingMode.Real) CmbxTypeRobot.SelectedIndex = 1;
            CmbxTypeTorg.ItemsSource = CfgBelbeNor.TypeTorg;
            // Index 0 is set first so that something is selected before the robot's own trading
            // type is applied.
            CmbxTypeTorg.SelectedIndex = 0;
            CmbxTypeTorg.SelectedItem = _robot.TypeTorg;
            TxbxName.Text = robot.Name;

            IList<string> list = _absTerminal.GetClasscodeList();
            CmbxTypeClassCode.ItemsSource = list;
            CmbxTypeClassCode.SelectedIndex = 0;
            // The saved market is preselected only when the robot has a class code and its
            // TypeMarket appears in the terminal's list; otherwise the first class code stays
            // selected.
            if (robot.TypeClassCode != null)
                if (list.Contains(robot.TypeMarket))
                    CmbxTypeClassCode.SelectedItem = robot.TypeMarket;
            // A robot with no market yet takes the first class code as its market, which then
            // narrows the instrument list below.
            if (CmbxTypeClassCode.SelectedItem != null)
                if (string.IsNullOrEmpty(robot.TypeMarket))
                    robot.TypeMarket = CmbxTypeClassCode.SelectedItem.ToString();

            // When the robot's market is known to the terminal only that market's instruments are
            // listed; otherwise the terminal's full instrument list is used.
            IList<string>seclist = (!string.IsNullOrEmpty(_robot.TypeMarket) && list.Contains(robot.TypeMarket)) 
                ? _absTerminal.GetSeccodeList(_robot.TypeMarket) 
                : _absTerminal.GetSeccodeList();
            if (seclist != null)
            {
                // Instruments are shown sorted in ascending order and the first one is selected by
                // default.
                CmbxTypeInstrument.ItemsSource = seclist.OrderBy(a => a);
                CmbxTypeInstrument.SelectedIndex = 0;
                if(_robot.Instrument != null)
                {
                    
                    // A saved instrument found in the list is selected and its lot accuracy and
                    // minimum price step are passed on; if it is not listed, the default first
                    // instrument is resolved against the selected class code instead. Neither
                    // branch runs when the robot has no instrument.
                    if(seclist.Contains(_robot.Instrument))
                    {
                        CmbxTypeInstrument.SelectedItem = _robot.Instrument;
                        ISecurity ? securitis = _absTerminal.GetSecurity(_robot.Instrument, _robot.TypeClassCode);
                        if (securitis != null)
                        {
                            _accuracyLotSize = securitis.LotSizeAccuracy;
                            StopsView.SetMinStep(securitis.MinStep);
                        }
                    }
                    else if(CmbxTypeInstrument.SelectedItem != null)
                    {
                        ISecurity? securitis = _absTerminal.GetSecurity(CmbxTypeInstrument.SelectedItem.ToString(), CmbxTypeClassCode.SelectedItem.ToString());                        
                        if (securitis != null)
                        {
                            _accuracyLotSize = securitis.LotSizeAccuracy;
                            StopsView.SetMinStep(securitis.MinStep);
                        }
                    }
                }                
            }            
            
            ChbxNotCalculation.IsChecked = _robot.IsNotCalculationScript;
            
			// Load has to run after the instrument lookup so that StopsView already holds the
			// minimum step when it receives its settings.
			this.Load(robot);
			TxblTrubleJob.Text = _robot.ExceptionJob;

			// Each settings tab is hidden when the robot's matching collapse flag is set.
			TbiOrders2.Visibility = (_robot.IsCollapseService) ? Visibility.Collapsed : Visibility.Visible;
            TbiStopOrders.Visibility = (_robot.IsCollapseStops) ? Visibility.Collapsed : Visibility.Visible;
            TbiTime.Visibility = (_robot.IsCollapseTime) ? Visibility.Collapsed : Visibility.Visible;
            TbiRisk2.Visibility = (_robot.IsCollapseRisk) ? Visibility.Collapsed : Visibility.Visible;            
        }

        public ObservableCollection<KeyValuePair<string, string>> Collection { get; set; }

        private void Load(BaseRobotModel robot)
        {            
            // Keeps the robot as a template reference; the views below receive the robot's own
            // setting objects.
            this._brmTamplate = robot;
            // SetTypeCalc is called before the stop settings are loaded into StopsView.
            StopsView.SetTypeCalc();
            StopsView.LoadInitialSettings(robot.StopOrdersForRobot, robot.OrderOpenCloseType);            
            OrdersView.LoadInitialSettings(_absTerminal, _stratetgyItem, robot.OrderOpenCloseType, robot.StopOrdersForRobot, "");
            // The order view is told it handles a new robot when no instrument has been stored
            // yet.
            OrdersView.NewRobot = string.IsNullOrEmpty(robot.Instrument);
            UcRisk2.LoadParam(robot, _absTerminal.MainSettings, "");
            UcTimeTrade.LoadInitialSettings(robot.TimeTradeModel);
            // Restores the script captured in the constructor onto the robot after the views have
            // loaded.
            robot.ScriptRobot = _logic;
        }
        private void ButtonAccept_Click(object sender, RoutedEventArgs e) { this.Save(); }

        /// <summary>
        /// Сохранение параметров стратегии после изменения настроек
        /// </summary>
        private void Save()
        {
			// The window's Tag serves as the reset flag: it starts false here and is set true by
			// any step that requires clearing runtime state before the robot is used again.
			Tag = false;
            // Holds the hash codes of the labels whose fields are invalid; SetErrorTxbl matches
            // them back to the labels to colour them.
            List<int> exeptionList = new List<int>();
            try
            {
                /**если ошибки есть - то указать где ошибка**/
                if (string.IsNullOrEmpty(_clientCode)) exeptionList.Add((TxblTypeClientCode).GetHashCode());                
                // An instrument is missing when nothing is selected, the text is empty, or it
                // equals the name of EnumUnknown.Unknown.
                if (CmbxTypeInstrument.SelectedItem == null || string.IsNullOrEmpty(CmbxTypeInstrument.SelectedItem.ToString()) || 
                    CmbxTypeInstrument.SelectedItem.ToString() == EnumUnknown.Unknown.ToString()) exeptionList.Add((TxblTypeInstrument).GetHashCode());

				if (exeptionList.Count > 0)
                {
                    SetErrorTxbl(exeptionList);
                    new DialogMessage(
                        LanguageModel.GetString(AddNewRobotKey.NeedFillFieldKey), 
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
                    return;
                }

                // The stop view validates its own parameters against the selected class code and
                // shows its own message; on failure the dialog stays open with nothing saved.
                if (!StopsView.CheckParamStop(CmbxTypeClassCode.SelectedItem.ToString())) return;// если ошибка - выходим

                if (CmbxTypeInstrument.SelectedItem.ToString() != _robot.Instrument
                    || _clientCode != _robot.ClientCode
                    || _account != _robot.Account)
                {
                    // Only a change of account or client code asks for confirmation; Cancel leaves
                    // the robot untouched. A changed instrument alone goes straight to clearing.
                    if (_clientCode != _robot.ClientCode || _account != _robot.Account)
                    {
                        DialogOkCancel dmoc = new(LanguageModel.GetString(AddNewRobotKey.CurrentRobotInPortfolioKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        if (dmoc.Result == MessageBoxResult.Cancel) return;
                    }
                    // Trades, personal logs, closed deals and positions all belong to the old
                    // instrument or account and are cleared before the new values are written.
                    _robot.TradeList.Clear();
                    _robot.PersonalLogs.Clear();
                    _robot.StatisticRobot.TradeDealsList.Clear();
                    _robot.FinInfoBaseInstruments.Positions.Clear();

                    //передаём пустой список сделок, чтобы обновить информацию о сделках
                    _robot.Raise_AddTradesOpen(_robot.TradeList);

                    // Position is zeroed together with the history so the robot does not carry a
                    // position over to the new instrument or account.
                    _robot.CurPosition = 0;


                    PersonalLog personalLogRec = new PersonalLog();
                    personalLogRec.ClientCode = _robot.ClientCode;
                    personalLogRec.DateTimeMessage = _absTerminal.TimeServer;
                    personalLogRec.NameStatetgy = _robot.NameScript;
                    personalLogRec.NameRobot = _robot.Name;
                    // The logs were just cleared, so this number is always 1 here.
                    personalLogRec.NumberMessage = _robot.PersonalLogs.Count + 1;
                    // Built before the new values are assigned, so the robot's ClientCode and
                    // Instrument are still the old ones; the message reads old client code and
                    // symbol, then new client code and symbol, for example old X and A followed by
                    // new Y and B.
                    string bufStr =
                        LanguageModel.GetString(AddNewRobotKey.EditAccountKey) +
                        " " + _robot.ClientCode +
                        " " + LanguageModel.GetString(AddNewRobotKey.SymbolKey) + " " +
                        _robot.Instrument + LanguageModel.GetString(AddNewRobotKey.AccountKey) + " " + _clientCode + " " +
                        LanguageModel.GetString(AddNewRobotKey.SymbolKey) + " " + CmbxTypeInstrument.SelectedItem?.ToString() + ". " +
                        LanguageModel.GetString(AddNewRobotKey.InformationKey);
                    personalLogRec.Message = bufStr;

                    // Inserted at index 0 so the newest entry is first; the three counters are
                    // then refreshed from the cleared lists.
                    _robot.PersonalLogs.Insert(0, personalLogRec);
                    _robot.CountPersonalLogs = _robot.PersonalLogs.Count;
                    _robot.CountTradeList = _robot.TradeList.Count;
                    _robot.CountDeals = _robot.StatisticRobot.TradeDealsList.Count;

                    _robot.Raise_OnAddPersonalLog(personalLogRec);
                    _absTerminal.Raise_AddWriteToLog(bufStr);
					// A history change always forces the full runtime reset further down.
					Tag = true;
                }               

                /**закончилась очистка после смены параметров, если она была**/

                _robot.ClientCode = _clientCode;
                _robot.Account = _account;         
                _robot.Name = TxbxName.Text;


                
                // ResetStratetgy compares the old value with the selection and sets Tag true on a
                // difference, so it must run before the new value is assigned; the same order is
                // kept for the instrument below.
                ResetStratetgy(_robot.TypeClassCode, CmbxTypeClassCode.SelectedItem.ToString());
                _robot.TypeClassCode = CmbxTypeClassCode.SelectedItem.ToString();
                _robot.TypeMarket = CmbxTypeClassCode.SelectedItem.ToString();

                // A changed trading type forces a reset only while script calculation is enabled;
                // with calculation switched off the new type is stored without a reset.
                if(!Convert.ToBoolean(ChbxNotCalculation.IsChecked))
                {
                	if(_robot.TypeTorg != (EnumTradingType)CmbxTypeTorg.SelectedItem)
					{						
						Tag = true;
					}
                }
                _robot.TypeTorg = (EnumTradingType)CmbxTypeTorg.SelectedItem;

                // The selected text is compared with the localized paper and real names; if
                // neither matches, TypeRobot keeps its previous value.
                if (LanguageModel.GetString("LETMKPaperKey") == CmbxTypeRobot.SelectedItem.ToString()) _robot.TypeRobot = EnumTradingMode.Paper;
                if (LanguageModel.GetString("LETMKRealKey") == CmbxTypeRobot.SelectedItem.ToString()) _robot.TypeRobot = EnumTradingMode.Real;

                ResetStratetgy(_robot.Instrument, CmbxTypeInstrument.SelectedItem.ToString());
                _robot.Instrument = CmbxTypeInstrument.SelectedItem.ToString();

                _robot.NameScript = _stratetgyItem.NameStratetgy;                
                _robot.IsNotCalculationScript = Convert.ToBoolean(ChbxNotCalculation.IsChecked);

                #region перезагрузка настроек стратегии в параметр
                // Each view writes its edited values back into the robot's own setting objects.
                StopsView.SaveInitialSettings(_robot.StopOrdersForRobot);                                
                OrdersView.SaveInitialSettings(_robot.OrderOpenCloseType);
                UcTimeTrade.SaveInitialSettings(_robot.TimeTradeModel);                
                UcRisk2.SaveParam(_robot.RiskRobotModel);
                #endregion

                #region чистим информацию об инструменте и об истории если отличаются тикер или торговый счёт
                // A robot gets its identity on its first accepted save, not when the dialog opens.
                if (_robot.GuidRobotItem == Guid.Empty) _robot.GuidRobotItem = Guid.NewGuid();
                if (Tag != null || _robot.FinInfoBaseInstruments.IsUpdateInstrument)
                {
                    // Runtime state is reset when Tag is true or when the instrument info asks for
                    // an update; that request flag is cleared so the next save does not reset
                    // again because of it.
                    if (Convert.ToBoolean(Tag) || _robot.FinInfoBaseInstruments.IsUpdateInstrument)
                    {
                        _robot.FinInfoBaseInstruments.IsUpdateInstrument = false;
                        // The caller's script replaces the one restored in Load, and quote
                        // subscription, tick loading, bar index, pretrade emulation, synchronised
                        // series, stored history, statistics and trade list all start over.
                        _robot.ScriptRobot = _script;
                        _robot.IsSubscibeQuote = false;
                        _robot.IsTickLoad = false;
                        _robot.IndexBar = 0;
                        _robot.IsPretradeEmulationEnd = false;
                        _robot.TmpCol.Clear();
                        _robot.ListSynchDataSeries = new List<DateTime>();
                        _robot.IsManySymbols = false;
                        _robot.FinInfoBaseInstruments.FinInfo.ClearSeries();//очищаем папку с историей котировки данного фининформера
                        _robot.StatisticRobot.LastAnalizeCloseDeal = 0;
                        _robot.StatisticRobot = new Statistic();
                        if (_robot.StatisticDay is StatisticDayModel)
                        {
                            (_robot.StatisticDay as StatisticDayModel).ClearStatistic(false);
                        }
                        _robot.TradeList = new List<TradesOpen>();
                    }
                }
                _robot.IsAcceptNewParamScript = false;//если перенастраивали робота принудительным сбросом в экспертной панели, то отрубаем
                // DialogResult is set only on this path, so the caller can tell an accepted edit
                // from Cancel, a validation failure or an exception.
                DialogResult = true;
                Close();
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception is shown as a message and the window stays open; values already
                // assigned to the robot before the exception remain assigned.
                new DialogMessage(
                    ex.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// если настройки изменились, то с ними синхронизируем стратегию
        /// </summary>
        private bool ResetStratetgy(string robot, string control)
        {
            // Plain string comparison of stored and selected value; a difference sets Tag true,
            // and equal values leave Tag as it was, so an earlier true is never cleared here.
            if (robot != control)
            {
                Tag = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// указывает какие указатели записаны неправильно
        /// </summary>
        private void SetErrorTxbl(List<int> exeptionListName)
        {
            // Both labels are first reset to the theme's default colour, so a field fixed since
            // the last attempt loses its highlight.
            TxblTypeClientCode.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
            TxblTypeInstrument.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));

            // подсвечивание ошибочных параметров
            foreach (var item in exeptionListName)
            {
                // The list holds the labels' hash codes as ints, and an int's hash code is its own
                // value, so this compares label hash codes directly.
                if (TxblTypeClientCode.GetHashCode() == item.GetHashCode())
                    TxblTypeClientCode.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Loss"].ToString()));
                if (TxblTypeInstrument.GetHashCode() == item.GetHashCode())
                    TxblTypeInstrument.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Loss"].ToString()));
            }
        }



        /// <summary>
        /// Choosing another market reloads that market's instruments, sorted, and selects the first
        /// one; the handler below does the same for the other combo box type.
        /// </summary>
        private void CmbxTypeClassCode_SelectedChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox combobox && combobox.SelectedItem is not null)
            {                
                IList<string> seclist = _absTerminal.GetSeccodeList(combobox.SelectedItem.ToString());
                CmbxTypeInstrument.ItemsSource = seclist.OrderBy(a => a);
                CmbxTypeInstrument.SelectedIndex = 0;
            }
        }

        private void CmbxTypeClassCode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender is ExCustomComboBox combobox && combobox.SelectedItem is not null)
            {                
                IList<string> seclist = _absTerminal.GetSeccodeList(combobox.SelectedItem.ToString());
                CmbxTypeInstrument.ItemsSource = seclist.OrderBy(a => a);
                CmbxTypeInstrument.SelectedIndex = 0;
            }
        }

        private void CmbxTypeClientCode_SelectedChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox _combobox && _combobox.SelectedItem is not null && 
                _combobox.SelectedItem is AccountsPair accountPair)
            {                
                // Only an AccountsPair selection updates the working account and client code.
                GetClientCodeCmbx(accountPair);
            }
        }

        private void GetClientCodeCmbx(AccountsPair pair)
        {
            _account = pair.Account;
            _clientCode = pair.ClientCode;
            // The real-stop setting is passed to StopsView only for a pair that has an account;
            // the placeholder pair never reaches it.
            if(!string.IsNullOrEmpty(pair.Account))
            {
                StopsView.SetRealStop(pair.IsRealStop);
            }
        }

        /// <summary>
        /// Resolves the chosen instrument against the current market to refresh lot accuracy and
        /// the stop view's minimum step; a security that cannot be found leaves both unchanged. The
        /// handler below does the same for the other combo box type.
        /// </summary>
        private void CmbxTypeInstrument_SelectedChanged(object sender, RoutedEventArgs e)
        {
            if (((ExComboBox)sender).SelectedItem is not null && !string.IsNullOrEmpty(((ExComboBox)sender).SelectedItem.ToString()))
            {                
                ISecurity? securitis = _absTerminal.GetSecurity(((ExComboBox)sender).SelectedItem.ToString(), CmbxTypeClassCode.SelectedItem.ToString());
                if (securitis != null)
                {
                    _accuracyLotSize = securitis.LotSizeAccuracy;
                    StopsView.SetMinStep(securitis.MinStep);
                }
            }
        }

        private void CmbxTypeInstrument_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (((ExCustomComboBox)sender).SelectedItem is not null && !string.IsNullOrEmpty(((ExCustomComboBox)sender).SelectedItem.ToString()))
            {                
                ISecurity? securitis = _absTerminal.GetSecurity(((ExCustomComboBox)sender).SelectedItem.ToString(), CmbxTypeClassCode.SelectedItem.ToString());
                if (securitis != null)
                {
                    _accuracyLotSize = securitis.LotSizeAccuracy;
                    StopsView.SetMinStep(securitis.MinStep);
                }
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e) { Close(); }

        private void Window_Closing(object sender, CancelEventArgs e) { }

        private void TxbxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocks the pipe key and the numeric keypad divide and multiply keys in the robot
            // name.
            if (e.Key == Key.OemPipe || e.Key == Key.Divide || e.Key == Key.Multiply)
            {
                e.Handled = true;
            }
        }

        private void TxbxName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The input is marked handled, and so never reaches the box, when IndexOf of the typed
            // text in this string is above zero; typing % gives index 2 and is blocked.
            e.Handled = " =%$#&^!?/|*<>:;\"-+@".IndexOf(e.Text) > 0;
        }
    }
}
