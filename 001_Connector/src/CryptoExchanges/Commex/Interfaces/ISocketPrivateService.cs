using System;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Commex.Models;

namespace Connector.CryptoExchanges.Commex.Interfaces
{
    /// <summary>
    /// Интерфейс для работы с приватным вебсокетом.
    /// </summary>
    public interface ISocketPrivateService
    {
        /// <summary>
        /// Настройки коннектора.
        /// </summary>
        CommexSetting CommexSetting { get; set; }
        
        /// <summary>
        /// Подписка на апдейт балансов по аккаунту спотового рынка и параметров ордеров
        /// одним сообщением.
        /// </summary>
        /// <param name="handleOrderStream">
        /// Делегат для обработки стриминга с обновлениями параметров ордера.
        /// </param>
        /// <param name="handleBalance">
        /// Делегат для обработки стриминга с обновлениями параметров баланса.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Задача подписки.
        /// </returns>
        Task SubscribeToSpotUserDataUpdatesAsync(Action<CommexOrderStream> handleOrderStream,
            Action<CommexBalanceStream> handleBalance, 
            CancellationToken token = default);
        
        /// <summary>
        /// Подписка на апдейт балансов по аккаунту фьючерсного рынка, параметров ордеров
        /// и параметров открытых позиций одним сообщением.
        /// </summary>
        /// <param name="handleOrderStream">
        /// Делегат для обработки стриминга с обновлениями параметров ордера.
        /// </param>
        /// <param name="handleBalance">
        /// Делегат для обработки стриминга с обновлениями параметров баланса.
        /// </param>
        /// <param name="handlePosition">
        /// Делегат для обработки стриминга с обновлениями параметров открытых позиций.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        /// <returns>
        /// Задача подписки.
        /// </returns>
        Task SubscribeToFutureUserDataUpdatesAsync(Action<CommexOrderStream> handleOrderStream,
            Action<CommexBalanceStream> handleBalance,
            Action<CommexPositionStream> handlePosition, 
            CancellationToken token = default);
        
        /// <summary>
        /// Закрепить listenKey для использования вебсокета
        /// с обновлением данных фьючерсного аккаунта.
        /// </summary>
        /// <param name="listenKey">
        /// Ключ listenKey, полученный при подключении.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        Task KeepAliveFutureStreamAsync(string listenKey, 
            CancellationToken token = default);
        
        /// <summary>
        /// Закрепить listenKey для использования вебсокета
        /// с обновлением данных спотового аккаунта.
        /// </summary>
        /// <param name="listenKey">
        /// Ключ listenKey, полученный при подключении.
        /// </param>
        /// <param name="token">
        /// Токен отмены.
        /// </param>
        Task KeepAliveSpotStreamAsync(string listenKey, 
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
