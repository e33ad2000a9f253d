/*
 * Streams market data and account updates from the exchange's sockets into the terminal. Public
 * subscriptions turn each trade message into an instrument row, plus a tick when a trade occurred.
 * They also keep a per-symbol order book from insert, delete and update deltas and publish the
 * whole book after each message. Private subscriptions turn order, trade, balance and position
 * messages into terminal rows. Each subscribe call first gets a session id through the REST client
 * with the stored login. Connection events post messages and mark the terminal disconnected, and a
 * closed public connection clears the book state and resubscribes to the last symbol list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;

namespace Connector.CryptoExchanges.Freedom
{
    public class FreedomSocket
    {
        #region -- Private fields -- 

        private readonly Interfaces.ISocketPublicService _socketPublicService;
        private readonly Interfaces.ISocketPrivateService _socketPrivateService;

        private readonly FreedomRest _freedomRest;
        private readonly AbstractTerminal _abstractTerminal;
        private readonly QueueMessage _queueMessage;

        /// <summary>
        /// Decides whether the order book is subscribed along with trades; every
        /// SubscribeToPublicAsync call overwrites it with its own argument.
        /// </summary>
        private bool _isOrderBookConnect;
        /// <summary>
        /// Symbols kept from the last SubscribeToPublicAsync call after filtering by class code;
        /// CloseAndSubscribeToPublicConnection rebuilds its subscription from this list.
        /// </summary>
        private List<string> _symbols;

        #endregion

        #region -- Public fields --

        /// <summary>
        /// Takes the argument of the lost public connection event.
        /// </summary>
        public bool LostConnectionPublic { get; set; }

        /// <summary>
        /// Set to true when the public socket reports that it is restored.
        /// </summary>
        public bool ReconnectEndPublic { get; set; }

        public bool LostConnection { get; set; }

        /// <summary>
        /// Set to true when the private account socket reports that it is restored.
        /// </summary>
        public bool ReconnectEnd { get; set; }

        #endregion

        #region -- Private properties -- 

        /// <summary>
        /// Exchange name used as the class code on every row this class produces and as the filter
        /// for which instruments get subscribed.
        /// </summary>
        private readonly string _freedom = "Freedom";

        private readonly string _login = "";
        private readonly string _password = "";

        /// <summary>
        /// Order book state per symbol, keyed by symbol; an entry is created by the first message
        /// for that symbol, and CloseConnectionsAsync replaces the whole dictionary.
        /// </summary>
        private SortedDictionary<string, Models.FreedomOrderBookUpdate> _dictionaryOrderBookSymbols { get; set; }

        #endregion

        #region -- Constructor --

        /// <summary>
        /// Handlers are attached here once, so connection loss and restore are reported even before
        /// any subscription; isOrderBookConnect is only a starting value.
        /// </summary>
        public FreedomSocket(Interfaces.ISocketPublicService socketPublicService,
            Interfaces.ISocketPrivateService socketPrivateService,
            FreedomRest freedomRest,
            QueueMessage queueMessage,
            AbstractTerminal abstractTerminal,
            string login,
            string password,
            bool isOrderBookConnect = false)
        {
            _socketPublicService = socketPublicService;
            _socketPrivateService = socketPrivateService;
            _freedomRest = freedomRest;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            
            _login = login;
            _password = password;

            _isOrderBookConnect = isOrderBookConnect;

            // ClosedTradeConnection drives the close-and-resubscribe cycle, while lost and
            // restored events only post messages and set flags.
            _socketPublicService.LostTradeConnection += LostPublicConnection;
            _socketPublicService.RestoredTradeConnection += RestoredPublicConnection;
            _socketPublicService.ClosedTradeConnection += CloseAndSubscribeToPublicConnection;

            _socketPrivateService.LostUserAccountConnection += LostUserAccountConnection;
            _socketPrivateService.RestoredUserAccountConnection += RestoredUserAccountConnection;

            // Both start empty, so a closed-connection event before the first subscription
            // resubscribes with an empty list: it gets a session id and enables events but opens
            // no channel.
            _dictionaryOrderBookSymbols = new SortedDictionary<string, Models.FreedomOrderBookUpdate>();
            _symbols = new List<string>();
        }

        #endregion

        #region -- User Data --

        /// <summary>
        /// The TimeSpan from the service is appended to the message as it is, and then ReconnectEnd
        /// is set.
        /// </summary>
        private void RestoredUserAccountConnection(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Freedom: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
            ReconnectEnd = true;
        }

        /// <summary>
        /// The bool argument is not used; any loss of the account stream marks the terminal
        /// disconnected and fires its connection result event so listeners see the change.
        /// </summary>
        private void LostUserAccountConnection(bool obj)
        {
            _queueMessage.PostMessage($"Freedom: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Both subscriptions share one session id from the REST client. The portfolio subscription
        /// starts only after the order subscription call completes, and an exception from either
        /// one stops the rest.
        /// </summary>
        public async Task SubscribeToUserDataAsync(CancellationToken token = default)
        {
            var sid = await _freedomRest.GetSid(_login, _password);
            await SubscribeToUserOrderDataAsync(sid, token);
            await SubscribeToUserAccountDataAsync(sid, token);
        }

        /// <summary>
        /// Maps each order message by status into one terminal order row. Active stays Active;
        /// Cancelled, Expired, PartiallyCancelled and PartiallyFilledExpired become Cancel, while
        /// Rejected stays Rejected. Filled becomes Performed, and PartiallyFilled and
        /// PartiallyFilledIn stay Active; these three also produce one deal per trade. Any other
        /// status is dropped with no row and no log entry.
        /// </summary>
        private async Task SubscribeToUserOrderDataAsync(string sid, CancellationToken token = default)
        {
            await _socketPrivateService.SubscribeToUserOrderUpdatesAsync(sid, (orderData) =>
            {
                if (orderData.Status == Enums.FreedomOrderStatusAlgo.Active)
                {
                    // The "api:" prefix is removed from the client order id, so "api:42" becomes
                    // UserId "42".
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders()
                    {
                        Status = BelbeNor.EnumOrderStatus.Active,
                        Account = _socketPrivateService.GetPublicKey(),
                        ClientCode = _socketPrivateService.GetPrivateKey(),
                        ClassCode = _freedom,
                        UserId = orderData.ClientOrderId.Replace("api:", string.Empty),
                        OrderId = orderData.OrderId.ToString(),
                        Symbol = orderData.Symbol,
                        Price = orderData.Price,
                        Quantity = orderData.Quantity,
                        QuantityRemaining = orderData.QuantityRemaining,
                        Time = orderData.Time,
                        Operation = orderData.Side == Enums.FreedomSideAlgo.Buy ? BelbeNor.EnumOperation.Buy : BelbeNor.EnumOperation.Sell,
                    });

                    Logger.ConnectorLogger.WriteLog(new()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderData.Time,
                        ExchangeName = "Freedom (Spot)",
                        Message = $"Symbol: {orderData.Symbol}, " +
                        $"Status: {BelbeNor.EnumOrderStatus.Active}, " +
                        $"Number: {orderData.OrderId}, " +
                        $"Id: {orderData.ClientOrderId.Replace("api:", string.Empty)}, " +
                        $"Balance: {orderData.Quantity}, Quantity: {orderData.QuantityRemaining}, Operation: {orderData.Side}"
                    });
                }
                else if (orderData.Status == Enums.FreedomOrderStatusAlgo.Cancelled || orderData.Status == Enums.FreedomOrderStatusAlgo.Expired || orderData.Status == Enums.FreedomOrderStatusAlgo.PartiallyCancelled || orderData.Status == Enums.FreedomOrderStatusAlgo.PartiallyFilledExpired || orderData.Status == Enums.FreedomOrderStatusAlgo.Rejected)
                {
                    // Only this branch sets CancelOrderTime, and it sets it to the message time
                    // for cancellations and rejections alike.
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders()
                    {
                        Status = orderData.Status == Enums.FreedomOrderStatusAlgo.Rejected ? BelbeNor.EnumOrderStatus.Rejected : BelbeNor.EnumOrderStatus.Cancel,
                        Account = _socketPrivateService.GetPublicKey(),
                        ClientCode = _socketPrivateService.GetPrivateKey(),
                        ClassCode = _freedom,
                        UserId = orderData.ClientOrderId.Replace("api:", string.Empty),
                        OrderId = orderData.OrderId.ToString(),
                        Symbol = orderData.Symbol,
                        Price = orderData.Price,
                        Quantity = orderData.Quantity,
                        QuantityRemaining = orderData.QuantityRemaining,
                        CancelOrderTime = orderData.Time,
                        Time = orderData.Time,
                        Operation = orderData.Side == Enums.FreedomSideAlgo.Buy ? BelbeNor.EnumOperation.Buy : BelbeNor.EnumOperation.Sell,
                    });

                    Logger.ConnectorLogger.WriteLog(new()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderData.Time,
                        ExchangeName = "Freedom (Spot)",
                        Message = $"Symbol: {orderData.Symbol}, " +
                        $"Status: {BelbeNor.EnumOrderStatus.Cancel}, " +
                        $"Number: {orderData.OrderId}, " +
                        $"Id: {orderData.ClientOrderId.Replace("api:", string.Empty)}, " +
                        $"Balance: {orderData.Quantity}, Quantity: {orderData.QuantityRemaining}, Operation: {orderData.Side}"
                    });
                }
                else if (orderData.Status == Enums.FreedomOrderStatusAlgo.Filled || orderData.Status == Enums.FreedomOrderStatusAlgo.PartiallyFilled || orderData.Status == Enums.FreedomOrderStatusAlgo.PartiallyFilledIn)
                {
                    // A partly filled order stays Active, with QuantityRemaining showing what is
                    // left; only Filled is marked Performed.
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders()
                    {
                        Account = _socketPrivateService.GetPublicKey(),
                        ClientCode = _socketPrivateService.GetPrivateKey(),
                        Status = orderData.Status == Enums.FreedomOrderStatusAlgo.Filled ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.Active,
                        ClassCode = _freedom,
                        Symbol = orderData.Symbol,
                        UserId = orderData.ClientOrderId.Replace("api:", string.Empty),
                        OrderId = orderData.OrderId.ToString(),
                        Price = orderData.Price,
                        Quantity = orderData.Quantity,
                        QuantityRemaining = orderData.QuantityRemaining,
                        Operation = orderData.Side == Enums.FreedomSideAlgo.Buy ? BelbeNor.EnumOperation.Buy : BelbeNor.EnumOperation.Sell,
                        Time = orderData.Time,
                    });

                    // Each trade in the message becomes its own deal row that carries the parent
                    // order id and side; an empty trade list still updates the order but adds no
                    // deals.
                    foreach (var e in orderData.Trades)
                    {
                        _abstractTerminal.QueueDeals.Enqueue(new BelbeNor.Table.TableClass.Deal()
                        {
                            Account = _socketPrivateService.GetPublicKey(),
                            ClientCode = _socketPrivateService.GetPrivateKey(),
                            ClassCode = _freedom,
                            Symbol = orderData.Symbol,
                            OrderId = orderData.OrderId.ToString(),
                            TradeId = e.TradeId.ToString(),
                            Price = e.Price,
                            Quantity = e.Quantity,
                            Volume = e.Volume,
                            DateTrade = e.Date,
                            Operation = orderData.Side == Enums.FreedomSideAlgo.Buy ? BelbeNor.EnumOperation.Buy : BelbeNor.EnumOperation.Sell,
                        });

                        Logger.ConnectorLogger.WriteLog(new()
                        {
                            ActionName = "Socket (User trade)",
                            ActionTime = e.Date,
                            ExchangeName = "Freedom (Spot)",
                            Message = $"Symbol: {e.Symbol}, " +
                            $"Order: {orderData.OrderId}, " +
                            $"NumberTrade: {e.TradeId}, " +
                            $"Volume: {e.Volume}, Quantity: {e.Quantity}, Operation: {e.Side}"
                        });
                    }
                }
            }, token);
        }

        /// <summary>
        /// Balance batches and position batches arrive through two separate callbacks on one
        /// subscription, and each item in a batch becomes its own row handed to the terminal.
        /// </summary>
        private async Task SubscribeToUserAccountDataAsync(string sid, CancellationToken token = default)
        {
            await _socketPrivateService.SubscribeToUserPortfolioUpdatesAsync(sid, (balanceStream) =>
            {
                foreach (var e in balanceStream)
                {
                    // Currval becomes the total balance and Available becomes the free money, both
                    // converted to double; there is one row per currency.
                    _abstractTerminal.AddMoneyLimit(new BelbeNor.Table.TableClass.MoneyLimit()
                    {
                        Account = _socketPrivateService.GetPublicKey(),
                        ClientCode = _socketPrivateService.GetPrivateKey(),
                        Currency = e.Currency,
                        Balance = Convert.ToDouble(e.Currval),
                        FreeMoney = Convert.ToDouble(e.Available),
                        Exchange = _freedom,
                    });
                }
            }, (positionStream) =>
            {
                foreach (var e in positionStream)
                {
                    // A position carries only a quantity, and the symbol also serves as its
                    // display name.
                    _abstractTerminal.AddPosition(new BelbeNor.Table.TableClass.PositionSymbol()
                    {
                        Account = _socketPrivateService.GetPublicKey(),
                        ClientCode = _socketPrivateService.GetPrivateKey(),
                        ClassCode = _freedom,
                        Symbol = e.Symbol,
                        NameSymbol = e.Symbol,
                        Balance = Convert.ToDouble(e.Quantity),
                    });
                }
            }, token);
        }

        #endregion

        #region -- Public symbols --

        /// <summary>
        /// Keeps only instruments whose class code equals the exchange name and stores them in
        /// _symbols for later resubscription. Trades are subscribed first; the order book follows
        /// only when isOrderBookConnect is true. With no matching symbols no channel is opened, but
        /// public events are still enabled.
        /// </summary>
        public async Task SubscribeToPublicAsync(List<BelbeNor.AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
        {
            _isOrderBookConnect = isOrderBookConnect;

            // A new session id is fetched on every call, including each resubscribe after a closed
            // connection.
            var sid = await _freedomRest.GetSid(_login, _password);

            _symbols = avalibleInstruments.Where(x => x.ClassCode == _freedom).Select(x => x.Symbol).ToList();

            if (_symbols.Any())
            {
                await SubscribeToTradeAsync(_symbols, sid);

                if (_isOrderBookConnect)
                    await SubscribeToOrderBookAsync(_symbols, sid);

            }

            // Runs after any subscriptions are in place, and also when the symbol list is empty.
            _socketPublicService.SubscribeToPublicEvents();
        }

        /// <summary>
        /// By default the public event subscription stays in place and only the connections close;
        /// the stored order book state is not cleared here, unlike in CloseConnectionsAsync.
        /// </summary>
        public async Task UnsubscribeFromPublicAsync(bool isUnSubEvents = false)
        {

            if (isUnSubEvents)
            {
                _socketPublicService.UnSubscribeFromPublicEvents();

            }

            await _socketPublicService.CloseConnectionsAsync();

        }

        /// <summary>
        /// Keeps a local book for each symbol from delta messages and sends a complete copy to the
        /// terminal after every message. The first message seen for a symbol seeds its book from
        /// Inserted alone. Later messages apply Inserted, then Deleted, then Updated. Stream
        /// results are posted to the message queue only when they carry text.
        /// </summary>
        private async Task SubscribeToOrderBookAsync(IEnumerable<string> symbols, string sid, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToOrderBookAsync(symbols, sid, (orderBook) =>
            {
                if (!_dictionaryOrderBookSymbols.ContainsKey(orderBook.Symbol))
                {
                    _dictionaryOrderBookSymbols.Add(orderBook.Symbol, new Models.FreedomOrderBookUpdate()
                    {
                        Symbol = orderBook.Symbol,
                    });

                    if (!_dictionaryOrderBookSymbols[orderBook.Symbol].DictionaryAskGlass.Any() && !_dictionaryOrderBookSymbols[orderBook.Symbol].DictionaryBidGlass.Any())
                    {
                        // Sell entries go to the ask side, and every other side goes to bids.
                        foreach (var e in orderBook.Inserted)
                        {
                            if (e.Side == Enums.FreedomSideAlgo.Sell)
                                _dictionaryOrderBookSymbols[orderBook.Symbol].DictionaryAskGlass.Add(e.Price, e.Quantity);
                            else
                                _dictionaryOrderBookSymbols[orderBook.Symbol].DictionaryBidGlass.Add(e.Price, e.Quantity);
                        }
                    }
                }
                else
                {
                    // Later messages change this same stored object in place.
                    var dictionaryOrderBook = _dictionaryOrderBookSymbols[orderBook.Symbol];

                    if (orderBook.Inserted.Any())
                    {
                        // An insert overwrites by price, so a repeated insert at an existing level
                        // replaces its quantity instead of failing.
                        foreach (var e in orderBook.Inserted)
                        {
                            if (e.Side == Enums.FreedomSideAlgo.Sell)
                                dictionaryOrderBook.DictionaryAskGlass[e.Price] = e.Quantity;
                            else
                                dictionaryOrderBook.DictionaryBidGlass[e.Price] = e.Quantity;
                        }
                    }

                    if (orderBook.Deleted.Any())
                    {
                        // A delete matches on price only and removes that price from both sides,
                        // whatever side the entry names; a price not in the book is skipped.
                        foreach (var e in orderBook.Deleted)
                        {
                            if (dictionaryOrderBook.DictionaryAskGlass.ContainsKey(e.Price))
                                dictionaryOrderBook.DictionaryAskGlass.Remove(e.Price);

                            if (dictionaryOrderBook.DictionaryBidGlass.ContainsKey(e.Price))
                                dictionaryOrderBook.DictionaryBidGlass.Remove(e.Price);
                        }
                    }

                    if (orderBook.Updated.Any())
                    {
                        // An update changes only levels that already exist: with bids {100: 5}, an
                        // update at 100 with quantity 3 gives {100: 3}, while an update at 101 is
                        // ignored and creates no level.
                        foreach (var e in orderBook.Updated)
                        {
                            if (e.Side == Enums.FreedomSideAlgo.Sell)
                            {
                                if (dictionaryOrderBook.DictionaryAskGlass.ContainsKey(e.Price))
                                    dictionaryOrderBook.DictionaryAskGlass[e.Price] = e.Quantity;

                            }
                            else
                            {
                                if (dictionaryOrderBook.DictionaryBidGlass.ContainsKey(e.Price))
                                    dictionaryOrderBook.DictionaryBidGlass[e.Price] = e.Quantity;
                            }
                        }
                    }
                }

                // The merged book goes out best bid and best ask first.
                var book = _dictionaryOrderBookSymbols[orderBook.Symbol];
                // Every stored level is copied; bids are sorted highest price first, and asks
                // follow the ask dictionary's own order. The terminal is cast to FreedomConnector
                // to publish, so any other terminal type makes this callback throw.
                var glass = new BelbeNor.Table.Glass { ClassCode = _freedom, Symbol = orderBook.Symbol, Deep = 100 };
                glass.QuotationsBuy.AddRange(book.DictionaryBidGlass.OrderByDescending(x => x.Key).Select(x => new BelbeNor.Table.GlassQuotation { Qty = x.Value, Price = x.Key, IsBuy = true }));
                glass.QuotationsSell.AddRange(book.DictionaryAskGlass.Select(x => new BelbeNor.Table.GlassQuotation { Qty = x.Value, Price = x.Key }));
                ((FreedomConnector)_abstractTerminal).UpdateGlass(glass);
            }, (result) =>
            {
                // Results with an empty message are dropped; others are posted unchanged, without
                // the exchange prefix.
                if (!String.IsNullOrEmpty(result.Message))
                    _queueMessage.PostMessage(result.Message);
            }, token);
        }

        /// <summary>
        /// Each trade message yields an instrument row, plus a tick when its amount is not zero.
        /// Tick volume is amount times price, so 2 at 150.5 gives 301, and TradeNum is always -1.
        /// </summary>
        private async Task SubscribeToTradeAsync(IEnumerable<string> symbols, string sid, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToTradeAsync(symbols, sid, (trade) =>
            {
                // Only a message that carries a trade is a tick; a quote change only updates the instrument row.
                if (trade.Amount != 0)
                    _abstractTerminal.QueueTicks.Enqueue(new BelbeNor.Table.TableClass.Tick()
                    {
                        Volume = trade.Amount * trade.Price,
                        Qty = trade.Amount,
                        TradeDateTime = trade.TradeTime,
                        Price = trade.Price,
                        IsBuy = trade.Side == Enums.FreedomSideAlgo.Buy,
                        Symbol = trade.Symbol,
                        TradeNum = -1,
                        ClassCode = _freedom,
                    });
                // Enqueued for every message, including zero-amount ones; the message price fills
                // both the close and last price, and the best ask and best bid fill Offer and Bid.
                _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities()
                {
                    Symbol = trade.Symbol,
                    ClassCode = _freedom,
                    ClosePrice = trade.Price,
                    LastPrice = trade.Price,
                    Offer = trade.BestAsk,
                    Bid = trade.BestBid,
                    GoBuy = trade.WpBuy,
                    GoSell = trade.WpSell,
                    TimeLastChange = trade.TradeTime,
                });
            }, (result) =>
            {
                // Empty result messages are dropped here as well; any others are posted to the
                // message queue unchanged.
                if (!String.IsNullOrEmpty(result.Message))
                    _queueMessage.PostMessage(result.Message);
            }, token);
        }

        #endregion

        #region -- Security events --

        /// <summary>
        /// Closes the public sockets and detaches public events, then drops all book state, so
        /// after a resubscribe the first message for each symbol seeds a fresh book instead of
        /// being applied as a delta to old levels.
        /// </summary>
        private async Task CloseConnectionsAsync()
        {
            await _socketPublicService.CloseConnectionsAsync();
            _socketPublicService.UnSubscribeFromPublicEvents();
            _dictionaryOrderBookSymbols = new SortedDictionary<string, Models.FreedomOrderBookUpdate>();
        }

        /// <summary>
        /// Handles the closed trade connection event; a false argument is ignored. On true it
        /// closes everything and resubscribes the stored symbols, wrapping each in an instrument
        /// with the exchange class code so the filter in SubscribeToPublicAsync keeps them all.
        /// </summary>
        private async void CloseAndSubscribeToPublicConnection(bool obj)
        {
            if (!obj)
                return;

            // The resubscribe task in ContinueWith is awaited, and its failures are posted as a
            // message. It runs even if closing failed, and it resets the order book flag to false.
            try
            {
                await CloseConnectionsAsync().ContinueWith(async (t) =>
                {
                    await SubscribeToPublicAsync(_symbols.Select(x => new BelbeNor.AvalibleInstrumentsModel() { Symbol = x, ClassCode = _freedom }).ToList());

                }).Unwrap();
            }
            catch (Exception ex)
            {
                // Failures from closing or resubscribing end here as a message with the exchange
                // prefix, and nothing is rethrown.
                _queueMessage.PostMessage($"Freedom: {ex.Message}");
            }
        }

        /// <summary>
        /// The TimeSpan from the service is appended to the message as it is, and then
        /// ReconnectEndPublic is set.
        /// </summary>
        private void RestoredPublicConnection(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Freedom: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        /// <summary>
        /// LostConnectionPublic takes the event argument, but the terminal is marked disconnected
        /// whatever that value is.
        /// </summary>
        private void LostPublicConnection(bool obj)
        {
            _queueMessage.PostMessage($"Freedom: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
            LostConnectionPublic = obj;

            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        #endregion
    }
}
