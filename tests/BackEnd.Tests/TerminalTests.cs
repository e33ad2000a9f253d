/*
 * Tests for the terminal back end: settings saved and read back through XmlHistory, main menu
 * wiring checked as text in MainView.xaml, its code-behind and both language dictionaries, zipping
 * of the settings folder by ArchiveSetting, and the licence check run against a local server. The
 * tests share static state: Cfg.PathSaveSetting, Constants.Url, the RegInfoModel fields and the
 * thread culture. Each test sets what it needs first, and the culture and Url are put back in
 * finally blocks.
 */
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Archive;
using BelbeNor;
using cynolor.Controls.sourse;
using DraroLia.Logik;
using LicenseServer;
using TerminalZenravo.Model;
using DraroLia.Model;
using Ionic.Zip;
using TerminalZenravo.Config;
using Xunit;

namespace BackEnd.Tests
{
    public class TerminalTests
    {
        /// <summary>
        /// Makes an empty folder under the temp path with a GUID name in "N" format (32 hex digits,
        /// no dashes), so no run sees another run's files. The tests never delete these folders.
        /// </summary>
        private static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "tz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        [Fact]
        public void XmlHistory_SavesAndLoadsLanguageAndTabs_MissingFileGivesDefault()
        {
            // The settings path points at a fresh empty folder, so the first reads find no files
            // and must return the defaults: language 0 and an empty window list.
            Cfg.PathSaveSetting = NewFolder();

            Assert.Equal(0, ((CurrentLanguageModel)XmlHistory.GetXmlData(XmlHistory.FilenameLanguage)).Language);
            Assert.Empty((List<string>)XmlHistory.GetXmlData(XmlHistory.FilenameWindow));

            // Both values are written and then read back in the same process, so the check covers
            // a save followed by a load.
            XmlHistory.SetXmlData(XmlHistory.FilenameLanguage, new CurrentLanguageModel { Language = 1 });
            XmlHistory.SetXmlData(XmlHistory.FilenameWindow, new List<string> { "TableQuotes", "TableDeals" });

            Assert.Equal(1, ((CurrentLanguageModel)XmlHistory.GetXmlData(XmlHistory.FilenameLanguage)).Language);
            Assert.Equal(new[] { "TableQuotes", "TableDeals" }, (List<string>)XmlHistory.GetXmlData(XmlHistory.FilenameWindow));
        }

