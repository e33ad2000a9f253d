/*
 * Holds public static readonly strings, each the field name prefixed with "CFK"; the class has an
 * empty constructor and no instance state.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class CommonFunctionKey
    {
        public CommonFunctionKey(){}
        public static readonly string CancelBeforeCloseKey = "CFKCancelBeforeCloseKey";
        /// <summary>
        /// The trailing digit in CancelBeforeClose2Key and CancelBeforeClose3Key is part of each
        /// value, giving three separate strings rather than one shared one.
        /// </summary>
        public static readonly string CancelBeforeClose2Key = "CFKCancelBeforeClose2Key";
        public static readonly string CancelBeforeClose3Key = "CFKCancelBeforeClose3Key";
        public static readonly string AccountKey = "CFKAccountKey";
        public static readonly string StrategyKey = "CFKStrategyKey";
        public static readonly string RobotKey = "CFKRobotKey";
        public static readonly string ActionKey = "CFKActionKey";
        public static readonly string ErrorDetermineTimeKey = "CFKErrorDetermineTimeKey";
    }
}
