/*
 * Code-behind for a WPF control that edits the close-order settings held in the
 * CloseManagmentOrders part of an OrderOpenCloseTypeModel. LoadSetting stores the model and the
 * stop-order model, fills every control through LoadInitialSettings, and subscribes to the parent
 * UcOrdersView's OnSaveForTest event so that SaveInitialSettings copies the control values back
 * into the same model. The remaining handlers only switch IsEnabled on groups of controls or clear
 * competing checkboxes. The order-type combobox gates the extended controls. The not-performed
 * checkbox gates the wait period and the move/market choices, and the move checkbox gates the
 * move-parameter group. LoadSetting must run before any save, and before the postponed-orders
 * handler, because both read fields it assigns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.Config;

namespace ModulSolution.View.UC.OrderViewContorl
{
    /// <summary>
    /// Логика взаимодействия для UcCloseOrdersView.xaml
    /// </summary>
    public partial class UcCloseOrdersView
    {
        /// <summary>
        /// Settings object whose CloseManagmentOrders values are shown and edited here; it stays
        /// null until LoadSetting assigns it.
        /// </summary>
        private OrderOpenCloseTypeModel model;
        /// <summary>
        /// Parent orders view whose OnSaveForTest event triggers saving into the model.
        /// </summary>
        private UcOrdersView _ucUcOrdersView;
        /// <summary>
        /// Read only by the postponed-orders handler: when its IsRealStopTmp is true, that checkbox
        /// cannot stay checked.
        /// </summary>
        private StopOrdersForRobotModel _realSendStopOrderFromForm;

        public UcCloseOrdersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model must be assigned before LoadInitialSettings reads it. Each call adds another
        /// OnSaveForTest subscription, so two calls on one parent make every save event run
        /// SaveInitialSettings twice.
        /// </summary>
        public void LoadSetting(OrderOpenCloseTypeModel mod, UcOrdersView ucOrdersView, StopOrdersForRobotModel realSendStopOrderFromForm)
        {
            model = mod;
            _realSendStopOrderFromForm = realSendStopOrderFromForm;
            LoadInitialSettings();
            ucOrdersView.OnSaveForTest += ucOrdersView_SaveForTest;
            _ucUcOrdersView = ucOrdersView;
        }

        /// <summary>
        /// Raised by the parent view; writes the current control values back into the shared model.
        /// </summary>
        private void ucOrdersView_SaveForTest()
        {
            SaveInitialSettings();
        }

        /// <summary>
        /// Copies each model value into its control. Every combobox gets its ItemsSource before its
        /// SelectedItem, so the model's enum value can match an item in the list.
        /// </summary>
        public void LoadInitialSettings()
        {
            TxbxSlippageInitialCloseorder.Text = model.CloseManagmentOrders.SlippageInitialorder.ToString();
            CmbxSlippageInitialCloseorderType.ItemsSource = CfgBelbeNor.OrderRemoveTypePriceList; 
            CmbxSlippageInitialCloseorderType.SelectedItem = model.CloseManagmentOrders.TypeSlippageInitialorder;
            ChbxNotPerfomedCloseOrder.IsChecked = model.CloseManagmentOrders.IsNotPerfomedOrder;
            TxbxPeriodWaitCloseOrder.Text = model.CloseManagmentOrders.PeriodWaitOrder.ToString();
            ChbxMoveCloseOrder.IsChecked = model.CloseManagmentOrders.IsMoveOrder;
            ChbxMarketPerfomedCloseOrder.IsChecked = model.CloseManagmentOrders.IsMarketPerfomedOrder;
            // When the model enables none of kill, move or market, market is checked as the
            // default action. For example, all three flags false leaves
            // ChbxMarketPerfomedCloseOrder checked.
            if ((!model.CloseManagmentOrders.IsKillOrder) && (!model.CloseManagmentOrders.IsMoveOrder) && (!model.CloseManagmentOrders.IsMarketPerfomedOrder)) ChbxMarketPerfomedCloseOrder.IsChecked = true;
            CmbxPriceMoveCloseOrderType.ItemsSource = CfgBelbeNor.TypePriceForMove;
            // Index 0 selects the first list item before the model's value is applied on the next
            // line.
            CmbxPriceMoveCloseOrderType.SelectedIndex = 0;
            CmbxPriceMoveCloseOrderType.SelectedItem = model.CloseManagmentOrders.PriceMoveOrderType;
            TxbxSlippageSecondCloseorder.Text = model.CloseManagmentOrders.SlippageSecondorder.ToString();
            CmbxSlippageSecondCloseorderType.ItemsSource = CfgBelbeNor.OrderRemoveTypePriceList;
            CmbxSlippageSecondCloseorderType.SelectedItem = model.CloseManagmentOrders.TypeSlippageSecondorder;
            TxbxCountMoveCloseOrder.Text = model.CloseManagmentOrders.CountMoveOrder.ToString();
            TxbxPeriodMoveCloseOrder.Text = model.CloseManagmentOrders.PeriodMoveOrder.ToString();
            ChbxIsMarketOnLastMoveCloseOrder.IsChecked = model.CloseManagmentOrders.IsMarketOnLastMoveOrder;
            CmbxCloseOrderType.ItemsSource = CfgBelbeNor.TypeOrdersOpenClose;
            CmbxCloseOrderType.SelectedIndex = 0;
            CmbxCloseOrderType.SelectedItem = model.CloseManagmentOrders.OrderType;
            ChbxOrderCloseCloseCandleCloseOrder.IsChecked = model.CloseManagmentOrders.IsOrderCloseCandleOrder;
            // Enables the before/after candle fields straight from the model flag, so they match
            // the checkbox state right after loading.
            SetEnableControlForOrderCloseCloseCandleCloseOrder(model.CloseManagmentOrders.IsOrderCloseCandleOrder);
            TxbxBeforeCloseCandleCloseOrder.Text = model.CloseManagmentOrders.BeforeCloseCandleOrder.ToString();
            TxbxAfterCloseCandleCloseOrder.Text = model.CloseManagmentOrders.AfterCloseCandleOrder.ToString();
            TxbxCryptoRemainLess.Text = model.CloseManagmentOrders.CryptoRemainLess.ToString();
            ChbxIsPostOnly.IsChecked = model.CloseManagmentOrders.IsPostOnly;
			ChbxIsPostpondedOrders.IsChecked = model.CloseManagmentOrders.IsPhysicalOrder;
			ChbxLimitOrderOpenOrder.IsChecked = model.CloseManagmentOrders.IsLimitOrderOrder;
			ChbxStopLimiOpenOrder.IsChecked = model.CloseManagmentOrders.IsStopLimiOrder;
        }

        /// <summary>
        /// Reverse of LoadInitialSettings. Numeric text is parsed with Convert under the current
        /// culture, so empty or non-numeric text throws FormatException, and so does a fraction
        /// such as "12.5" in an integer field. A null (indeterminate) checkbox state converts to
        /// false.
        /// </summary>
        public void SaveInitialSettings()
        {
            model.CloseManagmentOrders.SlippageInitialorder = Convert.ToDouble(TxbxSlippageInitialCloseorder.Text);
            // Unboxing cast: it throws if the combobox has no selected item or holds a value of
            // another enum type.
            model.CloseManagmentOrders.TypeSlippageInitialorder = (EnumTypeChange) CmbxSlippageInitialCloseorderType.SelectedItem;
            model.CloseManagmentOrders.IsNotPerfomedOrder = Convert.ToBoolean(ChbxNotPerfomedCloseOrder.IsChecked);
            model.CloseManagmentOrders.PeriodWaitOrder = Convert.ToInt32(TxbxPeriodWaitCloseOrder.Text);
            model.CloseManagmentOrders.IsMoveOrder = Convert.ToBoolean(ChbxMoveCloseOrder.IsChecked);
            model.CloseManagmentOrders.IsMarketPerfomedOrder = Convert.ToBoolean(ChbxMarketPerfomedCloseOrder.IsChecked);
            model.CloseManagmentOrders.PriceMoveOrderType = (EnumTypePriceForMove)CmbxPriceMoveCloseOrderType.SelectedItem;
            model.CloseManagmentOrders.SlippageSecondorder = Convert.ToDouble(TxbxSlippageSecondCloseorder.Text);
            model.CloseManagmentOrders.TypeSlippageSecondorder = (EnumTypeChange)CmbxSlippageSecondCloseorderType.SelectedItem;
            model.CloseManagmentOrders.CountMoveOrder = Convert.ToInt32(TxbxCountMoveCloseOrder.Text);
            model.CloseManagmentOrders.PeriodMoveOrder = Convert.ToInt32(TxbxPeriodMoveCloseOrder.Text);
            model.CloseManagmentOrders.IsMarketOnLastMoveOrder = Convert.ToBoolean(ChbxIsMarketOnLastMoveCloseOrder.IsChecked);
            model.CloseManagmentOrders.OrderType = (EnumTypeOrder)CmbxCloseOrderType.SelectedItem;
            model.CloseManagmentOrders.IsOrderCloseCandleOrder = Convert.ToBoolean(ChbxOrderCloseCloseCandleCloseOrder.IsChecked); ;
            model.CloseManagmentOrders.BeforeCloseCandleOrder = Convert.ToInt32(TxbxBeforeCloseCandleCloseOrder.Text);
            model.CloseManagmentOrders.AfterCloseCandleOrder = Convert.ToInt32(TxbxAfterCloseCandleCloseOrder.Text);
            model.CloseManagmentOrders.CryptoRemainLess = Convert.ToDouble(TxbxCryptoRemainLess.Text);
            model.CloseManagmentOrders.IsPostOnly = Convert.ToBoolean(ChbxIsPostOnly.IsChecked);
			model.CloseManagmentOrders.IsPhysicalOrder = Convert.ToBoolean(ChbxIsPostpondedOrders.IsChecked);
            model.CloseManagmentOrders.IsLimitOrderOrder = Convert.ToBoolean(ChbxLimitOrderOpenOrder.IsChecked); ;
            model.CloseManagmentOrders.IsStopLimiOrder = Convert.ToBoolean(ChbxStopLimiOpenOrder.IsChecked); ;
        }

        /// <summary>
        /// ExtOrder first enables the whole extended set, then narrows it again. The
        /// wait/move/market controls follow the not-performed checkbox, and the move-parameter
        /// group needs both not-performed and move checked. For example, not-performed checked and
        /// move unchecked leaves the wait period enabled but the move group disabled. Reversing the
        /// order would leave everything enabled. IntelOrder disables the whole set, and any other
        /// type changes nothing.
        /// </summary>
        private void CmbxCloseOrderType_SelectedChanged(object sender, RoutedEventArgs e)
{
	var cmbx = sender as ExComboBox;
	if (cmbx != null )
		if ((EnumTypeOrder)cmbx.SelectedItem == EnumTypeOrder.ExtOrder)
		{
			SetControlFromTypeOrderClose(true);
			SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(ChbxNotPerfomedCloseOrder.IsChecked.GetValueOrDefault() && ChbxMoveCloseOrder.IsChecked.GetValueOrDefault());
			UseActionIfOrderNotPerfomedAtTimeClose(ChbxNotPerfomedCloseOrder.IsChecked.GetValueOrDefault());
		}
	if (cmbx != null )
		if ((EnumTypeOrder)cmbx.SelectedItem == EnumTypeOrder.IntelOrder)
		{
			SetControlFromTypeOrderClose(false);
		}
}
		/// <summary>
		///  Обработчик соответствует логике:
		///     Для ExtOrder будет доступно дополнительно т.е. только для внешнего ордера
		///     - криптоинтеллекта
		///     - только мейкер
		/// </summary>
		private void SetControlFromTypeOrderClose(bool tmp)
        {
	        
            TxbxCryptoRemainLess.IsEnabled = tmp;
            TxblCryptoRemainLess.IsEnabled = tmp;
            ChbxIsPostOnly.IsEnabled = tmp;

            TxblSlippageInitialCloseorder.IsEnabled = tmp;
            TxbxSlippageInitialCloseorder.IsEnabled = tmp;
            CmbxSlippageInitialCloseorderType.IsEnabled = tmp;
            ChbxNotPerfomedCloseOrder.IsEnabled = tmp;
            TxbxPeriodWaitCloseOrder.IsEnabled = tmp;
            ChbxMoveCloseOrder.IsEnabled = tmp;
            ChbxMarketPerfomedCloseOrder.IsEnabled = tmp;
            TxblPriceCalculationCloseOrderType.IsEnabled = tmp;
            CmbxPriceMoveCloseOrderType.IsEnabled = tmp;
            TxblSlippageSecondCloseorder.IsEnabled = tmp;
            TxbxSlippageSecondCloseorder.IsEnabled = tmp;
            CmbxSlippageSecondCloseorderType.IsEnabled = tmp;
            TxblCountMoveCloseOrder.IsEnabled = tmp;
            TxbxCountMoveCloseOrder.IsEnabled = tmp;
            TxblPeriodMoveCloseOrder.IsEnabled = tmp;
            TxbxPeriodMoveCloseOrder.IsEnabled = tmp;
            ChbxIsMarketOnLastMoveCloseOrder.IsEnabled = tmp;

            // The postponed-order grids are switched together with the other ExtOrder-only
            // controls.
            GridPostpondedOrders.IsEnabled = tmp;
            GridPostpondedTypeOrders.IsEnabled = tmp;
        }

        private void ChbxOrderCloseCloseCandleCloseOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableControlForOrderCloseCloseCandleCloseOrder(true);
        }

        private void ChbxOrderCloseCloseCandleCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableControlForOrderCloseCloseCandleCloseOrder(false);
        }

        /// <summary>
        /// Before/after candle fields, tied to the close-candle checkbox through its Checked and
        /// Unchecked handlers.
        /// </summary>
        private void SetEnableControlForOrderCloseCloseCandleCloseOrder(bool tmp)
        {
            TxblBeforeCloseCandleCloseOrder1.IsEnabled = tmp;
            TxblBeforeCloseCandleCloseOrder2.IsEnabled = tmp;
            TxbxBeforeCloseCandleCloseOrder.IsEnabled = tmp;
            TxblAfterCloseCandleCloseOrder1.IsEnabled = tmp;
            TxblAfterCloseCandleCloseOrder2.IsEnabled = tmp;
            TxbxAfterCloseCandleCloseOrder.IsEnabled = tmp;
        }
		/// <summary>
		/// Market and move are mutually exclusive, so checking market clears move.
		/// </summary>
		private void ChbxMarketPerfomedCloseOrder_Checked(object sender, RoutedEventArgs e)
		{
			ChbxMoveCloseOrder.IsChecked = false;
		}
		/// <summary>
		/// Without market execution, the move-parameter group is disabled.
		/// </summary>
		private void ChbxMarketPerfomedCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
		{
			SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(false);
		}
		/// <summary>
		/// Checking move clears market and enables the move-parameter group it needs.
		/// </summary>
		private void ChbxMoveCloseOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            ChbxMarketPerfomedCloseOrder.IsChecked = false;
            SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(true);
        }
        private void ChbxMoveCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(false);
        }
        /// <summary>
        /// Kill excludes both the market and the move actions.
        /// </summary>
        private void ChbxKillCloseOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            ChbxMarketPerfomedCloseOrder.IsChecked = false;
            ChbxMoveCloseOrder.IsChecked = false;
        }
        private void ChbxKillCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(false);
        }

        /// <summary>
        /// Move-parameter group: price type, second slippage, move count, move period and
        /// market-on-last-move.
        /// </summary>
        private void SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(bool tmp)
        {
            TxblPriceCalculationCloseOrderType.IsEnabled = tmp;
            CmbxPriceMoveCloseOrderType.IsEnabled = tmp;
            TxblSlippageSecondCloseorder.IsEnabled = tmp;
            TxbxSlippageSecondCloseorder.IsEnabled = tmp;
            CmbxSlippageSecondCloseorderType.IsEnabled = tmp;
            TxblCountMoveCloseOrder.IsEnabled = tmp;
            TxbxCountMoveCloseOrder.IsEnabled = tmp;
            TxblPeriodMoveCloseOrder.IsEnabled = tmp;
            TxbxPeriodMoveCloseOrder.IsEnabled = tmp;
            ChbxIsMarketOnLastMoveCloseOrder.IsEnabled = tmp;
        }

        /// <summary>
        /// Not-performed gates the wait period and the move/market choices.
        /// </summary>
        private void ChbxNotPerfomedCloseOrder_Checked(object sender, RoutedEventArgs e)
        {
            UseActionIfOrderNotPerfomedAtTimeClose(true);
        }
        private void ChbxNotPerfomedCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            UseActionIfOrderNotPerfomedAtTimeClose(false);
            SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(false);
        }

        /// <summary>
        /// tmp switches the wait period and the move/market checkboxes. The move group is
        /// recomputed from the live checkbox states rather than from tmp, so tmp true with move
        /// unchecked still leaves the group disabled.
        /// </summary>
        private void UseActionIfOrderNotPerfomedAtTimeClose(bool tmp)
        {
	        TxbxPeriodWaitCloseOrder.IsEnabled = tmp;
            ChbxMoveCloseOrder.IsEnabled = tmp;
            ChbxMarketPerfomedCloseOrder.IsEnabled = tmp;
            SetEnabledControlForIfOrdersNotPerfomedAtTimeClose(ChbxNotPerfomedCloseOrder.IsChecked.GetValueOrDefault() && ChbxMoveCloseOrder.IsChecked.GetValueOrDefault());
        }
        private void ChbxKillIfPriceCloseOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            SetControlClose(true);
        }
        private void ChbxKillIfPriceCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetControlClose(false);
        }
        private void SetControlClose(bool tmp)
        {
        }

        /// <summary>
        /// Precondition: LoadSetting has assigned _realSendStopOrderFromForm. When IsRealStopTmp is
        /// true, an attention dialog is shown and the user's check is reverted.
        /// </summary>
        private void ChbxIsPostpondedOrders_Checked(object sender, RoutedEventArgs e)
        {
            if (_realSendStopOrderFromForm.IsRealStopTmp)
            {
                if (!ConfigTermins.IsOpenWindow(LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey))) // проверка, чтобы окно не дублировалось
                    new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.MessageAlertNotPostpondedKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                // Marks the event handled and then resets IsChecked to false, so the box ends up
                // unchecked even though the user clicked it on.
                e.Handled = true;
                ChbxIsPostpondedOrders.IsChecked = false;
            }
        }
    }
}
