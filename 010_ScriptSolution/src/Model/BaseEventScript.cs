/*
 * Lets a script reach its host through events: each Raise_ method hands its arguments to whatever
 * handlers are attached. The two void raisers do nothing when no handler is attached, while the
 * timeframe raiser returns the series its handler supplies.
 */
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.CommonSettings.Trading;
using BelbeNor.Table;

namespace ScriptSolution.Model;
public class BaseEventScript
{
    public delegate void SomethingHappened(InnerClassForTranslateParam something, BaseRobotModel robot);
    public event SomethingHappened OnSomething = null!;
    public void Raise_OnSomething(InnerClassForTranslateParam something, BaseRobotModel robot)
    {
        OnSomething?.Invoke(something, robot);
    }

    public delegate ICandlesSeries GetTimeFrame(string symbol, string classcode, int timeFramePeriod, EnumTimeFrame typeTimeFrame);
    public event GetTimeFrame OnGetTimeFrame = null!;
    public ICandlesSeries Raise_OnGetTimeFrame(string symbol, string classcode, int timeFramePeriod, EnumTimeFrame typeTimeFrame)
    {
        // Unlike the void raisers, this calls the delegate directly, so a handler must be attached
        // first; with several handlers, only the last one's result comes back.
        return OnGetTimeFrame(symbol, classcode, timeFramePeriod, typeTimeFrame);
    }

    public delegate void SubscribeSybmols(List<ISecurity> symbols);
    public event SubscribeSybmols OnSubscribeSybmols = null!;
    public void Raise_SubscribeSybmols(List<ISecurity> symbols)
    {
        OnSubscribeSybmols?.Invoke(symbols);
    }

    /// <summary>
    /// The host answers with the commission that applies to the instrument.
    /// </summary>
    public delegate ComissionSettingModel GetComission(string symbol, string classcode);
    public event GetComission OnGetComission = null!;
}
