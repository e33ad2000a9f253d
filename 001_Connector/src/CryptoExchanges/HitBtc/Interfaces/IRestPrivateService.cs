using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.HitBtc.Models;
using HitBtc.Net.Enums;

namespace Connector.CryptoExchanges.HitBtc.Interfaces
{
    /// <summary>
    /// Интерфейс для REST запросов с авторизацией.
    /// </summary>
    public interface IRestPrivateService
    {
        /// <summary>
        /// Настройки коннектора.
        /// </summary>
        HitBtcSetting HitBtcSetting { get; set; }
        
        /// <summary>
        /// Получить историю сделки по инструменту для аккаунта спотового рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<HitBtcResultRequest<IEnumerable<HitBtcUserTrade>>> GetSpotUserTrades(string symbol,
            CancellationToken token = default);
        
        /// <summary>
        /// Получить список активных ордеров по инструменту для аккаунта спотового рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetSpotOpenOrders(string symbol, 
            CancellationToken token = default);
        
        /// <summary>
        /// Получить список закрытых ордеров по инструменту для аккаунта спотового рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetSpotHistoryOrders(string symbol,
            CancellationToken token = default);
        
        /// <summary>
        /// Получить историю сделки по инструменту для аккаунта фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<HitBtcResultRequest<IEnumerable<HitBtcUserTrade>>> GetFutureUserTrades(string symbol,
            CancellationToken token = default);
        
        /// <summary>
        /// Получить список активных ордеров по инструменту для аккаунта фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetFutureOpenOrders(string symbol, 
            CancellationToken token = default);
        
        /// <summary>
        /// Получить список закрытых ордеров по инструменту для аккаунта фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetFutureHistoryOrders(string symbol,
            CancellationToken token = default);

        /// <summary>
        /// Получить балансы аккаунта спотового рынка.
        /// </summary>
        Task<HitBtcResultRequest<IEnumerable<Models.HitBtc>>> GetSpotBalance(CancellationToken token = default);

        /// <summary>
        /// Получить балансы аккаунта фьючерсного рынка.
        /// </summary>
        Task<HitBtcResultRequest<IEnumerable<Models.HitBtc>>> GetFutureBalance(CancellationToken token = default);

        /// <summary>
        /// Получить открытые позиции аккаунта фьючерсного рынка.
        /// </summary>
        Task<HitBtcResultRequest<IEnumerable<HitBtcPosition>>> GetOpenPositions(CancellationToken token = default);

        /// <summary>
        /// Выставить ордер на спотовом рынке.
        /// </summary>
        Task<HitBtcResultRequest<bool>> PlaceSpotOrderAsync(string symbol, HitBtcSide side, HitBtcOrderType typeOrder,
            decimal quantity, string clientOrderId, decimal? price = null, HitBtcTimeInForce? timeInForce = null,
            bool isPostOnly = false, CancellationToken token = default);

        /// <summary>
        /// Выставить ордер на фьючерсном рынке.
        /// </summary>
        Task<HitBtcResultRequest<bool>> PlaceFutureOrderAsync(string symbol, HitBtcSide side, HitBtcOrderType typeOrder,
            decimal quantity, string clientOrderId, decimal? price = null, HitBtcTimeInForce? timeInForce = null,
            bool isPostOnly = false, CancellationToken token = default);

        /// <summary>
        /// Отменить ордер на спотовом рынке.
        /// </summary>
        Task<HitBtcResultRequest<bool>> CancelSpotOrderAsync(string orderId, CancellationToken token = default);

        /// <summary>
        /// Отменить ордер на фьючерсном рынке.
        /// </summary>
        Task<HitBtcResultRequest<bool>> CancelFutureOrderAsync(string orderId, CancellationToken token = default);
    }
}
