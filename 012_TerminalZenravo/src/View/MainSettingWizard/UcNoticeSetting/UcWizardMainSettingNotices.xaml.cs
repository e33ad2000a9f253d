/*
 * Binds the notice grid to the settings' notice list and brings that list up to one entry per
 * notice type from a fixed set of ten. A list that starts with the None placeholder is emptied
 * first. A list whose size differs from the fixed set then gets every missing type appended, and
 * stored Transaction entries are set to notify by message.
 */
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using System.Collections.Generic;
using System.Windows.Controls;


namespace TerminalZenravo.View.MainSettingWizard.UcNoticeSetting
{
    /// <summary>
    /// Логика взаимодействия для UcWizardMainSettingNotices.xaml
    /// </summary>
    public partial class UcWizardMainSettingNotices
    {
        public UcWizardMainSettingNotices()
        {
            InitializeComponent();
        }

        public void Load(BelbeNor.CommonSettings.MainSettingsModel setting)
        {
            // The size of this set, ten, is what the stored list is compared with to decide
            // whether it needs filling.
            var allNotice = new List<EnumNotice>() { EnumNotice.Connect, EnumNotice.Disconnect, EnumNotice.OpenPos, EnumNotice.ClosePos, EnumNotice.ChangeOrder, EnumNotice.SignalFromScript, EnumNotice.Transaction, EnumNotice.PesonalLogs, EnumNotice.ImportantMessage, EnumNotice.TradeStatistics };

            DtgdNotice.ItemsSource = setting.NoticeSet.SettingNoticesModels;
            // A list starting with None is a placeholder and is cleared, so the full set is
            // rebuilt.
            if (setting.NoticeSet.SettingNoticesModels.Count > 0 && setting.NoticeSet.SettingNoticesModels[0].Name == EnumNotice.None)
                setting.NoticeSet.SettingNoticesModels.Clear();
            // Example: a stored list of eight entries gets its two missing types appended at the
            // end, in the order of allNotice. A list of exactly ten is left alone, whatever types
            // it holds.
            if (setting.NoticeSet.SettingNoticesModels.Count == 0 || allNotice.Count != setting.NoticeSet.SettingNoticesModels.Count)
            {
                foreach (EnumNotice no in allNotice)
                {
                    bool add = true;
                    SettingNoticesModel model = new SettingNoticesModel();
                    model.Name = no;
                    // One pass over the stored list checks whether the type is already there and
                    // also sets IsByMessage on any stored Transaction entry.
                    for (int i = 0; i < setting.NoticeSet.SettingNoticesModels.Count; i++)
                    {
                        if (setting.NoticeSet.SettingNoticesModels[i].Name == EnumNotice.Transaction)
                        {
                            setting.NoticeSet.SettingNoticesModels[i].IsByMessage = true;
                        }
                        if (setting.NoticeSet.SettingNoticesModels[i].Name == no)
                        {
                            add = false;
                        }
                        if (model.Name == EnumNotice.Transaction)
                        {
                            model.IsByMessage = true;
                        }
                    }

                    if (add)
                    {
                        setting.NoticeSet.SettingNoticesModels.Add(model);
                    }
                }
            }
        }
    }
}
