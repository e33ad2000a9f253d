namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Информация о результате успешности операции
    /// </summary>
    public class FreedomResultInfo
    {
        /// <summary>
        /// Успех операции
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Код ошибки
        /// </summary>
        public int? Code { get; set; }

        /// <summary>
        /// Сообщение ошибки
        /// </summary>
        public string Message { get; set; } = string.Empty;
    }
}
