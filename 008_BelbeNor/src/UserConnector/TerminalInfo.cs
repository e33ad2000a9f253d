/*
 * Serializable model of one user-connector connection, bound by the settings views. IsConnect,
 * Comment, ColorStatusConnection and AccountsString raise PropertyChanged through ViewModelBase,
 * so the view follows the connection state; the other properties raise no notification.
 * ViewModelBase marks its PropertyChanged field NonSerialized, so subscribers are not serialized
 * with the object. The collections start empty, so callers can add to them without a null check
 * unless they assign null.
 */
using System.Collections.ObjectModel;
using BelbeNor.Table;
using BelbeNor.Terminals;

namespace BelbeNor.UserConnector
{
    /// <summary>
    /// A connection of a user connector (exchange or broker API): its settings rows and instruments.
    /// </summary>
    [Serializable]
    public class TerminalInfo : ViewModelBase, ITerminalInfo
    {
        /// <summary>
        /// Backing fields of the four notifying properties; writing them directly bypasses
        /// PropertyChanged.
        /// </summary>
        private bool _isConnect;
        private string _comment;
        private string _colorStatusConnection;
        private string _accountsString;

        public string Name { get; set; }
        public string Path { get; set; }
        public string Terminal { get; set; }
        public string TypeTerminal { get; set; }
        public string AddInfo { get; set; }
        public ObservableCollection<AccountsPair> AccountsPairs { get; set; } = new ObservableCollection<AccountsPair>();
        public int CurCounTransaction { get; set; }
        public bool IsUse { get; set; }
        public double TotalSecond { get; set; }

        public bool IsConnect
        {
            get => _isConnect;
            // Notifies on every set, even when the value is unchanged; the three setters below
            // work the same way.
            set { _isConnect = value; RaisePropertyChanged(nameof(IsConnect)); }
        }

        public string Comment
        {
            get => _comment;
            set { _comment = value; RaisePropertyChanged(nameof(Comment)); }
        }

        public string ColorStatusConnection
        {
            get => _colorStatusConnection;
            set { _colorStatusConnection = value; RaisePropertyChanged(nameof(ColorStatusConnection)); }
        }

        public string AccountsString
        {
            get => _accountsString;
            set { _accountsString = value; RaisePropertyChanged(nameof(AccountsString)); }
        }

        /// <summary>
        /// Settings rows of the connection; a row is found by its NameControl.
        /// </summary>
        public List<SettingUserCon> UserConSettings { get; set; } = new List<SettingUserCon>();

        /// <summary>
        /// Both instrument lists start empty; because they are List rather than
        /// ObservableCollection, adding or removing items raises no collection events.
        /// </summary>
        public List<AllInstrForTrwModel> AllInstruments { get; set; } = new List<AllInstrForTrwModel>();
        public List<AvalibleInstrumentsModel> AvalibleInstruments { get; set; } = new List<AvalibleInstrumentsModel>();

        /// <summary>
        /// Settings the connectors name their rows after (NameControl = nameof(...)).
        /// </summary>
        public string PublicKey { get; set; }
        public string SecretKey { get; set; }
        public string APIMemo { get; set; }
        public string ConnectorMode { get; set; }
        public string TypeAccount { get; set; }
        public bool IsOrderBook { get; set; }
        public bool IsGetDealOrder { get; set; }
    }
}
