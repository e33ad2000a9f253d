using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Freedom.Models;
using Freedom.Net.Enums;

namespace Connector.CryptoExchanges.Freedom.Interfaces
{
    /// <summary>
    /// Интерфейс для REST запросов без авторизации.
    /// </summary>
    public interface IRestPublicService
    {
        /// <summary>
        /// Получить sid токен на REST запросы.
        /// </summary>
        /// <param name="login">
        /// Логин пользователя Free-Dom.
        /// </param>
        /// <param name="password">
        /// Пароль пользователя Free-Dom.
        /// </param>
        /// <returns>
        /// Sid токен для REST запросов.
        /// </returns>
        Task<FreedomResultRequest<string>> GetSidAsync(string login, string password);

        /// <summary>
        /// Получить коллекцию тикеров.
        /// </summary>
        /// <param name="quantity">
        /// Количество тикеров.
        /// </param>
        /// <returns>
        /// Коллекция тикеров.
        /// </returns>
        Task<IEnumerable<FreedomExchangeInfo>> GetTickersAsync(int? quantity = default);

        /// <summary>
        /// Получить коллекцию тикеров с смещением.
        /// </summary>
        /// <param name="quantity">
        /// Количество тикеров.
        /// </param>
        /// <param name="skip">
        /// Количество пропускаемых тикеров.
        /// </param>
        /// <returns>
        /// Коллекция тикеров.
        /// </returns>
        Task<IEnumerable<FreedomExchangeInfo>> GetTickersAsync(int? quantity = default, 
            int? skip = default);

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
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<FreedomResultRequest<IEnumerable<FreedomKline>>> GetCandlesAsync(string symbol, 
            FreedomKlineInterval interval,
            DateTime startTime,
            DateTime endTime,
            CancellationToken token = default);
    }
}
