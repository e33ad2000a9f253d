// Stand-in for the Tinkoff Invest API client library: InvestApiClient, its factory and the service clients the connector calls, over the in-process stand-in server.
using Google.Protobuf;
using Grpc.Core;
using Tinkoff.InvestApi.V1;

namespace Tinkoff.InvestApi
{
    /// <summary>
    /// Builds an InvestApiClient whose service clients all send through one StandInCallInvoker to
    /// the shared in-process server; each service client names its gRPC methods and passes requests
    /// to that invoker.
    /// </summary>
    public static class InvestApiClientFactory
    {
        /// <summary>The stand-in has one server for live and sandbox use.</summary>
        public static InvestApiClient Create(string accessToken, bool sandbox) => new(new StandInCallInvoker(StandInServer.Instance, accessToken));
    }

    public class InvestApiClient
    {
        public InvestApiClient(CallInvoker invoker)
        {
            Users = new(invoker);
            Operations = new(invoker);
            OperationsStream = new(invoker);
            Orders = new(invoker);
            OrdersStream = new(invoker);
            Instruments = new(invoker);
            MarketData = new(invoker);
            MarketDataStream = new(invoker);
        }

        public UsersService.UsersServiceClient Users { get; }
        public OperationsService.OperationsServiceClient Operations { get; }
        public OperationsStreamService.OperationsStreamServiceClient OperationsStream { get; }
        public OrdersService.OrdersServiceClient Orders { get; }
        public OrdersStreamService.OrdersStreamServiceClient OrdersStream { get; }
        public InstrumentsService.InstrumentsServiceClient Instruments { get; }
        public MarketDataService.MarketDataServiceClient MarketData { get; }
        public MarketDataStreamService.MarketDataStreamServiceClient MarketDataStream { get; }
    }
}

namespace Tinkoff.InvestApi.V1
{
    /// <summary>Builds the gRPC methods of one service, with protobuf marshalling of the stand-in messages.</summary>
    public abstract class StandInServiceClient(CallInvoker invoker, string service)
    {
        private Method<TReq, TRes> Method<TReq, TRes>(MethodType type, string name)
            where TReq : class, IMessage<TReq>, new() where TRes : class, IMessage<TRes>, new()
            => new(type, "tinkoff.public.invest.api.contract.v1." + service, name, Marshal<TReq>(), Marshal<TRes>());

        private static Marshaller<M> Marshal<M>() where M : class, IMessage<M>, new()
            => Marshallers.Create(m => m.ToByteArray(), bytes => new MessageParser<M>(() => new M()).ParseFrom(bytes));

        protected AsyncUnaryCall<TRes> Unary<TReq, TRes>(string name, TReq request, CancellationToken cancellationToken)
            where TReq : class, IMessage<TReq>, new() where TRes : class, IMessage<TRes>, new()
            => invoker.AsyncUnaryCall(Method<TReq, TRes>(MethodType.Unary, name), null, new CallOptions(cancellationToken: cancellationToken), request ?? new TReq());

        protected AsyncServerStreamingCall<TRes> ServerStream<TReq, TRes>(string name, TReq request, CancellationToken cancellationToken)
            where TReq : class, IMessage<TReq>, new() where TRes : class, IMessage<TRes>, new()
            => invoker.AsyncServerStreamingCall(Method<TReq, TRes>(MethodType.ServerStreaming, name), null, new CallOptions(cancellationToken: cancellationToken), request);

        protected AsyncDuplexStreamingCall<TReq, TRes> Duplex<TReq, TRes>(string name, CancellationToken cancellationToken)
            where TReq : class, IMessage<TReq>, new() where TRes : class, IMessage<TRes>, new()
            => invoker.AsyncDuplexStreamingCall(Method<TReq, TRes>(MethodType.DuplexStreaming, name), null, new CallOptions(cancellationToken: cancellationToken));
    }

