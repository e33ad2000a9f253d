/*
 * A static class of strings prefixed with "LRWK". Robot-window commands come first (start, stop,
 * add, copy, edit, delete, conversions, clearing and closing positions, export and import), then
 * columns (state, names, symbol, time frame, price, position, profit and loss, account, mode,
 * quantity, portfolio name). Every field is static readonly and set once when the type is first
 * used.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageRobotWinKeys
    {
        /// <summary>
        /// StartAllKey and StopAllKey hold "LRWKStartAllKey" and "LRWKStopAllKey"; because they are
        /// readonly fields and not constants, switch statements cannot use them as case labels.
        /// </summary>
        public static readonly string StartAllKey = "LRWKStartAllKey";
        public static readonly string StopAllKey = "LRWKStopAllKey";
        public static readonly string AddKey = "LRWKAddKey";
        public static readonly string CopyKey = "LRWKCopyKey";
        public static readonly string EditKey = "LRWKEditKey";
        public static readonly string DelKey = "LRWKDelKey";
        public static readonly string ChartWinKey = "LRWKChartWinKey";
        public static readonly string CancelSortKey = "LRWKCancelSortKey";
        public static readonly string SettingColumnsKey = "LRWKSettingColumnsKey";
        public static readonly string ConvertToVirtualAllKey = "LRWKConvertToVirtualAllKey";
        public static readonly string ConvertToRealAllKey = "LRWKConvertToRealAllKey";
        /// <summary>
        /// ClearPositionAllKey and ClearPositionAllAndStopKey are separate strings, as are
        /// CloseAllPositionKey and CloseAllPositionAndStopKey; the AndStop values are not built
        /// from the shorter ones.
        /// </summary>
        public static readonly string ClearPositionAllKey = "LRWKClearPositionAllKey";
        public static readonly string ClearPositionAllAndStopKey = "LRWKClearPositionAllAndStopKey";
        public static readonly string CloseAllPositionKey = "LRWKCloseAllPositionKey";
        public static readonly string CloseAllPositionAndStopKey = "LRWKCloseAllPositionAndStopKey";
        public static readonly string GroupActionKey = "LRWKGroupActionKey";
        public static readonly string ExportSettingToBacktestKey = "LRWKExportSettingToBacktestKey";
        /// <summary>
        /// ExportSettingKey and ExportSettingsKey differ by one letter, giving
        /// "LRWKExportSettingKey" and "LRWKExportSettingsKey", so the two are easy to confuse when
        /// picking a field.
        /// </summary>
        public static readonly string ExportSettingKey = "LRWKExportSettingKey";
        public static readonly string ExportSettingsKey = "LRWKExportSettingsKey";
        public static readonly string ImportSettingsKey = "LRWKImportSettingsKey";
        public static readonly string VersionKey = "LRWKVersionKey";
        public static readonly string VersionTooptipKey = "LRWKVersionTooptipKey";
        public static readonly string RuntimeScriptTooltipKey = "LRWKRuntimeScriptTooltipKey";
        public static readonly string DebugKey = "LRWKDebugKey";
        public static readonly string DebugColumnNameKey = "LRWKDebugColumnNameKey";
        public static readonly string DebugColumnValueKey = "LRWKDebugColumnValueKey";
        public static readonly string ChartKey = "LRWKChartKey";
        public static readonly string TableKey = "LRWKTableKey";
        /// <summary>
        /// OnOffKey, OnKey and OffKey are three distinct strings; OnOffKey is not built from the
        /// other two.
        /// </summary>
        public static readonly string OnOffKey = "LRWKOnOffKey";
        public static readonly string OnKey = "LRWKOnKey";
        public static readonly string OffKey = "LRWKOffKey";
        public static readonly string NameStrategyKey = "LRWKNameStrategyKey";
        public static readonly string NameKey = "LRWKNameKey";
        public static readonly string SymbolKey = "LRWKSymbolKey";
        public static readonly string TimeFrameKey = "LRWKTimeFrameKey";
        public static readonly string PriceKey = "LRWKPriceKey";
        public static readonly string TimeChangeKey = "LRWKTimeChangeKey";
        public static readonly string PositionKey = "LRWKPositionKey";
        public static readonly string ProfitLossKey = "LRWKProfitLossKey";
        /// <summary>
        /// ProfitLossRealKey is "LRWKProfitLossRealKey", separate from ProfitLossKey above it.
        /// </summary>
        public static readonly string ProfitLossRealKey = "LRWKProfitLossRealKey";
        public static readonly string TradesKey = "LRWKTradesKey";
        public static readonly string AccountKey = "LRWKAccountKey";
        public static readonly string TradingModeKey = "LRWKTradingModeKey";
        public static readonly string TypeOfTradeKey = "LRWKTypeOfTradeKey";
        public static readonly string QtyKey = "LRWKQtyKey";
        public static readonly string TrubleRobotKey = "LRWKTrubleRobotKey";
        public static readonly string PortfelNameKey = "LRWKPortfelNameKey";
    }
}
