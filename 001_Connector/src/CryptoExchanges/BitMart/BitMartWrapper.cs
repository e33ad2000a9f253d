/*
 * Connects the terminal to the BitMart spot market through a REST client and a socket client. It
 * loads tickers, removes delisted symbols from the caller's instrument list, and downloads kline
 * history in time windows. It also loads balances, orders and trades. Subscriptions ask the socket
 * for trades, order books, balances or user orders, then link a Dataflow ActionBlock to the
 * matching socket buffer. That block converts each message into terminal objects and puts them in
 * the terminal's queues. Each subscribe step finishes before its event hookup (SubscribeToEvents
 * or SubscribeToPublicEvents) runs, and only spot instruments whose ClassCode is "BitMart (Spot)"
 * are handled.
 */
using Adapter;
using BitMart.BitMart.Net.Enums;
using BitMart.BitMart.Net.Objects.Models.Spot.RestApi;
using Connector.CryptoExchanges.BitMart.Enums;
using Connector.CryptoExchanges.BitMart.Models;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Tinkoff.InvestApi;
using Tinkoff.InvestApi.V1;
using OrderType = BitMart.BitMart.Net.Enums.BitMartTypeOrder;
using OrderState = BitMart.BitMart.Net.Enums.BitMartStatusOrder;
using CandleInterval = BitMart.BitMart.Net.Enums.BitMartKlineInterval;
using OrderDirection = BitMart.BitMart.Net.Enums.BitMartSide;
using BitMart.BitMart.Net.Objects.Models.Spot.SocketModels;
using BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models;
using System.Threading.Tasks.Dataflow;
using System.Collections.Concurrent;
using BitMart.BitMart.Net.Interfaces.Clients.SpotApi;
using CryptoCon.BitMart;
using CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.RestApi;
using CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models;

namespace Connector.CryptoExchanges.BitMart
{
  /// <summary>
  /// Shares the same QueueMessage and AbstractTerminal with its REST and socket clients, so status
  /// text and market data from all three reach one terminal.
  /// </summary>
  public class BitMartWrapper
  {
    private QueueMessage _queueMessage;

    private BitMartRestApi _bitMartRestApi { get; set; }
    /// <summary>
    /// The socket exposes BufferTrades, BufferOrderBook, BufferBalance and BufferUserOrder, and the
    /// subscribe methods below link their blocks to these buffers.
    /// </summary>
    public BitMartSocket _bitMartSocket { get; set; }

    /// <summary>
    /// Key and SecretKey are copied into the Account and ClientCode of every order, deal and money
    /// limit this class builds.
    /// </summary>
    public string Key { get; set; }
    public string SecretKey { get; set; }

    public string Memo { get; set; }

    public bool IsLogin { get; set; }

    public AbstractTerminal _abstractTerminal { get; set; }

    /// <summary>
    /// Reconnect
    /// </summary>
    /// <param name="key"></param>
    /// <param name="secretKey"></param>
    /// <param name="memo"></param>
    /// <param name="queueMessage"></param>
    /// <param name="abstractTerminal"></param>
    public BitMartWrapper(string key, string secretKey, string memo, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
      // This constructor gives credentials to both clients, so the private methods (balances,
      // orders, trades, placing and cancelling) can work through it.
      Key = key;
      SecretKey = secretKey;
      Memo = memo;
      _queueMessage = queueMessage;
      _bitMartRestApi = new BitMartRestApi(key, secretKey, memo, queueMessage);
      _bitMartSocket = new BitMartSocket(key, secretKey, memo, queueMessage, abstractTerminal);
      _abstractTerminal = abstractTerminal;
    }

    /// <summary>
    /// Market data
    /// </summary>
    /// <param name="queueMessage"></param>
    public BitMartWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
      // The market-data constructor leaves Key, SecretKey and Memo null, so any object built here
      // gets a null Account and ClientCode.
      _abstractTerminal = abstractTerminal;
      _queueMessage = queueMessage;
      _bitMartSocket = new BitMartSocket(queueMessage, abstractTerminal);
      _bitMartRestApi = new BitMartRestApi(queueMessage);
    }

