using BelbeNor.Table.TableClass;

namespace Adapter.IbTws.Model
{
    /// <summary>
    /// Инструмент IB TWS в таблице текущих параметров
    /// </summary>
    public class SecurityIbTwsModel : Securities
    {
        /// <summary>
        /// Идентификатор запроса (описание контракта и котировки), по нему приходят тики
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Тип инструмента (SecType контракта: STK, FUT …)
        /// </summary>
        public string TypeInstrument { get; set; }

        public string Currency { get; set; }

        /// <summary>
        /// Котировка цены в долях (4, 8, 32 …); 0 - цена десятичная
        /// </summary>
        public double PriceQuotation { get; set; }
    }
}
