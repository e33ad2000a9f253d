using System;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.HitBtc.Models;

namespace Connector.CryptoExchanges.HitBtc.Interfaces
{
    /// <summary>
    /// Интерфейс для работы с приватным вебсокетом.
    /// </summary>
    public interface ISocketPrivateService
    {
        /// <summary>
        /// Настройки коннектора.
        /// </summary>
        HitBtcSetting HitBtcSetting { get; set; }
        
        /// <summary>
        /// Подписка на апдейт балансов по аккаунту спотового рынка и параметров ордеров
        /// одним сообщением.
        /// </summary>
        /// <param name="handleClosedOrderStream">
        /// Делегат для обработки стриминга с закрытыми ордерами.
        /// </param>
        /// <param name="handleOpenOrderStream">
        /// Делегат для обработки стриминга с открытыми ордерами.
        /// </param>
        /// <param name="handleUserTradesStream">
        /// Делегат для обработки стриминга с сделками.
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
        Task SubscribeToSpotUserDataUpdatesAsync(Action<HitBtcOrderStream> handleClosedOrderStream,
            Action<HitBtcOrderStream> handleOpenOrderStream,
            Action<HitBtcUserTrade> handleUserTradesStream,
            Action<HitBtcBalanceStream> handleBalance, 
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
        Task SubscribeToFutureUserDataUpdatesAsync(Action<HitBtcOrderStream> handleOrderStream,
            Action<HitBtcBalanceStream> handleBalance,
            Action<HitBtcPositionStream> handlePosition, 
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
