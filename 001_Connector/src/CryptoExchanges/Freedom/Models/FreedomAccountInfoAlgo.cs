using System;
using System.Collections.Generic;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Positions and balances default to empty arrays, never null.
    /// </summary>
    public class FreedomAccountInfoAlgo
    {
        /// <summary>
        /// Список позиций
        /// </summary>
        public IEnumerable<FreedomPositionAlgo> Positions { get; set; } = Array.Empty<FreedomPositionAlgo>();

        /// <summary>
        /// Доступный объем в валюте
        /// </summary>
        public IEnumerable<FreedomBalanceAlgo> Balances { get; set; } = Array.Empty<FreedomBalanceAlgo>();
    }
}
