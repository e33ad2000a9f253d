using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Models;

namespace Connector.CryptoExchanges.Freedom.Interfaces
{
    /// <summary>
    /// Интерфейс для REST запросов с авторизацией.
    /// </summary>
    public interface IRestPrivateService
    {
        /// <summary>
        /// Получить публичный ключ коннектора.
        /// </summary>
        /// <returns>
        /// Публичный ключ.
        /// </returns>
        string GetPublicKey();

        /// <summary>
        /// Получить приватный ключ коннектора.
        /// </summary>
        /// <returns>
        /// Приватный ключ.
        /// </returns>
        string GetPrivateKey();
        
        /// <summary>
        /// Отправить ордер.
        /// </summary>
        /// <param name="symbol">
        /// Символ тикера.
        /// </param>
        /// <param name="side">
        /// Сторона позиции.
        /// </param>
        /// <param name="orderType">
        /// Тип ордера.
        /// </param>
        /// <param name="quantity">
        /// Объём позиции.
        /// </param>
        /// <param name="price">
        /// Цена ордера.
        /// </param>
        /// <param name="clientOrderId">
        /// Присваиваемый ID ордера.
        /// </param>
        /// <param name="timeInForce">
        /// Время действия ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмена.
        /// </param>
        /// <returns>
        /// Результат отправки ордера.
        /// </returns>
        Task<FreedomResultRequest<bool>> PlaceOrderAsync(string symbol,
            FreedomSideAlgo side,
            FreedomOrderTypeAlgo orderType,
            int quantity,
            decimal? price = default,
            string? clientOrderId = default,
            FreedomTimeInForceAlgo? timeInForce = default,
            CancellationToken token = default);

        /// <summary>
        /// Отменить ордер.
        /// </summary>
        /// <param name="orderId">
        /// Id ордера.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат отмены.
        /// </returns>
        Task<FreedomResultRequest<bool>> CancelOrderAsync(long orderId, 
            CancellationToken token = default);

        /// <summary>
        /// Получить все ордера отправленные в коннектор,
        /// получаемые из Free-Dom.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<FreedomResultRequest<IEnumerable<FreedomOrderAlgo>>> GetOrdersAsync(DateTime startTime, DateTime endTime, 
            CancellationToken token = default);

        /// <summary>
        /// Получить информацию об аккаунте из Free-Dom.
        /// </summary>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Результат запроса.
        /// </returns>
        Task<FreedomResultRequest<FreedomAccountInfoAlgo>> GetAccountInformationAsync(
            CancellationToken token = default);
    }
}