    public static class UsersService
    {
        public class UsersServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "UsersService")
        {
            public AsyncUnaryCall<GetAccountsResponse> GetAccountsAsync(GetAccountsRequest request = null, CancellationToken cancellationToken = default)
                => Unary<GetAccountsRequest, GetAccountsResponse>("GetAccounts", request, cancellationToken);
        }
    }

    public static class OperationsService
    {
        public class OperationsServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "OperationsService")
        {
            public AsyncUnaryCall<PortfolioResponse> GetPortfolioAsync(PortfolioRequest request, CancellationToken cancellationToken = default)
                => Unary<PortfolioRequest, PortfolioResponse>("GetPortfolio", request, cancellationToken);

            public AsyncUnaryCall<GetOperationsByCursorResponse> GetOperationsByCursorAsync(GetOperationsByCursorRequest request, CancellationToken cancellationToken = default)
                => Unary<GetOperationsByCursorRequest, GetOperationsByCursorResponse>("GetOperationsByCursor", request, cancellationToken);
        }
    }

    public static class OperationsStreamService
    {
        public class OperationsStreamServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "OperationsStreamService")
        {
            public AsyncServerStreamingCall<PortfolioStreamResponse> PortfolioStream(PortfolioStreamRequest request, CancellationToken cancellationToken = default)
                => ServerStream<PortfolioStreamRequest, PortfolioStreamResponse>("PortfolioStream", request, cancellationToken);

            public AsyncServerStreamingCall<PositionsStreamResponse> PositionsStream(PositionsStreamRequest request, CancellationToken cancellationToken = default)
                => ServerStream<PositionsStreamRequest, PositionsStreamResponse>("PositionsStream", request, cancellationToken);
        }
    }

    public static class OrdersService
    {
        public class OrdersServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "OrdersService")
        {
            public AsyncUnaryCall<PostOrderResponse> PostOrderAsync(PostOrderRequest request, CancellationToken cancellationToken = default)
                => Unary<PostOrderRequest, PostOrderResponse>("PostOrder", request, cancellationToken);

            public AsyncUnaryCall<CancelOrderResponse> CancelOrderAsync(CancelOrderRequest request, CancellationToken cancellationToken = default)
                => Unary<CancelOrderRequest, CancelOrderResponse>("CancelOrder", request, cancellationToken);

            public AsyncUnaryCall<OrderState> GetOrderStateAsync(GetOrderStateRequest request, CancellationToken cancellationToken = default)
                => Unary<GetOrderStateRequest, OrderState>("GetOrderState", request, cancellationToken);

            public AsyncUnaryCall<GetOrdersResponse> GetOrdersAsync(GetOrdersRequest request, CancellationToken cancellationToken = default)
                => Unary<GetOrdersRequest, GetOrdersResponse>("GetOrders", request, cancellationToken);
        }
    }

    public static class OrdersStreamService
    {
        public class OrdersStreamServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "OrdersStreamService")
        {
            public AsyncServerStreamingCall<TradesStreamResponse> TradesStream(TradesStreamRequest request, CancellationToken cancellationToken = default)
                => ServerStream<TradesStreamRequest, TradesStreamResponse>("TradesStream", request, cancellationToken);

            public AsyncServerStreamingCall<OrderStateStreamResponse> OrderStateStream(OrderStateStreamRequest request, CancellationToken cancellationToken = default)
                => ServerStream<OrderStateStreamRequest, OrderStateStreamResponse>("OrderStateStream", request, cancellationToken);
        }
    }

    public static class InstrumentsService
    {
        public class InstrumentsServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "InstrumentsService")
        {
            public AsyncUnaryCall<SharesResponse> SharesAsync(InstrumentsRequest request = null, CancellationToken cancellationToken = default)
                => Unary<InstrumentsRequest, SharesResponse>("Shares", request, cancellationToken);

            public AsyncUnaryCall<FuturesResponse> FuturesAsync(InstrumentsRequest request = null, CancellationToken cancellationToken = default)
                => Unary<InstrumentsRequest, FuturesResponse>("Futures", request, cancellationToken);

            public AsyncUnaryCall<OptionsResponse> OptionsAsync(InstrumentsRequest request = null, CancellationToken cancellationToken = default)
                => Unary<InstrumentsRequest, OptionsResponse>("Options", request, cancellationToken);
        }
    }

    public static class MarketDataService
    {
        public class MarketDataServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "MarketDataService")
        {
            public AsyncUnaryCall<GetCandlesResponse> GetCandlesAsync(GetCandlesRequest request, CancellationToken cancellationToken = default)
                => Unary<GetCandlesRequest, GetCandlesResponse>("GetCandles", request, cancellationToken);
        }
    }

    public static class MarketDataStreamService
    {
        public class MarketDataStreamServiceClient(CallInvoker invoker) : StandInServiceClient(invoker, "MarketDataStreamService")
        {
            public AsyncDuplexStreamingCall<MarketDataRequest, MarketDataResponse> MarketDataStream(CancellationToken cancellationToken = default)
                => Duplex<MarketDataRequest, MarketDataResponse>("MarketDataStream", cancellationToken);
        }
    }
}
