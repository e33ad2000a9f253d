/*
 * Keeps seven path strings as change-notifying properties and saves and restores them with custom
 * serialization. Unlike the classes that derive from a base view model, it implements
 * INotifyPropertyChanged itself. Each setter compares the new value with the stored string and
 * calls RaisePropertyChanged only on a real change. GetObjectData and the serialization
 * constructor use the same seven key strings.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice
{
    [Serializable]
    public class MusicSignalNotice : INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// All seven paths are null on a new instance, and nothing here checks whether a path
        /// exists or is well formed.
        /// </summary>
        private string _connectPath;
        private string _disconnectPath;
        private string _openPosPath;
        private string _closePosPath;
        private string _changePath;
        private string _transactionPath;
        private string _signalFromScriptPath;

        public string ConnectPath
        {
            get => _connectPath;
            set
            {
                // This is a content comparison, so setting the same text again raises nothing.
                if (_connectPath != value)
                {
                    _connectPath = value;
                    // The literal must match the property name for listeners that filter on it.
                    RaisePropertyChanged("ConnectPath");
                }
            }
        }

        public string DisconnectPath
        {
            get => _disconnectPath;
            set
            {
                if (_disconnectPath != value)
                {
                    _disconnectPath = value;
                    RaisePropertyChanged("DisconnectPath");
                }
            }
        }

        public string OpenPosPath
        {
            get => _openPosPath;
            set
            {
                if (_openPosPath != value)
                {
                    _openPosPath = value;
                    RaisePropertyChanged("OpenPosPath");
                }
            }
        }

        public string ClosePosPath
        {
            get => _closePosPath;
            set
            {
                if (_closePosPath != value)
                {
                    _closePosPath = value;
                    RaisePropertyChanged("ClosePosPath");
                }
            }
        }

        public string ChangePath
        {
            get => _changePath;
            set
            {
                if (_changePath != value)
                {
                    _changePath = value;
                    RaisePropertyChanged("ChangePath");
                }
            }
        }

        public string TransactionPath
        {
            get => _transactionPath;
            set
            {
                if (_transactionPath != value)
                {
                    _transactionPath = value;
                    RaisePropertyChanged("TransactionPath");
                }
            }
        }

        public string SignalFromScriptPath
        {
            get => _signalFromScriptPath;
            set
            {
                if (_signalFromScriptPath != value)
                {
                    _signalFromScriptPath = value;
                    RaisePropertyChanged("SignalFromScriptPath");
                }
            }
        }

        public MusicSignalNotice()
        {
        }

        /// <summary>
        /// The setters run while the object is still being built, before any handler can be
        /// attached, so the null-conditional call in RaisePropertyChanged raises nothing during
        /// loading. Every key must be present, or GetString throws.
        /// </summary>
        public MusicSignalNotice(SerializationInfo info, StreamingContext context)
        {
            ConnectPath = info.GetString("ConnectPath");
            DisconnectPath = info.GetString("DisconnectPath");
            OpenPosPath = info.GetString("OpenPosPath");
            ClosePosPath = info.GetString("ClosePosPath");
            ChangePath = info.GetString("ChangePath");
            TransactionPath = info.GetString("TransactionPath");
            SignalFromScriptPath = info.GetString("SignalFromScriptPath");
        }

        /// <summary>
        /// Values are written through the getters, so null paths are stored as null under their
        /// keys.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ConnectPath", ConnectPath);
            info.AddValue("DisconnectPath", DisconnectPath);
            info.AddValue("OpenPosPath", OpenPosPath);
            info.AddValue("ClosePosPath", ClosePosPath);
            info.AddValue("ChangePath", ChangePath);
            info.AddValue("TransactionPath", TransactionPath);
            info.AddValue("SignalFromScriptPath", SignalFromScriptPath);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ?. skips the call when no handler is subscribed, and the sender is always this
        /// instance.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
