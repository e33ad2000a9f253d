/*
 * Holds the instrument data a script works with: one current FinInfoInstrument, a collection of
 * instruments supplied from a script, and a list of positions. Each property creates its backing
 * value on first read, so readers never see null. Each setter raises a change notification only
 * when a different reference is assigned.
 */
using ScriptSolution.Config;
using ScriptSolution.Indicators.Model;
using ScriptSolution.Model.Interfaces;
using BelbeNor;
using BelbeNor.BaseClass;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ScriptSolution.Data
{
    public class FinInfoCollection : ViewModelBase
    {
        /// <summary>
        /// Left out of XML serialization, so its value is not restored when the object is read
        /// back.
        /// </summary>
        [XmlIgnore]
        public bool IsUpdateInstrument { get; set; }

        private FinInfoInstrument _finInfo;
        public FinInfoInstrument FinInfo
        {
            get { return _finInfo ?? (_finInfo = new FinInfoInstrument()); }
            set { if (_finInfo != value) { _finInfo = value; RaisePropertyChanged("FinInfo"); } }
        }

        private ObservableCollection<FinInfoInstrument> _colFinInfoFromScript;
        public ObservableCollection<FinInfoInstrument> ColFinInfoFromScript
        {
            get { return _colFinInfoFromScript ?? (_colFinInfoFromScript = new ObservableCollection<FinInfoInstrument>()); }
            set { if (_colFinInfoFromScript != value) { _colFinInfoFromScript = value; RaisePropertyChanged("ColFinInfoFromScript"); } }
        }

        private List<IPosition> _positions = null;
        public List<IPosition> Positions { get { return _positions ?? (_positions = new List<IPosition>()); } set { if (_positions != value) { _positions = value; RaisePropertyChanged("Positions"); } } }


    }
}
