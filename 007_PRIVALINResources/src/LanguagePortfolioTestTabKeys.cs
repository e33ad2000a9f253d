/*
 * Provides string keys with the prefix "LPTTK" as public static readonly fields, each value being
 * the prefix plus the field name exactly as spelled. The fields fall into runs: tab keys ending in
 * "TabKey", period and start/stop entries, summary figures with percent variants, and a set of
 * "Table" fields that sit beside plainer namesakes. The class has no methods and no instance
 * state; values are read through the type name. Because the fields are static readonly, a changed
 * value reaches other assemblies at run time without recompiling them.
 */
namespace PRIVALIN.Resources
{
    public class LanguagePortfolioTestTabKeys
    {
        /// <summary>
        /// The constructor does nothing; every field is static, so an instance holds no data.
        /// </summary>
        public LanguagePortfolioTestTabKeys()
        {
        }

        /// <summary>
        /// The tab keys from here to LogTabKey all end in "TabKey", which keeps them apart from
        /// same-stem fields further down. For example, DrawdownTabKey holds "LPTTKDrawdownTabKey"
        /// while DrawdownKey holds "LPTTKDrawdownKey".
        /// </summary>
        public readonly static string RobotTabKey = "LPTTKRobotTabKey";
        public readonly static string StatisticTabKey = "LPTTKStatisticTabKey";
        public readonly static string TradeTabKey = "LPTTKTradeTabKey";
        public readonly static string ProfitabilityTabKey = "LPTTKProfitabilityTabKey";
        public readonly static string DrawdownTabKey = "LPTTKDrawdownTabKey";
        public readonly static string ResultTabKey = "LPTTKResultTabKey";
        public readonly static string CorrelationProfitabilityTabKey = "LPTTKCorrelationProfitabilityTabKey";

