/*
 * Code-behind for a WPF user control that edits the open-order management settings held in
 * model.OpenManagmentOrders. LoadSetting must run first. It stores the model and copies the
 * settings into text boxes, check boxes and combo boxes. It also subscribes to the parent orders
 * view's OnSaveForTest event and hides the initial-slippage inputs for the copy-deals module.
 * SaveInitialSettings runs on that event or when called directly, and parses the controls back
 * into the same model object. The other handlers keep the form consistent: the order-type combo
 * enables or disables the stop-limit inputs, the kill, move and market check boxes clear one
 * another, and each option check box enables only its own inputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;
using Adapter.Config;
using DevExpress.Xpf.Editors;
using Ex.UI.Kit;
using BelbeNor;
using BelbeNor.Config;

namespace ModulSolution.View.UC.OrderViewContorl
{
    public partial class UcOpenOrdersView
    {
        /// <summary>
        /// Shared by the load and save paths. It stays null until LoadSetting runs, so calling
        /// SaveInitialSettings before that throws NullReferenceException.
        /// </summary>
        OrderOpenCloseTypeModel model;
        UcOrdersView _ucUcOrdersView;

        public UcOpenOrdersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model is assigned before LoadInitialSettings because that method reads it. After the
        /// subscription, every OnSaveForTest raised by the parent view writes this control's
        /// current values into mod.
        /// </summary>
        public void LoadSetting(OrderOpenCloseTypeModel mod, UcOrdersView ucOrdersView, string nameModul)
        {
            model = mod;
            LoadInitialSettings();
            ucOrdersView.OnSaveForTest += ucOrdersView_SaveForTest;
            _ucUcOrdersView = ucOrdersView;
            SetCollapseControl(nameModul);
        }

        private void SetCollapseControl(string nameModul)
        {
            // Only the copy-deals module name changes visibility here. For any other name the
            // three slippage controls keep whatever visibility they already have, and nothing in
            // this class makes them visible again.
            if (nameModul == ConfigTermins.ModulNameCopyDeals)
            {
                TxblSlippageInitialOpenorder.Visibility = Visibility.Collapsed;
                TxbxSlippageInitialOpenorder.Visibility = Visibility.Collapsed;
                CmbxSlippageInitialOpenorderType.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Forwards the parent's save request so this control's values land in the shared model
        /// object.
        /// </summary>
        private void ucOrdersView_SaveForTest()
        {
            SaveInitialSettings();
        }

        private void LoadInitialSettings()
        {
            TxbxSlippageInitialOpenorder.Text = model.OpenManagmentOrders.SlippageInitialorder.ToString();

            CmbxSlippageInitialOpenorderType.ItemsSource = CfgBelbeNor.OrderRemoveTypePriceList;
            CmbxSlippageInitialOpenorderType.SelectedItem = model.OpenManagmentOrders.TypeSlippageInitialorder;

            ChbxNotPerfomedOpenOrder.IsChecked = model.OpenManagmentOrders.IsNotPerfomedOrder;
            TxbxPeriodWaitOpenOrder.Text = model.OpenManagmentOrders.PeriodWaitOrder.ToString();
            ChbxKillOpenOrder.IsChecked = model.OpenManagmentOrders.IsKillOrder;
            ChbxMoveOpenOrder.IsChecked = model.OpenManagmentOrders.IsMoveOrder;
            ChbxMarketPerfomedOpenOrder.IsChecked = model.OpenManagmentOrders.IsMarketPerfomedOrder;
            // When none of the three fallback actions is stored, market is checked by default. The
            // form then opens with one action selected.
            if (model.OpenManagmentOrders.IsKillOrder == false && model.OpenManagmentOrders.IsMoveOrder == false && model.OpenManagmentOrders.IsMarketPerfomedOrder == false)
            {
                ChbxMarketPerfomedOpenOrder.IsChecked = true;
            }

            CmbxPriceMoveOpenOrderType.ItemsSource = CfgBelbeNor.TypePriceForMove;
            // Index 0 is selected first, and only then is the stored PriceMoveOrderType applied.
            CmbxPriceMoveOpenOrderType.SelectedIndex = 0;
            CmbxPriceMoveOpenOrderType.SelectedItem = model.OpenManagmentOrders.PriceMoveOrderType;
            TxbxSlippageSecondOpenorder.Text = model.OpenManagmentOrders.SlippageSecondorder.ToString();
            CmbxSlippageSecondOpenorderType.ItemsSource = CfgBelbeNor.OrderRemoveTypePriceList;
            CmbxSlippageSecondOpenorderType.SelectedItem = model.OpenManagmentOrders.TypeSlippageSecondorder;
            TxbxCountMoveOpenOrder.Text = model.OpenManagmentOrders.CountMoveOrder.ToString();
            TxbxPeriodMoveOpenOrder.Text = model.OpenManagmentOrders.PeriodMoveOrder.ToString();
            ChbxIsMarketOnLastMoveOpenOrder.IsChecked = model.OpenManagmentOrders.IsMarketOnLastMoveOrder;

            ChbxKillIfPriceOpenOrder.IsChecked = model.OpenManagmentOrders.IsKillIfPriceOrder;
            TxbxMinStepForKillOpenOrder.Text = model.OpenManagmentOrders.MinStepForKillOrder.ToString();
            CmbxMinStepForKillOpenOrderType.ItemsSource = CfgBelbeNor.OrderRemoveTypePriceList;
            CmbxMinStepForKillOpenOrderType.SelectedItem = model.OpenManagmentOrders.TypeMinStepForKillOrder;

            ChbxKillCandleOpenOrder.IsChecked = model.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder;
            TxbxCandleWaitBeforeKillOpenOrder.Text = model.OpenManagmentOrders.CandleWaitPerfomedForKillOrder.ToString();

            CmbxOpenOrderType.ItemsSource = BelbeNor.Config.CfgBelbeNor.TypeOrdersOpenClose;
            // Same pattern as the price-move combo: select the first order type, then apply the
            // stored OrderType.
            CmbxOpenOrderType.SelectedIndex = 0;
            CmbxOpenOrderType.SelectedItem = model.OpenManagmentOrders.OrderType;

            ChbxOrderCloseOpenCandleOpenOrder.IsChecked = model.OpenManagmentOrders.IsOrderCloseCandleOrder;

            // Called directly so the before/after candle inputs match the stored flag. Assigning
            // IsChecked to the value it already has raises no change event.
            SetEnableControlForOrderCloseOpenCandleOpenOrder(model.OpenManagmentOrders.IsOrderCloseCandleOrder);

            TxbxBeforeCloseCandleOpenOrder.Text = model.OpenManagmentOrders.BeforeCloseCandleOrder.ToString();
            TxbxAfterCloseCandleOpenOrder.Text = model.OpenManagmentOrders.AfterCloseCandleOrder.ToString();
            TxbxCryptoRemainLess.Text = model.OpenManagmentOrders.CryptoRemainLess.ToString();
            ChbxIsPostOnly.IsChecked = model.OpenManagmentOrders.IsPostOnly;
            ChbxIsPostpondedOrders.IsChecked = model.OpenManagmentOrders.IsPhysicalOrder;
            ChbxLimitOrderOpenOrder.IsChecked = model.OpenManagmentOrders.IsLimitOrderOrder;
            ChbxStopLimiOpenOrder.IsChecked = model.OpenManagmentOrders.IsStopLimiOrder;
        }


        /// <summary>
        /// Each conversion can throw. An empty or non-numeric text gives FormatException, and an
        /// integer out of range gives OverflowException. Fields assigned before the failing line
        /// keep their new values, and the later ones keep their old values.
        /// </summary>
        public void SaveInitialSettings()
        {
            model.OpenManagmentOrders.SlippageInitialorder = Convert.ToDouble(TxbxSlippageInitialOpenorder.Text);
            // Unboxing SelectedItem to the enum throws NullReferenceException if the combo has no
            // selection.
            model.OpenManagmentOrders.TypeSlippageInitialorder = (EnumTypeChange)CmbxSlippageInitialOpenorderType.SelectedItem;

            // IsChecked is a nullable bool. Convert.ToBoolean turns a null (indeterminate) state
            // into false, so only an explicit check saves true.
            model.OpenManagmentOrders.IsNotPerfomedOrder = Convert.ToBoolean(ChbxNotPerfomedOpenOrder.IsChecked);
            // Convert.ToInt32 rejects fractional text such as "1.5" with FormatException; it does
            // not round.
            model.OpenManagmentOrders.PeriodWaitOrder = Convert.ToInt32(TxbxPeriodWaitOpenOrder.Text);
            model.OpenManagmentOrders.IsKillOrder = Convert.ToBoolean(ChbxKillOpenOrder.IsChecked);
            model.OpenManagmentOrders.IsMoveOrder = Convert.ToBoolean(ChbxMoveOpenOrder.IsChecked);
            model.OpenManagmentOrders.IsMarketPerfomedOrder = Convert.ToBoolean(ChbxMarketPerfomedOpenOrder.IsChecked);

            model.OpenManagmentOrders.PriceMoveOrderType = (EnumTypePriceForMove)CmbxPriceMoveOpenOrderType.SelectedItem;
            model.OpenManagmentOrders.SlippageSecondorder = Convert.ToDouble(TxbxSlippageSecondOpenorder.Text);
            model.OpenManagmentOrders.TypeSlippageSecondorder = (EnumTypeChange)CmbxSlippageSecondOpenorderType.SelectedItem;
            model.OpenManagmentOrders.CountMoveOrder = Convert.ToInt32(TxbxCountMoveOpenOrder.Text);
            model.OpenManagmentOrders.PeriodMoveOrder = Convert.ToInt32(TxbxPeriodMoveOpenOrder.Text);
            model.OpenManagmentOrders.IsMarketOnLastMoveOrder = Convert.ToBoolean(ChbxIsMarketOnLastMoveOpenOrder.IsChecked);

            model.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder = Convert.ToBoolean(ChbxKillCandleOpenOrder.IsChecked);
            model.OpenManagmentOrders.CandleWaitPerfomedForKillOrder = Convert.ToInt32(TxbxCandleWaitBeforeKillOpenOrder.Text);

            model.OpenManagmentOrders.IsKillIfPriceOrder = Convert.ToBoolean(ChbxKillIfPriceOpenOrder.IsChecked);
            model.OpenManagmentOrders.MinStepForKillOrder = Convert.ToDouble(TxbxMinStepForKillOpenOrder.Text);
            model.OpenManagmentOrders.TypeMinStepForKillOrder = (EnumTypeChange)CmbxMinStepForKillOpenOrderType.SelectedItem;

            model.OpenManagmentOrders.OrderType = (EnumTypeOrder)CmbxOpenOrderType.SelectedItem;
            model.OpenManagmentOrders.IsOrderCloseCandleOrder = Convert.ToBoolean(ChbxOrderCloseOpenCandleOpenOrder.IsChecked);
            model.OpenManagmentOrders.BeforeCloseCandleOrder = Convert.ToInt32(TxbxBeforeCloseCandleOpenOrder.Text);
            model.OpenManagmentOrders.AfterCloseCandleOrder = Convert.ToInt32(TxbxAfterCloseCandleOpenOrder.Text);
      
            model.OpenManagmentOrders.CryptoRemainLess = Convert.ToDouble(TxbxCryptoRemainLess.Text);
            model.OpenManagmentOrders.IsPostOnly = Convert.ToBoolean(ChbxIsPostOnly.IsChecked);
            model.OpenManagmentOrders.IsPhysicalOrder = Convert.ToBoolean(ChbxIsPostpondedOrders.IsChecked);
            model.OpenManagmentOrders.IsLimitOrderOrder = Convert.ToBoolean(ChbxLimitOrderOpenOrder.IsChecked);
            model.OpenManagmentOrders.IsStopLimiOrder = Convert.ToBoolean(ChbxStopLimiOpenOrder.IsChecked);
        }

        private void CmbxOpenOrderType_SelectedChanged(object sender, RoutedEventArgs e)
        {
            // Any sender that is not an ExComboBox gives null here, and both branches are skipped.
            ExComboBox tmp = sender as ExComboBox;
            // SetControlFromTypeOrder(true) enables every input regardless of its check box. The
            // four calls after it disable again the ones whose option is off. Example: with
            // not-performed checked, move unchecked and kill-if-price unchecked, the wait period
            // and the three action boxes end enabled, while the move settings and min-step inputs
            // end disabled.
            if (tmp != null && (EnumTypeOrder)tmp.SelectedItem == EnumTypeOrder.Stoplimit)
            {
                SetControlFromTypeOrder(true);
                SetEnabledControlForIfOrdersNotPerfomedAtTime(ChbxNotPerfomedOpenOrder.IsChecked == true && ChbxMoveOpenOrder.IsChecked == true);
                // UseActionIfOrderNotPerfomedAtTime also recomputes the move-settings state from
                // the live check boxes, so the result matches the call just above.
                UseActionIfOrderNotPerfomedAtTime(ChbxNotPerfomedOpenOrder.IsChecked == true);
                SetControl(ChbxKillIfPriceOpenOrder.IsChecked == true);
                SetControlCandleKill(ChbxKillCandleOpenOrder.IsChecked == true);
            }
            // Market disables the whole stop-limit block. Order types other than Stoplimit and
            // Market match neither branch and leave the enabled states unchanged.
            if (tmp != null && (EnumTypeOrder)tmp.SelectedItem == EnumTypeOrder.Market)
            {
                SetControlFromTypeOrder(false);
            }
        }
        /// <summary>
        /// Switches, as one group, every input that only applies to stop-limit orders, including
        /// the post-only and postponed-order grids. The candle-close before/after inputs are not
        /// part of this group.
        /// </summary>
        private void SetControlFromTypeOrder(bool tmp)
        {
            TxbxCryptoRemainLess.IsEnabled = tmp;
            TxblCryptoRemainLess.IsEnabled = tmp;
            TxblSlippageInitialOpenorder.IsEnabled = tmp;
            TxbxSlippageInitialOpenorder.IsEnabled = tmp;
            CmbxSlippageInitialOpenorderType.IsEnabled = tmp;
            ChbxNotPerfomedOpenOrder.IsEnabled = tmp;
            TxbxPeriodWaitOpenOrder.IsEnabled = tmp;
            ChbxKillOpenOrder.IsEnabled = tmp;
            ChbxMoveOpenOrder.IsEnabled = tmp;
            ChbxMarketPerfomedOpenOrder.IsEnabled = tmp;
            TxblPriceCalculationOpenOrderType.IsEnabled = tmp;
            CmbxPriceMoveOpenOrderType.IsEnabled = tmp;
            TxblSlippageSecondOpenorder.IsEnabled = tmp;
            TxbxSlippageSecondOpenorder.IsEnabled = tmp;
            CmbxSlippageSecondOpenorderType.IsEnabled = tmp;
            TxblCountMoveOpenOrder.IsEnabled = tmp;
            TxbxCountMoveOpenOrder.IsEnabled = tmp;
            TxblPeriodMoveOpenOrder.IsEnabled = tmp;
            TxbxPeriodMoveOpenOrder.IsEnabled = tmp;
            ChbxIsMarketOnLastMoveOpenOrder.IsEnabled = tmp;
            ChbxKillIfPriceOpenOrder.IsEnabled = tmp;
            TxbxMinStepForKillOpenOrder.IsEnabled = tmp;
            CmbxMinStepForKillOpenOrderType.IsEnabled = tmp;
            ChbxKillCandleOpenOrder.IsEnabled = tmp;
            TxbxCandleWaitBeforeKillOpenOrder.IsEnabled = tmp;

            ChbxIsPostOnly.IsEnabled = tmp;
            TxblPostOnly.IsEnabled = tmp;
            GridPostpondedOrders.IsEnabled = tmp;
            GridPostpondedTypeOrders.IsEnabled = tmp;
        }

        private void ChbxOrderCloseOpenCandleOpenOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableControlForOrderCloseOpenCandleOpenOrder(true);
        }

        private void ChbxOrderCloseOpenCandleOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableControlForOrderCloseOpenCandleOpenOrder(false);
        }


        /// <summary>
        /// Labels and text boxes for the offsets before and after candle close. They follow the
        /// candle-close check box only.
        /// </summary>
        private void SetEnableControlForOrderCloseOpenCandleOpenOrder(bool tmp)
        {
            TxblBeforeCloseCandleOpenOrder1.IsEnabled = tmp;
            TxblBeforeCloseCandleOpenOrder2.IsEnabled = tmp;
            TxbxBeforeCloseCandleOpenOrder.IsEnabled = tmp;
            TxblAfterCloseCandleOpenOrder1.IsEnabled = tmp;
            TxblAfterCloseCandleOpenOrder2.IsEnabled = tmp;
            TxbxAfterCloseCandleOpenOrder.IsEnabled = tmp;
        }

        /// <summary>
        /// Market, kill and move are alternatives. Checking one clears the other two, so at most
        /// one of them stays checked.
        /// </summary>
        private void ChbxMarketPerfomedOpenOrder_Checked(object sender, RoutedEventArgs e)
        {
            ChbxKillOpenOrder.IsChecked = false;
            ChbxMoveOpenOrder.IsChecked = false;
        }

        /// <summary>
        /// Move settings apply only while move is the chosen action, so leaving market also
        /// disables them.
        /// </summary>
        private void ChbxMarketPerfomedOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnabledControlForIfOrdersNotPerfomedAtTime(false);
        }

        /// <summary>
        /// The enable call comes after the two unchecks. Those unchecks may run the market and kill
        /// Unchecked handlers, which disable the same move settings, so this order leaves them
        /// enabled.
        /// </summary>
        private void ChbxMoveOpenOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            ChbxKillOpenOrder.IsChecked = false;
            ChbxMarketPerfomedOpenOrder.IsChecked = false;
            SetEnabledControlForIfOrdersNotPerfomedAtTime(true);
        }

        private void ChbxMoveOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnabledControlForIfOrdersNotPerfomedAtTime(false);
        }

        /// <summary>
        /// Clearing move here also makes the move settings irrelevant. The move Unchecked handler
        /// and ChbxKillOpenOrder_OnUnchecked both disable them.
        /// </summary>
        private void ChbxKillOpenOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            ChbxMarketPerfomedOpenOrder.IsChecked = false;
            ChbxMoveOpenOrder.IsChecked = false;

        }

        private void ChbxKillOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnabledControlForIfOrdersNotPerfomedAtTime(false);
        }

        /// <summary>
        /// Inputs that configure how a pending order is moved: price type, second slippage, move
        /// count, move period and market on the last move. They should be enabled only while both
        /// not-performed and move are checked.
        /// </summary>
        private void SetEnabledControlForIfOrdersNotPerfomedAtTime(bool tmp)
        {
            TxblPriceCalculationOpenOrderType.IsEnabled = tmp;
            CmbxPriceMoveOpenOrderType.IsEnabled = tmp;
            TxblSlippageSecondOpenorder.IsEnabled = tmp;
            TxbxSlippageSecondOpenorder.IsEnabled = tmp;
            CmbxSlippageSecondOpenorderType.IsEnabled = tmp;
            TxblCountMoveOpenOrder.IsEnabled = tmp;
            TxbxCountMoveOpenOrder.IsEnabled = tmp;
            TxblPeriodMoveOpenOrder.IsEnabled = tmp;
            TxbxPeriodMoveOpenOrder.IsEnabled = tmp;
            ChbxIsMarketOnLastMoveOpenOrder.IsEnabled = tmp;

        }

        private void ChbxNotPerfomedOpenOrder_Checked(object sender, RoutedEventArgs e)
        {
            UseActionIfOrderNotPerfomedAtTime(true);
        }

        /// <summary>
        /// Turning off not-performed disables the wait period, the three action boxes and the move
        /// settings together.
        /// </summary>
        private void ChbxNotPerfomedOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            UseActionIfOrderNotPerfomedAtTime(false);
            SetEnabledControlForIfOrdersNotPerfomedAtTime(false);
        }

        /// <summary>
        /// The tmp argument switches only the wait period and the three action boxes. The
        /// move-settings state is derived from the live check boxes, not from tmp.
        /// </summary>
        private void UseActionIfOrderNotPerfomedAtTime(bool tmp)
        {
            TxbxPeriodWaitOpenOrder.IsEnabled = tmp;
            ChbxKillOpenOrder.IsEnabled = tmp;
            ChbxMoveOpenOrder.IsEnabled = tmp;
            ChbxMarketPerfomedOpenOrder.IsEnabled = tmp;

            // Example: not-performed checked and move unchecked gives false, so the move settings
            // stay disabled even when tmp is true.
            SetEnabledControlForIfOrdersNotPerfomedAtTime(ChbxNotPerfomedOpenOrder.IsChecked == true && ChbxMoveOpenOrder.IsChecked == true);
        }

        private void ChbxKillIfPriceOpenOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            SetControl(true);
        }

        private void ChbxKillIfPriceOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetControl(false);
        }

        /// <summary>
        /// Min-step text box and its type combo for the kill-if-price option.
        /// </summary>
        private void SetControl(bool tmp)
        {
            TxbxMinStepForKillOpenOrder.IsEnabled = tmp;
            CmbxMinStepForKillOpenOrderType.IsEnabled = tmp;
        }

        private void ChbxKillIiCandleOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetControlCandleKill(false);
        }

        private void ChbxKillIiCandleOpenOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            SetControlCandleKill(true);
        }

        /// <summary>
        /// Candle-wait count that applies only while the candle-kill check box is checked.
        /// </summary>
        private void SetControlCandleKill(bool tmp)
        {
            TxbxCandleWaitBeforeKillOpenOrder.IsEnabled = tmp;
        }

        private void TxbxMinStepForKillOpenOrder_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
