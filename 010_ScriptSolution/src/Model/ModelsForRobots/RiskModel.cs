/*
 * Describes one risk rule for a robot: its kind, how change is measured, an activation threshold,
 * a change amount, and the action to take, with Pause and TimeEdnRisk as parameters of some
 * actions. SetActionString turns Action and its parameter into display text in ActionString and
 * gives the rule a new NameGuid. Fifteen persisted values are handled identically by the copy
 * constructor, the deserialization constructor and GetObjectData, while the members marked
 * XmlIgnore hold run-time state that none of those three carry over. Setters notify only on real
 * change, with doubles compared against CfgBelbeNor.MyEpsilon.
 */
using PRIVALIN.Resources;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using BelbeNor.Config;
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace ScriptSolution.Model.ModelsForRobots
{
    /// <summary>
    /// The XmlIgnore attributes below affect only XML serialization; the ISerializable path
    /// separately lists in GetObjectData what it saves.
    /// </summary>
    [Serializable]
    public class RiskModel:ViewModelBase,ISerializable
    {
        /// <summary>
        /// Вычислять ли режим трелинга
        /// </summary>
        [XmlIgnore]
        public bool IsActiveTralling { get; set; }
        /// <summary>
        /// Максимальное значение трейлинга когда он включился (счетчик)
        /// </summary>
        [XmlIgnore]
        public double MaxTrellingProfit { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// SetActionString replaces this with a new GUID on every call, while the copy and
        /// deserialization constructors keep the existing one, so a copy shares its source's
        /// NameGuid.
        /// </summary>
        private string _nameGuid;
        public string NameGuid
        {
            get { return _nameGuid; }
            set { if (_nameGuid != value)
                {
                    _nameGuid = value;
                    RaisePropertyChanged(nameof(NameGuid));
                }            
            }
        }

        private bool _isUse;
        public bool IsUse
        {
            get { return _isUse; }
            set { 
                if (_isUse != value)
                {
                    _isUse = value;
                    RaisePropertyChanged(nameof(IsUse));
                }
            }
        }
        private EnumRisk _typeRisk;
        public EnumRisk TypeRisk
        {
            get { return _typeRisk; }
            set {
                if (_typeRisk != value)
                {
                    _typeRisk = value;
                    RaisePropertyChanged(nameof(TypeRisk));
                }
            }
        }
        private EnumRiskTypeChange  _typePointChange;
        public EnumRiskTypeChange TypePointChange
        {
            get { return _typePointChange; }
            set { 
                if (_typePointChange != value)
                {
                    _typePointChange = value;
                    RaisePropertyChanged(nameof(TypePointChange));
                }
            }
        }
        private double _conditionActivation;
        public double ConditionActivation
        {
            get { return _conditionActivation; }
            // Updates smaller than CfgBelbeNor.MyEpsilon are dropped, and no notification is
            // raised.
            set { if (Math.Abs(_conditionActivation - value) > CfgBelbeNor.MyEpsilon)
                {
                    _conditionActivation = value;
                    RaisePropertyChanged(nameof(ConditionActivation));
                }
            }
        }

        private double _change;
        /// <summary>
        /// Изменение, если трелинг то проценты если дельта то сумма, если
        /// стоп то стоп
        /// </summary>
        public double Change
        {
            get { return _change; }
            set { if (Math.Abs(_change-value) > CfgBelbeNor.MyEpsilon)
                {
                    _change = value;
                    RaisePropertyChanged(nameof(Change));
                }
            }
        }
        /// <summary>
        /// Integer counterpart of Change, compared exactly, so every different value is stored and
        /// notified.
        /// </summary>
        private int _changeInt;
        public int ChangeInt
        {
            get { return _changeInt; }
            set { 
                if (_changeInt != value)
                {
                    _changeInt = value;
                    RaisePropertyChanged(nameof(ChangeInt));
                }
            }
        }

        /// <summary>
        /// Decides which text SetActionString builds; setting it alone leaves ActionString as it
        /// was.
        /// </summary>
        private EnumRiskAction _action;
        public EnumRiskAction Action
        {
            get { return _action; }
            set { 
                if (_action != value)
                {
                    _action = value;
                    RaisePropertyChanged(nameof(Action));
                }
            }
        }
        /// <summary>
        /// Not rebuilt when Action, Pause or TimeEdnRisk change; it keeps the text from the last
        /// SetActionString call or from the copied or deserialized source.
        /// </summary>
        private string _actionString;
        public string ActionString
        {
            get { return _actionString; }
            set { if (_actionString != value)
                {
                    _actionString = value;
                    RaisePropertyChanged(nameof(ActionString));
                }            
            }
        }
        /// <summary>
        /// Appended as a number to the text for the PausaSeconds and PausaBars actions.
        /// </summary>
        private int _pause;
        public int Pause
        {
            get { return _pause; }
            set { if (_pause != value)
                {
                    _pause = value;
                    RaisePropertyChanged(nameof(Pause));
                }
            
            }
        }
       /// <summary>
       /// Закрывать позиции с убить заявки
       /// </summary>
        private bool _closePosAndKillOrders;
        public bool ClosePosAndKillOrders
        {
            get { return _closePosAndKillOrders; }
            set
            {
                if (_closePosAndKillOrders != value)
                {
                    _closePosAndKillOrders = value;
                    RaisePropertyChanged(nameof(ClosePosAndKillOrders));
                }
            }
        }
        /// <summary>
        /// Время окончания риск-контроля
        /// </summary>
        private DateTime _timeEdnRisk;
        /// <summary>
        /// Only the TimeOfDay part appears in ActionString, so 18:45:00 on any date prints as
        /// 18:45:00.
        /// </summary>
        public DateTime TimeEdnRisk
        {
            get { return _timeEdnRisk; }
            set { 
                if (_timeEdnRisk !=value)
                {
                    _timeEdnRisk = value;
                    RaisePropertyChanged(nameof(TimeEdnRisk));
                
                }
            }
        }

        /// <summary>
        /// Время начала риск-контроля
        /// </summary>
        private DateTime _timeStartRisk;
        public DateTime TimeStartRisk
        {
            get { return _timeStartRisk; }
            set
            {
                if (_timeStartRisk != value)
                {
                    _timeStartRisk = value;
                    RaisePropertyChanged(nameof(TimeStartRisk));

                }
            }
        }

        /// <summary>
        /// Starts from the enum name of Action and overrides it for three actions, each with a
        /// localized label from LanguageModel plus a space and a value; for example, Action
        /// PausaBars with Pause 3 gives the PauseBarsKey text followed by " 3". Any other action
        /// keeps its plain enum name. Both assignments go through the setter, so PropertyChanged
        /// may fire twice in one call.
        /// </summary>
        public void SetActionString()
        {
           ActionString = Action.ToString();
            // The three checks are independent, but Action holds one value, so at most one of them
            // replaces the text.
            if (Action == EnumRiskAction.StopToEndTimeRisk)
            {
                ActionString =LanguageModel.GetString(LanguageRobotSettingKeys.StopBeforeKey) +" "+ TimeEdnRisk.TimeOfDay.ToString();
            }
            if (Action == EnumRiskAction.PausaSeconds)
            {
                ActionString = LanguageModel.GetString(LanguageRobotSettingKeys.PauseSecondKey) + " " + Pause.ToString();
            }
            if (Action == EnumRiskAction.PausaBars)
            {
                ActionString =LanguageModel.GetString(LanguageRobotSettingKeys.PauseBarsKey) + " " + Pause.ToString();
            }
            // Runs after the text is built and on every call, even when the text did not change,
            // so the rule gets a new identity each time.
            NameGuid = Guid.NewGuid().ToString();    
        }

        /// <summary>
        /// StatisticInterval is still created by its field initializer; all other members start at
        /// their defaults.
        /// </summary>
        public RiskModel()
        {
        }
        /// <summary>
        /// Copies the fifteen persisted values through the setters; IsActiveTralling,
        /// MaxTrellingProfit and ActivatedMessage stay at defaults and StatisticInterval is a fresh
        /// instance, so run-time state is not shared with the source. A null rm throws
        /// NullReferenceException.
        /// </summary>
        public RiskModel(RiskModel rm)
        {
            IsUse = rm.IsUse;
            Name = rm.Name;
            NameGuid = rm.NameGuid;
            TypeRisk = rm.TypeRisk;
            TypePointChange = rm.TypePointChange;
            ConditionActivation = rm.ConditionActivation;
            Change = rm.Change;
            ChangeInt = rm.ChangeInt;
            Action = rm.Action;
            ActionString = rm.ActionString;
            Pause = rm.Pause;
            ClosePosAndKillOrders = rm.ClosePosAndKillOrders;
            // Copied before the two risk times although its property is declared later; the order
            // has no effect because the setters are independent.
            TimeActivationBlocking = rm.TimeActivationBlocking;
            TimeEdnRisk = rm.TimeEdnRisk;
            TimeStartRisk = rm.TimeStartRisk;
        }

        #region ISerializable Members

        /// <summary>
        /// Reads the same fifteen keys written by GetObjectData; enums come back through GetValue
        /// with their type and a cast. Values pass through setters that start from defaults, so a
        /// stored double within CfgBelbeNor.MyEpsilon of 0 is read as 0.
        /// </summary>
        public RiskModel(SerializationInfo info, StreamingContext context)
        {
            IsUse = info.GetBoolean("IsUse");
            Name = info.GetString("Name");
            NameGuid = info.GetString("NameGuid");
            TypeRisk=(EnumRisk)info.GetValue("TypeRisk", typeof(EnumRisk));
            TypePointChange=(EnumRiskTypeChange)info.GetValue("TypePointChange", typeof(EnumRiskTypeChange));
            ConditionActivation = info.GetDouble("ConditionActivation");
            Change = info.GetDouble("Change");
            ChangeInt = info.GetInt32("ChangeInt");
            Action=(EnumRiskAction)info.GetValue("Action",typeof(EnumRiskAction));
            ActionString = info.GetString("ActionString");
            Pause = info.GetInt32("Pause");
            ClosePosAndKillOrders = info.GetBoolean("ClosePosAndKillOrders");
            TimeActivationBlocking = info.GetDateTime("TimeActivationBlocking");
            TimeEdnRisk = info.GetDateTime("TimeEdnRisk");
            TimeStartRisk = info.GetDateTime("TimeStartRisk");
        }

        /// <summary>
        /// Writes fifteen keys named after the properties; a key added or renamed here must be
        /// changed in the constructor above as well, or reading throws.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsUse", IsUse);
            info.AddValue("Name", Name);
            info.AddValue("NameGuid", NameGuid);
            info.AddValue("TypeRisk", TypeRisk);
            info.AddValue("TypePointChange", TypePointChange);
            info.AddValue("ConditionActivation", ConditionActivation);
            info.AddValue("Change", Change);
            info.AddValue("ChangeInt", ChangeInt);
            info.AddValue("Action", Action);
            info.AddValue("ActionString", ActionString);
            info.AddValue("Pause", Pause);
            info.AddValue("ClosePosAndKillOrders", ClosePosAndKillOrders);
            info.AddValue("TimeActivationBlocking", TimeActivationBlocking);
            info.AddValue("TimeEdnRisk", TimeEdnRisk);
            info.AddValue("TimeStartRisk", TimeStartRisk);
        }

        #endregion
        /// <summary>
        /// Статистика
        /// </summary>
        [XmlIgnore]
        public StatisticDayModel StatisticInterval = new StatisticDayModel();

        /// <summary>
        /// Not written by GetObjectData and not copied by the copy constructor, so the message
        /// exists only on the instance that set it.
        /// </summary>
        private string _activatedMessage;
        [XmlIgnore]
        public string ActivatedMessage
        {
            get { return _activatedMessage; }
            set {
                if (_activatedMessage != value)
                {
                    _activatedMessage = value;
                    RaisePropertyChanged(nameof(ActivatedMessage));
                }
            }
        }


        /// <summary>
        /// Persisted and copied like the other times even though it is declared after the
        /// serialization members.
        /// </summary>
        private DateTime _timeActivationBlocking;
        /// <summary>
        /// В какое время не следует торговать, 
        /// Время ввода в игнор что бы оценить 
        /// правильность свечи колличество секунд, если 
        /// оно будет равно нулю то не будет 
        /// игнорироваться
        /// </summary>
        public DateTime TimeActivationBlocking
        {
            get { return _timeActivationBlocking; }
            set
            {
                if (_timeActivationBlocking != value)
                {
                    _timeActivationBlocking = value;
                    RaisePropertyChanged(nameof(TimeActivationBlocking));
                }
            }
        }
    }
}
