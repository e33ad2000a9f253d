/*
 * Lets the user pick, preview and store WAV files for sound notifications. Load keeps the shared
 * settings object and copies its five stored paths into text boxes. The Path buttons fill a box
 * from a file dialog, the Play buttons pass its text to PlaySound, and each Stop button stops the
 * one shared MediaPlayer whatever it is playing. Save copies the same five boxes back, so Load
 * must run first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ex.UI.Kit;
using BelbeNor.CommonSettings;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;
using System.Media;

namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting
{
    /// <summary>
    /// Логика взаимодействия для UcWizardNoticeMusicSignal.xaml
    /// </summary>
    public partial class UcWizardNoticeMusicSignal : UserControl
    {
        /// <summary>
        /// Set by Load; Save and LoadSetting dereference it, so calling them before Load throws
        /// NullReferenceException.
        /// </summary>
        private MainSettingsModel _mainSettingsModel;
        
        /// <summary>
        /// Keeps the settings reference before LoadSetting, which reads from it.
        /// </summary>
        public void Load(MainSettingsModel mainSettings)
        {
            _mainSettingsModel = mainSettings;
            LoadSetting();
        }

        public UcWizardNoticeMusicSignal()
        {
            InitializeComponent();
        }

        private void LoadSetting()
        {
            TxbxMusicConnectPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.ConnectPath;
            TxbxMusicDisconnectPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.DisconnectPath;
            TxbxMusicOpenPosPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.OpenPosPath;
            TxbxMusicClosePosPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.ClosePosPath;
            TxbxMusicSignalFromScriptPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.SignalFromScriptPath;
        }

        /// <summary>
        /// воспроизведение музыки
        /// </summary>
        /// <param name="pathSound"></param>
        private void PlaySound(string pathSound)
        {
            // RelativeOrAbsolute accepts both a full path from the file dialog and a relative path
            // typed into the box.
            Uri uri = new Uri(pathSound, UriKind.RelativeOrAbsolute);
            // Stopping first means a new preview replaces the one playing instead of overlapping,
            // since the same player is reused.
            _player.Stop();
            // MediaPlayer volume ranges from 0 to 1, so 1 plays at full volume.
            _player.Volume = 1;
            _player.Open(uri);
            _player.Play();
        }

        /// <summary>
        /// One player for the whole control, shared by all Play and Stop buttons; Stop on any row
        /// halts whichever sound was started last.
        /// </summary>
        private MediaPlayer _player = new MediaPlayer();

        /// <summary>
        /// окно для выбора файла
        /// </summary>
        /// <param name="textBox"></param>
        private void OpenPathToFile(TextBox textBox)
        {
            // A Windows Forms dialog, so the result is compared with the Forms DialogResult rather
            // than a WPF bool.
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            // Only .wav files are listed.
            fileDialog.Filter = "wav files (*.wav)|*.wav";
            // On Cancel the text box keeps its previous path.
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBox.Text = fileDialog.FileName;
            }
        }

        private void BtnMusicConnectPath_OnClick(object sender, RoutedEventArgs e)
        {
            OpenPathToFile(TxbxMusicConnectPath);
        }

        private void BtnMusicConnectPlay_OnClick(object sender, RoutedEventArgs e)
        {
            // Plays whatever text is in the box, whether saved or not.
            PlaySound(TxbxMusicConnectPath.Text);
        }

        private void BtnMusicConnectStop_OnClick(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        private void BtnMusicDisconnectPath_Click(object sender, RoutedEventArgs e)
        {
            OpenPathToFile(TxbxMusicDisconnectPath);
        }

        private void BtnMusicDisconnectPlay_Click(object sender, RoutedEventArgs e)
        {
            PlaySound(TxbxMusicDisconnectPath.Text);
        }

        private void BtnMusicDisconnectStop_Click(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        private void BtnMusicOpenPosPath_Click(object sender, RoutedEventArgs e)
        {
            OpenPathToFile(TxbxMusicOpenPosPath);
        }

        private void BtnMusicOpenPosPlay_Click(object sender, RoutedEventArgs e)
        {
            PlaySound(TxbxMusicOpenPosPath.Text);
        }

        private void BtnMusicOpenPosStop_Click(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        private void BtnMusicClosePosPath_Click(object sender, RoutedEventArgs e)
        {
            OpenPathToFile(TxbxMusicClosePosPath);
        }

        private void BtnMusicClosePosPlay_Click(object sender, RoutedEventArgs e)
        {
            PlaySound(TxbxMusicClosePosPath.Text);
        }

        private void BtnMusicClosePostStop_Click(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        private void BtnMusicChangeOrderPath_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnMusicChangeOrderPlay_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnMusicChangeOrderStop_Click(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        private void BtnMusicSignalFromScriptPath_Click(object sender, RoutedEventArgs e)
        {
            OpenPathToFile(TxbxMusicSignalFromScriptPath);
        }

        private void BtnMusicSignalFromScriptPlay_Click(object sender, RoutedEventArgs e)
        {
            PlaySound(TxbxMusicSignalFromScriptPath.Text);
        }

        private void BtnMusicSignalFromScriptStop_Click(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        private void BtnMusicTransactionPath_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnMusicTransactionPlay_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnMusicTransactionStop_Click(object sender, RoutedEventArgs e)
        {
            _player.Stop();
        }

        /// <summary>
        /// Writes the five paths back into the settings object held since Load; nothing is written
        /// to disk here.
        /// </summary>
        public void Save()
        {
            _mainSettingsModel.NoticeSet.MusicNoticeSet.ConnectPath = TxbxMusicConnectPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.DisconnectPath = TxbxMusicDisconnectPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.OpenPosPath = TxbxMusicOpenPosPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.ClosePosPath = TxbxMusicClosePosPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.SignalFromScriptPath =
                TxbxMusicSignalFromScriptPath.Text;
        }

    }
}
