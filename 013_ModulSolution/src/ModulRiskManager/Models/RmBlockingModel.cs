/*
 * Bindable settings for a blocking risk: whether it runs, how many blocks are allowed, a period
 * with its type, and texts for the rule and the action. It only stores values. Every setter writes
 * the field and calls RaisePropertyChanged with the property name when the new value differs from
 * the stored one, so assigning the same value twice notifies once. Nothing here checks ranges, so
 * negative counts or periods are kept as given.
 */
using BelbeNor;

namespace ModulRiskManager.Models
{
    /// <summary>
    /// Модель для реализации риска блокировки действий
    /// </summary>
    public class RmBlockingModel: ViewModelBase
    {
        private bool _isRun;
        /// <summary>
        /// Указывает работает ли риск
        /// </summary>
        public bool IsRun
        {
            get { return _isRun; }
            set
            {
                if (_isRun != value)
                {
                    _isRun = value;
                    RaisePropertyChanged("IsRun");
                }
            }
        }

        private int _countBlock;
        /// <summary>
        /// Сколько разрешается блокировок
        /// </summary>
        public int CountBlock
        {
            get { return _countBlock; }
            set
            {
                if (_countBlock != value)
                {
                    _countBlock = value;
                    RaisePropertyChanged("CountBlock");
                }
            }
        }

        private string _actionBlockingOnPeriod;
        /// <summary>
        /// действие на период блокировки
        /// </summary>
        public string ActionBlockingOnPeriod
        {
            get { return _actionBlockingOnPeriod; }
            set
            {
                // String != compares contents, not references. An equal string built elsewhere is
                // no change, while null and the empty string count as different and do notify.
                if (_actionBlockingOnPeriod != value)
                {
                    _actionBlockingOnPeriod = value;
                    RaisePropertyChanged("ActionBlockingOnPeriod");
                }
            }
        }

        private string _ruleBlocking;

        public string RuleBlocking
        {
            get { return _ruleBlocking; }
            set
            {
                if (_ruleBlocking != value)
                {
                    _ruleBlocking = value;
                    RaisePropertyChanged("RuleBlocking");
                }
            }
        }

        private string _typePeriodBlocking;

        public string TypePeriodBlocking
        {
            get { return _typePeriodBlocking; }
            set
            {
                if (_typePeriodBlocking != value)
                {
                    _typePeriodBlocking = value;
                    RaisePropertyChanged("TypePeriodBlocking");
                }
            }
        }

        /// <summary>
        /// Starts at 0, so on a fresh model assigning 0 raises no notification. The same holds for
        /// the other fields and their defaults, false and null.
        /// </summary>
        private int _periodBlocking;
        /// <summary>
        /// Сколько минут/часов/секунд не разрешается торговать
        /// </summary>
        public int PeriodBlocking
        {
            get { return _periodBlocking; }
            set
            {
                if (_periodBlocking != value)
                {
                    _periodBlocking = value;
                    RaisePropertyChanged("PeriodBlocking");
                }
            }
        }
    }
}
