/*
 * Binds a stop-loss, take-profit and limit settings model to the controls of a WPF stop-order
 * panel and writes the edited values back to it. The calculation-type list is chosen first with
 * SetTypeCalc or SetTypeCalcModuls, and LoadInitialSettings then fills every combo, text box and
 * check box. Later, CheckParamStop can veto the input and SaveInitialSettings copies the controls
 * into a model. While the user edits, selection and check handlers switch groups of inputs between
 * visible and hidden or enabled and disabled, and set how many decimals numeric boxes accept. When
 * SetRefForTest has supplied a second model, changes to stop type, trailing or close-time are also
 * reported to it through Raise_OnChangeParamStop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;
using DevExpress.Xpf.Editors;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.Config;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Interaction logic for UcStopsView.xaml
    /// </summary>
    public partial class UcStopsView
    {
        /// <summary>
        /// Kept from LoadInitialSettings together with the stop model passed alongside it.
        /// </summary>
        private OrderOpenCloseTypeModel _postonedCloseOrders;
        /// <summary>
        /// Model given to LoadInitialSettings; the real-stop check handlers read and write its
        /// temporary fields, so they expect LoadInitialSettings to have run first.
        /// </summary>
        private StopOrdersForRobotModel _stopOrderSetting;
        //объект установки парамтров стопов для тестера
        private StopOrdersForRobotModel _stopOrderSettingTest;
        /// <summary>
        /// Reads and writes the ChbxIsRealStop check box; an indeterminate (null) state converts to
        /// false.
        /// </summary>
        public bool IsVirtualStop
        {
            get { return Convert.ToBoolean(ChbxIsRealStop.IsChecked); }
            set { ChbxIsRealStop.IsChecked = value; }
        }

        public int CmbxTypeStopSelectedIndex
        {
            get { return CmbxTypeStop.SelectedIndex; }
            set { CmbxTypeStop.SelectedIndex = value; }
        }
        /// <summary>
        /// The setter casts value to string and selects the first item whose ToString() equals it;
        /// if no item matches, the current selection is left as it was.
        /// </summary>
        public object CmbxTypeStopSelectedItem
        {
            get { return CmbxTypeStop.SelectedItem; }
            set
            {
                for (var i = 0; i < CmbxTypeStop.Items.Count; i++)
                {
                    if (CmbxTypeStop.Items[i].ToString() == (string)value)
                    {
                        CmbxTypeStop.SelectedIndex = i;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Write-only; it replaces the items of the stop-type combo without changing the selection
        /// itself.
        /// </summary>
        public IEnumerable CmbxTypeStopItemSource
        {
            set
            {
                CmbxTypeStop.ItemsSource = value;
            }
        }
        public UcStopsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The "#####0.########" format prints at least one integer digit and up to eight decimals
        /// with trailing zeros dropped, so 0.01 shows as "0.01" and 5.0 shows as "5".
        /// </summary>
        public void SetMinStep(double minSetp)
        {
            TxbxMinStep.Text = LanguageModel.GetString(LanguageRobotSettingKeys.MinPriceStepKey) + " = " + minSetp.ToString("#####0.########");
        }
        /// <summary>
        /// Overload for when no step is known: the label keeps its " = " suffix and shows no value.
        /// </summary>
        public void SetMinStep()
        {
            TxbxMinStep.Text = LanguageModel.GetString(LanguageRobotSettingKeys.MinPriceStepKey) + " = ";
        }
        /// <summary>
        /// Hidden, unlike Collapsed, still reserves layout space, so the grid positions around the
        /// spread inputs stay the same.
        /// </summary>
        public void SetVisibleControlForTest()
        {
            GridTpSread.Visibility = Visibility.Hidden;
            GridSlSpred.Visibility = Visibility.Hidden;
          }

        /// <summary>
        /// Items for the three calculation-type combos (stop-loss, take-profit, limit);
        /// LoadInitialSettings binds them as they are, so one of the two setters below must run
        /// before it.
        /// </summary>
        public List<EnumCalculationPrice> ListCalc { get; set; }

        public void SetTypeCalc()
        {
            // Takes the full list from the shared configuration.
            ListCalc = CfgBelbeNor.TypeCalculationList;
        }

        public void SetTypeCalcModuls()
        {
            // Narrower choice for modules: only Price and FixMoney, so the Percent branches of the
            // calculation handlers cannot be reached from these combos.
            ListCalc = new List<EnumCalculationPrice>
            {
                EnumCalculationPrice.Price,
                EnumCalculationPrice.FixMoney
            };
        }
        /// <summary>
        /// A non-null model turns on change notifications from the stop-type combo, the trailing
        /// check box and the close-time check box.
        /// </summary>
        public void SetRefForTest(StopOrdersForRobotModel stopOrderSetting)
        {
            _stopOrderSettingTest = stopOrderSetting;
        }
        //загрузка настроек в контролы
        public void LoadInitialSettings(StopOrdersForRobotModel stopOrderSetting,
            OrderOpenCloseTypeModel postonedCloseOrders)
        {
             // The field is set before any control is touched, so any handler that reads
             // _stopOrderSetting while the controls are being filled finds it already assigned.
             _stopOrderSetting = stopOrderSetting;
            _postonedCloseOrders = postonedCloseOrders; 
            CmbxTypeStop.ItemsSource = CfgBelbeNor.TypeStopOrdersList;
            // The first entry is selected first, so the combo has a selection even when the stored
            // type is NotUse and the next assignment is skipped.
            CmbxTypeStop.SelectedIndex = 0;
            if(stopOrderSetting.TypeStopLimit!= EnumStopOrders.NotUse)
                CmbxTypeStop.SelectedItem = stopOrderSetting.TypeStopLimit;
            // Setting IsChecked here can raise the real-stop checked/unchecked logic, which reads
            // _stopOrderSetting assigned above.
            ChbxIsRealStop.IsChecked = stopOrderSetting.IsRealStop;
            CmbxSlTypePrice.ItemsSource = CfgBelbeNor.StopsTypePriceStrartCalculationList; 
            // Each combo below follows the same three steps: bind the source list, select index 0
            // as a starting selection, then apply the stored value from the model.
            CmbxSlTypePrice.SelectedIndex = 0;
            CmbxSlTypePrice.SelectedItem = stopOrderSetting.SlTypePriceStrartCalculation;
            // ListCalc is bound as it stands; it must have been filled by SetTypeCalc or
            // SetTypeCalcModuls, otherwise this combo gets no items.
            CmbxSlTypeCalculation.ItemsSource = ListCalc;
            CmbxSlTypeCalculation.SelectedIndex = 0;
            CmbxSlTypeCalculation.SelectedItem = stopOrderSetting.SlTypeCalculation;
            CmbxSlTypeSpred.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxSlTypeSpred.SelectedIndex = 0;
            CmbxSlTypeSpred.SelectedItem = stopOrderSetting.SlSpredType;
            CmbxSlOtstupType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxSlOtstupType.SelectedIndex = 0;
            CmbxSlOtstupType.SelectedItem = stopOrderSetting.SlOtstupType;
            CmbxSlBreakevenType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxSlBreakevenType.SelectedIndex = 0;
            CmbxSlBreakevenType.SelectedItem = stopOrderSetting.SlBreakevenType;
            // Numbers are written with the current culture's default formatting;
            // SaveInitialSettings reads them back with Convert, which also uses the current
            // culture.
            TxbxSlOtstup.Text = stopOrderSetting.SlOtstup.ToString();
            TxbxSlOtstupFromEnterMoney.Text = stopOrderSetting.SlOtstupFromEnterMoney.ToString();
            TxbxSlSpred.Text = stopOrderSetting.SlSpred.ToString();
            TxbxSlBreakeven.Text = stopOrderSetting.SlBreakeven.ToString();
            TxbxSlBreakevenOtstup.Text = stopOrderSetting.SlBreakevenOtstup.ToString();
            ChbxSlSpredMarket.IsChecked = stopOrderSetting.SlSperdIsMarketOrder;
            ChbxSlIsUseTrellingStop.IsChecked = stopOrderSetting.SlIsUseTrallingStop;
            CmbxSlpActivationType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxSlpActivationType.SelectedIndex = 0;
            CmbxSlpActivationType.SelectedItem = stopOrderSetting.SlActivationType;
            TxbxSlActivation.Text = stopOrderSetting.SlActivation.ToString();
            CmbxSlStepType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxSlStepType.SelectedIndex = 0;
            CmbxSlStepType.SelectedItem = stopOrderSetting.SlStepType;
            TxbxSlStep.Text = stopOrderSetting.SlStep.ToString();
            CmbxSlOtstupMinMaxType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxSlOtstupMinMaxType.SelectedIndex = 0;
            CmbxSlOtstupMinMaxType.SelectedItem = stopOrderSetting.SlOtstupMinMaxType;
            TxbxSlOtstupMinMax.Text = stopOrderSetting.SlOtstupMinMax.ToString();
            CmbxTpTypePrice.ItemsSource = CfgBelbeNor.StopsTypePriceStrartCalculationList;
            CmbxTpTypePrice.SelectedIndex = 0;
            CmbxTpTypePrice.SelectedItem = stopOrderSetting.TpTypePriceStrartCalculation;
            CmbxTpTypeCalculation.ItemsSource = ListCalc;
            CmbxTpTypeCalculation.SelectedIndex = 0;
            CmbxTpTypeCalculation.SelectedItem = stopOrderSetting.TpTypeCalculation;
            CmbxTpSpredType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxTpSpredType.SelectedIndex = 0;
            CmbxTpSpredType.SelectedItem = stopOrderSetting.TpSpredType;
            CmbxTpActivationPriceType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxTpActivationPriceType.SelectedIndex = 0;
            CmbxTpActivationPriceType.SelectedItem = stopOrderSetting.TpActivationPriceType;
            CmbxTpOtstupFromMinMaxType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxTpOtstupFromMinMaxType.SelectedIndex = 0;
            CmbxTpOtstupFromMinMaxType.SelectedItem = stopOrderSetting.TpOtstupFromMinMaxType;
            ChbxTpIsActivationTpAtOnce.IsChecked = stopOrderSetting.TpIsActivationTpAtOnce;
            TxbxTpActivationPrice.Text = stopOrderSetting.TpActivationPrice.ToString();
            TxbxTpActivationFromEnterMoney.Text = stopOrderSetting.TpActivationFromEnterMoney.ToString();
            TxbxTpOtstupFromMinMaxType.Text = stopOrderSetting.TpOtstupFromMinMax.ToString();
            TxbxTpSpred.Text = stopOrderSetting.TpSpred.ToString();
            ChbxTpSperdIsMarketOrder.IsChecked = stopOrderSetting.TpSperdIsMarketOrder;
            CmbxLimitTypePriceStrartCalculation.ItemsSource = CfgBelbeNor.StopsTypePriceStrartCalculationList;
            CmbxLimitTypePriceStrartCalculation.SelectedIndex = 0;
            CmbxLimitTypePriceStrartCalculation.SelectedItem = stopOrderSetting.LimitTypePriceStrartCalculation ;
            CmbxLimitTypeCalculation.ItemsSource = ListCalc;
            CmbxLimitTypeCalculation.SelectedIndex = 0;
            CmbxLimitTypeCalculation.SelectedItem = stopOrderSetting.LimitTypeCalculation; 
            CmbxLimitPriceType.ItemsSource = CfgBelbeNor.StopsTypePriceList;
            CmbxLimitPriceType.SelectedIndex = 0;
            CmbxLimitPriceType.SelectedItem = stopOrderSetting.LimitPriceType;
            TxbxLimitPrice.Text = stopOrderSetting.LimitPrice.ToString();
            TxbxLimitFromEnterMoney.Text = stopOrderSetting.LimitFromEnterMoney.ToString();
            ChbxCloseTimePozAfterOpen.IsChecked = stopOrderSetting.IsCloseTimePozAfterOpen;
            // Called explicitly because assigning IsChecked only changes the check box; this makes
            // the duration box's enabled state match the loaded value.
            SetControlCloseTimePozAfterOpen(stopOrderSetting.IsCloseTimePozAfterOpen);
            TxbxCloseTimePozAfterOpen.Text = stopOrderSetting.CloseTimePozAfterOpen.ToString();
            TxbxCountIsNotCloseCandle.Text = stopOrderSetting.CountIsNotCloseOneCandle.ToString();
        }

        //сохранение настроек
        public void SaveInitialSettings(StopOrdersForRobotModel stopOrderSetting)
        {
            // Only stop types that include a stop-loss get the breakeven check; for
            // TakeProfitLimitOrder or TrallingProfit the values are saved as entered.
            if ((EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopLimit ||
                (EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopAndTrallinProfit ||
                (EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopAndProfit)
            {
                // Breakeven must exceed its own offset when it is used at all. For example,
                // breakeven 10 with offset 15 shows the warning and the offset is reset to 0
                // before saving; breakeven 0 skips the check.
                if (Convert.ToDouble(TxbxSlBreakeven.Text) > 0 &&
                    Convert.ToDouble(TxbxSlBreakeven.Text) <= Convert.ToDouble(TxbxSlBreakevenOtstup.Text))
                {
                    new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.StopLimitBreakevenKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    // The reset happens on the control, so the zero both reaches the model on the
                    // next lines and stays visible in the form.
                    TxbxSlBreakevenOtstup.Text = "0";
                }
            }
            // Every combo is unboxed straight to its enum type, so a missing selection would throw
            // here; the earlier steps of LoadInitialSettings give each combo an initial selection.
            stopOrderSetting.TypeStopLimit = (EnumStopOrders)CmbxTypeStop.SelectedItem;
            stopOrderSetting.IsRealStop = Convert.ToBoolean(ChbxIsRealStop.IsChecked);
            stopOrderSetting.SlTypePriceStrartCalculation = (EnumStopsTypePriceStrartCalculationMiddle)CmbxSlTypePrice.SelectedItem;
            stopOrderSetting.SlTypeCalculation = (EnumCalculationPrice)CmbxSlTypeCalculation.SelectedItem;
            stopOrderSetting.SlSpredType = (EnumTypeChange)CmbxSlTypeSpred.SelectedItem;
            stopOrderSetting.SlOtstupType = (EnumTypeChange)CmbxSlOtstupType.SelectedItem;
            stopOrderSetting.SlBreakevenType = (EnumTypeChange)CmbxSlBreakevenType.SelectedItem;
            stopOrderSetting.SlOtstup = Convert.ToDouble(TxbxSlOtstup.Text);
            stopOrderSetting.SlOtstupFromEnterMoney = Convert.ToDouble(TxbxSlOtstupFromEnterMoney.Text);
            stopOrderSetting.SlSpred = Convert.ToDouble(TxbxSlSpred.Text);
            stopOrderSetting.SlBreakeven = Convert.ToDouble(TxbxSlBreakeven.Text);
            stopOrderSetting.SlBreakevenOtstup = Convert.ToDouble(TxbxSlBreakevenOtstup.Text);
            stopOrderSetting.SlSperdIsMarketOrder = Convert.ToBoolean(ChbxSlSpredMarket.IsChecked);
            stopOrderSetting.SlIsUseTrallingStop = Convert.ToBoolean(ChbxSlIsUseTrellingStop.IsChecked);
            stopOrderSetting.SlActivation = Convert.ToDouble(TxbxSlActivation.Text);
            stopOrderSetting.SlActivationType = (EnumTypeChange)CmbxSlpActivationType.SelectedItem;
            stopOrderSetting.SlStep = Convert.ToDouble(TxbxSlStep.Text);
            stopOrderSetting.SlStepType = (EnumTypeChange)CmbxSlStepType.SelectedItem;
            stopOrderSetting.SlOtstupMinMax = Convert.ToDouble(TxbxSlOtstupMinMax.Text);
            stopOrderSetting.SlOtstupMinMaxType = (EnumTypeChange)CmbxSlOtstupMinMaxType.SelectedItem;
            stopOrderSetting.TpTypeCalculation = (EnumCalculationPrice)CmbxTpTypeCalculation.SelectedItem;
            stopOrderSetting.TpTypePriceStrartCalculation = (EnumStopsTypePriceStrartCalculationMiddle)CmbxTpTypePrice.SelectedItem;
            stopOrderSetting.TpSpredType = (EnumTypeChange)CmbxTpSpredType.SelectedItem;
            stopOrderSetting.TpActivationPriceType = (EnumTypeChange)CmbxTpActivationPriceType.SelectedItem;
            stopOrderSetting.TpOtstupFromMinMaxType = (EnumTypeChange)CmbxTpOtstupFromMinMaxType.SelectedItem;
            stopOrderSetting.TpIsActivationTpAtOnce = Convert.ToBoolean(ChbxTpIsActivationTpAtOnce.IsChecked);
            stopOrderSetting.TpActivationFromEnterMoney = Convert.ToDouble(TxbxTpActivationFromEnterMoney.Text);
            stopOrderSetting.TpActivationPrice = Convert.ToDouble(TxbxTpActivationPrice.Text);
            stopOrderSetting.TpOtstupFromMinMax = Convert.ToDouble(TxbxTpOtstupFromMinMaxType.Text);
            stopOrderSetting.TpSpred = Convert.ToDouble(TxbxTpSpred.Text);
            stopOrderSetting.TpSperdIsMarketOrder = Convert.ToBoolean(ChbxTpSperdIsMarketOrder.IsChecked);
            stopOrderSetting.LimitTypePriceStrartCalculation = (EnumStopsTypePriceStrartCalculationMiddle)CmbxLimitTypePriceStrartCalculation.SelectedItem;
            stopOrderSetting.LimitTypeCalculation = (EnumCalculationPrice)CmbxLimitTypeCalculation.SelectedItem;
            stopOrderSetting.LimitPriceType = (EnumTypeChange)CmbxLimitPriceType.SelectedItem;
            stopOrderSetting.LimitPrice = Convert.ToDouble(TxbxLimitPrice.Text);
            stopOrderSetting.LimitFromEnterMoney = Convert.ToDouble(TxbxLimitFromEnterMoney.Text);
            stopOrderSetting.IsCloseTimePozAfterOpen = Convert.ToBoolean(ChbxCloseTimePozAfterOpen.IsChecked);
            // Whole numbers only: Convert.ToInt32 rejects text with a fractional part.
            stopOrderSetting.CloseTimePozAfterOpen = Convert.ToInt32(TxbxCloseTimePozAfterOpen.Text);
            stopOrderSetting.CountIsNotCloseOneCandle = Convert.ToInt32(TxbxCountIsNotCloseCandle.Text);
        }

        //отображение контролов в зависимости от выбранного типа стопов.
        private void CmbxTypeStop_SelectedChanged(object sender,
            RoutedEventArgs e)
        {
            // All six panels and tabs are hidden first, so any stop type without its own branch
            // below, such as NotUse, leaves the whole section hidden.
            GridStopLimit.Visibility = Visibility.Hidden;
            TbiStopLimit.Visibility = Visibility.Hidden;
            GridTrallingProfit.Visibility = Visibility.Hidden;
            TbiTrallingProfit.Visibility = Visibility.Hidden;
            GridProfit.Visibility = Visibility.Hidden;
            TbiProfit.Visibility = Visibility.Hidden;
            // Each branch below sets all six visibilities again. For example, StopAndTrallinProfit
            // shows the stop-limit and trailing-profit panels and keeps the plain profit panel
            // hidden.
            var cmbxTypeStop = sender as ExComboBox;
            if (cmbxTypeStop != null)
            {
                if ((EnumStopOrders)cmbxTypeStop.SelectedItem == EnumStopOrders.StopLimit)
                {
                    GridStopLimit.Visibility = Visibility.Visible;
                    TbiStopLimit.Visibility = Visibility.Visible;
                    GridTrallingProfit.Visibility = Visibility.Hidden;
                    TbiTrallingProfit.Visibility = Visibility.Hidden;
                    GridProfit.Visibility = Visibility.Hidden;
                    TbiProfit.Visibility = Visibility.Hidden;
                    // Spread inputs are re-enabled only when the stop-loss is not a market order,
                    // because the check box handlers alone do not run when the panel becomes
                    // visible.
                    SetTlSpredControl(!Convert.ToBoolean(ChbxSlSpredMarket.IsChecked));
                }
                if ((EnumStopOrders)cmbxTypeStop.SelectedItem == EnumStopOrders.TakeProfitLimitOrder)
                {
                    GridStopLimit.Visibility = Visibility.Hidden;
                    TbiStopLimit.Visibility = Visibility.Hidden;
                    GridTrallingProfit.Visibility = Visibility.Hidden;
                    TbiTrallingProfit.Visibility = Visibility.Hidden;
                    GridProfit.Visibility = Visibility.Visible;
                    TbiProfit.Visibility = Visibility.Visible;
                }
                if ((EnumStopOrders)cmbxTypeStop.SelectedItem == EnumStopOrders.StopAndProfit)
                {
                    GridStopLimit.Visibility = Visibility.Visible;
                    TbiStopLimit.Visibility = Visibility.Visible;
                    GridTrallingProfit.Visibility = Visibility.Hidden;
                    TbiTrallingProfit.Visibility = Visibility.Hidden;
                    GridProfit.Visibility = Visibility.Visible;
                    TbiProfit.Visibility = Visibility.Visible;
                    SetTlSpredControl(!Convert.ToBoolean(ChbxSlSpredMarket.IsChecked));
                }
                if ((EnumStopOrders)cmbxTypeStop.SelectedItem == EnumStopOrders.TrallingProfit)
                {
                    GridStopLimit.Visibility = Visibility.Hidden;
                    TbiStopLimit.Visibility = Visibility.Hidden;
                    GridTrallingProfit.Visibility = Visibility.Visible;
                    TbiTrallingProfit.Visibility = Visibility.Visible;
                    GridProfit.Visibility = Visibility.Hidden;
                    TbiProfit.Visibility = Visibility.Hidden;
                    // Activation inputs stay disabled while "activate at once" is checked,
                    // matching ChbxTpIsActivationTpAtOnce_OnChecked.
                    SetTpActivetionControl(!Convert.ToBoolean(ChbxTpIsActivationTpAtOnce.IsChecked));
                }
                if ((EnumStopOrders)cmbxTypeStop.SelectedItem == EnumStopOrders.StopAndTrallinProfit)
                {
                    GridStopLimit.Visibility = Visibility.Visible;
                    TbiStopLimit.Visibility = Visibility.Visible;
                    GridTrallingProfit.Visibility = Visibility.Visible;
                    TbiTrallingProfit.Visibility = Visibility.Visible;
                    GridProfit.Visibility = Visibility.Hidden;
                    TbiProfit.Visibility = Visibility.Hidden;
                    SetTpActivetionControl(!Convert.ToBoolean(ChbxTpIsActivationTpAtOnce.IsChecked));
                    SetTlSpredControl(!Convert.ToBoolean(ChbxSlSpredMarket.IsChecked));
                }
            }
            // Reports the stop type together with the current trailing and close-time flags, so
            // the tester model receives all three values together each time.
            if(_stopOrderSettingTest!=null && cmbxTypeStop != null)
                _stopOrderSettingTest .Raise_OnChangeParamStop((EnumStopOrders)cmbxTypeStop.SelectedItem, Convert.ToBoolean(ChbxSlIsUseTrellingStop.IsChecked), Convert.ToBoolean(ChbxCloseTimePozAfterOpen.IsChecked));
        }

        //отработка типа отступа стоплосс
        private void CmbxSlOtstupType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Points allow only whole numbers (0 decimals); every other change type allows 8
            // decimals. The same rule is used by every *_SelectionChanged handler below that sets
            // DecimalPlaces.
            if (sender is ExComboBox sendertoggleButton)
                TxbxSlOtstup.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
        }

        //отработка типа спреда стоплосс
        private void CmbxSlTypeSpred_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox sendertoggleButton)
                TxbxSlSpred.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
        }

        //отработка типа безубытка стоплосс
        private void CmbxSlBreakevenType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox sendertoggleButton)
            {
                // One change type drives both boxes, so breakeven and its offset always share the
                // same precision.
                TxbxSlBreakeven.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
                TxbxSlBreakevenOtstup.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
            }
        }

        //Отработка калькуляции для стоплосс
        private void CmbxSlTypeCalculation_SelectedChanged(object sender, RoutedEventArgs e)
        {
             // Starts from a baseline of price-offset and money-offset inputs disabled and the
             // start-price selector enabled, then enables only what the chosen calculation needs.
             TxblSlOtstup.IsEnabled = false;
            TxbxSlOtstup.IsEnabled = false;
            CmbxSlOtstupType.IsEnabled = false;
            CmbxSlTypePrice.IsEnabled = true;
            TxblSlTypePrice.IsEnabled = true;
            TxbxSlOtstupFromEnterMoney.IsEnabled = false;
            TxblSlOtstupFromEnterMoney.IsEnabled = false;
            var cmbxEtsType = sender as ExComboBox;
            if (cmbxEtsType != null)
            {
                // Price enables the offset value and its type; FixMoney enables the
                // money-from-entry box; Percent additionally disables the start-price selector, so
                // with Percent no offset input is editable.
                if ((EnumCalculationPrice)cmbxEtsType.SelectedItem == EnumCalculationPrice.Price)
                {
                    TxblSlOtstup.IsEnabled = true;
                    TxbxSlOtstup.IsEnabled = true;
                    CmbxSlOtstupType.IsEnabled = true;
                }
                if ((EnumCalculationPrice)cmbxEtsType.SelectedItem == EnumCalculationPrice.FixMoney)
                {
                    TxbxSlOtstupFromEnterMoney.IsEnabled = true;
                    TxblSlOtstupFromEnterMoney.IsEnabled = true;
                }
                if ((EnumCalculationPrice)cmbxEtsType.SelectedItem == EnumCalculationPrice.Percent)
                {
                    CmbxSlTypePrice.IsEnabled = false;
                    TxblSlTypePrice.IsEnabled = false;
                }
            }
        }

        //изменение вункции таралинга при изменении чекбокса
        private void ChbxSlIsUseTrellingStop_Click(object sender, RoutedEventArgs e)
        {
            var chbx = sender as CheckBox;
            // The event is forwarded only when a tester model was given through SetRefForTest.
            if (chbx!=null  && _stopOrderSettingTest != null)
            {
                _stopOrderSettingTest.Raise_OnChangeParamStop(
                    (EnumStopOrders)CmbxTypeStop.SelectedItem,
                    Convert.ToBoolean(chbx.IsChecked), Convert.ToBoolean(ChbxCloseTimePozAfterOpen.IsChecked));
            }
        }

        //отработка типа активации Tp
        private void CmbxTpActivationPriceType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox sendertoggleButton)
                TxbxTpActivationPrice.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
        }

        //отработка типа отступа Tp от мин и макс
        private void CmbxTpOtstupFromMinMaxType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox sendertoggleButton)
                TxbxTpOtstupFromMinMaxType.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
        }

        //отработка типа спреда Tp
        private void CmbxTpSpredType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox sendertoggleButton)
                TxbxTpSpred.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
        }

        //отработка Tp для разных вариантов калькуляций
        private void CmbxTpTypeCalculation_SelectionChanged(object sender, RoutedEventArgs e)
        {
            var cmbxEtsType = sender as ExComboBox;
            if (cmbxEtsType != null)
            {
                // Applies the same per-calculation enabling for take-profit that
                // SetControlTpActivationChangetype describes.
                SetControlTpActivationChangetype((EnumCalculationPrice)cmbxEtsType.SelectedItem);
            }
            // SetControlTpActivationChangetype may have just enabled the activation inputs for
            // Price; when activation happens at once they are disabled again, so that check box
            // takes precedence.
            if(Convert.ToBoolean(ChbxTpIsActivationTpAtOnce.IsChecked) == true)
                SetTpActivetionControl(!Convert.ToBoolean(ChbxTpIsActivationTpAtOnce.IsChecked));
            // Re-applies the real-stop rule for the market-order check box after the other
            // enabling changes.
            EnableMarketTpIsReal(Convert.ToBoolean(ChbxIsRealStop.IsChecked));

        }

        //отработка типа активации Tp с учетом его калькуляции
        private void SetControlTpActivationChangetype(EnumCalculationPrice item)
        {
            // Same baseline-then-enable scheme as the stop-loss calculation handler: Price enables
            // the activation price and its type, FixMoney enables the money box, and Percent
            // disables the start-price selector.
            TxblTpActivationPrice.IsEnabled = false;
            TxbxTpActivationPrice.IsEnabled = false;
            CmbxTpActivationPriceType.IsEnabled = false;
            CmbxTpTypePrice.IsEnabled = true;
            TxblTpTypePrice.IsEnabled = true;
            TxblTpActivationFromEnterMoney.IsEnabled = false;
            TxbxTpActivationFromEnterMoney.IsEnabled = false;
            if (item == EnumCalculationPrice.Price)
            {
                TxblTpActivationPrice.IsEnabled = true;
                TxbxTpActivationPrice.IsEnabled = true;
                CmbxTpActivationPriceType.IsEnabled = true;
            }
            if (item == EnumCalculationPrice.FixMoney)
            {
                TxbxTpActivationFromEnterMoney.IsEnabled = true;
                TxblTpActivationFromEnterMoney.IsEnabled = true;
            }
            if (item == EnumCalculationPrice.Percent)
            {
                CmbxTpTypePrice.IsEnabled = false;
                TxblTpTypePrice.IsEnabled = false;
            }
        }

        //Управление доступностью чекбокса по рыночной цене для TP если установлена реальная заявка
        private void EnableMarketTpIsReal(bool isReal)
        {
            // A real order disables the market-order option for take-profit; a virtual one allows
            // it.
            ChbxTpSperdIsMarketOrder.IsEnabled = !isReal;
        }

        //отработка типа лимитной цены
        private void CmbxLimitPriceType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox sendertoggleButton)
                TxbxLimitPrice.DecimalPlaces = (EnumTypeChange)sendertoggleButton.SelectedItem != EnumTypeChange.PricePoints
                    ? 8
                    : 0;
        }

        //Изменение типа калькуляции Limit
        private void CmbxLimitTypeCalculation_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Same baseline-then-enable scheme as the stop-loss and take-profit calculation
            // handlers, applied to the limit price inputs.
            TxblLimitPrice.IsEnabled = false;
            TxbxLimitPrice.IsEnabled = false;
            CmbxLimitPriceType.IsEnabled = false;
            CmbxLimitTypePriceStrartCalculation.IsEnabled = true;
            TxblLimitTypePriceStrartCalculation.IsEnabled = true;
            TxblLimitFromEnterMoney.IsEnabled = false;
            TxbxLimitFromEnterMoney.IsEnabled = false;
            var cmbxEtsType = sender as ExComboBox;
            if (cmbxEtsType != null)
            {
                if ((EnumCalculationPrice)cmbxEtsType.SelectedItem == EnumCalculationPrice.Price)
                {
                    TxbxLimitPrice.IsEnabled = true;
                    TxblLimitPrice.IsEnabled = true;
                    CmbxLimitPriceType.IsEnabled = true;
                    CmbxLimitPriceType.IsEnabled = true;
                }
                if ((EnumCalculationPrice)cmbxEtsType.SelectedItem == EnumCalculationPrice.FixMoney)
                {
                    TxblLimitFromEnterMoney.IsEnabled = true;
                    TxbxLimitFromEnterMoney.IsEnabled = true;
                }
                if ((EnumCalculationPrice)cmbxEtsType.SelectedItem == EnumCalculationPrice.Percent)
                {
                    CmbxLimitTypePriceStrartCalculation.IsEnabled = false;
                    TxblLimitTypePriceStrartCalculation.IsEnabled = false;
                }
            }
        }

        public void VisibilityFalseStopsFromScript()
        {
        }

        /// <summary>
        /// When the temporary close-management order is physical, the box cannot be checked: a
        /// warning is shown unless a window with the attention caption is already open, and the box
        /// is unchecked again.
        /// </summary>
        private void ChbxIsVirtualStop_OnChecked(object sender, RoutedEventArgs e)
        {
            var chbx = sender as CheckBox;
            if (chbx != null)
            {
                if (_stopOrderSetting.TmpOrderOpenCloseTypeModel!=null && _stopOrderSetting.TmpOrderOpenCloseTypeModel.CloseManagmentOrders.IsPhysicalOrderTmp)
                {
                    if (!ConfigTermins.IsOpenWindow(LanguageDialogMessageKeys.CaptionAttentionKey))
                    {
                        new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.ForbiddenKey),
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    }
                    ChbxIsRealStop.IsChecked = false;
                    return;
                }
                // The temporary flag records the choice at once; the model's IsRealStop is written
                // only by SaveInitialSettings.
                _stopOrderSetting.IsRealStopTmp = true;
                // With the box checked this passes true, which disables the take-profit
                // market-order option; the extra tab and grid are hidden.
                EnableMarketTpIsReal(Convert.ToBoolean(chbx.IsChecked));
                TbiAdd.Visibility = !Convert.ToBoolean(chbx.IsChecked) ? Visibility.Visible : Visibility.Hidden;
                GridAdd.Visibility = !Convert.ToBoolean(chbx.IsChecked) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reverse of the checked case: clears the temporary flag, allows the market-order option
        /// again and shows the extra tab and grid.
        /// </summary>
        private void ChbxIsVirtualStop_OnUnchecked(object sender, RoutedEventArgs e)
        {
            var chbx = sender as CheckBox;
            if (chbx != null)
            {
                _stopOrderSetting.IsRealStopTmp = false;
                EnableMarketTpIsReal(Convert.ToBoolean(chbx.IsChecked));
                TbiAdd.Visibility = !Convert.ToBoolean(chbx.IsChecked) ? Visibility.Visible : Visibility.Hidden; ;
                GridAdd.Visibility = !Convert.ToBoolean(chbx.IsChecked) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Activation at once makes the activation price, its type and label irrelevant, so they
        /// are disabled.
        /// </summary>
        private void ChbxTpIsActivationTpAtOnce_OnChecked(object sender, RoutedEventArgs e)
        {
            SetTpActivetionControl(false);

        }

        /// <summary>
        /// Enabling all three first and then re-applying the calculation type leaves enabled only
        /// what that type allows, such as the activation price for Price.
        /// </summary>
        private void ChbxTpIsActivationTpAtOnce_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetTpActivetionControl(true);
            SetControlTpActivationChangetype((EnumCalculationPrice)CmbxTpTypeCalculation.SelectedItem);
        }

        /// <summary>
        /// True enables and false disables the activation price type, value and label together.
        /// </summary>
        private void SetTpActivetionControl(bool tmp)
        {
            CmbxTpActivationPriceType.IsEnabled = tmp;
            TxbxTpActivationPrice.IsEnabled = tmp;
            TxblTpActivationPrice.IsEnabled = tmp;
        }

        /// <summary>
        /// A market stop-loss needs no spread, so the spread type, value and label are disabled.
        /// </summary>
        private void ChbxSlSpredMarket_OnChecked(object sender, RoutedEventArgs e)
        {
            SetTlSpredControl(false);
        }

        private void ChbxSlSpredMarket_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetTlSpredControl(true);
        }

        /// <summary>
        /// True enables and false disables the stop-loss spread type, value and label together.
        /// </summary>
        private void SetTlSpredControl(bool tmp)
        {
            CmbxSlTypeSpred.IsEnabled = tmp;
            TxbxSlSpred.IsEnabled = tmp;
            TxblSlSpred.IsEnabled = tmp;
        }

        //включение и выключение функции "Закрывать время после окончание пер"
        private void ChbxCloseTimePozAfterOpen_OnChecked(object sender, RoutedEventArgs e)
        {
            SetControlCloseTimePozAfterOpen(true);
        }

        private void ChbxCloseTimePozAfterOpen_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetControlCloseTimePozAfterOpen(false);
        }
        //Установка доступности функции "Закрывать время после окончание пер"
        public void SetControlCloseTimePozAfterOpen(bool isEnabled)
        {
            TxbxCloseTimePozAfterOpen.IsEnabled = isEnabled;
        }

        //проверка корректного задания параметров стопов
        public bool CheckParamStop(string classCode)
        {
            // These checks apply only to real orders; for virtual stops the method always returns
            // true.
            if (ChbxIsRealStop.IsChecked == true)
            {
                // Both values are rounded to two decimals to see whether the user entered more
                // precision than that; they are parsed here even when the stop type is not a
                // trailing one.
                var minPriceStepTempStoplimptPriceOtstupUp =
                    Math.Round(Convert.ToDouble(TxbxTpOtstupFromMinMaxType.Text), 2);
                var minPriceStepTempStoplimptPriceSprad =
                    Math.Round(Convert.ToDouble(TxbxTpSpred.Text), 2);
                if ((EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.TrallingProfit ||
                    (EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopAndTrallinProfit)
                {
                    // A Time-typed offset or spread fails when its value differs from its
                    // two-decimal rounding by more than MyEpsilon; for example 1.234 rounds to
                    // 1.23, a difference of 0.004.
                    if ( ((EnumTypeChange)CmbxTpOtstupFromMinMaxType.SelectedItem == EnumTypeChange.Time &&
                          Math.Abs(minPriceStepTempStoplimptPriceOtstupUp
                                   - Convert.ToDouble(TxbxTpOtstupFromMinMaxType.Text)) >
                          CfgBelbeNor.MyEpsilon) ||
                         ((EnumTypeChange)CmbxTpSpredType.SelectedItem == EnumTypeChange.Time &&
                          Math.Abs(minPriceStepTempStoplimptPriceSprad
                                   - Convert.ToDouble(TxbxTpSpred.Text)) >
                          CfgBelbeNor.MyEpsilon)
                    )
                    {
                        new DialogMessage(
                            LanguageModel.GetString(LanguageRobotSettingKeys.TrailingProfitServerKey),
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        // The method stops at the first failed rule, so only one warning is shown
                        // per call.
                        return false;
                    }
                }
            }

            if (ChbxIsRealStop.IsChecked == true)
            {
                if ((EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopLimit ||
                    (EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopAndTrallinProfit ||
                    (EnumStopOrders)CmbxTypeStop.SelectedItem == EnumStopOrders.StopAndProfit)
                {
                    // For stop types with a stop-loss, a market-order stop-loss is accepted only
                    // when classCode equals ClasscodeSpbfut.
                    if (ChbxSlSpredMarket.IsChecked == true &&
                        classCode != CfgBelbeNor.ClasscodeSpbfut)
                    {
                        new DialogMessage(
                            LanguageModel.GetString(LanguageRobotSettingKeys.StopOrderServerKey),
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        return false;
                    }
                }
            }
           return true;
        }

        private void ChbxCloseTimePozAfterOpen_Click(object sender, RoutedEventArgs e)
        {
            var chbx = sender as CheckBox;
            // Like the trailing check box handler, but this one passes the new close-time state
            // and keeps the trailing state as it is.
            if (chbx != null  && _stopOrderSettingTest != null)
            {
                _stopOrderSettingTest.Raise_OnChangeParamStop(
                    (EnumStopOrders)CmbxTypeStop.SelectedItem,
                    Convert.ToBoolean(ChbxSlIsUseTrellingStop.IsChecked), Convert.ToBoolean(chbx.IsChecked));
            }
        }

        //установка реальной заявки в случае установки реального механизма за\закрытия
        public void SetRealStop(bool isRealStop)
        {
            // False unchecks and disables the real-stop box; true only enables it and keeps
            // whatever check state it already had.
            if (isRealStop == false)
            {
                ChbxIsRealStop.IsChecked = isRealStop;
            }
           
            ChbxIsRealStop.IsEnabled = isRealStop;
        }
    }
}
