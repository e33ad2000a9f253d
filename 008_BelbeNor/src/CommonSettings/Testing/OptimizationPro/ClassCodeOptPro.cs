/*
 * Describes one class code for optimization: whether it is used, the code string, a list of
 * symbols and a symbol count. Each setter raises a change notification only when the new value
 * differs. All four values are written and read back by name through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Testing.OptimizationPro
{
    [Serializable]
    public class ClassCodeOptPro : ViewModelBase, ISerializable
    {
        #region Prop

        bool _isUse;
        public bool IsUse
        {
            get { return _isUse; }
            set
            {
                if (_isUse != value)
                {
                    _isUse = value;
                    RaisePropertyChanged("IsUse");
                }
            }
        }

        List<string> _symbols;
        public List<string> Symbols
        {
            // Created on first read, so Symbols is never null and GetObjectData always writes a
            // list.
            get { return _symbols ?? (_symbols = new List<string>()); }
            set
            {
                // Compares references, so editing the existing list in place raises no
                // notification.
                if (_symbols != value)
                {
                    _symbols = value;
                    RaisePropertyChanged("Symbols");
                }
            }
        }
        
        string _classCode;
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged("ClassCode");
                }
            }
        }

        /// <summary>
        /// Kept as a separate stored value; nothing in this class sets it from Symbols.Count, so
        /// the two can differ.
        /// </summary>
        int _countSymbols;
        public int CountSymbols
        {
            get { return _countSymbols; }
            set
            {
                if (_countSymbols != value)
                {
                    _countSymbols = value;
                    RaisePropertyChanged("CountSymbols");
                }
            }
        }
        #endregion

        #region ISerializable member

        public ClassCodeOptPro(){}

        public ClassCodeOptPro(SerializationInfo info, StreamingContext context)
        {
            IsUse = info.GetBoolean("IsUse");
            // A stored null assigns null here, and the getter then replaces it with an empty list
            // on the next read.
            Symbols = (List<string>)info.GetValue("Symbols", typeof(List<string>));
            ClassCode = info.GetString("ClassCode");
            CountSymbols = info.GetInt32("CountSymbols");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsUse", IsUse);
            info.AddValue("Symbols", Symbols);
            info.AddValue("ClassCode", ClassCode);
            info.AddValue("CountSymbols", CountSymbols);
        }
        #endregion
    }
}
