using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Commex.Net.Enums;
using Connector.CryptoExchanges.Commex.Models;

namespace Connector.CryptoExchanges.Commex.Interfaces
{
    /// <summary>
    /// Интерфейс для REST запросов без авторизации.
    /// </summary>
    public interface IRestPublicService
    {
        /// <summary>
        /// Получить информацию обо всех доступных тикерах спотового рынка.
        /// </summary>
        /// <returns>
        /// Коллекция информаций о тикерах.
        /// </returns>
        Task<IEnumerable<ExchangeInfo>> GetSpotTickersAsync();
        
        /// <summary>
        /// Получить информацию обо всех доступных тикерах фьючерсного рынка.
        /// </summary>
        /// <returns>
        /// Коллекция информаций о тикерах.
        /// </returns>
        Task<IEnumerable<ExchangeInfo>> GetFutureTickersAsync();
        
        /// <summary>
        /// Получить свечи по спотовому рынку.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="interval">
        /// Интервал свечи.
        /// </param>
        /// <param name="startTime">
        /// Начало периода запрашиваемых свечей.
        /// </param>
        /// <param name="endTime">
        /// Конец периода запрашиваемых свечей.
        /// </param>
        /// <param name="limit">
        /// Количество получаемых записей.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<ResultRequest<IEnumerable<CommexKline>>> GetSpotCandlesAsync(string symbol, 
            CommexKlineInterval interval,
            DateTime startTime,
            DateTime endTime,
            int limit = 1000,
            CancellationToken token = default);
        
        /// <summary>
        /// Получить свечи по фьючерсному рынку.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="interval">
        /// Интервал свечи.
        /// </param>
        /// <param name="startTime">
        /// Начало периода запрашиваемых свечей.
        /// </param>
        /// <param name="endTime">
        /// Конец периода запрашиваемых свечей.
        /// </param>
        /// <param name="limit">
        /// Количество получаемых записей.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<ResultRequest<IEnumerable<CommexKline>>> GetFutureCandlesAsync(string symbol, 
            CommexKlineInterval interval,
            DateTime startTime,
            DateTime endTime,
            int limit = 1000,
            CancellationToken token = default);
    }
}
