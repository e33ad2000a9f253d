/*
 * Defines string keys as public static readonly fields, each value being the prefix "LMPR" plus
 * the field's name. The class has no methods and no instance state; the fields are read through
 * the type name. Because the fields are not const, a changed value is picked up at run time by any
 * assembly that reads it, but a field cannot appear as a switch case label or an attribute
 * argument.
 */
namespace PRIVALIN.Resources
{
    public class LanguageManagePortfelRobotKeys
    {
        /// <summary>
        /// An instance made here holds nothing; every member of the class is static.
        /// </summary>
        public LanguageManagePortfelRobotKeys()
        {
        }

        /// <summary>
        /// Short names such as AccountKey, NameKey and StrategyKey also appear in other key
        /// classes. The "LMPR" prefix keeps this class's values apart; for example,
        /// "LMPRAccountKey" differs from "LLKAccountKey".
        /// </summary>
        public readonly static string AddPortfolioKey = "LMPRAddPortfolioKey";
        public readonly static string CopyPortfolioKey  = "LMPRCopyPortfolioKey";
        public readonly static string RemovePortfolioKey  = "LMPRRemovePortfolioKey";
        public readonly static string EditPortfolioKey  = "LMPREditPortfolioKey";
        public readonly static string NameKey  = "LMPRNameKey";
        public readonly static string AccountKey  = "LMPRAccountKey";
        public readonly static string QuantityRobotsKey  = "LMPRQuantityRobotsKey";
        public readonly static string QuantityOpenPositionKey  = "LMPRQuantityOpenPositionKey";
        /// <summary>
        /// The four profit/loss fields differ only by "Fact" and "Day". For example,
        /// ProfitLossFactDayKey holds "LMPRProfitLossFactDayKey" and ProfitLossKey holds
        /// "LMPRProfitLossKey", so choosing a neighbouring field still yields an existing value,
        /// just a different one.
        /// </summary>
        public readonly static string ProfitLossDayKey  = "LMPRProfitLossDayKey";
        public readonly static string ProfitLossFactDayKey  = "LMPRProfitLossFactDayKey";
        public readonly static string ProfitLossKey  = "LMPRProfitLossKey";
        public readonly static string ProfitLossFactKey  = "LMPRProfitLossFactKey";
        public readonly static string DealsKey  = "LMPRDealsKey";
        public readonly static string LossDealsKey  = "LMPRLossDealsKey";
        public readonly static string ScriptKey  = "LMPRScriptKey";
        public readonly static string AdditionalInformationKey  = "LMPRAdditionalInformationKey";
        public readonly static string ActiveRiskKey  = "LMPRActiveRiskKey";
        /// <summary>
        /// Real and virtual keys come in matched pairs for robots and positions, each value naming
        /// its own side, as in "LMPRRobotsRealKey" and "LMPRRobotsVirtualKey".
        /// </summary>
        public readonly static string RobotsRealKey  = "LMPRRobotsRealKey";
        public readonly static string PositionsRealKey  = "LMPRPositionsRealKey";
        public readonly static string RobotsVirtualKey  = "LMPRRobotsVirtualKey";
        public readonly static string PositionsVirtualKey  = "LMPRPositionsVirtualKey";
        public readonly static string DetailKey  = "LMPRDetailKey";
        public readonly static string StrategyKey  = "LMPRStrategyKey";
        public readonly static string SymbolKey  = "LMPRSymbolKey";
        public readonly static string PositionKey = "LMPRPositionKey";
        /// <summary>
        /// ReallyRemoveSelectedPortfolioKey and ReallyRemovePortfolioKey are two separate values,
        /// and reading one never returns the other.
        /// </summary>
        public readonly static string ReallyRemoveSelectedPortfolioKey  = "LMPRReallyRemoveSelectedPortfolioKey";
        public readonly static string SettingPortfolioKey  = "LMPRSettingPortfolioKey";
        public readonly static string ChangedSettingPortfolioKey = "LMPRChangedSettingPortfolioKey";
        public readonly static string ReallyRemovePortfolioKey  = "LMPRReallyRemovePortfolioKey";
        public readonly static string ErrorOutputDataKey  = "LMPRErrorOutputDataKey";
        public readonly static string MainKey  = "LMPRMainKey";
        public readonly static string PortfolioKey  = "LMPRPortfolioKey";
        public readonly static string ManagementKey  = "LMPRManagementKey";
        public readonly static string TradingKey  = "LMPRTradingKey";
        /// <summary>
        /// MoenyKey and MoneyKey are two different fields holding "LMPRMoenyKey" and
        /// "LMPRMoneyKey". Swapping one for the other changes which string is read.
        /// </summary>
        public readonly static string MoenyKey  = "LMPRMoenyKey";
        public readonly static string SetTypeTradingKey = "LMPRSetTypeTradingKey";
        public readonly static string RobotsSameTimeInPositionKey = "LMPRRobotsSameTimeInPositionKey";
        public readonly static string QuantityRobotsOpenPositionKey = "LMPRQuantityRobotsOpenPositionKey";
        /// <summary>
        /// The short and long limits come in pairs, each with a matching "MaxQty" field. For
        /// example, RobotsSameTimeLongKey pairs with MaxQtyRobotsSameTimeLongKey, and the two
        /// values differ only by the "MaxQty" part.
        /// </summary>
        public readonly static string RobotsSameTimeShortKey = "LMPRRobotsSameTimeShortKey";
        public readonly static string MaxQtyRobotsSameTimeShortKey = "LMPRMaxQtyRobotsSameTimeShortKey";
        public readonly static string RobotsSameTimeLongKey = "LMPRRobotsSameTimeLongKey";
        public readonly static string MaxQtyRobotsSameTimeLongKey = "LMPRMaxQtyRobotsSameTimeLongKey";
        public readonly static string QtyOpenPositionsKey = "LMPRQtyOpenPositionsKey";
        public readonly static string MaxOpenDealsByRobotsKey = "LMPRMaxOpenDealsByRobotsKey";
        public readonly static string SumOnPortfolioKey = "LMPRSumOnPortfolioKey";
        public readonly static string UseLeverageStockMarketKey = "LMPRUseLeverageStockMarketKey";
        public readonly static string EstimatedAmountKey = "LMPREstimatedAmountKey";
        public readonly static string SumBasedInformationKey = "LMPRSumBasedInformationKey";
        public readonly static string UseLeverageKey = "LMPRUseLeverageKey";
        /// <summary>
        /// The two leverage fields keep their names verbatim in their values,
        /// "LMPRLongLeverageShortKey" and "LMPRShortLeverageKey".
        /// </summary>
        public readonly static string LongLeverageShortKey = "LMPRLongLeverageShortKey";
        public readonly static string ShortLeverageKey    = "LMPRShortLeverageKey";
        public readonly static string MoneyToRobotKey    = "LMPRMoneyToRobotKey";
        public readonly static string ChangeCalcPositionKey = "LMPRChangeCalcPositionKey";
        /// <summary>
        /// This pairs with ChangeCalcPositionKey above; the value differs only by the inserted
        /// "Description".
        /// </summary>
        public readonly static string ChangeCalcPositionDescriptionKey = "LMPRChangeCalcPositionDescriptionKey";
        public readonly static string CalcPositionByPortfolioKey = "LMPRCalcPositionByPortfolioKey";
        public readonly static string AllKey = "LMPRAllKey";
        /// <summary>
        /// NamePortfolioNotEmptyKey and ExistSameNamePortfolioKey hold separate strings,
        /// "LMPRNamePortfolioNotEmptyKey" and "LMPRExistSameNamePortfolioKey".
        /// </summary>
        public readonly static string NamePortfolioNotEmptyKey = "LMPRNamePortfolioNotEmptyKey";
        public readonly static string ExistSameNamePortfolioKey = "LMPRExistSameNamePortfolioKey";
        public readonly static string MoneyKey = "LMPRMoneyKey";
    }
}
