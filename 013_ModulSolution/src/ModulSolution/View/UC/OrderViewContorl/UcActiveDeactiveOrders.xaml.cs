/*
 * Copies the settings of an OrderOpenCloseTypeModel into a panel of check boxes and text boxes and
 * back again. LoadSetting must run first: it stores the model, fills every control through
 * LoadInitialSettings and hooks OnSaveForTest of the given UcOrdersView, so that each raise of
 * that event copies the controls back into the same model through SaveInitialSettings. The model
 * holds a check interval and two groups, OpenManagmentOrders and CloseManagmentOrders, each with
 * limit, stop-limit and trelling entries that pair an activation and a deactivation flag with a
 * value. CheckPriceSetting reads only the controls and tests each activation value against its
 * deactivation value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;

namespace ModulSolution.View.UC.OrderViewContorl
{
    public partial class UcActiveDeactiveOrders : UserControl
    {
        #region Fields

        /// <summary>
        /// Set by LoadSetting; LoadInitialSettings, SaveInitialSettings and SetInitDeactivateEnable
        /// dereference it, so any of them run before LoadSetting throws NullReferenceException.
        /// </summary>
        OrderOpenCloseTypeModel model;
        /// <summary>
        /// Kept from LoadSetting; this is the view whose OnSaveForTest event this control
        /// subscribes to.
        /// </summary>
        UcOrdersView _ucUcOrdersView;

        /// <summary>
        /// Module name handed to LoadSetting, stored as given with no check for null or empty.
        /// </summary>
        private string _nameModul;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent creates the named controls, but model stays null here, so the
        /// control holds no settings until LoadSetting is called.
        /// </summary>
        public UcActiveDeactiveOrders()
        {
            InitializeComponent();
            
        }

        #endregion

        #region Metods

        /// <summary>
        /// Entry point after construction: the order of steps matters because filling the controls
        /// reads the model field. Each call adds one more handler to OnSaveForTest, so a control
        /// loaded twice saves twice per event.
        /// </summary>
        public void LoadSetting(OrderOpenCloseTypeModel mod, UcOrdersView ucOrdersView, string nameModul)
        {
            _nameModul = nameModul;
            model = mod;
            // Runs only after model is assigned on the line above; swapping the two lines would
            // dereference null on a first call.
            LoadInitialSettings();
            // From now on every raise of OnSaveForTest writes the current control contents into
            // mod, the same instance passed here.
            ucOrdersView.OnSaveForTest += ucOrdersView_SaveForTest;
            this._ucUcOrdersView = ucOrdersView;
            // DataContext points at the same model object that SaveInitialSettings later writes
            // to.
            DataContext = model;
        }

        /// <summary>
        /// Takes no arguments to match the OnSaveForTest delegate; a FormatException from
        /// SaveInitialSettings propagates out to whatever raised the event.
        /// </summary>
        void ucOrdersView_SaveForTest()
        {
            SaveInitialSettings();
        }

        /// <summary>
        /// Values are turned into text with ToString, which uses the current culture;
        /// SaveInitialSettings parses with Convert under the same culture, so a value shown as
        /// "0,5" under a comma-decimal culture reads back as 0.5 there.
        /// </summary>
        private void LoadInitialSettings()
        {
            // The check interval is an int, so its text is always a whole number here and parses
            // back with Convert.ToInt32.
            TxbxTimeCheck.Text =  model.TimeChekcActivationDeaction.ToString();

            // Open side first: for each of limit, stop-limit and trelling the two flags are
            // copied, then the six values follow in the same order that SaveInitialSettings writes
            // them back.
            ChbxOpenOrderIsUseActivate.IsChecked = model.OpenManagmentOrders.IsLimitActivation;
            ChbxOpenOrderIsUseDeactivate.IsChecked = model.OpenManagmentOrders.IsLimitDeactivation;

            ChbxOpenStopOrderIsUseActivate.IsChecked = model.OpenManagmentOrders.IsStopLimitActivation;
            ChbxOpenStopOrderIsUseDeactivate.IsChecked = model.OpenManagmentOrders.IsStopLimitDeactivation;

            ChbxOpenTrellingOrderIsUseActivate.IsChecked = model.OpenManagmentOrders.IsTrellingActivation;
            ChbxOpenTrellingOrderIsUseDeactivate.IsChecked = model.OpenManagmentOrders.IsTrellingDeactivation;

            TxbxOpenOrderValueActivate.Text = model.OpenManagmentOrders.LimitValueActivation.ToString();
            TxbxOpenOrderValueDeactivate.Text = model.OpenManagmentOrders.LimitValueDeactivation.ToString();

            TxbxOpenStopOrderValueActivate.Text = model.OpenManagmentOrders.StopLimitValueActivation.ToString();
            TxbxOpenStopOrderValueDeactivate.Text = model.OpenManagmentOrders.StopLimitValueDeactivation.ToString();

            TxbxOpenTrellingOrderValueActivate.Text = model.OpenManagmentOrders.TrellingValueActivation.ToString();
            TxbxOpenTrellingOrderValueDeactivate.Text = model.OpenManagmentOrders.TrellingValueDeactivation.ToString();

            // Close side mirrors the Open side field for field, reading CloseManagmentOrders
            // instead.
            ChbxCloseOrderIsUseActivate.IsChecked = model.CloseManagmentOrders.IsLimitActivation;
            ChbxCloseOrderIsUseDeactivate.IsChecked = model.CloseManagmentOrders.IsLimitDeactivation;

            ChbxCloseStopOrderIsUseActivate.IsChecked = model.CloseManagmentOrders.IsStopLimitActivation;
            ChbxCloseStopOrderIsUseDeactivate.IsChecked = model.CloseManagmentOrders.IsStopLimitDeactivation;

            ChbxCloseTrellingOrderIsUseActivate.IsChecked = model.CloseManagmentOrders.IsTrellingActivation;
            ChbxCloseTrellingOrderIsUseDeactivate.IsChecked = model.CloseManagmentOrders.IsTrellingDeactivation;

            TxbxCloseOrderValueActivate.Text = model.CloseManagmentOrders.LimitValueActivation.ToString();
            TxbxCloseOrderValueDeactivate.Text = model.CloseManagmentOrders.LimitValueDeactivation.ToString();

            TxbxCloseStopOrderValueActivate.Text = model.CloseManagmentOrders.StopLimitValueActivation.ToString();
            TxbxCloseStopOrderValueDeactivate.Text = model.CloseManagmentOrders.StopLimitValueDeactivation.ToString();

            TxbxCloseTrellingOrderValueActivate.Text = model.CloseManagmentOrders.TrellingValueActivation.ToString();
            TxbxCloseTrellingOrderValueDeactivate.Text = model.CloseManagmentOrders.TrellingValueDeactivation.ToString();
        }

        /// <summary>
        /// Writes every control back into the model in a fixed order, starting with the check
        /// interval. Nothing is validated, so a field that fails to parse throws, and no field of
        /// the model is assigned in that case.
        /// </summary>
        public void SaveInitialSettings()
        {
            // Convert.ToInt32 accepts only whole-number text, so "2.5" or an empty box in the
            // interval throws FormatException before any double is read.
            int timeCheck = Convert.ToInt32(TxbxTimeCheck.Text);
            // Parsed with the current culture; under a culture whose decimal separator is a comma,
            // "1,5" gives 1.5 while "1.5" is read as 15 because the dot counts as a group
            // separator.
            double openLimitActivation = Convert.ToDouble(TxbxOpenOrderValueActivate.Text);
            double openLimitDeactivation = Convert.ToDouble(TxbxOpenOrderValueDeactivate.Text);
            double openStopLimitActivation = Convert.ToDouble(TxbxOpenStopOrderValueActivate.Text);
            double openStopLimitDeactivation = Convert.ToDouble(TxbxOpenStopOrderValueDeactivate.Text);
            double openTrellingActivation = Convert.ToDouble(TxbxOpenTrellingOrderValueActivate.Text);
            double openTrellingDeactivation = Convert.ToDouble(TxbxOpenTrellingOrderValueDeactivate.Text);
            double closeLimitActivation = Convert.ToDouble(TxbxCloseOrderValueActivate.Text);
            double closeLimitDeactivation = Convert.ToDouble(TxbxCloseOrderValueDeactivate.Text);
            double closeStopLimitActivation = Convert.ToDouble(TxbxCloseStopOrderValueActivate.Text);
            double closeStopLimitDeactivation = Convert.ToDouble(TxbxCloseStopOrderValueDeactivate.Text);
            double closeTrellingActivation = Convert.ToDouble(TxbxCloseTrellingOrderValueActivate.Text);
            double closeTrellingDeactivation = Convert.ToDouble(TxbxCloseTrellingOrderValueDeactivate.Text);

            // From here on only the parsed locals and check box states are assigned, so the parse
            // failures described above can no longer leave the model half written.
            model.TimeChekcActivationDeaction = timeCheck;

            // IsChecked is a bool?; Convert.ToBoolean of a null (indeterminate) state returns
            // false, so only a ticked box stores true.
            model.OpenManagmentOrders.IsLimitActivation = Convert.ToBoolean(ChbxOpenOrderIsUseActivate.IsChecked);
            model.OpenManagmentOrders.IsLimitDeactivation = Convert.ToBoolean(ChbxOpenOrderIsUseDeactivate.IsChecked);

            model.OpenManagmentOrders.IsStopLimitActivation = Convert.ToBoolean(ChbxOpenStopOrderIsUseActivate.IsChecked);
            model.OpenManagmentOrders.IsStopLimitDeactivation = Convert.ToBoolean(ChbxOpenStopOrderIsUseDeactivate.IsChecked);

            model.OpenManagmentOrders.IsTrellingActivation = Convert.ToBoolean(ChbxOpenTrellingOrderIsUseActivate.IsChecked);
            model.OpenManagmentOrders.IsTrellingDeactivation = Convert.ToBoolean(ChbxOpenTrellingOrderIsUseDeactivate.IsChecked);

            // Each value is stored regardless of its flag, so an unchecked entry still keeps
            // whatever number its text box holds.
            model.OpenManagmentOrders.LimitValueActivation = openLimitActivation;
            model.OpenManagmentOrders.LimitValueDeactivation = openLimitDeactivation;

            model.OpenManagmentOrders.StopLimitValueActivation = openStopLimitActivation;
            model.OpenManagmentOrders.StopLimitValueDeactivation = openStopLimitDeactivation;

            model.OpenManagmentOrders.TrellingValueActivation = openTrellingActivation;
            model.OpenManagmentOrders.TrellingValueDeactivation = openTrellingDeactivation;
            
            // Close side repeats the Open side assignments against CloseManagmentOrders, in the
            // same flag-then-value order.
            model.CloseManagmentOrders.IsLimitActivation = Convert.ToBoolean(ChbxCloseOrderIsUseActivate.IsChecked);
            model.CloseManagmentOrders.IsLimitDeactivation = Convert.ToBoolean(ChbxCloseOrderIsUseDeactivate.IsChecked);

            model.CloseManagmentOrders.IsStopLimitActivation = Convert.ToBoolean(ChbxCloseStopOrderIsUseActivate.IsChecked);
            model.CloseManagmentOrders.IsStopLimitDeactivation = Convert.ToBoolean(ChbxCloseStopOrderIsUseDeactivate.IsChecked);

            model.CloseManagmentOrders.IsTrellingActivation = Convert.ToBoolean(ChbxCloseTrellingOrderIsUseActivate.IsChecked);
            model.CloseManagmentOrders.IsTrellingDeactivation = Convert.ToBoolean(ChbxCloseTrellingOrderIsUseDeactivate.IsChecked);

            model.CloseManagmentOrders.LimitValueActivation = closeLimitActivation;
            model.CloseManagmentOrders.LimitValueDeactivation = closeLimitDeactivation;

            model.CloseManagmentOrders.StopLimitValueActivation = closeStopLimitActivation;
            model.CloseManagmentOrders.StopLimitValueDeactivation = closeStopLimitDeactivation;

            model.CloseManagmentOrders.TrellingValueActivation = closeTrellingActivation;
            model.CloseManagmentOrders.TrellingValueDeactivation = closeTrellingDeactivation;
        }

        /// <summary>
        /// Returns false as soon as one of six pairs, Open limit, stop-limit and trelling then the
        /// same three for Close, has both flags ticked and an activation value above its
        /// deactivation value; otherwise true. Example: activation 100 and deactivation 50 with
        /// both ticked gives false, 50 and 100 gives true, and equal values pass.
        /// </summary>
        private bool CheckPriceSetting()
        {
            
            // The && chain short-circuits, so the texts are parsed only when both boxes are
            // ticked; with either box clear the pair is skipped whatever its text. Parsing uses
            // Convert.ToInt32, so a fractional text such as "1.5" throws FormatException here even
            // though SaveInitialSettings reads it as a double.
            if (Convert.ToBoolean(ChbxOpenOrderIsUseActivate.IsChecked) && Convert.ToBoolean(ChbxOpenOrderIsUseDeactivate.IsChecked)  && Convert.ToInt32(TxbxOpenOrderValueActivate.Text) > Convert.ToInt32(TxbxOpenOrderValueDeactivate.Text))
            {                
                return false;
            }
            if (Convert.ToBoolean(ChbxOpenStopOrderIsUseActivate.IsChecked) && Convert.ToBoolean(ChbxOpenStopOrderIsUseDeactivate.IsChecked) && Convert.ToInt32(TxbxOpenStopOrderValueActivate.Text) > Convert.ToInt32(TxbxOpenStopOrderValueDeactivate.Text))
            {                
                return false;
            }
            if (Convert.ToBoolean(ChbxOpenTrellingOrderIsUseActivate.IsChecked) && Convert.ToBoolean(ChbxOpenTrellingOrderIsUseDeactivate.IsChecked) && Convert.ToInt32(TxbxOpenTrellingOrderValueActivate.Text) > Convert.ToInt32(TxbxOpenTrellingOrderValueDeactivate.Text))
            {                
                return false;
            }

            // Close pairs are checked only after all three Open pairs pass; the first failing pair
            // returns at once and later pairs are not parsed.
            if (Convert.ToBoolean(ChbxCloseOrderIsUseActivate.IsChecked) && Convert.ToBoolean(ChbxCloseOrderIsUseDeactivate.IsChecked) && Convert.ToInt32(TxbxCloseOrderValueActivate.Text) > Convert.ToInt32(TxbxCloseOrderValueDeactivate.Text))
            {
                return false;
            }
            if (Convert.ToBoolean(ChbxCloseStopOrderIsUseActivate.IsChecked) && Convert.ToBoolean(ChbxCloseStopOrderIsUseDeactivate.IsChecked) && Convert.ToInt32(TxbxCloseStopOrderValueActivate.Text) > Convert.ToInt32(TxbxCloseStopOrderValueDeactivate.Text))
            {
                return false;
            }
            if (Convert.ToBoolean(ChbxCloseTrellingOrderIsUseActivate.IsChecked) && Convert.ToBoolean(ChbxCloseTrellingOrderIsUseDeactivate.IsChecked) && Convert.ToInt32(TxbxCloseTrellingOrderValueActivate.Text) > Convert.ToInt32(TxbxCloseTrellingOrderValueDeactivate.Text))
            {
                return false;
            }

            // Reached only when no ticked pair has activation above deactivation, including when
            // no boxes are ticked at all.
            return true;
        }

        #region Events Method

        /// <summary>
        /// Pairs each deactivation check box and text box with its group's activation flag taken
        /// from the model as last loaded or saved, not from the current state of the activation
        /// check box.
        /// </summary>
        private void SetInitDeactivateEnable()
        {
            SetEnableDeactive(ChbxOpenOrderIsUseDeactivate, TxbxOpenOrderValueDeactivate, model.OpenManagmentOrders.IsLimitActivation);
            SetEnableDeactive(ChbxOpenStopOrderIsUseDeactivate, TxbxOpenStopOrderValueDeactivate, model.OpenManagmentOrders.IsStopLimitActivation);
            SetEnableDeactive(ChbxOpenTrellingOrderIsUseDeactivate, TxbxOpenTrellingOrderValueDeactivate, model.OpenManagmentOrders.IsTrellingActivation);

            SetEnableDeactive(ChbxCloseOrderIsUseDeactivate, TxbxCloseOrderValueDeactivate, model.CloseManagmentOrders.IsLimitActivation);
            SetEnableDeactive(ChbxCloseStopOrderIsUseDeactivate, TxbxCloseStopOrderValueDeactivate, model.CloseManagmentOrders.IsStopLimitActivation);
            SetEnableDeactive(ChbxCloseTrellingOrderIsUseDeactivate, TxbxCloseTrellingOrderValueDeactivate, model.CloseManagmentOrders.IsTrellingActivation);
        }

        void SetEnableTxbx(TextBox textBox, bool enable)
        {
        }

        void SetEnableDeactive(CheckBox checkBox, TextBox textBox, bool enable)
        {
        }

        /// <summary>
        /// Each activation handler passes one flag to both helpers: first its own value box, then
        /// the paired deactivation check box and value box. All twelve activation handlers, Open
        /// then Close, follow this layout with true for Checked and false for Unchecked.
        /// </summary>
        private void ChbxOpenOrderIsUseActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenOrderValueActivate, true);
            SetEnableDeactive(ChbxOpenOrderIsUseDeactivate, TxbxOpenOrderValueDeactivate, true);
        }

        /// <summary>
        /// The Unchecked counterpart passes false along the same two calls, so the deactivation
        /// controls follow the activation box in both directions.
        /// </summary>
        private void ChbxOpenOrderIsUseActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenOrderValueActivate, false);
            SetEnableDeactive(ChbxOpenOrderIsUseDeactivate, TxbxOpenOrderValueDeactivate, false);
        }
        
        /// <summary>
        /// Deactivation handlers pass only their own value box; the paired activation controls are
        /// left untouched.
        /// </summary>
        private void ChbxOpenOrderIsUseDeactivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenOrderValueDeactivate, true);
        }

        private void ChbxOpenOrderIsUseDeactivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenOrderValueDeactivate, false);
        }

        /// <summary>
        /// Stop-limit handlers repeat the limit pattern with the stop-limit controls of the Open
        /// group.
        /// </summary>
        private void ChbxOpenStopOrderIsUseActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenStopOrderValueActivate, true);
            SetEnableDeactive(ChbxOpenStopOrderIsUseDeactivate, TxbxOpenStopOrderValueDeactivate, true);
        }

        private void ChbxOpenStopOrderIsUseActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenStopOrderValueActivate, false);
            SetEnableDeactive(ChbxOpenStopOrderIsUseDeactivate, TxbxOpenStopOrderValueDeactivate, false);
        }

        private void ChbxOpenStopOrderIsUseDeactivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenStopOrderValueDeactivate, true);
        }

        private void ChbxOpenStopOrderIsUseDeactivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenStopOrderValueDeactivate, false);
        }

        /// <summary>
        /// Trelling handlers repeat the same pattern with the trelling controls of the Open group.
        /// </summary>
        private void ChbxOpenTrellingOrderIsUseActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenTrellingOrderValueActivate, true);
            SetEnableDeactive(ChbxOpenTrellingOrderIsUseDeactivate, TxbxOpenTrellingOrderValueDeactivate, true);
        }

        private void ChbxOpenTrellingOrderIsUseActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenTrellingOrderValueActivate, false);
            SetEnableDeactive(ChbxOpenTrellingOrderIsUseDeactivate, TxbxOpenTrellingOrderValueDeactivate, false);
        }

        private void ChbxOpenTrellingOrderIsUseDeactivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenTrellingOrderValueDeactivate, true);
        }

        private void ChbxOpenTrellingOrderIsUseDeactivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxOpenTrellingOrderValueDeactivate, false);
        }

        /// <summary>
        /// Close-side handlers repeat the Open-side layout exactly, each addressing the matching
        /// Close control.
        /// </summary>
        private void ChbxCloseOrderIsUseActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseOrderValueActivate, true);
            SetEnableDeactive(ChbxCloseOrderIsUseDeactivate, TxbxCloseOrderValueDeactivate, true);
        }

        private void ChbxCloseOrderIsUseActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseOrderValueActivate, false);
            SetEnableDeactive(ChbxCloseOrderIsUseDeactivate, TxbxCloseOrderValueDeactivate, false);
        }
        
        private void ChbxCloseOrderIsUseDeactivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseOrderValueDeactivate, true);
        }

        private void ChbxCloseOrderIsUseDeactivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseOrderValueDeactivate, false);
        }

        private void ChbxCloseStopOrderIsUseActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseStopOrderValueActivate, true);
            SetEnableDeactive(ChbxCloseStopOrderIsUseDeactivate, TxbxCloseStopOrderValueDeactivate, true);
        }

        private void ChbxCloseStopOrderIsUseActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseStopOrderValueActivate, false);
            SetEnableDeactive(ChbxCloseStopOrderIsUseDeactivate, TxbxCloseStopOrderValueDeactivate, false);
        }

        private void ChbxCloseStopOrderIsUseDeactivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseStopOrderValueDeactivate, true);
        }

        private void ChbxCloseStopOrderIsUseDeactivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseStopOrderValueDeactivate, false);
        }

        /// <summary>
        /// Last Close pair: activation handlers again forward to the trelling deactivation
        /// controls, deactivation handlers only to their own value box.
        /// </summary>
        private void ChbxCloseTrellingOrderIsUseActivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseTrellingOrderValueActivate, true);
            SetEnableDeactive(ChbxCloseTrellingOrderIsUseDeactivate, TxbxCloseTrellingOrderValueDeactivate, true);
        }

        private void ChbxCloseTrellingOrderIsUseActivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseTrellingOrderValueActivate, false);
            SetEnableDeactive(ChbxCloseTrellingOrderIsUseDeactivate, TxbxCloseTrellingOrderValueDeactivate, false);
        }

        private void ChbxCloseTrellingOrderIsUseDeactivate_OnChecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseTrellingOrderValueDeactivate, true);
        }

        private void ChbxCloseTrellingOrderIsUseDeactivate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetEnableTxbx(TxbxCloseTrellingOrderValueDeactivate, false);
        }

        #endregion

        #endregion
    }
}
