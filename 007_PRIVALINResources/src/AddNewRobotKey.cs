/*
 * Holds public static readonly strings, each the field name prefixed with "ANRK", with an empty
 * constructor and no instance state.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class AddNewRobotKey
    {
        public AddNewRobotKey(){}
        public static readonly string NeedFillFieldKey = "ANRKNeedFillFieldKey";
        public static readonly string CurrentRobotInPortfolioKey = "ANRKCurrentRobotInPortfolioKey";
        public static readonly string EditAccountKey = "ANRKEditAccountKey";
        public static readonly string SymbolKey = "ANRKSymbolKey";
        /// <summary>
        /// The ANRK prefix makes this value "ANRKAccountKey", distinct from the AccountKey fields
        /// of the other classes.
        /// </summary>
        public static readonly string AccountKey = "ANRKAccountKey";
        public static readonly string InformationKey = "ANRKInformationKey";
        public static readonly string ContainerWorkAccountKey = "ANRKContainerWorkAccountKey";
        public static readonly string ContainerWorkLoginKey = "ANRKContainerWorkLoginKey";
    }
}
