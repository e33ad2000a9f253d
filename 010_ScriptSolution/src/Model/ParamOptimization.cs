/*
 * Describes one strategy parameter: a name, description and group tag, a value held in one of
 * several typed slots, and a TypeControl string naming one of the EnumTypeControl kinds. The slots
 * are double, int, bool, string, DateTime and lists. Each overloaded constructor fills only the
 * slots its kind needs, so which fields are meaningful depends on the constructor used. Numeric
 * parameters also carry a StartStep, EndStep and StepOptimization range. Data-grid parameters
 * carry a private element-type flag that GetTypeDtgdForScaner reports as text. That flag stays out
 * of serialization and the copy constructor, and moves only through SetTypeForScaner or
 * SetTypeDtgdForScaner. Every setter raises a notification only when its value really changes.
 */
using ScriptSolution.Data;
using ScriptSolution.Model.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelbeNor;
using BelbeNor.Config;

namespace ScriptSolution.Model
{
    [Serializable]
    public class ParamOptimization : ViewModelBase, ISerializable
    {
        /// <summary>
        /// Constructors store these members through ToString into TypeControl, so the stored text
        /// is the member name. Renaming a member changes the text given to new instances, while
        /// deserialized instances keep the text they were saved with.
        /// </summary>
        public enum EnumTypeControl
        {
            Combobox,
            Checkbox,
            TextBox,
            TimeFrame,
            TimeSpan,
            Path,
            List,
            DataGrid,
            
        }

        private bool _isVisibleOnlyModulControl;

        public bool IsVisibleOnlyModulControl
        {
            get => _isVisibleOnlyModulControl;
            set
            {
                if (_isVisibleOnlyModulControl == value)
                    return;
                _isVisibleOnlyModulControl = value;
                RaisePropertyChanged(nameof(IsVisibleOnlyModulControl));
            }
        }

        private bool _isOptimization;

        public bool IsOptimization
        {
            get => _isOptimization;
            set
            {
                if (_isOptimization == value)
                    return;
                _isOptimization = value;
                RaisePropertyChanged(nameof(IsOptimization));
            }
        }
       
        private bool _isVisibleAccount;

        public bool IsVisibleAccount
        {
            get => _isVisibleAccount;
            set
            {
                if (_isVisibleAccount == value)
                    return;
                _isVisibleAccount = value;
                RaisePropertyChanged(nameof(IsVisibleAccount));
            }
        }

        /// <summary>
        /// Checkbox parameter: only ValueBool carries the value, and the numeric and string slots
        /// stay at their defaults.
        /// </summary>
        public ParamOptimization(bool valBool, string nameParam, string description = "", string tag = "")
        {
            ValueBool = valBool;
            NameParam = nameParam;
            Description = description;
            TagGroup = tag;
            TypeControl = EnumTypeControl.Checkbox.ToString();
        }

        /// <summary>
        /// TextBox parameter for a number. ValueInt is the cast truncated toward zero, so 2.9 gives
        /// 2 and -2.9 gives -2. It is set only in the numeric constructors; later writes to Value
        /// do not update it. Because _value starts at 0 and the setter ignores changes within
        /// CfgBelbeNor.MyEpsilon, a value that close to 0 leaves Value at exactly 0.
        /// </summary>
        public ParamOptimization(double value, double startStep, double endStep, double stepOptimization,
            string nameParam, string description = "", string tagGroup = "")
        {
            Value = value;
            ValueInt = (int)value;
            StartStep = startStep;
            EndStep = endStep;
            StepOptimization = stepOptimization;
            NameParam = nameParam;
            Description = description;
            TagGroup = tagGroup;
            TypeControl = EnumTypeControl.TextBox.ToString();
        }

        /// <summary>
        /// TimeFrame parameter. ValueString starts empty, while TagGroup stays null. The
        /// constructors that take a tag default it to "" instead.
        /// </summary>
        public ParamOptimization(string nameParam, string description = "")
        {
            NameParam = nameParam;
            Description = description;
            ValueString =  "";
            TypeControl = EnumTypeControl.TimeFrame.ToString();
        }

