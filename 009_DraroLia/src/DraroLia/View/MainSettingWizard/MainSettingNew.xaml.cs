/*
 * Hosts a settings window that splits the main settings into collapsible sections, each a user
 * control loaded from the MainSettings object of the terminals adapter. Both constructors store
 * their inputs and then call Load, which hands the shared settings, plus extra context for the
 * base and trading sections, to each section. Window_Closing runs Save, which has the sections
 * save and then writes the main settings to the configured path through the robots data. Each
 * Expand handler toggles its section between zero height and automatic height and recolours its
 * header from the active theme.
 */
using PRIVALIN.Resources;

using Ex.UI.Kit;

using ModulSolution.Model;

using BelbeNor.CommonSettings;

using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using DraroLia.Model;

using TerminalZenravo.Config;
using TerminalZenravo.View.MainSettingWizard.UcNoticeSetting;
using TerminalZenravo.View.MainSettingWizard.UcTradingSetting;

namespace DraroLia.View.MainSettingWizard
{
    /// <summary>
    /// Interaction logic for MainSettingNew.xaml
    /// </summary>
    public partial class MainSettingNew : ExWindow
    {
        /// <summary>
        /// The same object as allTerminals.MainSettings, so every section loaded in Load receives
        /// this one shared instance.
        /// </summary>
        private MainSettingsModel _settings;
        private Adapter.AllTerminals _allTerminals;
        private ModulSolution.Model.DataRobots _dataRobots;
        private CurrentLanguageModel _languageModel;


        /// <summary>
        /// Only the first constructor assigns it; the menu-item constructor leaves it null, and
        /// Load passes that null on to UcBase.
        /// </summary>
        private ExDockLayoutManager _dlm;

        /// <summary>
        /// Fields must be set before Load, because Load reads all of them. With IsLiteVersion only
        /// the trading header is collapsed; UcTrading is still loaded and later saved.
        /// </summary>
        public MainSettingNew(Adapter.AllTerminals allTerminals,
                              ModulSolution.Model.DataRobots dataRobots,
                              CurrentLanguageModel languageModel,
                              ExDockLayoutManager dlm,
                              bool IsLiteVersion =false)
        {
            InitializeComponent();
            _allTerminals = allTerminals;
            _settings = allTerminals.MainSettings;
            _dataRobots = dataRobots;
            _languageModel = languageModel;
            _dlm = dlm;
            if (IsLiteVersion)
            {
                ExpandTrading.Visibility = Visibility.Collapsed;
            }
            Load();
        }

        /// <summary>
        /// Load runs before the menu-item check, so the collapse below is applied after the
        /// sections have been loaded.
        /// </summary>
        public MainSettingNew(Adapter.AllTerminals allTerminals,
                              ModulSolution.Model.DataRobots data,
                              CurrentLanguageModel languageModel,
                              string menuItem)
        {
            InitializeComponent();
            _allTerminals = allTerminals;
            _settings = allTerminals.MainSettings;
            _dataRobots = data;
            _languageModel = languageModel;
            Load();

            // Compares against the localized chart label, so a match depends on the current
            // language. On a match the base section opens collapsed with the default header
            // colour, the state from which ExpandBase_Click expands it.
            if (menuItem == LanguageModel.GetString(LanguageMainSettingKeys.ChartKey))
            {
                ExpandBase.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                UcBase.Height = 0;
            }
        }

        /// <summary>
        /// UcNotice, UcTelegramm, UcMail and UcMusic get only the settings. UcBase also gets the
        /// language model, robots data and layout manager, and UcTrading gets the terminals
        /// adapter.
        /// </summary>
        void Load()
        {
            UcBase.Load(_settings, _languageModel, _dataRobots, _dlm);

            UcNotice.Load(_settings);

            UcTelegramm.Load(_settings);

            UcMail.Load(_settings);

            UcMusic.Load(_settings);

            UcTrading.Load(_settings, _allTerminals);
        }

        /// <summary>
        /// Close() from either button raises this event, so Cancel also saves. Accept ends up
        /// calling Save twice, once directly and once here.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// The section saves run first and the file write last, so the file is written only after
        /// every listed section has saved.
        /// </summary>
        private void Save()
        {
            UcBase.Save();

            UcTelegramm.Save();

            UcMail.Save();

            UcMusic.Save();

            UcTrading.Save();

            _dataRobots.SaveMainSetting(Cfg.PathSaveSetting);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Save runs before Close, and Close then triggers Window_Closing, which saves again.
        /// </summary>
        private void BtnAccept_Click(object sender, RoutedEventArgs e)
        {
            Save();
            this.Close();
        }

        /// <summary>
        /// A height of 0 marks the section as collapsed; any other value, including NaN, counts as
        /// expanded. Setting NaN restores WPF automatic sizing, so the section takes its content
        /// height. The colour string comes from the active theme's dictionary and is parsed by
        /// ColorConverter, which throws if the entry is not a colour.
        /// </summary>
        private void ExpandBase_Click(object sender, RoutedEventArgs e)
        {
            if (UcBase.Height == 0)
            {
                ExpandBase.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                UcBase.Height = double.NaN;
            }
            else
            {
                ExpandBase.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                UcBase.Height = 0;
            }
        }

        /// <summary>
        /// StplNotice wraps the notice, Telegram, e-mail and sound sections, so collapsing it hides
        /// all four whatever their own state.
        /// </summary>
        private void ExpandNotice_Click(object sender, RoutedEventArgs e)
        {
            if (StplNotice.Height == 0)
            {
                ExpandNotice.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                StplNotice.Height = double.NaN;
            }
            else
            {
                ExpandNotice.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                StplNotice.Height = 0;
            }
        }

        /// <summary>
        /// Same height toggle as ExpandBase_Click, applied to the Telegram section alone.
        /// </summary>
        private void ExpandTelegramm_Click(object sender, RoutedEventArgs e)
        {
            if (UcTelegramm.Height == 0)
            {
                ExpandTelegramm.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                UcTelegramm.Height = double.NaN;
            }
            else
            {
                ExpandTelegramm.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                UcTelegramm.Height = 0;
            }
        }

        /// <summary>
        /// Same toggle, applied to the mail section; its height is independent of the other
        /// sections.
        /// </summary>
        private void ExpandMail_Click(object sender, RoutedEventArgs e)
        {
            if (UcMail.Height == 0)
            {
                ExpandMail.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                UcMail.Height = double.NaN;
            }
            else
            {
                ExpandMail.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                UcMail.Height = 0;
            }
        }

        /// <summary>
        /// Same toggle, applied to the sound section.
        /// </summary>
        private void ExpandMusic_Click(object sender, RoutedEventArgs e)
        {
            if (UcMusic.Height == 0)
            {
                ExpandMusic.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                UcMusic.Height = double.NaN;
            }
            else
            {
                ExpandMusic.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                UcMusic.Height = 0;
            }
        }

        /// <summary>
        /// In lite mode this header is collapsed and cannot be clicked, so the trading section
        /// keeps whatever height the XAML gives it.
        /// </summary>
        private void ExpandTrading_Click(object sender, RoutedEventArgs e)
        {
            if (UcTrading.Height == 0)
            {
                ExpandTrading.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));
                UcTrading.Height = double.NaN;
            }
            else
            {
                ExpandTrading.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));
                UcTrading.Height = 0;
            }
        }
    }
}
