/*
 * Holds extra per-order settings as plain settable properties; nothing here validates or combines
 * them, so their effect lies wholly with the code reading them.
 */
using BelbeNor;

namespace ScriptSolution.Model;
public class AddInfoToOrder
{
    /// <summary>
    /// The null! initializer only silences nullable warnings; Info stays null until a caller
    /// assigns it.
    /// </summary>
    public string Info { get; set; } = null!;
    public bool IsHistorical { get; set; }
    public bool IsAlwaysClose { get; set; }
    public bool IgnoreGapForOpenLimit { get; set; }
    public bool IsAlwaysOpen { get; set; }
    /// <summary> Счет. </summary>
    public string Account { get; set; }
    public string ClientCode { get; set; }
    public double IndividualSlippage { get; set; }
    public double IndividualComissionPercents { get; set; }
    public bool IsAlwaysMoveLimit { get; set; }
}