        /// <summary>
        /// controlPath chooses the Path kind instead of a plain TextBox. Both set IsStirng to true.
        /// </summary>
        public ParamOptimization(string valueString, string nameParam, bool controlPath, string description = "", string tag = "")
        {
            ValueString = valueString;
            NameParam = nameParam;
            Description = description;
            IsStirng = true;
            TagGroup = tag;

            if (!controlPath)
            {
                TypeControl = EnumTypeControl.TextBox.ToString();
            }
            else
            {
                TypeControl = EnumTypeControl.Path.ToString();
            }
        }

        public ParamOptimization(TimeSpan valueTime, string nameParam, string description = "", string tag = "")
        {
            // Only hours, minutes and seconds are kept, placed on the fixed day DateTime(1,1,2).
            // For example, the span 1.05:30:15.500 becomes 05:30:15 on that day, losing the whole
            // day and the milliseconds. A negative span has negative components, which the
            // DateTime constructor rejects with ArgumentOutOfRangeException.
            ValueDateTime = new DateTime(1,1,2, valueTime.Hours, valueTime.Minutes, valueTime.Seconds);
            NameParam = nameParam;
            Description = description;
            TagGroup = tag;
            TypeControl = EnumTypeControl.TimeSpan.ToString();
        }

        /// <summary>
        /// Combobox whose items are not supplied here. Only the enum member's name is kept, in
        /// MethodName, while Source stays null and ValueString starts empty. visibleAccount
        /// defaults to true, whereas every other constructor leaves IsVisibleAccount false.
        /// </summary>
        public ParamOptimization(Script.EnumTypeGetIEnumerable typeGetIEnumerable, string nameParam, string description = "", string tag = "", bool visibleAccount = true)
        {
            ValueString = "";
            MethodName = typeGetIEnumerable.ToString();
            NameParam = nameParam;
            Description = description;
            TagGroup = tag;
            IsVisibleAccount = visibleAccount;
            TypeControl = EnumTypeControl.Combobox.ToString();
        }

        /// <summary>
        /// Combobox whose items are given directly in Source. Source is marked XmlIgnore, but
        /// GetObjectData still writes it.
        /// </summary>
        public ParamOptimization(string valueString, IEnumerable source, string nameParam, string description = "", string tag = "")
        {
            ValueString = valueString;
            Source = source;
            NameParam = nameParam;
            Description = description;
            TagGroup = tag;
            TypeControl = EnumTypeControl.Combobox.ToString();
        }

        
        #region DataGrid

        #region string

        /// <summary>
        /// String data-grid parameter. It also sets IsStirng and the flag that GetTypeDtgdForScaner
        /// reports as "string".
        /// </summary>
        public ParamOptimization(string valueString, List<string>  list, string nameParam, string description, string tag)
        {
            ValueString = valueString;
            NameParam = nameParam;
            Description = description;
            IsStirng = true;
            TagGroup = tag;
          
            TypeControl = EnumTypeControl.DataGrid.ToString();
            _isDtgdString = true;
        }

        /// <summary>
        /// The four element-type flags exist only in memory. They are private, absent from
        /// GetObjectData and skipped by the copy constructor. A deserialized or copied instance
        /// therefore reports "string" until SetTypeForScaner or SetTypeDtgdForScaner sets them.
        /// </summary>
        [XmlIgnore]
        private bool _isDtgdString { get; set; } 

        #endregion string

        #region Double

        /// <summary>
        /// Double data-grid parameter. Apart from its flag, it fills the same numeric slots and
        /// truncated ValueInt as the TextBox constructor.
        /// </summary>
        public ParamOptimization(double value, double startStep, double endStep, double stepOptimization, List<double> list,
           string nameParam, string description, string tagGroup)
        {
            Value = value;
            ValueInt = (int)value;
            StartStep = startStep;
            EndStep = endStep;
            StepOptimization = stepOptimization;
            NameParam = nameParam;
            Description = description;
            TagGroup = tagGroup;
            TypeControl = EnumTypeControl.DataGrid.ToString();
            _isDtgdDouble = true;
        }

