/*
 * WPF settings panel for one Transaq connector. LoadSetting copies the terminal item's address,
 * port and credentials and the connector's common settings into the controls, then adds a symbol
 * search box. SaveSetting copies the edited values back, subscribes quotes and ticks for the
 * connector's available instruments, and asks the connector to save. LoadSetting must run first,
 * because it sets the fields that every other handler uses. The password handler validates input,
 * sends a change_pass command over the item's connection, and reports the XML reply through
 * BaseMon and a dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Adapter.TransaqConnector.Model;
using System.Xml.Linq;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using StyleAndControls.Controls;
using StyleAndControls.Controls.ViewForOtimParam;
using BelbeNor;
using BelbeNor.CommonSettings.Terminals;
using BelbeNor.Config;
using BelbeNor.Table;
using BelbeNor.Terminals;

namespace Adapter.TransaqConnector.View
{
    /// <summary>
    /// Логика взаимодействия для UcTrConSettngs.xaml
    /// </summary>
    public partial class UcTrConSettngs : UserControl
    {
        /// <summary>
        /// The terminal item being edited; set by LoadSetting, and its OConn connection carries the
        /// password-change command.
        /// </summary>
        private Model.TrConItem trConItem;

        /// <summary>
        /// The connector whose commonSetting, BaseMon, connection state and available instruments
        /// this panel reads and updates.
        /// </summary>
        private TransaqConnectorClass _trCon;

        private readonly List<TreeViewItem> TreeViewInstr = new List<TreeViewItem>();

        private readonly ObservableCollection<AllInstrForTrwModel> TreeViewAvalibleInstr = new ObservableCollection<AllInstrForTrwModel>();

        private readonly List<AllInstrForTrwModel> model = new List<AllInstrForTrwModel>();


        /// <summary>
        /// The terminal whose AllSymbols list feeds the search control.
        /// </summary>
        private AbstractTerminal _absTerminal;

        public UcTrConSettngs()
        {
            InitializeComponent();
        }

        public void SetTerminal()
        {
        }

        /// <summary>
        /// terminal must be a TransaqConnectorClass and terminalInfo a TrConItem; otherwise `as`
        /// yields null and the first member access throws NullReferenceException.
        /// </summary>
        public void LoadSetting(AbstractTerminal absTerminal, ITerminalInfo terminalInfo, ITerminal terminal)
        {
            _trCon = terminal as TransaqConnectorClass;
            trConItem = terminalInfo as TrConItem;

            // Address and port replace the text only when non-empty, so the boxes keep their XAML
            // text for a new item.
            if (!string.IsNullOrEmpty(trConItem.IpAdress)) TxbxTrConIp.Text = trConItem.IpAdress;
            if (!string.IsNullOrEmpty(trConItem.Port)) TxbxTrConPort.Text = trConItem.Port;
            _absTerminal = absTerminal;
            TxbxTrConLogin.Text = trConItem.Login;
            TxbxTrConPassword.Password = trConItem.Password;

            ChbxAutoConnectTrCon.IsChecked = _trCon.commonSetting.IsAutoConnect;
            ChbxDontLoadHistoryTicks.IsChecked = _trCon.commonSetting.IsDontLoadHistoryTicks;
            // Only the time of day is shown, e.g. 09:30 becomes "09:30:00"; SaveSetting parses
            // that text back into a DateTime.
            TxbxStartTimeReconnectTrCon.Text = _trCon.commonSetting.TimeStartReconnect.TimeOfDay.ToString();
            TxbxStopTimeReconnectTrCon.Text = _trCon.commonSetting.TimeStopReconnect.TimeOfDay.ToString();
            TxbxDeepHistory.Text = _trCon.commonSetting.DeepHistory.ToString();
            ChbxLoadMCT.IsChecked = _trCon.commonSetting.IsLoadHistoryMCT;
            ChbxLoadOption.IsChecked = _trCon.commonSetting.IsLoadHistoryOption;

            // Fixed choices 1 to 2 to 3; an unset level (0) shows 1.
            CmbxLevelLogs.ItemsSource = new List<int>() { 1, 2, 3 };
            CmbxLevelLogs.SelectedIndex = Math.Max(0, _trCon.commonSetting.LevelLogs - 1);

            ExSearchControl searchControl = new ExSearchControl();
            // The search view model is built over the terminal's full symbol list.
            SearchControlViewModel searchControlViewModel = new SearchControlViewModel(_absTerminal.AllSymbols);
            searchControl.DataContext = searchControlViewModel;
            searchControl.Margin = new Thickness(0, 5, 0, 0);
            // Refreshes the symbol view only if the model produced one.
            if (searchControlViewModel.Symbols != null) searchControlViewModel.Symbols.Refresh();
            StcControls.Children.Add(searchControl);

        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, each raising OnSomething and
        /// showing a dialog: connection, old password present, new password present, length,
        /// allowed characters, confirmation present, confirmation equal.
        /// </summary>
        private void BtnChangePaswordTrCon_OnClick(object sender, RoutedEventArgs e)
        {
            // Allows only 4 to 20 ASCII letters and digits.
            string pattern = @"^[a-zA-Z0-9]{4,20}$";
            // The old password is taken as typed, while the new password and its confirmation are
            // trimmed.
            string oldPassword = TxbxTrConOldPassword.Text;
            string trimmednewPassword = TxbxTrConNewPassword.Text.Trim();
            string trimmedNewPasswordConfirm = TxbxTrConNewConfirmPassword.Text.Trim();


            // The match is computed before any check and is read later by the character test.
            Match match = Regex.Match(trimmednewPassword, pattern);
            if (!_trCon.BConnected)
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.NeedConnectKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.NeedConnectKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            if (string.IsNullOrEmpty(oldPassword))
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageOldPasswordKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageOldPasswordKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            if (string.IsNullOrEmpty(trimmednewPassword))
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageNewPasswordKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageNewPasswordKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            // For example, "ab1" has length 3 and stops here with the length message, before the
            // character test runs.
            if (trimmednewPassword.Length < 4 || trimmednewPassword.Length > 20)
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageLenghtPasswordKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageLenghtPasswordKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            // Trimming keeps inner spaces, so "pass word" (length 9) passes the length check but
            // fails here.
            if (!match.Success)
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageErrorSymbolsKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageErrorSymbolsKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            if (string.IsNullOrEmpty(trimmedNewPasswordConfirm))
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageNeedReapetPasswordKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageNeedReapetPasswordKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            if (trimmednewPassword != trimmedNewPasswordConfirm)
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageOldAndNewPasswordKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageOldAndNewPasswordKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            // The grid stays disabled while SendCommand runs and the reply is handled, which
            // blocks a second submit.
            GridTrConConfirmChangePassword.IsEnabled = false;
            if (match.Success)
            {
                // The old password is XML-escaped for the attribute; the new one needs no escaping
                // because the regex already limits it to letters and digits.
                string commandChangePassword =
                    $"<command id=\"change_pass\" oldpass=\"{System.Security.SecurityElement.Escape(oldPassword)}\" newpass=\"{trimmednewPassword}\" />";
                // The log gets a masked copy of the command so neither password is written to it.
                _trCon.BaseMon.Raise_AddWriteToLog("SendCommand: <command id=\"change_pass\" oldpass=\"*\" newpass=\"*\" />");
                string reply = trConItem.OConn.SendCommand(commandChangePassword);
                _trCon.BaseMon.Raise_AddWriteToLog($"ServerReply: {reply}");
                _trCon.BaseMon.Raise_OnSomething(reply, false);
                // The reply is parsed as XML; a root named "result" carries a success attribute of
                // "true" or "false".
                XDocument datastream = XDocument.Load(new System.IO.StringReader(reply));
                if (datastream.Root!.Name == "result")
                {
                    if (datastream.Root.Attribute("success")!.Value == "true")
                    {
                        _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessagePasswordSuccesKey), false);
                        _trCon.BaseMon.Raise_AddWriteToLog("Password was changed");
                        new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessagePasswordSuccesKey),
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    }
                    else if (datastream.Root.Attribute("success")!.Value == "false")
                    {
                        // On failure, the result element's text is shown as the message.
                        _trCon.BaseMon.Raise_OnSomething(datastream.Root.Value, false);
                        new DialogMessage(datastream.Root.Value,
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    }
                }
                else
                {
                    // Any root other than "result" gets the generic error message.
                    _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageErrorKey), false);
                    new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageErrorKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }

            else
            {
                _trCon.BaseMon.Raise_OnSomething(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageNeedCorrectOldPasswordKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageTransaqConnectorKeys.MessageNeedCorrectOldPasswordKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
            // Re-enables the confirm grid after the reply has been reported.
            GridTrConConfirmChangePassword.IsEnabled = true;
        }

        /// <summary>
        /// Writes the trimmed connection fields into terminalInfo, which must be a TrConItem, then
        /// fills the connector's common settings from the controls.
        /// </summary>
        public void SaveSetting(ITerminalInfo terminalInfo)
        {
            (terminalInfo as TrConItem).IpAdress = TxbxTrConIp.Text.Trim();
            (terminalInfo as TrConItem).Port = TxbxTrConPort.Text.Trim();
            (terminalInfo as TrConItem).Login = TxbxTrConLogin.Text.Trim();
            (terminalInfo as TrConItem).Password = TxbxTrConPassword.Password.Trim();
            (terminalInfo as TrConItem).Terminal = CfgBelbeNor.AdapterTransaqConnector;
            // Convert.ToBoolean turns a null (indeterminate) IsChecked into false.
            _trCon.commonSetting.IsAutoConnect = Convert.ToBoolean(ChbxAutoConnectTrCon.IsChecked);
            _trCon.commonSetting.IsLoadHistoryOption = Convert.ToBoolean(ChbxLoadOption.IsChecked);
            _trCon.commonSetting.IsLoadHistoryMCT = Convert.ToBoolean(ChbxLoadMCT.IsChecked);
            _trCon.commonSetting.IsDontLoadHistoryTicks = Convert.ToBoolean(ChbxDontLoadHistoryTicks.IsChecked);
            // Parsing time-only text such as "09:30:00" gives today's date at that time; text that
            // cannot be parsed throws FormatException.
            _trCon.commonSetting.TimeStartReconnect = Convert.ToDateTime(TxbxStartTimeReconnectTrCon.Text);
            _trCon.commonSetting.TimeStopReconnect = Convert.ToDateTime(TxbxStopTimeReconnectTrCon.Text);
            // Non-numeric depth text throws FormatException here, after the earlier fields have
            // already been changed.
            _trCon.commonSetting.DeepHistory = Convert.ToInt32(TxbxDeepHistory.Text);
            // SelectedItem is a boxed int from the fixed list, and a null selection converts to 0.
            _trCon.commonSetting.LevelLogs = Convert.ToInt32(CmbxLevelLogs.SelectedItem);

            List<ISecurity> securities = new List<ISecurity>();


            // Collects the security of every instrument currently in the connector's available
            // list.
            foreach(AvalibleInstrumentsModel instrModel in _trCon.AvalibleInstruments)
            {
                securities.Add(instrModel.Security);
            }

            // Quotes and ticks are both subscribed for the same list before the settings are
            // saved.
            _trCon.SubSccribeManyQoute(securities);
            _trCon.SubScribeTicks(securities);

            // The connector's own save call runs last, so it sees the values written above.
            _trCon.SaveSettings();
        }

        /// <summary>
        /// Toggles the additional-settings section and recolours the button from the current
        /// theme's expanded or default foreground entry.
        /// </summary>
        private void BtnAddSetting_Click(object sender, RoutedEventArgs e)
        {
            if (StplAddSettings.Visibility == Visibility.Collapsed)
            {
                BtnAddSetting.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Ex.UI.Kit.ExThemeManager.AllThemes[Ex.UI.Kit.ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                StplAddSettings.Visibility = Visibility.Visible;
            }
            else
            {
                BtnAddSetting.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Ex.UI.Kit.ExThemeManager.AllThemes[Ex.UI.Kit.ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                StplAddSettings.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Toggles the password-change section the same way as BtnAddSetting_Click.
        /// </summary>
        private void BtnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            if (StplChangePassword.Visibility == Visibility.Collapsed)
            {
                BtnChangePassword.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Ex.UI.Kit.ExThemeManager.AllThemes[Ex.UI.Kit.ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                StplChangePassword.Visibility = Visibility.Visible;
            }
            else
            {
                BtnChangePassword.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Ex.UI.Kit.ExThemeManager.AllThemes[Ex.UI.Kit.ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                StplChangePassword.Visibility = Visibility.Collapsed;
            }
        }
    }
}
