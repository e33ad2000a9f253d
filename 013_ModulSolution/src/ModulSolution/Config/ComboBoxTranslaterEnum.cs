/*
 * Converts between the program's settings enums and the text shown for them in combo boxes. Each
 * enum has a group of methods: one lists its values minus any the caller excludes, one turns shown
 * text back into a value, and one turns a value into text. In both directions the text comes from
 * LanguageModel.GetString with a fixed key per value, so the two conversion methods of a group
 * must use the same key for each value if a round trip is to give back the starting value.
 * Text-to-value methods test keys in order and return the chain's last value for any text that
 * matched nothing. Value-to-text methods likewise give the last key for any value they don't name.
 */
using BelbeNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PRIVALIN.Resources;
namespace ModulSolution.Config;
/// <summary>
/// The class has no fields or constructor of its own. Each result depends only on the argument and
/// on what LanguageModel.GetString returns at the time of the call.
/// </summary>
public class ComboBoxTranslaterEnum
{
    /// <summary>
    /// Trading mode values for combobox
    /// </summary>
    /// <param name="excludeValues">Exclude item</param>
    public IList<EnumTradingMode> GetTradingMode(params EnumTradingMode[] excludeValues)
    {
        // Except acts as a set difference. The result keeps the order Enum.GetValues gives (sorted
        // by underlying value, read as unsigned), drops repeats, and ignores excluded values that
        // are not present. With no arguments every member comes back. Passing a null array makes
        // Except throw ArgumentNullException. Example: excluding Paper returns every member but
        // Paper.
        return Enum.GetValues(typeof(EnumTradingMode)).Cast<EnumTradingMode>().Except(excludeValues).ToList();
    }

