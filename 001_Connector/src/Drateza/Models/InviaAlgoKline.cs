/*
 * One candle from GetCandlesAsync: prices and volume as doubles, stamped with Time.
 */
using System;

namespace Connector.Drateza.Models
{
    public class InviaAlgoKline
    {
        public double Open { get; set; }
        public double High { get; set; }
        public double Close { get; set; }
        public double Low { get; set; }
        public double Volume { get; set; }
        public DateTime Time { get; set; }
    }
}
