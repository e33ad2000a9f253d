/*
 * Describes one time window for a trading robot: start and end times, an action kind, flags for
 * closing positions, cancelling orders and using market orders, an integer setting and seven
 * per-weekday switches. Every setter stores the value and raises a change notification only when
 * it differs from the current one. SetTradeDays turns the weekday switches into the display string
 * DayTorg, and it must be called after the switches change, because the setters do not rebuild
 * that text. GetObjectData and the serialization constructor store and restore every property by
 * name, DayTorg included, so a restored window shows its saved text without a call to
 * SetTradeDays.
 */
using System;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using BelbeNor;
using static PRIVALIN.Resources.LanguageModel;

namespace ScriptSolution.Model.ModelsForRobots
{
    [Serializable]
    public class TimeOpenPozModel : ViewModelBase, ISerializable
    {
        private EnumTimeAction _typeAction;
        private bool _isUse;
        private bool _check;
        private DateTime _timeStart;
        private DateTime _timeEnd;
        private bool _isClosePoz;
        private bool _isKillOrdersForOpen;
        private bool _isKillOrdersForClose;
        private int _timeBeforeEnd;
        private bool _isMarket;
        /// <summary>
        /// One switch per weekday; SetTradeDays reads all seven, and TimeTradeModel.CopyList copies
        /// each one by name.
        /// </summary>
        private bool _isTorgMonday;
        private bool _isTorgTuesday;
        private bool _isTorgWednesday;
        private bool _isTorgThursday;
        private bool _isTorgFriday;
        private bool _isTorgSaturday;
        private bool _isTorgSunday;
        /// <summary>
        /// Display text for the selected weekdays. SetTradeDays writes it, or the serialization
        /// constructor restores it; it is never derived when read.
        /// </summary>
        private string _dayTorg;

