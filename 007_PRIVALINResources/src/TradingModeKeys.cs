/*
 * Two string keys for the trading modes real and paper, each stored as TMK followed by the field
 * name.
 */
namespace PRIVALIN.Resources
{
    public static class TradingModeKeys
    {
        /// <summary>
        /// TMKRealKey
        /// </summary>
        public static readonly string RealKey = "TMKRealKey";

        /// <summary>
        /// TMKPaperKey
        /// </summary>
        public static readonly string PaperKey = "TMKPaperKey";
    }
}
