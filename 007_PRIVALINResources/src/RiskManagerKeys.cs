/*
 * Declares RiskManagerKeys, the largest key list, as public static readonly string fields whose
 * values are RMK followed by the field name, with MainKey as the one entry whose text departs from
 * that form. The values are assigned once, in declaration order, when the type is initialized. No
 * initializer depends on another, so fields can be reordered or inserted anywhere without changing
 * any value. Because the fields are not const, callers read the text from this assembly when they
 * run and do not hold a compiled-in copy.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Many fields come in families that differ only by a digit, such as TradeProhibitedKey to
    /// TradeProhibited5Key, LimitLongKey and LimitLong2Key, or ChangeKey to Change4Key. The digit
    /// is part of each string, so every member is a key of its own and none can be reached by
    /// stripping the number.
    /// </summary>
    public class RiskManagerKeys
    {
        public static readonly string InfoBySymbolKey = "RMKInfoBySymbolKey";

        public static readonly string TerminalKey = "RMKTerminalKey";

        public static readonly string NoInformationKey = "RMKNoInformationKey";

        public static readonly string ShouldAddKey = "RMKShouldAddKey";

        public static readonly string TradePeriodKey = "RMKTradePeriodKey";

        /// <summary>
        /// PMCancelStopOrderKey and PMCancelStopOrder2Key are two separate keys, with
        /// PlaceOrderOtherServerKey declared between them; declaration order has no effect on any
        /// of the three values.
        /// </summary>
        public static readonly string PMCancelStopOrderKey = "RMKPMCancelStopOrderKey";

        public static readonly string PlaceOrderOtherServerKey = "RMKPlaceOrderOtherServerKey";

        public static readonly string PMCancelStopOrder2Key = "RMKPMCancelStopOrder2Key";

        public static readonly string ClosedKey = "RMKClosedKey";

        public static readonly string OpenPositionKey = "RMKOpenPositionKey";

        public static readonly string NotIncludedKey = "RMKNotIncludedKey";

        public static readonly string LimitLongKey = "RMKLimitLongKey";

        public static readonly string LimitShortKey = "RMKLimitShortKey";

        public static readonly string TradeAllowedKey = "RMKTradeAllowedKey";

        public static readonly string TradeProhibitedKey = "RMKTradeProhibitedKey";

        public static readonly string TradeStopKey = "RMKTradeStopKey";

        public static readonly string CurrentSumKey = "RMKCurrentSumKey";

        /// <summary>
        /// The TradeProhibited keys are interleaved with the CurrentLoss and CurrentProfit keys.
        /// Each string depends only on its own literal, so the grouping carries no meaning for the
        /// values.
        /// </summary>
        public static readonly string TradeProhibited2Key = "RMKTradeProhibited2Key";

        public static readonly string CurrentLossKey = "RMKCurrentLossKey";

        public static readonly string TradeProhibited3Key = "RMKTradeProhibited3Key";

        public static readonly string CurrentLoss2Key = "RMKCurrentLoss2Key";

        public static readonly string CurrentProfitKey = "RMKCurrentProfitKey";

        public static readonly string TradeProhibited4Key = "RMKTradeProhibited4Key";

        /// <summary>
        /// This field holds RMKCurrentProfitKey2Key, a different string from CurrentProfitKey's
        /// RMKCurrentProfitKey.
        /// </summary>
        public static readonly string CurrentProfitKey2Key = "RMKCurrentProfitKey2Key";

        public static readonly string ActivationTrallingProfitKey = "RMKActivationTrallingProfitKey";

        public static readonly string TrallingProfitKey = "RMKTrallingProfitKey";

        public static readonly string TradeProhibited5Key = "RMKTradeProhibited5Key";

        public static readonly string ActivationProtectProfitKey = "RMKActivationProtectProfitKey";

        public static readonly string ProtectPfofitKey = "RMKProtectPfofitKey";

        public static readonly string AddRiskKey = "RMKAddRiskKey";

        /// <summary>
        /// EdiRiskKey and the EditRiskKey further down are two different strings, so code must name
        /// the one it means.
        /// </summary>
        public static readonly string EdiRiskKey = "RMKEdiRiskKey";

        public static readonly string RemoveRiskKey = "RMKRemoveRiskKey";

        public static readonly string CloseDealKey = "RMKCloseDealKey";

        public static readonly string OpenDealKey = "RMKOpenDealKey";

        public static readonly string StatisticKey = "RMKStatisticKey";

        public static readonly string ReallyRemoveRowsKey = "RMKReallyRemoveRowsKey";

        public static readonly string LockDrawDownKey = "RMKLockDrawDownKey";

        public static readonly string SectionMainDrawDrownKey = "RMKSectionMainDrawDrownKey";

        public static readonly string CurrentLockKey = "RMKCurrentLockKey";

        public static readonly string AdditionalSymbolKey = "RMKAdditionalSymbolKey";

        /// <summary>
        /// RemoveSelectRowKey, RemoveSeletRowKey and RemoveSelectRowsKey are three distinct keys
        /// whose texts differ by one or two letters. A hand-typed lookup must match the chosen one
        /// exactly.
        /// </summary>
        public static readonly string RemoveSelectRowKey = "RMKRemoveSelectRowKey";

        public static readonly string OnOffKey = "RMKOnOffKey";

        public static readonly string AccountingPeriodKey = "RMKAccountingPeriodKey";

        public static readonly string QuantityKey = "RMKQuantityKey";

        public static readonly string TradeProhibitionKey = "RMKTradeProhibitionKey";

        public static readonly string PeriodKey = "RMKPeriodKey";

        public static readonly string TypeCalcKey = "RMKTypeCalcKey";

        public static readonly string UseTrallingKey = "RMKUseTrallingKey";

        public static readonly string DrawDownKey = "RMKDrawDownKey";

        /// <summary>
        /// ProfitKey holds RMKProfitKey, which is unequal to PortfolioStatKey.ProfitKey because of
        /// the prefix.
        /// </summary>
        public static readonly string ProfitKey = "RMKProfitKey";

        public static readonly string AccountBalanceKey = "RMKAccountBalanceKey";

        public static readonly string RobotKey = "RMKRobotKey";

        public static readonly string AdditionalRiskKey = "RMKAdditionalRiskKey";

        public static readonly string UseKey = "RMKUseKey";

        /// <summary>
        /// NameKey here is RMKNameKey. It equals none of the NameKey fields in the MCRK or QCK
        /// classes, since the prefixes differ.
        /// </summary>
        public static readonly string NameKey = "RMKNameKey";

        public static readonly string TypeRiskKey = "RMKTypeRiskKey";

        public static readonly string ChangeKey = "RMKChangeKey";

        public static readonly string ActionKey = "RMKActionKey";

        public static readonly string CuZKey = "RMKCuZKey";

        public static readonly string AddSymbolToListKey = "RMKAddSymbolToListKey";

        public static readonly string AutoClosePosBySymbolKey = "RMKAutoClosePosBySymbolKey";

        public static readonly string RemoveSeletRowKey = "RMKRemoveSeletRowKey";

        public static readonly string TurnonLimitsKey = "RMKTurnonLimitsKey";

        /// <summary>
        /// SymbolKey and the later AccountKey differ from QuikClassKey's fields of the same names
        /// only by their RMK prefix.
        /// </summary>
        public static readonly string SymbolKey = "RMKSymbolKey";

        public static readonly string LimitLong2Key = "RMKLimitLong2Key";

        public static readonly string LimitShort2Key = "RMKLimitShort2Key";

        /// <summary>
        /// The numbered RiskManager series runs from this unnumbered key through RiskManager40Key
        /// with no missing digit, and its members are spread across the class. Each member is a
        /// separate string.
        /// </summary>
        public static readonly string RiskManagerKey = "RMKRiskManagerKey";

        public static readonly string RiskManager2Key = "RMKRiskManager2Key";

        public static readonly string RiskManager3Key = "RMKRiskManager3Key";

        public static readonly string RiskManager4Key = "RMKRiskManager4Key";

        public static readonly string RiskManager5Key = "RMKRiskManager5Key";

        public static readonly string RiskManager6Key = "RMKRiskManager6Key";

        public static readonly string RiskManager7Key = "RMKRiskManager7Key";

        public static readonly string RiskManager8Key = "RMKRiskManager8Key";

        public static readonly string MinimumAccountBalanceKey = "RMKMinimumAccountBalanceKey";

        public static readonly string MoneyKey = "RMKMoneyKey";

        public static readonly string DeviationKey = "RMKDeviationKey";

        public static readonly string ActivationKey = "RMKActivationKey";

        public static readonly string ProtectionLevelKey = "RMKProtectionLevelKey";

        public static readonly string UseLocalTimeKey = "RMKUseLocalTimeKey";

        public static readonly string TransactionByTimeKey = "RMKTransactionByTimeKey";

        public static readonly string TurnOnKey = "RMKTurnOnKey";

        public static readonly string TypeKey = "RMKTypeKey";

        public static readonly string StartKey = "RMKStartKey";

        public static readonly string EndKey = "RMKEndKey";

        public static readonly string TradeDaysKey = "RMKTradeDaysKey";

        public static readonly string ClosePosCancelAllKey = "RMKClosePosCancelAllKey";

        public static readonly string AddNewTimeKey = "RMKAddNewTimeKey";

        public static readonly string RemoveSelectRowsKey = "RMKRemoveSelectRowsKey";

        public static readonly string ReallyRemoveSelectRowsKey = "RMKReallyRemoveSelectRowsKey";

        /// <summary>
        /// RiskManager9Key sits apart from RiskManager2Key to RiskManager8Key; where a field is
        /// placed has no effect on its value.
        /// </summary>
        public static readonly string RiskManager9Key = "RMKRiskManager9Key";

        public static readonly string CurrentViolationKey = "RMKCurrentViolationKey";

        public static readonly string ViolationKey = "RMKViolationKey";

        public static readonly string ClosePosKey = "RMKClosePosKey";

        /// <summary>
        /// PauseKey, PauseMinunitesKey and PauseSecondKey are three separate keys.
        /// </summary>
        public static readonly string PauseKey = "RMKPauseKey";

        public static readonly string ReduceLimitsKey = "RMKReduceLimitsKey";

        public static readonly string IncomingFundsKey = "RMKIncomingFundsKey";

        public static readonly string ChangeByAccountKey = "RMKChangeByAccountKey";

        public static readonly string AddingViolationsKey = "RMKAddingViolationsKey";

        public static readonly string PeriodAccountLockKey = "RMKPeriodAccountLockKey";

        public static readonly string RiskManager10Key = "RMKRiskManager10Key";

        public static readonly string QuantityLocksKey = "RMKQuantityLocksKey";

        public static readonly string RiskManager11Key = "RMKRiskManager11Key";

        public static readonly string RulesProhibitionTradeKey = "RMKRulesProhibitionTradeKey";

        public static readonly string RiskManager12Key = "RMKRiskManager12Key";

        public static readonly string PeriodProhibitionTradeKey = "RMKPeriodProhibitionTradeKey";

        public static readonly string RiskManager13Key = "RMKRiskManager13Key";

        public static readonly string SaveKey = "RMKSaveKey";

        public static readonly string CancelKey = "RMKCancelKey";

        /// <summary>
        /// QuantityLocksMustMoreZeroKey, ValuePauseMustMoreZeroKey and QuantityMustMoreZeroKey only
        /// hold key text; no check on any quantity takes place in this class.
        /// </summary>
        public static readonly string QuantityLocksMustMoreZeroKey = "RMKQuantityLocksMustMoreZeroKey";

        public static readonly string RiskManager14Key = "RMKRiskManager14Key";

        public static readonly string NotUseKey = "RMKNotUseKey";

        public static readonly string RiskManager15Key = "RMKRiskManager15Key";

        public static readonly string RiskManager16Key = "RMKRiskManager16Key";

        public static readonly string RiskManager17Key = "RMKRiskManager17Key";

        public static readonly string RiskManager18Key = "RMKRiskManager18Key";

        public static readonly string RiskManager19Key = "RMKRiskManager19Key";

        public static readonly string RiskManager20Key = "RMKRiskManager20Key";

        public static readonly string Quantity2Key = "RMKQuantity2Key";

        public static readonly string ValuePauseMustMoreZeroKey = "RMKValuePauseMustMoreZeroKey";

        public static readonly string QuantityMustMoreZeroKey = "RMKQuantityMustMoreZeroKey";

        public static readonly string StopBeforeKey = "RMKStopBeforeKey";

        public static readonly string SecondKey = "RMKSecondKey";

        public static readonly string TotalNumberDealsKey = "RMKTotalNumberDealsKey";

        public static readonly string RiskManager21Key = "RMKRiskManager21Key";

        public static readonly string TotalQuantityLossDealsKey = "RMKTotalQuantityLossDealsKey";

        public static readonly string CloseInARowLossDealsKey = "RMKCloseInARowLossDealsKey";

        public static readonly string CloseInARowProfitDealsKey = "RMKCloseInARowProfitDealsKey";

        public static readonly string AvailableSymbolKey = "RMKAvailableSymbolKey";

        public static readonly string MaxVolumePosKey = "RMKMaxVolumePosKey";

        public static readonly string NotificationRulesKey = "RMKNotificationRulesKey";

        public static readonly string RiskManager22Key = "RMKRiskManager22Key";

        public static readonly string ReduceLimitToKey = "RMKReduceLimitToKey";

        public static readonly string RiskManager23Key = "RMKRiskManager23Key";

        public static readonly string WarningRulesKey = "RMKWarningRulesKey";

        public static readonly string RiskManager24Key = "RMKRiskManager24Key";

        public static readonly string RiskManager25Key = "RMKRiskManager25Key";

        public static readonly string EditSymbolKey = "RMKEditSymbolKey";

        public static readonly string NotEmptyKey = "RMKNotEmptyKey";

        public static readonly string SettingRiskManagerKey = "RMKSettingRiskManagerKey";

        /// <summary>
        /// Unlike its neighbours, this string repeats MainKey after the prefix. Anything that finds
        /// this entry by its text must use RMKMainKeyMainKey exactly.
        /// </summary>
        public static readonly string MainKey = "RMKMainKeyMainKey";

        public static readonly string NameRobotKey = "RMKNameRobotKey";

        public static readonly string AccountKey = "RMKAccountKey";

        public static readonly string TadeCodeKey = "RMKTadeCodeKey";

        public static readonly string AccountingLotsKey = "RMKAccountingLotsKey";

        public static readonly string AdditionalInformationKey = "RMKAdditionalInformationKey";

        public static readonly string ModeKey = "RMKModeKey";

        public static readonly string ManualKey = "RMKManualKey";

        public static readonly string TegKey = "RMKTegKey";

        public static readonly string AdditionalConditionKey = "RMKAdditionalConditionKey";

        public static readonly string ServiceKey = "RMKServiceKey";

        public static readonly string DealsKey = "RMKDealsKey";

        public static readonly string LimitsKey = "RMKLimitsKey";

        public static readonly string ViolationsKey = "RMKViolationsKey";

        public static readonly string TimeKey = "RMKTimeKey";

        public static readonly string NeedFillFieldsKey = "RMKNeedFillFieldsKey";

        public static readonly string ChangeAccountOrSymbolKey = "RMKChangeAccountOrSymbolKey";

        public static readonly string NewSettingKey = "RMKNewSettingKey";

        public static readonly string InformationPreviousDealsKey = "RMKInformationPreviousDealsKey";

        public static readonly string QuantityViolationsKey = "RMKQuantityViolationsKey";

        public static readonly string RiskManager26Key = "RMKRiskManager26Key";

        public static readonly string RulesKey = "RMKRulesKey";

        public static readonly string RiskManager27Key = "RMKRiskManager27Key";

        public static readonly string PauseMinunitesKey = "RMKPauseMinunitesKey";

        /// <summary>
        /// RiskManager31Key is declared between RiskManager27Key and RiskManager28Key. Each value
        /// comes only from its own literal, so this order changes nothing.
        /// </summary>
        public static readonly string RiskManager31Key = "RMKRiskManager31Key";

        public static readonly string ReduceLimitPercentKey = "RMKReduceLimitPercentKey";

        public static readonly string RiskManager28Key = "RMKRiskManager28Key";

        public static readonly string PeriodOfReduceKey = "RMKPeriodOfReduceKey";

        public static readonly string RiskManager29Key = "RMKRiskManager29Key";

        public static readonly string ClosePositionKey = "RMKClosePositionKey";

        public static readonly string RiskManager30Key = "RMKRiskManager30Key";

        public static readonly string EditViolationsKey = "RMKEditViolationsKey";

        public static readonly string QuantityViolations2Key = "RMKQuantityViolations2Key";

        /// <summary>
        /// EditRiskKey is not the same string as EdiRiskKey above.
        /// </summary>
        public static readonly string EditRiskKey = "RMKEditRiskKey";

        /// <summary>
        /// UnitMeasurementKey and UnitMeasurement2Key are two separate keys.
        /// </summary>
        public static readonly string UnitMeasurementKey = "RMKUnitMeasurementKey";

        public static readonly string UnitMeasurement2Key = "RMKUnitMeasurement2Key";

        public static readonly string ConditionActivateKey = "RMKConditionActivateKey";

        public static readonly string Change2Key = "RMKChange2Key";

        public static readonly string PauseSecondKey = "RMKPauseSecondKey";

        public static readonly string StartTimeKey = "RMKStartTimeKey";

        public static readonly string EndTimeKey = "RMKEndTimeKey";

        public static readonly string CancelActiveOrdersKey = "RMKCancelActiveOrdersKey";

        public static readonly string Change3Key = "RMKChange3Key";

        public static readonly string RiskManager32Key = "RMKRiskManager32Key";

        public static readonly string RiskManager33Key = "RMKRiskManager33Key";

        public static readonly string RiskManager34Key = "RMKRiskManager34Key";

        public static readonly string RiskManager35Key = "RMKRiskManager35Key";

        public static readonly string RiskManager36Key = "RMKRiskManager36Key";

        public static readonly string RiskManager37Key = "RMKRiskManager37Key";

        public static readonly string PlannedProfitKey = "RMKPlannedProfitKey";

        public static readonly string RiskManager38Key = "RMKRiskManager38Key";

        public static readonly string RiskManager39Key = "RMKRiskManager39Key";

        public static readonly string RiskManager40Key = "RMKRiskManager40Key";

        public static readonly string ConditionActivatePercentKey = "RMKConditionActivatePercentKey";

        public static readonly string ChangePercentKey = "RMKChangePercentKey";

        /// <summary>
        /// CondtitionActivate2Key, ConditionActivateKey, ConditionActivatePercentKey and
        /// ConditionActivateStepKey are four distinct strings, and only the exact listed text of
        /// each one matches.
        /// </summary>
        public static readonly string CondtitionActivate2Key = "RMKCondtitionActivate2Key";

        public static readonly string Change4Key = "RMKChange4Key";

        public static readonly string ConditionActivateStepKey = "RMKConditionActivateStepKey";

        public static readonly string ChangeStepKey = "RMKChangeStepKey";

        public static readonly string ResetActiveRiskKey = "RMKResetActiveRiskKey";

        public static readonly string ManualLockKey = "RMKManualLockKey";

        public static readonly string TurnOffKey = "RMKTurnOffKey";

        /// <summary>
        /// BalanceKey, AccountBalanceKey and MinimumAccountBalanceKey are separate keys, as are
        /// ProfitLossKey and ProfitKey.
        /// </summary>
        public static readonly string BalanceKey = "RMKBalanceKey";

        public static readonly string ProfitLossKey = "RMKProfitLossKey";

        public static readonly string StatusKey = "RMKStatusKey";

        public static readonly string StartedPMKey = "RMKStartedPMKey";

        public static readonly string StartedPMUserKey = "RMKStartedPMUserKey";

        public static readonly string StoppedRMUserKey = "RMKStoppedRMUserKey";

        public static readonly string StartedRobotUserKey = "RMKStartedRobotUserKey";

        public static readonly string AccountStartedPMKey = "RMKAccountStartedPMKey";

        public static readonly string StoppedRobotUserKey = "RMKStoppedRobotUserKey";

        /// <summary>
        /// ReallyRemoveSelectRobotKey, ReallyRemoveCoppiedRobotKey, ReallyRemoveRobotKey,
        /// ReallyRemoveRowsKey and ReallyRemoveSelectRowsKey are five distinct strings, each
        /// matched only by its own text.
        /// </summary>
        public static readonly string ReallyRemoveSelectRobotKey = "RMKReallyRemoveSelectRobotKey";
  
        public static readonly string NoSelectRobotsKey = "RMKNoSelectRobotsKey";
       
        public static readonly string ReallyRemoveCoppiedRobotKey = "RMKReallyRemoveCoppiedRobotKey";

        public static readonly string NoSelectRobotToCopyKey = "RMKNoSelectRobotToCopyKey";

        public static readonly string TradeSettingKey = "RMKTradeSettingKey";

        /// <summary>
        /// ReallyResetKey to ReallyReset5Key form five keys. ResetDataKey and DataResetKey put the
        /// same words in a different order, so they are two unequal strings.
        /// </summary>
        public static readonly string ReallyResetKey = "RMKReallyResetKey";

        public static readonly string ResetDataKey = "RMKResetDataKey";

        public static readonly string ReallyReset2Key = "RMKReallyReset2Key";

        public static readonly string DataResetKey = "RMKDataResetKey";

        public static readonly string ReallyRemoveRobotKey = "RMKReallyRemoveRobotKey";

        public static readonly string ReallyReset3Key = "RMKReallyReset3Key";
     
        public static readonly string ReallyReset4Key = "RMKReallyReset4Key";

        public static readonly string ErrorUpdateDataKey = "RMKErrorUpdateDataKey";

        public static readonly string ReallyReset5Key = "RMKReallyReset5Key";

        public static readonly string ReallyStopTradeKey = "RMKReallyStopTradeKey";
     
        public static readonly string TradingProhibitedUntilKey = "RMKTradingProhibitedUntilKey";

        public static readonly string ControlModulKey = "RMKControlModulKey";

        /// <summary>
        /// A key appended after this one keeps values unique as long as it is RMK followed by its
        /// own field name, since field names cannot repeat within one class.
        /// </summary>
        public static readonly string ErrorInsidePluginKey = "RMKErrorInsidePluginKey";
    }
}
