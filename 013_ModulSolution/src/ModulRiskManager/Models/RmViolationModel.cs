/*
 * Bindable settings for a trading-system violation risk: whether it runs, the violation count, an
 * action text, a pause, a limit decrease with its period, and whether to close the position. It
 * only stores values and reports changes. Each setter calls RaisePropertyChanged with its property
 * name only when the new value differs; DecreaseLimit counts as different only beyond
 * CfgBelbeNor.MyEpsilon. No setter checks ranges or signs.
 */
using BelbeNor;
using BelbeNor.Config;
using System;

namespace ModulRiskManager.Models
{
    /// <summary>
    /// Модель для риска нарушения торговой системы
    /// </summary>
    public class RmViolationModel : ViewModelBase
    {
        /// <summary>
        /// All fields stay at their defaults, so on a new instance assigning false, 0, 0.0 or null
        /// raises no notification.
        /// </summary>
        public RmViolationModel()
        {
        }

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

        private int _numberViolation;
        /// <summary>
        /// Количество нарушений
        /// </summary>
        public int NumberViolation
        {
            get { return _numberViolation; }
            set
            {
                if (_numberViolation != value)
                {
                    _numberViolation = value;
                    RaisePropertyChanged("NumberViolation");
                }
            }
        }

        private string _actionVioaltion;

        public string ActionVioaltion
        {
            get { return _actionVioaltion; }
            set
            {
                // Compares string contents; null and empty count as different values.
                if (_actionVioaltion != value)
                {
                    _actionVioaltion = value;
                    RaisePropertyChanged("ActionVioaltion");
                }
            }
        }

        private int _pausa;

        public int Pausa
        {
            get { return _pausa; }
            set
            {
                if (_pausa != value)
                {
                    _pausa = value;
                    RaisePropertyChanged("Pausa");
                }
            }
        }

        /// <summary>
        /// Compared with an epsilon because it is a double: a change smaller than
        /// CfgBelbeNor.MyEpsilon is treated as no change and raises no notification.
        /// </summary>
        private double _decreaseLimit;

        public double DecreaseLimit
        {
            get { return _decreaseLimit; }
            set
            {
                // The difference is taken as an absolute value, so both increases and decreases
                // beyond the epsilon notify. A value that is exactly MyEpsilon away from the
                // stored one is still no change, because the test is strictly greater.
                if (Math.Abs(_decreaseLimit - value) > CfgBelbeNor.MyEpsilon)
                {
                    // The field moves only when the test passes. A caller that repeatedly adds a
                    // step smaller than the epsilon to the getter's value never moves it, since
                    // the getter keeps returning the old value.
                    _decreaseLimit = value;
                    RaisePropertyChanged("DecreaseLimit");
                }
            }
        }


        private int _periodDecreaseLimit;

        public int PeriodDecreaseLimit
        {
            get { return _periodDecreaseLimit; }
            set
            {
                if (_periodDecreaseLimit != value)
                {
                    _periodDecreaseLimit = value;
                    RaisePropertyChanged("PeriodDecreaseLimit");
                }
            }
        }

        private bool _closePos;
        /// <summary>
        /// Закрывать позицию по закрытию
        /// </summary>
        public bool ClosePos
        {
            get { return _closePos; }
            set
            {
                if (_closePos != value)
                {
                    _closePos = value;
                    RaisePropertyChanged("ClosePos");
                }
            }
        }
    }
}