        public readonly static string LogTabKey = "LPTTKLogTabKey";
        public readonly static string AllPeriodKey = "LPTTKAllPeriodKey";
        public readonly static string QuantityBarsKey = "LPTTKQuantityBarsKey";
        /// <summary>
        /// LastKey, ForPeriodKey, FromKey and ToKey are separate values. To2Key below is a further
        /// string, "LPTTKTo2Key", distinct from "LPTTKToKey".
        /// </summary>
        public readonly static string LastKey = "LPTTKLastKey";
        public readonly static string ForPeriodKey = "LPTTKForPeriodKey";
        public readonly static string FromKey = "LPTTKFromKey";
        public readonly static string ToKey = "LPTTKToKey";
        public readonly static string TimeCreateGraphKey = "LPTTKTimeCreateGraphKey";
        public readonly static string TimeCreateGraphDescriptionKey =   "LPTTKTimeCreateGraphDescriptionKey";
        public readonly static string To2Key = "LPTTKTo2Key";
        /// <summary>
        /// TimeStartGreaterTimeEndKey and StartPeriodGreaterEndPeriodKey are two distinct values,
        /// so each is read by its own field.
        /// </summary>
        public readonly static string TimeStartGreaterTimeEndKey = "LPTTKTimeStartGreaterTimeEndKey";
        public readonly static string StartPeriodGreaterEndPeriodKey = "LPTTKStartPeriodGreaterEndPeriodKey";
        /// <summary>
        /// The start/stop and turn-on/off fields form two separate pairs with four distinct values.
        /// The terminals class has its own turn-on/off fields under the "LTTK" prefix.
        /// </summary>
        public readonly static string StartButtonKey   = "LPTTKStartButtonKey";
        public readonly static string StopButtonKey = "LPTTKStopButtonKey";
        public readonly static string TurnOffKey    = "LPTTKTurnOffKey";
        public readonly static string TurnOnKey = "LPTTKTurnOnKey";
        public readonly static string StrategyKey = "LPTTKStrategyKey";
        public readonly static string NameKey = "LPTTKNameKey";
        public readonly static string SourceDataKey = "LPTTKSourceDataKey";
        public readonly static string TimeframeKey = "LPTTKTimeframeKey";
        public readonly static string QuantityKey = "LPTTKQuantityKey";
        public readonly static string ProgressKey    = "LPTTKProgressKey";
        public readonly static string AllKey = "LPTTKAllKey";
        /// <summary>
        /// LongKey, ShortKey and KeepHoldKey are plain values. The related profitability fields
        /// further down have their own strings, such as "LPTTKProfitabilityOnlyLongKey".
        /// </summary>
        public readonly static string LongKey = "LPTTKLongKey";
        public readonly static string ShortKey    = "LPTTKShortKey";
        public readonly static string KeepHoldKey    = "LPTTKKeepHoldKey";
        /// <summary>
        /// The value copies the field name as written, "LPTTKPeriodTesKey"; any other spelling is a
        /// different string.
        /// </summary>
        public readonly static string PeriodTesKey = "LPTTKPeriodTesKey";
        public readonly static string InitialCapitalKey = "LPTTKInitialCapitalKey";
        public readonly static string FinalCapitalKey = "LPTTKFinalCapitalKey";
        public readonly static string NetProfitLossKey = "LPTTKNetProfitLossKey";
        /// <summary>
        /// The value keeps the inner "Key" from the field name, "LPTTKNetProfitLossKeyPercentKey";
        /// code that builds the string from a shorter form would not match it.
        /// </summary>
        public readonly static string NetProfitLossKeyPercentKey = "LPTTKNetProfitLossKeyPercentKey";
        public readonly static string ProfitabilityYearPercentKey = "LPTTKProfitabilityYearPercentKey";
        /// <summary>
        /// CommissionKey and SlippageKey hold "LPTTKCommissionKey" and "LPTTKSlippageKey". The
        /// "Table" variants further down, CommissionTableKey and SlippageTableKey, are separate
        /// strings.
        /// </summary>
        public readonly static string CommissionKey = "LPTTKCommissionKey";
        public readonly static string SlippageKey = "LPTTKSlippageKey";
        public readonly static string REPOKey = "LPTTKREPOKey";
        public readonly static string TotalMFEKey = "LPTTKTotalMFEKey";
        /// <summary>
        /// The value repeats the doubled "Key" of the field name, "LPTTKTotalMAEKeyKey", whereas
        /// TotalMFEKey holds "LPTTKTotalMFEKey" with a single one.
        /// </summary>
        public readonly static string TotalMAEKeyKey = "LPTTKTotalMAEKeyKey";
        public readonly static string QuantityDealsKey = "LPTTKQuantityDealsKey";
        public readonly static string AverageProfitLossKey = "LPTTKAverageProfitLossKey";
        /// <summary>
        /// Many statistics come as a plain field and a "Percent" field, such as
        /// AverageProfitLossKey and AverageProfitLossPercentKey, and the two values differ only by
        /// "Percent".
        /// </summary>
        public readonly static string AverageProfitLossPercentKey = "LPTTKAverageProfitLossPercentKey";
        public readonly static string WinDealsKey = "LPTTKWinDealsKey";
        public readonly static string WinDealsPercentKey = "LPTTKWinDealsPercentKey";
        public readonly static string TotalProfitKey = "LPTTKTotalProfitKey";
        public readonly static string AverageProfitKey = "LPTTKAverageProfitKey";
        public readonly static string AverageProfitPercentKey = "LPTTKAverageProfitPercentKey";
        /// <summary>
        /// MaximumInRowKey, on the winning side, and MaximumLossInRowKey, on the losing side, hold
        /// separate values.
        /// </summary>
        public readonly static string MaximumInRowKey = "LPTTKMaximumInRowKey";
        public readonly static string LossDealsKey = "LPTTKLossDealsKey";
        public readonly static string LossPercentKey = "LPTTKLossPercentKey";
        public readonly static string TotalLossKey = "LPTTKTotalLossKey";
        public readonly static string AverageLossKey = "LPTTKAverageLossKey";
        public readonly static string AverageLossPercentKey = "LPTTKAverageLossPercentKey";
        public readonly static string MaximumLossInRowKey = "LPTTKMaximumLossInRowKey";
        /// <summary>
        /// Each maximum-loss and absolute-drawdown figure has three fields, a Date, an amount and a
        /// Percent, with three distinct values.
        /// </summary>
        public readonly static string MaxLossDateKey = "LPTTKMaxLossDateKey";
        public readonly static string MaxLossKey = "LPTTKMaxLossKey";
        public readonly static string MaxLossPercentKey = "LPTTKMaxLossPercentKey";
        public readonly static string AbsoluteDrawdownDateKey = "LPTTKAbsoluteDrawdownDateKey";
        public readonly static string AbsoluteDrawdownKey = "LPTTKAbsoluteDrawdownKey";
        public readonly static string AbsoluteDrawdownPercentKey = "LPTTKAbsoluteDrawdownPercentKey";
        /// <summary>
        /// The four ratio fields hold separate strings, from "LPTTKProfitFactorKey" through
        /// "LPTTKSharpRatioKey".
        /// </summary>
        public readonly static string ProfitFactorKey = "LPTTKProfitFactorKey";
        public readonly static string RecoveryFactorKey = "LPTTKRecoveryFactorKey";
        public readonly static string WinningRatioKey = "LPTTKWinningRatioKey";
        public readonly static string SharpRatioKey = "LPTTKSharpRatioKey";
        public readonly static string DirectionKey = "LPTTKDirectionKey";
        public readonly static string InstrumentKey = "LPTTKInstrumentKey";
        /// <summary>
        /// StrategyTableKey, holding "LPTTKStrategyTableKey", is separate from StrategyKey, which
        /// holds "LPTTKStrategyKey".
        /// </summary>
        public readonly static string StrategyTableKey = "LPTTKStrategyTableKey";
        public readonly static string RobotKey = "LPTTKRobotKey";
        public readonly static string DateKey = "LPTTKDateKey";
        public readonly static string TimeKey = "LPTTKTimeKey";
        /// <summary>
        /// Entry and exit fields mirror each other for bar, price and signal, giving six distinct
        /// values.
        /// </summary>
        public readonly static string BarEntryKey = "LPTTKBarEntryKey";
        public readonly static string PositionKey = "LPTTKPositionKey";
        public readonly static string PriceEntryKey = "LPTTKPriceEntryKey";
        public readonly static string SignalEntryKey = "LPTTKSignalEntryKey";
        public readonly static string BarExitKey = "LPTTKBarExitKey";
        public readonly static string PriceExitKey = "LPTTKPriceExitKey";
        public readonly static string SignalExitKey = "LPTTKSignalExitKey";
        /// <summary>
        /// ProfitLossPercentKey, ProfitLossKey and TotalProfitLossKey are three values, and
        /// ProfitLossPercentYearKey further down is a fourth.
        /// </summary>
        public readonly static string ProfitLossPercentKey = "LPTTKProfitLossPercentKey";
        public readonly static string ProfitLossKey = "LPTTKProfitLossKey";
        public readonly static string TotalProfitLossKey = "LPTTKTotalProfitLossKey";
        public readonly static string DurationKey = "LPTTKDurationKey";
        /// <summary>
        /// The MFE and MAE fields each have a plain and a Percent form, separate from the Total
        /// forms above.
        /// </summary>
        public readonly static string MFEKey = "LPTTKMFEKey";
        public readonly static string MFEPercentKey = "LPTTKMFEPercentKey";
        public readonly static string MAEKey = "LPTTKMAEKey";
        public readonly static string MAEPercentKey = "LPTTKMAEPercentKey";
        /// <summary>
        /// The "Table" fields mirror earlier plain fields without sharing a value. For example,
        /// "LPTTKCommissionTableKey" differs from "LPTTKCommissionKey", and QuantityTableKey
        /// differs from QuantityKey.
        /// </summary>
        public readonly static string CommissionTableKey = "LPTTKCommissionTableKey";
        public readonly static string SlippageTableKey = "LPTTKSlippageTableKey";
        public readonly static string TotalProfitabilityKey = "LPTTKTotalProfitabilityKey";
        public readonly static string ProfitabilityKeepHoldKey = "LPTTKProfitabilityKeepHoldKey";
        /// <summary>
        /// DrawdownKey, DrawdownAccountKey and DrawdownPercentKey are three separate values, and
        /// DrawdownTabKey above is a fourth.
        /// </summary>
        public readonly static string DrawdownKey = "LPTTKDrawdownKey";
        public readonly static string ProfitabilityOnlyLongKey = "LPTTKProfitabilityOnlyLongKey";
        public readonly static string ProfitabilityOnlyShortKey = "LPTTKProfitabilityOnlyShortKey";
        public readonly static string DrawdownAccountKey = "LPTTKDrawdownAccountKey";
        public readonly static string QuantityTableKey = "LPTTKQuantityTableKey";
        /// <summary>
        /// RobotsKey, holding "LPTTKRobotsKey", differs from RobotKey, which holds "LPTTKRobotKey",
        /// by the single "s".
        /// </summary>
        public readonly static string RobotsKey = "LPTTKRobotsKey";
        public readonly static string DrawdownPercentKey = "LPTTKDrawdownPercentKey";
        public readonly static string DealsKey = "LPTTKDealsKey";
        public readonly static string ProfitLossPercentYearKey = "LPTTKProfitLossPercentYearKey";
        public readonly static string MessageKey = "LPTTKMessageKey";
        public readonly static string VersionKey = "LPTTKVersionKey";
        /// <summary>
        /// These short fields hold their own values, separate from the longer statistic names. For
        /// example, PnLKey holds "LPTTKPnLKey" while ProfitLossKey holds "LPTTKProfitLossKey".
        /// </summary>
        public readonly static string BarsKey = "LPTTKBarsKey";
        public readonly static string TradesKey = "LPTTKTradesKey";
        public readonly static string PnLKey = "LPTTKPnLKey";
        public readonly static string AvgPnLKey = "LPTTKAvgPnLKey";
        public readonly static string TimeTestKey = "LPTTKTimeTestKey";
        public readonly static string ErrorBuildKey = "LPTTKErrorBuildKey";
        /// <summary>
        /// NotMarkedRobotsCopyKey and NotMarkedRobotsDeleteKey are separate values, with
        /// ReallyRemoveKey between them.
        /// </summary>
        public readonly static string NotMarkedRobotsCopyKey = "LPTTKNotMarkedRobotsCopyKey";
        public readonly static string ReallyRemoveKey = "LPTTKReallyRemoveKey";
        public readonly static string NotMarkedRobotsDeleteKey = "LPTTKNotMarkedRobotsDeleteKey";
        /// <summary>
        /// The value keeps the field's spelling, "LPTTKTarifPlanKey", while the logic class spells
        /// its field and value with a double "f" as "LLKTariffPlanKey".
        /// </summary>
        public readonly static string TarifPlanKey = "LPTTKTarifPlanKey";
        /// <summary>
        /// ErrorExecuteScriptKey and ErrorPortfolioScriptKey hold distinct strings, and
        /// ErrorBuildKey above is a third.
        /// </summary>
        public readonly static string ErrorExecuteScriptKey = "LPTTKErrorExecuteScriptKey";
        public readonly static string ErrorPortfolioScriptKey = "LPTTKErrorPortfolioScriptKey";
        public readonly static string RobotSettingKey = "LPTTKRobotSettingKey";
        public readonly static string BeforeSaveKey = "LPTTKBeforeSaveKey";
        public readonly static string UserStatisticKey = "LPTTKUserStatisticKey";
    }
}
