/*
 * Plain data holders for an account balance: overall available, frozen and total amounts, plus a
 * per-asset list that starts empty rather than null, so callers can enumerate it without a check.
 */
using System;
using System.Collections.Generic;

namespace Connector.Drateza.Models
{
    public class InviaAlgoBalance
    {
        public double Available { get; set; }
        public double Frozen { get; set; }
        public double All { get; set; }
        public IEnumerable<InviaAlgoBalanceCurrency> Currencies { get; set; } = Array.Empty<InviaAlgoBalanceCurrency>();
    }

    public class InviaAlgoBalanceCurrency
    {
        public string Asset { get; set; } = string.Empty;
        public double Available { get; set; }
        public double Total { get; set; }
    }
}
