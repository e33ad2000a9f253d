using System;
using BelbeNor.Table;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Сделка.
    /// </summary>
    public class AllTradesModels : ITick
    {
        /// <summary>
        /// Номер сделки.
        /// </summary>
        private long _tradeNum;

        /// <summary>
        /// Дата и время заключения сделки. 
        /// </summary>
        private DateTime _tradeDateTime;

        /// <summary>
        /// Код инструмента.
        /// </summary>
        private string _seccode;

        /// <summary>
        /// Класс-код инструмента.
        /// </summary>
        private string _classCode;

        /// <summary>
        /// Цена.
        /// </summary>
        private double _price;

        /// <summary>
        /// Количество.
        /// </summary>
        private double _qty;

        /// <summary>
        /// Open interest, exposed through Oi. It is an int, while the quantity and volume fields
        /// are doubles.
        /// </summary>
        private int _oi;

        /// <summary>
        /// Объем.
        /// </summary>
        private double _volume;

        /// <summary>
        /// Покупка.
        /// </summary>
        private bool _isBuy;

        #region ITick

        /// <summary>
        /// The ITick members are plain pass-through properties with no validation. Any value,
        /// including negative or default ones, is stored as given.
        /// </summary>
        public int Oi { get => _oi; set => _oi = value; }

        public long TradeNum { get => _tradeNum; set => _tradeNum = value; }

        public DateTime TradeDateTime { get => _tradeDateTime; set => _tradeDateTime = value; }

        public string Symbol { get => _seccode; set => _seccode = value; }

        public string ClassCode { get => _classCode; set => _classCode = value; }

        public double Price { get => _price; set => _price = value; }

        public double Qty { get => _qty; set => _qty = value; }

        public double Volume { get => _volume; set => _volume = value; }

        public bool IsBuy { get => _isBuy; set => _isBuy = value; }

        #endregion
    }
}
