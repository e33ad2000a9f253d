namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Data may be null when IsSuccess is false; Code is set only when an error code is known.
    /// </summary>
    public class FreedomResultRequest<T>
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

        /// <summary>
        /// Данные
        /// </summary>
        public T? Data { get; set; }
    }
}
