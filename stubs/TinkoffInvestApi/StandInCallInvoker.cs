// Stand-in for the gRPC channel of the Tinkoff Invest API client: hands each call to the in-process StandInServer, every message passing through its protobuf wire form.
using System.Collections.Concurrent;
using Grpc.Core;

namespace Tinkoff.InvestApi;

/// <summary>
/// Serialises each request and response through the method's marshallers, so the server and the
/// caller do not share message objects. Unary calls run on the thread pool, and streaming calls
/// read from a queue that the server fills.
/// </summary>
internal sealed class StandInCallInvoker(StandInServer server, string token) : CallInvoker
{
    private static T Copy<T>(Marshaller<T> marshaller, T message) => marshaller.Deserializer(marshaller.Serializer(message));

    private static Status StatusOf(Task task) => task.Exception?.InnerException is RpcException ex ? ex.Status
        : task.IsFaulted ? new Status(StatusCode.Internal, task.Exception.InnerException.Message)
        : task.IsCanceled ? new Status(StatusCode.Cancelled, "") : Status.DefaultSuccess;

    public override TResponse BlockingUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request)
        => AsyncUnaryCall(method, host, options, request).ResponseAsync.GetAwaiter().GetResult();

    public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request)
    {
        var sent = Copy(method.RequestMarshaller, request);
        var task = Task.Run(() => Copy(method.ResponseMarshaller, (TResponse)server.Unary(token, method.Name, sent)), options.CancellationToken);
        return new AsyncUnaryCall<TResponse>(task, Task.FromResult(new Metadata()), () => StatusOf(task), () => new Metadata(), () => { });
    }

    public override AsyncServerStreamingCall<TResponse> AsyncServerStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request)
    {
        var responses = new ResponsePipe<TResponse>(method.ResponseMarshaller, options.CancellationToken);
        try
        {
            server.Open(token, method.Name, Copy(method.RequestMarshaller, request), responses.Push);
        }
        catch (RpcException ex)
        {
            responses.Close(ex);
        }
        // The status of a streaming call is always success here, even after an error, whereas a
        // real gRPC call reports its final status; host and headers are ignored by every call.
        return new AsyncServerStreamingCall<TResponse>(responses, Task.FromResult(new Metadata()), () => Status.DefaultSuccess, () => new Metadata(), responses.Close);
    }

    /// <summary>
    /// Client streaming is refused at once with Unimplemented instead of returning a call object.
    /// </summary>
    public override AsyncClientStreamingCall<TRequest, TResponse> AsyncClientStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options)
        => throw new RpcException(new Status(StatusCode.Unimplemented, method.FullName));

    public override AsyncDuplexStreamingCall<TRequest, TResponse> AsyncDuplexStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options)
    {
        var responses = new ResponsePipe<TResponse>(method.ResponseMarshaller, options.CancellationToken);
        var onRequest = server.Open(token, method.Name, null, responses.Push);
        var requests = new RequestWriter<TRequest>(message => onRequest(Copy(method.RequestMarshaller, message)), responses.Close);
        return new AsyncDuplexStreamingCall<TRequest, TResponse>(requests, responses, Task.FromResult(new Metadata()), () => Status.DefaultSuccess, () => new Metadata(), responses.Close);
    }

    /// <summary>Messages the server pushes, read by the client in order; false from Push tells the server the call is gone.</summary>
    private sealed class ResponsePipe<T> : IAsyncStreamReader<T>
    {
        private readonly ConcurrentQueue<T> _queue = new();
        private readonly SemaphoreSlim _ready = new(0);
        private readonly Marshaller<T> _marshaller;
        private readonly CancellationToken _callToken;
        private volatile bool _closed;

        public ResponsePipe(Marshaller<T> marshaller, CancellationToken callToken)
        {
            _marshaller = marshaller;
            _callToken = callToken;
            callToken.Register(Close);
        }

        public T Current { get; private set; }

        public bool Push(object message)
        {
            if (_closed)
                return false;
            _queue.Enqueue(Copy(_marshaller, (T)message));
            _ready.Release();
            return true;
        }

        private RpcException _error;

        public void Close() => Close(null);

        /// <summary>Ends the stream; a reader past the last message gets the error, as from a failed call.</summary>
        public void Close(RpcException error)
        {
            _error ??= error;
            _closed = true;
            _ready.Release();
        }

        public async Task<bool> MoveNext(CancellationToken cancellationToken)
        {
            try
            {
                using var both = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _callToken);
                await _ready.WaitAsync(both.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                throw new RpcException(new Status(StatusCode.Cancelled, "Call canceled by the client."));
            }
            if (_callToken.IsCancellationRequested)
                throw new RpcException(new Status(StatusCode.Cancelled, "Call canceled by the client."));
            if (!_queue.TryDequeue(out var message))
                return _error is null ? false : throw _error;
            Current = message;
            return true;
        }
    }

    /// <summary>Hands the client's requests to the server in order, after the write returns, as a network would.</summary>
    private sealed class RequestWriter<T>(Action<T> send, Action complete) : IClientStreamWriter<T>
    {
        private Task _sent = Task.CompletedTask;

        public WriteOptions WriteOptions { get; set; }

        public Task WriteAsync(T message)
        {
            lock (this)
                _sent = _sent.ContinueWith(_ => send(message), TaskScheduler.Default);
            return Task.CompletedTask;
        }

        public Task CompleteAsync()
        {
            complete();
            return Task.CompletedTask;
        }
    }
}
