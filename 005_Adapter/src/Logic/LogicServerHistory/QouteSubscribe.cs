/*
 * Keeps track of which quotes, tick streams and candle histories have already been requested, so
 * each one is asked of a terminal only once. Each Check* method looks for a matching entry: true
 * means it was already requested, while false means it was missing and has just been recorded, so
 * the caller should issue the request now. Timeframes are turned into terminal-specific period
 * codes, and IsLoadHistory compares those codes with CandlesItems. IsLoadTick treats a tick stream
 * as finished once it is flagged loaded or, after 15 seconds, when its security is not trading.
 */
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Adapter.Logic.LogicServerHistory
{
    /// <summary>
    /// One history request key. The Check methods match on symbol, interval, interval type and, in
    /// CheckGetHistory, class code; LoadHisory is never set or read here.
    /// </summary>
    public class InstrumentTimeFrameSubscribe
    {
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public int Interval { get; set; }

        public EnumTimeFrame TypeInterval { get; set; }

        public bool LoadHisory { get; set; }
    }

    public class QouteSubscribe
    {
        public List<string> ColSubscribeQuote = new List<string>();
        public List<InstrumentsTicks> ColInstrumentTick = new List<InstrumentsTicks>();

        public List<InstrumentTimeFrameSubscribe> ColInstrumentTimeFrame = new List<InstrumentTimeFrameSubscribe>();
        public ObservableCollection<Candles> CandlesItems = new ObservableCollection<Candles>();
        public List<ISecurity> Securities = new List<ISecurity>();
        /// <summary>
        /// Matches on exact string equality. The first call for a symbol returns false and adds it,
        /// and every later call returns true.
        /// </summary>
        public bool CheckSubscribeQuote(string symbol)
        {
            for (int i = 0; i < ColSubscribeQuote.Count; i++)
            {
                if (ColSubscribeQuote[i] == symbol)
                    return true;
            }
            ColSubscribeQuote.Add(symbol);
            return false;
        }

        /// <summary>
        /// The key is Symbol plus ClassCode. A new entry is stamped with DateTime.Now, and
        /// IsLoadTick measures its 15-second timeout from that stamp.
        /// </summary>
        public bool CheckSubscribeTick(ISecurity sec)
        {
            foreach (var row in ColInstrumentTick)
            {
                if (row.Symbol == sec.Symbol && row.ClassCode == sec.ClassCode)
                    return true;
            }
            ColInstrumentTick.Add(new InstrumentsTicks
            {
                Symbol = sec.Symbol,
                ClassCode = sec.ClassCode,
                LoadTimeReqest = DateTime.Now,
                Sec = sec
            });
            return false;
        }

        public bool CheckGetHistory(ISecurity sec, int timeFrame, EnumTimeFrame typeTimeFrame)
        {
            for (int i = 0; i < ColInstrumentTimeFrame.Count; i++)
            {
                var instr = ColInstrumentTimeFrame[i];
                if (instr.ClassCode == sec.ClassCode && instr.Symbol == sec.Symbol && instr.Interval == timeFrame && instr.TypeInterval == typeTimeFrame)
                    return true;
            }

            ColInstrumentTimeFrame.Add(new InstrumentTimeFrameSubscribe() { ClassCode = sec.ClassCode, Symbol = sec.Symbol, Interval = timeFrame, TypeInterval = typeTimeFrame });
            return false;
        }

        /// <summary>
        /// Picks the coarsest of the 60, 15, 5 and 1 minute bases that divides timeFrame evenly and
        /// returns its code. For example, 30 fails 30 % 60 but passes 30 % 15, giving 3, and 7
        /// gives 1. Month and any unlisted type fall back to 1.
        /// </summary>
        public int GetTimeFrameFromDicTrCon(int timeFrame, EnumTimeFrame typeTimeFrame)
        {
            if (typeTimeFrame == EnumTimeFrame.Minute)
            {
                if (timeFrame >= 60 && timeFrame % 60 == 0)
                    return 4;
                if (timeFrame >= 15 && timeFrame % 15 == 0)
                    return 3;
                if (timeFrame >= 5 && timeFrame % 5 == 0)
                    return 2;
                return 1;
            }
            if (typeTimeFrame == EnumTimeFrame.Day)
                return 5;

            if (typeTimeFrame == EnumTimeFrame.Week)
                return 6;
            return 1;
        }

        /// <summary>
        /// Returns the largest listed minute size that divides timeFrame evenly. For example, 45
        /// gives 15, 480 gives 240 and 7 gives 1. Day, Week and Month get the negative codes -1, -2
        /// and -3.
        /// </summary>
        public int GetTimeFrameFromDic(int timeFrame, EnumTimeFrame typeTimeFrame)
        {
            if (typeTimeFrame == EnumTimeFrame.Minute)
            {
                if (timeFrame >= 240 && timeFrame % 240 == 0)
                    return 240;
                if (timeFrame >= 120 && timeFrame % 120 == 0)
                    return 120;
                if (timeFrame >= 60 && timeFrame % 60 == 0)
                    return 60;
                if (timeFrame >= 30 && timeFrame % 30 == 0)
                    return 30;
                if (timeFrame >= 15 && timeFrame % 15 == 0)
                    return 15;
                if (timeFrame >= 10 && timeFrame % 10 == 0)
                    return 10;
                if (timeFrame >= 5 && timeFrame % 5 == 0)
                    return 5;
                return 1;
            }
            if (typeTimeFrame == EnumTimeFrame.Day)
                return -1;

            if (typeTimeFrame == EnumTimeFrame.Week)
                return -2;

            if(typeTimeFrame == EnumTimeFrame.Month)
                return -3;
            return 1;
        }

        /// <summary>
        /// True when a candle series for instr is marked loaded, still holds no candles, and has a
        /// Period equal to the terminal's code. Class code is not compared.
        /// </summary>
        public bool IsLoadHistory(string instr, int timeFrame, EnumTimeFrame typeTimeFrame, AbstractTerminal terminal)
        {
            for (int i = 0; i < CandlesItems.Count; i++)
            {
                // The code is recomputed on every pass. For a terminal of neither type it stays 0,
                // so only series with Period 0 can match.
                int time = 0;
                if (terminal is TransaqConnector.TransaqConnectorClass)
                {
                    time = GetTimeFrameFromDicTrCon(timeFrame, typeTimeFrame);
                }
                if (terminal is IbTws.IbTwsClass)
                {
                    time = GetTimeFrameFromDic(timeFrame, typeTimeFrame);
                }

                var canlde = CandlesItems[i];
                // For example, 90 minutes on IbTws gives code 30, so only a series with Period 30
                // matches.
                if (canlde.IsLoad && canlde.Candle.Count == 0 && instr == canlde.Symbol && time == canlde.Period)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check if recived Instruments ticks all right
        /// </summary>
        /// <param name="instr">Security</param>
        /// <returns>True</returns>
        public bool IsLoadTick(string instr)
        {
            // Any exception ends the search and yields false, which the caller sees the same as
            // "not loaded yet".
            try
            {
                for (int i = 0; i < ColInstrumentTick.Count; i++)
                {
                    InstrumentsTicks instrument = ColInstrumentTick[i];

                    // Matches by symbol only, so entries from both CheckSubscribeTick and
                    // CheckSubscribeTickFromSupplies qualify.
                    if (instrument.Symbol == instr)
                    {
                        if (instrument.IsLoad)
                            return true;
                        if (instrument.LoadTimeReqest.AddSeconds(15) <= DateTime.Now)
                        {
                            // If the security is already known, a non-trading one counts as done.
                            // A trading one skips to the next matching entry, and with no other
                            // match the method returns false.
                            if (instrument.Sec != null)
                            {
                                if (instrument.Sec.IsTrade == false)
                                    return true;
                                continue;
                            }

                            // Entries without a security are filled from Securities by symbol, so
                            // later passes take the branch above.
                            for (int j = 0; j < Securities.Count; j++)
                            {
                                if (instrument.Sec == null && Securities[j].Symbol == instr)
                                    instrument.Sec = Securities[j];
                                if (Securities[j].IsTrade == false && Securities[j].Symbol == instr)
                                    return true;

                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Returns the last tick number of the symbol and class-code entry, or 1 when there is no
        /// such subscription.
        /// </summary>
        public long GetLastIndex(ISecurity sec)
        {
            foreach (var row in ColInstrumentTick)
            {
                if (row.Symbol == sec.Symbol && row.ClassCode == sec.ClassCode)
                    return row.LastNumberTick;
            }
            return 1;
        }

        /// <summary>
        /// Like CheckGetHistory, but keyed without class code, and the added entry's ClassCode
        /// stays null. CheckGetHistory therefore matches this entry only for a security whose
        /// ClassCode is null.
        /// </summary>
        public bool CheckGetHistoryFromSupplies(string sec, int timeFrame, EnumTimeFrame typeTimeFrame)
        {
            for (int i = 0; i < ColInstrumentTimeFrame.Count; i++)
            {
                var instr = ColInstrumentTimeFrame[i];
                if (instr.Symbol == sec && instr.Interval == timeFrame && instr.TypeInterval == typeTimeFrame)
                    return true;
            }

            ColInstrumentTimeFrame.Add(new InstrumentTimeFrameSubscribe() { Symbol = sec, Interval = timeFrame, TypeInterval = typeTimeFrame });
            return false;
        }

        /// <summary>
        /// Keyed by symbol alone. The new entry has no Sec or ClassCode, so IsLoadTick has to
        /// locate the security through Securities.
        /// </summary>
        public bool CheckSubscribeTickFromSupplies(string symbol)
        {
            foreach (var row in ColInstrumentTick)
            {
                if (row.Symbol == symbol)
                    return true;
            }
            ColInstrumentTick.Add(new InstrumentsTicks
            {
                Symbol = symbol
            });
            return false;
        }

    }
}
