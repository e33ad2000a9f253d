/*
 * Holds one account's portfolio: balances for shares, futures, currencies and the whole portfolio,
 * plus its positions. The three balance subclasses add no members, so the kind of balance is told
 * apart only by which property holds it or by its runtime type.
 */
using System;
using System.Collections.Generic;

namespace Connector.Tinkoff.Models
{
    public class TinkoffPortfolioModel
    {
        public TinkoffPortfolioModel()
        {

        }

        public string AccountId { get; set; } = string.Empty;
        /// <summary>
        /// Each balance stays null until filled, so readers must check before using Balance or
        /// Currency.
        /// </summary>
        public TinkoffBalanceShares? BalanceShares { get; set; } = null;
        public TinkoffBalanceFutures? BalanceFutures { get; set; } = null;
        public TinkoffBalanceCurrencies? BalanceCurrencies { get; set; } = null;
        public TinkoffBalancePortfolio? BalancePortfolio { get; set; } = null;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public IEnumerable<TinkoffPosition> Positions { get; set; } = Array.Empty<TinkoffPosition>();
    }

    public class TinkoffBalanceShares
    {
        public TinkoffBalanceShares()
        {

        }

        public double Balance { get; set; }
        public string Currency { get; set; } = string.Empty;
    }

    public class TinkoffBalanceCurrencies : TinkoffBalanceShares
    {
        public TinkoffBalanceCurrencies()
        {

        }
    }

    public class TinkoffBalanceFutures : TinkoffBalanceShares
    {
        public TinkoffBalanceFutures()
        {

        }
    }

    public class TinkoffBalancePortfolio : TinkoffBalanceShares
    {
        public TinkoffBalancePortfolio()
        {

        }
    }

    public class TinkoffPosition
    {
        public TinkoffPosition()
        {

        }

        public string Currency { get; set; } = string.Empty;
        public string InstrumentType { get; set; } = string.Empty;
        public string InstrumentUid { get; set; } = string.Empty;
        public double Qunaitty { get; set; }
        public double Price { get; set; }
        public double Blocked { get; set; }
    }
}
