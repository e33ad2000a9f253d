/*
 * Holds one instrument's settings: its identifiers and names, contract parameters (minimum step,
 * point cost, lot size, accuracy), commission and slippage, plus two lists of time-frame items.
 * Every setter first compares the new value with the stored one and returns early on no change;
 * otherwise it stores the value and raises a change notification carrying the property name, so
 * bound views refresh only on real changes. Strings, ints, bools and the enum compare exactly,
 * lists compare by reference, and doubles compare within CfgBelbeNor.MyEpsilon. Properties marked
 * XmlIgnore are left out when XmlSerializer writes the object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelbeNor.Config;
using BelbeNor.Table;

namespace BelbeNor.Models.TimeFrameTransformModel
{
    /// <summary>
    /// The public read/write properties without XmlIgnore are the ones XmlSerializer writes:
    /// Symbol, ClassCode, TimeFrameItems, the commission and slippage settings, and the contract
    /// parameters.
    /// </summary>
    [Serializable]
    public class StoragesSymbolModel : ViewModelBase, ISerializable, ISymbolDetailModel
    {
        private string _symbol;
        private string _classCode;
        private string _typeFormat;
        private string _namePlaceStorages;
        private string _shortName;
        private EnumSymbolTest _typeInstrument;
        private string _class;
        private double _minStep;
        private double _pointCost;
        private double _lotSize;
        private int _accuracy;
        private double _goForTest;
        private int _qoutation;
        private double _comission;
        private bool _isPercnetsComission;
        private int _slipping;
        private bool _isLoadHistoryToday;
        private List<TimeFrameItem> _timeFrameItems;
        /// <summary>
        /// Stays null until TmpTimeFrameItems is first read; the getter then fills it with a
        /// default one-item list.
        /// </summary>
        private List<TimeFrameItem> _tmpTimeFrameItems;
        private int _idHistoryStorage;

        [XmlIgnore]
        public bool IsLoadHistoryToday
        {
            get { return _isLoadHistoryToday; }
            set
            {
                if (_isLoadHistoryToday == value)
                    return;
                _isLoadHistoryToday = value;
                // The string passed here must match the property name exactly for bindings to pick
                // up the change, so renaming a property means renaming this literal too; the same
                // holds for every setter below.
                RaisePropertyChanged("IsLoadHistoryToday");
            }
        }

        [XmlIgnore]
        public List<TimeFrameItem> TmpTimeFrameItems
        {
            get
            {
                // Reading while null creates and stores a list holding one item (period 1, type
                // Tick) and raises no notification. If null is assigned later, the next read
                // builds this default again.
                if (_tmpTimeFrameItems == null)
                {
                    _tmpTimeFrameItems = new List<TimeFrameItem>();
                    _tmpTimeFrameItems.Add(new TimeFrameItem() { TimeFramePeriod = 1, TimeFrameType = EnumTimeFrame.Tick });
                    return _tmpTimeFrameItems;
                }
                else
                {
                    return _tmpTimeFrameItems;
                }
            }
            set
            {
                // Compares list references, not contents: assigning the same instance is ignored,
                // and adding to or removing from the list in place raises no notification at all.
                if (_tmpTimeFrameItems == value)
                    return;
                _tmpTimeFrameItems = value;
                RaisePropertyChanged("TmpTimeFrameItems");
            }
        }

        public List<TimeFrameItem> TimeFrameItems
        {
            get
            {
                // The ??= stores a new empty list on the first read, so callers never receive
                // null. Unlike TmpTimeFrameItems, this default holds no items.
                return _timeFrameItems ??= new();
            }
            set
            {
                // Reference comparison again: only assigning a different list object raises
                // TimeFrameItems, while edits made through the getter stay silent.
                if (_timeFrameItems == value)
                    return;
                _timeFrameItems = value;
                RaisePropertyChanged("TimeFrameItems");
            }
        }

        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                // String == compares characters ordinally, so a value that differs only in letter
                // case counts as a change and raises Symbol.
                if (_symbol == value)
                    return;
                _symbol = value;
                RaisePropertyChanged("Symbol");
            }
        }

        public string ClassCode
        {
            get
            {
                return _classCode;
            }
            set
            {
                if (_classCode == value)
                    return;
                _classCode = value;
                RaisePropertyChanged("ClassCode");
            }
        }

        [XmlIgnore]
        public int IdHistoryStorage
        {
            get
            {
                return _idHistoryStorage;
            }
            set
            {
                // This id is XmlIgnore, so after an XML round trip it is back to 0 and has to be
                // set again by whatever code assigns it.
                if (_idHistoryStorage == value)
                    return;
                _idHistoryStorage = value;
                RaisePropertyChanged("IdHistoryStorage");
            }
        }

        public bool IsPercnetsComission
        {
            get
            {
                return _isPercnetsComission;
            }
            set
            {
                if (_isPercnetsComission == value)
                    return;

                // Only stores the flag and notifies; the Comission setter never reads it, so
                // switching the flag leaves the stored commission number unchanged.
                _isPercnetsComission = value;
                RaisePropertyChanged("IsPercnetsComission");
            }
        }

        public int Slipping
        {
            get
            {
                return _slipping;
            }
            set
            {
                // Exact int comparison: for example, going from 2 to 3 stores 3 and raises
                // Slipping, while assigning 3 again does nothing.
                if (_slipping == value)
                    return;
                _slipping = value;
                RaisePropertyChanged("Slipping");
            }
        }

        public double Comission
        {
            get
            {
                return _comission;
            }
            set
            {
                // Written as "not greater than" rather than "less than or equal", so assigning NaN
                // also counts as no change and is dropped. Any change within
                // CfgBelbeNor.MyEpsilon is ignored and raises no notification. The same rule
                // holds for MinStep, PointCost, LotSize and GoForTest.
                if (!(Math.Abs(_comission - value) > CfgBelbeNor.MyEpsilon))
                    return;
                _comission = value;
                RaisePropertyChanged("Comission");
            }
        }

        public int Qoutation
        {
            get
            {
                return _qoutation;
            }
            set
            {
                // Exact int comparison, unlike the tolerance check used for the double properties.
                if (_qoutation == value)
                    return;
                _qoutation = value;
                RaisePropertyChanged("Qoutation");
            }
        }

        public string TypeFormat
        {
            get
            {
                return _typeFormat;
            }
            set
            {
                if (_typeFormat == value)
                    return;
                _typeFormat = value;
                RaisePropertyChanged("TypeFormat");
            }
        }

        public string NamePlaceStorages
        {
            get
            {
                return _namePlaceStorages;
            }
            set
            {
                if (_namePlaceStorages == value)
                    return;
                _namePlaceStorages = value;
                RaisePropertyChanged("NamePlaceStorages");
            }
        }

        public EnumSymbolTest TypeInstrument
        {
            get
            {
                return _typeInstrument;
            }
            set
            {
                // Enum values compare by their underlying number, so only switching to a different
                // member raises TypeInstrument.
                if (_typeInstrument == value)
                    return;
                _typeInstrument = value;
                RaisePropertyChanged("TypeInstrument");
            }
        }

        public string ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                if (_shortName == value)
                    return;
                _shortName = value;
                RaisePropertyChanged("ShortName");
            }
        }

        public string Class
        {
            get
            {
                return _class;
            }
            set
            {
                if (_class == value)
                    return;
                _class = value;
                RaisePropertyChanged("Class");
            }
        }

        public double MinStep
        {
            get
            {
                return _minStep;
            }
            set
            {
                // Example: if the current step equals the new value, the difference is 0, which is
                // not greater than MyEpsilon, so the setter returns without storing or notifying.
                if (!(Math.Abs(_minStep - value) > CfgBelbeNor.MyEpsilon))
                    return;
                _minStep = value;
                RaisePropertyChanged("MinStep");
            }
        }

        public double PointCost
        {
            get
            {
                return _pointCost;
            }
            set
            {
                if (!(Math.Abs(_pointCost - value) > CfgBelbeNor.MyEpsilon))
                    return;
                _pointCost = value;
                RaisePropertyChanged("PointCost");
            }
        }

        public double LotSize
        {
            get
            {
                return _lotSize;
            }
            set
            {
                if (!(Math.Abs(_lotSize - value) > CfgBelbeNor.MyEpsilon))
                    return;
                _lotSize = value;
                RaisePropertyChanged("LotSize");
            }
        }

        public int Accuracy
        {
            get
            {
                return _accuracy;
            }
            set
            {
                // Accuracy is an int, yet it uses the tolerance check: the int difference is
                // compared with MyEpsilon as a double. A change of 1 is stored only when MyEpsilon
                // is below 1; unlike the double setters, this form still treats equal values as no
                // change.
                if (Math.Abs(_accuracy - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                _accuracy = value;
                RaisePropertyChanged("Accuracy");
            }
        }

        public double GoForTest
        {
            get
            {
                return _goForTest;
            }
            set
            {
                if (!(Math.Abs(_goForTest - value) > CfgBelbeNor.MyEpsilon))
                    return;

                _goForTest = value;
                RaisePropertyChanged("GoForTest");
            }
        }

        /// <summary>
        /// Adds no entries to info, so serialization through ISerializable records none of this
        /// object's fields; the XML attributes above play no part in that path.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Auto-property with no change notification, so bound views are not told when Security is
        /// replaced; it is also XmlIgnore and missing after an XML round trip.
        /// </summary>
        [XmlIgnore]
        public ISecurity Security { get; set; }
    }
}