    /// <summary>
    /// Only the Paper text is tested, using ordinal, case-sensitive string equality, so any other
    /// text yields Real. Example: if GetString("LETMKPaperKey") returned "Paper", then "paper"
    /// would map to Real.
    /// </summary>
    public EnumTradingMode GetTradingModeEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETMKPaperKey")) return EnumTradingMode.Paper;
        else return EnumTradingMode.Real;
    }
    /// <summary>
    /// Every value other than Paper, including a number cast to EnumTradingMode that names no
    /// member, is shown with the Real text. Such a value therefore parses back as Real.
    /// </summary>
    public string GetTradingModeString(EnumTradingMode tradingType)
    {
        if (tradingType == EnumTradingMode.Paper) return LanguageModel.GetString("LETMKPaperKey");
        else return LanguageModel.GetString("LETMKRealKey");
    }
    /// <summary>
    /// Excluding a value here only removes it from the list. GetEnumTradingTypeEnum still maps any
    /// unmatched text to LongAndShort, even when LongAndShort was excluded.
    /// </summary>
    public IList<EnumTradingType> GetTradingTypeValues(params EnumTradingType[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTradingType)).Cast<EnumTradingType>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Long is tested before Short; this order matters only if both keys gave the same text, in
    /// which case that text maps to Long. Anything else, the LongAndShort text included, falls
    /// through to LongAndShort without its key ever being read.
    /// </summary>
    public EnumTradingType GetEnumTradingTypeEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETTKLongKey")) return EnumTradingType.Long;
        else if (tradingType == LanguageModel.GetString("LETTKShortKey")) return EnumTradingType.Short;
        return EnumTradingType.LongAndShort;
    }
    /// <summary>
    /// Uses the same three keys in the same pairing as GetEnumTradingTypeEnum. Value to text and
    /// back returns Long, Short or LongAndShort unchanged, as long as the three texts differ.
    /// </summary>
    public string GetEnumTradingTypeString(EnumTradingType tradingType)
    {
        if (tradingType == EnumTradingType.Long) return LanguageModel.GetString("LETTKLongKey");
        else if (tradingType == EnumTradingType.Short) return LanguageModel.GetString("LETTKShortKey");
        return LanguageModel.GetString("LETTKLongAndShortKey");
    }
    /// <summary>
    /// Three public methods share the name GetEnumTimeFrame and differ only in the params element
    /// type: EnumTimeFrame, EnumTimeFrameDownLoad and EnumTypeChange. The compiler picks one by the
    /// type of the values passed. A call with no arguments fits all three and does not compile, so
    /// to get every value, pass an empty array of the wanted enum type.
    /// </summary>
    public IList<EnumTimeFrame> GetEnumTimeFrame(params EnumTimeFrame[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTimeFrame)).Cast<EnumTimeFrame>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Eight keys are tested in the order NotUse, Tick, Second, Minute, Day, Week, Month, Darvas,
    /// with Darvas matched by the LETFKDomQshKey text. Text matching none of them, the
    /// LETFKAllTimeFrameKey text among it, returns AllTimeFrame. Each failed test calls GetString
    /// again, so the AllTimeFrame text takes eight lookups.
    /// </summary>
    public EnumTimeFrame GetEnumTimeFrameEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETFKNotUseKey")) return EnumTimeFrame.NotUse;
        else if (tradingType == LanguageModel.GetString("LETFKTickKey")) return EnumTimeFrame.Tick;
        else if (tradingType == LanguageModel.GetString("LETFKSecondKey")) return EnumTimeFrame.Second;
        else if (tradingType == LanguageModel.GetString("LETFKMinuteKey")) return EnumTimeFrame.Minute;
        else if (tradingType == LanguageModel.GetString("LETFKDayKey")) return EnumTimeFrame.Day;
        else if (tradingType == LanguageModel.GetString("LETFKWeekKey")) return EnumTimeFrame.Week;
        else if (tradingType == LanguageModel.GetString("LETFKMonthKey")) return EnumTimeFrame.Month;
        else if (tradingType == LanguageModel.GetString("LETFKDomQshKey")) return EnumTimeFrame.Darvas;
        return EnumTimeFrame.AllTimeFrame;
    }
    /// <summary>
    /// The named values use the same keys as GetEnumTimeFrameEnum, pair by pair, Darvas included.
    /// Any value not named, AllTimeFrame or an undefined cast, gets the AllTimeFrame text, which
    /// the parse method in turn maps to AllTimeFrame.
    /// </summary>
    public string GetEnumTimeFrameString(EnumTimeFrame tradingType)
    {
        if (tradingType == EnumTimeFrame.NotUse) return LanguageModel.GetString("LETFKNotUseKey");
        else if (tradingType == EnumTimeFrame.Tick) return LanguageModel.GetString("LETFKTickKey");
        else if (tradingType == EnumTimeFrame.Second) return LanguageModel.GetString("LETFKSecondKey");
        else if (tradingType == EnumTimeFrame.Minute) return LanguageModel.GetString("LETFKMinuteKey");
        else if (tradingType == EnumTimeFrame.Day) return LanguageModel.GetString("LETFKDayKey");
        else if (tradingType == EnumTimeFrame.Week) return LanguageModel.GetString("LETFKWeekKey");
        else if (tradingType == EnumTimeFrame.Month) return LanguageModel.GetString("LETFKMonthKey");
        else if (tradingType == EnumTimeFrame.Darvas) return LanguageModel.GetString("LETFKDomQshKey");
        return LanguageModel.GetString("LETFKAllTimeFrameKey");
    }
    /// <summary>
    /// This overload is chosen when the arguments are EnumTimeFrameDownLoad values. Its name does
    /// not contain the enum's name, so callers reach it by argument type alone.
    /// </summary>
    public IList<EnumTimeFrameDownLoad> GetEnumTimeFrame(params EnumTimeFrameDownLoad[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTimeFrameDownLoad)).Cast<EnumTimeFrameDownLoad>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Eleven keys, Ticks through Week, are tested in order. Month has no test of its own and is
    /// returned both for the Month text and for any text that matched nothing. Example: the
    /// LETDKHour2Key text fails the first seven tests and returns Hour2 on the eighth.
    /// </summary>
    public EnumTimeFrameDownLoad GetEnumTimeFrameDownLoadEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETDKTicksKey")) return EnumTimeFrameDownLoad.Ticks;
        else if (tradingType == LanguageModel.GetString("LETDKMinutes1Key")) return EnumTimeFrameDownLoad.Minutes1;
        else if (tradingType == LanguageModel.GetString("LETDKMinutes5Key")) return EnumTimeFrameDownLoad.Minutes5;
        else if (tradingType == LanguageModel.GetString("LETDKMinutes10Key")) return EnumTimeFrameDownLoad.Minutes10;
        else if (tradingType == LanguageModel.GetString("LETDKMinutes15Key")) return EnumTimeFrameDownLoad.Minutes15;
        else if (tradingType == LanguageModel.GetString("LETDKMinutes30Key")) return EnumTimeFrameDownLoad.Minutes30;
        else if (tradingType == LanguageModel.GetString("LETDKHour1Key")) return EnumTimeFrameDownLoad.Hour1;
        else if (tradingType == LanguageModel.GetString("LETDKHour2Key")) return EnumTimeFrameDownLoad.Hour2;
        else if (tradingType == LanguageModel.GetString("LETDKHour4Key")) return EnumTimeFrameDownLoad.Hour4;
        else if (tradingType == LanguageModel.GetString("LETDKDayKey")) return EnumTimeFrameDownLoad.Day;
        else if (tradingType == LanguageModel.GetString("LETDKWeekKey")) return EnumTimeFrameDownLoad.Week;
        return EnumTimeFrameDownLoad.Month;
    }
    /// <summary>
    /// Pairs each value with the key its parse method tests for it. Month and any value not listed
    /// get LETDKMonthKey, so a round trip through both methods returns the starting value for Ticks
    /// through Month.
    /// </summary>
    public string GetEnumTimeFrameDownLoadString(EnumTimeFrameDownLoad tradingType)
    {
        if (tradingType == EnumTimeFrameDownLoad.Ticks) return LanguageModel.GetString("LETDKTicksKey");
        else if (tradingType == EnumTimeFrameDownLoad.Minutes1) return LanguageModel.GetString("LETDKMinutes1Key");
        else if (tradingType == EnumTimeFrameDownLoad.Minutes5) return LanguageModel.GetString("LETDKMinutes5Key");
        else if (tradingType == EnumTimeFrameDownLoad.Minutes10) return LanguageModel.GetString("LETDKMinutes10Key");
        else if (tradingType == EnumTimeFrameDownLoad.Minutes15) return LanguageModel.GetString("LETDKMinutes15Key");
        else if (tradingType == EnumTimeFrameDownLoad.Minutes30) return LanguageModel.GetString("LETDKMinutes30Key");
        else if (tradingType == EnumTimeFrameDownLoad.Hour1) return LanguageModel.GetString("LETDKHour1Key");
        else if (tradingType == EnumTimeFrameDownLoad.Hour2) return LanguageModel.GetString("LETDKHour2Key");
        else if (tradingType == EnumTimeFrameDownLoad.Hour4) return LanguageModel.GetString("LETDKHour4Key");
        else if (tradingType == EnumTimeFrameDownLoad.Day) return LanguageModel.GetString("LETDKDayKey");
        else if (tradingType == EnumTimeFrameDownLoad.Week) return LanguageModel.GetString("LETDKWeekKey");
        return LanguageModel.GetString("LETDKMonthKey");
    }
    /// <summary>
    /// This is the third GetEnumTimeFrame overload, picked when EnumTypeChange values are passed.
    /// The enum's parse and format methods follow it under their own names.
    /// </summary>
    public IList<EnumTypeChange> GetEnumTimeFrame(params EnumTypeChange[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTypeChange)).Cast<EnumTypeChange>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Only PricePoints and PriceCurrency are tested. Percents is the answer for its own text and
    /// for any unmatched text, so unrecognised input becomes Percents rather than raising an error.
    /// </summary>
    public EnumTypeChange GetEnumTypeChangeEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETCKPricePointsKey")) return EnumTypeChange.PricePoints;
        else if (tradingType == LanguageModel.GetString("LETCKPriceCurrencyKey")) return EnumTypeChange.PriceCurrency;
        return EnumTypeChange.Percents;
    }
    /// <summary>
    /// An undefined cast value falls to the last line and is shown with the Percents text. Parsing
    /// that text then yields Percents, not the original number.
    /// </summary>
    public string GetEnumTypeChangeString(EnumTypeChange tradingType)
    {
        if (tradingType == EnumTypeChange.PricePoints) return LanguageModel.GetString("LETCKPricePointsKey");
        else if (tradingType == EnumTypeChange.PriceCurrency) return LanguageModel.GetString("LETCKPriceCurrencyKey");
        return LanguageModel.GetString("LETCKPercentsKey");
    }
    /// <summary>
    /// ToList builds a new list on every call, so a caller can change the returned list without
    /// affecting later calls.
    /// </summary>
    public IList<EnumSymbolTest> GetEnumSymbolTest(params EnumSymbolTest[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumSymbolTest)).Cast<EnumSymbolTest>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Unknown is tested first, then Stock. Futures is the fallback, so text that matched nothing
    /// reads as Futures, not Unknown.
    /// </summary>
    public EnumSymbolTest GetEnumSymbolTestEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LESTKUnknownKey")) return EnumSymbolTest.Unknown;
        else if (tradingType == LanguageModel.GetString("LESTKStockKey")) return EnumSymbolTest.Stock;
        return EnumSymbolTest.Futures;
    }
    /// <summary>
    /// Mirrors GetEnumSymbolTestEnum key for key. Any value other than Unknown or Stock gets the
    /// Futures text.
    /// </summary>
    public string GetEnumSymbolTestString(EnumSymbolTest tradingType)
    {
        if (tradingType == EnumSymbolTest.Unknown) return LanguageModel.GetString("LESTKUnknownKey");
        else if (tradingType == EnumSymbolTest.Stock) return LanguageModel.GetString("LESTKStockKey");
        return LanguageModel.GetString("LESTKFuturesKey");
    }
    public IList<EnumRiskTypeChange> GetEnumRiskTypeChange(params EnumRiskTypeChange[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumRiskTypeChange)).Cast<EnumRiskTypeChange>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// The LERTCKMoneyRealKey text maps to PersentMoney, and GetEnumRiskTypeChangeString gives
    /// PersentMoney that same key, so the pair round-trips. Count is returned for the
    /// LERTCKCountKey text and for anything unmatched.
    /// </summary>
    public EnumRiskTypeChange GetEnumRiskTypeChangeEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LERTCKMoneyKey")) return EnumRiskTypeChange.Money;
        else if (tradingType == LanguageModel.GetString("LERTCKMoneyRealKey")) return EnumRiskTypeChange.PersentMoney;
        else if (tradingType == LanguageModel.GetString("LERTCKRublesKey")) return EnumRiskTypeChange.Rubles;
        else if (tradingType == LanguageModel.GetString("LERTCKPercentsKey")) return EnumRiskTypeChange.Percents;
        else if (tradingType == LanguageModel.GetString("LERTCKStepsKey")) return EnumRiskTypeChange.Steps;
        return EnumRiskTypeChange.Count;
    }
    /// <summary>
    /// Tests five named values, then gives LERTCKCountKey to everything else. Example: Rubles fails
    /// the Money and PersentMoney tests and returns the LERTCKRublesKey text on the third.
    /// </summary>
    public string GetEnumRiskTypeChangeString(EnumRiskTypeChange tradingType)
    {
        if (tradingType == EnumRiskTypeChange.Money) return LanguageModel.GetString("LERTCKMoneyKey");
        else if (tradingType == EnumRiskTypeChange.PersentMoney) return LanguageModel.GetString("LERTCKMoneyRealKey");
        else if (tradingType == EnumRiskTypeChange.Rubles) return LanguageModel.GetString("LERTCKRublesKey");
        else if (tradingType == EnumRiskTypeChange.Percents) return LanguageModel.GetString("LERTCKPercentsKey");
        else if (tradingType == EnumRiskTypeChange.Steps) return LanguageModel.GetString("LERTCKStepsKey");
        return LanguageModel.GetString("LERTCKCountKey");
    }
    public IList<EnumStopsTypePriceStrartCalculationMiddle> GetEnumStopsTypePriceStrartCalculationMiddle(params EnumStopsTypePriceStrartCalculationMiddle[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumStopsTypePriceStrartCalculationMiddle)).Cast<EnumStopsTypePriceStrartCalculationMiddle>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// The LESTPSCMKSignalPriceKey text maps to SingalPrice. MiddlePrice is the fallback and is
    /// also what its own text parses to.
    /// </summary>
    public EnumStopsTypePriceStrartCalculationMiddle GetEnumStopsTypePriceStrartCalculationMiddleEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LESTPSCMKSignalPriceKey")) return EnumStopsTypePriceStrartCalculationMiddle.SingalPrice;
        else if (tradingType == LanguageModel.GetString("LESTPSCMKTradePriceKey")) return EnumStopsTypePriceStrartCalculationMiddle.TradePrice;
        return EnumStopsTypePriceStrartCalculationMiddle.MiddlePrice;
    }
    /// <summary>
    /// Uses the same key for each value as the parse method above. Any value other than SingalPrice
    /// or TradePrice gets the MiddlePrice text.
    /// </summary>
    public string GetEnumStopsTypePriceStrartCalculationMiddleString(EnumStopsTypePriceStrartCalculationMiddle tradingType)
    {
        if (tradingType == EnumStopsTypePriceStrartCalculationMiddle.SingalPrice) return LanguageModel.GetString("LESTPSCMKSignalPriceKey");
        else if (tradingType == EnumStopsTypePriceStrartCalculationMiddle.TradePrice) return LanguageModel.GetString("LESTPSCMKTradePriceKey");
        return LanguageModel.GetString("LESTPSCMKMiddlePriceKey");
    }
    public IList<EnumStopOrders> GetEnumStopOrders(params EnumStopOrders[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumStopOrders)).Cast<EnumStopOrders>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Five keys are tested in order before the fallback. StopAndTrallinProfit has no test of its
    /// own and is returned both for its text and for any unmatched text.
    /// </summary>
    public EnumStopOrders GetEnumStopOrdersEnum(string tradingType)
    {
        // The LinkedOrder key maps to StopAndProfit. The reverse method uses the same pairing, so
        // the round trip holds.
        if (tradingType == LanguageModel.GetString("LESOKStopOrderNotUseKey")) return EnumStopOrders.NotUse;
        else if (tradingType == LanguageModel.GetString("LESOKStopLimitKey")) return EnumStopOrders.StopLimit;
        else if (tradingType == LanguageModel.GetString("LESOKTakeProfitLimitOrderKey")) return EnumStopOrders.TakeProfitLimitOrder;
        else if (tradingType == LanguageModel.GetString("LESOKLinkedOrderKey")) return EnumStopOrders.StopAndProfit;
        else if (tradingType == LanguageModel.GetString("LESOKTrallingProfitKey")) return EnumStopOrders.TrallingProfit;
        return EnumStopOrders.StopAndTrallinProfit;
    }
    /// <summary>
    /// Each of the five named values gets the key its parse method tests. Every other value,
    /// StopAndTrallinProfit included, gets LESOKStopAndTrallinProfitKey.
    /// </summary>
    public string GetEnumStopOrdersString(EnumStopOrders tradingType)
    {
        if (tradingType == EnumStopOrders.NotUse) return LanguageModel.GetString("LESOKStopOrderNotUseKey");
        else if (tradingType == EnumStopOrders.StopLimit) return LanguageModel.GetString("LESOKStopLimitKey");
        else if (tradingType == EnumStopOrders.TakeProfitLimitOrder) return LanguageModel.GetString("LESOKTakeProfitLimitOrderKey");
        else if (tradingType == EnumStopOrders.StopAndProfit) return LanguageModel.GetString("LESOKLinkedOrderKey");
        else if (tradingType == EnumStopOrders.TrallingProfit) return LanguageModel.GetString("LESOKTrallingProfitKey");
        return LanguageModel.GetString("LESOKStopAndTrallinProfitKey");
    }
    public IList<EnumRiskAction> GetEnumRiskAction(params EnumRiskAction[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumRiskAction)).Cast<EnumRiskAction>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// PausaBars and PausaSeconds are matched by the LERAPauseBarsKey and LERAPauseSecondsKey
    /// texts. StopToEndTimeRisk is the fallback for its own text and any unmatched text.
    /// </summary>
    public EnumRiskAction GetEnumRiskActionEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LERAPauseBarsKey")) return EnumRiskAction.PausaBars;
        else if (tradingType == LanguageModel.GetString("LERAPauseSecondsKey")) return EnumRiskAction.PausaSeconds;
        else if (tradingType == LanguageModel.GetString("LERAStopToEndDayKey")) return EnumRiskAction.StopToEndDay;
        return EnumRiskAction.StopToEndTimeRisk;
    }
    /// <summary>
    /// Each named value gets the same key its parse method tests. Any value not named gets the
    /// StopToEndTimeRisk text.
    /// </summary>
    public string GetEnumRiskActionString(EnumRiskAction tradingType)
    {
        if (tradingType == EnumRiskAction.PausaBars) return LanguageModel.GetString("LERAPauseBarsKey");
        else if (tradingType == EnumRiskAction.PausaSeconds) return LanguageModel.GetString("LERAPauseSecondsKey");
        else if (tradingType == EnumRiskAction.StopToEndDay) return LanguageModel.GetString("LERAStopToEndDayKey");
        return LanguageModel.GetString("LERAStopToEndTimeRiskKey");
    }
    public IList<EnumRisk> GetEnumRisk(params EnumRisk[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumRisk)).Cast<EnumRisk>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Twenty-one keys are tested in a fixed order, with CounProfitTradesByPeriod as the fallback.
    /// Each test calls GetString afresh, so the fallback text takes 21 lookups. The order matters
    /// only if two keys yield the same text; then the earlier branch wins, for example DrowDawn
    /// before DrowDawnFix.
    /// </summary>
    public EnumRisk GetEnumRiskEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LERKChangeByAccountKey")) return EnumRisk.ChangeByAccount;
        else if (tradingType == LanguageModel.GetString("LERKDrowDawnByAccountKey")) return EnumRisk.DrowDawnByAccount;
        else if (tradingType == LanguageModel.GetString("LERKDrowDawnKey")) return EnumRisk.DrowDawn;
        else if (tradingType == LanguageModel.GetString("LERKDrowDawnFixKey")) return EnumRisk.DrowDawnFix;
        else if (tradingType == LanguageModel.GetString("LERKDrowDawnRealKey")) return EnumRisk.DrowDawnReal;
        else if (tradingType == LanguageModel.GetString("LERKProfitKey")) return EnumRisk.Profit;
        else if (tradingType == LanguageModel.GetString("LERKProfitFixKey")) return EnumRisk.ProfitFix;
        else if (tradingType == LanguageModel.GetString("LERKProfitRealKey")) return EnumRisk.ProfitReal;
        else if (tradingType == LanguageModel.GetString("LERKTrallingProfitKey")) return EnumRisk.TrallingProfit;
        else if (tradingType == LanguageModel.GetString("LERKDefenseProfitKey")) return EnumRisk.DefenseProfit;
        else if (tradingType == LanguageModel.GetString("LERKTrallingProfitRealKey")) return EnumRisk.TrallingProfitReal;
        else if (tradingType == LanguageModel.GetString("LERKDefenseProfitFactKey")) return EnumRisk.DefenseProfitFact;
        else if (tradingType == LanguageModel.GetString("LERKTrallingProfitFixKey")) return EnumRisk.TrallingProfitFix;
        else if (tradingType == LanguageModel.GetString("LERKDefenseProfitFixKey")) return EnumRisk.DefenseProfitFix;
        else if (tradingType == LanguageModel.GetString("LERKCountTradesKey")) return EnumRisk.CountTrades;
        else if (tradingType == LanguageModel.GetString("LERKCountLossTradesKey")) return EnumRisk.CountLossTrades;
        else if (tradingType == LanguageModel.GetString("LERKCountLossTradesSeriesKey")) return EnumRisk.CountLossTradesSeries;
        else if (tradingType == LanguageModel.GetString("LERKCountProfitTradesSeriesKey")) return EnumRisk.CountProfitTradesSeries;
        else if (tradingType == LanguageModel.GetString("LERKLossByPeriodKey")) return EnumRisk.LossByPeriod;
        else if (tradingType == LanguageModel.GetString("LERKCountTradesSeriesByPeriodKey")) return EnumRisk.CountTradesSeriesByPeriod;
        else if (tradingType == LanguageModel.GetString("LERKProfitByPeriodKey")) return EnumRisk.ProfitByPeriod;
        return EnumRisk.CounProfitTradesByPeriod;
    }


    /// <summary>
    /// Mirrors the parse chain branch for branch. A member added to EnumRisk without a branch here
    /// and in GetEnumRiskEnum would be shown with the CounProfitTradesByPeriod text and parse back
    /// as CounProfitTradesByPeriod.
    /// </summary>
    public string GetEnumRiskString(EnumRisk tradingType)
    {
        if (tradingType == EnumRisk.ChangeByAccount) return LanguageModel.GetString("LERKChangeByAccountKey");
        else if (tradingType == EnumRisk.DrowDawnByAccount) return LanguageModel.GetString("LERKDrowDawnByAccountKey");
        else if (tradingType == EnumRisk.DrowDawn) return LanguageModel.GetString("LERKDrowDawnKey");
        else if (tradingType == EnumRisk.DrowDawnFix) return LanguageModel.GetString("LERKDrowDawnFixKey");
        else if (tradingType == EnumRisk.DrowDawnReal) return LanguageModel.GetString("LERKDrowDawnRealKey");
        else if (tradingType == EnumRisk.Profit) return LanguageModel.GetString("LERKProfitKey");
        else if (tradingType == EnumRisk.ProfitFix) return LanguageModel.GetString("LERKProfitFixKey");
        else if (tradingType == EnumRisk.ProfitReal) return LanguageModel.GetString("LERKProfitRealKey");
        else if (tradingType == EnumRisk.TrallingProfit) return LanguageModel.GetString("LERKTrallingProfitKey");
        else if (tradingType == EnumRisk.DefenseProfit) return LanguageModel.GetString("LERKDefenseProfitKey");
        else if (tradingType == EnumRisk.TrallingProfitReal) return LanguageModel.GetString("LERKTrallingProfitRealKey");
        else if (tradingType == EnumRisk.DefenseProfitFact) return LanguageModel.GetString("LERKDefenseProfitFactKey");
        else if (tradingType == EnumRisk.TrallingProfitFix) return LanguageModel.GetString("LERKTrallingProfitFixKey");
        else if (tradingType == EnumRisk.DefenseProfitFix) return LanguageModel.GetString("LERKDefenseProfitFixKey");
        else if (tradingType == EnumRisk.CountTrades) return LanguageModel.GetString("LERKCountTradesKey");
        else if (tradingType == EnumRisk.CountLossTrades) return LanguageModel.GetString("LERKCountLossTradesKey");
        else if (tradingType == EnumRisk.CountLossTradesSeries) return LanguageModel.GetString("LERKCountLossTradesSeriesKey");
        else if (tradingType == EnumRisk.CountProfitTradesSeries) return LanguageModel.GetString("LERKCountProfitTradesSeriesKey");
        else if (tradingType == EnumRisk.LossByPeriod) return LanguageModel.GetString("LERKLossByPeriodKey");
        else if (tradingType == EnumRisk.CountTradesSeriesByPeriod) return LanguageModel.GetString("LERKCountTradesSeriesByPeriodKey");
        else if (tradingType == EnumRisk.ProfitByPeriod) return LanguageModel.GetString("LERKProfitByPeriodKey");
        return LanguageModel.GetString("LERKCounProfitTradesByPeriodKey");
    }
    public IList<EnumComission> GetEnumComission(params EnumComission[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumComission)).Cast<EnumComission>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Percents is matched by the LECKPercentKey text. FromVolume has no test and is the fallback
    /// for its own text and any unmatched text.
    /// </summary>
    public EnumComission GetEnumComissionEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LECKNotUseKey")) return EnumComission.NotUse;
        else if (tradingType == LanguageModel.GetString("LECKFixKey")) return EnumComission.Fix;
        else if (tradingType == LanguageModel.GetString("LECKMoneyKey")) return EnumComission.Money;
        else if (tradingType == LanguageModel.GetString("LECKPercentKey")) return EnumComission.Percents;
        return EnumComission.FromVolume;
    }
    /// <summary>
    /// FromVolume and any unnamed value use the LECKFromVolume key. The parse method never tests
    /// that key, so its text comes back as FromVolume only by falling through.
    /// </summary>
    public string GetEnumComissionString(EnumComission tradingType)
    {
        if (tradingType == EnumComission.NotUse) return LanguageModel.GetString("LECKNotUseKey");
        else if (tradingType == EnumComission.Fix) return LanguageModel.GetString("LECKFixKey");
        else if (tradingType == EnumComission.Money) return LanguageModel.GetString("LECKMoneyKey");
        else if (tradingType == EnumComission.Percents) return LanguageModel.GetString("LECKPercentKey");
        return LanguageModel.GetString("LECKFromVolume");
    }
    public IList<EnumCandle> GetEnumCandle(params EnumCandle[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumCandle)).Cast<EnumCandle>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Only the LECKCandle and LECKQsh texts are tested. ClasterTime is returned for every other
    /// text.
    /// </summary>
    public EnumCandle GetEnumCandleEnum(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LECKCandle")) return EnumCandle.Candle;
        else if (tradingType == LanguageModel.GetString("LECKQsh")) return EnumCandle.Qsh;
        return EnumCandle.ClasterTime;
    }
    /// <summary>
    /// ClasterTime and any undefined value get the LECKClasterTime text, which parses back as
    /// ClasterTime by the fallback.
    /// </summary>
    public string GetEnumCandleString(EnumCandle tradingType)
    {
        if (tradingType == EnumCandle.Candle) return LanguageModel.GetString("LECKCandle");
        else if (tradingType == EnumCandle.Qsh) return LanguageModel.GetString("LECKQsh");
        return LanguageModel.GetString("LECKClasterTime");
    }


    /// <summary>
    /// GetEnumCalculationPrice has three overloads: this list, a string parser and a value
    /// formatter. A call with one EnumCalculationPrice argument binds to the formatter, because C#
    /// prefers a method that fits without expanding params. To exclude a single value, pass it
    /// inside an array.
    /// </summary>
    public IList<EnumCalculationPrice> GetEnumCalculationPrice(params EnumCalculationPrice[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumCalculationPrice)).Cast<EnumCalculationPrice>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Tests Auto then FixMoney and falls back to FromScript, while the formatter tests Auto then
    /// FromScript and falls back to FixMoney. The orders differ, but each value has the same key in
    /// both methods, so the round trip holds for all three.
    /// </summary>
    public EnumCalculationPrice GetEnumCalculationPrice(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LECPAutoKey")) return EnumCalculationPrice.Auto;
        else if (tradingType == LanguageModel.GetString("LECPFixMoneyKey")) return EnumCalculationPrice.FixMoney;
        return EnumCalculationPrice.FromScript;
    }
    /// <summary>
    /// This overload is chosen for any single EnumCalculationPrice argument. An undefined value
    /// gets the FixMoney text and parses back as FixMoney.
    /// </summary>
    public string GetEnumCalculationPrice(EnumCalculationPrice tradingType)
    {
        if (tradingType == EnumCalculationPrice.Auto) return LanguageModel.GetString("LECPAutoKey");
        else if (tradingType == EnumCalculationPrice.FromScript) return LanguageModel.GetString("LECPFromScriptKey");
        return LanguageModel.GetString("LECPFixMoneyKey");
    }
    /// <summary>
    /// The same overload rule applies here: a single EnumTypePriceForMove argument reaches the
    /// string-returning overload, not this list. Pass an array to exclude one value.
    /// </summary>
    public IList<EnumTypePriceForMove> GetEnumTypePriceForMove(params EnumTypePriceForMove[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTypePriceForMove)).Cast<EnumTypePriceForMove>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Three price keys are tested in order. PriceLastOrder is the fallback for its own text and
    /// any unmatched text.
    /// </summary>
    public EnumTypePriceForMove GetEnumTypePriceForMove(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETPMKBidForSellOfferForBuyKey")) return EnumTypePriceForMove.BidForSellOfferForBuy;
        else if (tradingType == LanguageModel.GetString("LETPMKBidForBuyOfferForSellKey")) return EnumTypePriceForMove.BidForBuyOfferForSell;
        else if (tradingType == LanguageModel.GetString("LETPMKLastPriceKey")) return EnumTypePriceForMove.LastPrice;
        return EnumTypePriceForMove.PriceLastOrder;
    }
    /// <summary>
    /// Each value gets the key the parser tests for it. PriceLastOrder and any undefined value get
    /// LETPMKPriceLastOrderKey.
    /// </summary>
    public string GetEnumTypePriceForMove(EnumTypePriceForMove tradingType)
    {
        if (tradingType == EnumTypePriceForMove.BidForSellOfferForBuy) return LanguageModel.GetString("LETPMKBidForSellOfferForBuyKey");
        else if (tradingType == EnumTypePriceForMove.BidForBuyOfferForSell) return LanguageModel.GetString("LETPMKBidForBuyOfferForSellKey");
        else if (tradingType == EnumTypePriceForMove.LastPrice) return LanguageModel.GetString("LETPMKLastPriceKey");
        return LanguageModel.GetString("LETPMKPriceLastOrderKey");
    }
    /// <summary>
    /// A single EnumTypeOrder argument binds to the string-returning overload below, so an
    /// exclusion of one value must be passed as an array.
    /// </summary>
    public IList<EnumTypeOrder> GetEnumTypeOrder(params EnumTypeOrder[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTypeOrder)).Cast<EnumTypeOrder>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Only the Limit text is tested. Any other text, the Market text included, gives Market.
    /// </summary>
    public EnumTypeOrder GetEnumTypeOrder(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETOKLimitKey")) return EnumTypeOrder.Limit;
        return EnumTypeOrder.Market;
    }
    /// <summary>
    /// Limit gets the Limit text. Every other value, Market or an undefined cast, gets the Market
    /// text.
    /// </summary>
    public string GetEnumTypeOrder(EnumTypeOrder tradingType)
    {
        if (tradingType == EnumTypeOrder.Limit) return LanguageModel.GetString("LETOKLimitKey");
        return LanguageModel.GetString("LETOKMarketKey");
    }
    /// <summary>
    /// A single EnumTimeAction argument binds to the string-returning overload, not this list. Wrap
    /// one excluded value in an array.
    /// </summary>
    public IList<EnumTimeAction> GetEnumTimeAction(params EnumTimeAction[] excludeValues)
    {
        return Enum.GetValues(typeof(EnumTimeAction)).Cast<EnumTimeAction>().Except(excludeValues).ToList();
    }
    /// <summary>
    /// Open, Close and OpenAndClose are tested in that order. KillAndClose is returned for any
    /// other text.
    /// </summary>
    public EnumTimeAction GetEnumTimeAction(string tradingType)
    {
        if (tradingType == LanguageModel.GetString("LETAKOpenKey")) return EnumTimeAction.Open;
        else if (tradingType == LanguageModel.GetString("LETAKCloseKey")) return EnumTimeAction.Close;
        else if (tradingType == LanguageModel.GetString("LETAKOpenAndCloseKey")) return EnumTimeAction.OpenAndClose;
        return EnumTimeAction.KillAndClose;
    }
    /// <summary>
    /// KillAndClose and any unnamed value get the LETAKKillAndClose key. The parse method never
    /// tests that key, so that text parses to KillAndClose only through the fallback.
    /// </summary>
    public string GetEnumTimeAction(EnumTimeAction tradingType)
    {
        if (tradingType == EnumTimeAction.Open) return LanguageModel.GetString("LETAKOpenKey");
        else if (tradingType == EnumTimeAction.Close) return LanguageModel.GetString("LETAKCloseKey");
        else if (tradingType == EnumTimeAction.OpenAndClose) return LanguageModel.GetString("LETAKOpenAndCloseKey");
        return LanguageModel.GetString("LETAKKillAndClose");
    }
}
