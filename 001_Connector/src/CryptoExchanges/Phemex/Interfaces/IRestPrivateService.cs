using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Phemex.Models;
using Phemes.Net.Enums;

namespace Connector.CryptoExchanges.Phemex.Interfaces
{
    /// <summary>
    /// Интерфейс для REST запросов с авторизацией.
    /// </summary>
    public interface IRestPrivateService
    {
        /// <summary>
        /// Настройки коннектора.
        /// </summary>
        PhemexSetting PhemexSetting { get; set; }
        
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
        Task<PhemexResultRequest<IEnumerable<PhemexUserTrade>>> GetSpotUserTrades(string symbol,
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
        Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetSpotOpenOrders(string symbol, 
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
        Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetSpotHistoryOrders(string symbol,
            CancellationToken token = default);
        
        /// <summary>
        /// Получить текущий баланс спотового аккаунта.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<PhemexResultRequest<IEnumerable<PhemexBalance>>> GetSpotBalance(CancellationToken token = default);

        /// <summary>
        /// Получить открытые позиции аккаунта фьючерсного рынка.
        /// </summary>
        Task<PhemexResultRequest<IEnumerable<PhemexPosition>>> GetFuturePositions(CancellationToken token = default);
        
        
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
        Task<PhemexResultRequest<IEnumerable<PhemexUserTrade>>> GetFutureUserTrades(string symbol,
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
        Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetFutureOpenOrders(string symbol, 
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
        Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetFutureHistoryOrders(string symbol,
            CancellationToken token = default);

        /// <summary>
        /// Отправка ордера на спотовый рынок.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="side">
        /// Сторона ордера.
        /// </param>
        /// <param name="typeOrder">
        /// Тип ордера.
        /// </param>
        /// <param name="quantity">
        /// Объем сделки.
        /// </param>
        /// <param name="price">
        /// Цена сделки.
        /// </param>
        /// <param name="clientOrderId">
        /// ID ордера.
        /// </param>
        /// <param name="timeInForce">
        /// Время действия ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<PhemexResultRequest<bool>> PlaceSpotOrderAsync(string symbol, 
            PhemexSide side, 
            PhemexOrderType typeOrder, 
            decimal? quantity = default,
            decimal? price = default,
            string? clientOrderId = default,
            PhemexTimeInForce? timeInForce = default,
            CancellationToken token = default);

        /// <summary>
        /// Отправка ордера на фьючерсный рынок.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="side">
        /// Сторона ордера.
        /// </param>
        /// <param name="typeOrder">
        /// Тип ордера.
        /// </param>
        /// <param name="quantity">
        /// Объем сделки.
        /// </param>
        /// <param name="price">
        /// Цена сделки.
        /// </param>
        /// <param name="clientOrderId">
        /// ID ордера.
        /// </param>
        /// <param name="timeInForce">
        /// Время действия ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<PhemexResultRequest<bool>> PlaceFutureOrderAsync(string symbol, 
            PhemexSide side, 
            PhemexOrderType typeOrder, 
            decimal quantity,
            string clientOrderId,
            decimal? price = default,
            PhemexTimeInForce? timeInForce = default,
            CancellationToken token = default);

        /// <summary>
        /// Отмена ордера на спотовом рынке.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="orderId">
        /// ID ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<PhemexResultRequest<bool>> CancelSpotOrderAsync(string symbol, 
            string orderId,
            CancellationToken token = default);
        

        /// <summary>
        /// Отмена ордера фьючерсного рынка.
        /// </summary>
        /// <param name="symbol">
        /// Наименование инструмента.
        /// </param>
        /// <param name="orderId">
        /// ID ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <param name="positionSide">
        /// Тип позиции.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<PhemexResultRequest<bool>> CancelFutureOrderAsync(string symbol,
            PhemexPositionSide positionSide,
            string orderId,
            CancellationToken token = default);
    }
}
