/*
 * Keeps local copies of exchange order books for spot and futures symbols in step with streamed
 * diff events, and passes a copy of each updated book on through OrderBookToEtsBuffer. Stream
 * events enter through the two Send methods, are turned into OrderBookSnapShot objects by
 * transform blocks, and are applied by update blocks once StartPipeLine has linked the dataflow
 * chain. All state lives in OrderBookData.InformationOrderBook, keyed by the symbol plus its
 * market in parentheses, and is shared by the update blocks and the snapshot request blocks. When
 * update ids show a gap, events are buffered and the symbol is queued for a REST snapshot. The
 * snapshot replaces the entry, buffered events are replayed on top of it, and the book is marked
 * in sync again.
 */
using Binance.Net.Clients;
using Binance.Net.Enums;
using Binance.Net.Interfaces;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;
using CryptoCon.Binance.Enums;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Binance.SnapShotOrderBook
{
    /// <summary>
    /// One instance serves both markets, and posted events are processed only after StartPipeLine
    /// has linked the blocks.
    /// </summary>
    public class BinanceOrderBook
    {
        /// <summary>
        /// Shared state for both markets: InformationOrderBook maps each full symbol to its live
        /// book, its sync flags, its ids and its buffered events, and every update and snapshot
        /// method reads and writes it.
        /// </summary>
        public OrderBookData OrderBookData;

        /// <summary>
        /// REST client used only by the snapshot request methods to fetch full books.
        /// </summary>
        private BinanceClient _binanceRestClient;

        /// <summary>
        /// Очередь, хранящая названия пар для получения снэпшотов для Фьючерсов.
        /// </summary>
        private BufferBlock<string> _queueFuturesSnapShot;
        /// <summary>
        /// Очередь, хранящая названия пар для получения снэпшотов для СПОТа.
        /// </summary>
        private BufferBlock<string> _queueSpotSnapShot;

        /// <summary>
        /// Буфер для поступления в конвеер стаканов для Фьючерсов.
        /// </summary>
        private BufferBlock<IBinanceFuturesEventOrderBook> _orderBookFuturesBuffer;
        /// <summary>
        /// Буфер для поступления в конвеер стаканов для СПОТа.
        /// </summary>
        private BufferBlock<IBinanceEventOrderBook> _orderBookSpotBuffer;

        /// <summary>
        /// Блок трансформации для Фьючерсов.
        /// </summary>
        private TransformBlock<IBinanceFuturesEventOrderBook, OrderBookSnapShot> _transformFuturesOrderBook;
        /// <summary>
        /// Блок трансформации для СПОТа.
        /// </summary>
        private TransformBlock<IBinanceEventOrderBook, OrderBookSnapShot> _transformSpotOrderBook;

        /// <summary>
        /// Блок запроса на получение снэпшотов стаканов для Фьючерсов.
        /// </summary>
        private ActionBlock<string> _requestFuturesSnapShot;
        /// <summary>
        /// Блок запроса на получение снэпшотов стаканов для СПОТа.
        /// </summary>
        private ActionBlock<string> _requestSpotSnapShot;

        /// <summary>
        /// Блок обновления стаканов для Фьючерсов.
        /// </summary>
        private ActionBlock<OrderBookSnapShot> _updateFuturesOrderBook;
        /// <summary>
        /// Блок обновления стаканов для СПОТа.
        /// </summary>
        private ActionBlock<OrderBookSnapShot> _updateSpotOrderBook;

        /// <summary>
        /// Отправка обновленного стакана на передачу в ETS.
        /// </summary>
        public BufferBlock<OrderBookSnapShot> OrderBookToEtsBuffer;

        /// <summary>
        /// Only the input buffers, the snapshot queues and the output buffer are created here, so
        /// the Send methods can be called before StartPipeLine. Their events wait in the buffers
        /// until the links are made, and the processing blocks stay null until then.
        /// </summary>
        public BinanceOrderBook()
        {
            _binanceRestClient = new BinanceClient();

            // Symbols posted to these queues are fetched by the request blocks once StartPipeLine
            // links them.
            _queueFuturesSnapShot= new BufferBlock<string>();
            _queueSpotSnapShot= new BufferBlock<string>();

            OrderBookData = new OrderBookData();
            OrderBookToEtsBuffer = new BufferBlock<OrderBookSnapShot>();

            _orderBookFuturesBuffer= new BufferBlock<IBinanceFuturesEventOrderBook>();
            _orderBookSpotBuffer= new BufferBlock<IBinanceEventOrderBook>();
        }

        /// <summary>
        /// Отправка Стакана в конвеер.
        /// </summary>
        /// <param name="orderBook"></param>
        public void SendOrderBookFuturesToPipeLine(IBinanceFuturesEventOrderBook orderBook)
        {
            // The unbounded buffer queues the event and returns at once, and the event is
            // processed later on the dataflow blocks.
            _orderBookFuturesBuffer.Post(orderBook);
        }

        /// <summary>
        /// Отправка Стакана в конвеер.
        /// </summary>
        /// <param name="orderBook"></param>
        public void SendOrderBookSpotToPipeLine(IBinanceEventOrderBook orderBook)
        {
            _orderBookSpotBuffer.Post(orderBook);
        }

        /// <summary>
        /// Задача создания и запуска конвеера.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task StartPipeLine(CancellationToken cancellationToken= default)
        { 
            // With default options each block handles one message at a time and keeps input order,
            // so the events of one market are applied in the order they were posted. The spot
            // chain, the futures chain and the snapshot requests run independently of each other.
            _transformFuturesOrderBook = new TransformBlock<IBinanceFuturesEventOrderBook, OrderBookSnapShot>(orderBook => GetFuturesOrderBook(orderBook));
            _transformSpotOrderBook = new TransformBlock<IBinanceEventOrderBook, OrderBookSnapShot>(orderBook => GetSpotOrderBook(orderBook));

            // An ActionBlock with an async delegate waits for each request to finish before it
            // takes the next symbol, so at most one snapshot per market is fetched at a time.
            _requestFuturesSnapShot = new ActionBlock<string>(async x => await GetFuturesSnapShot(x));
            _requestSpotSnapShot = new ActionBlock<string>(async x => await GetSpotSnapShot(x));

            _updateFuturesOrderBook = new ActionBlock<OrderBookSnapShot>(async orderBook => await UpdateFuturesOrderBook(orderBook));
            _updateSpotOrderBook = new ActionBlock<OrderBookSnapShot>(orderBook => UpdateSpotOrderBook(orderBook));
            
            // Linking moves events that are already waiting in the buffers into the chain.
            _orderBookFuturesBuffer.LinkTo(_transformFuturesOrderBook);
            _orderBookSpotBuffer.LinkTo(_transformSpotOrderBook);

            _transformFuturesOrderBook.LinkTo(_updateFuturesOrderBook);
            _transformSpotOrderBook.LinkTo(_updateSpotOrderBook);
            // The snapshot queues are fed only from the update methods, when a resync is needed.
            _queueSpotSnapShot.LinkTo(_requestSpotSnapShot);
            _queueFuturesSnapShot.LinkTo(_requestFuturesSnapShot);

            // The loop only keeps the returned task running. The token is not passed to the
            // blocks, so they keep processing after it is cancelled. When cancellation happens
            // during the delay, Task.Delay throws TaskCanceledException, so the task usually ends
            // cancelled rather than completed.
            while (!cancellationToken.IsCancellationRequested)
                await Task.Delay(50, cancellationToken);
        }

        /// <summary>
        /// Обновление спот стакана и оповещение о переустановлении.
        /// </summary>
        /// <param name="orderBook"></param>
        public void UpdateSpotOrderBook(OrderBookSnapShot orderBook)
        {

            // Every step of this method needs an entry for the symbol, so events for a symbol
            // without one are ignored.
            if (OrderBookData.InformationOrderBook.ContainsKey(orderBook.FullSymbol))
            {
                // Spot continuity check: an event must start right after the last id stored. With
                // a stored LastUpdateId of 100, an event starting at 101 keeps the book in sync,
                // and one starting at 103 marks it out of sync.
                if ((orderBook.FirstUpdateId) != OrderBookData.InformationOrderBook[orderBook.FullSymbol].LastUpdateId + 1)
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync = false;

                // The ids are stored even after a gap, so the next event is checked against this
                // one and not against the last event applied.
                OrderBookData.InformationOrderBook[orderBook.FullSymbol].FirstUpdateId = orderBook.FirstUpdateId;
                OrderBookData.InformationOrderBook[orderBook.FullSymbol].LastUpdateId = orderBook.LastUpdateId;
            }

            if ((OrderBookData.InformationOrderBook.ContainsKey(orderBook.FullSymbol))&&(!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync))
            {
                // While the book is out of sync, each event is kept under its LastUpdateId for
                // replay once a snapshot arrives. TryAdd leaves an event already stored under the
                // same key in place.
                OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent.TryAdd(orderBook.LastUpdateId, GetBaseOrderBook(orderBook));
            }

            if ((orderBook != null) && (OrderBookData.InformationOrderBook.ContainsKey(orderBook.FullSymbol)))
            {
                if (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync)
                {
                    var idSnapShot = OrderBookData.InformationOrderBook[orderBook.FullSymbol].SnapShotId;

                    // This only asks whether some buffered event ends after the snapshot id. When
                    // none does, the default pair has Key 0 and nothing more happens for this
                    // event. The current event was just buffered, so any event that ends past
                    // SnapShotId passes.
                    var buffer = OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent.LastOrDefault(x => x.Key > idSnapShot);

                    if ((buffer.Key != 0) && (OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent[buffer.Key] != null))
                    {
                        // Spot rule: the event must cover SnapShotId + 1. With SnapShotId 500, an
                        // event spanning 498 to 503 is applied and sync is restored. An event
                        // starting at 505 means updates were missed after the snapshot, so a new
                        // snapshot is requested.
                        if ((orderBook.FirstUpdateId <= idSnapShot + 1)
                            && (orderBook.LastUpdateId >= idSnapShot + 1))
                        {
                            UpdateSnapShot(orderBook);

                            TransferToEtsSpotOrderBook(orderBook.FullSymbol);

                            // Only this event is applied on top of the snapshot, and the other
                            // buffered events are dropped with the clear.
                            OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent.Clear();
                            OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync = true;
                        }
                        else
                        {
                            // The two flags keep a symbol from being queued again while a request
                            // is waiting or in flight. They are cleared when a snapshot arrives
                            // or when a request fails.
                            if ((!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsGettingSnapShot) 
                                && (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSendToGetSnapShotQueue))
                            {
                                // The queue takes Symbol, not FullSymbol, and GetSpotSnapShot
                                // rebuilds the full key from it.
                                _queueSpotSnapShot.Post(orderBook.Symbol);
                                OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSendToGetSnapShotQueue = true;
                            }
                        }
                    }
                }
                else
                {
                    // In sync: the diff goes straight into the live book and a copy is sent on.
                    UpdateSnapShot(orderBook);

                    TransferToEtsSpotOrderBook(orderBook.FullSymbol);
                }
            }
        }

        /// <summary>
        /// Обновление фьючерс стакана и оповещение о переустановлении.
        /// </summary>
        /// <param name="orderBook"></param>
        /// <returns></returns>
        public async Task UpdateFuturesOrderBook(OrderBookSnapShot orderBook)
        {
            if (OrderBookData.InformationOrderBook.ContainsKey(orderBook.FullSymbol))
            {
                // Futures continuity uses LastUpdateIdStream, the id the event gives for the
                // previous event, which must equal the stored LastUpdateId. FirstUpdateId is not
                // compared here. With 900 stored, an event whose LastUpdateIdStream is 900 keeps
                // sync, and one with 895 marks a gap.
                if (OrderBookData.InformationOrderBook[orderBook.FullSymbol].LastUpdateId != orderBook.LastUpdateIdStream)
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync = false;

                // Only LastUpdateId is stored for futures, and the entry's FirstUpdateId is left
                // as it is.
                OrderBookData.InformationOrderBook[orderBook.FullSymbol].LastUpdateId = orderBook.LastUpdateId;
            }

            if ((OrderBookData.InformationOrderBook.ContainsKey(orderBook.FullSymbol)) && (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync))
            {
                OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent.TryAdd(orderBook.LastUpdateId, GetBaseOrderBook(orderBook));
            }

            if ((orderBook != null) && (OrderBookData.InformationOrderBook.ContainsKey(orderBook.FullSymbol)))
            {
                if (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync)
                {
                    var idSnapShot = OrderBookData.InformationOrderBook[orderBook.FullSymbol].SnapShotId;

                    // Unlike spot, an event that ends exactly at SnapShotId also counts here.
                    var buffer = OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent.LastOrDefault(x => x.Key >= idSnapShot);

                    if ((buffer.Key != 0) && (OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent[buffer.Key] != null))
                    {
                        // Futures rule: the event must contain SnapShotId itself. With SnapShotId
                        // 800, an event from 795 to 810 restores sync. An event from 805 to 812
                        // triggers a new snapshot request, unless one is already queued or
                        // running.
                        if ((orderBook.FirstUpdateId <= idSnapShot)
                            && (orderBook.LastUpdateId >= idSnapShot))
                        {
                            UpdateSnapShot(orderBook);

                            TransferToEtsSpotOrderBook(orderBook.FullSymbol);

                            OrderBookData.InformationOrderBook[orderBook.FullSymbol].BufferOrderBook.BufferEvent.Clear();
                            OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSync = true;
                        }
                        else
                        {
                            if ((!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsGettingSnapShot) 
                                && (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSendToGetSnapShotQueue))
                            {
                                // The flag is set right after posting, so the events that follow
                                // see the request as pending before the request block picks it up.
                                _queueFuturesSnapShot.Post(orderBook.Symbol);
                                OrderBookData.InformationOrderBook[orderBook.FullSymbol].IsSendToGetSnapShotQueue = true;
                            }
                        }
                    }
                }
                else
                {
                    UpdateSnapShot(orderBook);

                    TransferToEtsSpotOrderBook(orderBook.FullSymbol);
                }
            }
        }

        /// <summary>
        /// Получение нового стакана для Фьючерсов.
        /// </summary>
        /// <param name="symbol"></param>
        public async Task GetFuturesSnapShot(string symbol)
        {
            // The key must be built exactly as GetFuturesOrderBook and GetBaseOrderBook build it,
            // or the snapshot and the stream events would land under different entries.
            string fullSymbol = symbol + " (" + TypeMarket.Futures + ")";

            // Marks the request as running on the old entry. The first time a symbol is fetched
            // there is no entry yet.
            if (OrderBookData.InformationOrderBook.ContainsKey(fullSymbol))
                OrderBookData.InformationOrderBook[fullSymbol].IsGettingSnapShot = true;

            // Asks for a depth limit of 1000. The response's LastUpdateId becomes SnapShotId, the
            // point that events are matched against.
            var responseOrderBook = await _binanceRestClient.UsdFuturesApi.ExchangeData.GetOrderBookAsync(symbol, 1000 );

            if (responseOrderBook.Success)
            {
                // The new entry starts with IsSync false. Unless the buffered events below bring it
                // in sync, the next stream event is matched against SnapShotId before the book is
                // sent on.
                OrderBookSnapShot Orderbook = new OrderBookSnapShot
                {
                    IsSync = false,
                    FullSymbol = fullSymbol,
                    Symbol = responseOrderBook.Data.Symbol,
                    TypeMarket = TypeMarket.Futures,
                    SnapShotId = responseOrderBook.Data.LastUpdateId
                };

                foreach (var ask in responseOrderBook.Data.Asks)
                    Orderbook.Asks.Add(ask.Price, ask.Quantity);

                foreach (var bid in responseOrderBook.Data.Bids)
                    Orderbook.Bids.Add(bid.Price, bid.Quantity);

                if (OrderBookData.InformationOrderBook.TryGetValue(fullSymbol, out var oldOrderBook))
                {
                    // The entry is replaced rather than updated. The flags of the old entry are
                    // discarded with it, its buffered events are kept for the new one.
                    Orderbook.BufferOrderBook = oldOrderBook.BufferOrderBook;
                    // The entry must be in the dictionary before the replay below, because
                    // UpdateSnapShot writes through InformationOrderBook[FullSymbol].
                    OrderBookData.InformationOrderBook[fullSymbol] = Orderbook;
                }
                else
                    OrderBookData.InformationOrderBook.TryAdd(fullSymbol, Orderbook);

                // Events buffered while the request was in flight are applied in order: the first
                // must contain SnapShotId, each next one must follow on the one before.
                foreach (var update in Orderbook.BufferOrderBook.BufferEvent.Values.Where(x => x.LastUpdateId >= Orderbook.SnapShotId).OrderBy(x => x.LastUpdateId))
                {
                    // Example with SnapShotId 800 and buffered events ending at 790, 805 and 812.
                    // The event ending at 790 is filtered out. The one ending at 805 starts at
                    // 798, contains 800 and is applied. The one ending at 812 is applied only if
                    // its LastUpdateIdStream is 805. A gap stops the replay.
                    if (Orderbook.IsSync ? update.LastUpdateIdStream != Orderbook.LastUpdateId : update.FirstUpdateId > Orderbook.SnapShotId)
                        break;

                    UpdateSnapShot(update);
                    // LastUpdateId is tracked on the entry, so the stream continuity check carries
                    // on from where the replay ended.
                    Orderbook.LastUpdateId = update.LastUpdateId;
                    Orderbook.IsSync = true;
                }

                // If nothing could be replayed, the buffer is kept and the book is not sent. The
                // next stream event then takes the unsynced path of UpdateFuturesOrderBook.
                if (Orderbook.IsSync)
                {
                    Orderbook.BufferOrderBook.BufferEvent.Clear();
                    TransferToEtsSpotOrderBook(fullSymbol);
                }

                // Clears the flags on the entry now stored, so the symbol can be queued again when
                // a later gap appears.
                OrderBookData.InformationOrderBook[fullSymbol].IsGettingSnapShot = false;
                OrderBookData.InformationOrderBook[fullSymbol].IsSendToGetSnapShotQueue = false;
            }
            else
            {
                // On failure the flags are cleared when an entry exists, so the symbol can be
                // queued again.
                if (OrderBookData.InformationOrderBook.ContainsKey(fullSymbol))
                {
                    OrderBookData.InformationOrderBook[fullSymbol].IsSendToGetSnapShotQueue = false;
                    OrderBookData.InformationOrderBook[fullSymbol].IsGettingSnapShot = false;
                }
            }
        }

        /// <summary>
        /// Получение нового стакана для СПОТ.
        /// </summary>
        /// <param name="symbol"></param>
        public async Task GetSpotSnapShot(string symbol)
        {
            // Same key form as GetSpotOrderBook and GetBaseOrderBook.
            string fullSymbol = symbol + " (" + TypeMarket.Spot + ")";

            if (OrderBookData.InformationOrderBook.ContainsKey(fullSymbol))
                OrderBookData.InformationOrderBook[fullSymbol].IsGettingSnapShot = true;

            // The depth limit for spot is 2000.
            var responseOrderBook = await _binanceRestClient.SpotApi.ExchangeData.GetOrderBookAsync(symbol, 2000 );

            if (responseOrderBook.Success)
            {
                // IsSendToGetSnapShotQueue starts true, so while the replay runs, a spot update
                // arriving at the same time finds a request pending and does not queue another
                // one. The flag is cleared at the end.
                OrderBookSnapShot Orderbook = new OrderBookSnapShot
                {
                    IsSync = false,
                    FullSymbol = fullSymbol,
                    TypeMarket = TypeMarket.Spot,
                    Symbol = responseOrderBook.Data.Symbol,
                    SnapShotId = responseOrderBook.Data.LastUpdateId,
                    IsSendToGetSnapShotQueue = true
                };

                foreach (var ask in responseOrderBook.Data.Asks)
                    Orderbook.Asks.Add(ask.Price, ask.Quantity);

                foreach (var bid in responseOrderBook.Data.Bids)
                    Orderbook.Bids.Add(bid.Price, bid.Quantity);

                if (OrderBookData.InformationOrderBook.TryGetValue(fullSymbol, out var oldOrderBook))
                {
                    Orderbook.BufferOrderBook = oldOrderBook.BufferOrderBook;
                    OrderBookData.InformationOrderBook[fullSymbol] = Orderbook;
                }
                else
                    OrderBookData.InformationOrderBook.TryAdd(fullSymbol, Orderbook);

                // As for futures, except that the first event must contain SnapShotId + 1 and
                // each next one must start right after the one before.
                foreach (var update in Orderbook.BufferOrderBook.BufferEvent.Values.Where(x => x.LastUpdateId > Orderbook.SnapShotId).OrderBy(x => x.LastUpdateId))
                {
                    // Example with SnapShotId 500 and buffered events 490-499, 495-503 and
                    // 504-510. The first is filtered out. 495-503 covers 501 and is applied.
                    // 504-510 starts right after 503 and is applied, which leaves LastUpdateId at
                    // 510.
                    if (Orderbook.IsSync ? update.FirstUpdateId != Orderbook.LastUpdateId + 1 : update.FirstUpdateId > Orderbook.SnapShotId + 1)
                        break;

                    UpdateSnapShot(update);
                    Orderbook.LastUpdateId = update.LastUpdateId;
                    Orderbook.IsSync = true;
                }

                if (Orderbook.IsSync)
                {
                    Orderbook.BufferOrderBook.BufferEvent.Clear();
                    TransferToEtsSpotOrderBook(fullSymbol);
                }

                OrderBookData.InformationOrderBook[fullSymbol].IsGettingSnapShot = false;
                OrderBookData.InformationOrderBook[fullSymbol].IsSendToGetSnapShotQueue = false;
            }
            else
            {
                if (OrderBookData.InformationOrderBook.ContainsKey(fullSymbol))
                {
                    OrderBookData.InformationOrderBook[fullSymbol].IsGettingSnapShot = false;
                    OrderBookData.InformationOrderBook[fullSymbol].IsSendToGetSnapShotQueue = false;
                }
            }
        }


        /// <summary>
        /// Получение базового стакта цен из входяшего события обновления стакана.
        /// </summary>
        /// <param name="binanceOrderBook"></param>
        /// <returns></returns>
        private BaseOrderBook GetBaseOrderBook(OrderBookSnapShot binanceOrderBook)
        {
            // Buffered events are stored as BaseOrderBook copies with their own level
            // dictionaries, and they keep the ids the replay rules need: FirstUpdateId for spot
            // and LastUpdateIdStream for futures. FullSymbol is rebuilt from TypeMarket, and any
            // value other than Futures gives the spot form.
            BaseOrderBook resultOrderBook = new()
            {
                LastUpdateId = binanceOrderBook.LastUpdateId,
                LastUpdateIdStream = binanceOrderBook.LastUpdateIdStream,
                FirstUpdateId = binanceOrderBook.FirstUpdateId,
                Symbol = binanceOrderBook.Symbol,
                FullSymbol = binanceOrderBook.TypeMarket.Equals(TypeMarket.Futures) 
                ? binanceOrderBook.Symbol + " (" + TypeMarket.Futures + ")"
                : binanceOrderBook.Symbol + " (" + TypeMarket.Spot + ")"
            };


            foreach (var ask in binanceOrderBook.Asks)
                resultOrderBook.Asks.Add(ask.Key, ask.Value);

            foreach (var bid in binanceOrderBook.Bids)
                resultOrderBook.Bids.Add(bid.Key, bid.Value);

            return resultOrderBook;
        }

        /// <summary>
        /// Перевод в наш формат стакана как для фьючерсов.
        /// </summary>
        /// <param name="binanceOrderBook"></param>
        /// <returns></returns>
        private OrderBookSnapShot GetFuturesOrderBook(IBinanceFuturesEventOrderBook binanceOrderBook)
        {
            // Keeps LastUpdateIdStream, which the futures continuity check needs. The market is
            // fixed to Futures, which matches the key built in GetFuturesSnapShot.
            var resultOrderBook = new OrderBookSnapShot()
            {
                LastUpdateIdStream = binanceOrderBook.LastUpdateIdStream,
                LastUpdateId = binanceOrderBook.LastUpdateId,
                FirstUpdateId = binanceOrderBook.FirstUpdateId,
                Symbol = binanceOrderBook.Symbol,
                FullSymbol = binanceOrderBook.Symbol + " (" + TypeMarket.Futures + ")",
                TypeMarket = TypeMarket.Futures
            };

            foreach (var ask in binanceOrderBook.Asks)
                resultOrderBook.Asks.Add(ask.Price, ask.Quantity);

            foreach (var bid in binanceOrderBook.Bids)
                resultOrderBook.Bids.Add(bid.Price, bid.Quantity);

            return resultOrderBook;
        }

        /// <summary>
        /// Перевод в наш формат стакана как для спота.
        /// </summary>
        /// <param name="binanceOrderBook"></param>
        /// <returns></returns>
        private OrderBookSnapShot GetSpotOrderBook(IBinanceEventOrderBook binanceOrderBook)
        {
            // No LastUpdateIdStream is set for spot, because the spot checks use only
            // FirstUpdateId and LastUpdateId.
            OrderBookSnapShot resultOrderBook = new OrderBookSnapShot()
            {
                LastUpdateId = binanceOrderBook.LastUpdateId,
                FirstUpdateId = binanceOrderBook.FirstUpdateId,
                FullSymbol = binanceOrderBook.Symbol + " (" + TypeMarket.Spot + ")",
                Symbol = binanceOrderBook.Symbol,
                TypeMarket = TypeMarket.Spot
            };

            foreach (var ask in binanceOrderBook.Asks)
                resultOrderBook.Asks.Add(ask.Price, ask.Quantity);

            foreach (var bid in binanceOrderBook.Bids)
                resultOrderBook.Bids.Add(bid.Price, bid.Quantity);

            return resultOrderBook;
        }

        /// <summary>
        /// Обновление стакана.
        /// </summary>
        /// <param name="orderBook"></param>
        private void UpdateSnapShot(BaseOrderBook orderBook)
        {
            // Each level in an event carries a new absolute quantity. Zero removes the price, a
            // positive value replaces or adds it, and a negative value changes nothing. For
            // example, ask 101.5 with 0 deletes that level, and bid 100 with 3 sets it to 3
            // whether or not it existed. The entry for FullSymbol must already exist.
            foreach (var ask in orderBook.Asks)
            {
                if (ask.Value == 0)
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].Asks.Remove(ask.Key, out _);

                if ((ask.Value > 0) && (OrderBookData.InformationOrderBook[orderBook.FullSymbol].Asks.ContainsKey(ask.Key)))
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].Asks[ask.Key] = ask.Value;
                
                if ((ask.Value > 0) && (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].Asks.ContainsKey(ask.Key)))
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].Asks.Add(ask.Key, ask.Value);
            }

            foreach (var bid in orderBook.Bids)
            {
                if (bid.Value == 0)
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].Bids.Remove(bid.Key);

                if ((bid.Value > 0) && (OrderBookData.InformationOrderBook[orderBook.FullSymbol].Bids.ContainsKey(bid.Key)))
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].Bids[bid.Key] = bid.Value;
               
                if ((bid.Value > 0) && (!OrderBookData.InformationOrderBook[orderBook.FullSymbol].Bids.ContainsKey(bid.Key)))
                    OrderBookData.InformationOrderBook[orderBook.FullSymbol].Bids.Add(bid.Key, bid.Value);
            }
        }

        /// <summary>
        /// Отправка обновленного стакана в блок ETS.
        /// </summary>
        /// <param name="symbol"></param>
        private void TransferToEtsSpotOrderBook(string symbol)
        {
            // Posts a copy and not the live entry, so later changes to the live level dictionaries
            // do not alter a book that has already been handed on.
            OrderBookToEtsBuffer.Post(GetNewObject(symbol));
        }

        /// <summary>
        /// Создание нового оббъекта стакана для передачи в ETS.
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        private OrderBookSnapShot GetNewObject(string symbol)
        {
            // Reads the entry for the full symbol, which must exist. Both callers pass FullSymbol.
            OrderBookSnapShot orderBook = OrderBookData.InformationOrderBook[symbol];

            OrderBookSnapShot stubData = new OrderBookSnapShot
            {
                BufferOrderBook = orderBook.BufferOrderBook,
                FirstUpdateId = orderBook.FirstUpdateId,
                IsGettingSnapShot = orderBook.IsGettingSnapShot,
                IsSync = orderBook.IsSync,
                LastUpdateId = orderBook.LastUpdateId,
                LastUpdateIdStream = orderBook.LastUpdateIdStream,
                SnapShotId = orderBook.SnapShotId,
                Symbol = orderBook.Symbol,
                FullSymbol = orderBook.FullSymbol,
                TypeMarket = orderBook.TypeMarket
            };

            // Levels are copied into the new object's own dictionaries, asks to Asks and bids to
            // Bids. IsSendToGetSnapShotQueue is not carried over.
            foreach (var bid in orderBook.Asks)
                stubData.Asks.Add(bid.Key, bid.Value);

            foreach (var ask in orderBook.Bids)
                stubData.Bids.Add(ask.Key, ask.Value);

            return stubData;
        }
    }
}
