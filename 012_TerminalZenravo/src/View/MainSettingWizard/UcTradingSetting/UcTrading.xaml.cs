/*
 * Settings page for common trading options and the list of commission rules. Load keeps the
 * settings model and the terminal adapter and copies values into the controls, and Save writes the
 * text and check box values back. The commission grid is bound straight to the model's rule list,
 * so adding, editing and deleting rules change the model at once, independent of Save. New and
 * edited rules go through the AddNewComission dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Trading;
using ConfigTermins = Adapter.Config.ConfigTermins;

namespace TerminalZenravo.View.MainSettingWizard.UcTradingSetting
{
    /// <summary>
    /// Логика взаимодействия для UcTrading.xaml
    /// </summary>
    public partial class UcTrading
    {
        private MainSettingsModel _mainSettingsModel;
        /// <summary>
        /// Passed on to AddNewComission, which reads class codes and symbols from it.
        /// </summary>
        private Adapter.AllTerminals _allTerminals;
        public UcTrading()
        {
            InitializeComponent();
        }
        
        public void Load(MainSettingsModel setting, Adapter.AllTerminals allTerminals)
        {
            _mainSettingsModel = setting;
            _allTerminals = allTerminals;
            LoadSetting();
        }

        private void LoadSetting()
        {
            TxbxPreTradeRange.Text = _mainSettingsModel.CommonTradingSet.PreTradeRange.ToString();
            TxbxPeriodSave.Text = _mainSettingsModel.CommonTradingSet.IntervalSave.ToString();
            TxbxFrequencyCheckStratetgy.Text = _mainSettingsModel.CommonTradingSet.FrequencyCheckStratetgy.ToString();
            ChbxIsVisibleCompressTimeFrame.IsChecked = _mainSettingsModel.CommonTradingSet.IsVisibleCompressTimeFrame;
            ChbxIsVisibleIndicatorsTimeFrame.IsChecked = _mainSettingsModel.CommonTradingSet.IsVisibleIndicatorsTimeFrame;
            
            // The grid is given the model's own list, so the buttons below edit that list
            // directly.
            DtgdComission.ItemsSource = _mainSettingsModel.CommonTradingSet.ComissionCommon.ComisModelList;
            ChbxUseComisForProfitLoss.IsChecked = _mainSettingsModel.CommonTradingSet.ComissionCommon.UseComisForProfitLoss;
        }

        public void Save()
        {
            // Each text goes through ConvertToDoubleMy, and Convert.ToInt32 then rounds the
            // double, sending halves to the even neighbour: 2.5 gives 2 and 3.5 gives 4. A value
            // outside the int range throws.
            _mainSettingsModel.CommonTradingSet.PreTradeRange =
                Convert.ToInt32(ConfigTermins.ConvertToDoubleMy(TxbxPreTradeRange.Text));
            _mainSettingsModel.CommonTradingSet.IntervalSave =
                Convert.ToInt32(ConfigTermins.ConvertToDoubleMy(TxbxPeriodSave.Text));
            _mainSettingsModel.CommonTradingSet.FrequencyCheckStratetgy =
                Convert.ToInt32(ConfigTermins.ConvertToDoubleMy(TxbxFrequencyCheckStratetgy.Text));
            // A null check state is stored as false.
            _mainSettingsModel.CommonTradingSet.IsVisibleCompressTimeFrame = Convert.ToBoolean(ChbxIsVisibleCompressTimeFrame.IsChecked);
            _mainSettingsModel.CommonTradingSet.IsVisibleIndicatorsTimeFrame = Convert.ToBoolean(ChbxIsVisibleIndicatorsTimeFrame.IsChecked);
            _mainSettingsModel.CommonTradingSet.ComissionCommon.UseComisForProfitLoss = Convert.ToBoolean(ChbxUseComisForProfitLoss.IsChecked);
        }

        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
                if (new DialogOkCancel("Вы действительно хотите УДАЛИТЬ выделенные строки?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result == MessageBoxResult.OK)
                {
                    // The selected rows are copied first, because removing rows from the bound
                    // list while enumerating SelectedItems can change that collection in the
                    // middle of the loop.
                    var comissionCopyTradingList =new List<ComissionSettingModel>();
                    foreach (var item in DtgdComission.SelectedItems)
                    {
                        comissionCopyTradingList.Add(item as ComissionSettingModel);
                    }
                    foreach (var item in comissionCopyTradingList)
                    {
                        _mainSettingsModel.CommonTradingSet.ComissionCommon.ComisModelList.Remove(item);
                    }

                }
        }

        private void BtnAddRow_Click(object sender, RoutedEventArgs e)
        {
            var comisModel = new ComissionSettingModel();
            AddNewComission newCom = new AddNewComission(_allTerminals, comisModel);
            newCom.ShowDialog();
            // The new model is added only when the dialog saved it. A cancelled dialog leaves the
            // list untouched.
            if (newCom.DialogResult ?? false)
            {
                _mainSettingsModel.CommonTradingSet.ComissionCommon.ComisModelList.Add(comisModel);
            }
        }

        private void DtgdComission_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click editing needs exactly one selected row.
            if (DtgdComission.SelectedIndex >= 0 && DtgdComission.SelectedItems.Count == 1)
            {
                if (sender is DataGrid datagrid)
                {
                    if (datagrid.SelectedItem is ComissionSettingModel comisModel)
                    {
                        // The dialog writes into the selected model itself, so nothing needs
                        // adding afterwards. Cancelling leaves the model unchanged.
                        AddNewComission newCom = new AddNewComission(_allTerminals, comisModel);
                        newCom.ShowDialog();
                    }
                }
            }
        }
    }
}
