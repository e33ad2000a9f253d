/*
 * Declares QuikClassKey, a list of public static readonly string fields whose values are QCK
 * followed by each field's own name. The fields only hold key text and do nothing else at run
 * time, apart from being set when the type is first accessed. Field names in one class are unique
 * and each value repeats its name after the same prefix, so no two values in this class are equal.
 */
namespace PRIVALIN.Resources
{
    public class QuikClassKey
    {
        /// <summary>
        /// The spelling and letter case of each field name are copied into its string, so this
        /// field yields QCKAttemptestablishConnectionKey. String equality in C# is ordinal and
        /// case-sensitive by default, so a lookup written with a capital E would not match.
        /// </summary>
        public static readonly string AttemptestablishConnectionKey = "QCKAttemptestablishConnectionKey";

        public static readonly string TerminalConnectionNotEstablisheKey = "QCKTerminalConnectionNotEstablisheKey";

        public static readonly string TerminalConnectionLostKey = "QCKTerminalConnectionLostKey";

        /// <summary>
        /// ConnectionLostKey, TerminalConnectionLostKey, ServerConnectionLostKey and
        /// TerminalConnectionServerLostKey are four distinct keys, even though their words overlap.
        /// </summary>
        public static readonly string ConnectionLostKey = "QCKConnectionLostKey";

        public static readonly string TerminalConnectionServerLostKey = "QCKTerminalConnectionServerLostKey";

        public static readonly string ServerConnectionLostKey = "QCKServerConnectionLostKey";

        public static readonly string ConnectionServerEstablishedKey = "QCKConnectionServerEstablishedKey";

        public static readonly string TerminalOffKey = "QCKTerminalOffKey";

        /// <summary>
        /// TerminalOff2Key, CancelSendTransaction2Key and RestartDDEServer2Key to
        /// RestartDDEServer4Key carry their digit inside the string, so each differs from its
        /// unnumbered form.
        /// </summary>
        public static readonly string TerminalOff2Key = "QCKTerminalOff2Key";

        public static readonly string TerminalNotConnectKey = "QCKTerminalNotConnectKey";

        public static readonly string NameKey = "QCKNameKey";

        public static readonly string RunSameRightsKey = "QCKRunSameRightsKey";

        public static readonly string AllConnectrionsBrokenKey = "QCKAllConnectrionsBrokenKey";

        public static readonly string ErrorBreakConnectionKey = "QCKErrorBreakConnectionKey";

        public static readonly string ErrorQuickKey = "QCKErrorQuickKey";

        public static readonly string ParameterTransactionKey = "QCKParameterTransactionKey";

        public static readonly string CodeClientKey = "QCKCodeClientKey";

        /// <summary>
        /// AccountKey and SymbolKey hold QCKAccountKey and QCKSymbolKey. They differ from
        /// RiskManagerKeys.AccountKey and SymbolKey only by their prefix, and that is enough to
        /// keep them unequal.
        /// </summary>
        public static readonly string AccountKey = "QCKAccountKey";

        public static readonly string NumberOrderKey = "QCKNumberOrderKey";

        public static readonly string CodeClassKey = "QCKCodeClassKey";

        public static readonly string SymbolKey = "QCKSymbolKey";

        public static readonly string CancelSendTransactionKey = "QCKCancelSendTransactionKey";

        public static readonly string CancelSendTransaction2Key = "QCKCancelSendTransaction2Key";

        public static readonly string MissingKey = "QCKMissingKey";

        public static readonly string RestartDDEServerKey = "QCKRestartDDEServerKey";

        public static readonly string RestartDDEServer2Key = "QCKRestartDDEServer2Key";

        public static readonly string RestartDDEServer3Key = "QCKRestartDDEServer3Key";

        public static readonly string RestartDDEServer4Key = "QCKRestartDDEServer4Key";

        public static readonly string CurrentParameterTableKey = "QCKCurrentParameterTableKey";
 
        public static readonly string CheckTableSettingsKey = "QCKCheckTableSettingsKey";

        public static readonly string QuantityFieldsKey = "QCKQuantityFieldsKey";

        public static readonly string OutPutTableKey = "QCKOutPutTableKey";

        public static readonly string CheckTableKey = "QCKCheckTableKey";

        public static readonly string LoadTableFinishedKey = "QCKLoadTableFinishedKey";

        public static readonly string TableAllDealsKey = "QCKTableAllDealsKey";

        /// <summary>
        /// NoNameKey and NameKey are separate strings, so neither can be used to find the other's
        /// entry.
        /// </summary>
        public static readonly string NoNameKey = "QCKNoNameKey";

        public static readonly string ValueKey = "QCKValueKey";
    }
}