        public string DayTorg
        {
            get => _dayTorg;
            set
            {
                // String inequality compares contents, so assigning an equal string, even a
                // different instance, raises no notification.
                if (_dayTorg != value)
                {
                    _dayTorg = value;
                    RaisePropertyChanged("DayTorg");
                }
            }
        }
        public bool IsTorgSunday
        {
            get => _isTorgSunday;
            set
            {
                if (_isTorgSunday != value)
                {
                    _isTorgSunday = value;
                    RaisePropertyChanged("IsTorgSunday");
                }
            }
        }
        public bool IsTorgSaturday
        {
            get => _isTorgSaturday;
            set
            {
                if (_isTorgSaturday != value)
                {
                    _isTorgSaturday = value;
                    RaisePropertyChanged("IsTorgSaturday");
                }
            }
        }
        public bool IsTorgFriday
        {
            get => _isTorgFriday;
            set
            {
                if (_isTorgFriday != value)
                {
                    _isTorgFriday = value;
                    RaisePropertyChanged("IsTorgFriday");
                }
            }
        }
        public bool IsTorgThursday
        {
            get => _isTorgThursday;
            set
            {
                if (_isTorgThursday != value)
                {
                    _isTorgThursday = value;
                    RaisePropertyChanged("IsTorgThursday");
                }
            }
        }
        public bool IsTorgWednesday
        {
            get => _isTorgWednesday;
            set
            {
                if (_isTorgWednesday != value)
                {
                    _isTorgWednesday = value;
                    RaisePropertyChanged("IsTorgWednesday");
                }
            }
        }
        public bool IsTorgTuesday
        {
            get => _isTorgTuesday;
            set
            {
                if (_isTorgTuesday != value)
                {
                    _isTorgTuesday = value;
                    RaisePropertyChanged("IsTorgTuesday");
                }
            }
        }
        public bool IsTorgMonday
        {
            get => _isTorgMonday;
            set
            {
                if (_isTorgMonday != value)
                {
                    _isTorgMonday = value;
                    RaisePropertyChanged("IsTorgMonday");
                }
            }
        }
        /// <summary>
        /// Like every setter in this class, this one notifies only on a real change, so bulk
        /// assignment from a copy or from a stream notifies only for values that differ from the
        /// defaults.
        /// </summary>
        public bool IsUse
        {
            get => _isUse;

            set
            {
                if (_isUse != value)
                {
                    _isUse = value;
                    RaisePropertyChanged("IsUse");
                }
            }
        }
        /// <summary>
        /// Enum values compare by their underlying number, so assigning the same member again is
        /// ignored.
        /// </summary>
        public EnumTimeAction TypeAction
        {
            get => _typeAction;

            set
            {
                if (_typeAction != value)
                {
                    _typeAction = value;
                    RaisePropertyChanged("TypeAction");
                }
            }
        }
        public bool Check
        {
            get => _check;

            set
            {
                if (_check != value)
                {
                    _check = value;
                    RaisePropertyChanged("Check");
                }
            }
        }
        public DateTime TimeStart
        {
            get => _timeStart;

            set
            {
                // DateTime inequality compares ticks only. If a value has the same ticks but a
                // different Kind, it is treated as unchanged: the old value, with its old Kind, is
                // kept and no notification is raised.
                if (_timeStart != value)
                {
                    _timeStart = value;
                    RaisePropertyChanged("TimeStart");
                }
            }
        }
        public DateTime TimeEnd
        {
            get => _timeEnd;

            set
            {
                if (_timeEnd != value)
                {
                    _timeEnd = value;
                    RaisePropertyChanged("TimeEnd");
                }
            }
        }
        public bool IsClosePoz
        {
            get => _isClosePoz;

            set
            {
                if (_isClosePoz != value)
                {
                    _isClosePoz = value;
                    RaisePropertyChanged("IsClosePoz");
                }
            }
        }
        public bool IsKillOrdersForClose
        {
            get => _isKillOrdersForClose;

            set
            {
                if (_isKillOrdersForClose != value)
                {
                    _isKillOrdersForClose = value;
                    RaisePropertyChanged("IsKillOrdersForClose");
                }
            }
        }
        public bool IsKillOrdersForOpen
        {
            get => _isKillOrdersForOpen;

            set
            {
                if (_isKillOrdersForOpen != value)
                {
                    _isKillOrdersForOpen = value;
                    RaisePropertyChanged("IsKillOrdersForOpen");
                }
            }
        }
        /// <summary>
        /// Integer setting that is stored and restored through GetInt32 along with the others.
        /// </summary>
        public int TimeBeforeEnd
        {
            get => _timeBeforeEnd;
            set
            {
                if (_timeBeforeEnd != value)
                {
                    _timeBeforeEnd = value;
                    RaisePropertyChanged("TimeBeforeEnd");
                }
            }
        }
        public bool IsMarket
        {
            get => _isMarket;
            set
            {
                if (_isMarket != value)
                {
                    _isMarket = value;
                    RaisePropertyChanged("IsMarket");
                }
            }
        }
        /// <summary>
        /// Builds DayTorg from the seven weekday switches. When all seven are on, the whole-week
        /// text is used instead of a list. Otherwise, the short name of each enabled day is
        /// appended in order from Monday to Sunday, and every name except Sunday's is followed by a
        /// comma and a space. For example, Monday and Sunday give the short Monday name, a comma, a
        /// space, then the short Sunday name, while Monday alone gives the short Monday name
        /// followed by a comma and a space.
        /// </summary>
        public void SetTradeDays()
        {
            string day = "";
            // All seven switches must be on to get the whole-week text; any six of them fall
            // through to the per-day list.
            if (IsTorgMonday && IsTorgTuesday && IsTorgWednesday && IsTorgThursday && IsTorgFriday 
                && IsTorgSaturday && IsTorgSunday)
            {
                // Looks up the text for the resource key through the statically imported
                // LanguageModel.GetString.
                day = GetString(LanguageRobotSettingKeys.AllWeekKey);
            }
            else
            {
                if (IsTorgMonday)
                {
                    // Each enabled day appends its text to what the earlier checks built, which
                    // fixes the Monday-to-Sunday order.
                    day = day + GetString(LanguageRobotSettingKeys.ShortMondayKey) + ", ";
                }
                if (IsTorgTuesday)
                {
                    day = day + GetString(LanguageRobotSettingKeys.ShortTuesdayKey) + ", ";
                }
                if (IsTorgWednesday)
                {
                    day = day + GetString(LanguageRobotSettingKeys.ShortWednesdayKey) + ", ";
                }
                if (IsTorgThursday)
                {
                    day = day + GetString(LanguageRobotSettingKeys.ShortThursdayKey) + ", ";
                }
                if (IsTorgFriday)
                {
                    day = day + GetString(LanguageRobotSettingKeys.ShortFridayKey) + ", ";
                }

                if (IsTorgSaturday)
                {
                    day = day + GetString(LanguageRobotSettingKeys.ShortSaturdayKey) + ", ";
                }

                // Sunday is checked last, so its name is appended with no separator after it.
                if (IsTorgSunday)
                {
                    day = day + GetString(LanguageRobotSettingKeys.ShortSundayKey);
                }
            }
            // Assigned through the property so bound views see the new text; if the built text
            // equals the current one, nothing is raised.
            DayTorg = day;
        }

