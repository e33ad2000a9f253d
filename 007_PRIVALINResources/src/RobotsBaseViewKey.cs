/*
 * Defines the string keys for the texts of the robots table, one public static readonly field per
 * text. Each value is the field's own name with the RBVK prefix in front, so a key here never
 * equals an order book key, whose values start with LOBK instead. The class holds nothing but
 * these fixed strings and needs no setup.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Lookup keys of the robots table view (013 RobotsBaseView), each value the field name prefixed with "RBVK".
    /// </summary>
    public static class RobotsBaseViewKey
    {
        /// <summary>
        /// These are static readonly, not const, so a caller built against this class reads the
        /// string at run time instead of copying it in. A new value therefore takes effect without
        /// rebuilding callers. The string, not the field name, is what a lookup receives.
        /// </summary>
        public static readonly string AutoCancelOrderKey = "RBVKAutoCancelOrderKey";
        public static readonly string CannonUseOperationKey = "RBVKCannonUseOperationKey";
        public static readonly string CloseAndCancelKey = "RBVKCloseAndCancelKey";
        public static readonly string ClosePositionKey = "RBVKClosePositionKey";
        public static readonly string DownloadColumnKey = "RBVKDownloadColumnKey";
        public static readonly string EditRobotKey = "RBVKEditRobotKey";
        public static readonly string ErrorChangeColumnKey = "RBVKErrorChangeColumnKey";
        public static readonly string ErrorImportSettingsKey = "RBVKErrorImportSettingsKey";
        public static readonly string ErrorUpdateDataKey = "RBVKErrorUpdateDataKey";
        public static readonly string FilesKey = "RBVKFilesKey";
        public static readonly string NameKey = "RBVKNameKey";
        public static readonly string NoOneRobotKey = "RBVKNoOneRobotKey";
        public static readonly string NoOneRobotsToCopyKey = "RBVKNoOneRobotsToCopyKey";
        /// <summary>
        /// When adding a key, keep name and value in step: a field FooKey gets the value
        /// RBVKFooKey. A changed value no longer matches any text stored under the old one.
        /// </summary>
        public static readonly string ReallyCancelAllOrdersKey = "RBVKReallyCancelAllOrdersKey";
        public static readonly string ReallyCancelOrdersClosePositionsKey = "RBVKReallyCancelOrdersClosePositionsKey";
        public static readonly string ReallyCopySelectRobotKey = "RBVKReallyCopySelectRobotKey";
        public static readonly string ReallyDoHistoryPositionsKey = "RBVKReallyDoHistoryPositionsKey";
        public static readonly string ReallyDoRealPositionsKey = "RBVKReallyDoRealPositionsKey";
        public static readonly string ReallyRemoveRobotKey = "RBVKReallyRemoveRobotKey";
        public static readonly string ReallyRemoveSelectedRobotKey = "RBVKReallyRemoveSelectedRobotKey";
        public static readonly string ReallyResetAndStopKey = "RBVKReallyResetAndStopKey";
        public static readonly string ReallyResetDataKey = "RBVKReallyResetDataKey";
        public static readonly string ReallyResetKey = "RBVKReallyResetKey";
        public static readonly string ResetDataKey = "RBVKResetDataKey";
        public static readonly string ResetDataStopRobotKey = "RBVKResetDataStopRobotKey";
        public static readonly string RobotStartUserKey = "RBVKRobotStartUserKey";
        public static readonly string RobotStoppedUserKey = "RBVKRobotStoppedUserKey";
        public static readonly string StrategyKey = "RBVKStrategyKey";
        public static readonly string TradeSettingsKey = "RBVKTradeSettingsKey";
    }
}
