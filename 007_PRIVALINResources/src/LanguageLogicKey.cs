/*
 * Collects string keys under the prefix "LLK" as public static readonly fields. Most values repeat
 * the field name after the prefix. The expiration and stopped-robot fields near the end are
 * exceptions: their values do not match their names, so code that builds a key string from a field
 * name would not find those values. The class has no methods or instance state, so every member is
 * read through the type name.
 */
namespace PRIVALIN.Resources
{
    public class LanguageLogicKey
    {
        /// <summary>
        /// The constructor only makes an empty object; nothing in the class depends on an instance.
        /// </summary>
        public LanguageLogicKey()
        {
        }

        /// <summary>
        /// The "LLK" prefix keeps these values apart from same-named fields in the other key
        /// classes. For example, AllKey here holds "LLKAllKey", while the portfolio management
        /// class holds "LMPRAllKey" under the same field name.
        /// </summary>
        public readonly static string ErrorCheckLicenseKey = "LLKErrorCheckLicenseKey";
        public readonly static string ProhibitedStartRobotKey  = "LLKProhibitedStartRobotKey";
        public readonly static string ErrorCompilationKey  = "LLKErrorCompilationKey";
        /// <summary>
        /// ErrorCompilationKey and ErrorCompilation2Key are two distinct strings, so each one is
        /// read on its own. The same holds for the numbered ImpossibleKey series below.
        /// </summary>
        public readonly static string ErrorCompilation2Key = "LLKErrorCompilation2Key";
        public readonly static string WorkRobotsKey  = "LLKWorkRobotsKey";
        public readonly static string PortfolioStartedKey  = "LLKPortfolioStartedKey";
        public readonly static string ErrorMissingRobotKey  = "LLKErrorMissingRobotKey";
        public readonly static string ErrorKey  = "LLKErrorKey";
        public readonly static string ErrorScriptPortfolioKey  = "LLKErrorScriptPortfolioKey";
        public readonly static string ImpossibleKey  = "LLKImpossibleKey";
        /// <summary>
        /// The value repeats the field name exactly, including the inner "Key", giving
        /// "LLKImpossibleKey2Key"; fields 3 and 4 follow the same pattern.
        /// </summary>
        public readonly static string ImpossibleKey2Key  = "LLKImpossibleKey2Key";
        public readonly static string ImpossibleKey3Key  = "LLKImpossibleKey3Key";
        public readonly static string ImpossibleKey4Key  = "LLKImpossibleKey4Key";
        /// <summary>
        /// The strategy tab class has a field with the same name, but its value is
        /// "LSTKInvalidPasswordContainerKey", a different string from the one here.
        /// </summary>
        public readonly static string InvalidPasswordContainerKey  = "LLKInvalidPasswordContainerKey";
        public readonly static string ErrorUploadParametersKey  = "LLKErrorUploadParametersKey";
        public readonly static string ContainerCannotLoadKey  = "LLKContainerCannotLoadKey";
        public readonly static string TradeKey  = "LLKTradeKey";
        public readonly static string StatusKey  = "LLKStatusKey";
        /// <summary>
        /// TradeKey and TransactionKey are separate fields with separate values, "LLKTradeKey" and
        /// "LLKTransactionKey".
        /// </summary>
        public readonly static string TransactionKey = "LLKTransactionKey";
        public readonly static string CommentKey  = "LLKCommentKey";
        public readonly static string StrategyKey  = "LLKStrategyKey";
        public readonly static string AccountKey  = "LLKAccountKey";
        public readonly static string RobotKey = "LLKRobotKey";
        public readonly static string ErrorCallbackKey  = "LLKErrorCallbackKey";
        public readonly static string ErrorRangesKey  = "LLKErrorRangesKey";
        public readonly static string ErrorScriptRobotKey  = "LLKErrorScriptRobotKey";
        public readonly static string ErrorScriptScreenerKey  = "LLKErrorScriptScreenerKey";
        public readonly static string TariffPlanKey  = "LLKTariffPlanKey";
        public readonly static string MaxQtyRobotsKey  = "LLKMaxQtyRobotsKey";
        public readonly static string WorkOnlyStandardKey = "LLKWorkOnlyStandardKey";
        public readonly static string ErrorCalcPortfolioKey = "LLKErrorCalcPortfolioKey";
        public readonly static string AllKey  = "LLKAllKey";
        public readonly static string ErrorParametersKey  = "LLKErrorParametersKey";
        public readonly static string QtyTradesWithoutResponseKey  = "LLKQtyTradesWithoutResponseKey";
        public readonly static string StopRobotKey  = "LLKStopRobotKey";
        public readonly static string ErrorCalcRobotKey  = "LLKErrorCalcRobotKey";
        /// <summary>
        /// The three expiration fields count down by the number in their names, but their values
        /// use "End3Day", "End2Day" and "End1Day". ExpirationDateKey, which has no number, holds
        /// "LLKEnd1DayKey".
        /// </summary>
        public readonly static string ExpirationDate3Key  = "LLKEnd3DayKey";
        public readonly static string ExpirationDate2Key  = "LLKEnd2DayKey";
        public readonly static string ExpirationDateKey  = "LLKEnd1DayKey";
        public readonly static string LastWorkDayContainerKey  = "LLKLastWorkDayContainerKey";
        /// <summary>
        /// The four stopped-robot fields hold values ending in Date, Account, Login and Count, in
        /// that order. For example, StoppedRobotKey4Key holds "LLKRobotStopCountKey", not a string
        /// built from its field name.
        /// </summary>
        public readonly static string StoppedRobotKey  = "LLKRobotStopDateKey";
        public readonly static string StoppedRobot2KeyKey  = "LLKRobotStopAccountKey";
        public readonly static string StoppedRobotKey3Key  = "LLKRobotStopLoginKey";
        public readonly static string StoppedRobotKey4Key  = "LLKRobotStopCountKey";
    }
}
