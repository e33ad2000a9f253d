/*
 * Instrument descriptors carrying symbol, instrument id and class code, plus lot size or status
 * text.
 */
using Connector.Tinkoff.Enums;
using BelbeNor;
using System.Collections.Generic;

namespace Connector.Tinkoff.Models
{
    public class TinKoffSymbol
    {
        public double LotSize { get; set; }
        public string Symbol { get; set; } = string.Empty;
        public string InstrumentUid { get; set; } = string.Empty;
        public string ClassCode { get; set; } = string.Empty;
    }

    public class TinkoffSymbolStatusModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }

    public class TinkoffTickersModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string ClassCode { get; set; } = string.Empty;

        public string InstrumentUid { get; set; } = string.Empty;
    }

    public static class TinkoffDataTickersModel
    {
        /// <summary>
        /// One static dictionary shared by everything in the process; its setter lets any caller
        /// replace the whole map, and this code adds no locking around reads or writes.
        /// </summary>
        public static Dictionary<string, TinkoffTickersModel> Tickers { get; set; } = new Dictionary<string, TinkoffTickersModel>();
    }
}
