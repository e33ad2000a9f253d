/*
 * Builds the fixed list of exchange and broker adapters that callers pick from. Connectors stays
 * null until CreateListConnectors runs, and each call replaces it with new instances. The adapters
 * are sorted by their NameUserAdapter text, and then the Freedom connector is put at the front, so
 * it heads the list whatever its name sorts to.
 */
using System.Collections.Generic;
using System.Linq;
using Adapter;

namespace Connector
{
    public class CfgCryptoCon
    {
        public List<AbstractTerminal> Connectors { get; set; }

		public void CreateListConnectors()
		{
            Connectors = new List<AbstractTerminal>
            {
                new CryptoExchanges.Binance.BinanceConnector(),
                new CryptoExchanges.Derebit.DeribitConnector(),
                new CryptoExchanges.Okex.OkexConnector(),
                new CryptoExchanges.Huobi.HuobiConnector(),
                new CryptoExchanges.Bybit.BybitConnector(),
                new CryptoExchanges.Kucoin.KucoinConnector(),
                new CryptoExchanges.Bitfinex.BitfinexConnector(),
                new CryptoExchanges.Gateio.GateioConnector(),
                new CryptoExchanges.Mexc.MexcConnector(),
                new CryptoExchanges.BitMart.BitMartConnector(),
                new CryptoExchanges.Bitget.BitgetConnector(),
                new CryptoExchanges.BingX.BingXConnector(),
                new CryptoExchanges.Phemex.PhemexConnector(),
                new CryptoExchanges.HitBtc.HitBtcConnector(),
                new CryptoExchanges.Bitmex.BitmexConnector(),
                new CryptoExchanges.Bittrex.BittrexConnector(),
                new CryptoExchanges.Commex.CommexConnector(),
                new Alor.AlorConnector(),
                new Tinkoff.TinkoffConnector(),
				new Drateza.InviaConnector()
            };
            
            // OrderBy sorts ascending and keeps construction order for adapters whose names are
            // equal; ToList produces a new list that replaces the old one.
            Connectors = Connectors.OrderBy(x => x.NameUserAdapter).ToList();
            // This is inserted after sorting, so it always ends up at index 0 and is never moved
            // by the sort.
            Connectors.Insert(0, new CryptoExchanges.Freedom.FreedomConnector());
        }
	}
}
