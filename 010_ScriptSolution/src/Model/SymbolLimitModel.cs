/*
 * Pairs an account symbol with a money limit, notifying on change and serialized through
 * ISerializable under the keys Symbol and MoneyLimit. The two XmlIgnore timestamps are run-time
 * state: neither GetObjectData, the copy constructor nor the deserialization constructor carries
 * them, so they start at DateTime.MinValue on every new instance.
 */
using BelbeNor;
using System;
using System.Runtime.Serialization;
using System.Text;

namespace ScriptSolution.Model
{
    [Serializable]
    public class SymbolLimitModel : ViewModelBase, ISerializable
    {
        [System.Xml.Serialization.XmlIgnore]
        public DateTime LastTimeDeal { get; set; }
        //запоминает последнюю отправку в угоризы заявок
        [System.Xml.Serialization.XmlIgnore]
        public DateTime LastTimeSend { get; set; }
        private string _symbol;
        /// <summary>
        /// Символ счета
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set {
                if (_symbol!=value){
                    _symbol=value;
                    RaisePropertyChanged(nameof(Symbol));
                }
            }
        }

        private double _moneyLimit;
        /// <summary>
        /// Лимит по символу
        /// </summary>
        public double MoneyLimit
        {
            get { return _moneyLimit; }
            set {
                // Compared exactly, not with a tolerance, so any different double, even one off by
                // a tiny rounding amount, is stored and notified.
                if (_moneyLimit!= value){
                    _moneyLimit=value;
                    RaisePropertyChanged(nameof(MoneyLimit));
                
                }
            }
        }

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Symbol", Symbol);
            info.AddValue("MoneyLimit", MoneyLimit);         
        }

        #endregion

        public SymbolLimitModel()
        {
        }
        /// <summary>
        /// Copies only Symbol and MoneyLimit; a null lim throws NullReferenceException.
        /// </summary>
        public SymbolLimitModel(SymbolLimitModel lim)
        {
            this.Symbol = lim.Symbol;
            this.MoneyLimit = lim.MoneyLimit;
        }
        #region ISerializable Members

        /// <summary>
        /// A missing Symbol or MoneyLimit key makes the getter throw, so the object cannot be read
        /// without both.
        /// </summary>
        public SymbolLimitModel(SerializationInfo info, StreamingContext context)
        {
            Symbol = info.GetString("Symbol");
            MoneyLimit = info.GetDouble("MoneyLimit");
        }

        #endregion
    }
}
