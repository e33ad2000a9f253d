// Stand-in for the generated Tinkoff Invest API types that only 006's descriptor files (MarketdataReflection, OperationsReflection, StopordersReflection) name: empty messages and enums.
namespace Tinkoff.InvestApi.V1;

/// <summary>
/// The messages in this file are empty, whereas most generated messages of the same names carry
/// fields; for example, the generated Candle holds the instrument, interval, open, high, low and
/// close prices, volume and time.
/// </summary>
public sealed class AccountSubscriptionStatus : StubMessage<AccountSubscriptionStatus> { }
public sealed class BrokerReport : StubMessage<BrokerReport> { }
public sealed class BrokerReportRequest : StubMessage<BrokerReportRequest> { }
public sealed class BrokerReportResponse : StubMessage<BrokerReportResponse> { }
public sealed class CancelStopOrderRequest : StubMessage<CancelStopOrderRequest> { }
public sealed class CancelStopOrderResponse : StubMessage<CancelStopOrderResponse> { }
public sealed class Candle : StubMessage<Candle> { }
public sealed class CandleInstrument : StubMessage<CandleInstrument> { }
public sealed class CandleSubscription : StubMessage<CandleSubscription> { }
/// <summary>
/// The enums here define only Unspecified = 0, whereas the generated enums list further named
/// values, such as the candle sources or the subscription statuses, so in this stub any other
/// number has no name.
/// </summary>
public enum CandleSource { Unspecified = 0 }
public sealed class DividendsForeignIssuerReport : StubMessage<DividendsForeignIssuerReport> { }
public enum ExchangeOrderType { Unspecified = 0 }
public sealed class GenerateBrokerReportRequest : StubMessage<GenerateBrokerReportRequest> { }
public sealed class GenerateBrokerReportResponse : StubMessage<GenerateBrokerReportResponse> { }
public sealed class GenerateDividendsForeignIssuerReportRequest : StubMessage<GenerateDividendsForeignIssuerReportRequest> { }
public sealed class GenerateDividendsForeignIssuerReportResponse : StubMessage<GenerateDividendsForeignIssuerReportResponse> { }
public sealed class GetBrokerReportRequest : StubMessage<GetBrokerReportRequest> { }
public sealed class GetBrokerReportResponse : StubMessage<GetBrokerReportResponse> { }
public sealed class GetClosePricesRequest : StubMessage<GetClosePricesRequest> { }
public sealed class GetClosePricesResponse : StubMessage<GetClosePricesResponse> { }
public sealed class GetDividendsForeignIssuerReportRequest : StubMessage<GetDividendsForeignIssuerReportRequest> { }
public sealed class GetDividendsForeignIssuerReportResponse : StubMessage<GetDividendsForeignIssuerReportResponse> { }
public sealed class GetDividendsForeignIssuerRequest : StubMessage<GetDividendsForeignIssuerRequest> { }
public sealed class GetDividendsForeignIssuerResponse : StubMessage<GetDividendsForeignIssuerResponse> { }
public sealed class GetLastPricesRequest : StubMessage<GetLastPricesRequest> { }
public sealed class GetLastPricesResponse : StubMessage<GetLastPricesResponse> { }
public sealed class GetLastTradesRequest : StubMessage<GetLastTradesRequest> { }
public sealed class GetLastTradesResponse : StubMessage<GetLastTradesResponse> { }
public sealed class GetMySubscriptions : StubMessage<GetMySubscriptions> { }
public sealed class GetOrderBookRequest : StubMessage<GetOrderBookRequest> { }
public sealed class GetOrderBookResponse : StubMessage<GetOrderBookResponse> { }
public sealed class GetStopOrdersRequest : StubMessage<GetStopOrdersRequest> { }
public sealed class GetStopOrdersResponse : StubMessage<GetStopOrdersResponse> { }
/// <summary>
/// The generated request carries its own fields, and its nested enums list more values than
/// Unspecified; here the outer message and the nested Deviation and Smoothing messages carry none.
/// </summary>
public sealed class GetTechAnalysisRequest : StubMessage<GetTechAnalysisRequest>
{
    public static class Types
    {
        public sealed class Deviation : StubMessage<Deviation> { }
        public enum IndicatorInterval { Unspecified = 0 }
        public enum IndicatorType { Unspecified = 0 }
        public sealed class Smoothing : StubMessage<Smoothing> { }
        public enum TypeOfPrice { Unspecified = 0 }
    }
}
public sealed class GetTechAnalysisResponse : StubMessage<GetTechAnalysisResponse>
{
    public static class Types
    {
        public sealed class TechAnalysisItem : StubMessage<TechAnalysisItem> { }
    }
}
public sealed class GetTradingStatusRequest : StubMessage<GetTradingStatusRequest> { }
public sealed class GetTradingStatusResponse : StubMessage<GetTradingStatusResponse> { }
public sealed class GetTradingStatusesRequest : StubMessage<GetTradingStatusesRequest> { }
public sealed class GetTradingStatusesResponse : StubMessage<GetTradingStatusesResponse> { }
public sealed class InfoSubscription : StubMessage<InfoSubscription> { }
public sealed class InstrumentClosePriceRequest : StubMessage<InstrumentClosePriceRequest> { }
public sealed class InstrumentClosePriceResponse : StubMessage<InstrumentClosePriceResponse> { }
public sealed class LastPrice : StubMessage<LastPrice> { }
public sealed class LastPriceInstrument : StubMessage<LastPriceInstrument> { }
public sealed class LastPriceSubscription : StubMessage<LastPriceSubscription> { }
public enum LastPriceType { Unspecified = 0 }
public sealed class MarketDataServerSideStreamRequest : StubMessage<MarketDataServerSideStreamRequest> { }
public sealed class Operation : StubMessage<Operation> { }
public sealed class OperationTrade : StubMessage<OperationTrade> { }
public sealed class OperationsRequest : StubMessage<OperationsRequest> { }
public sealed class OperationsResponse : StubMessage<OperationsResponse> { }
public sealed class OrderBookSubscription : StubMessage<OrderBookSubscription> { }
public enum OrderBookType { Unspecified = 0 }
public sealed class PortfolioSubscriptionResult : StubMessage<PortfolioSubscriptionResult> { }
public enum PortfolioSubscriptionStatus { Unspecified = 0 }
public enum PositionsAccountSubscriptionStatus { Unspecified = 0 }
public sealed class PositionsRequest : StubMessage<PositionsRequest> { }
public sealed class PositionsResponse : StubMessage<PositionsResponse> { }
public sealed class PositionsSubscriptionResult : StubMessage<PositionsSubscriptionResult> { }
public sealed class PositionsSubscriptionStatus : StubMessage<PositionsSubscriptionStatus> { }
public sealed class PostStopOrderRequest : StubMessage<PostStopOrderRequest>
{
    public static class Types
    {
        public sealed class TrailingData : StubMessage<TrailingData> { }
    }
}
public sealed class PostStopOrderResponse : StubMessage<PostStopOrderResponse> { }
public sealed class StopOrder : StubMessage<StopOrder>
{
    public static class Types
    {
        public sealed class TrailingData : StubMessage<TrailingData> { }
    }
}
public enum StopOrderDirection { Unspecified = 0 }
public enum StopOrderExpirationType { Unspecified = 0 }
public enum StopOrderStatusOption { Unspecified = 0 }
public enum StopOrderType { Unspecified = 0 }
public sealed class SubscribeCandlesRequest : StubMessage<SubscribeCandlesRequest> { }
public sealed class SubscribeCandlesResponse : StubMessage<SubscribeCandlesResponse> { }
public sealed class SubscribeInfoResponse : StubMessage<SubscribeInfoResponse> { }
public sealed class SubscribeLastPriceRequest : StubMessage<SubscribeLastPriceRequest> { }
public sealed class SubscribeLastPriceResponse : StubMessage<SubscribeLastPriceResponse> { }
public sealed class SubscribeOrderBookResponse : StubMessage<SubscribeOrderBookResponse> { }
public sealed class SubscribeTradesResponse : StubMessage<SubscribeTradesResponse> { }
public enum SubscriptionInterval { Unspecified = 0 }
public enum SubscriptionStatus { Unspecified = 0 }
public enum TakeProfitType { Unspecified = 0 }
public enum TradeSourceType { Unspecified = 0 }
public sealed class TradeSubscription : StubMessage<TradeSubscription> { }
public enum TrailingStopStatus { Unspecified = 0 }
public enum TrailingValueType { Unspecified = 0 }
public sealed class VirtualPortfolioPosition : StubMessage<VirtualPortfolioPosition> { }
public sealed class WithdrawLimitsRequest : StubMessage<WithdrawLimitsRequest> { }
public sealed class WithdrawLimitsResponse : StubMessage<WithdrawLimitsResponse> { }
