/*
 * Buffers text messages and order-result records in two concurrent queues, so any thread can post
 * them, and hands them to a terminal's BaseMon from one loop. The async Post methods only move the
 * enqueue onto the thread pool. StartHandlingQueueAsync takes at most one item from each queue per
 * pass, until StopHandlingQueue cancels the token it created. Items still queued at cancellation
 * stay in the queues.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Adapter;
using Connector.Models;

namespace Connector
{
    public class QueueMessage
    {
        private ConcurrentQueue<string> _queueMessages;
        private ConcurrentQueue<TransactionOrderResultModel> _queueErrorOrderMessages;
        private System.Threading.CancellationTokenSource _cancelTokenSource;
        private System.Threading.CancellationToken _token;

        public QueueMessage()
        {
            _queueMessages = new ConcurrentQueue<string>();
            _queueErrorOrderMessages = new ConcurrentQueue<TransactionOrderResultModel>();
        }

        public void PostMessage(string message)
        {
            _queueMessages.Enqueue(message);
        }
		public void PostErrorOrderMessage(TransactionOrderResultModel transactionOrderResult)
		{
			_queueErrorOrderMessages.Enqueue(transactionOrderResult);
		}
		public async Task PostErrorOrderMessageAsync(TransactionOrderResultModel transactionOrderResult)
		{
			await Task.Run(() => PostErrorOrderMessage(transactionOrderResult));
		}
		public async Task PostMessageAsync(string message)
        {
            await Task.Run(() => PostMessage(message));
        }

        public async Task StartHandlingQueueAsync(AbstractTerminal terminal)
        {
            // Each start creates a new source, and StopHandlingQueue cancels only the most recent
            // one.
            _cancelTokenSource = new System.Threading.CancellationTokenSource();
            _token = _cancelTokenSource.Token;

            while (!_token.IsCancellationRequested)
            {
                // An empty queue causes a short wait instead of a busy spin; handling one item per
                // pass makes the two queues take turns.
                if (_queueMessages.IsEmpty) { await Task.Delay(1); }
				else
				{
					// If another consumer took the item first, TryDequeue returns false and this
					// pass simply moves on.
					if (_queueMessages.TryDequeue(out var message))
					{
						terminal.BaseMon.Raise_OnSomething(message, false);
					}
				}

                if (_queueErrorOrderMessages.IsEmpty) { await Task.Delay(1); }
				else
				{
					if (_queueErrorOrderMessages.TryDequeue(out var s))
					{
						// The record's fields are passed on as they are, and the monitor decides
						// what counts as an error.
						terminal.BaseMon.TransactionHandlerResult(s.Message, s.Id, s.IsError, s.OrderNumber);
					}
				}
			}
        }

        /// <summary>
        /// Calling this before StartHandlingQueueAsync does nothing, because no loop runs yet.
        /// </summary>
        public void StopHandlingQueue()
        {
            // The loop only checks the token at the top of each pass, so it ends after any pending
            // delays finish.
            _cancelTokenSource?.Cancel();
        }
    }
}
