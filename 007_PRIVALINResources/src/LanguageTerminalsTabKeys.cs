/*
 * Defines string keys with the prefix "LTTK" as public static readonly fields. Each value is
 * normally the prefix plus the field name; TurnOffOKey is an exception. The class has no methods
 * or instance state.
 */
namespace PRIVALIN.Resources
{
    public class LanguageTerminalsTabKeys
    {

        /// <summary>
        /// The constructor does nothing; all members are static.
        /// </summary>
        public LanguageTerminalsTabKeys()
        {
        }

        /// <summary>
        /// TurnOnOKey holds "LTTKTurnOnOKey" with the "O", while TurnOffOKey holds "LTTKTurnOffKey"
        /// without it. The two values do not follow the same pattern.
        /// </summary>
        public readonly static string TurnOnOKey = "LTTKTurnOnOKey";
        public readonly static string TurnOffOKey    = "LTTKTurnOffKey";
        public readonly static string NameTerminalKey = "LTTKNameTerminalKey";
        public readonly static string TerminalKey    = "LTTKTerminalKey";
        /// <summary>
        /// CommentKey here holds "LTTKCommentKey", which is distinct from the logic class's
        /// "LLKCommentKey".
        /// </summary>
        public readonly static string CommentKey = "LTTKCommentKey";
        public readonly static string AccountsKey = "LTTKAccountsKey";
        public readonly static string AdditionallyKey    = "LTTKAdditionallyKey";
        /// <summary>
        /// EditKey and DeleteConnectionKey hold separate values.
        /// </summary>
        public readonly static string EditKey = "LTTKEditKey";
        public readonly static string DeleteConnectionKey = "LTTKDeleteConnectionKey";
        public readonly static string SettingsConnectorKey = "LTTKSettingsConnectorKey";
        /// <summary>
        /// The value copies the field name's spelling, "LTTKCommonSeetingKey".
        /// </summary>
        public readonly static string CommonSeetingKey = "LTTKCommonSeetingKey";
        public readonly static string NeedTurnOffConnectKey = "LTTKNeedTurnOffConnectKey ";
        public readonly static string ForeignSymbolsKey = "LTTKForeignSymbolsKey";
        public readonly static string AreYouDelTerminalKey = "LTTKAreYouDelTerminalKey";
    }
}
