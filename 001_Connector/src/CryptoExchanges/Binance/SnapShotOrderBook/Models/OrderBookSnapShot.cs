using System.Collections.Concurrent;
using CryptoCon.Binance.Enums;
using Tinkoff.InvestApi.V1;

namespace Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;

public class OrderBookSnapShot : BaseOrderBook
{
    public OrderBookSnapShot()
    {
        // The buffer is created up front so events can be stored before a snapshot arrives.
        BufferOrderBook = new OrderBookBufferEvent();
    }

    /// <summary>
    /// Id снапшота
    /// </summary>
    public long SnapShotId { get; set; }

    /// <summary>
    /// Идет сбор снапшота
    /// </summary>
    public bool IsGettingSnapShot { get; set; }

    /// <summary>
    /// Marks that a snapshot request has already been queued for this book.
    /// </summary>
    public bool IsSendToGetSnapShotQueue { get; set; }

    /// <summary>
    /// True once the snapshot and buffered updates are in sync.
    /// </summary>
    public bool IsSync { get; set; }

    /// <summary>
    /// Буфер для данных по стакану
    /// </summary>
    public OrderBookBufferEvent BufferOrderBook { get; set; }
}
