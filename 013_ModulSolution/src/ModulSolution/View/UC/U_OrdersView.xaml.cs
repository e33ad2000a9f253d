/*
 * Settings editor for one order open/close model, split into five panels: opening orders, closing
 * orders, activation/deactivation, chart and common settings. LoadInitialSettings deep-clones the
 * caller's model and hands that single clone to all five panels, so edits stay off the caller's
 * object until a save. SaveInitialSettings or SaveTestInitialSettings then copy chosen fields from
 * the clone back into a model the caller passes in, and a chart period change is signalled through
 * Tag. The SetCollapsed* methods pick which header buttons and panels a given host screen shows,
 * and SetCollapsedTest must run before LoadInitialSettings for the common panel to see test mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ex.UI.Kit;

namespace ModulSolution.View.UC;

public partial class UcOrdersView : UserControl
{
    #region Field

    /// <summary>
    /// Working copy produced by the deep clone in LoadInitialSettings; every panel gets this same
    /// instance, and both save methods read from it. It stays null until LoadInitialSettings runs.
    /// </summary>
    private ScriptSolution.Model.OrderOpenCloseTypeModel _model;

    /// <summary>
    /// Module name passed on to the opening-orders and activation panels during
    /// LoadInitialSettings.
    /// </summary>
    private string _nameModul;

    /// <summary>
    /// Set only by SetCollapsedTest and read once, when LoadInitialSettings passes it to the common
    /// panel, so the call order between those two methods matters.
    /// </summary>
    private bool _isTest;

    /// <summary>
    /// Holder whose TmpOrderOpenCloseTypeModel is pointed at the working copy during loading; it is
    /// also passed to the closing-orders panel.
    /// </summary>
    private ScriptSolution.Model.StopOrdersForRobotModel _realSendStopOrderFromForm;

    private Adapter.AllTerminals _allTerminals;

    /// <summary>
    /// Holds the model LoadInitialSettings received, or the fresh default that replaced a null one.
    /// </summary>
    private ScriptSolution.Model.OrderOpenCloseTypeModel _visibleRealSeries;

    /// <summary>
    /// Holds the model exactly as passed to LoadInitialSettings, before any null substitution, so
    /// it can be null.
    /// </summary>
    private ScriptSolution.Model.OrderOpenCloseTypeModel _modelEvents;

    /// <summary>Cсылка на выбранную стратегию.</summary>
    private ModulSolution.Model.StratetgyItem _stratetgyItem;

    #endregion Field

    #region Properties

    /// <summary>
    /// Auto-property with no logic here; the shown members neither read nor set it.
    /// </summary>
    public bool NewRobot
    {
        get;
        set;
    }

    #endregion Properties

    #region Конструктор

    public UcOrdersView()
    {
        // Builds the header buttons (Twi*), dividers (Div*) and panels (Uc*) that the rest of the
        // class toggles.
        InitializeComponent();
    }

    #endregion Конструктор

    #region Методы

    public void SetCollapsedAutoStop ()
    {
        // Hides only the header buttons for opening orders, activation/deactivation and chart.
        // Their panels and dividers keep whatever visibility they already had.
        TwiOpenOrders.Visibility = Visibility.Collapsed;
        TwiActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        TwiChart.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Вид для отправки стоп заявок.
    /// </summary>
    public void SetCollapsedRm()
    {
        // Leaves only the closing-orders section. Each other section loses its header, divider and
        // panel where one is touched here. The closing-orders header is painted with the theme's
        // expanded colour and its panel is forced visible, which matches the state
        // TwiCloseOrders_Click would produce on an expand.
        TwiOpenOrders.Visibility = Visibility.Collapsed;
        UcOpenOrders.Visibility = Visibility.Collapsed;
        DivOpenOrders.Visibility = Visibility.Collapsed;

        TwiActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        DivActiveDeactiveOrders.Visibility = Visibility.Collapsed;

        TwiChart.Visibility = Visibility.Collapsed;
        DivChart.Visibility = Visibility.Collapsed;

        TwiCommon.Visibility = Visibility.Collapsed;
        DivCommon.Visibility = Visibility.Collapsed;

        // The colour comes from the current theme's entry "Ex-Spoiler-Foreground-Expanded", read
        // as a string and converted with ColorConverter. A theme without that key, or a value that
        // cannot be converted, makes this line fail.
        TwiCloseOrders.Foreground = new SolidColorBrush(
            (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));

        UcCloseOrders.Visibility = Visibility.Visible;
    }

    public void SetCollapsedOptionRehedger()
    {
        // Only the chart header is hidden; all other sections stay as they are.
        TwiChart.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Вид для прогона робота в тесте
    /// </summary>
    public void SetCollapsedTest()
    {
        // Hides the headers and dividers for opening orders, closing orders,
        // activation/deactivation and chart, plus the opening-orders panel and the common divider.
        // The common header stays visible, so the common settings remain reachable.
        TwiOpenOrders.Visibility = Visibility.Collapsed;
        DivOpenOrders.Visibility = Visibility.Collapsed;
        UcOpenOrders.Visibility = Visibility.Collapsed;
        TwiCloseOrders.Visibility = Visibility.Collapsed;
        DivCloseOrders.Visibility = Visibility.Collapsed;
        TwiActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        DivActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        TwiChart.Visibility = Visibility.Collapsed;
        DivChart.Visibility = Visibility.Collapsed;
        DivCommon.Visibility = Visibility.Collapsed;

        // Must be set before LoadInitialSettings, because that method passes the flag to
        // UcCommon.LoadSetting only once. If this runs after loading, the common panel never
        // learns it is in test mode.
        _isTest = true;
    }

    /// <summary>
    /// Вид стоп заявок для тестов
    /// </summary>
    public void SetCollapsedTestGlassView()
    {
        // Explicitly shows the opening, closing and activation/deactivation headers, which undoes
        // a previous SetCollapsedTest for those headers. Chart and common headers are hidden. Only
        // header buttons change here, so dividers and panels keep their earlier visibility.
        TwiOpenOrders.Visibility = Visibility.Visible;
        TwiCloseOrders.Visibility = Visibility.Visible;
        TwiActiveDeactiveOrders.Visibility = Visibility.Visible;
        TwiChart.Visibility = Visibility.Collapsed;
        TwiCommon.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Кнопки выбор типа стоп заявки для копировщика (делаем общий вид, чтобы не скрывать компоенты)
    /// </summary>
    public void SetCollapsedCopyDeals()
    {
        // Hides all five header buttons, so the user cannot toggle any panel. Each panel stays in
        // whatever visibility state it already had.
        TwiOpenOrders.Visibility = Visibility.Collapsed;
        TwiCloseOrders.Visibility = Visibility.Collapsed;
        TwiActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        TwiChart.Visibility = Visibility.Collapsed;
        TwiCommon.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Hides the closing-orders, activation/deactivation and chart headers. The opening-orders and
    /// common headers stay usable.
    /// </summary>
    public void SetCollapsedPairTrade()
    {
        TwiCloseOrders.Visibility = Visibility.Collapsed;
        TwiActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        TwiChart.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Hides all five header buttons, the same set as SetCollapsedCopyDeals.
    /// </summary>
    public void SetCollapsedPortfelTesting()
    {
        TwiOpenOrders.Visibility = Visibility.Collapsed;
        TwiCloseOrders.Visibility = Visibility.Collapsed;
        TwiActiveDeactiveOrders.Visibility = Visibility.Collapsed;
        TwiChart.Visibility = Visibility.Collapsed;
        TwiCommon.Visibility = Visibility.Collapsed;
    }

    /// <summary>Выбранный элемент дерева</summary>
    private void TrvSetting_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        // Закрывает форму
        Raise_CloseForm();
    }

    /// <summary>
    /// Stays true until the end of LoadInitialSettings. While it is true,
    /// CheckParamValueActiveDeactive returns true without touching _model, which is still null at
    /// that point.
    /// </summary>
    private bool _firstLoad = true;

    /// <summary>Проверки перед сохранением</summary>
    public Boolean CheckParamValueActiveDeactive()
    {
        // The && short-circuits on _firstLoad, so _model is never dereferenced before loading. The
        // check applies only to a physical opening order whose type is Market.
        if (!_firstLoad && _model.OpenManagmentOrders.IsPhysicalOrder && _model.OpenManagmentOrders.OrderType == BelbeNor.EnumTypeOrder.Market)
        {
            var openManagmentOrders = _model.OpenManagmentOrders;
            // Fails when limit activation and limit deactivation are both enabled and the
            // activation value is not below the deactivation value. Example: activation 10 and
            // deactivation 10 fails because 10 >= 10; activation 9 and deactivation 10 passes. If
            // either flag is off, the values are not compared.
            if (openManagmentOrders.IsLimitActivation && openManagmentOrders.IsLimitDeactivation && openManagmentOrders.LimitValueActivation >= openManagmentOrders.LimitValueDeactivation)
            {
                new ClassControlsAndStyle.Dialogs.DialogMessage("Значение выставления не должно быть больше значения снятия, в противном случае будет" +
                        " постоянное выставление и снятие лимитной заявки на открытие позиции", PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
                // The dialog is created for its side effect of informing the user. The false
                // result tells the caller not to save.
                return false;

            }
        }

        // Also reached for non-physical orders, non-market order types, and whenever only one of
        // the two limit flags is enabled.
        return true;
    }

    /// <summary>Подгружает первоначальные параметры</summary>
    public void LoadInitialSettings(Adapter.AllTerminals allTerminals, 
        ModulSolution.Model.StratetgyItem stratetgyItem,
        ScriptSolution.Model.OrderOpenCloseTypeModel model, 
        ScriptSolution.Model.StopOrdersForRobotModel realSendStopOrderFromForm,
        string nameModul)
    {
        // The caller's model is kept here as given, before any null substitution.
        _nameModul = nameModul;
        _modelEvents = model;
        _allTerminals = allTerminals;
        _stratetgyItem = stratetgyItem;

        // A null model is replaced with a new default instance, so the clone and the panels always
        // have an object to work with. The caller holds no reference to that default unless it
        // reads it back later.
        if (model == null)
        {
            model = new ScriptSolution.Model.OrderOpenCloseTypeModel();
        }

        // Stores the possibly substituted model, so this field is never null after loading.
        _visibleRealSeries = model;

        // Must not be null: the next assignment after the clone writes into it.
        _realSendStopOrderFromForm = realSendStopOrderFromForm;
        
        // The deep clone separates edits from the caller's object. Changes made through the panels
        // reach a real model only when a save method copies them back field by field. The as-cast
        // gives null if the clone is not an OrderOpenCloseTypeModel.
        _model = Adapter.Config.ConfigTermins.DeepClone(model) as ScriptSolution.Model.OrderOpenCloseTypeModel;

        // Временный объект, чтобы записать стоп заявки (даже при закрытии формы), чтобы записать живые стоп заявки
        _realSendStopOrderFromForm.TmpOrderOpenCloseTypeModel = _model;

        // Подгрузка данных в компоненты
        UcOpenOrders.LoadSetting(_model, this, _nameModul);

        // The closing-orders panel also receives the stop-order holder, so it works with the same
        // working copy that the holder now refers to.
        UcCloseOrders.LoadSetting(_model, this, _realSendStopOrderFromForm);

        // Each panel gets the same _model instance, so a value changed in one panel is seen by the
        // others and by the save methods.
        UcActivateDeactivate.LoadSetting(_model, this, _nameModul);

        UcChart.LoadSetting(_model, this);

        // Receives the test flag as it stands now, so SetCollapsedTest must come before this
        // method for the common panel to run in test mode.
        UcCommon.LoadSetting(_model, this, _isTest);

        // Cleared only after every panel has loaded, which turns on the validation in
        // CheckParamValueActiveDeactive.
        _firstLoad = false;
    }

    #region Закрытие формы

    /// <summary>
    /// Parameterless callback used by OnCloseForm; no result is returned to the raiser.
    /// </summary>
    public delegate void CloseForm();

    /// <summary>
    /// Raised on a save through SaveInitialSettings and whenever the tree selection changes in
    /// TrvSetting_OnSelectedItemChanged.
    /// </summary>
    public event CloseForm OnCloseForm;

    public void Raise_CloseForm()
    {
        // Without this null check, raising with no subscriber would throw NullReferenceException.
        if (OnCloseForm != null)
        {
            OnCloseForm();
        }
    }

    #endregion Закрытие формы

    #region Сохранение OrdersGlassView

    /// <summary>
    /// Parameterless callback used by OnSaveForTest.
    /// </summary>
    public delegate void SaveForTest();

    /// <summary>
    /// Raised at the start of every SaveTestInitialSettings call, whether or not fields are then
    /// copied.
    /// </summary>
    public event SaveForTest OnSaveForTest;

    public void Raise_SaveForTest()
    {
        // The same null guard as Raise_CloseForm, so raising with no subscribers does nothing.
        if (OnSaveForTest != null)
        {
            OnSaveForTest();
        }
    }

    #endregion

    #region TestOrdersView


    /// <summary> Сохранение изначальных параметров для Test </summary>
    public void SaveTestInitialSettings(ScriptSolution.Model.OrderOpenCloseTypeModel model, bool isGlassView = false)
    {
        // The event fires even when isGlassView is false. In that case, notifying subscribers is
        // the method's only effect.
        Raise_SaveForTest();

        // Fields are copied back only in the glass view. Unlike SaveInitialSettings, this path
        // does not call the panels' SaveInitialSettings and copies no chart, commission or common
        // settings, and Tag is never set.
        if (isGlassView)
        {
            // model must be non-null, as must its OpenManagmentOrders and CloseManagmentOrders,
            // when isGlassView is true, since each line here writes through them.
            model.TimeChekcActivationDeaction = _model.TimeChekcActivationDeaction;

            // Настройки открытия позиций
            model.OpenManagmentOrders.SlippageInitialorder = _model.OpenManagmentOrders.SlippageInitialorder;
            // The opening-order block carries kill settings (IsKillOrder, candle wait,
            // kill-by-price steps) that the closing-order block below does not copy.
            model.OpenManagmentOrders.TypeSlippageInitialorder = _model.OpenManagmentOrders.TypeSlippageInitialorder;
            model.OpenManagmentOrders.IsNotPerfomedOrder = _model.OpenManagmentOrders.IsNotPerfomedOrder;
            model.OpenManagmentOrders.PeriodWaitOrder = _model.OpenManagmentOrders.PeriodWaitOrder;
            model.OpenManagmentOrders.IsKillOrder = _model.OpenManagmentOrders.IsKillOrder;

            model.OpenManagmentOrders.IsMoveOrder = _model.OpenManagmentOrders.IsMoveOrder;
            model.OpenManagmentOrders.IsMarketPerfomedOrder = _model.OpenManagmentOrders.IsMarketPerfomedOrder;
            model.OpenManagmentOrders.PriceMoveOrderType = _model.OpenManagmentOrders.PriceMoveOrderType;
            model.OpenManagmentOrders.SlippageSecondorder = _model.OpenManagmentOrders.SlippageSecondorder;
            model.OpenManagmentOrders.TypeSlippageSecondorder = _model.OpenManagmentOrders.TypeSlippageSecondorder;
            model.OpenManagmentOrders.CountMoveOrder = _model.OpenManagmentOrders.CountMoveOrder;
            model.OpenManagmentOrders.PeriodMoveOrder = _model.OpenManagmentOrders.PeriodMoveOrder;
            model.OpenManagmentOrders.IsMarketOnLastMoveOrder = _model.OpenManagmentOrders.IsMarketOnLastMoveOrder;


            model.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder = _model.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder;
            model.OpenManagmentOrders.CandleWaitPerfomedForKillOrder = _model.OpenManagmentOrders.CandleWaitPerfomedForKillOrder;
            
            model.OpenManagmentOrders.IsKillIfPriceOrder = _model.OpenManagmentOrders.IsKillIfPriceOrder;
            model.OpenManagmentOrders.MinStepForKillOrder = _model.OpenManagmentOrders.MinStepForKillOrder;
            model.OpenManagmentOrders.TypeMinStepForKillOrder = _model.OpenManagmentOrders.TypeMinStepForKillOrder;

            model.OpenManagmentOrders.OrderType = _model.OpenManagmentOrders.OrderType;

            model.OpenManagmentOrders.IsOrderCloseCandleOrder = _model.OpenManagmentOrders.IsOrderCloseCandleOrder;
            model.OpenManagmentOrders.BeforeCloseCandleOrder = _model.OpenManagmentOrders.BeforeCloseCandleOrder;
            model.OpenManagmentOrders.AfterCloseCandleOrder = _model.OpenManagmentOrders.AfterCloseCandleOrder;

            model.OpenManagmentOrders.CryptoRemainLess = _model.OpenManagmentOrders.CryptoRemainLess;


            // Настройки закрытия позиций
            model.CloseManagmentOrders.SlippageInitialorder = _model.CloseManagmentOrders.SlippageInitialorder;
            model.CloseManagmentOrders.TypeSlippageInitialorder = _model.CloseManagmentOrders.TypeSlippageInitialorder;
            model.CloseManagmentOrders.IsNotPerfomedOrder = _model.CloseManagmentOrders.IsNotPerfomedOrder;
            model.CloseManagmentOrders.PeriodWaitOrder = _model.CloseManagmentOrders.PeriodWaitOrder;

            model.CloseManagmentOrders.IsMoveOrder = _model.CloseManagmentOrders.IsMoveOrder;
            model.CloseManagmentOrders.IsMarketPerfomedOrder = _model.CloseManagmentOrders.IsMarketPerfomedOrder;
            model.CloseManagmentOrders.PriceMoveOrderType = _model.CloseManagmentOrders.PriceMoveOrderType;
            model.CloseManagmentOrders.SlippageSecondorder = _model.CloseManagmentOrders.SlippageSecondorder;
            model.CloseManagmentOrders.TypeSlippageSecondorder = _model.CloseManagmentOrders.TypeSlippageSecondorder;
            model.CloseManagmentOrders.CountMoveOrder = _model.CloseManagmentOrders.CountMoveOrder;
            model.CloseManagmentOrders.PeriodMoveOrder = _model.CloseManagmentOrders.PeriodMoveOrder;
            model.CloseManagmentOrders.IsMarketOnLastMoveOrder = _model.CloseManagmentOrders.IsMarketOnLastMoveOrder;


            model.CloseManagmentOrders.OrderType = _model.CloseManagmentOrders.OrderType;

            model.CloseManagmentOrders.IsOrderCloseCandleOrder = _model.CloseManagmentOrders.IsOrderCloseCandleOrder;
            model.CloseManagmentOrders.BeforeCloseCandleOrder = _model.CloseManagmentOrders.BeforeCloseCandleOrder;
            model.CloseManagmentOrders.AfterCloseCandleOrder = _model.CloseManagmentOrders.AfterCloseCandleOrder;

            model.CloseManagmentOrders.CryptoRemainLess = _model.CloseManagmentOrders.CryptoRemainLess;

            #region Тип стоп заявок и логика аткивации/дактивации

            // Order-type flags and activation/deactivation limits are copied for both sides,
            // giving the same set of fields as the matching region in SaveInitialSettings.
            model.OpenManagmentOrders.IsPhysicalOrder = _model.OpenManagmentOrders.IsPhysicalOrder;
            model.OpenManagmentOrders.IsLimitOrderOrder = _model.OpenManagmentOrders.IsLimitOrderOrder;
            model.OpenManagmentOrders.IsStopLimiOrder = _model.OpenManagmentOrders.IsStopLimiOrder;
            model.OpenManagmentOrders.IsTrellingProfitOrder = _model.OpenManagmentOrders.IsTrellingProfitOrder;


            model.CloseManagmentOrders.IsPhysicalOrder = _model.CloseManagmentOrders.IsPhysicalOrder;
            model.CloseManagmentOrders.IsLimitOrderOrder = _model.CloseManagmentOrders.IsLimitOrderOrder;
            model.CloseManagmentOrders.IsStopLimiOrder = _model.CloseManagmentOrders.IsStopLimiOrder;
            model.CloseManagmentOrders.IsTrellingProfitOrder = _model.CloseManagmentOrders.IsTrellingProfitOrder;

            model.OpenManagmentOrders.IsLimitActivation = _model.OpenManagmentOrders.IsLimitActivation;
            model.OpenManagmentOrders.IsLimitDeactivation = _model.OpenManagmentOrders.IsLimitDeactivation;
            model.OpenManagmentOrders.IsStopLimitActivation = _model.OpenManagmentOrders.IsStopLimitActivation;
            model.OpenManagmentOrders.IsStopLimitDeactivation = _model.OpenManagmentOrders.IsStopLimitDeactivation;
            model.OpenManagmentOrders.IsTrellingActivation = _model.OpenManagmentOrders.IsTrellingActivation;
            model.OpenManagmentOrders.IsTrellingDeactivation = _model.OpenManagmentOrders.IsTrellingDeactivation;

            model.OpenManagmentOrders.LimitValueActivation = _model.OpenManagmentOrders.LimitValueActivation;
            model.OpenManagmentOrders.LimitValueDeactivation = _model.OpenManagmentOrders.LimitValueDeactivation;
            model.OpenManagmentOrders.StopLimitValueActivation = _model.OpenManagmentOrders.StopLimitValueActivation;
            model.OpenManagmentOrders.StopLimitValueDeactivation = _model.OpenManagmentOrders.StopLimitValueDeactivation;
            model.OpenManagmentOrders.TrellingValueActivation = _model.OpenManagmentOrders.TrellingValueActivation;
            model.OpenManagmentOrders.TrellingValueDeactivation = _model.OpenManagmentOrders.TrellingValueDeactivation;


            model.CloseManagmentOrders.IsLimitActivation = _model.CloseManagmentOrders.IsLimitActivation;
            model.CloseManagmentOrders.IsLimitDeactivation = _model.CloseManagmentOrders.IsLimitDeactivation;
            model.CloseManagmentOrders.IsStopLimitActivation = _model.CloseManagmentOrders.IsStopLimitActivation;
            model.CloseManagmentOrders.IsStopLimitDeactivation = _model.CloseManagmentOrders.IsStopLimitDeactivation;
            model.CloseManagmentOrders.IsTrellingActivation = _model.CloseManagmentOrders.IsTrellingActivation;
            model.CloseManagmentOrders.IsTrellingDeactivation = _model.CloseManagmentOrders.IsTrellingDeactivation;

            model.CloseManagmentOrders.LimitValueActivation = _model.CloseManagmentOrders.LimitValueActivation;
            model.CloseManagmentOrders.LimitValueDeactivation = _model.CloseManagmentOrders.LimitValueDeactivation;
            model.CloseManagmentOrders.StopLimitValueActivation = _model.CloseManagmentOrders.StopLimitValueActivation;
            model.CloseManagmentOrders.StopLimitValueDeactivation = _model.CloseManagmentOrders.StopLimitValueDeactivation;
            model.CloseManagmentOrders.TrellingValueActivation = _model.CloseManagmentOrders.TrellingValueActivation;
            model.CloseManagmentOrders.TrellingValueDeactivation = _model.CloseManagmentOrders.TrellingValueDeactivation;

            #endregion
        }
    }

    #endregion TestOrdersView

    /// <summary>
    /// Steps run in a fixed order. OnCloseForm is raised first, then each panel's
    /// SaveInitialSettings runs, and only then are fields copied from _model into model. Anything a
    /// panel writes into the shared working copy during its save is therefore included. model must
    /// be non-null with all sub-objects present. Commission and common settings are copied here but
    /// not in SaveTestInitialSettings.
    /// </summary>
    public void SaveInitialSettings(ScriptSolution.Model.OrderOpenCloseTypeModel model)
    {
        // Закрывает форму
        Raise_CloseForm();

        // Сохраняет изначальные параметры
        UcOpenOrders.SaveInitialSettings();
        UcCloseOrders.SaveInitialSettings();
        UcActivateDeactivate.SaveInitialSettings();
        UcChart.SaveInitialSettings();
        UcCommon.SaveInitialSettings();

        // From here on, values flow from the working copy into the caller-supplied model, which
        // may be a different object from the one given to LoadInitialSettings.
        model.TimeChekcActivationDeaction = _model.TimeChekcActivationDeaction;

        model.OpenManagmentOrders.SlippageInitialorder = _model.OpenManagmentOrders.SlippageInitialorder;
        model.OpenManagmentOrders.TypeSlippageInitialorder = _model.OpenManagmentOrders.TypeSlippageInitialorder;
        model.OpenManagmentOrders.IsNotPerfomedOrder = _model.OpenManagmentOrders.IsNotPerfomedOrder;
        model.OpenManagmentOrders.PeriodWaitOrder = _model.OpenManagmentOrders.PeriodWaitOrder;
        model.OpenManagmentOrders.IsKillOrder = _model.OpenManagmentOrders.IsKillOrder;

        model.OpenManagmentOrders.IsMoveOrder = _model.OpenManagmentOrders.IsMoveOrder;
        model.OpenManagmentOrders.IsMarketPerfomedOrder = _model.OpenManagmentOrders.IsMarketPerfomedOrder;
        model.OpenManagmentOrders.PriceMoveOrderType = _model.OpenManagmentOrders.PriceMoveOrderType;
        model.OpenManagmentOrders.SlippageSecondorder = _model.OpenManagmentOrders.SlippageSecondorder;
        model.OpenManagmentOrders.TypeSlippageSecondorder = _model.OpenManagmentOrders.TypeSlippageSecondorder;
        model.OpenManagmentOrders.CountMoveOrder = _model.OpenManagmentOrders.CountMoveOrder;
        model.OpenManagmentOrders.PeriodMoveOrder = _model.OpenManagmentOrders.PeriodMoveOrder;
        model.OpenManagmentOrders.IsMarketOnLastMoveOrder = _model.OpenManagmentOrders.IsMarketOnLastMoveOrder;

        model.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder = _model.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder;
        model.OpenManagmentOrders.CandleWaitPerfomedForKillOrder = _model.OpenManagmentOrders.CandleWaitPerfomedForKillOrder;

        model.OpenManagmentOrders.IsKillIfPriceOrder = _model.OpenManagmentOrders.IsKillIfPriceOrder;
        model.OpenManagmentOrders.MinStepForKillOrder = _model.OpenManagmentOrders.MinStepForKillOrder;
        model.OpenManagmentOrders.TypeMinStepForKillOrder = _model.OpenManagmentOrders.TypeMinStepForKillOrder;

        model.OpenManagmentOrders.OrderType = _model.OpenManagmentOrders.OrderType;

        model.OpenManagmentOrders.IsOrderCloseCandleOrder = _model.OpenManagmentOrders.IsOrderCloseCandleOrder;
        model.OpenManagmentOrders.BeforeCloseCandleOrder = _model.OpenManagmentOrders.BeforeCloseCandleOrder;
        model.OpenManagmentOrders.AfterCloseCandleOrder = _model.OpenManagmentOrders.AfterCloseCandleOrder;

        model.OpenManagmentOrders.CryptoRemainLess = _model.OpenManagmentOrders.CryptoRemainLess;

        // Settings CloseManagmentOrders
        model.CloseManagmentOrders.SlippageInitialorder = _model.CloseManagmentOrders.SlippageInitialorder;
        model.CloseManagmentOrders.TypeSlippageInitialorder = _model.CloseManagmentOrders.TypeSlippageInitialorder;
        model.CloseManagmentOrders.IsNotPerfomedOrder = _model.CloseManagmentOrders.IsNotPerfomedOrder;
        model.CloseManagmentOrders.PeriodWaitOrder = _model.CloseManagmentOrders.PeriodWaitOrder;

        model.CloseManagmentOrders.IsMoveOrder = _model.CloseManagmentOrders.IsMoveOrder;
        model.CloseManagmentOrders.IsMarketPerfomedOrder = _model.CloseManagmentOrders.IsMarketPerfomedOrder;
        model.CloseManagmentOrders.PriceMoveOrderType = _model.CloseManagmentOrders.PriceMoveOrderType;
        model.CloseManagmentOrders.SlippageSecondorder = _model.CloseManagmentOrders.SlippageSecondorder;
        model.CloseManagmentOrders.TypeSlippageSecondorder = _model.CloseManagmentOrders.TypeSlippageSecondorder;
        model.CloseManagmentOrders.CountMoveOrder = _model.CloseManagmentOrders.CountMoveOrder;
        model.CloseManagmentOrders.PeriodMoveOrder = _model.CloseManagmentOrders.PeriodMoveOrder;
        model.CloseManagmentOrders.IsMarketOnLastMoveOrder = _model.CloseManagmentOrders.IsMarketOnLastMoveOrder;

        model.CloseManagmentOrders.OrderType = _model.CloseManagmentOrders.OrderType;

        model.CloseManagmentOrders.IsOrderCloseCandleOrder = _model.CloseManagmentOrders.IsOrderCloseCandleOrder;
        model.CloseManagmentOrders.BeforeCloseCandleOrder = _model.CloseManagmentOrders.BeforeCloseCandleOrder;
        model.CloseManagmentOrders.AfterCloseCandleOrder = _model.CloseManagmentOrders.AfterCloseCandleOrder;

        model.CloseManagmentOrders.CryptoRemainLess = _model.CloseManagmentOrders.CryptoRemainLess;

        #region Тип стоп заявок и логика аткивации/дактивации

        model.OpenManagmentOrders.IsPhysicalOrder = _model.OpenManagmentOrders.IsPhysicalOrder;
        model.OpenManagmentOrders.IsLimitOrderOrder = _model.OpenManagmentOrders.IsLimitOrderOrder;
        model.OpenManagmentOrders.IsStopLimiOrder = _model.OpenManagmentOrders.IsStopLimiOrder;
        model.OpenManagmentOrders.IsTrellingProfitOrder = _model.OpenManagmentOrders.IsTrellingProfitOrder;

        model.CloseManagmentOrders.IsPhysicalOrder = _model.CloseManagmentOrders.IsPhysicalOrder;
        model.CloseManagmentOrders.IsLimitOrderOrder = _model.CloseManagmentOrders.IsLimitOrderOrder;
        model.CloseManagmentOrders.IsStopLimiOrder = _model.CloseManagmentOrders.IsStopLimiOrder;
        model.CloseManagmentOrders.IsTrellingProfitOrder = _model.CloseManagmentOrders.IsTrellingProfitOrder;

        model.OpenManagmentOrders.IsLimitActivation = _model.OpenManagmentOrders.IsLimitActivation;
        model.OpenManagmentOrders.IsLimitDeactivation = _model.OpenManagmentOrders.IsLimitDeactivation;
        model.OpenManagmentOrders.IsStopLimitActivation = _model.OpenManagmentOrders.IsStopLimitActivation;
        model.OpenManagmentOrders.IsStopLimitDeactivation = _model.OpenManagmentOrders.IsStopLimitDeactivation;
        model.OpenManagmentOrders.IsTrellingActivation = _model.OpenManagmentOrders.IsTrellingActivation;
        model.OpenManagmentOrders.IsTrellingDeactivation = _model.OpenManagmentOrders.IsTrellingDeactivation;

        model.OpenManagmentOrders.LimitValueActivation = _model.OpenManagmentOrders.LimitValueActivation;
        model.OpenManagmentOrders.LimitValueDeactivation = _model.OpenManagmentOrders.LimitValueDeactivation;
        model.OpenManagmentOrders.StopLimitValueActivation = _model.OpenManagmentOrders.StopLimitValueActivation;
        model.OpenManagmentOrders.StopLimitValueDeactivation = _model.OpenManagmentOrders.StopLimitValueDeactivation;
        model.OpenManagmentOrders.TrellingValueActivation = _model.OpenManagmentOrders.TrellingValueActivation;
        model.OpenManagmentOrders.TrellingValueDeactivation = _model.OpenManagmentOrders.TrellingValueDeactivation;


        model.CloseManagmentOrders.IsLimitActivation = _model.CloseManagmentOrders.IsLimitActivation;
        model.CloseManagmentOrders.IsLimitDeactivation = _model.CloseManagmentOrders.IsLimitDeactivation;
        model.CloseManagmentOrders.IsStopLimitActivation = _model.CloseManagmentOrders.IsStopLimitActivation;
        model.CloseManagmentOrders.IsStopLimitDeactivation = _model.CloseManagmentOrders.IsStopLimitDeactivation;
        model.CloseManagmentOrders.IsTrellingActivation = _model.CloseManagmentOrders.IsTrellingActivation;
        model.CloseManagmentOrders.IsTrellingDeactivation = _model.CloseManagmentOrders.IsTrellingDeactivation;

        model.CloseManagmentOrders.LimitValueActivation = _model.CloseManagmentOrders.LimitValueActivation;
        model.CloseManagmentOrders.LimitValueDeactivation = _model.CloseManagmentOrders.LimitValueDeactivation;
        model.CloseManagmentOrders.StopLimitValueActivation = _model.CloseManagmentOrders.StopLimitValueActivation;
        model.CloseManagmentOrders.StopLimitValueDeactivation = _model.CloseManagmentOrders.StopLimitValueDeactivation;
        model.CloseManagmentOrders.TrellingValueActivation = _model.CloseManagmentOrders.TrellingValueActivation;
        model.CloseManagmentOrders.TrellingValueDeactivation = _model.CloseManagmentOrders.TrellingValueDeactivation;

        #endregion

        #region Chart
        // Settings ChartService
        if (model.ChartService.IsUseTimePeriodForDataCandle != _model.ChartService.IsUseTimePeriodForDataCandle)
        {
            // Если перезагружается график, нужно перезагрузить тесты  рандомы и тренд, чтобы не было отставания
            this.Tag = true;
        }
        // Tag is compared against model before the overwrite below, since comparing afterwards
        // would always find the values equal. It is set to true when the period flag changes, or
        // when the new flag is on and the start or end differs. Example: flag on in both, start
        // 10:00 versus 11:00, gives Tag = true. Nothing here sets Tag back to false.
        if (_model.ChartService.IsUseTimePeriodForDataCandle)
        {
            // The full values are compared here, dates included, unlike ChagneParam, which
            // compares only TimeOfDay.
            if (model.ChartService.StartTimePeriodForDataCandle != _model.ChartService.StartTimePeriodForDataCandle)
            {
                this.Tag = true;
            }

            if (model.ChartService.EndTimePeriodForDataCandle != _model.ChartService.EndTimePeriodForDataCandle)
            {
                this.Tag = true;
            }
        }

        // The period flag and both period bounds are copied even when the flag is off, so the
        // stored bounds follow the working copy every time.
        model.ChartService.IsUseTimePeriodForDataCandle = _model.ChartService.IsUseTimePeriodForDataCandle;
        model.ChartService.StartTimePeriodForDataCandle = _model.ChartService.StartTimePeriodForDataCandle;
        model.ChartService.EndTimePeriodForDataCandle = _model.ChartService.EndTimePeriodForDataCandle;

        model.ChartService.IsVisibleRealPriceDealOnCahrt = _model.ChartService.IsVisibleRealPriceDealOnCahrt;

        #endregion Chart
        #region Общие (комиссия, другие общие настройки)


        // ComissionCommon
        model.ComissionCommon.ComisModelList = _model.ComissionCommon.ComisModelList;
        // ComisModelList is assigned, not copied element by element, so model ends up holding
        // whatever object the working copy held.
        model.ComissionCommon.UseComisForProfitLoss = _model.ComissionCommon.UseComisForProfitLoss;
        model.ComissionCommon.UsePerconalSettingComis = _model.ComissionCommon.UsePerconalSettingComis;

        // CommonSetting
        model.CommonSetting.IsAddTradesHandRobot = _model.CommonSetting.IsAddTradesHandRobot;
        // These two common flags close the copy. No other CommonSetting field is transferred here.
        model.CommonSetting.IsClosePosAfterStopRobot = _model.CommonSetting.IsClosePosAfterStopRobot;

        #endregion комиссия, другие общие настройки
    }

    /// <summary>Обнаружено ли измененние данных о графике</summary>
    /// <returns>true - есть изменения</returns>
    public Boolean ChagneParam(ScriptSolution.Model.OrderOpenCloseTypeModel model)
    {
        // This reports a change when the use-period flag differs, or when the time of day of the
        // start or end differs, whatever the flag's state. Dates are ignored: start 01.01 10:00
        // against 02.01 10:00 counts as unchanged here, while SaveInitialSettings would set Tag
        // for the same pair. It must run before SaveInitialSettings overwrites model, or it always
        // returns false.
        if (model.ChartService.IsUseTimePeriodForDataCandle != _model.ChartService.IsUseTimePeriodForDataCandle ||
           (model.ChartService.StartTimePeriodForDataCandle.TimeOfDay != _model.ChartService.StartTimePeriodForDataCandle.TimeOfDay
            || model.ChartService.EndTimePeriodForDataCandle.TimeOfDay != _model.ChartService.EndTimePeriodForDataCandle.TimeOfDay))
        {
            return true;
        }

        return false;
    }

    #region Событие выбора Control (меню переключения настроек)

    /// <summary>
    /// Toggles the opening-orders panel. The header takes the theme's expanded colour when the
    /// panel opens and the default foreground when it closes. The panel's current Visibility is the
    /// only state, so a panel that is Hidden rather than Collapsed goes to Collapsed on the first
    /// click.
    /// </summary>
    private void TwiOpenOrders_Click(object sender, RoutedEventArgs e)
    {
        // Only Collapsed counts as closed here. Any other state, including Visible, takes the
        // collapse branch.
        if (UcOpenOrders.Visibility == Visibility.Collapsed)
        {
            // The colour key is read from the current theme's dictionary at every click, so a
            // theme switch shows up on the next toggle.
            TwiOpenOrders.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));

            UcOpenOrders.Visibility = Visibility.Visible;
        }
        else
        {
            TwiOpenOrders.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));

            UcOpenOrders.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Same toggle for the closing-orders panel. SetCollapsedRm leaves this panel Visible, so the
    /// first click after that view collapses it.
    /// </summary>
    private void TwiCloseOrders_Click(object sender, RoutedEventArgs e)
    {
        if (UcCloseOrders.Visibility == Visibility.Collapsed)
        {
            TwiCloseOrders.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));

            UcCloseOrders.Visibility = Visibility.Visible;
        }
        else
        {
            TwiCloseOrders.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));

            UcCloseOrders.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Same toggle for the activation/deactivation panel, reading the colours
    /// "Ex-Spoiler-Foreground-Expanded" and "Foreground-Default" from the current theme.
    /// </summary>
    private void TwiActiveDeactiveOrders_Click(object sender, RoutedEventArgs e)
    {
        if (UcActivateDeactivate.Visibility == Visibility.Collapsed)
        {
            TwiActiveDeactiveOrders.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));

            UcActivateDeactivate.Visibility = Visibility.Visible;
        }
        else
        {
            TwiActiveDeactiveOrders.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));

            UcActivateDeactivate.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Same toggle for the chart panel. The header is hidden by most SetCollapsed* views, so this
    /// runs only where TwiChart stays visible.
    /// </summary>
    private void TwiChart_Click(object sender, RoutedEventArgs e)
    {
        if (UcChart.Visibility == Visibility.Collapsed)
        {
            TwiChart.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));

            UcChart.Visibility = Visibility.Visible;
        }
        else
        {
            TwiChart.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));

            UcChart.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Same toggle for the common panel, whose header stays visible after SetCollapsedTest but is
    /// hidden by the RM, test-glass, copy-deals and portfolio-testing views.
    /// </summary>
    private void TwiCommon_Click(object sender, RoutedEventArgs e)
    {
        if (UcCommon.Visibility == Visibility.Collapsed)
        {
            TwiCommon.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-Spoiler-Foreground-Expanded"].ToString()));

            UcCommon.Visibility = Visibility.Visible;
        }
        else
        {
            TwiCommon.Foreground = new SolidColorBrush(
                (Color)ColorConverter.ConvertFromString(
                    ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Foreground-Default"].ToString()));

            UcCommon.Visibility = Visibility.Collapsed;
        }
    }

    #endregion Событие выбора Control (меню переключения настроек)

    #endregion Методы

}
