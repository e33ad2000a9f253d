/*
 * Wraps an AlorSocketClient to open market-data and account streams, turning each library message
 * into the connector's own AlorAlgo models and handing it to a caller-supplied callback. Each
 * Subscribe method awaits the library call, then reports success or the library's error message
 * through handleResultSubscribe. Order book, trade, quote and instrument streams are tracked per
 * symbol in dictionaries of subscription ids, which the Unsubscribe methods use to close them;
 * account streams are not tracked that way. Connection notifications are forwarded only after
 * SubscribeToPublicEvents or SubscribeToPrivateEvents runs on existing subscriptions. Token
 * refreshes from JwtService are pushed into the streams.
 */
using Alor.Net;
using Alor.Net.Clients;
using Alor.Net.Objects;
using Connector.Alor.Enums;
using Connector.Alor.Interfaces;
using Connector.Alor.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using AlorExchange = Alor.Net.Enums.AlorExchange;
using AlorSide = Alor.Net.Enums.AlorSide;
using System.Collections.Concurrent;
using AlorOrderType = Alor.Net.Enums.AlorOrderType;

namespace Connector.Alor.Services;

public class SocketService : ISocketService
{
    /// <summary>
    /// One client shared by every stream this service opens; its UnsubscribeAsync is later called
    /// with the ids stored in the dictionaries below.
    /// </summary>
    private readonly AlorSocketClient _socketClient;
    /// <summary>
    /// Holds only the most recent order book result: each new symbol overwrites it, so
    /// SubscribeToPublicEvents hooks the connection events of whichever order book stream was
    /// opened last. It stays null until the first subscribe, which the null checks there account
    /// for.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToOrderBook = null!;
    /// <summary>
    /// As with the order book field, each of these keeps only the latest result for its stream type
    /// and stays null until that Subscribe method has run.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToTrade = null!;
    private CallResult<UpdateSubscription> _subscribedToInstrument = null!;
    private CallResult<UpdateSubscription> _subscribedToQuote = null!;
    private CallResult<UpdateSubscription> _subscribedToUserTrade = null!;
    private CallResult<UpdateSubscription> _subscribedToUserOrder = null!;
    private CallResult<UpdateSubscription> _subscribedToUserBalance = null!;
    private CallResult<UpdateSubscription> _subscribedToUserPosition = null!;
    private readonly JwtService _jwtService;
    /// <summary>
    /// Map each symbol to the library's subscription id. A key present here makes the order book,
    /// trade and quote subscribe methods return early, while instrument updates replace the id
    /// instead; the Unsubscribe methods need the id to close the stream.
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetOrderBookSocketId;
    private ConcurrentDictionary<string, int> _instrumnetTradeSocketId;
    private ConcurrentDictionary<string, int> _instrumnetInstrumentSocketId;
    private ConcurrentDictionary<string, int> _instrumnetQuoteSocketId;

    /// <summary>
    /// Registers for token updates, then seeds the client's credentials with the token and account
    /// JwtService holds at construction; AutoReconnect asks the library to reopen dropped sockets
    /// on its own.
    /// </summary>
    public SocketService(JwtService jwtService)
    {
        _jwtService = jwtService;
        _jwtService.HandleJwtToken += HandleJwtToken;

        _socketClient = new AlorSocketClient(new AlorSocketClientOptions()
        {
            ApiCredentials = new ApiCredentials(_jwtService.Token, _jwtService.Account),
            AutoReconnect = true,
        });

        _instrumnetOrderBookSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetQuoteSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetInstrumentSocketId = new ConcurrentDictionary<string, int>();
    }

    /// <summary>
    /// Called by JwtService whenever it publishes a new token, so open streams switch to it instead
    /// of keeping the credentials set at construction.
    /// </summary>
    private void HandleJwtToken(string jwtToken)
    {
        _socketClient.Streams.SetJwtToken(jwtToken);
    }

    #region Подписки

