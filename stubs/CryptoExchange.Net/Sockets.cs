// Stand-in for CryptoExchange.Net's socket side: subscriptions, data events and the socket-client base.
namespace CryptoExchange.Net.Sockets
{
    public class DataEvent<T>
    {
        public DataEvent(T data, string topic, bool isUpdate = true) { Data = data; Topic = topic; IsUpdate = isUpdate; Timestamp = DateTime.UtcNow; }
        public T Data { get; set; }
        public DateTime Timestamp { get; set; }
        public string Topic { get; set; }
        public bool IsUpdate { get; set; }
        public string OriginalData { get; set; }
    }

    /// <summary>One live subscription; closing it stops the exchange's pushes to its handler.</summary>
    public class UpdateSubscription
    {
        private static int _lastId;
        private readonly Action _close;
        public UpdateSubscription(Action close) { Id = Interlocked.Increment(ref _lastId); _close = close; }
        public int Id { get; }
        public bool IsClosed { get; private set; }
        public event Action ConnectionLost;
        public event Action ConnectionClosed;
        public event Action<TimeSpan> ConnectionRestored;
        public event Action<Exception> Exception;
        /// <summary>
        /// This stub never raises ActivityPaused or ActivityUnpaused, unlike the library, which
        /// raises them when the server pauses activity.
        /// </summary>
        public event Action ActivityPaused;
        public event Action ActivityUnpaused;

        public Task CloseAsync()
        {
            if (IsClosed) return Task.CompletedTask;
            IsClosed = true;
            _close();
            ConnectionClosed?.Invoke();
            return Task.CompletedTask;
        }

        /// <summary>The connection dropped and came back after <paramref name="down"/>.</summary>
        public void Reconnected(TimeSpan down) { ConnectionLost?.Invoke(); ConnectionRestored?.Invoke(down); }
        public void Fault(Exception ex) => Exception?.Invoke(ex);
    }
}

namespace CryptoExchange.Net
{
    using CryptoExchange.Net.Sockets;

    /// <summary>Base of every socket client: keeps its subscriptions so they can be closed one by one or all at once.</summary>
    public abstract class BaseSocketClient : IDisposable
    {
        private readonly List<UpdateSubscription> _subscriptions = new();

        public UpdateSubscription Track(UpdateSubscription subscription)
        {
            lock (_subscriptions) _subscriptions.Add(subscription);
            return subscription;
        }

        public int CurrentSubscriptions { get { lock (_subscriptions) return _subscriptions.Count; } }

        public Task UnsubscribeAsync(int subscriptionId)
        {
            UpdateSubscription sub;
            lock (_subscriptions) sub = _subscriptions.FirstOrDefault(s => s.Id == subscriptionId);
            return sub == null ? Task.CompletedTask : UnsubscribeAsync(sub);
        }

        public async Task UnsubscribeAsync(UpdateSubscription subscription)
        {
            if (subscription == null) return;
            lock (_subscriptions) _subscriptions.Remove(subscription);
            await subscription.CloseAsync().ConfigureAwait(false);
        }

        public async Task UnsubscribeAllAsync()
        {
            List<UpdateSubscription> all;
            lock (_subscriptions) { all = _subscriptions.ToList(); _subscriptions.Clear(); }
            foreach (var sub in all) await sub.CloseAsync().ConfigureAwait(false);
        }

        public virtual void Dispose() => UnsubscribeAllAsync().Wait();
    }
}
