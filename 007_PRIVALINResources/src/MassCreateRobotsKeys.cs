/*
 * Declares MassCreateRobotsKeys, a second list of string keys under the MCRK prefix, and each
 * public static readonly field holds MCRK followed by its own field name. No initializer reads
 * another field, so the order of declaration has no effect on the values set when the type is
 * initialized. The class has no instance members: its fields are reached through the type name,
 * and callers cannot reassign them after initialization.
 */
namespace PRIVALIN.Resources
{
    public class MassCreateRobotsKeys
    {
        public static readonly string MassCreationOrEditKey = "MCRKMassCreationOrEditKey";
        /// <summary>
        /// AvailableSymbolsKey and several fields below hold the same text as the like-named fields
        /// of MassCreateRobotsKey. If the text is changed in one class and not the other, the pair
        /// becomes two distinct keys.
        /// </summary>
        public static readonly string AvailableSymbolsKey = "MCRKAvailableSymbolsKey";
        /// <summary>
        /// ChoosenSymbolsKey is matched only by this exact text; it does not equal
        /// MassCreateRobotsKey.ChosenSymbolKey.
        /// </summary>
        public static readonly string ChoosenSymbolsKey = "MCRKChoosenSymbolsKey";
        public static readonly string StrategyKey = "MCRKStrategyKey";
        public static readonly string AccountsKey = "MCRKAccountsKey";
        public static readonly string ClassKey = "MCRKClassKey";
        public static readonly string SymbolsKey = "MCRKSymbolsKey";
        public static readonly string TypeTimeframeKey = "MCRKTypeTimeframeKey";
        public static readonly string PeriodTimeframeKey = "MCRKPeriodTimeframeKey";
        public static readonly string NameKey = "MCRKNameKey";
        public static readonly string CurrentActionKey = "MCRKCurrentActionKey";
        public static readonly string TradeSymbolKey = "MCRKTradeSymbolKey";
        /// <summary>
        /// NeedChooseSymbolKey, NeedChooseSymbolToTradeKey and
        /// MassCreateRobotsKey.NeedChooseSymbolsKey are three separate strings.
        /// </summary>
        public static readonly string NeedChooseSymbolKey = "MCRKNeedChooseSymbolKey";
        public static readonly string ChangesKey = "MCRKChangesKey";
        /// <summary>
        /// CreationKey and ChangesKey do not equal MassCreateRobotsKey.CreateKey and ChangeKey,
        /// because the endings of their strings differ.
        /// </summary>
        public static readonly string CreationKey = "MCRKCreationKey";
        public static readonly string EditKey = "MCRKEditKey";
        public static readonly string MainModeTradeKey = "MCRKMainModeTradeKey";
        public static readonly string MainPositionSizeKey = "MCRKMainPositionSizeKey";
        public static readonly string MainModeTradeTypeTradeKey = "MCRKMainModeTradeTypeTradeKey";
        public static readonly string MainSymbolKey = "MCRKMainSymbolKey";
        public static readonly string MainAndIndicatorTimeframeKey = "MCRKMainAndIndicatorTimeframeKey";
        public static readonly string IndicatorsExceptTimeframeKey = "MCRKIndicatorsExceptTimeframeKey";
        public static readonly string IndicatorsTimeframeKey = "MCRKIndicatorsTimeframeKey";
        public static readonly string DontRecalculateRobotKey = "MCRKDontRecalculateRobotKey";
        public static readonly string RobotKey = "MCRKRobotKey";
        public static readonly string StopOrderKey = "MCRKStopOrderKey";
        public static readonly string RisksKey = "MCRKRisksKey";
        public static readonly string TimeKey = "MCRKTimeKey";
        /// <summary>
        /// The five Service keys each add their own words after the prefix, so none of them equals
        /// MassCreateRobotsKey.ServiceKey or its numbered forms.
        /// </summary>
        public static readonly string ServiceOrderToOpenKey = "MCRKServiceOrderToOpenKey";
        public static readonly string ServiceOrderToCloseKey = "MCRKServiceOrderToCloseKey";
        public static readonly string ServicePendingOrdersKey = "MCRKServicePendingOrdersKey";
        public static readonly string ServicePlaceCancelOrderKey = "MCRKServicePlaceCancelOrderKey";
        public static readonly string ServiceChartKey = "MCRKServiceChartKey";
        public static readonly string AllSymbolsKey = "MCRKAllSymbolsKey";
        public static readonly string AllClassesKey = "MCRKAllClassesKey";
        public static readonly string AllPeriodsKey = "MCRKAllPeriodsKey";
        public static readonly string AllAccountsKey = "MCRKAllAccountsKey";
        public static readonly string AllStrategiesKey = "MCRKAllStrategiesKey";
        public static readonly string NeedChooseSymbolToTradeKey = "MCRKNeedChooseSymbolToTradeKey";
        public static readonly string MassCreationRobotsKey = "MCRKMassCreationRobotsKey";
        /// <summary>
        /// NeedChooseOneRobotToEditKey differs from MassCreateRobotsKey.NeedChooseOneRobotKey by
        /// its ending, so the two are not interchangeable.
        /// </summary>
        public static readonly string NeedChooseOneRobotToEditKey = "MCRKNeedChooseOneRobotToEditKey";
        public static readonly string NeedChooseMarkEditKey = "MCRKNeedChooseMarkEditKey";
        public static readonly string ActionApplyToStoppedRobotsKey = "MCRKActionApplyToStoppedRobotsKey";
        public static readonly string ChangesSuccessfullyAppliedKey = "MCRKChangesSuccessfullyAppliedKey";
        public static readonly string NeedChooseTraedAccountKey = "MCRKNeedChooseTraedAccountKey";
        public static readonly string ContinerOnlyWorkToAccountKey = "MCRKContinerOnlyWorkToAccountKey";
        public static readonly string ContainerOnlyWorkToLoginKey = "MCRKContainerOnlyWorkToLoginKey";
        /// <summary>
        /// ReallyRemoveKey has no counterpart with the same text in MassCreateRobotsKey.
        /// </summary>
        public static readonly string ReallyRemoveKey = "MCRKReallyRemoveKey";
    }
}
