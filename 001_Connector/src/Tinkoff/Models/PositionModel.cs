/*
 * Groups an account's available and blocked amounts by kind: money, securities, futures and
 * options. Each entry derives from TinkoffBalance; all but the money entries also carry an
 * InstrumentUid, so money is not tied to an instrument here.
 */
using System;
using System.Collections.Generic;

namespace Connector.Tinkoff.Models
{
    public class TinkoffPositionModel
    {
        /// <summary>
        /// All four lists start as empty arrays, so an account with no holdings of a kind yields an
        /// empty sequence.
        /// </summary>
        public IEnumerable<TinkoffPositionMoney> PositionMoney { get; set; } = Array.Empty<TinkoffPositionMoney>();
        public IEnumerable<TinkoffSecuritiesMoney> SecuritiesMoney { get; set; } = Array.Empty<TinkoffSecuritiesMoney>();
        public IEnumerable<TinkoffFuturesMoney> FuturesMoney { get; set; } = Array.Empty<TinkoffFuturesMoney>();
        public IEnumerable<TinkoffOptionsMoney> OptionsMoney { get; set; } = Array.Empty<TinkoffOptionsMoney>();
        public string AccountId { get; set; } = string.Empty;
    }

    /// <summary>
    /// Shared pair of amounts; nothing here derives a total from Available and Blocked.
    /// </summary>
    public class TinkoffBalance
    {
        public double Available { get; set; }
        public double Blocked { get; set; }
    }


    public class TinkoffPositionMoney : TinkoffBalance
    {
        public TinkoffPositionMoney()
        {

        }
    }

    public class TinkoffSecuritiesMoney : TinkoffBalance
    {
        public TinkoffSecuritiesMoney()
        {

        }

        public string InstrumentUid { get; set; } = string.Empty;
    }

    public class TinkoffFuturesMoney : TinkoffBalance
    {
        public TinkoffFuturesMoney()
        {

        }

        public string InstrumentUid { get; set; } = string.Empty;
    }


    public class TinkoffOptionsMoney : TinkoffBalance
    {
        public TinkoffOptionsMoney()
        {

        }

        public string InstrumentUid { get; set; } = string.Empty;
    }
}
