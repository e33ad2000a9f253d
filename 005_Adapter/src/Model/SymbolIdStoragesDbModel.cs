/*
 * Holds one record per instrument (two ids, symbol, class code and two long counters) and writes
 * and reads it through the ISerializable pattern. GetObjectData stores each of the six properties
 * under a string key, and the serialization constructor reads the same six keys back. The two
 * lists must stay in step: renaming, adding or dropping a key on one side breaks reading data
 * written by the other.
 */
using System.Runtime.Serialization;

namespace Adapter.Model
{
    [System.Serializable]
    public class SymbolIdStoragesDbModel : ISerializable
    {
        private int _idSymbol;
        private string _symbol;
        private string _classCode;
        private int _secId;
        private long _lastNumberTick;
        private long _lastNumberOrdersLog;

        /// <summary>
        /// The equality guard only skips storing an equal value and does nothing else on change, so
        /// these properties behave as plain fields.
        /// </summary>
        public int IdSymbol
        {
            get { return _idSymbol; }
            set
            {
                if (_idSymbol != value)
                {
                    _idSymbol = value;
                }
            }
        }

        public string Symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                }
            }
        }

        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                }
            }
        }

        public int SecId
        {
            get { return _secId; }
            set
            {
                if (_secId != value)
                {
                    _secId = value;
                }
            }
        }

        public long LastNumberTick
        {
            get { return _lastNumberTick; }
            set
            {
                if (_lastNumberTick != value)
                {
                    _lastNumberTick = value;
                }
            }
        }

        public long LastNumberOrdersLog
        {
            get { return _lastNumberOrdersLog; }
            set
            {
                if (_lastNumberOrdersLog != value)
                {
                    _lastNumberOrdersLog = value;
                }
            }
        }

        public SymbolIdStoragesDbModel()
        {
        }

        /// <summary>
        /// The formatter calls this to rebuild an instance. GetInt32 and GetValue throw a
        /// SerializationException when a key is absent, so data lacking any of the six entries
        /// cannot be read.
        /// </summary>
        public SymbolIdStoragesDbModel(SerializationInfo info, StreamingContext context)
        {
            IdSymbol = info.GetInt32("IdSymbol");
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            SecId = info.GetInt32("SecId");
            // GetValue returns object, so the result is unboxed to long. This cast holds because
            // GetObjectData wrote the value with AddValue as a long.
            LastNumberTick = (long)info.GetValue("LastNumberTick", typeof(long));
            LastNumberOrdersLog = (long)info.GetValue("LastNumberOrdersLog", typeof(long));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IdSymbol", IdSymbol);
            info.AddValue("Symbol", Symbol);
            info.AddValue("ClassCode", ClassCode);
            info.AddValue("SecId", SecId);
            info.AddValue("LastNumberTick", LastNumberTick);
            info.AddValue("LastNumberOrdersLog", LastNumberOrdersLog);
        }
    }
}
