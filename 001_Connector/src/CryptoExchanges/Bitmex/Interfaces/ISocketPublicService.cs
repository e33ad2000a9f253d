using System;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Bitmex.Models;

namespace Connector.CryptoExchanges.Bitmex.Interfaces
{
    /// <summary>
    /// Интерфейс для работы с публичным вебсокетом.
    /// </summary>
    public interface ISocketPublicService
    {
        /// <summary>
        /// Подписка на стакан для спотового рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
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
        Task SubscribeToSpotOrderBookAsync(string symbol, Action<BitmexOrderBook>handleOrderBook,
            Action<BitmexResultInfo> handleResultSubscribe, CancellationToken token = default);
        
        /// <summary>
        /// Подписка на ленту сделок для спотового рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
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
        Task SubscribeToSpotTradeAsync(string symbol, Action<BitmexTrade>handleTrade, 
            Action<BitmexResultInfo> handleResultSubscribe, CancellationToken token = default);
        
        /// <summary>
        /// Подписка на стакан для фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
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
        Task SubscribeToFutureOrderBookAsync(string symbol, Action<BitmexOrderBook>handleOrderBook,
            Action<BitmexResultInfo> handleResultSubscribe, CancellationToken token = default);
        
        /// <summary>
        /// Подписка на ленту сделок для фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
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
        Task SubscribeToFutureTradeAsync(string symbol, Action<BitmexTrade>handleTrade,
            Action<BitmexResultInfo> handleResultSubscribe, CancellationToken token = default);
        
        /// <summary>
        /// Подписка на ставку финансирования для фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="handleTrade">
        /// Делегат для обработки ставки.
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
        Task SubscribeToFutureFundingAsync(string symbol, Action<BitmexFunding> handleTrade,
            Action<BitmexResultInfo> handleResultSubscribe, CancellationToken token = default);

        /// <summary>
        /// Отписка от ленты сделок на спотовом рынке.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <returns>
        /// Задача отписки.
        /// </returns>
        Task UnsubscribeFromSpotTradeAsync(string symbol);
        
        /// <summary>
        /// Отписка от ленты сделок на фьючерсном рынке.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <returns>
        /// Задача отписки.
        /// </returns>
        Task UnsubscribeFromFutureTradeAsync(string symbol);
        
        /// <summary>
        /// Отписка от стакана на спотовом рынке.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <returns>
        /// Задача отписки.
        /// </returns>
        Task UnsubscribeFromSpotOrderBookAsync(string symbol);
        
        /// <summary>
        /// Отписка от стакана на фьючерсном рынке.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <returns>
        /// Задача отписки.
        /// </returns>
        Task UnsubscribeFromFutureOrderBookAsync(string symbol);
        
        /// <summary>
        /// Подписаться на отслеживание подключений к публичным каналам.
        /// </summary>
        void SubscribeToPublicEvents();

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
