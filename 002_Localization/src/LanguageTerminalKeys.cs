namespace Localization
{
    /// <summary>
    /// Keys start with "LTK". Most settings come in pairs: a short caption key and a matching
    /// DescriptionKey with the longer text. Renaming one of a pair leaves the other pointing at its
    /// old entry. The leverage description names a range of 0 to 100. That range exists only in the
    /// text, and nothing here checks a value against it.
    /// </summary>
    public static class LanguageTerminalKeys
    {
        /// <summary>
        /// Has no Russian or English text listed. Its value is still "LTK" plus the member name and
        /// must exist in each language dictionary.
        /// </summary>
        public static readonly string NameKey = $"LTKNameKey";
        /// <summary>
        /// Открытый ключ
        /// <para>Public key</para>
        /// </summary>
        public static readonly string PublicKey = $"LTKPublicKey";
        /// <summary>
        /// Приватный ключ
        /// <para>Private key</para>
        /// </summary>
        public static readonly string PrivateKey = $"LTKPrivateKey";
        /// <summary>
        /// Режим подключения
        /// <para>Connect mode</para>
        /// </summary>
        public static readonly string ConnectorModeKey = $"LTKConnectorModeKey";
        /// <summary>
        /// Режим подключения
        /// <para>Connect mode</para>
        /// </summary>
        public static readonly string ConnectorModeDescriptionKey = $"LTKConnectorModeDescriptionKey";
        /// <summary>
        /// Режим типа торгуемого счёта
        /// <para>Type of traded account</para>
        /// </summary>
        public static readonly string TypeAccountKey = $"LTKTypeAccountKey";
        /// <summary>
        /// Режим типа торгуемого счёта (авто, Test, Unified)
        /// <para>Type of traded account (Auto, Test, Unified)</para>
        /// </summary>
        public static readonly string TypeAccountDescriptionKey = $"LTKTypeAccountDescriptionKey";
        /// <summary>
        /// Выставлять ордера только в качестве мейкера
        /// <para>Place orders only as a maker</para>
        /// </summary>
        public static readonly string PostOnlyKey = $"LTKPostOnlyKey";
        /// <summary>
        /// Выставлять ордера только в качестве мейкера (постоянный параметр)
        /// <para>Place orders only as a maker (permanent parameter)</para>
        /// </summary>
        public static readonly string PostOnlyDescriptionKey = $"LTKPostOnlyDescriptionKey";
        /// <summary>
        /// Секретный пароль API
        /// <para>API Secret Password</para>
        /// </summary>
        public static readonly string ApiPasswordKey = $"LTKApiPasswordKey";
        /// <summary>
        /// Секретный пароль API
        /// <para>API Secret Password</para>
        /// </summary>
        public static readonly string ApiPasswordDescriptionKey = $"LTKApiPasswordDescriptionKey";
        /// <summary>
        /// Плечо 
        /// <para>Leverage</para>
        /// </summary>
        public static readonly string LeverageKey = $"LTKLeverageKey";
        /// <summary>
        /// Плечо (от 0 до 100)
        /// <para>Leverage (from 0 to 100)</para>
        /// </summary>
        public static readonly string LeverageDescriptionKey = $"LTKLeverageDescriptionKey";
        /// <summary>
        /// Подписка на Стакан
        /// <para>Subscription to Stack</para>
        /// </summary>
        public static readonly string IsGetOrderBookKey = $"LTKIsGetOrderBookKey";
        /// <summary>
        /// Подписка на Сделки
        /// <para>Transaction subscription</para>
        /// </summary>
        public static readonly string IsGetDealOrderKey = $"LTKIsGetDealOrderKey";
        /// <summary>
        /// Создать новый Аккаунт, для отправки ордера в новое подключение 
        /// <para>Create a new Account to send the order to the new connection</para>
        /// </summary>
        public static readonly string IsSingleAccountKey = $"LTKIsSingleAccountKey";
        /// <summary>
        /// This key and the next have no texts listed. They still need entries under these exact
        /// values in every language dictionary.
        /// </summary>
        public static readonly string PassPhraseKey = $"LTKPassPhraseKey";
        public static readonly string IsCopyTradingKey = $"LTKIsCopyTradingKey";
    }
}
