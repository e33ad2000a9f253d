/*
 * Holds the DDE restart window, an auto-restart flag, a transaction rate and a collection of
 * DdeGlass items, and saves and restores all five by name through ISerializable. Only the
 * collection property checks for a change and raises a notification; the four other values are
 * plain auto-properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelbeNor.Table;

namespace BelbeNor.CommonSettings.Terminals
{
    [Serializable]
    public class QuikSettingModel : ViewModelBase, ISerializable
    {
        public bool IsAutoRestartDde { get; set; }

        /// 
        /// кол-во транзакции в секунду
        /// 
        public int CountTransactionPerSecond { get; set; }

        public DateTime TimeRestartDdeFrom { get; set; }

        public DateTime TimeRestartDdeTo { get; set; }

        ObservableCollection<DdeGlass> _ddeGalssCol;
        public ObservableCollection<DdeGlass> DdeGalssCol
        {
            // Created on first read, so GetObjectData always writes a collection, and a null that
            // is restored or assigned is replaced by an empty one on the next read.
            get { return _ddeGalssCol ?? (_ddeGalssCol = new ObservableCollection<DdeGlass>()); }
            set
            {
                // Compares references, so adding or removing items in the existing collection
                // raises nothing here.
                if (_ddeGalssCol != value)
                {
                    _ddeGalssCol = value;
                    RaisePropertyChanged("DdeGalssCol");
                }
            }
        }

        #region Ctor
        
        public QuikSettingModel()
        {
            
        }
        #endregion

        #region ISerializable member

        public QuikSettingModel(SerializationInfo info, StreamingContext context)
        {
            // Lookups are by name, so the read order need not match GetObjectData; a missing key
            // makes SerializationInfo throw SerializationException.
            DdeGalssCol = (ObservableCollection<DdeGlass>)info.GetValue("DdeGalssCol", typeof(ObservableCollection<DdeGlass>));
            TimeRestartDdeFrom = info.GetDateTime("TimeRestartDdeFrom");
            TimeRestartDdeTo = info.GetDateTime("TimeRestartDdeTo");
            IsAutoRestartDde = info.GetBoolean("IsAutoRestartDde");
            CountTransactionPerSecond = info.GetInt32("CountTransactionPerSecond");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DdeGalssCol", DdeGalssCol);
            info.AddValue("TimeRestartDdeFrom", TimeRestartDdeFrom);
            info.AddValue("TimeRestartDdeTo", TimeRestartDdeTo);
            info.AddValue("IsAutoRestartDde", IsAutoRestartDde);
            info.AddValue("CountTransactionPerSecond", CountTransactionPerSecond);
        }
        #endregion
    }
}
