namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// The socket services read only PublicKey and SecretKey. Login and Password are not used here.
    /// </summary>
    public class FreedomUserSetting
    {
        /// <summary>
        /// Логин аккаунта
        /// </summary>
        public string Login { get; set; } = string.Empty;

        /// <summary>
        /// Пароль аккаунта
        /// </summary>
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Публичный ключ API
        /// </summary>
        public string PublicKey { get; set; } = string.Empty;

        /// <summary>
        /// Приватный ключ API
        /// </summary>
        public string SecretKey { get; set; } = string.Empty;
    }
}
