/*
 * Flat description of a single order: side, quantity, instrument, account and the price fields. It
 * carries data only, and which price fields matter is left to the code consuming it.
 */
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;

namespace ScriptSolution;
public class SimpleOrderModel
{
    public bool IsBuy { get; set; }
    public double Qty { get; set; }
    /// <summary>
    /// The null! initializers only quiet nullable warnings; these strings start null until set.
    /// </summary>
    public string Symbol { get; set; } = null!;
    public string ClassCode { get; set; } = null!;
    public string Account { get; set; } = null!;
    public string ClientCode { get; set; } = null!;
    public string Comment { get; set; } = null!;
    /// <summary>
    /// Nothing here ties IsMarket to TypeOrders or OrderPrice; keeping them consistent is up to
    /// whoever fills the model.
    /// </summary>
    public bool IsMarket { get; set; }
    public CfgBelbeNor.EnumTypeOrders TypeOrders { get; set; }
    public double OrderPrice { get; set; }
    public double StopPrice { get; set; }
    public double StopFilled { get; set; }
    public double TrallingPriceActivation { get; set; }
    public double TrallingOtstup { get; set; }
    public double TrallingSpred { get; set; }
    public bool IsPercentTrallingOtstup { get; set; }
    public bool IsPercentTrallingSpred { get; set; }
    public string UserParam { get; set; } = null!;
}
