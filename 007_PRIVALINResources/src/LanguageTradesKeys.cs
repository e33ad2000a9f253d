/*
 * A static class of strings prefixed with "LTrK" for trade tables. The columns cover type,
 * direction, symbol, class code, date and time; entry and exit bars with theoretical and real
 * prices and signals; several profit-and-loss forms; commission; slippage; bar count; MFE and MAE
 * with percent variants; and holding time. All are static readonly and fixed at type
 * initialization.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTradesKeys
    {
        /// <summary>
        /// TradesEmulatorKey and TradesKey are separate strings, "LTrKTradesEmulatorKey" and
        /// "LTrKTradesKey".
        /// </summary>
        public static readonly string TradesEmulatorKey = "LTrKTradesEmulatorKey";
        public static readonly string TradesKey = "LTrKTradesKey";
        public static readonly string TypeKey = "LTrKTypeKey";
        public static readonly string DirectionKey = "LTrKDirectionKey";
        public static readonly string SymbolKey = "LTrKSymbolKey";
        public static readonly string ClassCodeKey = "LTrKClassCodeKey";
        public static readonly string DateKey = "LTrKDateKey";
        public static readonly string TimeKey = "LTrKTimeKey";
        public static readonly string BarOpenKey = "LTrKBarOpenKey";
        public static readonly string QtyKey = "LTrKQtyKey";
        /// <summary>
        /// The Theor and Real price fields come in pairs for both open and close, giving four
        /// distinct strings from PriceOpenTheorKey to PriceCloseRealKey.
        /// </summary>
        public static readonly string PriceOpenTheorKey = "LTrKPriceOpenTheorKey";
        public static readonly string PriceOpenRealKey = "LTrKPriceOpenRealKey";
        public static readonly string SignalOpenKey = "LTrKSignalOpenKey";
        public static readonly string BarCloseKey = "LTrKBarCloseKey";
        public static readonly string PriceCloseTheorKey = "LTrKPriceCloseTheorKey";
        public static readonly string PriceCloseRealKey = "LTrKPriceCloseRealKey";
        public static readonly string SignalExitKey = "LTrKSignalExitKey";
        /// <summary>
        /// Six PnL fields follow, each with its own value: plain, point, money, percents, real and
        /// real percents.
        /// </summary>
        public static readonly string PnLKey = "LTrKPnLKey";
        public static readonly string PnLPointKey = "LTrKPnLPointKey";
        public static readonly string PnLMoneyKey = "LTrKPnLMoneyKey";
        public static readonly string PnLPercentsKey = "LTrKPnLPercentsKey";
        public static readonly string PnLRealKey = "LTrKPnLRealKey";
        public static readonly string PnLRealPercentsKey = "LTrKPnLRealPercentsKey";
        public static readonly string ComissionKey = "LTrKComissionKey";
        public static readonly string GrossPnLKey = "LTrKGrossPnLKey";
        public static readonly string GrossRealPnLKey = "LTrKGrossRealPnLKey";
        /// <summary>
        /// SllippageOpenKey and its value "LTrKSllippageOpenKey" use a double l, while
        /// SlippageCloseKey does not; each value follows its field name exactly.
        /// </summary>
        public static readonly string SllippageOpenKey = "LTrKSllippageOpenKey";
        public static readonly string SlippageCloseKey = "LTrKSlippageCloseKey";
        public static readonly string CountBarKey = "LTrKCountBarKey";
        public static readonly string MFEKey = "LTrKMFEKey";
        public static readonly string MFEPercentsKey = "LTrKMFEPercentsKey";
        public static readonly string MAEKey = "LTrKMAEKey";
        public static readonly string MAEPercentsKey = "LTrKMAEPercentsKey";
        public static readonly string InfoKey = "LTrKInfoKey";
        /// <summary>
        /// CMOKey, CPOOKey, CMEKey and CPOEKey each hold "LTrK" plus the field name, for example
        /// "LTrKCMOKey".
        /// </summary>
        public static readonly string CMOKey = "LTrKCMOKey";
        public static readonly string CPOOKey = "LTrKCPOOKey";
        public static readonly string CMEKey = "LTrKCMEKey";
        public static readonly string CPOEKey = "LTrKCPOEKey";
        public static readonly string TimeHoldKey = "LTrKTimeHoldKey";
    }
}