        [Fact]
        public void MainViewMenu_EveryClickHasItsHandler_AndEveryCommandIsReached()
        {
            // WPF can't run here: the menu is checked by reading MainView.xaml against its code-behind.
            static string Here([CallerFilePath] string path = "") => path;
            // CallerFilePath gives the source path of this test file at compile time, so the XAML
            // is found in the source tree rather than next to the built test assembly.
            var view = Path.Combine(Path.GetDirectoryName(Here()), "..", "..", "012_TerminalZenravo", "src", "DraroLia", "View", "MainView.xaml");
            // The capture holds each handler name from a Click="..." attribute. \w+ matches only
            // plain identifiers.
            var clicks = Regex.Matches(File.ReadAllText(view), "Click=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            var code = File.ReadAllText(view + ".cs");

            // Each handler must be declared in the code-behind with exactly this signature text.
            Assert.All(clicks, h => Assert.Matches($@"void {h}\(object sender, RoutedEventArgs e\)", code));
            // Both sides are sets, so repeated handlers count once. The assert only requires that
            // every listed name appears among the clicks.
            Assert.Superset(new HashSet<string> { "MenuMainSettingClick_OnClick", "MnitNotice_OnClick", "MenuItem_About",
                "MenuItem_CheckUpdate", "MenuItem_SaveSettings_Click", "MenuItem_LogFolder_Click", "MenuItemsOpenFolderSetting_Click", "OpenDOM",
                "MenuItemHelpOnline_OnClick", "MenuItemHelpVideo_OnClick", "MenuItemLicenseNew_OnClick", "MenuItemWinAutoReg_OnClick", "MenuExitClick" },
                new HashSet<string>(clicks));
            // One item per title PublishNewDocument opens: terminals, six tables and the risk manager.
            Assert.Equal(8, clicks.Count(h => h == "OpenModuleView"));
            // Every item shows a header; a dictionary header's key is held by both languages.
            var items = Regex.Matches(File.ReadAllText(view), "<kit:ExMainMenuItem [^>]*>").Cast<Match>().Select(m => m.Value).ToList();
            Assert.All(items, i => Assert.Contains("Header=", i));
            foreach (var lang in new[] { "ru-RU", "en-US" })
            {
                var dictionary = File.ReadAllText(Path.Combine(Path.GetDirectoryName(view), "..", "..", "..", "..", "002_Localization", "Lang", $"Lang.{lang}.xaml"));
                // Items whose header has no DynamicResource give an empty key, and those are
                // dropped before the dictionary lookup.
                Assert.All(items.Select(i => Regex.Match(i, "DynamicResource (\\w+)").Groups[1].Value).Where(k => k != ""),
                    k => Assert.Contains($"x:Key=\"{k}\"", dictionary));
            }
        }

        [Fact]
        public void ArchiveSetting_ZipsTheSettingsFolder_UnderAnyDateFormat()
        {
            // The thread culture is saved here because changing it affects later code on the same
            // thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US"); // short date 12/13/2026
            try
            {
                var root = NewFolder();
                Directory.CreateDirectory(Path.Combine(root, "Robots"));
                File.WriteAllText(Path.Combine(root, "Robots", "robot.xml"), "<robot/>");
                // The code joins its folders with '\' (Windows), so the history folder is named the same way.
                Directory.CreateDirectory(root + @"\StorageHistory");

                var result = new ArchiveSetting(root).Archive();

                Assert.True(result.Success, result.MessageException);
                // In a custom date format the dots are literal, so the expected name does not
                // depend on culture. The hour has no zero padding: 13 Dec 2026 at 9 UTC gives
                // "13.12.2026 9-00.zip".
                var zipName = root + $@"\ArchiveSetting\{DateTime.UtcNow:dd.MM.yyyy} {DateTime.UtcNow.TimeOfDay.Hours}-00.zip";
                using var zip = ZipFile.Read(zipName);
                // Zip entry names use forward slashes, whatever separator the folders were joined
                // with.
                Assert.Contains(zip.Entries, e => e.FileName.EndsWith("Robots/robot.xml"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ArchiveSetting_WithoutStorageHistory_StillZips()
        {
            var root = NewFolder();
            Directory.CreateDirectory(Path.Combine(root, "Robots"));

            var result = new ArchiveSetting(root).Archive();

            Assert.True(result.Success, result.MessageException);
        }
    
        [Fact]
        public void CheckTypeLicenceAndCount_ServerRefuses_NoLoginAndNoLicence()
        {
            using var server = new LicenseServerStandIn();
            // The real Url is saved and restored in finally, because Constants.Url is static and
            // other code reads it.
            var url = Constants.Url;
            Constants.Url = server.Url;
            try
            {
                // A logged-in Standard plan with a future expiry is set first, so the cleared
                // fields afterwards can only come from the server's answer.
                RegInfoModel.Login = "user@example.com";
                RegInfoModel.PassWord = "secret";
                RegInfoModel.IsAuth = true;
                RegInfoModel.Plan = EnumPlans.Standard;
                RegInfoModel.DateExpire = DateTime.Now.AddDays(30);
                var check = new CheckTypeLicenceAndCount(null, null, null);

                check.Authorization();
                Assert.False(RegInfoModel.IsAuth);

                // Even a session that counts as logged in gets no licence from the server.
                RegInfoModel.IsAuth = true;
                check.CheckLicence(false);
                Assert.Equal(EnumPlans.NoLicence, RegInfoModel.Plan);
                Assert.Null(RegInfoModel.DateExpire);
            }
            finally
            {
                Constants.Url = url;
            }
        }
    }
}
