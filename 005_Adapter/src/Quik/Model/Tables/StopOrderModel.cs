/*
 * Represents one stop order row: number, time, type, instrument, direction, account, client code,
 * trigger and execution prices, quantity figures, linked order number, status, result, ids and
 * offset settings. Each backed property compares the new value with its field, and only on a
 * difference does it store the value and call RaisePropertyChanged with the property's name.
 * Doubles treat any difference within CfgBelbeNor.MyEpsilon as no change, while strings, enums and
 * the DateTime change on any difference. No setter touches another property, so related fields
 * stay consistent only if the caller assigns them consistently.
 */
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;
using System;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Номер
    /// Дата и время
    /// Тип
    /// Инструмент
    /// Класс ценной бумаги
    /// Вид операции
    /// Торговый счет
    /// Количество
    /// Цена исполнения
    /// </summary>
    public class StopOrderModel : BelbeNor.ViewModelBase, IStop
    {
        /// <summary>
        /// AnotherServer, DateTimeKill and KillCount are plain auto-properties. Assigning them
        /// never calls RaisePropertyChanged, so their changes raise no notice.
        /// </summary>
        public bool AnotherServer { get; set; }

        public DateTime DateTimeKill { get; set; }

        /// <summary>
        /// An int with no bounds check: any value a caller assigns, negative included, is stored as
        /// is.
        /// </summary>
        public int KillCount { get; set; }

        private string _number;

        /// <summary>
        /// Номер
        /// </summary>
        public string Number
        {
            get { return _number; }

            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged(nameof(Number));
                }
            }
        }

        private DateTime _time;

        /// <summary>
        /// Дата и время регистрации стоп-заявки
        /// </summary>
        public DateTime Time
        {
            get { return _time; }

            set
            {
                // DateTime != compares ticks and ignores Kind. The same instant assigned with
                // another Kind is skipped, and the stored Kind stays.
                if (_time != value)
                {
                    _time = value;
                    RaisePropertyChanged(nameof(Time));
                }
            }
        }

        private EnumStopOrders _typeStop;

        /// <summary>
        /// Тип стоп-заявки
        /// </summary>
        public EnumStopOrders TypeStop
        {
            get { return _typeStop; }

            set
            {
                // Enum inequality compares underlying values, so even a value not named in
                // EnumStopOrders is stored and raised if it differs from the current one.
                if (_typeStop != value)
                {
                    _typeStop = value;
                    RaisePropertyChanged(nameof(TypeStop));
                }
            }
        }

        private string _symbol;

        /// <summary>
        /// Symbol инструмента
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
        /// Класс инструмента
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

        private EnumOperation _operation;

        /// <summary>
        /// Направление операции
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

        private string _account;

        /// <summary>
        /// Торговый счет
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

        private string _clientCode;

        /// <summary>
        /// Код клиента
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

        private double _stopPrice;

        /// <summary>
        /// Цена срабатывания
        /// </summary>
        public double StopPrice
        {
            get { return _stopPrice; }

            set
            {
                // With ε standing for MyEpsilon, a stored trigger price of 250 keeps 250 and
                // raises nothing when 250 + 0.5ε is assigned, but takes 250 + 2ε. On a new
                // instance the field is 0, so assigning 0 does nothing.
                if (Math.Abs(_stopPrice - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _stopPrice = value;
                RaisePropertyChanged(nameof(StopPrice));
            }
        }

        private double _price;

        /// <summary>
        /// Цена исполнения
        /// </summary>
        public double Price
        {
            get { return _price; }

            set
            {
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

        private double _balance;

        /// <summary>
        /// Остаток
        /// </summary>
        public double Balance
        {
            get { return _balance; }

            set
            {
                // Balance, Quantity and FilledQuantity are independent fields. Setting
                // FilledQuantity does not reduce Balance, and nothing here checks that the three
                // agree.
                if (Math.Abs(_balance - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _balance = value;
                RaisePropertyChanged(nameof(Balance));
            }
        }

        private double _filledQuantity;
        public double FilledQuantity
        {
            get { return _filledQuantity; }

            set
            {
                // The tolerance is measured from the stored value, so small steps accumulate.
                // Starting from 0, assigning 0.4ε and then 0.8ε leaves 0 both times, and 1.2ε is
                // the first value stored and raised.
                if (Math.Abs(_filledQuantity - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _filledQuantity = value;
                RaisePropertyChanged(nameof(FilledQuantity));
            }
        }

        private string _comment;
        public string Comment
        {
            get { return _comment; }
            set
            {
                // String != compares contents, so a null and an empty comment count as different,
                // and switching between them calls RaisePropertyChanged.
                if (_comment != value)
                {
                    _comment = value;
                    RaisePropertyChanged(nameof(Comment));
                }
            }
        }

        private string _numberOrder;

        /// <summary>
        /// Номер связанной заявки
        /// </summary>
        public string NumberOrder
        {
            get { return _numberOrder; }

            set
            {
                // NumberOrder is a separate field from Number, and assigning one never changes the
                // other.
                if (_numberOrder != value)
                {
                    _numberOrder = value;
                    RaisePropertyChanged(nameof(NumberOrder));
                }
            }
        }

        private EnumOrderStatus _status;

        /// <summary>
        /// Статус стоп-заявки
        /// </summary>
        public EnumOrderStatus Status
        {
            get { return _status; }

            set
            {
                // Status and Result share EnumOrderStatus but have their own fields and names
                // passed to RaisePropertyChanged. Updating Status leaves Result as it was, and the
                // reverse holds too.
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged(nameof(Status));
                }
            }
        }

        private EnumOrderStatus _result;

        /// <summary>
        /// Результат стоп-заявки
        /// </summary>
        public EnumOrderStatus Result
        {
            get { return _result; }

            set
            {
                if (_result != value)
                {
                    _result = value;
                    RaisePropertyChanged(nameof(Result));
                }
            }
        }

        private string _uid;

        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        public string Uid
        {
            get { return _uid; }

            set
            {
                // Uid and Id are separate strings, each with its own call. Neither is derived from
                // the other or from Number.
                if (_uid != value)
                {
                    _uid = value;
                    RaisePropertyChanged(nameof(Uid));
                }
            }
        }

        private string _id;

        /// <summary>
        /// Идентификатор заявки
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged(nameof(Id));
                }
            }
        }

        private double _spread;

        /// <summary>
        /// Защитный спред
        /// </summary>
        public double Spread
        {
            get { return _spread; }

            set
            {
                // NaN makes the comparison false, so assigning NaN to Spread, or to any double
                // here, stores it and calls RaisePropertyChanged every time.
                if (Math.Abs(_spread - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _spread = value;
                RaisePropertyChanged(nameof(Spread));
            }
        }

        private double _otstupMaxMin;

        /// <summary>
        /// Отступ от максимума-минимума
        /// </summary>
        public double OtstupMaxMin
        {
            get { return _otstupMaxMin; }

            set
            {
                if (Math.Abs(_otstupMaxMin - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _otstupMaxMin = value;
                RaisePropertyChanged(nameof(OtstupMaxMin));
            }
        }

        private double _tpActivationPrice;

        /// <summary>
        /// Цена активации тейк-профита
        /// </summary>
        public double TpActivationPrice
        {
            get { return _tpActivationPrice; }

            set
            {
                // Follows the same tolerance rule. No setter here compares it with StopPrice or
                // Price, so any ordering between these prices is left to the caller.
                if (Math.Abs(_tpActivationPrice - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _tpActivationPrice = value;
                RaisePropertyChanged(nameof(TpActivationPrice));
            }
        }

        /// <summary>
        /// These three flags are plain auto-properties, so setting them calls nothing. Nothing in
        /// this class reads them together with Spread or OtstupMaxMin.
        /// </summary>
        public bool IsStopOrderRefDel { get; set;}

        public bool IsPercentOtstupMaxMin { get; set; }

        public bool IsPercentSpread { get; set; }
    }
}
