// Stand-in for the CryptoExchange.Net library (not served by NuGet): call results, errors, client options.
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Interfaces;

namespace CryptoExchange.Net.Objects
{
    public class Error
    {
        public Error(int? code, string message, object data = null) { Code = code; Message = message; Data = data; }
        public int? Code { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
        public override string ToString() => Code == null ? Message : $"{Code}: {Message}";
    }

    public class CallResult
    {
        public CallResult(Error error) { Error = error; }
        public Error Error { get; internal set; }
        public bool Success => Error == null;
        public static implicit operator bool(CallResult result) => result.Success;
    }

    public class CallResult<T> : CallResult
    {
        public CallResult(T data, Error error = null) : base(error) { Data = data; }
        public T Data { get; internal set; }
        public static CallResult<T> Fail(string message, int? code = null) => new(default, new Error(code, message));
    }

    public class WebCallResult<T> : CallResult<T>
    {
        public WebCallResult(T data, Error error = null) : base(data, error) { }
        /// <summary>
        /// This stub fixes the status from the outcome alone: OK on success and BadRequest on
        /// failure. The library instead reports the HTTP status that the server actually returned.
        /// </summary>
        public System.Net.HttpStatusCode? ResponseStatusCode => Success ? System.Net.HttpStatusCode.OK : System.Net.HttpStatusCode.BadRequest;
        public static new WebCallResult<T> Fail(string message, int? code = null) => new(default, new Error(code, message));
    }

    public enum RateLimitingBehaviour { Fail, Wait }

    public class ApiClientOptions
    {
        public ApiCredentials ApiCredentials { get; set; }
        public string BaseAddress { get; set; }
    }

    public class RestApiClientOptions : ApiClientOptions
    {
        public RestApiClientOptions() { }
        public RestApiClientOptions(string baseAddress) { BaseAddress = baseAddress; }
        public bool AutoTimestamp { get; set; }
        public TimeSpan TimestampRecalculationInterval { get; set; } = TimeSpan.FromHours(1);
        public List<IRateLimiter> RateLimiters { get; set; } = new();
        public RateLimitingBehaviour RateLimitingBehaviour { get; set; } = RateLimitingBehaviour.Wait;
    }

    public class SocketApiClientOptions : ApiClientOptions
    {
        public SocketApiClientOptions() { }
        public SocketApiClientOptions(string baseAddress) { BaseAddress = baseAddress; }
    }

    public class ClientOptions
    {
        public ApiCredentials ApiCredentials { get; set; }
        public bool OutputOriginalData { get; set; }
    }

    public class BaseRestClientOptions : ClientOptions
    {
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan ReceiveWindow { get; set; } = TimeSpan.FromSeconds(5);
        public System.Net.Http.HttpClient HttpClient { get; set; }
        public RateLimitingBehaviour RateLimitingBehaviour { get; set; } = RateLimitingBehaviour.Wait;
    }

    public class BaseSocketClientOptions : ClientOptions
    {
        public bool AutoReconnect { get; set; } = true;
        public TimeSpan ReconnectInterval { get; set; } = TimeSpan.FromSeconds(5);
        public TimeSpan SocketResponseTimeout { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan SocketNoDataTimeout { get; set; }
    }
}
