using System;
using System.Windows.Threading;
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.Interfaces;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.CommonSettings;
using BelbeNor.Config;
using BelbeNor.Robot;
using BelbeNor.Table;

namespace ScriptSolution;
/// <summary>
/// Base of every robot script. MainLogikSetting hands it the robot, its data and the host services,
/// then calls Execute. Orders, logs and alerts leave the script as commands raised on
/// Brm.EventBaseScript.
/// </summary>
public class Script
{
    /// <summary>
    /// Индикаторы, которые скрипт может создать через CreateIndicator
    /// </summary>
    public enum EnumIndicators
    {
        MovingAvarage,
        Alligator,
        PriceChannel,
        Ama,
        ParabolicSar,
        Stochastic,
        Fractals,
        FractalsDotted,
        Ichimoku,
        Macd,
        Osma,
        Atr,
        Rsi,
        WilliamsPercentsR,
        Cci,
        BollinderBands,
        Ao,
        Ac,
        Trix,
        Adx,
        Adx2,
        DiPlus,
        Ad,
        VolBuySell,
        ChaikinOscillator,
        ChaikinVolatility,
        Volume,
        CumulVolume,
        Pivot,
        Momentum,
        MFI,
        Vwap,
        Envelopes,
        BullsPower,
        BearsPower,
        RVI,
        ROC
    }

    /// <summary>
    /// Source of a combo-box parameter's items, stored by name in ParamOptimization.MethodName.
    /// </summary>
    public enum EnumTypeGetIEnumerable
    {
    }

    /// <summary>
    /// Dispatcher of the main window; scripts that touch views post to it.
    /// </summary>
    protected Dispatcher MainDispatcher;

    public IService Service { get; set; }

    public BaseRobotModel Brm { get; set; }

    public ICandlesSeries Candles { get; set; }

    public FinInfoInstrument FinInfo { get; set; }

    public TableDataModulModel AllTables { get; set; }

    public MainSettingsModel MainSettings { get; set; }

    /// <summary>
    /// Index of the last bar of the robot's candles at this calculation.
    /// </summary>
    public int IndexBar { get; set; }

    public void SetDispatcher(Dispatcher dispatcher)
    {
        MainDispatcher = dispatcher;
    }

    /// <summary>
    /// Called just before Execute: takes the robot and sets the current bar index on the script and
    /// on the robot.
    /// </summary>
    public void SetParam(BaseRobotModel brm)
    {
        Brm = brm;
        IndexBar = Candles == null ? 0 : Candles.CandleCount - 1;
        brm.IndexBar = IndexBar;
    }

    /// <summary>
    /// The script's calculation, run once per call of MainLogikSetting.
    /// </summary>
    public virtual void Execute()
    {
    }

    private void Send(InnerClassForTranslateParam command)
    {
        Brm.EventBaseScript.Raise_OnSomething(command, Brm);
    }

    /// <summary>
    /// Пишет сообщение в лог робота
    /// </summary>
    public void AddLogRobot(string message)
    {
        Send(new InnerClassForTranslateParam { TypeCommand = Cfg.EnumTypeCommand.AddMessageInLog, Signal = message });
    }

    /// <summary>
    /// Отправляет уведомление из скрипта
    /// </summary>
    public void SendAlert(string message)
    {
        Send(new InnerClassForTranslateParam { TypeCommand = Cfg.EnumTypeCommand.SendSignal, Signal = message });
    }

    /// <summary>
    /// Снятие заявки; the order is stamped with the server time of the kill.
    /// </summary>
    public virtual void KillOrder(IOrders order)
    {
        order.DateTimeKill = Service.ServerTime;
        Send(new InnerClassForTranslateParam { TypeCommand = Cfg.EnumTypeCommand.KillOrder, Order = order });
    }

    /// <summary>
    /// Снятие стоп-заявки; the stop order is stamped with the server time of the kill.
    /// </summary>
    public virtual void KillStopOrder(IStop stopOrder)
    {
        stopOrder.DateTimeKill = Service.ServerTime;
        Send(new InnerClassForTranslateParam { TypeCommand = Cfg.EnumTypeCommand.KillStopOrder, StopOrder = stopOrder });
    }

    /// <summary>
    /// Sends one order straight to the terminal (the OpenPosition command). A market order goes out
    /// as the Market type whatever TypeOrders says. Returns the id the terminal gave the order.
    /// </summary>
    public string SendOrder(SimpleOrderModel order)
    {
        var command = new InnerClassForTranslateParam
        {
            TypeCommand = Cfg.EnumTypeCommand.OpenPosition,
            Operation = order.IsBuy ? EnumOperation.Buy : EnumOperation.Sell,
            Symbol = order.Symbol,
            ClassCode = order.ClassCode,
            Account = order.Account,
            ClientCode = order.ClientCode,
            Lot = order.Qty,
            IsMarket = order.IsMarket,
            TypeOrders = order.IsMarket ? CfgBelbeNor.EnumTypeOrders.Market : order.TypeOrders,
            OrderPrice = order.OrderPrice,
            StopOrderPrice = order.StopPrice,
            StopFilled = order.StopFilled,
            TrallingProfitPriceActivation = order.TrallingPriceActivation,
            TrallingProfitOtstupFromMinMax = order.TrallingOtstup,
            TrallingProfitIsPercentsFromMinMax = order.IsPercentTrallingOtstup,
            TrallingProfitSpred = order.TrallingSpred,
            TrallingProfitIsPercentsSpred = order.IsPercentTrallingSpred,
            Signal = string.IsNullOrEmpty(order.UserParam) ? order.Comment : order.UserParam
        };
        Send(command);
        return command.IdSimpleOrder;
    }

    /// <summary>
    /// Money needed for one unit of the instrument at the price: price / MinStep * PointCost, the
    /// valuation the statistics use; the price itself when the step or its cost is unknown.
    /// </summary>
    public double GetFullCost(IFinInfoInstrument finInfo, double price)
    {
        var sec = finInfo.Security;
        if (sec == null || sec.MinStep < CfgBelbeNor.MyEpsilon || sec.PointCost < CfgBelbeNor.MyEpsilon)
            return price;
        return price / sec.MinStep * sec.PointCost;
    }

    /// <summary>
    /// Price written on a script order: the close of the bar on the instrument's candles; for a
    /// market order of a robot trading for real, the instrument's last price when there is one.
    /// </summary>
    public double PriceForOrders(int bar, string symbol, string classCode, bool isMarket, bool isOpen)
    {
        FinInfoInstrument finInfo = FinInfo != null && FinInfo.Symbol == symbol && FinInfo.ClassCode == classCode ? FinInfo : null;
        if (Brm != null && finInfo == null)
        {
            foreach (var item in Brm.FinInfoBaseInstruments.ColFinInfoFromScript)
            {
                if (item.Symbol == symbol && item.ClassCode == classCode)
                    finInfo = item;
            }
        }
        if (finInfo == null)
            return 0;
        if (isMarket && Service != null && Service.IsRealAction && finInfo.Security != null && finInfo.Security.LastPrice > 0)
            return finInfo.Security.LastPrice;
        var close = finInfo.Candles.CloseSeries;
        if (close == null || close.Count == 0)
            return 0;
        return close[Math.Max(0, Math.Min(bar, close.Count - 1))];
    }
}
