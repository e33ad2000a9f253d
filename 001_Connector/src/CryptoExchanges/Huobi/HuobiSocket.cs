/*
 * Opens Huobi socket streams and posts each update into a BufferBlock that consumers take from.
 * Every subscribe call goes through Add, which stores the subscription under a "kind class code
 * symbol" key and also puts it in a public or private list. HookEvents later attaches the
 * connection-lost and restored handlers to the listed subscriptions and then empties the list. A
 * subscription made after the hook call therefore sets no flags until the hook method is called
 * again. Unsubscribing looks up the same keys.
 */
using Adapter;
using BelbeNor;
using CryptoCon.Huobi.Enums;
using CryptoCon.Huobi.Huobi.Net.Objects.Models;
using CryptoCon.Huobi.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Huobi.Net.Clients;
using Huobi.Net.Objects;
using Huobi.Net.Objects.Models.Socket;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Huobi
{
    /// <summary>
    /// Huobi socket subscriptions; every update is posted to a buffer the wrapper links its handlers to. Symbols in
    /// the socket's records are the terminal's codes (upper case, "BTC-USDT" as "BTCUSDT"), as the REST class makes them.
    /// LostConnection/ReconnectEnd track the private streams, the *Public pair the public ones.
    /// </summary>
    public class HuobiSocket
    {
        private readonly HuobiSocketClient _client;
        private readonly QueueMessage _queueMessage;
        /// <summary>
        /// Only the keyed constructor sets this, and the private subscriptions choose their API by
        /// it; the public-only constructor leaves it at Spot, the enum's first member.
        /// </summary>
        private readonly TypeMarket _typeMarket;
        // subscriptions by "kind class code symbol", so each can be closed on its own
        private readonly ConcurrentDictionary<string, UpdateSubscription> _subscriptions = new();
        /// <summary>
        /// These hold subscriptions whose connection events are not hooked yet; HookEvents empties
        /// them.
        /// </summary>
        private readonly List<UpdateSubscription> _publicSubscriptions = new(), _privateSubscriptions = new();

        /// <summary>
        /// The handlers in HookEvents only ever set these flags to true; nothing in this class sets
        /// them back to false.
        /// </summary>
        public bool LostConnection = false;
        public bool ReconnectEnd = false;
        public bool LostConnectionPublic = false;
        public bool ReconnectEndPublic = false;

        /// <summary>
        /// Post queues updates in these unbounded buffers until a linked consumer takes them.
        /// </summary>
        public BufferBlock<HuobiSymbolTick> BufferUpdateSubscription { get; } = new();
        public BufferBlock<HuobiGlass> BufferGlass { get; } = new();
        public BufferBlock<TradesUpdate> BufferTrades { get; } = new();
        public BufferBlock<HuobiSubmittedOrderUpdate> BufferSubmittedOrderUpdate { get; } = new();
        public BufferBlock<HuobiCanceledOrderUpdate> BufferCancelledOrderUpdate { get; } = new();
        public BufferBlock<HuobiMatchedOrderUpdate> BufferMatchedOrderUpdate { get; } = new();
        public BufferBlock<HuobiOrderUpdateUsdFutures> BufferOrderUpdateUsdFutures { get; } = new();
        public BufferBlock<HuobiAccountUpdate> BufferBalances { get; } = new();
        public BufferBlock<HuobiPositionFuturesUpdate> BufferPositions { get; } = new();

        public HuobiSocket(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _client = new HuobiSocketClient(new HuobiSocketClientOptions { ApiCredentials = new ApiCredentials(key, secretKey) });
            _typeMarket = typeMarket;
            _queueMessage = queueMessage;
        }

        public HuobiSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _client = new HuobiSocketClient();
            _queueMessage = queueMessage;
        }

        /// <summary>
        /// \W matches any character that is not a letter, digit or underscore, so "btc-usdt"
        /// becomes "BTCUSDT".
        /// </summary>
        private static string Code(string symbol) => Regex.Replace(symbol, @"\W", "").ToUpper();

        /// <summary>
        /// Every market other than Spot goes to UsdFuturesApi, including Coinm, Swap and
        /// SpotDerivatives.
        /// </summary>
        private HuobiSocketClientApi Api(TypeMarket typeMarket) => typeMarket == TypeMarket.Spot ? _client.SpotApi : _client.UsdFuturesApi;

        private void Add(string name, CallResult<UpdateSubscription> result, List<UpdateSubscription> group)
        {
            // On failure only a message is posted and nothing is stored, so a later unsubscribe by
            // this key finds nothing.
            if (!result.Success)
            {
                _queueMessage.PostMessage("Huobi: " + name + ": " + result.Error?.Message);
                return;
            }
            _subscriptions[name] = result.Data;
            // The lock keeps this Add from racing with HookEvents, which walks and clears the same
            // list.
            lock (group) group.Add(result.Data);
        }

        /// <summary>
        /// Spot instruments are streamed by their symbol, futures by the contract code kept in ShortName.
        /// </summary>
        private async Task SubscribePublicAsync(string kind, List<AvalibleInstrumentsModel> models,
            System.Func<HuobiSocketClientApi, string, TypeMarket, Task<CallResult<UpdateSubscription>>> subscribe)
        {
            // Only the class codes "Huobi (Spot)" and "Huobi (Futures)" are streamed; models of
            // other markets are skipped. Each subscription is awaited before the next one starts.
            foreach (var typeMarket in new[] { TypeMarket.Spot, TypeMarket.Futures })
                foreach (var model in models.Where(x => x.ClassCode == $"Huobi ({typeMarket})"))
                {
                    var symbol = typeMarket == TypeMarket.Spot ? model.Symbol : model.ShortName;
                    // The key always uses model.Symbol, even for futures, and UnsubscribeAsync
                    // builds the same key.
                    Add($"{kind} {model.ClassCode} {model.Symbol}", await subscribe(Api(typeMarket), symbol, typeMarket), _publicSubscriptions);
                }
        }

        /// <summary>
        /// A record's Symbol is Code of the subscribed name, so for futures it is the normalized
        /// ShortName.
        /// </summary>
        public Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> models) =>
            SubscribePublicAsync("ticker", models, (api, symbol, typeMarket) => api.SubscribeToTickerUpdatesAsync(symbol, e => BufferUpdateSubscription.Post(new HuobiSymbolTick
            {
                Symbol = Code(symbol), OpenPrice = e.Data.OpenPrice, HighPrice = e.Data.HighPrice, LowPrice = e.Data.LowPrice,
                BestBidPrice = e.Data.BestBidPrice, BestAskPrice = e.Data.BestAskPrice, TypeMarket = typeMarket
            })));

        /// <summary>
        /// levels is passed unchanged to the order-book subscription of every instrument.
        /// </summary>
        public Task SubscribeToOrderBookAsync(List<AvalibleInstrumentsModel> models, int levels) =>
            SubscribePublicAsync("book", models, (api, symbol, typeMarket) => api.SubscribeToOrderBookUpdatesAsync(symbol, levels, e => BufferGlass.Post(new HuobiGlass
            {
                Symbol = Code(symbol), TypeMarket = typeMarket, Asks = e.Data.Asks, Bids = e.Data.Bids
            })));

        public Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> models) =>
            SubscribePublicAsync("trades", models, (api, symbol, typeMarket) => api.SubscribeToTradeUpdatesAsync(symbol, e => BufferTrades.Post(new TradesUpdate
            {
                Symbol = Code(symbol), TypeMarket = typeMarket, Details = e.Data.Details
            })));

        public async Task SubscribeToOrderUpdatesAsync()
        {
            // Spot orders come through three handlers: submitted, matched and cancelled, each into
            // its own buffer. Every other market uses one USD-futures stream.
            if (_typeMarket == TypeMarket.Spot)
                Add("orders", await _client.SpotApi.SubscribeToOrderUpdatesAsync(e => BufferSubmittedOrderUpdate.Post(e.Data), e => BufferMatchedOrderUpdate.Post(e.Data),
                    e => BufferCancelledOrderUpdate.Post(e.Data)), _privateSubscriptions);
            else
                Add("orders", await _client.UsdFuturesApi.SubscribeToOrderUpdatesAsync(e =>
                {
                    // The contract code is normalized before posting, so consumers match it
                    // against terminal codes.
                    e.Data.contract_code = Code(e.Data.contract_code);
                    BufferOrderUpdateUsdFutures.Post(e.Data);
                }), _privateSubscriptions);
        }

        public async Task SubcribeToBalancesAccountAsync()
        {
            // The account stream is taken from Api, so every non-spot market uses the USD-futures
            // one.
            Add("balances", await Api(_typeMarket).SubscribeToAccountUpdatesAsync(e => BufferBalances.Post(e.Data)), _privateSubscriptions);
        }

        /// <summary>
        /// Positions come on one stream for the whole account, so instruments added later need no new subscription; spot has none.
        /// </summary>
        public async Task SubcribeToPostitionsAsync(List<AvalibleInstrumentsModel> models)
        {
            // A failed subscription stores no "positions" key, so the next call tries again.
            if (_typeMarket == TypeMarket.Spot || _subscriptions.ContainsKey("positions"))
                return;
            Add("positions", await _client.UsdFuturesApi.SubscribeToPositionUpdatesAsync(e =>
            {
                e.Data.contract_code = Code(e.Data.contract_code);
                BufferPositions.Post(e.Data);
            }), _privateSubscriptions);
        }

        private void HookEvents(List<UpdateSubscription> group, bool isPublic)
        {
            lock (group)
            {
                foreach (var subscription in group)
                {
                    // The handlers only raise flags; isPublic picks the public or the private
                    // pair.
                    subscription.ConnectionLost += () => { if (isPublic) LostConnectionPublic = true; else LostConnection = true; };
                    subscription.ConnectionRestored += _ => { if (isPublic) ReconnectEndPublic = true; else ReconnectEnd = true; };
                }
                // Clearing the list means a second call does not attach the same handlers twice.
                group.Clear();
            }
        }

        /// <summary>
        /// Hooks the connection events of the public subscriptions made so far.
        /// </summary>
        public void SubscribeToPublicEvent() => HookEvents(_publicSubscriptions, true);

        public void SubscribeToPrivateEvent() => HookEvents(_privateSubscriptions, false);

        private async Task UnsubscribeAsync(string kind, List<AvalibleInstrumentsModel> models)
        {
            // A model with no stored key is skipped without any message.
            foreach (var model in models)
                if (_subscriptions.TryRemove($"{kind} {model.ClassCode} {model.Symbol}", out var subscription))
                    await _client.UnsubscribeAsync(subscription);
        }

        public Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("ticker", models);

        // the best bid/ask come with the ticker stream, so the book ticker closes with it
        public Task UnSubcribeToBookTickerAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("ticker", models);

        public Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("trades", models);

        public Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> models) => UnsubscribeAsync("book", models);

        public async Task UnSubcribeAllAsync()
        {
            // The keys are cleared first, so per-kind unsubscribes made later find nothing to
            // close.
            _subscriptions.Clear();
            await _client.UnsubscribeAllAsync();
        }
    }
}
