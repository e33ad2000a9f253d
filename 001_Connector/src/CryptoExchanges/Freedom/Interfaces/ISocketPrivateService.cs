using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Freedom.Models;
using Freedom.Net.Objects.Models;

namespace Connector.CryptoExchanges.Freedom.Interfaces
{
    /// <summary>
    /// Интерфейс для работы с приватным вебсокетом.
    /// </summary>
    public interface ISocketPrivateService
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
        /// Подписка на обновление ордеров.
        /// </summary>
        /// <param name="sid">
        /// Sid токен для подписки.
        /// </param>
        /// <param name="handleOpenOrderStream">
        /// Делегат для обработки новых данных по ордерам.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Задача подписки.
        /// </returns>
        Task SubscribeToUserOrderUpdatesAsync(string sid, Action<FreedomOrderAlgo> handleOpenOrderStream,
            CancellationToken token = default);

        /// <summary>
        /// Подписка на обновление данных по аккаунту.
        /// </summary>
        /// <param name="sid">
        /// Sid токен для подписки.
        /// </param>
        /// <param name="handleBalance">
        /// Делегат для обработки новых данных по балансам.
        /// </param>
        /// <param name="handlePosition">
        /// Делегат для обработки новых данных по позициям.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Задача подписки.
        /// </returns>
        Task SubscribeToUserPortfolioUpdatesAsync(string sid,
            Action<IEnumerable<FreedomAccountStream>> handleBalance,
            Action<IEnumerable<FreedomPositionStream>> handlePosition,
            CancellationToken token = default);

        /// <summary>
        /// Событие, возникающее при потере соединения с аккаунтом.
        /// </summary>
        event Action<bool> LostUserAccountConnection;

        /// <summary>
        /// Событие, возникающее при возобновлении соединения с аккаунтом.
        /// При возникновении события передается период в течение которого 
        /// соединение не устанавливалось.
        /// </summary>
        event Action<TimeSpan> RestoredUserAccountConnection;
    }
}
