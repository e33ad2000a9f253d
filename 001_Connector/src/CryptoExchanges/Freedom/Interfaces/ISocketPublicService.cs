using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Freedom.Models;

namespace Connector.CryptoExchanges.Freedom.Interfaces
{
    /// <summary>
    /// Интерфейс для работы с публичным вебсокетом.
    /// </summary>
    public interface ISocketPublicService
    {
        /// <summary>
        /// Подписка на стакан по спотовому рынку.
        /// </summary>
        /// <param name="symbols">
        /// Наименование подписываемых инструментов.
        /// </param>
        /// <param name="sid">
        /// SID токен для подписки.
        /// </param>
        /// <param name="handleOrderBook">
        /// Делегат для обработки стакана.
        /// </param>
        /// <param name="handleResultSubscribe">
        /// Делегат для обработки результата подписки.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Задача подписки.
        /// </returns>
        Task SubscribeToOrderBookAsync(IEnumerable<string> symbols,
            string sid,
            Action<FreedomOrderBook>handleOrderBook,
            Action<FreedomResultInfo> handleResultSubscribe, CancellationToken token = default);

        /// <summary>
        /// Подписка на ленту сделок по спотовому рынку.
        /// </summary>
        /// <param name="symbols">
        /// Наименование подписываемых инструментов.
        /// </param>
        /// <param name="sid">
        /// SID токен для подписки.
        /// </param>
        /// <param name="handleTrade">
        /// Делегат для обработки сделок.
        /// </param>
        /// <param name="handleResultSubscribe">
        /// Делегат для обработки результата подписки.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Задача подписки.
        /// </returns>
        Task SubscribeToTradeAsync(IEnumerable<string> symbols,
            string sid,
            Action<FreedomTrade>handleTrade,
            Action<FreedomResultInfo> handleResultSubscribe, CancellationToken token = default);
        
        /// <summary>
        /// Закрыть подключение к публичным каналам.
        /// </summary>
        /// <returns>
        /// Задача отключения.
        /// </returns>
        Task CloseConnectionsAsync();

        /// <summary>
        /// Событие, при закрытии соединения с каналом сделок коннектора со стороны Free-Dom.
        /// При вызове события передается результат закрытия.
        /// </summary>
        event Action<bool> ClosedTradeConnection;
        
        /// <summary>
        /// Событие, при закрытии соединения с каналом стакана коннектора со стороны Free-Dom.
        /// При вызове события передается результат закрытия.
        /// </summary>
        event Action<bool> ClosedOrderBookConnection;
        
        /// <summary>
        /// Подписаться на отслеживание подключений к публичным каналам.
        /// </summary>
        void SubscribeToPublicEvents();

        /// <summary>
        /// Отписаться от отслеживания подключений к публичным каналам.
        /// </summary>
        void UnSubscribeFromPublicEvents();

        /// <summary>
        /// Событие, возникающее при потере соединения с каналом сделок.
        /// </summary>
        event Action<bool> LostTradeConnection;
        
        /// <summary>
        /// Событие, возникающее при возобновлении соединения с каналом сделок.
        /// При возникновении события передается период в течение которого
        /// соединение не устанавливалось.
        /// </summary>
        event Action<TimeSpan> RestoredTradeConnection;
        
        /// <summary>
        /// Событие, возникающее при потере соединения с каналом стакана.
        /// </summary>
        event Action<bool> LostOrderBookConnection;
        
        /// <summary>
        /// Событие, возникающее при возобновлении соединения с каналом стакана.
        /// При возникновении события передается период в течение которого
        /// соединение не устанавливалось.
        /// </summary>
        event Action<TimeSpan> RestoredOrderBookConnection;
    }
}
