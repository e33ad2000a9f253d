using BelbeNor;
using BelbeNor.Robot;
using System;

namespace ScriptSolution.Logic
{
    /// <summary>
    /// Holds the run settings passed to a script; the constructor casts the script's Service back
    /// to this type.
    /// </summary>
    public class ServicePropertiesModel : IService
    {
        #region IService Members  
        /// <summary>
        /// Свойство возвращает время сервера 
        /// </summary>
        public DateTime ServerTime { get; set; }
        /// <summary>
        /// Возвращает информацию запущен робот в реале или в тестере 
        /// </summary>
        public bool IsRealAction { get;  set; }
        /// <summary>
        /// Возвращает тип торговой сессии
        /// </summary>
        public BelbeNor.EnumTradingType TypeTorg { get; set; }
        /// <summary>
        /// Период свечки
        /// </summary>
        public BelbeNor.EnumTimeFrame TypeTimeFrame { get; set; }
        /// <summary>
        /// Значени периода свечки
        /// </summary>
        public int TimeFrame { get; set; }
        /// <summary>
        /// Флаг сжатия котировок
        /// </summary>
        public bool IsDecompress { get; set; }
        /// <summary>
        /// Период свечки необходимый для сжатия
        /// </summary>
        public EnumTimeFrame TypeTimeFrameSource { get; set; }
        /// <summary>
        /// Значени периода свечки необходимый для сжатия
        /// </summary>
        public int TimeFrameSource { get; set; }
        /// <summary>
        /// Аккаунт права использования робота
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// Код клиента
        /// </summary>
        public string ClientCode { get; set; }
        /// <summary>
        /// Значение true - изменился параметар
        /// </summary>
        public bool IsParamChange { get; set; }
        #endregion
    }
}
