/*
 * Socket contract for the Invia connector, split into public and private halves. Public streams
 * (order book, trades, instrument updates, quotes) are keyed by symbol and an exchange string, all
 * but the order book also by instrumentGroup. Private streams (user trades, orders, balance,
 * positions) are keyed by an InviaExchange value and a skipHistory flag. Every subscription takes
 * a data handler and a handleResultSubscribe callback for its own outcome. SubscribeToPublicEvents
 * and SubscribeToPrivateEvents are separate hooks for the two halves, and each stream group has
 * its own pair of Lost and Restored events.
 */
using Connector.Drateza.Models;
using System.Threading;
using System.Threading.Tasks;
using System;
using Connector.Drateza.Enums;
using Invia.Net.Enums;

namespace Connector.Drateza.Interfaces
{
    public interface ISocketService
    {
        /// <summary>
        /// The order book is the only public stream subscribed without an instrumentGroup.
        /// </summary>
        Task SubscribeToOrderBookAsync(string symbol, string exchange, Action<InviaAlgoOrderBook> handleOrderBook, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToTradeAsync(string symbol, string exchange, string instrumentGroup, Action<InviaAlgoTrade> handleTrade, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToInstrumentsUpdatesAsync(string symbol, string exchange, string instrumentGroup, Action<InviaAlgoInstrument> handleTrade, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken ct = default);
        Task SubscribeToQuoteAsync(string symbol, string exchange, string instrumentGroup, Action<InviaAlgoQuote> handleQuote, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToUserTradesAsync(InviaExchange exchange, bool skipHistory, Action<InviaAlgoUserTrade> handleTrade, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToUserOrdersAsync(InviaExchange exchange, bool skipHistory, Action<InviaAlgoOrder> handleOrder, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToBalanceAsync(InviaExchange exchange, bool skipHistory, Action<InviaAlgoBalance> handleBalance, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToPositionsAsync(InviaExchange exchange, bool skipHistory, Action<InviaAlgoPosition> handlePosition, Action<InviaAlgoResultInfo> handleResultSubscribe, CancellationToken token = default);

        /// <summary>
        /// Unsubscribing takes only the symbol, not the exchange or group given at subscribe time,
        /// and exists only for the public streams.
        /// </summary>
        Task UnsubscribeFromTradeAsync(string symbol);
        Task UnsubscribeFromInstrumentAsync(string symbol);
        Task UnsubscribeFromQuotesAsync(string symbol);
        Task UnsubscribeFromOrderBookAsync(string symbol);
        
        string GetToken();
        string GetAccount();

        void SubscribeToPublicEvents();
        void SubscribeToPrivateEvents();

        /// <summary>
        /// Every Lost event carries a bool and every Restored event a TimeSpan; the pause pair
        /// carries a bool both ways.
        /// </summary>
        event Action<bool> LostTradeConnection;
        event Action<TimeSpan> RestoredTradeConnection;
        event Action<bool> ActivityPaused;
        event Action<bool> ActivityUnPaused;
        event Action<bool> LostOrderBookConnection;
        event Action<TimeSpan> RestoredOrderBookConnection;
        event Action<bool> LostInstrumentConnection;
        event Action<TimeSpan> RestoredInstrumentConnection;
        event Action<bool> LostUserAccountConnection;
        event Action<TimeSpan> RestoredUserAccountConnection;
    }
}
