/*
 * A static class of strings prefixed with "LTQK", one per quote table column. The columns cover
 * prices (last, best bid and ask, max, min, close, open), guarantees, session and symbol status,
 * lot size and accuracy, price step and point cost, a trading flag, base asset, minimum money and
 * lot, and expiry date. All are static readonly values fixed when the type is first used.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTableQuotesKeys
    {
        public static readonly string SymbolKey = "LTQKSymbolKey";
        public static readonly string ClassCodeKey = "LTQKClassCodeKey";
        public static readonly string LastPriceKey = "LTQKLastPriceKey";
        public static readonly string BestBidKey = "LTQKBestBidKey";
        public static readonly string BestAskKey = "LTQKBestAskKey";
        public static readonly string MaxPriceKey = "LTQKMaxPriceKey";
        public static readonly string MinPriceKey = "LTQKMinPriceKey";
        public static readonly string ClosePriceKey = "LTQKClosePriceKey";
        public static readonly string OpenPriceKey = "LTQKOpenPriceKey";
        public static readonly string GuaranteeSellKey = "LTQKGuaranteeSellKey";
        public static readonly string GuaranteeBuyKey = "LTQKGuaranteeBuyKey";
        public static readonly string StatusSessionKey = "LTQKStatusSessionKey";
        public static readonly string StatusSymbolKey = "LTQKStatusSymbolKey";
        public static readonly string LotSizeKey = "LTQKLotSizeKey";
        public static readonly string PointCostPriceKey = "LTQKPointCostPriceKey";
        public static readonly string StepPriceKey = "LTQKStepPriceKey";
        /// <summary>
        /// AccuracyKey and AccuracyLotSizeKey at the end are separate strings; the latter is
        /// "LTQKAccuracyLotSizeKey", not a variant built from AccuracyKey.
        /// </summary>
        public static readonly string AccuracyKey = "LTQKAccuracyKey";
        public static readonly string LastChangeKey = "LTQKLastChangeKey";
        public static readonly string IsTradeKey = "LTQKIsTradeKey";
        public static readonly string BaseAssetKey = "LTQKBaseAssetKey";
        public static readonly string MinMoneyKey = "LTQKMinMoneyKey";
        public static readonly string MinLotKey = "LTQKMinLotKey";
        public static readonly string DateExpireKey = "LTQKDateExpireKey";
        public static readonly string AccuracyLotSizeKey = "LTQKAccuracyLotSizeKey";
    }
}