        [XmlIgnore]
        private bool _isDtgdDouble { get; set; }

        #endregion Double

        #region Int

        /// <summary>
        /// Int data-grid parameter. It differs from the double overload above only in its flag, and
        /// the compiler tells the two apart solely by the list argument's element type.
        /// </summary>
        public ParamOptimization(double value, double startStep, double endStep, double stepOptimization, List<int> list,
            string nameParam, string description, string tag)
        {
            Value = value;
            ValueInt = (int)value;
            StartStep = startStep;
            EndStep = endStep;
            StepOptimization = stepOptimization;
            NameParam = nameParam;
            Description = description;
            TagGroup = tag;
            TypeControl = EnumTypeControl.DataGrid.ToString();
            _isDtgdInt = true;
        }

        [XmlIgnore]
        private bool _isDtgdInt { get; set; }

        #endregion Int

        #region Bool

       
        /// <summary>
        /// Bool data-grid parameter, holding its value in ValueBool.
        /// </summary>
        public ParamOptimization(bool valBool, List<bool> list, string nameParam, string description, string tag)
        {
            ValueBool = valBool;
            NameParam = nameParam;
            Description = description;
            TagGroup = tag;
            TypeControl = EnumTypeControl.DataGrid.ToString();
            _isDtgdBool = true;
        }

        [XmlIgnore]
        private bool _isDtgdBool { get; set; }

        #endregion Bool

        /// <summary>
        /// Each later test overrides the earlier ones, so the precedence is double, then int, then
        /// bool. If bool and int were both set, the result would be "int". With every flag false,
        /// as after deserialization, the default "string" is returned.
        /// </summary>
        public string GetTypeDtgdForScaner()
        {
            string str = "string";
            if (_isDtgdBool)
            {
                str = "bool";
            }
            if (_isDtgdInt)
            {
                str = "int";
            }
          
            if (_isDtgdDouble)
            {
                str = "double";
            }
            return str;
        }

        /// <summary>
        /// Copies all four flags from another instance, the only path by which they move between
        /// objects. After the copy constructor, this is the step that carries the scanner type
        /// across.
        /// </summary>
        internal void SetTypeForScaner(ParamOptimization script)
        {
            _isDtgdBool = script._isDtgdBool;
            _isDtgdInt = script._isDtgdInt;
           
            _isDtgdDouble = script._isDtgdDouble;
            _isDtgdString = script._isDtgdString;
        }

        /// <summary>
        /// Inverse of GetTypeDtgdForScaner: each of the four recognised names sets exactly one
        /// flag. Any other text, including a different letter case or null, clears all four, so the
        /// getter then falls back to "string".
        /// </summary>
        public void SetTypeDtgdForScaner(string type)
        {
            _isDtgdString = type == "string";
            _isDtgdBool = type == "bool";
            _isDtgdInt = type == "int";
        
            _isDtgdDouble = type == "double";
        }
        #endregion DataGrid

        #region Свойства

        private IFinInfoInstrument _finIfno;
        [XmlIgnore]
        public IFinInfoInstrument FinInfo
        {
            // Created on first read as a FinInfoInstrument. It is XmlIgnore, is not written by
            // GetObjectData and is not copied, so each instance gets its own new object.
            get=> _finIfno ?? (_finIfno = new FinInfoInstrument());
            set
            {
                if (ReferenceEquals(_finIfno, value))
                    return;
                _finIfno = value;
                RaisePropertyChanged(nameof(FinInfo));
            }
        }

        private List<bool> _listBool;
        /// <summary>
        /// Each list is created empty on first read. The copy constructor assigns the source's list
        /// references, so a copy and its source share the same list objects and see each other's
        /// edits.
        /// </summary>
        public List<bool> ListBool
        {
            get => _listBool ?? (_listBool = new List<bool>());
            set
            {
                if (ReferenceEquals(_listBool, value))
                {
                    return;
                }

                _listBool = value;
                RaisePropertyChanged(nameof(ListBool));
            }
        }
        
