namespace PRIVALIN.Resources
{
    /// <summary>
    /// Lookup keys for connector settings, each value the field name prefixed with "LTK".
    /// PublicKey, PrivateKey, TokenKey and PassPhraseKey hold only lookup names such as
    /// "LTKPrivateKey". ConnectorMode, TypeAccount, PostOnly, ApiPassword and Leverage each come
    /// with a matching DescriptionKey field, so both keys of a pair need a translated text. The Is
    /// flags have no description key. PostOnlyKey and LeverageKey are distinct from the same names
    /// in LanguageHuobiKeys.
    /// </summary>
    public static class LanguageTerminalKeys
    {
        /// <summary>
        /// LTKNameKey
        /// </summary>
        public static readonly string NameKey = "LTKNameKey";

        /// <summary>
        /// LTKPublicKey
        /// </summary>
        public static readonly string PublicKey = "LTKPublicKey";

        /// <summary>
        /// LTKPrivateKey
        /// </summary>
        public static readonly string PrivateKey = "LTKPrivateKey";

        /// <summary>
        /// LTKTokenKey
        /// </summary>
        public static readonly string TokenKey = "LTKTokenKey";

        /// <summary>
        /// LTKPortfolioKey
        /// </summary>
        public static readonly string PortfolioKey = "LTKPortfolioKey";

        /// <summary>
        /// LTKAllTokenKey
        /// </summary>
        public static readonly string AllTokenKey = "LTKAllTokenKey";

        /// <summary>
        /// LTKSelectedTokenKey
        /// </summary>
        public static readonly string SelectedTokenKey = "LTKSelectedTokenKey";

        /// <summary>
        /// LTKConnectorModeKey
        /// </summary>
        public static readonly string ConnectorModeKey = "LTKConnectorModeKey";

        /// <summary>
        /// LTKConnectorModeDescriptionKey
        /// </summary>
        public static readonly string ConnectorModeDescriptionKey = "LTKConnectorModeDescriptionKey";

        /// <summary>
        /// LTKTypeAccountKey
        /// </summary>
        public static readonly string TypeAccountKey= "LTKTypeAccountKey";

        /// <summary>
        /// LTKTypeAccountDescriptionKey
        /// </summary>
        public static readonly string TypeAccountDescriptionKey = "LTKTypeAccountDescriptionKey";

        /// <summary>
        /// LTKPostOnlyKey
        /// </summary>
        public static readonly string PostOnlyKey = "LTKPostOnlyKey";

        /// <summary>
        /// LTKPostOnlyDescriptionKey
        /// </summary>
        public static readonly string PostOnlyDescriptionKey = "LTKPostOnlyDescriptionKey";

        /// <summary>
        /// LTKApiPasswordKey
        /// </summary>
        public static readonly string ApiPasswordKey = "LTKApiPasswordKey";

        /// <summary>
        /// LTKApiPasswordDescriptionKey
        /// </summary>
        public static readonly string ApiPasswordDescriptionKey = "LTKApiPasswordDescriptionKey";

        /// <summary>
        /// LTKLeverageKey
        /// </summary>
        public static readonly string LeverageKey= "LTKLeverageKey";

        /// <summary>
        /// LTKLeverageDescriptionKey
        /// </summary>
        public static readonly string LeverageDescriptionKey= "LTKLeverageDescriptionKey";

        /// <summary>
        /// LTKIsGetOrderBookKey
        /// </summary>
        public static readonly string IsGetOrderBookKey = "LTKIsGetOrderBookKey";

        /// <summary>
        /// LTKIsGetDealOrderKey
        /// </summary>
        public static readonly string IsGetDealOrderKey = "LTKIsGetDealOrderKey";

        /// <summary>
        /// LTKIsSingleAccountKey
        /// </summary>
        public static readonly string IsSingleAccountKey = "LTKIsSingleAccountKey";

        /// <summary>
        /// LTKPassPhraseKey
        /// </summary>
        public static readonly string PassPhraseKey = "LTKPassPhraseKey";
        /// <summary>
        /// LTKIsCopyTradingKey
        /// </summary>
        public static readonly string IsCopyTradingKey = "LTKIsCopyTradingKey";
    }
}