    /// <summary>
    /// Remove symbol
    /// </summary>
    /// <param name="avalibleInstrumentsModels"></param>
    /// <param name="exceptedSymbols"></param>
    /// <param name="classCode"></param>
    private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols, string classCode)
    {
      // Deletes from the caller's list each given symbol in the given class code, then posts a
      // localized message and writes a log entry for it.
      foreach (var item in exceptedSymbols)
      {
        // FindIndex matches on ShortName and ClassCode together. Only the first matching entry is
        // removed for each symbol.
        var indexStock = avalibleInstrumentsModels.FindIndex(x => x.ShortName == item && x.ClassCode == classCode);

        if (indexStock != -1)
        {
          avalibleInstrumentsModels.RemoveAt(indexStock);

          _queueMessage.PostMessage($"{classCode}: {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{item}]");

          ConnectorLogger.WriteLog(new MessageModel()
          {
            ActionName = "Delete symbol",
            ActionTime = DateTime.UtcNow,
            ExchangeName = classCode,
            Message = $"Symbol: {item}"
          });
        }
      }
    }

    /// <summary>
    /// Check spot delisting symbols
    /// </summary>
    /// <param name="avalibleInstrumentsModels"></param>
    /// <param name="symbols"></param>
    private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
      // The literal "BitMart (Spot)" is the same string the other methods build as $"BitMart
      // ({BitMartTypeMarket.Spot})", because an enum member formats as its name.
      var listSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == "BitMart (Spot)").Select(x => x.ShortName).ToList();

      // With no spot instruments there is nothing to compare, so neither the log entry nor the
      // removal happens.
      if (!listSymbols.Any())
      {
        return;
      }

      ConnectorLogger.WriteLog(new MessageModel()
      {
        ActionName = "Added symbols",
        ActionTime = DateTime.UtcNow,
        ExchangeName = "BitMart (Spot)",
        Message = $"Symbols ({listSymbols.Count}): {string.Join(',', listSymbols)}"
      });

      // Except gives the distinct local symbols the exchange no longer lists. For example, local
      // {A, B, C} against exchange {A, C, D} removes only B; D is not added here.
      var exceptedSymbols = listSymbols.Except(symbols).ToList();
      if (exceptedSymbols.Any())
      {
        RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, "BitMart (Spot)");
      }
    }

    /// <summary>
    /// Get securities
    /// </summary>
    /// <param name="avalibleInstrumentsModels"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      var securities = new List<Securities>();

      // Only spot exchange info is requested, so the returned securities are spot instruments
      // only.
      var spots = await _bitMartRestApi.GetExchangeInfoAsync();

      // The delisting check runs before mapping and changes the caller's list in place, so the
      // caller sees the removals when this returns.
      CheckSpotDelistingSymbols(avalibleInstrumentsModels, spots.Select(x => x.Symbol));

      // Symbol drops "_" and "$" from the exchange symbol, so "BTC_USDT" becomes "BTCUSDT".
      // ShortName keeps the raw form, which the REST and socket calls take. Every entry gets the
      // localized trading and open status texts.
      securities.AddRange(spots.Select(x => new Securities()
      {
        Symbol = x.Symbol.Replace("_", string.Empty).Replace("$", string.Empty),
        BaseActive = x.BaseActive,
        ShortName = x.Symbol,
        QuotesBasis = x.ShortName,
        ClassCode = x.ClassCode,
        Accuracy = x.Accuracy,
        LotSizeAccuracy = x.LotSizeAccuracy,
        MinStep = x.MinStep,
        PointCost = x.PointCost,
        LotSize = x.LotSize,
        TimeLastChange = x.TimeLastChange,
        IsCrypto = x.IsCrypto,
        IsTrade = x.IsTrade,
        TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
        Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
      }));

      return securities;
    }

    /// <summary>
    /// Get history
    /// </summary>
    /// <param name="avalibleInstruments"></param>
    /// <param name="timeFrame"></param>
    /// <param name="dateStart"></param>
    /// <param name="dateEnd"></param>
    /// <returns></returns>
    public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
    {
      // 200 is both the per-request candle limit and the count that BitMartHelper.AddTimeToEndTime
      // uses to size each request window.
      var limit = 200;
      var klines = new List<BitMartKline>();
      // The download time frame is converted to a BitMart kline interval once. It is reused for
      // every window request.
      var interval = BitMartHelper.GetTimeFrame(timeFrame);

      var stTime = dateStart;
      var edTime = stTime;
      var realStartTime = dateStart;
      var realEndTime = dateEnd;

      // The first window runs from dateStart to the end that AddTimeToEndTime returns for 200
      // candles of this time frame.
      edTime = BitMartHelper.AddTimeToEndTime(timeFrame, edTime, limit);

      // The loop has no fixed count. It stops on cancellation, when a window collapses to a single
      // point, when a request fails, or when the window start reaches dateEnd.
      for (var i = 0; i < int.MaxValue; i++)
      {
        if (avalibleInstruments.IsCancelLoad)
        {
          break;
        }

        // Clamping the window end to dateEnd is what lets the check at the bottom of the loop see
        // dateEnd == stTime and leave the loop.
        if (edTime > dateEnd)
        {
          edTime = dateEnd;
        }

        // Each request covers [stTime, edTime]. The next window starts at the previous window's
        // end, so the windows follow one after another up to dateEnd.
        var result = await _bitMartRestApi.GetSpotKlinesAsync(avalibleInstruments.ShortName, interval, stTime, edTime, limit);

        // Both success branches move the window forward. This one also keeps the returned candles,
        // while the null-data branch below only advances.
        if (result.Success && result.Data.Data != null)
        {
          // A zero-length window means the previous window already ended at this point, so the
          // loop stops instead of requesting the same instant again.
          if (stTime == edTime)
          {
            break;
          }

          // Trace: dateStart 10:00, dateEnd 11:00. If AddTimeToEndTime gives 13:20, the window is
          // clamped to 10:00–11:00. After the request, stTime becomes 11:00 and the bottom check
          // ends the loop.
          stTime = edTime;
          edTime = BitMartHelper.AddTimeToEndTime(timeFrame, edTime, limit);

          if (result.Data != null)
          {
            klines.AddRange(result.Data.Data);
          }

          // Progress is reported against the full requested range, from where the next window will
          // start.
          avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
        }
        else if (result.Success && result.Data.Data == null)
        {
          // An empty but successful window still moves forward, so gaps with no candles do not
          // stop the download.
          if (stTime == edTime)
          {
            break;
          }

          stTime = edTime;
          edTime = BitMartHelper.AddTimeToEndTime(timeFrame, edTime, limit);
          avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
        }
        else if (!result.Success)
        {
          // A failed request ends the download; the candles received so far are kept.
          break;
        }

        if (dateEnd == stTime)
        {
          break;
        }
      }

      // Candles with zero volume are dropped before conversion, so intervals with no trades do not
      // produce candles.
      klines = klines.Where(x => x.Volume > 0).ToList();

      var candles = new Candles();

      foreach (var item in klines)
      {
        // Prices and volume are converted from decimal to double for the terminal's CandleModel.
        // TradeDateTime keeps the kline time unchanged.
        candles.Candle.Add(new CandleModel()
        {
          Close = Convert.ToDouble(item.Close),
          High = Convert.ToDouble(item.High),
          Open = Convert.ToDouble(item.Open),
          Low = Convert.ToDouble(item.Low),
          Volume = Convert.ToDouble(item.Volume),
          TradeDateTime = item.Time
        });
      }

      // Progress is set to 100 however the loop ended, including on cancellation or a failed
      // request.
      avalibleInstruments.ProgressUpdate = 100;

      return candles;
    }

    /// <summary>
    /// Unsubscribe
    /// </summary>
    /// <returns></returns>
    public async Task UnsubscribeAll()
    {
      await _bitMartSocket.UnsubscribeAllAsync();
    }

    public void SubscribeToEvents()
    {
      _bitMartSocket.SubscribeToEvents();
    }

    public void SubscribeToPublicEvents()
    {
      _bitMartSocket.SubscribeToPublicEvents();
    }

    public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      // Only the spot unsubscribe task is in the list. Task.WaitAll blocks the caller until it
      // finishes, and rethrows its failure as an AggregateException.
      var task = new List<Task>
      {
        UnSubscribeSpot(avalibleInstrumentsModels)
      };

      Task.WaitAll(task.ToArray());
    }

    private async Task UnSubscribeSpot(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      // Trades are unsubscribed first, then the order book, for the same set of spot symbols.
      var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode
        .Equals($"BitMart ({BitMartTypeMarket.Spot})"))
        .Select(x => x.ShortName).ToList();

      await _bitMartSocket.UnSubscribeToSpotTradeAsync(symbols);
      await _bitMartSocket.UnSubscribeToSpotOrderBookAsync(symbols);
    }

    public void UnSubscribeToUserOrderAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode
        .Equals($"BitMart ({BitMartTypeMarket.Spot})"))
        .Select(x => x.ShortName).ToList();

      // The call blocks on the socket task with Wait, so the caller returns only after the
      // user-order unsubscribe finishes.
      _bitMartSocket.UnSubscribeToUserOrderAsync(symbols).Wait();
    }

    public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
    {
      var tasks = new List<Task>
      {
        SubscribeToSpotTradesAsync(avalibleInstrumentsModels),
      };

      // The order book is subscribed only when the flag is true. A null or false flag subscribes
      // to trades only.
      if (isOrderBookConnect.HasValue && isOrderBookConnect.Value)
      {
        var task = SubscribeToSpotOrderBookAsync(avalibleInstrumentsModels);
        tasks.Add(task);
      }

      // SubscribeToPublicEvents runs only after all subscription tasks finish. If any task fails,
      // WaitAll throws and the events are not subscribed.
      Task.WaitAll(tasks.ToArray());

      SubscribeToPublicEvents();
    }

    public async Task SubscribeToPrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      // Both tasks start before either is awaited, so the balance and order subscriptions run at
      // the same time.
      var balanceUpdates = SubscribeToBalanceUpdateAsync();
      var orderUpdates = SubscribeToOrderUpdateAsync(avalibleInstrumentsModels);

      await Task.WhenAll(balanceUpdates, orderUpdates);
      
      // SubscribeToEvents runs only after both subscriptions and their buffer links succeed. A
      // failure in either one is thrown from WhenAll before it runs.
      SubscribeToEvents();
    }

    /// <summary>
    /// Subscribe to trade spot
    /// </summary>
    /// <param name="avalibleInstrumentsModel"></param>
    private async Task SubscribeToSpotTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
      // update symbols for updates
      await _bitMartSocket.SubscribeSpotToTradeUpdatesAsync(avalibleInstrumentsModel
        .Where(x => x.ClassCode.Equals($"BitMart ({BitMartTypeMarket.Spot})")).Select(x => x.ShortName));

      // Each trade message becomes a Tick and a partial Securities update in which ClosePrice and
      // LastPrice are both the trade price.
      var formTradeToTerminalBlock = new ActionBlock<BitMartTradeAlgo>(x =>
      {
        _abstractTerminal.QueueTicks.Enqueue(new Tick
        {
          Volume = x.Volume,
          Qty = x.Qty,
          TradeDateTime = x.TradeTime,
          Price = x.Price,
          IsBuy = x.IsBuy,
          Symbol = x.Symbol,
          TradeNum = x.TradeNum,
          ClassCode = x.ClassCode,
        });

        _abstractTerminal.QueueSecurities.Enqueue(new Securities
        {
          ClosePrice = x.Price,
          LastPrice = x.Price,
          TimeLastChange = x.TradeTime,
          Symbol = x.Symbol,
          ClassCode = x.ClassCode,
        });
      });

      // Linking happens after the socket subscription is awaited. Trades posted to BufferTrades
      // before the link are not sent to this block.
      _bitMartSocket.BufferTrades.LinkTo(formTradeToTerminalBlock);
    }
    
    /// <summary>
    /// Subscribe market depths
    /// </summary>
    /// <param name="avalibleInstrumentsModels"></param>
    /// <returns></returns>
    private async Task SubscribeToSpotOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      // update symbols for updates
      await _bitMartSocket.SubscribeSpotToOrderBookUpdatesAsync(avalibleInstrumentsModels
        .Where(x => x.ClassCode.Equals($"BitMart ({BitMartTypeMarket.Spot})")).Select(x => x.ShortName));

      // Each order book snapshot is turned into a Glass and a Securities update. The update is
      // queued before UpdateGlass is called.
      var formOrderBookToTerminalBlock = new ActionBlock<BitMartOrderBookAlgo>(x =>
      {
        var glass = new Glass
        {
          ClassCode = x.ClassCode,
          Symbol = x.Symbol,
        };

        var asks = new List<GlassQuotation>();
        var bids = new List<GlassQuotation>();

        foreach (var item in x.Asks)
        {
          // Ask levels take their quantity from SellQuantity. Bid levels below take BuyQuantity
          // and are flagged IsBuy, which is how the Glass tells the sides apart.
          asks.Add(new GlassQuotation
          {
            Price = Convert.ToDouble(item.Price),
            Qty = Convert.ToDouble(item.SellQuantity),
          });
        }

        foreach (var item in x.Bids)
        {
          bids.Add(new GlassQuotation
          {
            Price = Convert.ToDouble(item.Price),
            Qty = Convert.ToDouble(item.BuyQuantity),
            IsBuy = true,
          });
        }

        // Bid and Offer come from the first level on each side and are 0 when that side is empty.
        // The cast to BitMartConnector throws InvalidCastException for any other terminal type.
        glass.QuotationsBuy.AddRange(bids);
        glass.QuotationsSell.AddRange(asks);
        // update bid/ offer
        _abstractTerminal.QueueSecurities.Enqueue(new Securities()
        {
          ClassCode = x.ClassCode,
          Symbol = x.Symbol,
          Bid = x.Bids.FirstOrDefault() == null ? 0 : x.Bids.First().Price,
          Offer = x.Asks.FirstOrDefault() == null ? 0 : x.Asks.First().Price,
        });
        ((BitMartConnector)_abstractTerminal).UpdateGlass(glass);
      });

      _bitMartSocket.BufferOrderBook.LinkTo(formOrderBookToTerminalBlock);
    }

    /// <summary>
    /// Subscribe balance updates
    /// </summary>
    private async Task SubscribeToBalanceUpdateAsync()
    {
      await _bitMartSocket.SubscribeSpotToBalanceUpdatesAsync();

      // For each balance entry, Balance is AvailableVolume plus FrozenVolume and FreeMoney is
      // AvailableVolume. For example, 7 available and 3 frozen give Balance 10 and FreeMoney 7.
      var balantionToTerminalBlock = new ActionBlock<IEnumerable<BitMartBalanceDetail>>(x =>
      {
        foreach (var item in x)
        {
          _abstractTerminal.AddMoneyLimit(new MoneyLimit()
          {
            ClientCode = SecretKey,
            Account = Key,
            Currency = item.ChangeBalanceCurrency,
            Balance = Convert.ToDouble(item.AvailableVolume + item.FrozenVolume),
            FreeMoney = Convert.ToDouble(item.AvailableVolume),
            Exchange = $"BitMart ({BitMartTypeMarket.Spot})"
          });
        }
      });

      // Balance messages arrive as batches, so one buffer item can add several money limits.
      _bitMartSocket.BufferBalance.LinkTo(balantionToTerminalBlock);
    }

    /// <summary>
    /// Subscribe order updates
    /// </summary>
    public async Task SubscribeToOrderUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
      // This method is public and can be called on its own, unlike the other subscribe helpers,
      // which run only through SubscribeToPublicChannels or SubscribeToPrivate.
      await _bitMartSocket.SubscribeSpotToUserOrderUpdatesAsync(avalibleInstrumentsModels
        .Where(x => x.ClassCode.Equals($"BitMart ({BitMartTypeMarket.Spot})")).Select(x => x.ShortName));

      var ordersToTerminalBlock = new ActionBlock<BitMartOrder>(x =>
      {
        // Messages without a symbol are dropped before the status is checked, because
        // BitMartHelper.ToFormSymbol and the terminal need a symbol.
        if (string.IsNullOrEmpty(x.Symbol))
        {
          return;
        }

        // Only New, Canceled, Failed, PartiallyFilled and Filled are handled. Any other status is
        // ignored.
        if (x.Status == OrderState.New)
        {
          _abstractTerminal.QueueOrders.Enqueue(new Orders
          {
            Status = EnumOrderStatus.Pending,
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            Account = Key,
            ClientCode = SecretKey,
            UserId = x.ClientOrderId ?? string.Empty,
            OrderId = x.OrderId.ToString(),
            QuantityRemaining = Convert.ToDouble(x.Size),
            Time = x.Time,
            Price = Convert.ToDouble(x.Price),
            Quantity = Convert.ToDouble(x.Size),
            Operation = x.Side.Equals(OrderDirection.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
          });
        }
        else if (x.Status == OrderState.Canceled || x.Status == OrderState.Failed)
        {
          // Canceled and Failed both map to Cancel. The unfilled part is Size minus FilledSize, so
          // size 10 with 4 filled leaves 6.
          _abstractTerminal.QueueOrders.Enqueue(new Orders
          {
            Status = EnumOrderStatus.Cancel,
            Account = Key,
            ClientCode = SecretKey,
            UserId = x.ClientOrderId ?? string.Empty,
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            OrderId = x.OrderId.ToString(),
            QuantityRemaining = Convert.ToDouble(x.Size - x.FilledSize),
            CancelOrderTime = x.Time,
            Price = Convert.ToDouble(x.Price),
            Quantity = Convert.ToDouble(x.Size),
            Operation = x.Side.Equals(OrderDirection.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
          });
        }
        else if (x.Status == OrderState.PartiallyFilled
        || x.Status == OrderState.Filled)
        {
          // A fill produces a Deal for the last fill only. For example, LastFillCount 0.5 at
          // LastFillPrice 20000 gives Volume 10000. IsMaker is true only for the Maker execution
          // type.
          _abstractTerminal.QueueDeals.Enqueue(new Deal()
          {
            Account = Key,
            ClientCode = SecretKey,
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            Operation = x.Side.Equals(OrderDirection.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
            Price = Convert.ToDouble(x.LastFillPrice),
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            OrderId = x.OrderId.ToString(),
            TradeId = x.TradeId.ToString(),
            DateTrade = x.Time,
            Quantity = Convert.ToDouble(x.LastFillCount),
            Volume = Convert.ToDouble(x.LastFillCount * x.LastFillPrice),
            IsMaker = x.ExecutionType == BitMartExecutionType.Maker,
          });

          // The order update that goes with the fill uses the last fill price as Price. Its status
          // is Performed only when the order is Filled, and Pending while it is partially filled.
          var order = new Orders()
          {
            Account = Key,
            ClientCode = SecretKey,
            UserId = x.ClientOrderId ?? string.Empty,
            Price = Convert.ToDouble(x.LastFillPrice),
            QuantityRemaining = Convert.ToDouble(x.Size - x.FilledSize),
            Quantity = Convert.ToDouble(x.Size),
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            Time = x.Time,
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            OrderId = x.OrderId.ToString(),
            Operation = x.Side.Equals(OrderDirection.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
            Status = x.Status == OrderState.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending,
          };

          _abstractTerminal.QueueOrders.Enqueue(order);
        }
      });

      // As with the other subscriptions, order messages reach the terminal only after this link is
      // made.
      _bitMartSocket.BufferUserOrder.LinkTo(ordersToTerminalBlock);
    }

    /// <summary>
    /// Get spot account information, orders and trades
    /// </summary>
    /// <param name="avalibleInstrumentsModels"></param>
    /// <param name="isGetDealOrder"></param>
    /// <returns></returns>
    public async Task GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
    {
      // Only spot instruments are queried. With none, the method returns before even the balance
      // is loaded.
      var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode
        .Equals($"BitMart ({BitMartTypeMarket.Spot})")).Select(x => x.ShortName).ToList();

      if (!symbols.Any())
      {
        return;
      }

      // The balance is always requested. History orders, trades and open orders are added only
      // when isGetDealOrder is true.
      var tasks = new List<Task>
      {
        GetBalanceAsync()
      };

      if (isGetDealOrder)
      {
        tasks.AddRange(new List<Task>
          {
            GetHistoryOrdersAsync(symbols),
            GetUserTradesAsync(symbols),
            GetOpenOrdersAsync(symbols),
          });
      }

      // The selected tasks run at the same time, and within each task the symbols are queried one
      // after another.
      await Task.WhenAll(tasks.ToArray());
    }

    /// <summary>
    /// Get history order spot
    /// </summary>
    /// <param name="symbols"></param>
    private async Task GetHistoryOrdersAsync(IEnumerable<string> symbols)
    {
      if (!symbols.Any())
      {
        return;
      }

      foreach (var item in symbols)
      {
        var historyOrders = await _bitMartRestApi.GetSpotHistoryOrdersAsync(item);

        if (historyOrders.Any())
        {
          // Filled maps to Performed, and Canceled or PartiallyCanceled map to Cancel; anything
          // else is Pending. The remaining quantity is 0 for Filled, otherwise the absolute value
          // of Size minus FilledSize, so 5 and 2 give 3.
          var orders = historyOrders.Select(x => new Orders()
          {
            Status = x.Status == CryptoCon.BitMart.BitMart.Net.Enums.BitMartStatusOpenOrder.Filled
            ? EnumOrderStatus.Performed
            : (x.Status == CryptoCon.BitMart.BitMart.Net.Enums.BitMartStatusOpenOrder.Canceled || x.Status == CryptoCon.BitMart.BitMart.Net.Enums.BitMartStatusOpenOrder.PartiallyCanceled)
            ? EnumOrderStatus.Cancel
            : EnumOrderStatus.Pending,
            Account = Key,
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            ClientCode = SecretKey,
            QuantityRemaining = x.Status.Equals(CryptoCon.BitMart.BitMart.Net.Enums.BitMartStatusOpenOrder.Filled) ? 0 : Convert.ToDouble(Math.Abs(x.Size - x.FilledSize)),
            Quantity = Convert.ToDouble(x.Size),
            Price = Convert.ToDouble(x.Price),
            Time = x.CreateTime,
            Accepttime = x.CreateTime,
            OrderId = x.OrderId.ToString(),
            UserId = x.ClientOrderId ?? string.Empty,
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            Operation = x.Side == global::BitMart.BitMart.Net.Enums.BitMartSide.Buy
              ? EnumOperation.Buy
              : EnumOperation.Sell,
          }).ToList();

          orders.ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
        }
      }
    }

    /// <summary>
    /// Spot only
    /// </summary>
    /// <param name="symbols"></param>
    private async Task GetUserTradesAsync(IEnumerable<string> symbols)
    {
      if (!symbols.Any())
      {
        return;
      }

      foreach (var item in symbols)
      {
        var trades = await _bitMartRestApi.GetUserSpotTradesAsync(item);

        if (trades.Any())
        {
          // Each trade becomes a Deal whose Volume is Size times Price. IsMaker is true only when
          // the exchange string is exactly "maker".
          var deals = trades.Select(x => new Deal()
          {
            Account = Key,
            ClientCode = SecretKey,
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            Operation = x.Side == global::BitMart.BitMart.Net.Enums.BitMartSide.Buy
                ? EnumOperation.Buy
                : EnumOperation.Sell,
            Price = Convert.ToDouble(x.Price),
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            OrderId = x.OrderId.ToString(),
            TradeId = x.TradeId.ToString(),
            DateTrade = x.UpdateTime,
            Quantity = Convert.ToDouble(x.Size),
            Volume = Convert.ToDouble(x.Size * x.Price),
            IsMaker = x.IsMaker == "maker",
          }).ToList();

          deals.ForEach(x => _abstractTerminal.QueueDeals.Enqueue(x));
        }
      }
    }

    /// <summary>
    /// Get open orders by all avalible symbols
    /// </summary>
    /// <param name="symbols"></param>
    /// <returns></returns>
    private async Task GetOpenOrdersAsync(IEnumerable<string> symbols)
    {
      if (!symbols.Any())
      {
        return;
      }

      foreach (var item in symbols)
      {
        var openOrders = await _bitMartRestApi.GetOpenSpotOrdersAsync(item);

        if (openOrders.Any())
        {
          // Unlike history orders, PartiallyCanceled is not listed here, so it maps to Pending.
          // Time uses UpdateTime instead of CreateTime.
          var orders = openOrders.Select(x => new Orders()
          {
            Status = x.Status == CryptoCon.BitMart.BitMart.Net.Enums.BitMartStatusOpenOrder.Filled
            ? EnumOrderStatus.Performed
            : x.Status == CryptoCon.BitMart.BitMart.Net.Enums.BitMartStatusOpenOrder.Canceled
            ? EnumOrderStatus.Cancel
            : EnumOrderStatus.Pending,
            Account = Key,
            Symbol = BitMartHelper.ToFormSymbol(x.Symbol),
            ClientCode = SecretKey,
            QuantityRemaining = Convert.ToDouble(x.Size - x.FilledSize),
            Quantity = Convert.ToDouble(x.Size),
            Price = Convert.ToDouble(x.Price),
            Time = x.UpdateTime,
            Accepttime = x.CreateTime,
            OrderId = x.OrderId.ToString(),
            UserId = x.ClientOrderId ?? string.Empty,
            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
            Operation = x.Side == global::BitMart.BitMart.Net.Enums.BitMartSide.Buy
                  ? EnumOperation.Buy
                  : EnumOperation.Sell,
          }).ToList();

          orders.ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
        }
      }
    }

    private async Task GetBalanceAsync()
    {
      // Spot wallet entries are sent to the terminal in one pass after a single REST call.
      var getSpotBalance = await _bitMartRestApi.GetSpotAccountInformationAsync();

      if (getSpotBalance.Data.Wallet.Any())
      {
        foreach (var item in getSpotBalance.Data.Wallet)
        {
          // EnterBalance and Balance both get Available plus Frozen, and FreeMoney gets Available
          // only.
          _abstractTerminal.AddMoneyLimit(new MoneyLimit()
          {
            ClientCode = SecretKey,
            Account = Key,
            Currency = item.Currency,
            EnterBalance = Convert.ToDouble(item.Available + item.Frozen),
            Balance = Convert.ToDouble(item.Available + item.Frozen),
            FreeMoney = Convert.ToDouble(item.Available),
            Exchange = $"BitMart ({BitMartTypeMarket.Spot})",
          });
        }
      }
    }

    public async Task PlaceOrderAsync(string symbol, OrderDirection side, OrderType orderType, decimal quantity, decimal? price = null, string clientOrderId = null)
    {
      // The REST call is awaited and nothing from it is returned to the caller.
      await _bitMartRestApi.PlaceOrderAsync(symbol, side, orderType, quantity, price, clientOrderId);
    }

    public async Task CancelOrderAsync(string symbol, string orderId)
    {
      // Like PlaceOrderAsync, the cancel call is awaited and gives the caller no result.
      await _bitMartRestApi.CancelOrderAsync(symbol, orderId);
    }
  }
}
