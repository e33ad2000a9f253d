using PRIVALIN.Resources;

namespace BelbeNor
{
    /// <summary>
    /// способ расчета цены
    /// </summary>
    public enum EnumCalculationPrice
    {
        /// <summary>
        /// авто-расчет
        /// </summary>
        [ResourceKey("LECPAutoKey")]
        Auto,

        /// <summary>
        /// фиксированная сумма в рублях
        /// </summary>
        [ResourceKey("LECPFixMoneyKey")]
        FixMoney,

        /// <summary>
        /// из класса скрипта
        /// </summary>
        [ResourceKey("LECPFromScriptKey")]
        FromScript,
        Percent,
        Price,
    }
}
