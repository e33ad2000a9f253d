/*
 * Plain data carriers for an account balance: portfolio-level totals plus a per-currency list,
 * which starts out empty so an unset list enumerates with no items.
 */
using System.Collections.Generic;

namespace Connector.Alor.Models
{
    public class AlorAlgoBalance
    {
        public double Available { get; set; }
        public double Frozen { get; set; }
        public double All { get; set; }
        public IEnumerable<AlorAlgoBalanceCurrency> Currencies { get; set; } = Array.Empty<AlorAlgoBalanceCurrency>();
    }

    public class AlorAlgoBalanceCurrency
    {
        public string Asset { get; set; } = string.Empty;
        public double Available { get; set; }
        public double Total { get; set; }
    }
}
