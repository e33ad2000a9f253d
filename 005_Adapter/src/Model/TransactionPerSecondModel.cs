using System;
using System.Collections.Generic;

namespace Adapter.Model
{
    /// <summary>
    /// Модель количества транзакций в секунду
    /// </summary>
    public class TransactionPerSecondModel
    {
        private List<TranactionTradeModel> _transactionList;
        public List<TranactionTradeModel> TransactionList
        {
            // The list is created on first read, so the getter never returns null. Assigning null
            // discards the current list, and the next read yields a new empty one.
            get { return _transactionList ??= new List<TranactionTradeModel>(); }
            set
            {
                // This compares references only. Assigning a different list with the same items
                // still replaces the stored list.
                if (_transactionList != value)
                    _transactionList = value;
            }
        }

        /// <summary>
        /// Возвращает или задаёт время начала(первой) транзакции
        /// </summary>
        public DateTime StartTimeTransactionLocalTime { get; set; }

        /// <summary>
        /// Возвращает или задаёт время начала(первой) транзакции на бирже
        /// </summary>
        public DateTime StartTimeTransaction { get; set; }

        /// <summary>
        /// Имя терминала
        /// </summary>
        public string NameTerminal { get; set; }

        /// <summary>
        /// Возвращает или задаёт количество транзакций за секунду
        /// </summary>
        public int CountTransaction { get; set; }

        /// <summary>
        /// Возвращает или задаёт описание ошибки
        /// </summary>
        public string ErrorTransaction { get; set; }
    }
}
