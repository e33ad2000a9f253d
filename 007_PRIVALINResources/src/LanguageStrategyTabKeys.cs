/*
 * Provides string keys with the prefix "LSTK" as public static readonly fields. Most values are
 * the prefix plus the field name. AddNewScript has no "Key" suffix in either its name or its
 * value, and CurrentContainerForbiddenTestKey holds a value without "Test". Many fields come in
 * near-identical pairs with distinct values, so the field chosen decides which string is read. The
 * class has no methods or instance state.
 */
namespace PRIVALIN.Resources
{
    public class LanguageStrategyTabKeys
    {
        /// <summary>
        /// The constructor is empty; no member of the class needs an instance.
        /// </summary>
        public LanguageStrategyTabKeys()
        {
        }
        /// <summary>
        /// The first fields share stems with other classes, such as StrategyKey and PortfolioKey,
        /// but the "LSTK" prefix keeps their values unique.
        /// </summary>
        public readonly static string StrategyKey = "LSTKStrategyKey";
        public readonly static string ScreenersKey = "LSTKScreenersKey";
        public readonly static string StatisticKey = "LSTKStatisticKey";
        public readonly static string PortfolioKey = "LSTKPortfolioKey";
        public readonly static string DebugKey    = "LSTKDebugKey";
        public readonly static string NameKey = "LSTKNameKey";
        public readonly static string TypeStrategyKey = "LSTKTypeStrategyKey";
        public readonly static string AuthorKey = "LSTKAuthorKey";
        public readonly static string DataReleaseKey    = "LSTKDataReleaseKey";
        public readonly static string DateLastChangedKey    = "LSTKDateLastChangedKey";
        public readonly static string VersionKey = "LSTKVersionKey";
        public readonly static string FullDescriptionKey = "LSTKFullDescriptionKey";
        /// <summary>
        /// The field and its value both lack the "Key" suffix, giving "LSTKAddNewScript".
        /// AddScriptKey further down is a separate string, "LSTKAddScriptKey".
        /// </summary>
        public readonly static string AddNewScript = "LSTKAddNewScript";
        public readonly static string PathToScriptKey = "LSTKPathToScriptKey";
        public readonly static string NameScriptKey = "LSTKNameScriptKey";
        public readonly static string VersionScriptKey = "LSTKVersionScriptKey";
        public readonly static string KeyContainerKey = "LSTKKeyContainerKey";
        public readonly static string SavePathKey = "LSTKSavePathKey";
        public readonly static string DateEndKey = "LSTKDateEndKey";
        public readonly static string LinkToLoginKey = "LSTKLinkToLoginKey";
        public readonly static string LinkToAccountKey = "LSTKLinkToAccountKey";
        public readonly static string QuantityRobotsKey = "LSTKQuantityRobotsKey";
        /// <summary>
        /// LimitationOneKey and LimitationTwoKey spell out their numbers rather than using a digit
        /// suffix, and their values do the same.
        /// </summary>
        public readonly static string LimitationOneKey = "LSTKLimitationOneKey";
        public readonly static string LimitationTwoKey    = "LSTKLimitationTwoKey";
        public readonly static string HideProhibitKey    = "LSTKHideProhibitKey";
        public readonly static string PasswordKey    = "LSTKPasswordKey";
        public readonly static string PathToContainerKey = "LSTKPathToContainerKey";
        public readonly static string NameContainerKey = "LSTKNameContainerKey";
        public readonly static string LoadScriptKey    = "LSTKLoadScriptKey";
        /// <summary>
        /// The value repeats the doubled "Key" of the field name, "LSTKRemoveScriptKeyKey".
        /// </summary>
        public readonly static string RemoveScriptKeyKey    = "LSTKRemoveScriptKeyKey";
        public readonly static string TestScriptKey = "LSTKTestScriptKey";
        public readonly static string StartKey = "LSTKStartKey";
        /// <summary>
        /// CreateContainerKey, LoadContainerKey and LoadContainer2Key are three distinct values,
        /// and CreateContainerStrategyKey below is a fourth.
        /// </summary>
        public readonly static string CreateContainerKey = "LSTKCreateContainerKey";
        public readonly static string LoadContainerKey = "LSTKLoadContainerKey";
        /// <summary>
        /// The value copies the field name's spelling, "LSTKOpenFolderWhitScriptKey".
        /// </summary>
        public readonly static string OpenFolderWhitScriptKey    = "LSTKOpenFolderWhitScriptKey";
        public readonly static string PathScriptKey = "LSTKPathScriptKey";
        public readonly static string AddScriptKey    = "LSTKAddScriptKey";
        /// <summary>
        /// NameScriptEmptyKey and PathToFileEmptyKey pair with NameRobotEmptyKey and
        /// PathFileToScriptEmptyKey further down, and all four values are distinct.
        /// </summary>
        public readonly static string NameScriptEmptyKey = "LSTKNameScriptEmptyKey";
        public readonly static string PathToFileEmptyKey = "LSTKPathToFileEmptyKey";
        /// <summary>
        /// ProhibitCrateScriptKey, holding "LSTKProhibitCrateScriptKey", and ProhibitCreateKey
        /// below, holding "LSTKProhibitCreateKey", are different strings.
        /// </summary>
        public readonly static string ProhibitCrateScriptKey = "LSTKProhibitCrateScriptKey";
        /// <summary>
        /// The three ReWriteName fields differ only by their last word, Strategy, Portfolio or
        /// Statistic.
        /// </summary>
        public readonly static string ReWriteNameStrategyKey = "LSTKReWriteNameStrategyKey";
        public readonly static string ReWriteNamePortfolioKey = "LSTKReWriteNamePortfolioKey";
        public readonly static string ReWriteNameStatisticKey = "LSTKReWriteNameStatisticKey";
        public readonly static string ErrorAddScriptKey = "LSTKErrorAddScriptKey";
        public readonly static string FileCsKey    = "LSTKFileCsKey";
        /// <summary>
        /// ErrorScriptKey and ErrorScript2Key are separate values, as are ErrorPortfolioKey and
        /// ErrorStatisticKey.
        /// </summary>
        public readonly static string ErrorScriptKey = "LSTKErrorScriptKey";
        public readonly static string ErrorPortfolioKey = "LSTKErrorPortfolioKey";
        public readonly static string ErrorStatisticKey    = "LSTKErrorStatisticKey";
        public readonly static string ErrorScript2Key    = "LSTKErrorScript2Key";
        public readonly static string CreateContainerStrategyKey = "LSTKCreateContainerStrategyKey";
        /// <summary>
        /// MinLengthPasswordKey and PasswordInvalidCharactersKey hold separate strings, and
        /// NeedInputPasswordKey below is a third.
        /// </summary>
        public readonly static string MinLengthPasswordKey    = "LSTKMinLengthPasswordKey";
        public readonly static string PasswordInvalidCharactersKey = "LSTKPasswordInvalidCharactersKey";
        public readonly static string NeedSavePathKey    = "LSTKNeedSavePathKey";
        public readonly static string NoDateEndKey = "LSTKNoDateEndKey";
        public readonly static string QuantityRobotZeroKey    = "LSTKQuantityRobotZeroKey";
        /// <summary>
        /// AttachedAccountKey, AttachedLoginKey and AttachedRobotKey, which appears further down,
        /// hold three distinct values.
        /// </summary>
        public readonly static string AttachedAccountKey    = "LSTKAttachedAccountKey";
        public readonly static string AttachedLoginKey = "LSTKAttachedLoginKey";
        public readonly static string QuantityLotsKey    = "LSTKQuantityLotsKey";
        public readonly static string SumTradeKey    = "LSTKSumTradeKey";
        public readonly static string SaveOpenPositionKey    = "LSTKSaveOpenPositionKey";
        public readonly static string RecommendUseSettingKey    = "LSTKRecommendUseSettingKey";
        public readonly static string LoadContainer2Key    = "LSTKLoadContainer2Key";
        public readonly static string NeedPathContainerKey = "LSTKNeedPathContainerKey";
        public readonly static string NameRobotEmptyKey = "LSTKNameRobotEmptyKey";
        public readonly static string PathFileToScriptEmptyKey = "LSTKPathFileToScriptEmptyKey";
        public readonly static string AttachedRobotKey    = "LSTKAttachedRobotKey";
        public readonly static string ProhibitCreateKey = "LSTKProhibitCreateKey";
        public readonly static string SameNameAndVersionKey = "LSTKSameNameAndVersionKey";
        public readonly static string ErrorAddRobotKey = "LSTKErrorAddRobotKey";
        public readonly static string NeedInputPasswordKey    = "LSTKNeedInputPasswordKey";
        public readonly static string FilePrivalinKey    = "LSTKFilePrivalinKey";
        /// <summary>
        /// The logic class has a field with the same name, but its value starts with "LLK", so the
        /// two never hold the same string.
        /// </summary>
        public readonly static string InvalidPasswordContainerKey    = "LSTKInvalidPasswordContainerKey";
        public readonly static string ErrorLoadScriptByContainerKey    = "LSTKErrorLoadScriptByContainerKey";
        /// <summary>
        /// The value copies the field's spelling, "LSTKChoiseStrategyKey".
        /// </summary>
        public readonly static string ChoiseStrategyKey    = "LSTKChoiseStrategyKey";
        public readonly static string TestToStrategyKey    = "LSTKTestToStrategyKey";
        public readonly static string CreateRobotsKey    = "LSTKCreateRobotsKey";
        public readonly static string UpdateToVersionKey = "LSTKUpdateToVersionKey";
        public readonly static string NotAllowContainerToTestKey    = "LSTKNotAllowContainerToTestKey";
        public readonly static string ReallyRemoveSelectStrategyKey    = "LSTKReallyRemoveSelectStrategyKey";
        /// <summary>
        /// NoStrategySelectedKey and NoStrategySelected2Key hold separate strings,
        /// "LSTKNoStrategySelectedKey" and "LSTKNoStrategySelected2Key".
        /// </summary>
        public readonly static string NoStrategySelectedKey = "LSTKNoStrategySelectedKey";
        public readonly static string NoStrategySelected2Key    = "LSTKNoStrategySelected2Key";
        /// <summary>
        /// The value is "LSTKCurrentContainerForbiddenKey", without the "Test" in the field name,
        /// so a string built from the field name would not match it.
        /// </summary>
        public readonly static string CurrentContainerForbiddenTestKey = "LSTKCurrentContainerForbiddenKey";
        public readonly static string CreateContainerForbiddenLibKey = "LSTKCreateContainerForbiddenLibKey";
        public readonly static string ContainerOnlyProVersionKey = "LSTKContainerOnlyProVersionKey";
    }
}
