/*
 * Models a catalog of scripts and strategies: a folder tied to one EnumCategoryFolder value holds
 * an observable list of items, and each item carries descriptive metadata for display and loading.
 * Setters notify listeners only when the value really changes, so data-bound views refresh without
 * redundant events. Items support two persistence paths: XmlSerializer, which skips members marked
 * XmlIgnore, and ISerializable, which uses named key-value pairs. Runtime-only members, such as
 * the live logic instance, the loaded script type and the selected trade, are left out of both
 * paths.
 */
using BelbeNor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ScriptSolution.Logic;

namespace ModulSolution.Model
{
    /// <summary>
    /// Groups catalog items under one category and raises PropertyChanged when the category or the
    /// whole list instance is replaced.
    /// </summary>
    [Serializable]
    public class StratetgyListFolder : ISerializable, INotifyPropertyChanged
    {
        private EnumCategoryFolder _name;
        private ObservableCollection<StratetgyItem> _stratetgyItemsList;
        /// <summary>
        /// Kept out of XML, so after XML loading it is back to false.
        /// </summary>
        [XmlIgnore]
        public bool IsNotVisible { get; set; }

        public EnumCategoryFolder Name
        {
            get { return _name; }
            set
            {
                // Comparing first means assigning the current value raises no event.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<StratetgyItem> StratetgyItemsList
        {
            get
            {
                // Created on first read, so callers never get null and can add items straight
                // away.
                if (_stratetgyItemsList == null)
                {
                    _stratetgyItemsList = new ObservableCollection<StratetgyItem>();
                }

                return _stratetgyItemsList;
            }
            set
            {
                // Replacing the list raises a notification for the property itself; adding or
                // removing items is reported by the ObservableCollection's own events instead.
                if (_stratetgyItemsList != value)
                {
                    _stratetgyItemsList = value;
                    RaisePropertyChanged("StratetgyItemsList");
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber that detaches between the
            // null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// Carries per-item user settings for a module; here a single flag for showing an indicator
    /// during testing.
    /// </summary>
    public class StrategyUserModulParam
    {
        public bool IsVisibleIndikatorForTest { get; set; }
    }


    /// <summary>
    /// Holds the metadata of one script or strategy entry. Most properties raise change
    /// notifications through RaisePropertyChanged inherited from ViewModelBase. The ISerializable
    /// constructor and GetObjectData must use the same key names, or reading fails on the missing
    /// key.
    /// </summary>
    [Serializable]
    public class StratetgyItem : ViewModelBase, ISerializable
    {
        private string _nameStratetgy; 
        private string _processingTime;
        private string _author;
        private DateTime _dateRelease;
        private DateTime _dateChange;
        private EnumScript _typeScript;
        private EnumStrategy _typeStrategy;
        private string _linkFullDescription;
        private string _version;
        private string _description;
        private string _change;
        private string _path;
        private string _nameFileCs;
        private string _nameSpace;
        private string _nameClass;


        public bool IsModul { get; set; }

        /// <summary>
        /// These three references exist only while the program runs; XML skips them and
        /// GetObjectData does not write them, so after loading they are null.
        /// </summary>
        [XmlIgnore]
        public TradesOpen TradeSelectedByStratetgy { get; set; }

        [XmlIgnore]
        public InstanceLogic InstanceModLogic { get; set; }

        [XmlIgnore]
        public Type ScriptInstance {  get; set; }


        /// <summary>
        /// Not written by GetObjectData and ignored by XML, so it is never persisted and starts as
        /// null after loading.
        /// </summary>
        [XmlIgnore]
        public string ProcessingTime
        {
            get
            {
                return _processingTime;
            }
            set
            {
                if (_processingTime != value)
                {
                    _processingTime = value;
                    RaisePropertyChanged("ProcessingTime");
                }
            }
        }

        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                if (_author != value)
                {
                    _author = value;
                    RaisePropertyChanged("Author");
                }
            }
        }

        public string NameStratetgy
        {
            get
            {
                return _nameStratetgy;
            }
            set
            {
                if (_nameStratetgy != value)
                {
                    _nameStratetgy = value;
                    RaisePropertyChanged("NameStratetgy");
                }
            }
        }

        public DateTime DateRelease
        {
            get
            {
                return _dateRelease;
            }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind is treated as unchanged and not stored.
                if (_dateRelease != value)
                {
                    _dateRelease = value;
                    RaisePropertyChanged("DateRelease");
                }
            }
        }

        public DateTime DateChange
        {
            get
            {
                return _dateChange;
            }
            set
            {
                if (_dateChange != value)
                {
                    _dateChange = value;
                    RaisePropertyChanged("DateChange");
                }
            }
        }


        /// <summary>
        /// Unlike most properties here, setting Path raises no change notification, so bound views
        /// are not told of a new value.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                if (_path != value)
                {
                    _path = value;
                }
            }
        }

        public string NameFileCs
        {
            get
            {
                return _nameFileCs;
            }
            set
            {
                if (_nameFileCs != value)
                {
                    _nameFileCs = value;
                }
            }
        }



        public string Change
        {
            get
            {
                return _change;
            }
            set
            {
                if (_change != value)
                {
                    _change = value;
                    RaisePropertyChanged("Change");
                }
            }
        }

        public string NameSpace
        {
            get
            {
                return _nameSpace;
            }
            set
            {
                if (_nameSpace != value)
                {
                    _nameSpace = value;
                    RaisePropertyChanged("NameSpace");
                }
            }
        }

        public string NameClass
        {
            get
            {
                return _nameClass;
            }
            set
            {
                if (_nameClass != value)
                {
                    _nameClass = value;
                    RaisePropertyChanged("NameClass");
                }
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    RaisePropertyChanged("Version");
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        public EnumScript TypeScript
        {
            get
            {
                return _typeScript;
            }
            set
            {
                if (_typeScript != value)
                {
                    _typeScript = value;
                    RaisePropertyChanged("TypeScript");
                }
            }

        }

        public EnumStrategy TypeStrategy
        {
            get
            {
                return _typeStrategy;
            }
            set
            {
                if (_typeStrategy != value)
                {
                    _typeStrategy = value;
                    RaisePropertyChanged("TypeStrategy");
                }
            }

        }


        public string LinkFullDescription
        {
            get
            {
                return _linkFullDescription;
            }
            set
            {
                if (_linkFullDescription != value)
                {
                    _linkFullDescription = value;
                    RaisePropertyChanged("LinkFullDescription");
                }
            }

        }

        /// <summary>
        /// The field initializer runs in both constructors, so even a deserialized item has a
        /// non-null UserModulParam, though its flag resets to false.
        /// </summary>
        [XmlIgnore]
        public StrategyUserModulParam UserModulParam = new StrategyUserModulParam();

        /// <summary>
        /// A public field, so XmlSerializer writes it as well, and GetObjectData stores it under
        /// its own key.
        /// </summary>
        public List<ColumnModel> ColumnDetails = new List<ColumnModel>();


        public StratetgyItem()
        {

        }

        /// <summary>
        /// Rebuilds an item from the keys GetObjectData wrote; values go through the property
        /// setters, so each one that differs from the default raises PropertyChanged. GetString
        /// throws SerializationException when a key is missing, so data saved without one of these
        /// keys cannot be read.
        /// </summary>
        public StratetgyItem(SerializationInfo info, StreamingContext context)
        {
            NameStratetgy = info.GetString("NameStratetgy");
            Author = info.GetString("Author");
            DateRelease = info.GetDateTime("DateRelease");
            DateChange = info.GetDateTime("DateChange");
            Version = info.GetString("Version");
            LinkFullDescription = info.GetString("LinkFullDescription");
            Description = info.GetString("Description");
            Change = info.GetString("Change");
            Path = info.GetString("Path");
            NameFileCs = info.GetString("NameFileCs");
            NameSpace = info.GetString("NameSpace");
            NameClass = info.GetString("NameClass");
            // GetValue returns object, so the enum is requested by type and then cast back.
            TypeScript = (EnumScript)info.GetValue("TypeScript", typeof(EnumScript));
            TypeStrategy = (EnumStrategy)info.GetValue("TypeStrategy", typeof(EnumStrategy));
            IsModul = info.GetBoolean("IsModul");
            // This replaces the empty list created by the field initializer with the stored one.
            ColumnDetails = (List<ColumnModel>)info.GetValue("ColumnDetails", typeof(List<ColumnModel>)) ;
        }

        /// <summary>
        /// Writes the persisted properties under fixed key names; the deserializing constructor
        /// reads the same names back, so renaming a key here needs the same change there.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("NameStratetgy", NameStratetgy);
            info.AddValue("Author", Author);
            info.AddValue("DateRelease", DateRelease);
            info.AddValue("DateChange", DateChange);
            info.AddValue("Version", Version);
            info.AddValue("LinkFullDescription", LinkFullDescription);
            info.AddValue("Description", Description);
            info.AddValue("Change", Change);
            info.AddValue("Path", Path);
            info.AddValue("NameFileCs", NameFileCs);
            info.AddValue("NameSpace", NameSpace);
            info.AddValue("NameClass", NameClass);
            info.AddValue("TypeScript", TypeScript);
            info.AddValue("TypeStrategy", TypeStrategy);
            info.AddValue("IsModul", IsModul);
            info.AddValue("ColumnDetails", ColumnDetails);
        }
    }

}
