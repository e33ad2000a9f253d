/*
 * Holds one order's state as properties that raise change notifications: placement time,
 * operation, balance, quantity, status, two identifiers, price and a cancellation comment. A copy
 * constructor and ISerializable support each move all nine properties. Setters skip unchanged
 * values, and the three double properties also treat changes within CfgBelbeNor.MyEpsilon as
 * unchanged. Fields start at their defaults, and both non-default constructors go through the
 * setters. A source double within epsilon of 0 therefore arrives as exactly 0.
 */
using System;
using System.Runtime.Serialization;
using BelbeNor;
using BelbeNor.Config;

namespace ScriptSolution.Model
{
    [Serializable]
    public class PartialExecutionOrders : ViewModelBase, ISerializable
    {
        /// <summary>
        /// Дата-время выставления заявки.
        /// </summary>
        private DateTime _date;

        /// <summary>
        /// Тип сделки.
        /// </summary>
        private EnumOperation _operation;

        /// <summary>
        /// Balance has no description. Like Qty and PriceOrder, it ignores changes within
        /// CfgBelbeNor.MyEpsilon.
        /// </summary>
        private double _balance;

        /// <summary>
        /// Количество контрактов.
        /// </summary>
        private double _qty;

        /// <summary>
        /// Состояние заявки.
        /// </summary>
        private EnumOrderStatus _statusOrder;

        /// <summary>
        /// Уникальный идентификатор заявки.
        /// </summary>
        private string _id;

        /// <summary>
        /// Id ETS
        /// </summary>
        private string _numberOrder;

        /// <summary>
        /// Цена выставления заявки.
        /// </summary>
        private double _priceOrder;

        /// <summary>
        /// Коментарий отмены.
        /// </summary>
        private string _killComment;

        /// <summary>
        /// Коментарий отмены.
        /// </summary>
        public string KillComment
        {
            get => _killComment;
            set
            {
                if (_killComment == value)
                    return;
                _killComment = value;
                RaisePropertyChanged(nameof(KillComment));
            }
        }

        /// <summary>
        /// Дата-время выставления заявки.
        /// </summary>
        public DateTime Date
        {
            get => _date;
            set
            {
                if (_date == value)
                    return;
                _date = value;
                RaisePropertyChanged(nameof(Date));
            }
        }

        /// <summary>
        /// Тип сделки.
        /// </summary>
        public EnumOperation Operation
        {
            get => _operation;
            set
            {
                if (_operation == value)
                    return;
                _operation = value;
                RaisePropertyChanged(nameof(Operation));
            }
        }

        public double Balance
        {
            get => _balance;
            set
            {
                if (!(Math.Abs(_balance - value) > CfgBelbeNor.MyEpsilon))
                {
                    return;
                }

                _balance = value;
                RaisePropertyChanged(nameof(Balance));
            }
        }

        /// <summary>
        /// Количество контрактов.
        /// </summary>
        public double Qty
        {
            get => _qty;
            set
            {
                // A NaN quantity is never stored. The difference is NaN, NaN > epsilon is false,
                // and the setter returns with the old value kept.
                if (!(Math.Abs(_qty - value) > CfgBelbeNor.MyEpsilon))
                {
                    return;
                }

                _qty = value;
                RaisePropertyChanged(nameof(Qty));
            }
        }

        /// <summary>
        /// Состояние заявки.
        /// </summary>
        public EnumOrderStatus StatusOrder
        {
            get => _statusOrder;
            set
            {
                if (_statusOrder == value)
                    return;
                _statusOrder = value;
                RaisePropertyChanged(nameof(StatusOrder));
            }
        }

        /// <summary>
        /// Уникальный идентификатор заявки.
        /// </summary>
        public string Id
        {
            get => _id;
            set
            {
                // String comparison here is ordinal, so a change in letter case alone counts as a
                // change and notifies.
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Id ETS
        /// </summary>
        public string NumberOrder
        {
            get => _numberOrder;
            set
            {
                if (_numberOrder == value)
                    return;
                _numberOrder = value;
                RaisePropertyChanged(nameof(NumberOrder));
            }
        }

        /// <summary>
        /// Цена выставления заявки.
        /// </summary>
        public double PriceOrder
        {
            get => _priceOrder;
            set
            {
                // With MyEpsilon equal to e, moving the price from 100 to 100 + e/2 keeps 100 and
                // raises nothing. Moving it to 100 + 2e stores the new price.
                if (!(Math.Abs(_priceOrder - value) > CfgBelbeNor.MyEpsilon))
                {
                    return;
                }

                _priceOrder = value;
                RaisePropertyChanged(nameof(PriceOrder));
            }
        }

        public PartialExecutionOrders()
        {
        }
   
        /// <summary>
        /// Copies all nine properties. The strings are shared references, which strings being
        /// immutable makes harmless. A null part throws NullReferenceException.
        /// </summary>
        public PartialExecutionOrders(PartialExecutionOrders part)
        {
            Date = part.Date;
            Operation = part.Operation;
            Balance = part.Balance;
            Qty = part.Qty;
            StatusOrder = part.StatusOrder;
            Id = part.Id;
            NumberOrder = part.NumberOrder;
            PriceOrder = part.PriceOrder;
            KillComment = part.KillComment;
        }

        /// <summary>
        /// The enums are boxed in the stream and read back through GetValue and a cast. If any of
        /// the nine keys is missing, the Get call throws SerializationException.
        /// </summary>
        public PartialExecutionOrders(SerializationInfo info, StreamingContext context)
        {
            Date = info.GetDateTime(nameof(Date));
            Operation = (EnumOperation) info.GetValue(nameof(Operation), typeof(EnumOperation));

            Balance = info.GetDouble(nameof(Balance));
            Qty = info.GetDouble(nameof(Qty));
            StatusOrder = (EnumOrderStatus)info.GetValue(nameof(StatusOrder), typeof(EnumOrderStatus));
            Id = info.GetString(nameof(Id));
            NumberOrder = info.GetString(nameof(NumberOrder));
            PriceOrder = info.GetDouble(nameof(PriceOrder));
            KillComment = info.GetString(nameof(KillComment));
        }

        /// <summary>
        /// Keys come from nameof, so renaming a property changes its key, and a stream written
        /// under the old name no longer matches what the constructor reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Date), Date);
            info.AddValue(nameof(Operation), Operation);
            info.AddValue(nameof(Balance), Balance);
            info.AddValue(nameof(Qty), Qty);
            info.AddValue(nameof(StatusOrder), StatusOrder);
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(NumberOrder), NumberOrder);
            info.AddValue(nameof(PriceOrder), PriceOrder);
            info.AddValue(nameof(KillComment), KillComment);
        }
    }
}
