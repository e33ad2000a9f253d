/*
 * Holds the string keys for an Interactive Brokers TWS connector and its instrument settings,
 * stored as LIBTWS followed by the field name, with no K in the prefix. Many keys come in pairs: a
 * label key and a matching Description key, as with PortKey and DescriptionPortKey, or StrikeKey
 * and DescriptionStrikeKey. After the connection settings come keys for the data options: ticks,
 * candles, provider, by subscription, without subscription and by positions. Then come the
 * instrument fields with their description partners, three validation messages, the buttons and
 * text of a confirmation dialog, and keys for table columns. A final key asks whether to delete
 * symbols. Each is a static readonly string assigned once at type initialization.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// The table-column keys carry a Table suffix where a field key of the same meaning already
    /// exists: CodeInstrumentTableKey sits beside CodeInstrumentKey, and CurrencyTableKey beside
    /// CurrencyKey. Both members of such a pair are separate fields with separate strings.
    /// DescriptionKey is also declared in LanguageAttentionWindowKeys, where it holds an LAWK
    /// string, so callers must name this class to get the LIBTWS value. When adding a setting, add
    /// both its label key and its Description key, following the pairs already here. The three
    /// Message keys name checks on input: that the symbol and the exchange are not empty, and that
    /// the price step is not zero.
    /// </summary>
    public static class LanguageIBTWSKeys
    {
        /// <summary>
        /// LIBTWSNameKey
        /// </summary>
        public static readonly string NameKey = "LIBTWSNameKey";

        /// <summary>
        /// LIBTWSIpAddressKey
        /// </summary>
        public static readonly string IpAddressKey = "LIBTWSIpAddressKey";

        /// <summary>
        /// LIBTWSDescriptionIPAddressKey
        /// </summary>
        public static readonly string DescriptionIPAddressKey = "LIBTWSDescriptionIPAddressKey";

        /// <summary>
        /// LIBTWSPortKey
        /// </summary>
        public static readonly string PortKey = "LIBTWSPortKey";

        /// <summary>
        /// LIBTWSDescriptionPortKey
        /// </summary>
        public static readonly string DescriptionPortKey = "LIBTWSDescriptionPortKey";

        /// <summary>
        /// LIBTWSMainSessionKey
        /// </summary>
        public static readonly string MainSessionKey = "LIBTWSMainSessionKey";

        /// <summary>
        /// LIBTWSDescriptionMainSessionKey
        /// </summary>
        public static readonly string DescriptionMainSessionKey = "LIBTWSDescriptionMainSessionKey";

        /// <summary>
        /// LIBTWSReceiveDataKey
        /// </summary>
        public static readonly string ReceiveDataKey = "LIBTWSReceiveDataKey";

        /// <summary>
        /// LIBTWSDescriptionReceiveDataKey
        /// </summary>
        public static readonly string DescriptionReceiveDataKey = "LIBTWSDescriptionReceiveDataKey";

        /// <summary>
        /// LIBTWSReceiveQuotesKey
        /// </summary>
        public static readonly string ReceiveQuotesKey = "LIBTWSReceiveQuotesKey";

        /// <summary>
        /// LIBTWSDescriptionReceiveQuotesKey
        /// </summary>
        public static readonly string DescriptionReceiveQuotesKey = "LIBTWSDescriptionReceiveQuotesKey";


        /// <summary>
        /// LIBTWSReceiveQuotesByPostitionKey
        /// </summary>
        public static readonly string ReceiveQuotesByPositionKey = "LIBTWSReceiveQuotesByPostitionKey";

        /// <summary>
        /// LIBTWSDescriptionReceiveQuotesByPositionKey
        /// </summary>
        public static readonly string DescriptionReceiveQuotesByPositionKey = "LIBTWSDescriptionReceiveQuotesByPositionKey";

        /// <summary>
        /// LIBTWSTicksKey
        /// </summary>
        public static readonly string TicksKey = "LIBTWSTicksKey";

        /// <summary>
        /// LIBTWSCandlesKey
        /// </summary>
        public static readonly string CandlesKey = "LIBTWSCandlesKey";

        /// <summary>
        /// LIBTWSProviderKey
        /// </summary>
        public static readonly string ProviderKey = "LIBTWSProviderKey";

        /// <summary>
        /// LIBTWSBySubscribeKey
        /// </summary>
        public static readonly string BySubscribeKey = "LIBTWSBySubscribeKey";

        /// <summary>
        /// LIBTWSWithOutSubscribeKey
        /// </summary>
        public static readonly string WithOutSubscribeKey = "LIBTWSWithOutSubscribeKey";

        /// <summary>
        /// LIBTWSByPositionsKey
        /// </summary>
        public static readonly string ByPositionsKey = "LIBTWSByPositionsKey";

        /// <summary>
        /// LIBTWSCodeInstrumentKey
        /// </summary>
        public static readonly string CodeInstrumentKey = "LIBTWSCodeInstrumentKey";

        /// <summary>
        /// LIBTWSDescriptionCodeInstrumentKey
        /// </summary>
        public static readonly string DescriptionCodeInstrumentKey = "LIBTWSDescriptionCodeInstrumentKey";

        /// <summary>
        /// LIBTWSTypeInstrumentKey
        /// </summary>
        public static readonly string TypeInstrumentKey = "LIBTWSTypeInstrumentKey";


        /// <summary>
        /// LIBTWSDescriptionTypeInstrumentKey
        /// </summary>
        public static readonly string DescriptionTypeInstrumentKey = "LIBTWSDescriptionTypeInstrumentKey";

        /// <summary>
        /// LIBTWSCurrencyKey
        /// </summary>
        public static readonly string CurrencyKey = "LIBTWSCurrencyKey";

        /// <summary>
        /// LIBTWSDescriptionCurrencyKey
        /// </summary>
        public static readonly string DescriptionCurrencyKey = "LIBTWSDescriptionCurrencyKey";

        /// <summary>
        /// LIBTWSPrimaryExchangeKey
        /// </summary>
        public static readonly string PrimaryExchangeKey = "LIBTWSPrimaryExchangeKey"; 


        /// <summary>
        /// LIBTWSDescriptionPrimaryExchangeKey
        /// </summary>
        public static readonly string DescriptionPrimaryExchangeKey = "LIBTWSDescriptionPrimaryExchangeKey";

        /// <summary>
        /// LIBTWSExchangeKey
        /// </summary>
        public static readonly string ExchangeKey = "LIBTWSExchangeKey";

        /// <summary>
        /// LIBTWSDescriptionExchangeKey
        /// </summary>
        public static readonly string DescriptionExchangeKey = "LIBTWSDescriptionExchangeKey";

        /// <summary>
        /// LIBTWSMultiplierKey
        /// </summary>
        public static readonly string MultiplierKey = "LIBTWSMultiplierKey";

        /// <summary>
        /// LIBTWSDescriptionMultiplierKey
        /// </summary>
        public static readonly string DescriptionMultiplierKey= "LIBTWSDescriptionMultiplierKey";

        /// <summary>
        /// LIBTWSStepPriceKey
        /// </summary>
        public static readonly string StepPriceKey = "LIBTWSStepPriceKey";

        /// <summary>
        /// LIBTWSDescriptionStepPriceKey
        /// </summary>
        public static readonly string DescriptionStepPriceKey = "LIBTWSDescriptionStepPriceKey";

        /// <summary>
        /// LIBTWSDateExpireKey
        /// </summary>
        public static readonly string DateExpireKey = "LIBTWSDateExpireKey";

        /// <summary>
        /// LIBTWSDescriptionDateExpireKey
        /// </summary>
        public static readonly string DescriptionDateExpireKey= "LIBTWSDescriptionDateExpireKey";

        /// <summary>
        /// LIBTWSWarrantyProvisionKey
        /// </summary>
        public static readonly string WarrantyProvisionKey = "LIBTWSWarrantyProvisionKey";

        /// <summary>
        /// LIBTWSDescriptionWarrantyProvisionKey
        /// </summary>
        public static readonly string DescriptionWarrantyProvisionKey = "LIBTWSDescriptionWarrantyProvisionKey";

        /// <summary>
        /// LIBTWSStrikeKey
        /// </summary>
        public static readonly string StrikeKey = "LIBTWSStrikeKey";

        /// <summary>
        /// LIBTWSDescriptionStrikeKey
        /// </summary>
        public static readonly string DescriptionStrikeKey = "LIBTWSDescriptionStrikeKey";

        /// <summary>
        /// LIBTWSSettingSymbolKey
        /// </summary>
        public static readonly string SettingSymbolKey = "LIBTWSSettingSymbolKey";

        /// <summary>
        /// LIBTWSMessageSymbolNotEmptyKey
        /// </summary>
        public static readonly string MessageSymbolNotEmptyKey = "LIBTWSMessageSymbolNotEmptyKey";

        /// <summary>
        /// LIBTWSMessageExchangeNotEmptyKey
        /// </summary>
        public static readonly string MessageExchangeNotEmptyKey = "LIBTWSMessageExchangeNotEmptyKey";

        /// <summary>
        /// LIBTWSMessageStepPriceNotZeroKey
        /// </summary>
        public static readonly string MessageStepPriceNotZeroKey = "LIBTWSMessageStepPriceNotZeroKey";

        /// <summary>
        /// LIBTWSAttentionKey
        /// </summary>
        public static readonly string AttentionKey = "LIBTWSAttentionKey";

        /// <summary>
        /// LIBTWSDescriptionKey
        /// </summary>
        public static readonly string DescriptionKey = "LIBTWSDescriptionKey"; 

        /// <summary>
        /// LIBTWSOkButtonKey
        /// </summary>
        public static readonly string OkButtonKey = "LIBTWSOkButtonKey";

        /// <summary>
        /// LIBTWSCancelButtonKey
        /// </summary>
        public static readonly string CancelButtonKey = "LIBTWSCancelButtonKey";

        /// <summary>
        /// LIBTWSCodeInstrumentTableKey
        /// </summary>
        public static readonly string CodeInstrumentTableKey = "LIBTWSCodeInstrumentTableKey";

        /// <summary>
        /// LIBTWSTypeKey
        /// </summary>
        public static readonly string TypeKey = "LIBTWSTypeKey";

        /// <summary>
        /// LIBTWSCurrencyTableKey
        /// </summary>
        public static readonly string CurrencyTableKey = "LIBTWSCurrencyTableKey";

        /// <summary>
        /// LIBTWSStockMarketKey
        /// </summary>
        public static readonly string StockMarketKey = "LIBTWSStockMarketKey";

        /// <summary>
        /// LIBTWSDateExpireTableKey
        /// </summary>
        public static readonly string DateExpireTableKey = "LIBTWSDateExpireTableKey";

        /// <summary>
        /// LIBTWSPriceStepTableKey
        /// </summary>
        public static readonly string PriceStepTableKey = "LIBTWSPriceStepTableKey";

        /// <summary>
        /// LIBTWSAreYouDelSymbolsKey
        /// </summary>
        public static readonly string AreYouDelSymbolsKey = "LIBTWSAreYouDelSymbolsKey";
    }
}
