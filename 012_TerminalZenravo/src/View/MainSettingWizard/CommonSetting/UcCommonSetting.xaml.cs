/*
 * Edits the common settings page of the settings wizard. Load receives the shared settings,
 * language model, robot data and dock layout manager, and fills the theme and language combo
 * boxes. Save writes the chosen theme back into the settings object. A language change takes
 * effect at once: it switches the resources, stores the choice in an XML file and notifies the
 * configuration and the robots. Load must run before Save or a language change, since both use the
 * fields it sets.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DraroLia.Model;
using TerminalZenravo.Config;
using ModulSolution.Model;
using System.Runtime;
using ClassControlsAndStyle.ExTools;
using Ex.UI.Kit;
using BelbeNor.CommonSettings;
using UserControl = System.Windows.Controls.UserControl;
using DevExpress.Xpf.Docking;
using PRIVALIN.Resources;
using BelbeNor.Config;

namespace TerminalZenravo.View.MainSettingWizard.CommonSetting
{
    /// <summary>
    /// Логика взаимодействия для UcCommonSetting.xaml
    /// </summary>
    public partial class UcCommonSetting : UserControl
    {
        private DataRobots _dataRobots;
        private ExDockLayoutManager _dlm;
        private CurrentLanguageModel _currentLanguage;
        private MainSettingsModel _mainSettingsModel;

        public UcCommonSetting()
        {
            InitializeComponent();
        }

        public void Load(MainSettingsModel setting, CurrentLanguageModel languageModel, DataRobots dataRobots, ExDockLayoutManager dlm)
        {
            // The settings object is kept by reference, so Save changes the caller's instance.
            _mainSettingsModel = setting;
            LoadSetting();

            _dlm = dlm;
            CmbxTheme.ItemsSource = Enum.GetValues(typeof(ExThemeManager.Themes));
            CmbxTheme.SelectedItem = setting.ComSetting.Theme;
            _currentLanguage = languageModel;
            _dataRobots = dataRobots;
            CmbxLanguage.ItemsSource = new List<string>() { "RU-ru", "EN-en" };
            // _currentLanguage and _dataRobots are already assigned here, so the language handler
            // can use them if setting the index raises it; the stored Language must be a valid
            // list position.
            CmbxLanguage.SelectedIndex = languageModel.Language;
        }

        private void LoadSetting()
        {
        }

        public void Save()
        {
            // Load fills CmbxTheme with the themes and selects the saved one.
            _mainSettingsModel.ComSetting.Theme = (ExThemeManager.Themes)CmbxTheme.SelectedItem;
        }

        private void CmbxLanguage_SelectedChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox)
            {
                ExComboBox box = (ExComboBox)sender;
                #region язык
                // The list position is compared with the integer value of ViewsModel members; an
                // index matching neither leaves the language as it was but still saves and
                // notifies below.
                if (box.SelectedIndex == (int)ViewsModel.Russian)
                {
                    LanguageModel.SwitchLanguage(ViewsModel.Russian);
                    _currentLanguage.Language = (int)ViewsModel.Russian;
                }
                if (box.SelectedIndex == (int)ViewsModel.English)
                {
                    LanguageModel.SwitchLanguage(ViewsModel.English);
                    _currentLanguage.Language = (int)ViewsModel.English;
                }
                XmlHistory.SetXmlData(XmlHistory.FilenameLanguage, _currentLanguage);

                CfgBelbeNor.SetValueChangeLanguage();
                _dataRobots.ChangeLanguage();
                #endregion
            }
        }
        #region тема ни на что не влияет
        private void CmbxTheme_SelectedChanged(object sender, RoutedEventArgs e)
        {
            // Opened from a menu item the wizard has no layout manager.
            if (_dlm == null) return;
            foreach (BaseLayoutItem panel in DockLayoutManagerExtension.GetItems(_dlm))
            {
                _ = panel.Caption;
            }
        }

        #endregion
    }
}
