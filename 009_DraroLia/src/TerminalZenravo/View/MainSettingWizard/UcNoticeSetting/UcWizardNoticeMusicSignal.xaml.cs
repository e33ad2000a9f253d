/*
 * Lets the user choose and preview a WAV file for each of five sound notifications stored in the
 * settings model's MusicNoticeSet. Load must run before Save, because it stores the model
 * reference that both of them use. Until Save is called, the user's edits exist only in the text
 * boxes. In each row, the Path button fills that row's text box from a file dialog and the Play
 * button previews the file. All rows share one MediaPlayer, so every Stop button halts whatever is
 * playing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelbeNor.CommonSettings;

namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting
{
    public partial class UcWizardNoticeMusicSignal : UserControl
    {
        /// <summary>
        /// Set only by Load, so calling Save before Load dereferences null and throws
        /// NullReferenceException.
        /// </summary>
        private MainSettingsModel _mainSettingsModel;

        /// <summary>
        /// One player serves all five rows, so starting a preview in one row cuts off a preview
        /// started in any other row.
        /// </summary>
        private readonly MediaPlayer _player = new MediaPlayer();

        public UcWizardNoticeMusicSignal()
        {
            InitializeComponent();
        }

        public void Load(MainSettingsModel mainSettings)
        {
            _mainSettingsModel = mainSettings;
            LoadSetting();
        }

        /// <summary>
        /// Copies each stored path into the text box of its row, and Save later writes those same
        /// five boxes back in the same pairing.
        /// </summary>
        private void LoadSetting()
        {
            TxbxMusicConnectPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.ConnectPath;
            TxbxMusicDisconnectPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.DisconnectPath;
            TxbxMusicOpenPosPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.OpenPosPath;
            TxbxMusicClosePosPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.ClosePosPath;
            TxbxMusicSignalFromScriptPath.Text = _mainSettingsModel.NoticeSet.MusicNoticeSet.SignalFromScriptPath;
        }

        /// <summary>
        /// The path is read as RelativeOrAbsolute, so a full file path and a relative path both
        /// form a Uri. Stop comes before Open so that a new preview replaces the current one.
        /// Volume is set to 1, the top of MediaPlayer's 0 to 1 range. Open and Play then start
        /// playback without waiting for it to finish.
        /// </summary>
        private void PlaySound(string pathSound)
        {
            Uri soundUri = new Uri(pathSound, UriKind.RelativeOrAbsolute);
            _player.Stop();
            _player.Volume = 1d;
            _player.Open(soundUri);
            _player.Play();
        }

        /// <summary>
        /// Uses the Windows Forms dialog with a filter that shows only .wav files. If the user
        /// cancels, the text box keeps its previous path.
        /// </summary>
        private void OpenPathToFile(TextBox textBox)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Filter = "wav files (*.wav)|*.wav";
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
            PlaySound(TxbxMusicConnectPath.Text);
        }

        /// <summary>
        /// Every Stop handler does the same thing: it stops the shared player, no matter which
        /// row's sound is playing.
        /// </summary>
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

        /// <summary>
        /// Writes the five text box values back into the model object passed to Load. Nothing is
        /// saved to disk here.
        /// </summary>
        public void Save()
        {
            _mainSettingsModel.NoticeSet.MusicNoticeSet.ConnectPath = TxbxMusicConnectPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.DisconnectPath = TxbxMusicDisconnectPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.OpenPosPath = TxbxMusicOpenPosPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.ClosePosPath = TxbxMusicClosePosPath.Text;
            _mainSettingsModel.NoticeSet.MusicNoticeSet.SignalFromScriptPath = TxbxMusicSignalFromScriptPath.Text;
        }
    }
}
