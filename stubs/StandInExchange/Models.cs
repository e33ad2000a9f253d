// Stand-in exchange: what it holds (instruments, orders, fills, trades, balances, positions, candles).
namespace StandInExchange
{
    public enum Side { Buy, Sell }
    public enum OrderKind { Limit, Market }
    public enum OrderState { New, PartiallyFilled, Filled, Canceled, Rejected }

    public class Instrument
    {
        public string Venue { get; set; }
        public string Market { get; set; }
        public string Symbol { get; set; }
        public string Base { get; set; }
        public string Quote { get; set; }
        public decimal TickSize { get; set; }
        public decimal LotSize { get; set; }
        public decimal MinQuantity { get; set; }
        public decimal MaxQuantity { get; set; }
        public decimal ContractValue { get; set; }
        public decimal Price { get; set; }
        public bool IsSpot => Market.Equals("Spot", StringComparison.OrdinalIgnoreCase);
        public int PriceDecimals => Decimals(TickSize);
        public int QuantityDecimals => Decimals(LotSize);
        private static int Decimals(decimal step) => Math.Max(0, -(int)Math.Floor(Math.Log10((double)step) + 1e-9));
    }

    public class Level
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    public class OrderBook
    {
        public string Symbol { get; set; }
        public long Sequence { get; set; }
        public DateTime Time { get; set; }
        public List<Level> Bids { get; set; } = new();
        public List<Level> Asks { get; set; } = new();
    }

    public class Order
    {
        public long Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public string Market { get; set; }
        public Side Side { get; set; }
        public OrderKind Kind { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal QuoteQuantityFilled { get; set; }
        public decimal Remaining => Quantity - QuantityFilled;
        public decimal AveragePrice => QuantityFilled == 0 ? 0 : QuoteQuantityFilled / QuantityFilled;
        public decimal LastFillPrice { get; set; }
        public decimal LastFillQuantity { get; set; }
        public long LastTradeId { get; set; }
        public bool LastFillIsMaker { get; set; }
        public bool PostOnly { get; set; }
        public OrderState State { get; set; }
        public string RejectReason { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public bool IsOpen => State == OrderState.New || State == OrderState.PartiallyFilled;
        public Order Copy() => (Order)MemberwiseClone();
    }

    /// <summary>One side of a match, as the account that owns the order sees it.</summary>
    public class Fill
    {
        public long TradeId { get; set; }
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public Side Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Never set by the venue here, so it stays 0, unlike a live exchange, which charges a
        /// commission on each fill.
        /// </summary>
        public decimal Fee { get; set; }
        public bool IsMaker { get; set; }
        public DateTime Time { get; set; }
    }

    public class PublicTrade
    {
        public long Id { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public Side TakerSide { get; set; }
        public DateTime Time { get; set; }
    }

    public class Balance
    {
        public string Asset { get; set; }
        public decimal Total { get; set; }
        public decimal Locked { get; set; }
        public decimal Available => Total - Locked;
        public Balance Copy() => (Balance)MemberwiseClone();
    }

    public class Position
    {
        public string Symbol { get; set; }
        public string Market { get; set; }
        /// <summary>Signed: long above zero, short below.</summary>
        public decimal Quantity { get; set; }
        public decimal EntryPrice { get; set; }
        public decimal RealizedPnl { get; set; }
        public DateTime UpdateTime { get; set; }
        public Position Copy() => (Position)MemberwiseClone();
    }

    public class Ticker
    {
        public string Symbol { get; set; }
        public decimal LastPrice { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestBidQuantity { get; set; }
        public decimal? BestAskPrice { get; set; }
        public decimal? BestAskQuantity { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal Volume { get; set; }
        public decimal FundingRate { get; set; }
        public DateTime Time { get; set; }
    }

    public class Kline
    {
        public DateTime OpenTime { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }

    public class AssetNetwork
    {
        public string Asset { get; set; }
        public string Network { get; set; }
        public decimal MinDeposit { get; set; }
        public decimal MinWithdraw { get; set; }
        public decimal WithdrawFee { get; set; }
    }

    public class Withdrawal
    {
        public string Id { get; set; }
        public string Account { get; set; }
        public string Asset { get; set; }
        public string Network { get; set; }
        public string Address { get; set; }
        public decimal Quantity { get; set; }
        public decimal Fee { get; set; }
        public DateTime Time { get; set; }
    }

    public class ExchangeException : Exception
    {
        public ExchangeException(int code, string message) : base(message) { Code = code; }
        public int Code { get; }
    }
}
