// Stand-in for CryptoExchange.Net's rate limiter: counts requests per window and holds a request back until it fits.
using CryptoExchange.Net.Interfaces;

namespace CryptoExchange.Net.Interfaces
{
    public interface IRateLimiter
    {
        /// <summary>Waits (or refuses when behaviour is Fail) until a request to the path fits every limit; returns false when refused.</summary>
        Task<bool> LimitRequestAsync(string path, System.Net.Http.HttpMethod method, bool signed, Objects.RateLimitingBehaviour behaviour);
    }
}

namespace CryptoExchange.Net.Objects
{
    public class RateLimiter : IRateLimiter
    {
        private class Limit
        {
            public string Path; public bool Partial; public System.Net.Http.HttpMethod Method; public bool OnlySigned;
            public int Count; public TimeSpan Period; public readonly Queue<DateTime> Hits = new();
            public bool Applies(string path, System.Net.Http.HttpMethod method, bool signed) =>
                (Path == null || (Partial ? path.Contains(Path) : path == Path)) && (Method == null || Method == method) && (!OnlySigned || signed);
        }
        private readonly List<Limit> _limits = new();

        public RateLimiter AddTotalRateLimit(int limit, TimeSpan perTimePeriod)
        { _limits.Add(new Limit { Count = limit, Period = perTimePeriod }); return this; }

        /// <summary>
        /// This stub ignores excludeFromOtherRateLimits, which the library honours.
        /// </summary>
        public RateLimiter AddEndpointLimit(string endpoint, int limit, TimeSpan perTimePeriod, System.Net.Http.HttpMethod method = null, bool excludeFromOtherRateLimits = false)
        { _limits.Add(new Limit { Path = endpoint, Count = limit, Period = perTimePeriod, Method = method }); return this; }

        /// <summary>
        /// This stub ignores countPerEndpoint and ignoreOtherRateLimits, which the library honours;
        /// every path containing the text shares one count.
        /// </summary>
        public RateLimiter AddPartialEndpointLimit(string endpoint, int limit, TimeSpan perTimePeriod, System.Net.Http.HttpMethod method = null, bool countPerEndpoint = false, bool ignoreOtherRateLimits = false)
        { _limits.Add(new Limit { Path = endpoint, Partial = true, Count = limit, Period = perTimePeriod, Method = method }); return this; }

        /// <summary>
        /// Both flags are ignored here: the limit always covers signed requests only, with one
        /// count shared by all keys, whereas the library counts per API key.
        /// </summary>
        public RateLimiter AddApiKeyLimit(int limit, TimeSpan perTimePeriod, bool onlyForSignedRequests, bool excludeFromTotalRateLimit)
        { _limits.Add(new Limit { Count = limit, Period = perTimePeriod, OnlySigned = true }); return this; }

        public async Task<bool> LimitRequestAsync(string path, System.Net.Http.HttpMethod method, bool signed, RateLimitingBehaviour behaviour)
        {
            while (true)
            {
                TimeSpan wait = TimeSpan.Zero;
                lock (_limits)
                {
                    var now = DateTime.UtcNow;
                    foreach (var limit in _limits.Where(l => l.Applies(path, method, signed)))
                    {
                        while (limit.Hits.Count > 0 && now - limit.Hits.Peek() >= limit.Period) limit.Hits.Dequeue();
                        if (limit.Hits.Count >= limit.Count)
                        {
                            var free = limit.Period - (now - limit.Hits.Peek());
                            if (free > wait) wait = free;
                        }
                    }
                    if (wait == TimeSpan.Zero)
                    {
                        foreach (var limit in _limits.Where(l => l.Applies(path, method, signed))) limit.Hits.Enqueue(now);
                        return true;
                    }
                }
                if (behaviour == RateLimitingBehaviour.Fail) return false;
                await Task.Delay(wait).ConfigureAwait(false);
            }
        }
    }
}
