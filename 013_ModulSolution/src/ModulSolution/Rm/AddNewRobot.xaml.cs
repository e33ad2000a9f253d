/*
 * Edits a risk-manager robot's settings in a dialog. The constructor fills the controls from the
 * robot and terminal and delegates orders, trading times, profit and loss limits, instrument
 * limits and deals to child controls. Choosing an account pair stores its account and client code
 * in fields; Accept checks that a client code was chosen, writes everything back onto the robot
 * and closes with DialogResult true. A change of account or client code first wipes the robot's
 * trades, logs, deals and positions and logs the change, and a robot without an account receives
 * three default close-time rows.
 */
#region

using ClassControlsAndStyle.Dialogs;
using Adapter;
using Adapter.Config;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ModulRiskManager.UserControls;
using ModulSolution.Model;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace ModulSolution.Rm;

public partial class AddNewRobot
{
    /// <summary>
    /// Stay empty until the client-code combo reports a selected AccountsPair, and Accept refuses
    /// an empty _clientCode.
    /// </summary>
    private string _account = "";
    private string _clientCode = "";
    private BaseRobotModel _robot;
    private AllTerminals _absTerminal;
    private StratetgyItem _stratetgyItem;

    public AddNewRobot(BaseRobotModel robot, AllTerminals absAbsTerminal,
        StratetgyItem stratetgyItem, ScriptSolution.Script reservScript)
    {
        InitializeComponent();

        Owner = absAbsTerminal.MainSettings.Owner;
        _stratetgyItem = stratetgyItem;
        _absTerminal = absAbsTerminal;
        _robot = robot;

        // Index 0 makes Demo the default, which the next lines override with the robot's own mode.
        CmbxTypeRobot.ItemsSource = new List<EnumTradingMode>() { EnumTradingMode.Demo, EnumTradingMode.Real };
        CmbxTypeRobot.SelectedIndex = 0;
        CmbxTypeRobot.SelectedItem = _robot.TypeRobot;

        var pairClientCodes = _absTerminal.GetPairClienCodesAccount();
        CmbxTypeClientCode.ItemsSource = pairClientCodes;
        CmbxTypeClientCode.SelectedIndex = 0;
        // Selects the pair whose account and client code both equal the robot's; with no match
        // index 0 stays selected.
        for (var i = 0; i < pairClientCodes.Count; i++)
        {
            var pair = pairClientCodes[i];
            if (pair != null && pair.Account == _robot.Account && pair.ClientCode == _robot.ClientCode)
            {
                CmbxTypeClientCode.SelectedIndex = i;
                break;
            }
        }

        // With no pairs from the terminal, the combo shows one placeholder pair whose
        // AccountClientCode is the robot's ExceptionJob text.
        if (pairClientCodes.Count == 0)
        {
            var tempPair = new List<AccountsPair>();
            tempPair.Add(new AccountsPair()
            {
                AccountClientCode = _robot.ExceptionJob
            });

            CmbxTypeClientCode.ItemsSource = tempPair;
            CmbxTypeClientCode.SelectedIndex = 0;
        }

        TxbxName.Text = robot.Name;
        if (robot.IsSizeLot)
            ChbxIsSizeLot.IsChecked = true;

        OrdersView.LoadInitialSettings(_absTerminal, _stratetgyItem, _robot.OrderOpenCloseType, _robot.StopOrdersForRobot, ConfigTermins.ModulNameRiskManager);
        OrdersView.SetCollapsedRm();

        UcTimeTrade.LoadInitialSettings(_robot.TimeTradeModel);

        RmProfitLoss.LoadParam(_robot);

        RmInstrumentsLimits.LoadParam(_absTerminal, _robot);

        RmDeals.LoadParam(_robot, _absTerminal.MainSettings, "DealsRM");

        Title = "Редактирование настроек риск менеджера";
        // An empty Account adds three close-position windows, 13:59:45–14:00:00, 18:44:45–18:45:00
        // and 23:44:45–23:45:00, each 15 seconds on all seven days with IsUse false; only the time
        // of day matters, the date part is 1/1/1.
        if (string.IsNullOrEmpty(_robot.Account))
        {
            robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel()
            {
                IsUse = false,
                IsClosePoz = true,
                TypeAction = EnumTimeAction.Close,
                TimeStart = new DateTime(1, 1, 1, 13, 59, 45),
                TimeEnd = new DateTime(1, 1, 1, 14, 0, 0),
                IsTorgFriday = true,
                IsTorgMonday = true,
                IsTorgSaturday = true,
                IsTorgSunday = true,
                IsTorgThursday = true,
                IsTorgTuesday = true,
                IsTorgWednesday = true
            });

            robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel()
            {
                IsUse = false,
                IsClosePoz = true,
                TypeAction = EnumTimeAction.Close,
                TimeStart = new DateTime(1, 1, 1, 18, 44, 45),
                TimeEnd = new DateTime(1, 1, 1, 18, 45, 0),
                IsTorgFriday = true,
                IsTorgMonday = true,
                IsTorgSaturday = true,
                IsTorgSunday = true,
                IsTorgThursday = true,
                IsTorgTuesday = true,
                IsTorgWednesday = true
            });

            robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel()
            {
                IsUse = false,
                IsClosePoz = true,
                TypeAction = EnumTimeAction.Close,
                TimeStart = new DateTime(1, 1, 1, 23, 44, 45),
                TimeEnd = new DateTime(1, 1, 1, 23, 45, 0),
                IsTorgFriday = true,
                IsTorgMonday = true,
                IsTorgSaturday = true,
                IsTorgSunday = true,
                IsTorgThursday = true,
                IsTorgTuesday = true,
                IsTorgWednesday = true
            });
            // SetTradeDays runs on every row, including rows that existed before the three were
            // added.
            for (var i = 0; i < robot.TimeTradeModel.TimeOpenPozModelslist.Count; i++)
                robot.TimeTradeModel.TimeOpenPozModelslist[i].SetTradeDays();
        }
    }

    /// <summary>
    /// Selecting a pair stores its account and client code and disables the lot-size controls when
    /// they are equal; the crypto loop below runs even when the selection is not a pair, using the
    /// previously stored values.
    /// </summary>
    private void CmbxTypeClientCode_SelectedChanged(object sender, RoutedEventArgs e)
    {
        var s = sender as ExComboBox;
        if (s?.SelectedItem != null && s.SelectedItem is AccountsPair pair)
        {
            GetClientCodeCmbx(pair);
            SetEnableLotSizeControl(_clientCode == _account);
        }

        // For each connected crypto adapter, any terminal pair matching the stored account and
        // client code forces lot sizing on and locks both controls.
        foreach (var t in _absTerminal.CryptoAdapters)
        {
            if (!t.IsConnect)
            {
                continue;
            }

            foreach (var terminal in t.ListTerminalInfo)
            {
                for (var j = 0; j < terminal.AccountsPairs.Count; j++)
                {
                    if (terminal.AccountsPairs[j].Account != _account ||
                        terminal.AccountsPairs[j].ClientCode != _clientCode)
                    {
                        continue;
                    }

                    ChbxIsSizeLot.IsEnabled = false;
                    TxblSizeLot.IsEnabled = false;
                    ChbxIsSizeLot.IsChecked = true;
                }
            }
        }
    }

    private void GetClientCodeCmbx(AccountsPair pair)
    {
        _account = pair.Account;
        _clientCode = pair.ClientCode;
    }

    /// <summary>
    /// Inverted: true disables both controls, for example account "A1" with client code "A1".
    /// </summary>
    private void SetEnableLotSizeControl(bool isEnabled)
    {
        TxblSizeLot.IsEnabled = !isEnabled;
        ChbxIsSizeLot.IsEnabled = !isEnabled;
    }

    /// <summary>
    /// Restores the client-code label before validation re-marks any error.
    /// </summary>
    public void WhiteForegroundTxbl()
    {
        TxblTypeClientCode.Foreground = Brushes.White;
        TxblTypeClientCodeError.Visibility = Visibility.Hidden;
    }

    private void ButtonAccept_Click(object sender, RoutedEventArgs e)
    {
        WhiteForegroundTxbl();
        Tag = false;
        List<int> exeptionList = new List<int>();

        try
        {
            // The label's hash code serves as the error marker that SetErrorTxbl compares against;
            // the client code is the only field checked.
            if (string.IsNullOrEmpty(_clientCode))
                exeptionList.Add(TxblTypeClientCode.GetHashCode());

            if (exeptionList.Count > 0)
            {
                SetErrorTxbl(exeptionList);
                new DialogMessage("Перед сохранением необходимо заполнить все обязательные поля",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
                return;
            }

            // Compares with the robot's values before they are overwritten below, so this block
            // must stay ahead of the assignments.
            if (_clientCode != _robot.ClientCode || _account != _robot.Account)
            {
                // After clearing, subscribers get the now-empty trade list and the position is
                // zeroed; the message still shows the old client code because ClientCode changes
                // only later.
                _robot.TradeList.Clear();
                _robot.PersonalLogs.Clear();
                _robot.StatisticRobot.TradeDealsList.Clear();
                _robot.FinInfoBaseInstruments.Positions.Clear();
                _robot.Raise_AddTradesOpen(_robot.TradeList);
                _robot.CurPosition = 0;
                var mess = new PersonalLog();
                mess.ClientCode = _robot.ClientCode;
                mess.DateTimeMessage = _absTerminal.TimeServer;
                mess.NameStatetgy = _robot.NameScript;
                mess.NameRobot = _robot.Name;
                // The log list was just cleared, so this number is 1.
                mess.NumberMessage = _robot.PersonalLogs.Count + 1;
                var messString =
                    "Изменение счета или инструмента в роботе. Предыдущие настройки: счет " + _robot.ClientCode +
                    " инструмент " + _robot.Instrument + " Новые настройки: счет " + _clientCode +
                    ". Информация о предыдущих сделках, заявках, позициях и логов робота удалена.";
                mess.Message = messString;
                _robot.PersonalLogs.Insert(0, mess);
                // With the single message inserted, the counters become 1 log, 0 trades and 0
                // deals.
                _robot.CountPersonalLogs = _robot.PersonalLogs.Count;
                _robot.CountTradeList = _robot.TradeList.Count;
                _robot.CountDeals = _robot.StatisticRobot.TradeDealsList.Count;
                _robot.Raise_OnAddPersonalLog(mess);
                _absTerminal.Raise_AddWriteToLog(messString);
            }

            // Child controls save their own parts onto the robot, and the trading type is always
            // set to VirtualTrading here.
            _robot.IsNotCalculationScript = true;
            _robot.ClientCode = _clientCode;
            _robot.Account = _account;
            _robot.Name = TxbxName.Text;
            _robot.IsSizeLot = ChbxIsSizeLot.IsChecked == true;
            _robot.TypeRobot = (EnumTradingMode) CmbxTypeRobot.SelectedItem;
            _robot.NameScript = _stratetgyItem.NameStratetgy;
            RmProfitLoss.SaveParam(_robot);
            RmInstrumentsLimits.SaveParam(_robot);
            RmDeals.SaveParam(_robot.RiskRobotModel);
            OrdersView.SaveInitialSettings(_robot.OrderOpenCloseType);
            UcTimeTrade.SaveInitialSettings(_robot.TimeTradeModel);
            _robot.IsAcceptNewParamScript = false;
            _robot.TypeTorg = EnumTradingType.VirtualTrading;
            // An id is created once; later edits keep the existing Guid.
            if (_robot.GuidRobotItem == Guid.Empty)
                _robot.GuidRobotItem = Guid.NewGuid();
            // If the window was not opened with ShowDialog, assigning DialogResult throws, and the
            // catch below shows the message.
            DialogResult = true;
            _robot.IsCheckLogicInModul = true;
            Close();
        }
        catch (Exception ex)
        {
            // Any exception is shown to the user, and robot fields assigned before it stay
            // changed.
            new DialogMessage(ex.Message,
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
        }
    }

    /// <summary>
    /// Compares each marker with the client-code label's hash, so that label is the only one that
    /// can be highlighted.
    /// </summary>
    private void SetErrorTxbl(List<int> exeptionListName)
    {
        foreach (int e in exeptionListName)
        {
            if (TxblTypeClientCode.GetHashCode() == e.GetHashCode())
            {
                TxblTypeClientCode.Foreground = Brushes.OrangeRed;
                TxblTypeClientCodeError.Visibility = Visibility.Visible;
            }
        }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e) => Close();

    private void AddNewRobot_OnClosing(object sender, CancelEventArgs e)
    {
    }

    /// <summary>
    /// Swallows the OemPipe key and the numeric-pad divide and multiply keys in the name box.
    /// </summary>
    private void TxbxName_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.OemPipe || e.Key == Key.Divide || e.Key == Key.Multiply)
            e.Handled = true;
    }

    /// <summary>
    /// IndexOf &gt; 0 ignores a match at position 0, so a space is still accepted; multi-character
    /// input is matched as a substring of the list.
    /// </summary>
    private void TxbxName_PreviewTextInput(object sender, TextCompositionEventArgs e) => e.Handled = " =%$#&^!?/|*<>:;\"-+@".IndexOf(e.Text) > 0;
}
