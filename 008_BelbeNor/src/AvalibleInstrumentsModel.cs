using System.Xml.Serialization;
using BelbeNor.Table;

namespace BelbeNor
{
    /// <summary>
    /// One instrument offered by a terminal, with the progress of its history download.
    /// </summary>
    [Serializable]
    public class AvalibleInstrumentsModel : ViewModelBase
    {
        private bool _isSelected;
        private double _progressUpdate;

        [NonSerialized]
        private ISecurity _security;

        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public string ClassCodeVisible { get; set; }
        public string ShortName { get; set; }

        /// <summary>
        /// The terminal's live instrument; not saved.
        /// </summary>
        [XmlIgnore]
        public ISecurity Security
        {
            get => _security;
            set => _security = value;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Download progress in percent.
        /// </summary>
        [XmlIgnore]
        public double ProgressUpdate
        {
            get => _progressUpdate;
            set
            {
                _progressUpdate = value;
                RaisePropertyChanged(nameof(ProgressUpdate));
            }
        }

        /// <summary>
        /// Set by the user to stop a running history download.
        /// </summary>
        [XmlIgnore]
        public bool IsCancelLoad { get; set; }

        /// <summary>
        /// Set when the terminal was asked for the instrument's quotes.
        /// </summary>
        [XmlIgnore]
        public bool IsSubscribeQoute { get; set; }

        /// <summary>
        /// Progress of a download running from start to end that has reached current.
        /// </summary>
        public void SetProgress(DateTime current, DateTime start, DateTime end)
        {
            double total = (end - start).TotalSeconds;
            if (total <= 0)
                return;
            ProgressUpdate = Math.Round(Math.Min(100, Math.Max(0, (current - start).TotalSeconds / total * 100)), 2);
        }
    }
}
