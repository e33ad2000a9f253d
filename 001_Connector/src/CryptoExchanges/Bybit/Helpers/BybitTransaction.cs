/*
 * Keeps a process-wide, thread-safe map from client id to transaction model. The static
 * constructor starts a loop that each minute drops entries whose Time is set and more than 30
 * minutes old. Callers add or replace entries, read them, refresh Time to keep them alive, or
 * remove them.
 */
using Connector.CryptoExchanges.Bybit.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Bybit.Helpers
{
    public static class BybitTransaction
    {
        private static ConcurrentDictionary<string, BybitTransactionModel> _transactions;

        static BybitTransaction()
        {
            _transactions = new ConcurrentDictionary<string, BybitTransactionModel>();
            // The task is discarded and the loop gets the default token, which is never cancelled,
            // so it runs for the life of the process.
            _ = StartTimingRemoveTransactions();
        }

        private static async Task StartTimingRemoveTransactions(CancellationToken token = default)
        {
            while (!token.IsCancellationRequested)
            {
                foreach (var e in _transactions)
                {
                    // Entries whose Time is still in year 1, as default(DateTime) is, are skipped
                    // and never expire here.
                    if (e.Value.Time.Year > 1)
                    {
                        // 30 min deadline
                        if (DateTime.UtcNow > e.Value.Time.AddMinutes(30))
                        {
                            // Removing by key/value pair deletes the entry only if its stored
                            // value still equals e.Value, so a model replaced during the scan is
                            // kept.
                            _ = ((ICollection<KeyValuePair<string, BybitTransactionModel>>)_transactions).Remove(e);
                        }
                    }
                }

                await Task.Delay(TimeSpan.FromMinutes(1), token);
            }
        }

        /// <summary>
        /// An unknown id yields a new empty model rather than null, and that model is not stored.
        /// </summary>
        public static BybitTransactionModel GetTransactionInfo(string clientId)
        {
            if (_transactions.ContainsKey(clientId))
                return _transactions[clientId];

            return new BybitTransactionModel();
        }

        public static void AddTransaction(string clientId, BybitTransactionModel transaction)
        {
            if (!_transactions.ContainsKey(clientId))
            {
                _ = _transactions.TryAdd(clientId, transaction);
                return;
            }

            // The replacement copies only Key, SecretKey and Symbol from the passed model.
            _transactions[clientId] = new BybitTransactionModel
            {
                Key = transaction.Key,
                SecretKey = transaction.SecretKey,
                Symbol = transaction.Symbol
            };
        }

        public static void RemoveTransaction(string clientId)
        {
            if (_transactions.ContainsKey(clientId))
                _transactions.TryRemove(clientId, out _);
        }

        /// <summary>
        /// Stamping Time starts the 30-minute expiry for a new entry and postpones it for an
        /// existing one; unknown ids are ignored.
        /// </summary>
        public static void UpdateTimeTransaction(string clientId)
        {
            if (_transactions.ContainsKey(clientId))
                _transactions[clientId].Time = DateTime.UtcNow;
        }
    }
}
