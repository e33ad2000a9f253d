/*
 * Collects a license activation code and sends it through a CodeActivate request, then has the
 * license checker re-evaluate the license. The window is owned by the owner window from the
 * robots' main settings. When the user is already authorized, the registration prompts and button
 * are hidden, the activation-code grid is enabled and the window shrinks to a height of 70.
 */
using System.Windows;
using Adapter;
using cynolor.Controls;
using cynolor.Controls.Adapters.Requests;
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using PRIVALIN.Resources;
using ModulSolution.Model;
using DraroLia.Logik;
using DraroLia.Model;
using TerminalZenravo.Model;


namespace TerminalZenravo.View.Registration
{
    /// <summary>
    /// Логика взаимодействия для WinCodeActivationLicense.xaml
    /// </summary>
    public partial class WinCodeActivationLicense : ExWindow
    {
        private AllTerminals _allterminals;
        private DataRobots _dataRobots;
        private CheckTypeLicenceAndCount _checkTypeLicence;
        private PanelClass _panelClass;
        public WinCodeActivationLicense
        (AllTerminals allterminals, DataRobots dataRobots,CheckTypeLicenceAndCount checkTypeLicence, PanelClass panelClass)
        {
            InitializeComponent();
            _allterminals = allterminals;
            _dataRobots = dataRobots;
            _checkTypeLicence = checkTypeLicence;
            _panelClass = panelClass;
            Owner = _dataRobots.Logic.MainSettingProp.Owner;
            // Authorization is read from the static RegInfoModel state at construction time, so
            // the layout is fixed for the life of this window.
            if (RegInfoModel.IsAuth)
            {
                TxblTextInfo1.Visibility = Visibility.Hidden;
                TxblTextInfo.Visibility = Visibility.Hidden;
                BtnReg.Visibility = Visibility.Hidden;
                DtgdActivationCode.IsEnabled = true;
                Height = 70;

            }
        }

        #region -- Кнопка регистрации --
        /// <summary>
        /// In this window the registration button only closes the window.
        /// </summary>
        private void BtnReg_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region -- Кнопка активации кода лицензии --

        private void BtnActivationCode_Click(object sender, RoutedEventArgs e)
        {
            // An empty code shows a warning dialog and returns before any request is made.
            if (string.IsNullOrEmpty(TxbxCodeActivation.Text))
            {
                new DialogMessage(LanguageModel.GetString(LanguageLicenseKeys.DialogNeedLicenseCodeKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            // The button caption changes to the registering text for the request and is set back
            // to the activation text at the end, whatever the result.
            BtnActivationCode.Content = LanguageModel.GetString(LanguageLicenseKeys.RegisteringCodeKey);
            var result = new CodeActivate(TxbxCodeActivation.Text).GetObjects();

            // The license is re-checked after every attempt, whether or not activation succeeded.
            _checkTypeLicence.CheckLicence(true);

            if (result)
            {
                new DialogMessage(LanguageModel.GetString(LanguageLicenseKeys.DialogLicenseCodeSuccessfulKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                // The code box is cleared only on success. On failure the text stays and this
                // handler shows no message.
                TxbxCodeActivation.Text = "";
            }
            BtnActivationCode.Content = LanguageModel.GetString(LanguageLicenseKeys.ActivationLicenseCodeKey);
        }

        #endregion

        #region -- Кнопка отмена (Закрытие формы) --
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
