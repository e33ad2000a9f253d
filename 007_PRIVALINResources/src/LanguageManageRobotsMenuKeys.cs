namespace PRIVALIN.Resources
{
    /// <summary>
    /// Lookup keys for the robot management columns, each value the field name prefixed with
    /// "LMRMK". PnLKey ("LMRMKPnLKey") and PnLRealKey ("LMRMKPnLRealKey") are two keys with two
    /// texts. The real and paper counters form mirrored pairs: RobotsInRealKey goes with
    /// RealInPosKey, and RobotsInPaperKey with PaperInPosKey.
    /// </summary>
    public static class LanguageManageRobotsMenuKeys
    {
        /// <summary>
        /// LMRMKAccountKey
        /// </summary>
        public static readonly string AccountKey = "LMRMKAccountKey";

        /// <summary>
        /// LMRMKSymbolKey
        /// </summary>
        public static readonly string SymbolKey = "LMRMKSymbolKey";

        /// <summary>
        /// LMRMKPosInTerminalKey
        /// </summary>
        public static readonly string PosInTerminalKey = "LMRMKPosInTerminalKey";

        /// <summary>
        /// LMRMKPosInRoobtsKey
        /// </summary>
        public static readonly string PosInRoobtsKey = "LMRMKPosInRoobtsKey";

        /// <summary>
        /// LMRMKPosHistoryKey
        /// </summary>
        public static readonly string PosHistoryKey = "LMRMKPosHistoryKey";

        /// <summary>
        /// LMRMKPnLRealKey
        /// </summary>
        public static readonly string PnLRealKey = "LMRMKPnLRealKey";

        /// <summary>
        /// LMRMKPnLKey
        /// </summary>
        public static readonly string PnLKey = "LMRMKPnLKey";

        /// <summary>
        /// LMRMKRobotsInRealKey
        /// </summary>
        public static readonly string RobotsInRealKey = "LMRMKRobotsInRealKey";

        /// <summary>
        /// LMRMKRealInPosKey
        /// </summary>
        public static readonly string RealInPosKey = "LMRMKRealInPosKey";

        /// <summary>
        /// LMRMKRobotsInPaperKey
        /// </summary>
        public static readonly string RobotsInPaperKey = "LMRMKRobotsInPaperKey";

        /// <summary>
        /// LMRMKPaperInPosKey
        /// </summary>
        public static readonly string PaperInPosKey = "LMRMKPaperInPosKey";


        /// <summary>
        /// LMRMKInMoney
        /// </summary>
        public static readonly string InMoney = "LMRMKInMoney";
    }
}
