/*
 * Edits the open-side and close-side order-management flags of an OrderOpenCloseTypeModel through
 * check boxes. LoadSetting must run first: it stores the model and the stop-order model, and
 * LoadInitialSettings copies the flags into the boxes, while SaveInitialSettings copies them back.
 * Each side's physical-order box is enabled only when that side's order type is Market, and its
 * limit, stop-limit and trailing-profit boxes only when the side is Market and the physical box is
 * checked. The close-side physical box is refused while the stop-order model's IsRealStopTmp is
 * set.
 */
using BelbeNor;
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;
using Adapter.Config;
using Ex.UI.Kit;
using ScriptSolution.Config;
using PRIVALIN.Resources;


namespace ModulSolution.View.UC.OrderViewContorl
{
    /// <summary>
    /// Логика взаимодействия для UcPostponedOrdersView.xaml
    /// </summary>    
    public partial class UcPostponedOrdersView
    {
        #region Поля

        private OrderOpenCloseTypeModel model;
        private UcOrdersView _ucUcOrdersView;
        // Реальные отложенные заявки
        private StopOrdersForRobotModel _realSendStopOrderFromForm;
        private string _nameModul;


        #endregion

        #region Конструктор

        public UcPostponedOrdersView()
        {
            InitializeComponent();
        }

        public void LoadSetting(OrderOpenCloseTypeModel mod, UcOrdersView ucOrdersView, StopOrdersForRobotModel realSendStopOrderFromForm, string nameModul)
        {
            _nameModul = nameModul;
            model = mod;
            // LoadInitialSettings runs before _realSendStopOrderFromForm is assigned, so a
            // close-side Checked event it raises sees the previous value, null on the first call,
            // and skips the conflict check.
            LoadInitialSettings();
            _ucUcOrdersView = ucOrdersView;
            _realSendStopOrderFromForm = realSendStopOrderFromForm;
        }
        #endregion

        private void ucOrdersView_SaveForTest()
        {
        }

        #region Методы

        /// <summary>
        /// Загружает настройки ТС
        /// </summary>
        public void LoadInitialSettings()
        {
            // Physical-order boxes can only be changed for Market orders; for other types they
            // still show the stored flag.
            ChbxPhysicalOpenOrder.IsEnabled = model.OpenManagmentOrders.OrderType == EnumTypeOrder.Market;
            ChbxPhysicalCloseOrder.IsEnabled = model.CloseManagmentOrders.OrderType == EnumTypeOrder.Market;

            ChbxPhysicalOpenOrder.IsChecked = model.OpenManagmentOrders.IsPhysicalOrder;
            ChbxLimitOrderOpenOrder.IsChecked = model.OpenManagmentOrders.IsLimitOrderOrder;
            ChbxStopLimiOpenOrder.IsChecked = model.OpenManagmentOrders.IsStopLimiOrder;
            ChbxTrellingProfitOpenOrder.IsChecked = model.OpenManagmentOrders.IsTrellingProfitOrder;
            ChbxPhysicalCloseOrder.IsChecked = model.CloseManagmentOrders.IsPhysicalOrder;
            ChbxLimitOrderCloseOrder.IsChecked = model.CloseManagmentOrders.IsLimitOrderOrder;
            ChbxStopLimiCloseOrder.IsChecked = model.CloseManagmentOrders.IsStopLimiOrder;
            ChbxTrellingProfitCloseOrder.IsChecked = model.CloseManagmentOrders.IsTrellingProfitOrder;
            // Example: Market type with IsPhysicalOrder true enables the three open-side
            // sub-options; any other type, or the flag false, disables them.
            SetAdditionalParam(model.OpenManagmentOrders.IsPhysicalOrder, model.OpenManagmentOrders.OrderType == EnumTypeOrder.Market);
            SetAdditionalParamClose(model.CloseManagmentOrders.IsPhysicalOrder, model.CloseManagmentOrders.OrderType == EnumTypeOrder.Market);
        }