        #region ISerializable implemintation
        /// <summary>
        /// The key strings here must match those read by the serialization constructor. TypeAction
        /// is added as a boxed enum and is read back with GetValue and a cast.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsUse", IsUse);
            info.AddValue("TypeAction", TypeAction);
            info.AddValue("Check", Check);
            info.AddValue("TimeStart", TimeStart);
            info.AddValue("TimeEnd", TimeEnd);
            info.AddValue("IsClosePoz", IsClosePoz);
            info.AddValue("IsKillOrdersForOpen", IsKillOrdersForOpen);
            info.AddValue("IsKillOrdersForClose", IsKillOrdersForClose);
            info.AddValue("TimeBeforeEnd", TimeBeforeEnd);
            // IsMarket is written here and read back by the serialization constructor.
            info.AddValue("IsMarket", IsMarket);
            info.AddValue("IsTorgMonday", IsTorgMonday);
            info.AddValue("IsTorgTuesday", IsTorgTuesday);
            info.AddValue("IsTorgWednesday", IsTorgWednesday);
            info.AddValue("IsTorgThursday", IsTorgThursday);
            info.AddValue("IsTorgFriday", IsTorgFriday);
            info.AddValue("IsTorgSaturday", IsTorgSaturday);
            info.AddValue("IsTorgSunday", IsTorgSunday);
            // DayTorg is stored as text, so it keeps whatever SetTradeDays last produced, even if
            // the switches changed after that call.
            info.AddValue("DayTorg", DayTorg);
        }
        #endregion
        #region Создание,сериализация,копия

        /// <summary>
        /// Leaves every setting at its default: all switches off, TypeAction at the enum's zero
        /// value, both times at DateTime.MinValue, TimeBeforeEnd at 0 and DayTorg null.
        /// </summary>
        public TimeOpenPozModel() { }

        /// <summary>
        /// Конструтор сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public TimeOpenPozModel(SerializationInfo info,StreamingContext context)
        {
            // Reads back each key written by GetObjectData. A key absent from the stream makes the
            // matching Get call throw a SerializationException, so a new property has to be added
            // to both methods and to TimeTradeModel.CopyList.
            IsUse = info.GetBoolean("IsUse");
            // SerializationInfo has no enum-specific getter, so the boxed value is read with
            // GetValue and cast back to EnumTimeAction.
            TypeAction = (EnumTimeAction)info.GetValue("TypeAction", typeof(EnumTimeAction));
            Check = info.GetBoolean("Check");
            TimeStart = info.GetDateTime("TimeStart");
            TimeEnd = info.GetDateTime("TimeEnd");
            IsClosePoz = info.GetBoolean("IsClosePoz");
            IsKillOrdersForOpen = info.GetBoolean("IsKillOrdersForOpen");
            IsKillOrdersForClose = info.GetBoolean("IsKillOrdersForClose");
            TimeBeforeEnd = info.GetInt32("TimeBeforeEnd");
            IsMarket = info.GetBoolean("IsMarket");
            IsTorgMonday = info.GetBoolean("IsTorgMonday");
            IsTorgTuesday = info.GetBoolean("IsTorgTuesday");
            IsTorgWednesday = info.GetBoolean("IsTorgWednesday");
            IsTorgThursday = info.GetBoolean("IsTorgThursday");
            IsTorgFriday = info.GetBoolean("IsTorgFriday");
            IsTorgSaturday = info.GetBoolean("IsTorgSaturday");
            IsTorgSunday = info.GetBoolean("IsTorgSunday");
            // Restores the saved text directly instead of calling SetTradeDays, so the text is
            // exactly what was stored.
            DayTorg = info.GetString("DayTorg");
        }
        #endregion
    }
}
