/*
 * Represents one order row: account, instrument, order and user ids, direction, quantities, price,
 * status, time and comment, plus a few bookkeeping values. Each backed property compares the new
 * value with the stored one, and only when they differ does it store the value and call
 * RaisePropertyChanged with the property's own name. The auto-properties RobotName, AnotherServer,
 * DateTimeKill and IsOrderRefDel neither check nor call. Strings, enums, the int and the DateTime
 * count any difference as a change, while the three doubles ignore changes within
 * CfgBelbeNor.MyEpsilon.
 */
using System;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Номер
    /// Дата и время
    /// Торговый счет
    /// Инструмент
    /// Количество
    /// Цена
    /// </summary>
    public class OrderModel : BelbeNor.ViewModelBase, IOrders
    {
        public string RobotName { get; set; }
        private int _ping;
        public int Ping
        {
            get { return _ping; }
            set
            {
                // Exact int comparison: assigning 120 when 120 is stored returns early without
                // calling RaisePropertyChanged.
                if (_ping == value)
                    return;

                _ping = value;
                RaisePropertyChanged(nameof(Ping));
            }
        }

        public bool AnotherServer { get; set; }

        public DateTime DateTimeKill { get; set; }

        private string _comment;
        public string Comment 
        {
            get { return _comment; }
            set
            {
                // String != compares contents, not references, so an equal string from a fresh row
                // is skipped. Null and an empty string count as different, so going from null to
                // "" does call RaisePropertyChanged.
                if (_comment != value)
                {
                    _comment = value;
                    RaisePropertyChanged(nameof(Comment));
                }
            }
        }

        private string _account;

        /// <summary>
        /// Номер счета
        /// </summary>
        public string Account
        {
            get { return _account; }

            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged(nameof(Account));
                }
            }
        }

        private string _symbol;

        /// <summary>
        /// Код инструмента
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }

            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged(nameof(Symbol));
                }
            }
        }

        private string _classCode;

        /// <summary>
        /// Код класса инструмента
        /// </summary>
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged(nameof(ClassCode));
                }
            }
        }

        private string _number;

        /// <summary>
        /// Номер заявки
        /// </summary>
        public string OrderId
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    // The backing field is _number but the name passed is OrderId. Because nameof
                    // follows the property, renaming the field leaves the reported name unchanged,
                    // while renaming the property changes it.
                    RaisePropertyChanged(nameof(OrderId));
                }
            }
        }

        private EnumOperation _operation;

        /// <summary>
        /// Направление заявки
        /// </summary>
        public EnumOperation Operation
        {
            get { return _operation; }

            set
            {
                if (_operation != value)
                {
                    _operation = value;
                    RaisePropertyChanged(nameof(Operation));
                }
            }
        }

        private double _balance;
        public double QuantityRemaining
        {
            get { return _balance; }

            set
            {
                // Changes within MyEpsilon are dropped. With ε standing for MyEpsilon, a stored 10
                // followed by 10 + 0.5ε keeps 10 and raises nothing, while 10 + 2ε is stored. A
                // new instance starts at 0, so assigning 0 does nothing. NaN fails the comparison,
                // so it is stored and raised on every set.
                if (Math.Abs(_balance - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _balance = value;
                RaisePropertyChanged(nameof(QuantityRemaining));
            }
        }

        private double _price;

        /// <summary>
        /// Цена
        /// </summary>
        public double Price
        {
            get { return _price; }

            set
            {
                // The tolerance is measured from the last stored price, not the last assigned one.
                // A series of steps each smaller than MyEpsilon does not register until their
                // total exceeds it.
                if (Math.Abs(_price - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _price = value;
                RaisePropertyChanged(nameof(Price));
            }
        }

        private double _quantity;

        /// <summary>
        /// Количество
        /// </summary>
        public double Quantity
        {
            get { return _quantity; }

            set
            {
                if (Math.Abs(_quantity - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _quantity = value;
                RaisePropertyChanged(nameof(Quantity));
            }
        }

        private EnumOrderStatus _status;

        /// <summary>
        /// Статус заявки (активна, исполнена, отменена, не исполнена)
        /// </summary>
        public EnumOrderStatus Status
        {
            get { return _status; }

            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged(nameof(Status));
                }
            }
        }

        private DateTime _time;

        /// <summary>
        /// Дата и время регистрации заявки
        /// </summary>
        public DateTime Time
        {
            get { return _time; }

            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind therefore leaves the old value, including its
                // Kind, in place and raises nothing.
                if (_time != value)
                {
                    _time = value;
                    RaisePropertyChanged(nameof(Time));
                }
            }
        }

        private string _clientCode;

        /// <summary>
        /// Код клиента, если задано
        /// </summary>
        public string ClientCode
        {
            get { return _clientCode; }

            set
            {
                if (_clientCode != value)
                {
                    _clientCode = value;
                    RaisePropertyChanged(nameof(ClientCode));
                }
            }
        }

        private string _id;

        /// <summary>
        /// Идентификатор заявки
        /// </summary>
        public string UserId
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged(nameof(UserId));
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it does not call RaisePropertyChanged.
        /// </summary>
        public bool IsOrderRefDel { get; set; }
    }

}
