/*
 * Lists the available updates, downloads the newest package archive, unpacks it into a per-version
 * folder, and hands over to an external updater before exiting. The button caption acts as the
 * state of a two-stage flow. With "Скачать обновления", a click starts StartDownload, which skips
 * the download when a valid archive is already present. After download and unpack the caption
 * becomes "Обновить", and the next click writes a marker file and launches the updater. LoadUpdate
 * sets the url and version fields once, and every download, check and extract path is built from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Reflection;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ionic.Zip;
using ZipFile = Ionic.Zip.ZipFile;
using TerminalZenravo.Config;
using TerminalZenravo.Model;

namespace TerminalZenravo.View.Update
{
    /// <summary>
    /// Логика взаимодействия для UpdateWin.xaml
    /// </summary>
    public partial class UpdateWin
    {
        /// <summary>
        /// Download address of the chosen update; stays empty until LoadUpdate finds an entry with
        /// a non-empty Reference.
        /// </summary>
        private string url = "";

        /// <summary>
        /// Version of the chosen update; names the folder under Update that holds update.zip and
        /// the extracted files.
        /// </summary>
        private string _lastVerstionUpdate = "";

        public UpdateWin(List<UpdateInfoModel> updateInfo)
        {
            InitializeComponent();

            LoadUpdate(updateInfo);
        }

        private void LoadUpdate(List<UpdateInfoModel> updateInfo)
        {
            // Walks the list from the end, so the last item counts as newest: with three entries,
            // index 2 supplies url and version and is printed first.
            for (int i = updateInfo.Count - 1; i >= 0; i--)
            {
                UpdateInfoModel mp = updateInfo[i];

                // If an entry has an empty Reference, url stays empty, so the next entry visited
                // overwrites both fields.
                if (string.IsNullOrEmpty(url))
                {
                    url = mp.Reference;
                    _lastVerstionUpdate = mp.Verson;
                }

                RcbxUpdateInfo.AppendText(mp.Verson + " (" + mp.DateUpdate.ToShortDateString() + ") - " +
                                          mp.TypeUpdate + "\r\n");
                RcbxUpdateInfo.AppendText(mp.Description + "\r\n");
            }
        }

        private void BtnLoadUpdate_OnClick(object sender, RoutedEventArgs e)
        {
            // The caption doubles as state, so it must equal the exact strings set in
            // StartDownload, UnZipUpdate and the download callback.
            if ((string)BtnLoadUpdate.Content == "Обновить")
            {
                if ((new DialogOkCancel("Для обновления программа будет закрыта. Продолжить обновления?",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey))).Result == MessageBoxResult.OK)
                {
                    BtnLoadUpdate.IsEnabled = false;
                    // Deletes every .txt file in the Update folder so only the fresh marker
                    // remains.
                    if (Directory.Exists(Cfg.PathSaveSetting + "\\Update\\"))
                    {
                        DirectoryInfo folder = new DirectoryInfo(Cfg.PathSaveSetting + "\\Update\\");
                        List<string> filesInfo = (from item in folder.GetFiles("*.txt")
                                                  select item.Name).ToList();
                        for (int i = filesInfo.Count - 1; i >= 0; i--)
                        {
                            File.Delete(Cfg.PathSaveSetting + "\\Update\\" + filesInfo[i]);
                        }
                    }
                    // Marker holds two lines, the running assembly version and then the target
                    // version, written with the system default encoding.
                    StreamWriter file = new StreamWriter(Cfg.PathSaveSetting + "\\Update\\Updating.txt", false, Encoding.Default);
                    file.WriteLine(Assembly.GetExecutingAssembly().GetName().Version);
                    file.WriteLine(_lastVerstionUpdate);
                    file.Close();

                    // If the updater cannot be started, a folder under the settings path is opened
                    // in Explorer when it exists; either way the process then exits.
                    try
                    {
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\UpdateEts.exe");
                    }
                    catch (Exception)
                    {
                        string path = Cfg.PathSaveSetting + "\\EasyTradeStation";
                        if (Directory.Exists(path))
                        {
                            Process.Start("explorer", path);
                        }
                    }
                    Environment.Exit(0);
                }
            }
            if ((string)BtnLoadUpdate.Content == "Скачать обновления")
            {
                StartDownload(url);
            }
        }

        private void StartDownload(string url)
        {
            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadProgressChanged += web_DownloadProgressChanged;
                webClient.DownloadFileCompleted += web_DownloadFileCompleted;
                Uri u = new Uri(url);
                // CheckDirectory creates any missing folders. False means there is no usable
                // archive, so it is downloaded into the version folder; true means the existing
                // archive passed its check and is unpacked straight away.
                if (!CheckDirectory())
                {
                    PgbLoadFile.Visibility = Visibility.Visible;
                    BtnLoadUpdate.IsEnabled = false;
                    // Runs asynchronously; progress and the result arrive through the two handlers
                    // wired above, and the button stays disabled until completion.
                    webClient.DownloadFileAsync(u, Cfg.PathSaveSetting + "\\Update\\" + _lastVerstionUpdate + "\\update.zip");
                }
                else
                {
                    BtnLoadUpdate.Content = "Обновить";
                    UnZipUpdate();
                }
            }
            catch (Exception)
            {
                // Catches only failures raised before the transfer starts, such as a malformed url
                // in the Uri constructor; transfer errors are reported in
                // web_DownloadFileCompleted.
                BtnLoadUpdate.IsEnabled = true;
                PgbLoadFile.Visibility = Visibility.Hidden;

                new DialogMessage("Ошибка при скачивании обновлений.\n Не удается получить данные с сервера.\nПроверьте настройки сетевого соединения, а так же убедитесь, что программа не блокируется вашим фаерволом",
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        private void UnZipUpdate()
        {
            try
            {
                // The archive password is the lowercase hex of the SHA-512 hash of a fixed string,
                // two digits per byte with PadLeft turning 0x0a into "0a", so 64 bytes give 128
                // characters.
                byte[] bytes = Encoding.UTF8.GetBytes("<zip-password-seed>");
                var alg = new SHA512Managed();
                var hash = alg.ComputeHash(bytes);
                var hashstring = "";
                for (int i = 0; i < hash.Length; i++)
                {
                    hashstring += Convert.ToString(hash[i], 16).PadLeft(2, '0');
                }
                using (ZipFile zip = ZipFile.Read(Cfg.PathSaveSetting + "\\Update\\" + _lastVerstionUpdate + "\\update.zip"))
                {
                    zip.Password = hashstring;

                    foreach (ZipEntry e in zip)
                    {
                        // Every entry except one named Data is extracted into the version folder,
                        // overwriting existing files.
                        if (e.FileName != "Data")
                        {

                            e.Extract(Cfg.PathSaveSetting + "\\Update\\" + _lastVerstionUpdate, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Resetting the caption makes the next click go through StartDownload, where
                // CheckDirectory checks the archive again.
                BtnLoadUpdate.Content = "Скачать обновления";
                new DialogMessage("Ошибка при распаковке обновлений.",
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        /// <summary>
        /// Writes the decompressed data next to the source, named by removing the last extension,
        /// so report.doc.gz becomes report.doc; File.Create overwrites any existing file.
        /// </summary>
        public static void Decompress(FileInfo fi)
        {
            // Get the stream of the source file.
            using (FileStream inFile = fi.OpenRead())
            {
                // Get original file extension, for example
                // "doc" from report.doc.gz.
                string curFile = fi.FullName;

                // Create the decompressed file.
                using (FileStream outFile = File.Create(curFile.Remove(curFile.Length - fi.Extension.Length)))
                {
                    using (GZipStream decompress = new GZipStream(inFile, CompressionMode.Decompress))
                    {
                        // Copy the decompression stream
                        // into the output file.
                        decompress.CopyTo(outFile);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the version folder already existed and holds an update.zip that
        /// passes CheckZip.
        /// </summary>
        private bool CheckDirectory()
        {
            if (!Directory.Exists(Cfg.PathSaveSetting + "\\Update"))
            {
                DirectoryInfo folder = new DirectoryInfo(Cfg.PathSaveSetting + "\\Update");
                folder.Create();
            }
            // A freshly created version folder cannot hold an archive yet, so false is returned
            // without checking.
            if (!Directory.Exists(Cfg.PathSaveSetting + "\\Update\\" + _lastVerstionUpdate))
            {
                DirectoryInfo folder1 = new DirectoryInfo(Cfg.PathSaveSetting + "\\Update\\" + _lastVerstionUpdate);
                folder1.Create();
                return false;
            }
            string zipPath = Cfg.PathSaveSetting + "\\Update\\" + _lastVerstionUpdate + "\\update.zip";
            try
            {
                return File.Exists(zipPath) && ZipFile.CheckZip(zipPath);
            }
            catch (ZipException)
            {
                // CheckZip throws on a broken or partly downloaded archive; it is downloaded again.
                return false;
            }
        }

        /// <summary>
        /// Re-enables the button and hides the progress bar whether or not the download succeeded;
        /// only on success does it switch the caption and unpack.
        /// </summary>
        void web_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            BtnLoadUpdate.IsEnabled = true;
            PgbLoadFile.Visibility = Visibility.Hidden;
            if (e.Error != null || e.Cancelled)
            {
                new DialogMessage("Ошибка при скачивании обновлений.\n Не удается получить данные с сервера.\nПроверьте настройки сетевого соединения, а так же убедитесь, что программа не блокируется вашим фаерволом",
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }
            BtnLoadUpdate.Content = "Обновить";
            UnZipUpdate();
        }

        void web_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Shows the reported percentage, for example 5 MB of 20 MB received gives 25.
            PgbLoadFile.Value = e.ProgressPercentage;
        }
    }
}
