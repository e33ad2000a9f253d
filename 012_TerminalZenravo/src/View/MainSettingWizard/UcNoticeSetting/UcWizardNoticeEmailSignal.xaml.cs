/*
 * Edits the email notice settings and sends a test letter with them. Load keeps the settings
 * model, copies its values into the text boxes and wires the background worker. Save writes the
 * boxes back into the same model. The test button builds an SMTP client and a message from the
 * current boxes, stores them in fields and starts the worker, whose Work handler sends on another
 * thread. The completed handler then restores the button caption and shows any error.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;

namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting
{
    /// <summary>
    /// Логика взаимодействия для UcWizardNoticeEmailSignal.xaml
    /// </summary>
    public partial class UcWizardNoticeEmailSignal
    {
        /// <summary>
        /// Set by Load and read by Save and LoadSetting, so Load must run before either of them.
        /// </summary>
        private BelbeNor.CommonSettings.MainSettingsModel _mainSettingsModel;
        BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Built by the test button and read by Work on the worker thread, so this field and
        /// message must both be assigned before RunWorkerAsync.
        /// </summary>
        private SmtpClient smtp;
        private MailMessage message;

        public void Load(BelbeNor.CommonSettings.MainSettingsModel mainSettings)
        {
            _mainSettingsModel = mainSettings;
            LoadSetting();
            // The handlers are attached on every call, so Load is meant to run once per control.
            worker.DoWork += Work;
            worker.RunWorkerCompleted += RunWokerCompleteWork;
        }

        public UcWizardNoticeEmailSignal()
        {
            InitializeComponent();
        }

        private void RunWokerCompleteWork(object sender, RunWorkerCompletedEventArgs e)
        {
            BtnSendTestMail.Content = LanguageModel.GetString(LanguageMainSettingKeys.TestMessageButtonKey);
            var sendError = e.Result as Exception;
            // Work puts an exception into Result only on failure. A successful send leaves Result
            // null, and no dialog is shown.
            if (sendError != null)
                new DialogMessage(LanguageModel.GetString(LanguageMainSettingKeys.ErrorSendMessageKey) + ". " + sendError.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
        }

        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            { 
                // This runs on the worker thread. Errors are passed on as the result, so the completed
                // handler always runs, restores the button text and reports the error.
                smtp.Send(message);
             }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }

        public void Save()
        {
            _mainSettingsModel.NoticeSet.EmailNoticeSet.MailFrom = TxbxEmailFrom.Text;
            _mainSettingsModel.NoticeSet.EmailNoticeSet.MailPassword = TxbxMailPassword.Text;
            int mailPort;
            // A port that does not parse as a whole number leaves the stored port unchanged
            // instead of resetting it.
            if (int.TryParse(TxbxMailPort.Text, out mailPort))
                _mainSettingsModel.NoticeSet.EmailNoticeSet.MailPort = mailPort;
            _mainSettingsModel.NoticeSet.EmailNoticeSet.MailServer = TxbxMailServer.Text;
            _mainSettingsModel.NoticeSet.EmailNoticeSet.MailTo = TxbxEmailTo.Text;
            // A null check state converts to false.
            _mainSettingsModel.NoticeSet.EmailNoticeSet.UseSsl = Convert.ToBoolean(ChbxUseSsl.IsChecked);
        }

        private void LoadSetting()
        {
            TxbxEmailFrom.Text = _mainSettingsModel.NoticeSet.EmailNoticeSet.MailFrom;
            TxbxMailPassword.Text = _mainSettingsModel.NoticeSet.EmailNoticeSet.MailPassword;
            // A port of zero or less is treated as unset and leaves the box at its default text.
            if (_mainSettingsModel.NoticeSet.EmailNoticeSet.MailPort > 0)
                TxbxMailPort.Text = _mainSettingsModel.NoticeSet.EmailNoticeSet.MailPort.ToString();
            // SSL is loaded only together with a server name. With no server, the check box keeps
            // its default state.
            if (!string.IsNullOrEmpty(_mainSettingsModel.NoticeSet.EmailNoticeSet.MailServer))
            {
                TxbxMailServer.Text = _mainSettingsModel.NoticeSet.EmailNoticeSet.MailServer;
                ChbxUseSsl.IsChecked = _mainSettingsModel.NoticeSet.EmailNoticeSet.UseSsl;
            }
            TxbxEmailTo.Text = _mainSettingsModel.NoticeSet.EmailNoticeSet.MailTo;
        }

        private void BtnSendTestMail_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // All five fields must be filled. Otherwise no worker starts and a warning dialog
                // is created instead.
                if (!string.IsNullOrEmpty(TxbxEmailFrom.Text) && !string.IsNullOrEmpty(TxbxEmailTo.Text) && !string.IsNullOrEmpty(TxbxMailPassword.Text) && !string.IsNullOrEmpty(TxbxMailPort.Text) && !string.IsNullOrEmpty(TxbxMailServer.Text))
                {
                    BtnSendTestMail.Content = LanguageModel.GetString(LanguageMainSettingKeys.ResponseExceptedKey);

                    // Convert.ToInt32 throws on a non-numeric port and MailAddress throws on a
                    // malformed address. Both exceptions land in the catch below before the worker
                    // starts.
                    smtp = new SmtpClient(TxbxMailServer.Text, Convert.ToInt32(TxbxMailPort.Text));
                    smtp.Credentials = new NetworkCredential(TxbxEmailFrom.Text, TxbxMailPassword.Text);
                    // Timeout is in milliseconds, so a send that gets no answer fails after ten
                    // seconds.
                    smtp.Timeout = 10000;
                    smtp.EnableSsl = Convert.ToBoolean(ChbxUseSsl.IsChecked);

                    message = new MailMessage
                    {
                        Subject = LanguageModel.GetString(LanguageMainSettingKeys.TestLetterKey),
                        Body = LanguageModel.GetString(LanguageMainSettingKeys.TestTextMessageKey),
                        From = new MailAddress(TxbxEmailFrom.Text)
                    };
                    message.To.Add(new MailAddress(TxbxEmailTo.Text));

                    // While an earlier send is still running, a click starts no new send.
                    if (!worker.IsBusy)
                        worker.RunWorkerAsync();

                }
                else
                    new DialogMessage(LanguageModel.GetString(LanguageMainSettingKeys.NotEmptyFieldsKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
            catch(Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(LanguageMainSettingKeys.ErrorSendMessageKey)+ ". " + ex.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

    }
}