        private List<int> _listInt;
        public List<int> ListInt
        {
            get => _listInt ?? (_listInt = new List<int>());
            set
            {
                if (ReferenceEquals(_listInt, value))
                {
                    return;
                }

                _listInt = value;
                RaisePropertyChanged(nameof(ListInt));
            }
        }
        
        private List<double> _listDouble;
        
        public List<double> ListDouble
        {
            get => _listDouble ?? (_listDouble = new List<double>());
            set
            {
                if (ReferenceEquals(_listDouble, value))
                {
                    return;
                }

                _listDouble = value;
                RaisePropertyChanged(nameof(ListDouble));
            }
        }
        
        private List<string> _listString;
        public List<string> ListString
        {
            get => _listString ?? (_listString = new List<string>()); 
            set
            {
                if (ReferenceEquals(_listString, value)) 
                    return;
                _listString = value;
                RaisePropertyChanged(nameof(ListString));
            }
        }

        private bool _isStirng;
        public bool IsStirng
        {
            get => _isStirng;
            set
            {
                if (_isStirng == value)
                    return;
                _isStirng = value;
                RaisePropertyChanged(nameof(IsStirng));
            }
        }

        private bool _valueBool;

        public bool ValueBool
        {
            get => _valueBool;
            set
            {
                if (_valueBool == value)
                    return;
                _valueBool = value;
                RaisePropertyChanged(nameof(ValueBool));
            }
        }

        private string _methodName;
        public string MethodName
        {
            get => _methodName;
            set
            {
                if (_methodName == value)
                    return;
                _methodName = value;
                RaisePropertyChanged(nameof(MethodName));
            }
        }
      
        private DateTime _valueDateTime;
        public DateTime ValueDateTime
        {
            get => _valueDateTime;
            set
            {
                if (_valueDateTime == value)
                    return;
                _valueDateTime = value;
                RaisePropertyChanged(nameof(ValueDateTime));
            }
        }

        private IEnumerable _source;

        [XmlIgnore]
        public IEnumerable Source
        {
            get => _source;
            set
            {
                // Uses object.Equals, which compares references for collections that do not
                // override Equals. Assigning a different collection with equal items still raises
                // a notification.
                if (Equals(_source, value))
                {
                    return;
                }

                _source = value;
                RaisePropertyChanged(nameof(Source));
            }
        }

        private string _valueString;
        public string ValueString
        {
            get => _valueString;
            set
            {
                if (_valueString == value)
                    return;
                _valueString = value;
                RaisePropertyChanged(nameof(ValueString));
            }
        }

        private double _value;
        public double Value
        {
            get => _value;
            set
            {
                // Changes no larger than CfgBelbeNor.MyEpsilon are ignored and raise no event, so
                // very small adjustments are silently kept at the old value.
                if (!(Math.Abs(_value - value) > CfgBelbeNor.MyEpsilon))
                    return;
                _value = value;
                
                RaisePropertyChanged(nameof(Value));
            }
        }

        private int _valueInt;
        public int ValueInt
        {
            get => _valueInt;
            set
            {
                if (_valueInt == value)
                    return;
                _valueInt = value;
                RaisePropertyChanged(nameof(ValueInt));
            }
        }

        private double _startStep;
        public double StartStep
        {
            get => _startStep;
            set
            {
                // Same epsilon rule as Value. A NaN argument never passes it, because the
                // difference is NaN and NaN > epsilon is false, so NaN is never stored in any of
                // these double slots.
                if (!(Math.Abs(_startStep - value) > CfgBelbeNor.MyEpsilon))
                {
                    return;
                }

                _startStep = value;
                RaisePropertyChanged(nameof(StartStep));
            }
        }

        private double _endStep;
        public double EndStep
        {
            get => _endStep;
            set
            {
                if (!(Math.Abs(_endStep - value) > CfgBelbeNor.MyEpsilon))
                {
                    return;
                }

                _endStep = value;
                RaisePropertyChanged(nameof(EndStep));
            }
        }

