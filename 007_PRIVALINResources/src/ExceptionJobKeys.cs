/*
 * Holds fifteen string keys for job exceptions as static readonly fields, each set to the prefix
 * EJK followed by the field's own name; ExceptionJobTimeKey, for example, holds
 * "EJKExceptionJobTimeKey". The class has no methods and no state besides these fields, which the
 * runtime assigns once when the type is first initialized and which can't be reassigned
 * afterwards. Because they are static readonly rather than const, code in other assemblies reads
 * the value at run time instead of having the literal copied into its own compiled output.
 * Changing a string here therefore reaches those callers without rebuilding them.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Being static, this class can't be instantiated or inherited. A new key is one more readonly
    /// field, and the EJK prefix keeps its string apart from the strings in the sibling key classes
    /// of this namespace, which use other prefixes. Renaming a field doesn't change the string it
    /// holds. The field name and the value are edited separately, so a rename done with a
    /// refactoring tool leaves the old string in place.
    /// </summary>
    public static class ExceptionJobKeys
    {
        /// <summary>
        /// EJKExceptionJobNotPushConnectKey
        /// </summary>
        public static readonly string ExceptionJobNotPushConnectKey = "EJKExceptionJobNotPushConnectKey";

        /// <summary>
        /// EJKExceptionJobIsNotRunKey
        /// </summary>
        public static readonly string ExceptionJobIsNotRunKey = "EJKExceptionJobIsNotRunKey";

        /// <summary>
        /// EJKExceptionJobNotConnectKey
        /// </summary>
        public static readonly string ExceptionJobNotConnectKey = "EJKExceptionJobNotConnectKey";

        /// <summary>
        /// EJKExceptionJobNotConnectTimeKey
        /// </summary>
        public static readonly string ExceptionJobNotConnectTimeKey = "EJKExceptionJobNotConnectTimeKey";

        /// <summary>
        /// EJKExceptionJobAnotherTarifKey
        /// </summary>
        public static readonly string ExceptionJobAnotherTarifKey = "EJKExceptionJobAnotherTarifKey";

        /// <summary>
        /// EJKExceptionJobNotDataKey
        /// </summary>
        public static readonly string ExceptionJobNotDataKey = "EJKExceptionJobNotDataKey";

        /// <summary>
        /// EJKExceptionJobNotNotDataInstKey
        /// </summary>
        public static readonly string ExceptionJobNotNotDataInstKey = "EJKExceptionJobNotNotDataInstKey";

        /// <summary>
        /// EJKExceptionJobNotTickKey
        /// </summary>
        public static readonly string ExceptionJobNotTickKey = "EJKExceptionJobNotTickKey";

        /// <summary>
        /// EJKExceptionJobNotTickSaveKey
        /// </summary>
        public static readonly string ExceptionJobNotTickSaveKey = "EJKExceptionJobNotTickSaveKey";

        /// <summary>
        /// EJKExceptionJobTimeKey
        /// </summary>
        public static readonly string ExceptionJobTimeKey = "EJKExceptionJobTimeKey";

        /// <summary>
        /// EJKExceptionJobNotTradeInstrKey
        /// </summary>
        public static readonly string ExceptionJobNotTradeInstrKey = "EJKExceptionJobNotTradeInstrKey";

        /// <summary>
        /// EJKExceptionJobSelectNotActiveAccountKey
        /// </summary>
        public static readonly string ExceptionJobSelectNotActiveAccountKey = "EJKExceptionJobSelectNotActiveAccountKey";

        /// <summary>
        /// EJKExceptionJobSelectNotSelectPrivateForCryptoKey
        /// </summary>
        public static readonly string ExceptionJobSelectNotSelectPrivateForCryptoKey = "EJKExceptionJobSelectNotSelectPrivateForCryptoKey";

        /// <summary>
        /// EJKExceptionJobLogicClosePosKey
        /// </summary>
        public static readonly string ExceptionJobLogicClosePosKey = "EJKExceptionJobLogicClosePosKey";

        /// <summary>
        /// EJKExceptionJobNoCallBack
        /// </summary>
        public static readonly string ExceptionJobNoCallBack = "EJKExceptionJobNoCallBack";
    }
}
