/*
 * Edits settings for two Telegram bots, a main bot and an admin bot, plus proxy settings, all
 * inside the shared MainSettingsModel. Load keeps the model and fills the controls from it, and
 * Save copies the control values back. A Refresh button stores its token, resets LastId when the
 * token has changed, and passes the settings object to TelegramRequest.GetChartId. It then shows
 * the NameUser value read back from that object. A Send button needs token text and a stored
 * NameUser, calls Save, and then sends the message. Exceptions from the request or the send are
 * caught and reported through a DialogMessage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using BelbeNor.CommonSettings;
using TerminalZenravo.Logik;
using TerminalZenravo.Logik.Request;

namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting
{
    public partial class UcWizardNoticeTelegramSignal : UserControl
    {
        /// <summary>
        /// Assigned by Load and then read and changed by every handler, so no handler works before
        /// Load has run.
        /// </summary>
        private MainSettingsModel _mainSettingsModel;

        public UcWizardNoticeTelegramSignal()
        {
            InitializeComponent();
        }

        public void Load(MainSettingsModel mainSettings)
        {
            _mainSettingsModel = mainSettings;
            LoadSetting();
        }

        /// <summary>
        /// NameUser and LastId are not written here, so the values that Refresh set on the model
        /// survive a Save. Convert.ToBoolean turns a null IsChecked into false, which means an
        /// indeterminate check box is stored as not using a proxy.
        /// </summary>
        public void Save()
        {
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Token = TxbxToken.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.UseProxy = Convert.ToBoolean(ChbxUseProxy.IsChecked);
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Ip = TxbxIp.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Port = TxbxPort.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Login = TxbxLogin.Text;
            _mainSettingsModel.NoticeSet.TelegramNoticeSet.Password = TxbxPassword.Text;
            _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Token = TxbxTokenAdmin.Text;
            _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Password = TxbxPassword.Text;
        }

        /// <summary>
        /// A Send button starts enabled only when its stored token and its stored NameUser are both
        /// non-empty. For example, if a token is saved but NameUser is empty, the button stays
        /// disabled until a Refresh returns a name.
        /// </summary>
        private void LoadSetting()
        {
            TxbxToken.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Token;
            TxbxUserName.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser;
            BtnSend.IsEnabled = !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramNoticeSet.Token) &&
                                !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser);
            ChbxUseProxy.IsChecked = _mainSettingsModel.NoticeSet.TelegramNoticeSet.UseProxy;
            TxbxIp.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Ip;
            TxbxPort.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Port;
            TxbxLogin.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Login;
            TxbxPassword.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.Password;
            TxbxTokenAdmin.Text = _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Token;
            TxbxUserNameAdmin.Text = _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.NameUser;
            BtnSendAdmin.IsEnabled = !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Token) &&
                                     !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.NameUser);
        }

        /// <summary>
        /// If the token box is empty, the method returns without any message. The user check reads
        /// NameUser from the model, not from the TxbxUserName box.
        /// </summary>
        private void BtnSend_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxbxToken.Text))
            {
                TelegramMethod telegramMethod = new TelegramMethod(TxbxToken.Text);
                if (!string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser))
                {
                    // Save runs first so that the settings object passed to SendMessage carries
                    // the token and proxy values currently in the boxes.
                    Save();
                    try
                    {
                        telegramMethod.SendMessage(TxbxMessage.Text, _mainSettingsModel.NoticeSet.TelegramNoticeSet);
                    }
                    catch (Exception ex)
                    {
                        new DialogMessage("Ошибка отправки сообщения: " + ex.Message,
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    }
                }
                else
                {
                    new DialogMessage("Нет данных по пользователю, с которым должнен общаться бот, напишите боту сообщение в чате самостоятельно",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
        }

        private void BtnRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxbxToken.Text))
            {
                try
                {
                    // This comparison must happen before the token is overwritten below.
                    // Afterwards the two values would always match, and LastId would never be
                    // reset to 0.
                    if (_mainSettingsModel.NoticeSet.TelegramNoticeSet.Token != TxbxToken.Text)
                    {
                        _mainSettingsModel.NoticeSet.TelegramNoticeSet.LastId = 0;
                    }
                    _mainSettingsModel.NoticeSet.TelegramNoticeSet.Token = TxbxToken.Text;
                    // Save copies the proxy fields into the same settings object before it is
                    // handed to GetChartId.
                    Save();
                    TelegramRequest request = new TelegramRequest(TxbxToken.Text);
                    request.GetChartId(_mainSettingsModel.NoticeSet.TelegramNoticeSet);
                    TxbxUserName.Text = _mainSettingsModel.NoticeSet.TelegramNoticeSet.NameUser;
                    // The Send button is changed only when a name came back. If the name is empty,
                    // the button keeps whatever state it had before.
                    if (!string.IsNullOrEmpty(TxbxUserName.Text))
                    {
                        BtnSend.IsEnabled = !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramNoticeSet.Token);
                    }
                }
                catch (Exception ex)
                {
                    new DialogMessage("Проверьте правильность написания токена: " + ex.Message,
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
            else
            {
                new DialogMessage("Не введена информация по токену",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        /// <summary>
        /// Works the same way as BtnSend_OnClick, but uses the admin token box, the admin message
        /// box and TelegramAdminNoticeSet.
        /// </summary>
        private void BtnSendAdmin_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxbxTokenAdmin.Text))
            {
                TelegramMethod telegramMethod = new TelegramMethod(TxbxTokenAdmin.Text);
                if (!string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.NameUser))
                {
                    Save();
                    try
                    {
                        telegramMethod.SendMessage(TxbxMessageAdmin.Text, _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet);
                    }
                    catch (Exception ex)
                    {
                        new DialogMessage("Ошибка отправки сообщения: " + ex.Message,
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    }
                }
                else
                {
                    new DialogMessage("Нет данных по пользователю, с которым должнен общаться бот, напишите боту сообщение в чате самостоятельно",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
        }

        /// <summary>
        /// Works the same way as BtnRefresh_OnClick, but for TelegramAdminNoticeSet. It too resets
        /// LastId only when the admin token has changed, and it too checks that before overwriting
        /// the token.
        /// </summary>
        private void BtnRefreshAdmin_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxbxTokenAdmin.Text))
            {
                try
                {
                    if (_mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Token != TxbxTokenAdmin.Text)
                    {
                        _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.LastId = 0;
                    }
                    _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Token = TxbxTokenAdmin.Text;
                    Save();
                    TelegramRequest request = new TelegramRequest(TxbxTokenAdmin.Text);
                    request.GetChartId(_mainSettingsModel.NoticeSet.TelegramAdminNoticeSet);
                    TxbxUserNameAdmin.Text = _mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.NameUser;
                    if (!string.IsNullOrEmpty(TxbxUserNameAdmin.Text))
                    {
                        BtnSendAdmin.IsEnabled = !string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.TelegramAdminNoticeSet.Token);
                    }
                }
                catch (Exception ex)
                {
                    new DialogMessage("Проверьте правильность написания токена: " + ex.Message,
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
            else
            {
                new DialogMessage("Не введена информация по токену",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }
    }
}