    /// <summary>
    /// Lost events always carry true; Restored events pass on the TimeSpan the library supplies.
    /// They are raised through ?.Invoke because an event with no subscribers is still null despite
    /// the default! initializer.
    /// </summary>
    public event Action<bool> LostTradeConnection = default!;
    public event Action<TimeSpan> RestoredTradeConnection = default!;
    public event Action<bool> LostOrderBookConnection = default!;
    public event Action<TimeSpan> RestoredOrderBookConnection = default!;
    public event Action<bool> LostUserAccountConnection = default!;
    public event Action<TimeSpan> RestoredUserAccountConnection = default!;
    public event Action<bool> ActivityPaused = default!;
    public event Action<bool> ActivityUnPaused = default!;
    public event Action<bool> LostInstrumentConnection = default!;
    public event Action<TimeSpan> RestoredInstrumentConnection = default!;

    /// <inheritdoc />
    public async Task SubscribeToOrderBookAsync(string symbol, string exchange, Action<AlorAlgoOrderBook> handleOrderBook, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        // A symbol that is already tracked returns here without calling handleResultSubscribe, so
        // a repeat call neither opens a second stream nor reports any result.
        if(_instrumnetOrderBookSocketId.ContainsKey(symbol))
            return;

        // Only the exact string "MOEX" selects MOEX; any other value, including "moex" or null,
        // maps to SPBX. The fixed 20 is passed to the library for every symbol.
        var subscribedToOrderBook = await _socketClient.Streams.SubscribeToOrderBookAsync(symbol, exchange == "MOEX" ? AlorExchange.MOEX : AlorExchange.SPBX, 20, _jwtService.GetJwtToken(),
            data =>
            {
                // Messages without a payload are dropped rather than passed to the callback.
                if (data.Data.Data == null) return;
                // Symbol comes from the message topic, not the payload, and each level's decimal
                // price and quantity are cast to double, so a level of 301.5 x 10 becomes Price
                // 301.5, Quantity 10.
                handleOrderBook?.Invoke(new AlorAlgoOrderBook
                {
                    Symbol = data.Topic ?? string.Empty,
                    Asks = data.Data.Data.Asks.Select(x => new AlorOrderBookEntry { Price = (double)x.Price, Quantity = (double)x.Quantity }).ToList(),
                    Bids = data.Data.Data.Bids.Select(x => new AlorOrderBookEntry { Price = (double)x.Price, Quantity = (double)x.Quantity }).ToList()
                });
            }, token);

        _subscribedToOrderBook = subscribedToOrderBook!;

        // The caller is told of success before the id is recorded. The ContainsKey branch covers a
        // symbol added by another call while this one awaited the library; the indexer then
        // overwrites that id with this one.
        if(_subscribedToOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new() { IsSuccess = true });
            if (!_instrumnetOrderBookSocketId.ContainsKey(symbol))
                _instrumnetOrderBookSocketId.TryAdd(symbol, _subscribedToOrderBook.Data.Id);
            else
                _instrumnetOrderBookSocketId[symbol] = _subscribedToOrderBook.Data.Id;
        }
        else
        {
            // On failure nothing is stored, so a later call for the same symbol tries again;
            // Message is empty when the library returned no error object.
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToOrderBook.Error != null ? _subscribedToOrderBook.Error.Message : string.Empty });
        }
    }

    /// <summary>
    /// This method can be called again for a symbol that is already tracked. The new subscription's
    /// id then replaces the stored one, and the earlier stream is closed.
    /// </summary>
    public async Task SubscribeToInstrumentsUpdatesAsync(string symbol, string exchange, string instrumentGroup, Action<AlorAlgoInstrument>? handleTrade, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        var subscribedToInstrument = await _socketClient.Streams.SubscribeToInstrumentsUpdatesAsync(symbol, exchange == "MOEX" ? AlorExchange.MOEX : AlorExchange.SPBX, instrumentGroup, _jwtService.GetJwtToken(),
           (data) =>
           {
               if (data.Data.Data == null) return;

               handleTrade?.Invoke(new AlorAlgoInstrument
               {
                   Symbol = data.Data.Data.Symbol,
                   MinPrice = Convert.ToDouble(data.Data.Data.PriceMin),
                   MaxPrice = Convert.ToDouble(data.Data.Data.PriceMax),
                   Board = data.Data.Data.Board,
                   TradingStatus = data.Data.Data.TradingStatus,
                   MarginBuy = Convert.ToDouble(data.Data.Data.MarginBuy),
                   MarginSell = Convert.ToDouble(data.Data.Data.MarginSell),
               });
           }, token);

        _subscribedToInstrument = subscribedToInstrument!;

        if (_subscribedToInstrument.Success)
        {
            handleResultSubscribe?.Invoke(new() { IsSuccess = true });
            // Worked case: "SBER" first subscribed with id 5 is simply added; a second call
            // returning id 9 makes the map hold 9 and then closes stream 5. If the second call
            // fails, the map still holds 5 and that stream stays open.
            if (!_instrumnetInstrumentSocketId.ContainsKey(symbol))
                _instrumnetInstrumentSocketId.TryAdd(symbol, _subscribedToInstrument.Data.Id);
            else
            {
                var previousId = _instrumnetInstrumentSocketId[symbol];
                _instrumnetInstrumentSocketId[symbol] = _subscribedToInstrument.Data.Id;
                await _socketClient.UnsubscribeAsync(previousId);
            }
        }
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToInstrument.Error != null ? _subscribedToInstrument.Error.Message : string.Empty });
    }

    /// <inheritdoc />
    public async Task SubscribeToTradeAsync(string symbol, string exchange, string instrumentGroup, Action<AlorAlgoTrade> handleTrade, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        // Same early return as the order book: a tracked symbol gets no new stream and no result
        // callback.
        if (_instrumnetTradeSocketId.ContainsKey(symbol))
            return;

        // The literal false is handed to the library unchanged, and the exchange follows the same
        // "MOEX"-or-SPBX rule.
        var subscribedToTrade = await _socketClient.Streams.SubscribeToTradeUpdatesAsync(symbol, exchange == "MOEX" ? AlorExchange.MOEX : AlorExchange.SPBX, instrumentGroup, false, _jwtService.GetJwtToken(),
           (data) =>
           {
               if (data.Data.Data == null) return;
               // Any side other than AlorSide.Buy, not only Sell, becomes AlorDirection.Sell.
               handleTrade?.Invoke(new AlorAlgoTrade
               {
                   Id = data.Data.Data.Id,
                   Symbol = data.Data.Data.Symbol,
                   Amount = (double)data.Data.Data.Quantity,
                   Price = (double)data.Data.Data.Price,
                   TradeTime = data.Data.Data.Timestamp,
                   Board = data.Data.Data.Board,
                   Side = data.Data.Data.Side == AlorSide.Buy ? AlorDirection.Buy : AlorDirection.Sell
               });

           }, token);

        _subscribedToTrade = subscribedToTrade!;

        // Same bookkeeping as the order book: report success first, then add or overwrite the
        // symbol's id.
        if (_subscribedToTrade.Success)
        {
             handleResultSubscribe?.Invoke(new() { IsSuccess = true });
            if (!_instrumnetTradeSocketId.ContainsKey(symbol))
                _instrumnetTradeSocketId.TryAdd(symbol, _subscribedToTrade.Data.Id);
            else
                _instrumnetTradeSocketId[symbol] = _subscribedToTrade.Data.Id;
        }
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToTrade.Error != null ? _subscribedToTrade.Error.Message : string.Empty });
    }

  
    public async Task SubscribeToQuoteAsync(string symbol, string exchange, Action<AlorAlgoQuote> handleQuote, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        // Tracked symbols return early here too, with no result callback.
        if (_instrumnetQuoteSocketId.ContainsKey(symbol))
            return;

        var subscribedToQuote = await _socketClient.Streams.SubscribeToQuotesUpdatesAsync(symbol, exchange == "MOEX" ? AlorExchange.MOEX : AlorExchange.SPBX, _jwtService.GetJwtToken(),
          (data) =>
          {
              if (data.Data.Data == null) return;

              handleQuote?.Invoke(new AlorAlgoQuote
              {
                  Symbol = data.Data.Data.Symbol,
                  BestAsk = Convert.ToDouble(data.Data.Data.BestAsk),
                  BestBid = Convert.ToDouble(data.Data.Data.BestBid),
                  Time = data.Data.Data.LastPriceTimestamp,
              });
          }, token);

        _subscribedToQuote = subscribedToQuote!;


        if (_subscribedToQuote.Success)
        {
             handleResultSubscribe?.Invoke(new() { IsSuccess = true });
            if (!_instrumnetQuoteSocketId.ContainsKey(symbol))
                _instrumnetQuoteSocketId.TryAdd(symbol, _subscribedToQuote.Data.Id);
            else
                _instrumnetQuoteSocketId[symbol] = _subscribedToQuote.Data.Id;
        }
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToQuote.Error != null ? _subscribedToQuote.Error.Message : string.Empty });
    }

    /// <summary>
    /// Call after the public subscriptions have completed: it attaches to whatever the trade, order
    /// book and instrument fields hold at that moment, skipping any that are null or have no Data.
    /// Each call adds handlers again, so calling it twice makes every forwarded event fire twice.
    /// Quote subscriptions are not hooked here.
    /// </summary>
    public void SubscribeToPublicEvents()
    {
        if (_subscribedToTrade != null && _subscribedToTrade.Data != null)
        {
            _subscribedToTrade.Data.ConnectionLost += SubscribedToTrade_ConnectionLost;
            _subscribedToTrade.Data.ConnectionRestored += SubscribedToTrade_ConnectionRestored;
            // Only the trade stream forwards ActivityPaused and ActivityUnpaused, and both
            // outgoing events carry a constant true.
            _subscribedToTrade.Data.ActivityPaused += SubscribeToTrade_ActivityPaused;
            _subscribedToTrade.Data.ActivityUnpaused += SubscribeToTrade_ActivityUnPaused;
        }
        if (_subscribedToOrderBook != null && _subscribedToOrderBook.Data != null)
        {
            _subscribedToOrderBook.Data.ConnectionLost += SubscribedToOrderBook_ConnectionLost;
            _subscribedToOrderBook.Data.ConnectionRestored += SubscribedToOrderBook_ConnectionRestored;
        }

        if (_subscribedToInstrument != null && _subscribedToInstrument.Data != null)
        {
            _subscribedToInstrument.Data.ConnectionLost += SubscribedToInstrument_ConnectionLost;
            _subscribedToInstrument.Data.ConnectionRestored += SubscribedToInstrument_ConnectionRestored;
        }
    }

    /// <summary>
    /// Only the user order stream is hooked, and its loss and restore surface as the user account
    /// events; the user trade, balance and position results get no handlers. Repeated calls add
    /// duplicate handlers, as with the public events.
    /// </summary>
    public void SubscribeToPrivateEvents()
    {
        if (_subscribedToUserOrder != null && _subscribedToUserOrder.Data != null)
        {
            _subscribedToUserOrder.Data.ConnectionLost += SubscribedToUserOrder_ConnectionLost;
            _subscribedToUserOrder.Data.ConnectionRestored += SubscribedToUserOrder_ConnectionRestored;
        }
    }

    /// <summary>
    /// These handlers only relay library notifications onto the public events declared above,
    /// adding nothing beyond the constant true for losses.
    /// </summary>
    private void SubscribedToUserOrder_ConnectionRestored(TimeSpan obj)
    {
        RestoredUserAccountConnection?.Invoke(obj);
    }

    private void SubscribedToUserOrder_ConnectionLost()
    {
        LostUserAccountConnection?.Invoke(true);
    }

    private void SubscribedToOrderBook_ConnectionRestored(TimeSpan span)
    {
        RestoredOrderBookConnection?.Invoke(span);
    }

    private void SubscribedToTrade_ConnectionRestored(TimeSpan span)
    {
        RestoredTradeConnection?.Invoke(span);
    }
    private void SubscribedToInstrument_ConnectionRestored(TimeSpan span)
    {
        RestoredInstrumentConnection?.Invoke(span);
    }

    private void SubscribedToInstrument_ConnectionLost()
    {
        LostInstrumentConnection?.Invoke(true);
    }

    private void SubscribedToOrderBook_ConnectionLost()
    {
        LostOrderBookConnection?.Invoke(true);
    }

    private void SubscribedToTrade_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }

    private void SubscribeToTrade_ActivityPaused()
    {
        ActivityPaused?.Invoke(true);
    }

    private void SubscribeToTrade_ActivityUnPaused()
    {
        ActivityUnPaused?.Invoke(true);
    }

    #endregion

    #region Отписка

    /// <summary>
    /// Closes the stream by its stored id, then forgets the symbol; an untracked symbol does
    /// nothing. The entry is removed only after UnsubscribeAsync returns, so if that call throws
    /// the symbol stays tracked and the next subscribe for it still returns early.
    /// </summary>
    public async Task UnsubscribeFromQuotesAsync(string symbol)
    {
        if (_instrumnetQuoteSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetQuoteSocketId[symbol]);
            _instrumnetQuoteSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Same close-then-remove order; once removed, a later SubscribeToInstrumentsUpdatesAsync adds
    /// the symbol fresh instead of replacing and closing an old id.
    /// </summary>
    public async Task UnsubscribeFromInstrumentAsync(string symbol)
    {
        if (_instrumnetInstrumentSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetInstrumentSocketId[symbol]);
            _instrumnetInstrumentSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Removing the entry is what lets SubscribeToTradeAsync open a new stream for this symbol
    /// again.
    /// </summary>
    public async Task UnsubscribeFromTradeAsync(string symbol)
    {
        if (_instrumnetTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetTradeSocketId[symbol]);
            _instrumnetTradeSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// The dictionary entry is removed, but the shared order book field is left as it was and may
    /// still hold the result for this closed stream.
    /// </summary>
    public async Task UnsubscribeFromOrderBookAsync(string symbol)
    {
        if (_instrumnetOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetOrderBookSocketId[symbol]);
            _instrumnetOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    #endregion

    #region Методы для торговли

    /// <summary>
    /// Account-wide stream for the exchange, not per symbol: nothing goes into a dictionary, so
    /// each call opens another stream, and this class offers no method to close it. The account
    /// comes from JwtService and skipHistory passes through.
    /// </summary>
    public async Task SubscribeToUserTradesAsync(AlorExchange exchange, bool skipHistory, Action<AlorAlgoUserTrade>? handleTrade, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        var subscribedToUserTrade = await _socketClient.Streams.SubscribeToUserTradesAsync(exchange, _jwtService.GetJwtToken(), _jwtService.Account, skipHistory, userTrades =>
        {
            if (userTrades.Data.Data == null) return;
            // Any side other than Buy maps to Sell, and Timestamp is taken from the payload's
            // Date.
            handleTrade?.Invoke(new  AlorAlgoUserTrade
            {
                Symbol = userTrades.Data.Data.Symbol,
                Price = (double)userTrades.Data.Data.Price,
                Quantity = (double)userTrades.Data.Data.Quantity,
                Side = userTrades.Data.Data.Side == AlorSide.Buy ? AlorDirection.Buy : AlorDirection.Sell,
                OrderId = userTrades.Data.Data.OrderId,
                TradeId = userTrades.Data.Data.Id,
                Timestamp = userTrades.Data.Data.Date,
                Board = userTrades.Data.Data.Board
            });
        });

        _subscribedToUserTrade = subscribedToUserTrade!;

        if (_subscribedToUserTrade.Success)
            handleResultSubscribe?.Invoke(new() { IsSuccess = true });
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToUserTrade.Error != null ? _subscribedToUserTrade.Error.Message : string.Empty });
    }
    /// <summary>
    /// Also account-wide and untracked; its stored result is the one SubscribeToPrivateEvents
    /// hooks, so this must run first for user account connection events to be forwarded.
    /// </summary>
    public async Task SubscribeToUserOrdersAsync(AlorExchange exchange, bool skipHistory, Action<AlorAlgoOrder>? handleOrder, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        var subscribedToUserOrder = await _socketClient.Streams.SubscribeToUserOrdersAsync(exchange, _jwtService.GetJwtToken(), _jwtService.Account, skipHistory, userOrder =>
        {
            if (userOrder.Data.Data == null) return;

            // Market orders keep the reported Price; otherwise Price is divided by QuantityUnits /
            // Quantity, so Price 2500 with QuantityUnits 100 and Quantity 10 gives 2500 / 10 =
            // 250. QuantityRemaining is Quantity minus Filled, so 10 ordered with 4 filled gives
            // 6. ClientOrderId comes from Comment, and Side and Status keep the library's own
            // types.
            handleOrder?.Invoke(new AlorAlgoOrder
            {
                Symbol = userOrder.Data.Data.Symbol,
                ClientOrderId = userOrder.Data.Data.Comment,
                Price = userOrder.Data.Data.OrderType == AlorOrderType.Market ? (double)userOrder.Data.Data.Price : Convert.ToDouble(userOrder.Data.Data.Price / (userOrder.Data.Data.QuantityUnits / userOrder.Data.Data.Quantity)),
                Quantity = (double)userOrder.Data.Data.Quantity,
                QuantityRemaining = Convert.ToDouble(userOrder.Data.Data.Quantity - userOrder.Data.Data.Filled),
                Side = userOrder.Data.Data.Side,
                Status = userOrder.Data.Data.OrderStatus,
                OrderId = userOrder.Data.Data.Id,
                Board = userOrder.Data.Data.Board,
                Portfolio = userOrder.Data.Data.Portfolio,
                CreatedTime = userOrder.Data.Data.TransactionTime
            });
        });

        // Stored for SubscribeToPrivateEvents; a later call replaces it.
        _subscribedToUserOrder = subscribedToUserOrder!;

        if (_subscribedToUserOrder.Success)
            handleResultSubscribe?.Invoke(new() { IsSuccess = true });
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToUserOrder.Error != null ? _subscribedToUserOrder.Error.Message : string.Empty });
    }

    /// <summary>
    /// The library receives false for its history flag whatever skipHistory holds, unlike the user
    /// trade, order and position streams.
    /// </summary>
    public async Task SubscribeToBalanceAsync(AlorExchange exchange, bool skipHistory, Action<AlorAlgoBalance>? handleBalance, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        _subscribedToUserBalance = await _socketClient.Streams.SubscribeToUserBalanceAsync(exchange, _jwtService.GetJwtToken(), _jwtService.Account, false, balance =>
        {
            if (balance.Data.Data == null) return;
            // All is the portfolio evaluation, Available the buying power and Frozen the initial
            // margin. Each currency's Available and Total are both taken from the same Quantity,
            // so they are always equal.
            handleBalance?.Invoke(new AlorAlgoBalance
            {
                All = (double)balance.Data.Data.PortfolioEvaluation,
                Available = (double)balance.Data.Data.BuyingPower,
                Frozen = (double)balance.Data.Data.InitialMargin,
                Currencies = balance.Data.Data.Currencies.Select(x => new AlorAlgoBalanceCurrency
                {
                    Asset = x.Currency,
                    Available = (double)x.Quantity,
                    Total = (double)x.Quantity
                }).ToList()
            });
            
        }, token);
        if (_subscribedToUserBalance.Success)
            handleResultSubscribe?.Invoke(new() { IsSuccess = true });
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToUserBalance.Error != null ? _subscribedToUserBalance.Error.Message : string.Empty });
    }
    public async Task SubscribeToPositionsAsync(AlorExchange exchange, bool skipHistory, Action<AlorAlgoPosition>? handlePosition, Action<AlorAlgoResultInfo>? handleResultSubscribe, CancellationToken token = default)
    {
        // Like user trades and orders, this stream passes skipHistory through to the library.
        _subscribedToUserPosition = await _socketClient.Streams.SubscribeToUserPositionAsync(exchange, _jwtService.GetJwtToken(), _jwtService.Account, skipHistory, position =>
        {
            if (position.Data.Data == null) return;
            // Positions whose Symbol is exactly "RUB" are dropped, so handlePosition only receives
            // other holdings; the comparison is case-sensitive.
            if (position.Data.Data.Symbol == "RUB") return;

            handlePosition?.Invoke(new AlorAlgoPosition()
            {
                Quantity = Convert.ToDouble(position.Data.Data.Quantity),
                Symbol = position.Data.Data.Symbol,
                Portfolio = position.Data.Data.Portfolio
            });
        }, token);

        if (_subscribedToUserPosition.Success)
            handleResultSubscribe?.Invoke(new() { IsSuccess = true });
        else
            handleResultSubscribe?.Invoke(new() { IsSuccess = false, Message = _subscribedToUserPosition.Error != null ? _subscribedToUserPosition.Error.Message : string.Empty });
    }
    #endregion

    #region Методы получения данных

    /// <summary>
    /// Both getters read JwtService on every call, so they return what it holds now rather than the
    /// values the client was built with.
    /// </summary>
    public string GetToken()
    {
        return _jwtService.Token;
    }

    public string GetAccount()
    {
        return _jwtService.Account;
    }

    #endregion
}
