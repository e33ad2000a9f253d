/*
 * A static class of strings prefixed with "LSDK" for day statistics. Most entries come in pairs: a
 * name such as DepositKey and a matching ToolTipKey such as DepositToolTipKey, each a separate
 * string. A final group covers totals across robots, and two fields count strategy trades. All are
 * static readonly and fixed when the type is first used.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageStatisticDayKeys
    {
        public static readonly string StatisticKey = "LSDKStatisticKey";
        public static readonly string DayStatisticKey = "LSDKDayStatisticKey";
        /// <summary>
        /// DescriptionStartDepositKey and DescriptionChangeDepoistKey have no ToolTip partner; the
        /// second value is "LSDKDescriptionChangeDepoistKey", spelled exactly as its field name.
        /// </summary>
        public static readonly string DescriptionStartDepositKey = "LSDKDescriptionStartDepositKey";
        public static readonly string DescriptionChangeDepoistKey = "LSDKDescriptionChangeDepoistKey";
        /// <summary>
        /// Every pair from here to AvgLossPercentsToolTipKey keeps the rule that the tooltip value
        /// is the name value with "ToolTip" inserted before "Key", for example "LSDKActiveRiskKey"
        /// and "LSDKActiveRiskToolTipKey".
        /// </summary>
        public static readonly string ActiveRiskKey = "LSDKActiveRiskKey";
        public static readonly string ActiveRiskToolTipKey = "LSDKActiveRiskToolTipKey";
        public static readonly string DepositKey = "LSDKDepositKey";
        public static readonly string DepositToolTipKey = "LSDKDepositToolTipKey";
        public static readonly string TradesKey = "LSDKTradesKey";
        public static readonly string TradesToolTipKey = "LSDKTradesToolTipKey";
        /// <summary>
        /// AvgSlippageOpenKey and AvgSlippageCloseKey split slippage by side, each with its own
        /// tooltip string, four values in all.
        /// </summary>
        public static readonly string AvgSlippageOpenKey = "LSDKAvgSlippageOpenKey";
        public static readonly string AvgSlippageOpenToolTipKey = "LSDKAvgSlippageOpenToolTipKey";
        public static readonly string AvgSlippageCloseKey = "LSDKAvgSlippageCloseKey";
        public static readonly string AvgSlippageCloseToolTipKey = "LSDKAvgSlippageCloseToolTipKey";
        public static readonly string TheorKey = "LSDKTheorKey";
        public static readonly string TheorToolTipKey = "LSDKTheorToolTipKey";
        public static readonly string RealKey = "LSDKRealKey";
        public static readonly string RealToolTipKey = "LSDKRealToolTipKey";
        public static readonly string ProfitLossKey = "LSDKProfitLossKey";
        public static readonly string ProfitLossToolTipKey = "LSDKProfitLossToolTipKey";
        /// <summary>
        /// ProfitLossPointKey forms its own pair, distinct from ProfitLossKey:
        /// "LSDKProfitLossPointKey" versus "LSDKProfitLossKey".
        /// </summary>
        public static readonly string ProfitLossPointKey = "LSDKProfitLossPointKey";
        public static readonly string ProfitLossPointToolTipKey = "LSDKProfitLossPointToolTipKey";
        public static readonly string MaxDrowDawnKey = "LSDKMaxDrowDawnKey";
        public static readonly string MaxDrowDawnToolTipKey = "LSDKMaxDrowDawnToolTipKey";
        public static readonly string MaxProfitKey = "LSDKMaxProfitKey";
        public static readonly string MaxProfitToolTipKey = "LSDKMaxProfitToolTipKey";
        public static readonly string AvgPnlKey = "LSDKAvgPnlKey";
        public static readonly string AvgPnlToolTipKey = "LSDKAvgPnlToolTipKey";
        /// <summary>
        /// The Percents variants (AvgPnlPercents, AvgProfitPercents, AvgLossPercents) each form a
        /// pair separate from their plain Avg counterparts.
        /// </summary>
        public static readonly string AvgPnlPercentsKey = "LSDKAvgPnlPercentsKey";
        public static readonly string AvgPnlPercentsToolTipKey = "LSDKAvgPnlPercentsToolTipKey";
        public static readonly string ProfitTradesKey = "LSDKProfitTradesKey";
        public static readonly string ProfitTradesToolTipKey = "LSDKProfitTradesToolTipKey";
        public static readonly string ConsecutiveProfitKey = "LSDKConsecutiveProfitKey";
        public static readonly string ConsecutiveProfitToolTipKey = "LSDKConsecutiveProfitToolTipKey";
        public static readonly string LossTradesKey = "LSDKLossTradesKey";
        public static readonly string LossTradesToolTipKey = "LSDKLossTradesToolTipKey";
        public static readonly string ConsecutiveLossKey = "LSDKConsecutiveLossKey";
        public static readonly string ConsecutiveLossToolTipKey = "LSDKConsecutiveLossToolTipKey";
        public static readonly string GrossProfitKey = "LSDKGrossProfitKey";
        public static readonly string GrossProfitToolTipKey = "LSDKGrossProfitToolTipKey";
        public static readonly string AvgProfitKey = "LSDKAvgProfitKey";
        public static readonly string AvgProfitToolTipKey = "LSDKAvgProfitToolTipKey";
        public static readonly string AvgProfitPercentsKey = "LSDKAvgProfitPercentsKey";
        public static readonly string AvgProfitPercentsToolTipKey = "LSDKAvgProfitPercentsToolTipKey";
        public static readonly string GrossLossKey = "LSDKGrossLossKey";
        public static readonly string GrossLossToolTipKey = "LSDKGrossLossToolTipKey";
        public static readonly string AvgLossKey = "LSDKAvgLossKey";
        public static readonly string AvgLossToolTipKey = "LSDKAvgLossToolTipKey";
        public static readonly string AvgLossPercentsKey = "LSDKAvgLossPercentsKey";
        public static readonly string AvgLossPercentsToolTipKey = "LSDKAvgLossPercentsToolTipKey";
        /// <summary>
        /// From CommonStatisticKey to the end of the class, fields have no tooltip partner.
        /// </summary>
        public static readonly string CommonStatisticKey = "LSDKCommonStatisticKey";
        public static readonly string RealRobotsKey = "LSDKRealRobotsKey";
        public static readonly string VirtualRobotsKey = "LSDKVirtualRobotsKey";
        public static readonly string CountRobotsKey = "LSDKCountRobotsKey";
        public static readonly string UseRobotsKey = "LSDKUseRobotsKey";
        /// <summary>
        /// CommonPnLRealKey and CommonPnLKey use "PnL" with a capital L, while AvgPnlKey above uses
        /// "Pnl"; the values follow each field name exactly.
        /// </summary>
        public static readonly string CommonPnLRealKey = "LSDKCommonPnLRealKey";
        public static readonly string CommonPnLKey = "LSDKCommonPnLKey";

        /// <summary>
        /// CountTradesStrategyKey and CountTradesProfitStrategyKey are two separate strings, the
        /// second with "Profit" inserted.
        /// </summary>
        public static readonly string CountTradesStrategyKey = "LSDKCountTradesStrategyKey";
        public static readonly string CountTradesProfitStrategyKey = "LSDKCountTradesProfitStrategyKey";
    }
}
