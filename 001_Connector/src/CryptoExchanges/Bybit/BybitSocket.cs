/*
 * Opens Bybit V5 websocket subscriptions, one per symbol and one per account stream, and forwards
 * every update into a public BufferBlock. Add registers each successful subscription under a name
 * such as "kind symbol", so the Unsubscribe methods can close it later by rebuilding that name.
 * Private streams hook their connection events at once. Public streams are collected and only get
 * their LostConnectionPublic and ReconnectEndPublic handlers when SubscribeToPublicEvent runs, so
 * that call belongs after the public Subscribe methods. The flags are only ever set to true here;
 * whoever reads them must reset them.
 */
using Adapter;
using Bybit.Net.Clients;
using Bybit.Net.Objects;
using Bybit.Net.Objects.Models;
using Bybit.Net.Objects.Models.V5;
using BelbeNor;
using CryptoCon.Bybit.Enums;
using CryptoCon.Bybit.Models;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Bybit
{
    /// <summary>
    /// Bybit V5 socket subscriptions; every update is posted to a buffer the wrapper links its handlers to.
    /// LostConnection/ReconnectEnd track the private streams, the *Public pair the public ones.
    /// </summary>
    public class BybitSocket
    {
        private readonly BybitSocketClient _client;
        private readonly QueueMessage _queueMessage;
        private readonly AbstractTerminal _abstractTerminal;
        // subscriptions by "kind symbol", so each can be closed on its own
        private readonly ConcurrentDictionary<string, UpdateSubscription> _subscriptions = new();
        /// <summary>
        /// Public subscriptions still waiting for SubscribeToPublicEvent to attach their connection
        /// handlers. Access is guarded by locking the list itself.
        /// </summary>
        private readonly List<UpdateSubscription> _publicSubscriptions = new();

        public bool LostConnection = false;
        public bool ReconnectEnd = false;
        public bool LostConnectionPublic = false;
        public bool ReconnectEndPublic = false;

        /// <summary>
        /// Spot trades are posted one at a time, while futures trades are posted as the whole batch
        /// of one message.
        /// </summary>
        public BufferBlock<BybitTradeV5> BufferSpotTradesUpdate { get; } = new();
        public BufferBlock<IEnumerable<BybitTradeV5>> BufferFuturesTradesUpdate { get; } = new();
        public BufferBlock<BybitOrderUpdateV5> BufferOrderUpdate { get; } = new();
        public BufferBlock<BybitUserTradeUpdateV5> BufferUserTradeUpdate { get; } = new();
        public BufferBlock<BybitBalanceV5> BufferAccountUpdate { get; } = new();
        public BufferBlock<BybitPositionUpdateV5> BufferPositionUpdate { get; } = new();
        public BufferBlock<BybitSpotTickerUpdateV5> BufferSpotTickers { get; } = new();
        public BufferBlock<BybitLinearTickerUpdateV5> BufferUsdFuturesTickers { get; } = new();
        public BufferBlock<BybitGlass> BufferSpotGlass { get; } = new();
        public BufferBlock<BybitGlass> BufferUsdFuturesGlass { get; } = new();

        /// <summary>
        /// The options may carry the credentials that the private account streams need.
        /// </summary>
        public BybitSocket(BybitSocketClientOptions options, QueueMessage queueMessage, AbstractTerminal abstractTerminal, string typeMarket)
        {
            _client = new BybitSocketClient(options);
            _queueMessage = queueMessage;
            _abstractTerminal = abstractTerminal;
        }

        public BybitSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _client = new BybitSocketClient();
            _queueMessage = queueMessage;
            _abstractTerminal = abstractTerminal;
        }

        /// <summary>
        /// Registers a subscription result. A failure is only reported to the queue and is not
        /// retried here. A success is stored under name, replacing any earlier entry with that
        /// name.
        /// </summary>
        private void Add(string name, CallResult<UpdateSubscription> result, bool isPublic)
        {
            if (!result.Success)
            {
                _queueMessage.PostMessage(BybitWrapper.NameExchange + ": " + name + ": " + result.Error?.Message);
                return;
            }
            _subscriptions[name] = result.Data;
            // Public subscriptions wait for SubscribeToPublicEvent, while private ones hook their
            // events immediately.
            if (isPublic)
                lock (_publicSubscriptions) _publicSubscriptions.Add(result.Data);
            else
            {
                result.Data.ConnectionLost += () => LostConnection = true;
                result.Data.ConnectionRestored += _ => ReconnectEnd = true;
            }
        }

        /// <summary>
        /// Distinct symbols of the models that BybitWrapper.IsMarketTypeMatches assigns to the
        /// market, so a symbol listed twice is subscribed once.
        /// </summary>
        private static IEnumerable<string> Symbols(List<AvalibleInstrumentsModel> models, MarketType marketType) =>
            models.Where(x => BybitWrapper.IsMarketTypeMatches(x, marketType)).Select(x => x.Symbol).Distinct();

        /// <summary>
        /// Turns a book message into a price-to-size map for each side. ToDictionary needs each
        /// price to occur only once per side.
        /// </summary>
        private static BybitGlass Glass(BybitOrderbook book) => new()
        {
            Symbol = book.Symbol,
            DictionaryUpdateAskGlass = book.Asks.ToDictionary(x => x.Price, x => x.Quantity),
            DictionaryUpdateBidGlass = book.Bids.ToDictionary(x => x.Price, x => x.Quantity)
        };

        /// <summary>
        /// Each subscription is awaited before the next one opens, so symbols are subscribed one
        /// after another.
        /// </summary>
        public async Task SubscribeToTicksUpdatesAsync(List<AvalibleInstrumentsModel> models)
        {
            foreach (var symbol in Symbols(models, MarketType.Spot))
                Add("trades spot " + symbol, await _client.V5SpotApi.SubscribeToTradeUpdatesAsync(symbol, e =>
                {
                    // One spot message can carry several trades; they are posted one by one.
                    foreach (var trade in e.Data)
                        BufferSpotTradesUpdate.Post(trade);
                }), true);
            foreach (var symbol in Symbols(models, MarketType.Futures))
                Add("trades futures " + symbol, await _client.V5LinearApi.SubscribeToTradeUpdatesAsync(symbol, e => BufferFuturesTradesUpdate.Post(e.Data)), true);
        }

        public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> models)
        {
            // Only the listed fields are copied into a new spot ticker object before it is posted.
            // Futures tickers are posted as received.
            foreach (var symbol in Symbols(models, MarketType.Spot))
                Add("ticker spot " + symbol, await _client.V5SpotApi.SubscribeToTickerUpdatesAsync(symbol, e => BufferSpotTickers.Post(new BybitSpotTickerUpdateV5
                {
                    Symbol = e.Data.Symbol, LastPrice = e.Data.LastPrice, BestBidPrice = e.Data.BestBidPrice, BestAskPrice = e.Data.BestAskPrice,
                    HighPrice24h = e.Data.HighPrice24h, LowPrice24h = e.Data.LowPrice24h, PrevPrice24h = e.Data.PrevPrice24h, Volume24h = e.Data.Volume24h
                })), true);
            foreach (var symbol in Symbols(models, MarketType.Futures))
                Add("ticker futures " + symbol, await _client.V5LinearApi.SubscribeToTickerUpdatesAsync(symbol, e => BufferUsdFuturesTickers.Post(e.Data)), true);
        }

        /// <summary>
        /// levels is the book depth passed to both the spot and the linear book streams.
        /// </summary>
        public async Task SubcribeToGlasses(List<AvalibleInstrumentsModel> models, int levels)
        {
            foreach (var symbol in Symbols(models, MarketType.Spot))
                Add("book spot " + symbol, await _client.V5SpotApi.SubscribeToOrderbookUpdatesAsync(symbol, levels, e => BufferSpotGlass.Post(Glass(e.Data))), true);
            foreach (var symbol in Symbols(models, MarketType.Futures))
                Add("book futures " + symbol, await _client.V5LinearApi.SubscribeToOrderbookUpdatesAsync(symbol, levels, e => BufferUsdFuturesGlass.Post(Glass(e.Data))), true);
        }

        /// <summary>
        /// The four account streams are stored under fixed names, so calling this twice replaces
        /// the stored entries. Each message batch is posted item by item.
        /// </summary>
        public async Task SubscribeToAccountUpdatesAsync(string typeMarket)
        {
            var api = _client.V5PrivateApi;
            Add("orders", await api.SubscribeToOrderUpdatesAsync(e => { foreach (var x in e.Data) BufferOrderUpdate.Post(x); }), false);
            Add("user trades", await api.SubscribeToUserTradeUpdatesAsync(e => { foreach (var x in e.Data) BufferUserTradeUpdate.Post(x); }), false);
            Add("wallet", await api.SubscribeToWalletUpdatesAsync(e => { foreach (var x in e.Data) BufferAccountUpdate.Post(x); }), false);
            Add("positions", await api.SubscribeToPositionUpdatesAsync(e => { foreach (var x in e.Data) BufferPositionUpdate.Post(x); }), false);
        }

        /// <summary>
        /// Hooks the connection events of the public subscriptions made so far.
        /// </summary>
        public void SubscribeToPublicEvent()
        {
            // Handlers are attached once per subscription. The list is cleared afterwards, so a
            // second call hooks only the subscriptions added since the first.
            lock (_publicSubscriptions)
            {
                foreach (var subscription in _publicSubscriptions)
                {
                    subscription.ConnectionLost += () => LostConnectionPublic = true;
                    subscription.ConnectionRestored += _ => ReconnectEndPublic = true;
                }
                _publicSubscriptions.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the name that Add used from kind and symbol, e.g. "book spot XYZUSDT". A name
        /// that was never stored, because it failed or was already removed, is skipped.
        /// </summary>
        private async Task UnsubscribeAsync(string kind, List<AvalibleInstrumentsModel> models, MarketType marketType)
        {
            foreach (var symbol in Symbols(models, marketType))
                if (_subscriptions.TryRemove(kind + " " + symbol, out var subscription))
                    await _client.UnsubscribeAsync(subscription);
        }

        /// <summary>
        /// Each method closes what one Subscribe method opened: trades from
        /// SubscribeToTicksUpdatesAsync, tickers from SubcribeToInstrumentsAsync, books from
        /// SubcribeToGlasses.
        /// </summary>
        public Task UnsubscribeSpotTickerUpdatesAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("trades spot", models, MarketType.Spot);
        public Task UnsubscribeFutureTickerUpdatesAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("trades futures", models, MarketType.Futures);
        public Task UnsubscribeSpotInstrumentUpdatesAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("ticker spot", models, MarketType.Spot);
        public Task UnsubscribeFutureInstrumentUpdatesAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("ticker futures", models, MarketType.Futures);
        public Task UnsubscribeSpotOrderBookUpdatesAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("book spot", models, MarketType.Spot);
        public Task UnsubscribeFutureOrderBookUpdatesAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("book futures", models, MarketType.Futures);

        /// <summary>
        /// The map is emptied before the client closes its subscriptions, so later per-symbol
        /// unsubscribes find nothing to close.
        /// </summary>
        public async Task UnsubscribeAllAsync()
        {
            _subscriptions.Clear();
            await _client.UnsubscribeAllAsync();
        }
    }
}
