/*
 * Carries trading parameters for one instrument as settable properties with no logic of their own.
 * Strings start empty, so they are null only if set to null. Numbers start at zero and the date at
 * DateTime.MinValue.
 */
using System;

namespace Connector.CryptoExchanges.Bitget.Models
{
    public class BitgetExchangeInfoAlgo
    {
        public string Symbol { get; set; } = string.Empty;

        public string ClassCode { get; set; } = string.Empty;

        public bool IsCrypto { get; set; }

        public bool IsTrade { get; set; }

        public int Accuracy { get; set; }

        public double LotSize { get; set; }

        public double MinStep { get; set; }

        public double PointCost { get; set; }

        public string BaseActive { get; set; } = string.Empty;

        public string ShortName { get; set; } = string.Empty;

        public double MinAmount { get; set; }

        public double MaxAmount { get; set; }

        public int LotSizeAccuracy { get; set; }

        public DateTime TimeLastChange { get; set; }
    }
}