        /// <summary>
        /// Сохраняет настройки ТС
        /// </summary>
        public void SaveInitialSettings()
        {
            // IsChecked is nullable, and Convert.ToBoolean turns null into false.
            model.OpenManagmentOrders.IsPhysicalOrder = System.Convert.ToBoolean(ChbxPhysicalOpenOrder.IsChecked);
            model.OpenManagmentOrders.IsLimitOrderOrder = System.Convert.ToBoolean(ChbxLimitOrderOpenOrder.IsChecked);
            model.OpenManagmentOrders.IsStopLimiOrder = System.Convert.ToBoolean(ChbxStopLimiOpenOrder.IsChecked);
            model.OpenManagmentOrders.IsTrellingProfitOrder = System.Convert.ToBoolean(ChbxTrellingProfitOpenOrder.IsChecked);
            model.CloseManagmentOrders.IsPhysicalOrder = System.Convert.ToBoolean(ChbxPhysicalCloseOrder.IsChecked);
            model.CloseManagmentOrders.IsLimitOrderOrder = System.Convert.ToBoolean(ChbxLimitOrderCloseOrder.IsChecked);
            model.CloseManagmentOrders.IsStopLimiOrder = System.Convert.ToBoolean(ChbxStopLimiCloseOrder.IsChecked);
            model.CloseManagmentOrders.IsTrellingProfitOrder = System.Convert.ToBoolean(ChbxTrellingProfitCloseOrder.IsChecked);
        }

        #endregion


        private void ChbxPhysicalOpenOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Open-side handlers only refresh the sub-options; the model flag changes only when
            // SaveInitialSettings runs.
            SetAdditionalParam(false, model.OpenManagmentOrders.OrderType == EnumTypeOrder.Market);
        }

        private void ChbxPhysicalOpenOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            SetAdditionalParam(true, model.OpenManagmentOrders.OrderType == EnumTypeOrder.Market);
        }

        private void ChbxPhysicalCloseOrder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Unlike the open side, the close side mirrors its state into IsPhysicalOrderTmp at
            // once instead of waiting for SaveInitialSettings.
            model.CloseManagmentOrders.IsPhysicalOrderTmp = false;
            SetAdditionalParamClose(false, model.CloseManagmentOrders.OrderType == EnumTypeOrder.Market);
        }

        private void ChbxPhysicalCloseOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            // While IsRealStopTmp is set on the stop-order model, physical close orders are not
            // allowed, so the tick is undone.
            if (_realSendStopOrderFromForm != null && _realSendStopOrderFromForm.IsRealStopTmp)
            {
                // The message is created only when IsOpenWindow returns false for the attention
                // caption.
                if (!ConfigTermins.IsOpenWindow(LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)))
                {
                    new ClassControlsAndStyle.Dialogs.DialogMessage("Запрещено одновременное использование отложенных заявок из кода и выставлять стоп-заявки на сервер", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }

                // Clearing the box raises Unchecked, which sets IsPhysicalOrderTmp to false and
                // disables the close-side sub-options; returning skips setting it true.
                ChbxPhysicalCloseOrder.IsChecked = false;
                return;
            }
            model.CloseManagmentOrders.IsPhysicalOrderTmp = true;
            SetAdditionalParamClose(true, model.CloseManagmentOrders.OrderType == EnumTypeOrder.Market);
        }

        private void SetAdditionalParam(bool check, bool isMarket)
        {
            // Sub-options are enabled only when both hold: for example, isMarket true with check
            // false gives false.
            bool a = isMarket && check;

            ChbxLimitOrderOpenOrder.IsEnabled = a;
            ChbxStopLimiOpenOrder.IsEnabled = a;
            ChbxTrellingProfitOpenOrder.IsEnabled = a;
        }

        private void SetAdditionalParamClose(bool check, bool isMarket)
        {
            bool a = isMarket && check;

            ChbxLimitOrderCloseOrder.IsEnabled = a;
            ChbxStopLimiCloseOrder.IsEnabled = a;
            ChbxTrellingProfitCloseOrder.IsEnabled = a;
        }
    }
}
