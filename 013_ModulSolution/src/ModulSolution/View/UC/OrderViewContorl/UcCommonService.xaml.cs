/*
 * Shows two general robot options from the model's CommonSetting as checkboxes. LoadSetting stores
 * the model, hides both option grids in test mode, fills the checkboxes, and subscribes to the
 * orders view's OnSaveForTest event. When that event fires, the checkbox states are written back.
 * Load and Save use _mod, so they need LoadSetting to have run first.
 */
using System;
using System.Windows.Controls;
using ScriptSolution.Model;

namespace ModulSolution.View.UC.OrderViewContorl
{
    public partial class UcCommonService : UserControl
    {
        private UcOrdersView _ucUcOrdersView;
        private OrderOpenCloseTypeModel _mod;
     
        public UcCommonService()
        {
            InitializeComponent();
        }

        public void LoadSetting(OrderOpenCloseTypeModel mod, UcOrdersView ucOrdersView, bool isTest)
        {
            _mod = mod;

            if (isTest)
            {
                // In test mode the grids are only collapsed, so their values are still loaded and
                // saved.
                GridSaveHandRobotTrades.Visibility = System.Windows.Visibility.Collapsed;
                GridClosePosUserStopRobot.Visibility = System.Windows.Visibility.Collapsed;
            }
            LoadInitialSettings();
            // The handler is added on every LoadSetting call and is never removed here.
            ucOrdersView.OnSaveForTest += ucOrdersView_SaveForTest;
            _ucUcOrdersView = ucOrdersView;
        }



        private void ucOrdersView_SaveForTest()
        {
            SaveInitialSettings();
        }



        #region Загрузка и сохранение надтроек
        public void LoadInitialSettings()
        {
            ChbxSaveHandRobotTrades.IsChecked = _mod.CommonSetting.IsAddTradesHandRobot;
            ChbxClosePosUserStopRobot.IsChecked = _mod.CommonSetting.IsClosePosAfterStopRobot;
        }

        public void SaveInitialSettings()
        {
            // Convert.ToBoolean turns an unset (null) checkbox into false.
            _mod.CommonSetting.IsAddTradesHandRobot = Convert.ToBoolean(ChbxSaveHandRobotTrades.IsChecked);
            _mod.CommonSetting.IsClosePosAfterStopRobot = Convert.ToBoolean(ChbxClosePosUserStopRobot.IsChecked);
        }
        #endregion
    }
}
