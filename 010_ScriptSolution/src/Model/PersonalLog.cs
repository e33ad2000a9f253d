/*
 * Represents one log message as plain properties that raise a change notification whenever their
 * value changes. Each message carries its time, type, text, sequence number, client code, robot
 * name, strategy name and a Bar number. Unlike the models alongside it, it has no copy constructor
 * and no serialization support. It uses only the implicit parameterless constructor, so every
 * field keeps its default until set.
 */
using BelbeNor;
using System;

namespace ScriptSolution.Model
{
    public class PersonalLog : ViewModelBase
    {
        /// <summary>
        /// The fields start at their defaults: null for the strings, 0 for NumberMessage and Bar,
        /// and DateTime.MinValue for the time.
        /// </summary>
        private DateTime _dateTimeMessage;
        private string _typeMessage;
        private string _message;
        private int _numberMessage;

        private string _clientCode;

        private string _nameRobot;

        /// <summary>
        /// Имя стратегии.
        /// </summary>
        private string _nameStatetgy;

        private int _bar;
        /// <summary>
        /// Имя стратегии.
        /// </summary>
        public string NameStatetgy
        {
            get => _nameStatetgy;
            set
            {
                if (_nameStatetgy == value)
                    return;
                _nameStatetgy = value;

                RaisePropertyChanged(nameof(NameStatetgy));
            }
        }
        /// <summary>
        /// Bar and NumberMessage have no range check, so zero or negative values are stored as
        /// given.
        /// </summary>
        public int Bar
        {
            get => _bar;
            set
            {
                if (_bar == value)
                    return;
                _bar = value;
                RaisePropertyChanged(nameof(Bar));
            }
        }
        /// <summary>
        /// Код аккаунта.
        /// </summary>
        public string ClientCode
        {
            get => _clientCode;
            set
            {
                if (_clientCode == value)
                    return;
                _clientCode = value;

                RaisePropertyChanged(nameof(ClientCode));
            }
        }
        public string NameRobot {
            get => _nameRobot;
            set
            {
                if (_nameRobot == value) return;
                _nameRobot = value;
                RaisePropertyChanged(nameof(NameRobot));
            }
        }
   
        public int NumberMessage
        {
            get => _numberMessage;
            set
            {
                if (_numberMessage == value)
                    return;
                _numberMessage = value;
                RaisePropertyChanged(nameof(NumberMessage));

            }
        }

        /// <summary>
        /// Дата-время сообщения.
        /// </summary>
        public DateTime DateTimeMessage
        {
            get => _dateTimeMessage;
            set
            {
                if (_dateTimeMessage == value)
                    return;
                _dateTimeMessage = value;
                RaisePropertyChanged(nameof(DateTimeMessage));
                
            }
        }

        /// <summary>
        /// Тип сообщения (Ошибка, Информация, Предупреждение).
        /// </summary>
        public string TypeMessage
        {
            get => _typeMessage;
            set
            {
                // Static object.Equals returns true for the same reference, false when only one
                // side is null, and otherwise calls string.Equals. The result therefore matches
                // the ordinal == test used by the other setters.
                if (Equals(_typeMessage, value)) return;
                _typeMessage = value;
                RaisePropertyChanged(nameof(TypeMessage));
            }
        }

        /// <summary>
        /// Сообщение.
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                if (_message == value)
                    return;
                _message = value;
                RaisePropertyChanged(nameof(Message));               
            }
        }
    }
}
