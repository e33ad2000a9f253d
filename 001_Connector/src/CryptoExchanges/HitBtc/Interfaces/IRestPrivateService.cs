using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.HitBtc.Models;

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
    }
}
