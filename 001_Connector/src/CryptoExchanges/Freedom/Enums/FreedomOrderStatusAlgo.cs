namespace Connector.CryptoExchanges.Freedom.Enums
{
    /// <summary>
    /// Статус ордера из Free-Dom.
    /// </summary>
    public enum FreedomOrderStatusAlgo
    {
        /// <summary>
        /// Игнорируемый для понимания статус по умолчанию при отстутствии.
        /// </summary>
        Ignore, 
        
        /// <summary>
        /// Ордер получен алгоритмами.
        /// Соответствует New по FIX Protocol.
        /// </summary>
        Received, 
        
        /// <summary>
        /// Ордер получил запрос на отмену, но еще не был отменен.
        /// </summary>
        CancelProcess, 
        
        /// <summary>
        /// Ордер активен и выставлен в биржу.
        /// Соответствует Trade new по FIX Protocol.
        /// </summary>
        Active, 
        
        /// <summary>
        /// Обработка ордера алгоритмами завершена и ордер отправлен в биржу.
        /// Соответствует Pending New по FIX Protocol.
        /// </summary>
        Sent, 
        
        /// <summary>
        /// Ордер исполнен частично биржей, но на оставшуюся часть ещё
        /// не получили подтверждение, исполнена или нет эта часть.
        /// Такая ситуация может возникнуть, например, при выходе алгоритма
        /// из Dark-Pool.
        /// </summary>
        PartiallyFilledIn,
        
        /// <summary>
        /// Ордер исполнен частично.
        /// Соответствует PartialFill по FIX Protocol.
        /// </summary>
        PartiallyFilled, 
        
        /// <summary>
        /// Ордер был полностью исполнен биржей.
        /// Соответствует Filled по FIX Protocol.
        /// </summary>
        Filled, 
        
        /// <summary>
        /// Ордер исполнен на часть своего объема до
        /// момента его отмены.
        /// Соответствует PartialFill по FIX Protocol.
        /// </summary>
        PartiallyCancelled, 
        
        /// <summary>
        /// Ордер отменен алгоритмами.
        /// Соответствует Canceled по FIX Protocol.
        /// </summary>
        Cancelled, 
        
        /// <summary>
        /// Ордер был отвергнут биржей сразу после
        /// получения сообщения от провайдера,
        /// так и не исполнившись.
        /// Соответствует Rejected по FIX Protocol.
        /// </summary>
        Rejected, 
        
        /// <summary>
        /// Ордер не был исполнен до указанного в нем
        /// времени завершения сессии и был отменен алгоритмами,
        /// так и не совершив сделок.
        /// </summary>
        Expired, 
        
        /// <summary>
        /// Ордер исполнился сделками на часть своего объема
        /// до времени завершения сессии и был закрыт алгоритмами.
        /// </summary>
        PartiallyFilledExpired, 
        
        /// <summary>
        /// Ошибка отправки в срок, так и не отосланный в биржу.
        /// Соответствует Pending Cancel по FIX Protocol.
        /// </summary>
        SendingError, 
        
        /// <summary>
        /// Ошибка отмены в срок, так и не отмененный вовремя.
        /// Не соответствует ни одному статусу FIX Protocol.
        /// Может возникнуть только у Algo-ордеров.
        /// <see cref="FreedomOrderStatusReport"/>
        /// </summary>
        CancelError
    }
}
