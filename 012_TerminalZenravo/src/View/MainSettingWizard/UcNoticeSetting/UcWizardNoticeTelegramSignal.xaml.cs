/*
 * Edits the Telegram notification settings: bot token, proxy use, address, port and credentials.
 * Save copies the text boxes into the shared settings object and is called before each request, so
 * the request uses what is on screen. Refresh looks up the user the bot talks to and shows
 * NameUser. Send is enabled only once both a token and a user name are known, and sends the typed
 * message through TelegramMethod.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ClassControlsAndStyle.Dialogs;
using BelbeNor.CommonSettings;
using TerminalZenravo.Logik;
using TerminalZenravo.Logik.Request;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using PRIVALIN.Resources;

namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting
{
    /// <summary>
    /// Логика взаимодействия для UcWizardNoticeTelegramSignal.xaml
    /// </summary>
    public partial class UcWizardNoticeTelegramSignal : UserControl
    {
        private MainSettingsModel _mainSettingsModel;
        
        public void Load(MainSettingsModel mainSettings)
        {
            _mainSettingsModel = mainSettings;
            LoadSetting();
        }


        public UcWizardNoticeTelegramSignal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// NameUser is not copied here; it is filled by the Refresh request and only shown in
        /// TxbxUserName.
        /// </summary>
        public void Save()
        {
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Token = TxbxToken.Text;
            // IsChecked is a nullable bool; Convert.ToBoolean turns null into false.
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.UseProxy = Convert.ToBoolean(ChbxUseProxy.IsChecked);
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Ip = TxbxIp.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Port = TxbxPort.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Login = TxbxLogin.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Password = TxbxPassword.Text;
        }

        private void LoadSetting()
        {
            TxbxToken.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Token;
            TxbxUserName.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser;
            // For example, a stored token with an empty NameUser leaves Send disabled until
            // Refresh finds the user.
            BtnSend.IsEnabled = !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramNoticeSet.Token) &&
                                !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser);
            ChbxUseProxy.IsChecked = _mainSettingsModel.NoticeSet.TelegramNoticeSet.UseProxy;
            TxbxIp.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Ip;
            TxbxPort.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Port;
            TxbxLogin.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Login;
            TxbxPassword.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Password;
        }

        #region метод отправки сообщения

        private void BtnSend_OnClick(object sender, RoutedEventArgs e)
        {
            // With an empty token the click does nothing.
            if (!string.IsNullOrEmpty(TxbxToken.Text))
            {
                TelegramMethod tem = new TelegramMethod(TxbxToken.Text);
                if (!string.IsNullOrEmpty(_mainSettingsModel.NoticeSet
                    .TelegramNoticeSet.NameUser))
                {
                    // Saving first makes the send use the proxy and token values now on screen.
                    Save();
                    try
                    {
                        tem.SendMessage(TxbxMessage.Text, _mainSettingsModel.NoticeSet.TelegramNoticeSet);
                    }
                    catch (Exception exception)
                    {
                        // Failures are shown in a dialog rather than rethrown.
                        new DialogMessage("Ошибка отправки сообщения: " +
                                          exception.Message,
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        return;
                    }
                }
                else
                {
                    new DialogMessage("Нет данных по пользователю, с которым должнен общаться бот, напишите боту сообщение в чате самостоятельно", 
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
        }

        #endregion
        #region метод загрузки последнего сообщения

        private void BtnRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxbxToken.Text))
            {
                try
                {
                    // A new token resets LastId to 0, so the lookup does not continue from the
                    // value stored for the previous token.
                    if (_mainSettingsModel.NoticeSet.TelegramNoticeSet.Token != TxbxToken.Text)
                    {
                        _mainSettingsModel.NoticeSet.TelegramNoticeSet.LastId = 0;
                    }

                    _mainSettingsModel.NoticeSet.TelegramNoticeSet.Token = TxbxToken.Text;
                    // Save copies the proxy and credential boxes as well, so the request below
                    // sees them.
                    Save();
                    TelegramRequest tr = new TelegramRequest(TxbxToken.Text);
                    // NameUser is read from the settings object after this call.
                    tr.GetChartId(_mainSettingsModel.NoticeSet.TelegramNoticeSet);

                    TxbxUserName.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser;
                    // If no user name came back, BtnSend keeps its previous enabled state.
                    if (!string.IsNullOrEmpty(TxbxUserName.Text))
                    {
                        BtnSend.IsEnabled = !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet
                            .TelegramNoticeSet.Token);
                    }
                }
                catch (Exception exception)
                {
                    // Any failure of the request, not only a wrong token, ends here.
                    new DialogMessage("Проверьте правильность написания токена: " + exception.Message,
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    return;
                }
            }
            else
            {
                new DialogMessage("Не введена информация по токену",
                       LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        #endregion
    }
}
