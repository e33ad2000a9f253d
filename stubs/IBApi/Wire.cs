// Stand-in for the IB TWS API client library (IBApi): the line format spoken between EClientSocket and the TWS stand-in.
using System.Collections.Generic;
using System.Globalization;

namespace IBApi
{
    /// <summary>One message is one line of tab-separated fields, the first being the message name.</summary>
    public class Wire
    {
        private readonly string[] _fields;
        private int _pos;

        public Wire(string line)
        {
            _fields = line.Split('\t');
            _pos = 1;
        }

        public string Name => _fields[0];

        /// <summary>
        /// Fields are joined with tabs into one line that ends in a newline, and tabs and newlines
        /// inside values become spaces; the real API gives each message a length prefix and ends
        /// each field with a null character.
        /// </summary>
        public static string Line(params object[] fields)
        {
            var parts = new List<string>();
            foreach (var f in fields)
            {
                switch (f)
                {
                    case Contract c:
                        parts.AddRange(new[] { c.Symbol, c.SecType, c.Currency, c.Exchange, c.PrimaryExch, c.LastTradeDateOrContractMonth, c.Multiplier }.Select(Clean));
                        break;
                    case Order o:
                        parts.AddRange(new object[] { o.OrderId, o.ParentId, o.Action, o.OrderType, o.TotalQuantity, o.LmtPrice, o.AuxPrice, o.TrailStopPrice,
                            o.Transmit, o.Account, o.FaProfile, o.ScaleInitLevelSize, o.ScaleSubsLevelSize, o.ScalePriceIncrement }.Select(Text));
                        break;
                    default:
                        parts.Add(Text(f));
                        break;
                }
            }
            return string.Join("\t", parts) + "\n";
        }

        private static string Text(object f) => Clean(System.Convert.ToString(f, CultureInfo.InvariantCulture));

        private static string Clean(string s) => (s ?? "").Replace('\t', ' ').Replace('\n', ' ');

        public string Str() => _pos < _fields.Length ? _fields[_pos++] : "";
        public int Int() => int.Parse(Str(), CultureInfo.InvariantCulture);
        public long Long() => long.Parse(Str(), CultureInfo.InvariantCulture);
        public double Dbl() => double.Parse(Str(), CultureInfo.InvariantCulture);
        public bool Bool() => bool.Parse(Str());

        public Contract Contract() => new Contract
        {
            Symbol = Str(), SecType = Str(), Currency = Str(), Exchange = Str(), PrimaryExch = Str(),
            LastTradeDateOrContractMonth = Str(), Multiplier = Str()
        };

        public Order Order() => new Order
        {
            OrderId = Int(), ParentId = Int(), Action = Str(), OrderType = Str(), TotalQuantity = Dbl(), LmtPrice = Dbl(),
            AuxPrice = Dbl(), TrailStopPrice = Dbl(), Transmit = Bool(), Account = Str(), FaProfile = Str(),
            ScaleInitLevelSize = Int(), ScaleSubsLevelSize = Int(), ScalePriceIncrement = Dbl()
        };
    }
}
