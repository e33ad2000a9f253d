/*
 * Tracks orders in memory keyed by order id, while lookups and removal match on symbol and trade
 * side instead of id. Add stores orders, FindOrder returns the first matching order or null, and
 * Remove deletes one matching entry.
 */
using Bitget.Net.Enums;
using Connector.CryptoExchanges.Bitget.Models;
using System.Collections.Generic;

namespace Connector.CryptoExchanges.Bitget.Manager
{
    public class ManagerPositionCopyTrading
    {
        private readonly Dictionary<string, TrackOrder> _orders;

        public ManagerPositionCopyTrading()
        {
            _orders = new Dictionary<string, TrackOrder>();
        }

        public void Add(TrackOrder order)
        {
            // A repeated order id is ignored, so the order stored first under that id is kept.
            if (_orders.ContainsKey(order.OrderId) == false)
                _orders.Add(order.OrderId, order);
        }

        public TrackOrder FindOrder(string symbol, BitgetTradeSide side)
        {
            foreach (var item in _orders)
            {
                if (item.Value.Symbol == symbol && item.Value.Side == side)
                    return item.Value;
            }
            return null;
        }

        public TrackOrder FindOrder(string symbol)
        {
            foreach (var item in _orders)
            {
                if (item.Value.Symbol == symbol)
                    return item.Value;
            }
            return null;
        }

        public void Remove(TrackOrder order)
        {
            foreach (var item in _orders)
            {
                if (item.Value.Symbol == order.Symbol && item.Value.Side == order.Side)
                {
                    _orders.Remove(item.Key);
                    // Stopping right after the removal avoids enumerating a changed dictionary,
                    // which would throw; only the first match is removed.
                    break;
                }
            }
        }
    }
}
