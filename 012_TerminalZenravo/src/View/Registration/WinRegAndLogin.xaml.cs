/*
 * Handles account registration and login for the terminal. The window opens in one of two modes,
 * chosen by whether a stored login exists. With one, email, password and the save flag are
 * prefilled and the authorization controls are shown. Without one, the authorize button reads as
 * an already-registered button and the password controls stay disabled. The authorize button's
 * caption doubles as the mode flag. Both registration and login first run SaveParam, which writes
 * the normalized credentials to RegInfoModel, the registry and Dd. The window closes itself once
 * RegInfoModel reports the user as authorized.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adapter;
using cynolor.Controls;
using cynolor.Controls.Adapters.Requests;
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using PRIVALIN.Resources;
using Microsoft.Win32;
using DraroLia.Logik;
using DraroLia.Model;
using TerminalZenravo.Model;

namespace TerminalZenravo.View.Registration
{
    /// <summary>
    /// Логика взаимодействия для WinRegAndLogin.xaml
    /// </summary>
    public partial class WinRegAndLogin : ExWindow
    {
        private AllTerminals _allTerminal;
        private CheckTypeLicenceAndCount _checkLicense;
        private PanelClass _panelClass;
        private CurrentLanguageModel _curLanguage;

        public WinRegAndLogin(AllTerminals allTerminal, CheckTypeLicenceAndCount checkLicense, PanelClass panelClass, CurrentLanguageModel curLanguage)
        {
            InitializeComponent();
            _allTerminal = allTerminal;
            Owner = _allTerminal.MainSettings.Owner;
            _checkLicense = checkLicense;
            _panelClass = panelClass;
            _curLanguage = curLanguage;

            // The info texts are hidden only when the user is both registered and authorized.
            if (RegInfoModel.IsReg && RegInfoModel.IsAuth)
            {
                TxblTextInfo1.Visibility = Visibility.Hidden;
                TxblTextInfo2.Visibility = Visibility.Hidden;
            }

            if (!string.IsNullOrEmpty(RegInfoModel.Login))
            {
                TxbxEmail.Text = RegInfoModel.Login;
                TxbxPassword.Text = RegInfoModel.PassWord;
                ChbxSaveLoginAndPassword.IsChecked = RegInfoModel.IsSave;
                BtnAutorization.Content = LanguageModel.GetString(LanguageRegistrationKeys.BtnAutorizationnKey);
                EnableControls(true);
            }
            else
            {
                BtnAutorization.Content = LanguageModel.GetString(LanguageRegistrationKeys.BtnAlreadyRegtistrationKey);
                EnableControls(false);
            }
        }

        /// <summary>
        /// Disabling or enabling the password box, its label and the save checkbox together keeps
        /// the login inputs consistent. The authorization row uses Hidden rather than Collapsed, so
        /// it keeps its layout space.
        /// </summary>
        private void EnableControls(bool enable)
        {
            TxbxPassword.IsEnabled = enable;
            TxblPassword.IsEnabled = enable;
            ChbxSaveLoginAndPassword.IsEnabled = enable;
            GridRowAutorization.Visibility = enable ? Visibility.Visible : Visibility.Hidden;
        }

        #region -- Кнопка регистрации --

        private void BtnReg_Click(object sender, RoutedEventArgs e)
        {
            // Registration requires only the email; the password is not checked here.
            if (string.IsNullOrEmpty(TxbxEmail.Text))
            {
                new DialogMessage(LanguageModel.GetString(LanguageRegistrationKeys.DialogNeedEmail), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }
            // Runs before the request so that Dd.Login and Dd.Pas hold the trimmed, lowercased
            // values passed below.
            SaveParam();
            var result = new cynolor.Controls.Adapters.Requests.Registration(Dd.Login, Dd.Login, Dd.Pas, "", "", "", "").GetObjects();

            // On success the title notes that authorization is not yet done and the window
            // switches to login mode. On failure this handler shows nothing.
            if (result)
            {
                _panelClass.Raise_UpdateTitile(" " + LanguageModel.GetString(LanguageRegistrationKeys.CaptionAuthorizationNotReady));
                new DialogMessage(LanguageModel.GetString(LanguageRegistrationKeys.DialogRegistrationSuccessfully), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                BtnAutorization.Content = LanguageModel.GetString(LanguageRegistrationKeys.BtnAutorizationnKey);
                EnableControls(true);
            }
        }
        #endregion

        #region -- Кнопка авторизации --

        private void BtnAutorization_Click(object sender, RoutedEventArgs e)
        {
            // The caption is compared with the localized already-registered text to detect the
            // first mode. For example, on a first run with no stored login, the first click only
            // reveals the password field and relabels the button.
            if (BtnAutorization.Content.ToString() == LanguageModel.GetString(LanguageRegistrationKeys.BtnAlreadyRegtistrationKey))
            {
                EnableControls(true);
                BtnAutorization.Content = LanguageModel.GetString(LanguageRegistrationKeys.BtnAutorizationnKey);
                return;
            }

            // Logging in requires both email and password.
            if (string.IsNullOrEmpty(TxbxEmail.Text) || string.IsNullOrEmpty(TxbxPassword.Text))
            {
                new DialogMessage(LanguageModel.GetString(LanguageRegistrationKeys.DialogNeedEmailandPassword), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }
            try
            {
                SaveParam();
                _checkLicense.Authorization();
                // Authorization is retried once if the first call did not set IsAuth, so each
                // click makes at most two attempts.
                if(!RegInfoModel.IsAuth)
                    _checkLicense.Authorization();
                // The license is checked after authorization even if authorization still failed.
                _checkLicense.CheckLicence(false);
            }
            catch (Exception ex)
            {
                // Any exception from saving, authorizing or checking is shown with its message,
                // and the button is restored below.
                new DialogMessage(LanguageModel.GetString(LanguageRegistrationKeys.DialogErrorAuthorization)
                    + " " + ex.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
            BtnAutorization.Content = LanguageModel.GetString(LanguageRegistrationKeys.BtnAutorizationnKey);
            BtnAutorization.IsEnabled = true;
            // The window stays open on failure so the user can retry.
            if (RegInfoModel.IsAuth)
                Close();
        }
        #endregion


        private void SaveParam()
        {
            // The login is trimmed and lowercased, while the password is only trimmed. For
            // example, " User@Mail " becomes "user@mail".
            RegInfoModel.Login = TxbxEmail.Text.Trim().ToLower();
            RegInfoModel.PassWord = TxbxPassword.Text.Trim();
            RegInfoModel.IsSave = Convert.ToBoolean(ChbxSaveLoginAndPassword.IsChecked);
            // With saving checked, the login, the password and true are written under
            // RegInfoModel.RegPath. Otherwise the stored values are overwritten with empty strings
            // and false.
            if (ChbxSaveLoginAndPassword.IsChecked == true)
            {
                Registry.SetValue(RegInfoModel.RegPath, "Login", TxbxEmail.Text.Trim().ToLower());
                Registry.SetValue(RegInfoModel.RegPath, "Password", TxbxPassword.Text.Trim());
                Registry.SetValue(RegInfoModel.RegPath, "Save", Convert.ToBoolean(ChbxSaveLoginAndPassword.IsChecked));
            }
            else
            {
                Registry.SetValue(RegInfoModel.RegPath, "Login", "");
                Registry.SetValue(RegInfoModel.RegPath, "Password", "");
                Registry.SetValue(RegInfoModel.RegPath, "Save", Convert.ToBoolean(false));
            }
            Dd.Login = TxbxEmail.Text.Trim().ToLower();
            Dd.Pas = TxbxPassword.Text.Trim();
        }

        #region -- WinRegAndLogin_OnClosing - событие закрытия формы регистрации и авторизации --

        private void WinRegAndLogin_OnClosing(object sender, CancelEventArgs e)
        {
        }
        #endregion

        #region -- Нажатие кнопки авторизации --

        private void BtnAutorization_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        private void TxbxPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
