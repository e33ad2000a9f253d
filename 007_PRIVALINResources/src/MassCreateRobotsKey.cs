/*
 * Holds string keys as public static readonly fields on MassCreateRobotsKey. Each value is MCRK
 * followed by the field's own name, so `CreateKey` holds `MCRKCreateKey`. Nothing here runs beyond
 * setting these strings when the type is first used; other code reads a field to get the key text
 * instead of typing the literal. The fields are static readonly rather than const, so callers read
 * the string from this assembly when they run and do not get a copy built into their own code at
 * compile time.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Thirteen of these strings are equal to like-named fields of MassCreateRobotsKeys, which uses
    /// the same MCRK prefix: AvailableSymbolsKey, AccountsKey, ClassKey, SymbolsKey, NameKey,
    /// EditKey, RobotKey, StopOrderKey, TimeKey, AllSymbolsKey, AllPeriodsKey, AllAccountsKey and
    /// AllStrategiesKey. Equal strings compare equal, so wherever keys are matched by value these
    /// pairs act as one key.
    /// </summary>
    public class MassCreateRobotsKey
    {
        public static readonly string CreateKey = "MCRKCreateKey";
        public static readonly string EditKey = "MCRKEditKey";
        public static readonly string MassCreateEditKey = "MCRKMassCreateEditKey";
        public static readonly string AlgorithmKey = "MCRKAlgorithmKey";
        public static readonly string ChangeKey = "MCRKChangeKey";
        public static readonly string AvailableSymbolsKey = "MCRKAvailableSymbolsKey";
        /// <summary>
        /// ChosenSymbolKey and MassCreateRobotsKeys.ChoosenSymbolsKey differ in both letters and
        /// plural, so their strings never match.
        /// </summary>
        public static readonly string ChosenSymbolKey = "MCRKChosenSymbolKey";
        public static readonly string StrategiesKey = "MCRKStrategiesKey";
        public static readonly string AccountsKey = "MCRKAccountsKey";
        public static readonly string ClassKey = "MCRKClassKey";
        public static readonly string SymbolsKey = "MCRKSymbolsKey";
        public static readonly string TimeframeTypeKey = "MCRKTimeframeTypeKey";
        public static readonly string TimeframePeriodKey = "MCRKTimeframePeriodKey";
        public static readonly string NameKey = "MCRKNameKey";
        public static readonly string MainKey = "MCRKMainKey";
        /// <summary>
        /// Main2Key to Main4Key, Indicator2Key and Service2Key to Service5Key carry the digit
        /// inside the string, so each is a key separate from its unnumbered form.
        /// </summary>
        public static readonly string Main2Key = "MCRKMain2Key";
        public static readonly string Main3Key = "MCRKMain3Key";
        public static readonly string Main4Key = "MCRKMain4Key";
        public static readonly string IndicatorKey = "MCRKIndicatorKey";
        public static readonly string Indicator2Key = "MCRKIndicator2Key";
        public static readonly string DontRecalcKey = "MCRKDontRecalcKey";
        public static readonly string RobotKey = "MCRKRobotKey";
        public static readonly string StopOrderKey = "MCRKStopOrderKey";
        public static readonly string RiskKey = "MCRKRiskKey";
        public static readonly string TimeKey = "MCRKTimeKey";
        public static readonly string ServiceKey = "MCRKServiceKey";
        public static readonly string Service2Key = "MCRKService2Key";
        public static readonly string Service3Key = "MCRKService3Key";
        public static readonly string Service4Key = "MCRKService4Key";
        public static readonly string Service5Key = "MCRKService5Key";
        public static readonly string AllAccountsKey = "MCRKAllAccountsKey";
        public static readonly string AllSymbolsKey = "MCRKAllSymbolsKey";
        /// <summary>
        /// AllClassKey and MassCreateRobotsKeys.AllClassesKey are two different strings, as are
        /// RiskKey and RisksKey, StrategiesKey and StrategyKey, and ChangeKey and ChangesKey.
        /// </summary>
        public static readonly string AllClassKey = "MCRKAllClassKey";
        public static readonly string AllPeriodsKey = "MCRKAllPeriodsKey";
        public static readonly string AllStrategiesKey = "MCRKAllStrategiesKey";
        public static readonly string NeedChooseSymbolsKey = "MCRKNeedChooseSymbolsKey";
        public static readonly string MassCreateRobots2Key = "MCRKMassCreateRobots2Key";
        public static readonly string NeedChooseOneRobotKey = "MCRKNeedChooseOneRobotKey";
        public static readonly string NeedMarkKey = "MCRKNeedMarkKey";
        public static readonly string GroupActionsKey = "MCRKGroupActionsKey";
        public static readonly string GroupChangesKey = "MCRKGroupChangesKey";
        public static readonly string NeedAccountKey = "MCRKNeedAccountKey";
        public static readonly string ContainerAccountKey = "MCRKContainerAccountKey";
        public static readonly string ContainerLoginKey = "MCRKContainerLoginKey";
    }
}
