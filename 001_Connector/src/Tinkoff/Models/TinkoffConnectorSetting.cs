using Connector.Tinkoff.Enums;

namespace Connector.Tinkoff.Models
{
    /// <summary>
    /// Настройки подключения коннектора
    /// </summary>
    class TinkoffConnectorSetting
    {
        /// <summary>
        /// Подключится к приватному потоку
        /// </summary>
        public bool IsPrivateConnect { get; set; }

        /// <summary>
        /// Имя коннектора
        /// </summary>
        public string NameConnector { get; set; } = string.Empty;

        /// <summary>
        /// Рынок торговли
        /// </summary>
        public TinkoffTypeMarket Market { get; set; }

        /// <summary>
        /// Ключ аутоизации
        /// </summary>
        public string Token { get; set; } = string.Empty;
    }
}
