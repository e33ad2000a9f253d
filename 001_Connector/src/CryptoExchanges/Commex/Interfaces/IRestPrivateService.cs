using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Commex.Net.Enums;
using Connector.CryptoExchanges.Commex.Models;

namespace Connector.CryptoExchanges.Commex.Interfaces
{
    /// <summary>
    /// Интерфейс для REST запросов с авторизацией.
    /// </summary>
    public interface IRestPrivateService
    {
        /// <summary>
        /// Настройки коннектора.
        /// </summary>
        CommexSetting CommexSetting { get; set; }
        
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
        Task<ResultRequest<IEnumerable<CommexUserTrade>>> GetSpotUserTrades(string symbol,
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
        Task<ResultRequest<IEnumerable<CommexOrder>>> GetSpotOpenOrders(string symbol, 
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
        Task<ResultRequest<IEnumerable<CommexOrder>>> GetSpotHistoryOrders(string symbol,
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
        Task<ResultRequest<IEnumerable<CommexBalance>>> GetSpotBalance(CancellationToken token = default);
        
        /// <summary>
        /// Получить открытые фьючерсные позиции.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<ResultRequest<IEnumerable<CommexPosition>>> GetOpenPosition(CancellationToken token = default);
        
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
        Task<ResultRequest<IEnumerable<CommexUserTrade>>> GetFutureUserTrades(string symbol,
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
        Task<ResultRequest<IEnumerable<CommexOrder>>> GetFutureOpenOrders(string symbol, 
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
        Task<ResultRequest<IEnumerable<CommexOrder>>> GetFutureHistoryOrders(string symbol,
            CancellationToken token = default);
        
        /// <summary>
        /// Получить текущий баланс аккаунта фьючерсного рынка.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<ResultRequest<IEnumerable<CommexBalance>>> GetFutureBalance(CancellationToken token = default);
        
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
        Task<ResultRequest<bool>> PlaceSpotOrderAsync(string symbol, 
            CommexOrderSide side, 
            CommexSpotOrderType typeOrder, 
            double? quantity = default,
            double? price = default,
            string? clientOrderId = default,
            CommexTimeInForce? timeInForce = default,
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
        Task<ResultRequest<bool>> PlaceFutureOrderAsync(string symbol, 
            CommexOrderSide side, 
            CommexFuturesOrderType typeOrder, 
            double? quantity = default,
            double? price = default,
            string? clientOrderId = default,
            CommexTimeInForce? timeInForce = default,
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
        /// <param name="clientOrderId">
        /// Клиентский ID ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<ResultRequest<bool>> CancelSpotOrderAsync(string symbol, 
            long? orderId = default,
            string? clientOrderId = default,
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
        /// <param name="clientOrderId">
        /// Клиентский ID ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<ResultRequest<bool>> CancelFutureOrderAsync(string symbol, 
            long? orderId = default,
            string? clientOrderId = default,
            CancellationToken token = default);

        /// <summary>
        /// Создать listenKey для использования вебсокета
        /// с обновлением страты спотового аккаунта.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// ListenKey.
        /// </returns>
        Task<string?> StartSpotUserStreamAsync(CancellationToken token = default);
        
        /// <summary>
        /// Закрепить listenKey для использования вебсокета
        /// с обновлением страты спотового аккаунта.
        /// </summary>
        /// <param name="listenKey">
        /// Ключ listenKey, полученный при подключении.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Значение успешности запроса.
        /// </returns>
        Task<bool> KeepSpotAliveUserStreamAsync(string listenKey, 
            CancellationToken token = default);
        
        /// <summary>
        /// Остановить подключение с listenKey для использования вебсокета
        /// с обновлением страта спотового аккаунта.
        /// </summary>
        /// <param name="listenKey">
        /// Ключ listenKey, полученный при подключении.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Значение успешности запроса.
        /// </returns>
        Task<bool> StopSpotUserStreamAsync(string listenKey, 
            CancellationToken token = default);

        /// <summary>
        /// Создать listenKey для использования вебсокета
        /// с обновлением страты фьючерсного аккаунта.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// ListenKey.
        /// </returns>
        Task<string?> StartFutureUserStreamAsync(CancellationToken token = default);
        
        /// <summary>
        /// Закрепить listenKey для использования вебсокета
        /// с обновлением страты фьючерсного аккаунта.
        /// </summary>
        /// <param name="listenKey">
        /// Ключ listenKey, полученный при подключении.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Значение успешности запроса.
        /// </returns>
        Task<bool> KeepFutureAliveUserStreamAsync(string listenKey, 
            CancellationToken token = default);
        
        /// <summary>
        /// Остановить подключение с listenKey для использования вебсокета
        /// с обновлением страта фьючерсного аккаунта.
        /// </summary>
        /// <param name="listenKey">
        /// Ключ listenKey, полученный при подключении.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Значение успешности запроса.
        /// </returns>
        Task<bool> StopFutureUserStreamAsync(string listenKey, 
            CancellationToken token = default);
    }
}
