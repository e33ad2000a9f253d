/*
 * Carries the data of a single trade tick: instrument id and code, trade number and time, price,
 * quantity, volume, side and open interest. Unlike Securities, every setter here just stores the
 * value and raises no change notification itself, so a binding to a Tick is not told by these
 * setters when a property changes. Fields hold type defaults until assigned.
 */
using System;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss
{
    /// <summary>
    /// Класс для хранения информации о тиках.
    /// </summary>
    public class Tick : BelbeNor.ViewModelBase, ITick
    {
        private string _seccode;
        private long _tradeNum;
        private DateTime _tradeDateTime;
        private string _tradePeriod;
        private string _classCode;
        private double _price;
        /// <summary>
        /// Kept separately from the string TradePeriod; the two are assigned independently and
        /// nothing here keeps them consistent.
        /// </summary>
        private char _period;
        private double _qty;
        private int _secid;
        private double _volume;
        private bool _isBuy;
        private int _oi;
        #region Geters & Setters

        public int Oi {

            get => _oi;
            set
            {
                _oi = value;
            }
        }
        public char Period
        {
            get => _period;
            set
            {
                _period = value;
            }
        }
        public int Secid
        {
            get => _secid;
            set 
            {
                _secid = value; 
            }
        }
        /// <summary>
        /// Symbol is backed by _seccode, so the instrument code is read and written under this
        /// name.
        /// </summary>
        public string Symbol
        {
            get => _seccode;
            set
            {
                _seccode = value;
            }
        }
        public long TradeNum
        {
            get => _tradeNum;
            set
            {
                _tradeNum = value;
            }
        }
        public  DateTime TradeDateTime
        {
            get => _tradeDateTime;
            set
            {
                _tradeDateTime = value;
            }
        }
        public string TradePeriod
        {
            get => _tradePeriod;
            set
            {
                _tradePeriod = value;
            }
        }
        public string ClassCode
        {
            get => _classCode;
            set
            {
                _classCode = value;
            }
        }
        public double Price
        {
            get => _price;
            set
            {
                _price = value;
            }
        }
        public double Qty
        {
            get => _qty;
            set
            {
                _qty = value;
            }
        }
        public double Volume
        {
            get => _volume;
            set
            {
                _volume = value;
            }
        }
        /// <summary>
        /// IsBuy defaults to false, so a tick whose side was never assigned reads as not a buy.
        /// </summary>
        public bool IsBuy
        {
            get => _isBuy;
            set
            {
                _isBuy = value;
            }
        }

        #endregion
    }
}