        private double _stepOptimization;
        public double StepOptimization
        {
            get => _stepOptimization;
            set
            {
                if (!(Math.Abs(_stepOptimization - value) > CfgBelbeNor.MyEpsilon))
                {
                    return;
                }

                _stepOptimization = value;
                RaisePropertyChanged(nameof(StepOptimization));
            }
        }

        private string _nameParam;
        public string NameParam
        {
            get => _nameParam;
            set
            {
                if (_nameParam == value) return;
                _nameParam = value;
                RaisePropertyChanged(nameof(NameParam));
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (_description == value)
                    return;
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        private string _typeControl;
        public string TypeControl
        {
            get => _typeControl;
            set
            {
                if (_typeControl == value)
                    return;
                _typeControl = value;
                RaisePropertyChanged(nameof(TypeControl));
            }
        }

        private string _tagGroup;
        public string TagGroup
        {
            get => _tagGroup;
            set
            {
                if (_tagGroup == value)
                    return;
                _tagGroup = value;
                RaisePropertyChanged(nameof(TagGroup));
            }
        }

        private string _nameVariable;
        public string NameVariable
        {
            get => _nameVariable;
            set
            {
                if (_nameVariable == value)
                    return;
                _nameVariable = value;
                RaisePropertyChanged(nameof(NameVariable));
            }
        }

        /// <summary>
        /// No typed constructor sets TimeFrame or TypeTimeFrame. They are filled only through their
        /// setters, the copy constructor or deserialization.
        /// </summary>
        private int _timeFrame;

        public int TimeFrame
        {
            get => _timeFrame;
            set
            {
                if (_timeFrame == value) return;
                _timeFrame = value;
                RaisePropertyChanged(nameof(TimeFrame));
            }
        }

        private EnumTimeFrame _typeTimeFrame;

        public EnumTimeFrame TypeTimeFrame
        {
            get => _typeTimeFrame;
            set
            {
                if (_typeTimeFrame == value)
                    return;
                _typeTimeFrame = value;
                RaisePropertyChanged(nameof(TypeTimeFrame));
            }
        }
        #endregion Свойства

        #region Конструкторы

        public ParamOptimization()
        {
        }

        /// <summary>
        /// Copies the values, but shares Source and the four lists by reference, and carries over
        /// neither FinInfo nor the data-grid flags. Reading param's list getters may first create
        /// empty lists on param itself, which the copy then shares. A null param throws.
        /// </summary>
        public ParamOptimization(ParamOptimization param)
        {
            IsVisibleOnlyModulControl = param.IsVisibleOnlyModulControl;
            IsOptimization = param.IsOptimization;
            IsVisibleAccount = param.IsVisibleAccount;
            Value = param.Value;
            ValueBool = param.ValueBool;
            ValueInt = param.ValueInt;
            ValueString = param.ValueString;
            ValueDateTime = param.ValueDateTime;
          
            Source = param.Source;
            MethodName = param.MethodName;
       
        
          
            IsStirng = param.IsStirng;
            
            StartStep = param.StartStep;
            EndStep = param.EndStep;
            StepOptimization = param.StepOptimization;
            NameParam = param.NameParam;
            Description = param.Description;
            TypeControl = param.TypeControl;
            TagGroup = param.TagGroup;
            NameVariable = param.NameVariable;
         
            ListString = param.ListString;
            ListDouble = param.ListDouble;
            ListInt = param.ListInt;
            ListBool = param.ListBool;

            TimeFrame = param.TimeFrame;
            TypeTimeFrame = param.TypeTimeFrame;
        }

       
        #region Serialize

        /// <summary>
        /// IsVisibleOnlyModulControl and IsOptimization are restored here, as in the copy
        /// constructor. Any key missing from an older stream makes the Get calls throw.
        /// </summary>
        public ParamOptimization(SerializationInfo info, StreamingContext context)
        {
            IsVisibleOnlyModulControl = info.GetBoolean(nameof(IsVisibleOnlyModulControl));
            IsOptimization = info.GetBoolean(nameof(IsOptimization));
            
            Value = info.GetDouble(nameof(Value));
            ValueBool = info.GetBoolean(nameof(ValueBool));
            IsVisibleAccount = info.GetBoolean(nameof(IsVisibleAccount));

            ValueInt = info.GetInt32(nameof(ValueInt));
            ValueString = info.GetString(nameof(ValueString));
            ValueDateTime = info.GetDateTime(nameof(ValueDateTime));
          
            // Returns whatever object was stored under the key, or null if Source was null when
            // written.
            Source = (IEnumerable)info.GetValue(nameof(Source), typeof(IEnumerable));
            MethodName = info.GetString(nameof(MethodName));
         
           
            IsStirng = info.GetBoolean(nameof(IsStirng));
           
            StartStep = info.GetDouble(nameof(StartStep));
            EndStep = info.GetDouble(nameof(EndStep));
            StepOptimization = info.GetDouble(nameof(StepOptimization));
            NameParam = info.GetString(nameof(NameParam));
            Description = info.GetString(nameof(Description));
            TypeControl = info.GetString(nameof(TypeControl));
            TagGroup = info.GetString(nameof(TagGroup));
            NameVariable = info.GetString(nameof(NameVariable));
          
            // GetObjectData writes the lists through their lazy getters, so they arrive as list
            // objects, possibly empty, rather than null.
            ListString = (List<string>) info.GetValue(nameof(ListString), typeof(List<string>));
            ListDouble = (List<double>) info.GetValue(nameof(ListDouble), typeof(List<double>));
            ListInt = (List<int>) info.GetValue(nameof(ListInt), typeof(List<int>));
            ListBool = (List<bool>) info.GetValue(nameof(ListBool), typeof(List<bool>));
           
            TimeFrame = info.GetInt32(nameof(TimeFrame));
            // The enum is stored boxed, so it is read with GetValue and a cast; SerializationInfo
            // has no typed getter for it.
            TypeTimeFrame= (EnumTimeFrame)info.GetValue(nameof(TypeTimeFrame), typeof(EnumTimeFrame));
        }

        /// <summary>
        /// Writes the keys the deserializing constructor reads, in a different order. Order is
        /// irrelevant because lookup is by name, but each key read there must be written here, or
        /// deserialization throws.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(IsVisibleOnlyModulControl), IsVisibleOnlyModulControl);
            info.AddValue(nameof(IsOptimization), IsOptimization);
            
            info.AddValue(nameof(Value), Value);
            info.AddValue(nameof(ValueBool), ValueBool);
            info.AddValue(nameof(IsVisibleAccount), IsVisibleAccount);
            info.AddValue(nameof(IsStirng), IsStirng);
            info.AddValue(nameof(ValueInt), ValueInt);
            info.AddValue(nameof(ValueString), ValueString);
            info.AddValue(nameof(ValueDateTime), ValueDateTime);
           
            info.AddValue(nameof(Source), Source);
            info.AddValue(nameof(MethodName), MethodName);
           
            info.AddValue(nameof(StartStep), StartStep);
            info.AddValue(nameof(EndStep), EndStep);
            info.AddValue(nameof(StepOptimization), StepOptimization);
            info.AddValue(nameof(NameParam), NameParam);
            info.AddValue(nameof(Description), Description);
            info.AddValue(nameof(TypeControl), TypeControl);
            info.AddValue(nameof(TagGroup), TagGroup);
            info.AddValue(nameof(NameVariable), NameVariable);
          

            info.AddValue(nameof(ListString), ListString);
            info.AddValue(nameof(ListDouble), ListDouble);
            info.AddValue(nameof(ListInt), ListInt);
            info.AddValue(nameof(ListBool), ListBool);

            info.AddValue(nameof(TimeFrame), TimeFrame);
            info.AddValue(nameof(TypeTimeFrame), TypeTimeFrame);
        }
        #endregion Serialize

        #endregion Конструкторы

    }
}
