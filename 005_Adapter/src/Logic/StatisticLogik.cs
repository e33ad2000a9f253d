/*
 * Turns a robot's trade records into per-deal and aggregate trading statistics, and writes every
 * result into the BaseRobotModel it is given. SetInitialStatistic makes two passes. The first
 * resolves instrument data for each trade and fills that trade's StatisticDeals from whichever
 * open and close order legs carry a balance. It then prices commission, slippage, money and point
 * profit, MAE/MFE and hold time, and appends each deal to the robot's deal list once. The second
 * pass, starting at StatisticRobot.LastCloseDeal, chains running totals over closed deals, updates
 * day counters and net results, and copies them into RiskRobotModel. SetStaticsParam rebuilds the
 * overall, long-only, short-only and buy-and-hold summaries from the full deal list, and CalcCoef
 * then derives ratios from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapter.Config;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;

using BelbeNor;
using ScriptSolution.Data
	;
using BelbeNor.Config;
using static System.Collections.Specialized.BitVector32;
using System.Windows.Documents;


namespace Adapter.Logic
{
	/// <summary>
	/// Beyond the two injected references, the only state this class keeps itself is
	/// _logikStatisticDay; every computed value goes into the BaseRobotModel passed to each call.
	/// </summary>
	public class StatisticLogik
	{
		/// <summary>
		/// Terminal used for security lookups by symbol and class code, for the server clock and
		/// for the main trading settings.
		/// </summary>
		AbstractTerminal _absTerm;
		/// <summary>
		/// Used only to write calculation errors into the robot's personal log.
		/// </summary>
		CommonFunction _commonFunction;
		public StatisticLogik(AbstractTerminal abstractTerminal, CommonFunction common)
		{
			_absTerm = abstractTerminal;
			_commonFunction = common;
		}

		/// <summary>
		/// Tracks how far price has moved for and against an open deal, measured at the security's
		/// current LastPrice. MfePoint is raised only when the current favorable distance is
		/// larger, and MaePoint is lowered only when the current distance is smaller, so repeated
		/// calls keep the extremes. Example, long: entry 100, last 103, Accuracy 2, MfePoint 1
		/// gives MfePoint 3 and Mfe 3 (percent of entry, 2 decimals). A later last of 98 gives -2,
		/// which is below a MaePoint of 0, so MaePoint becomes -2 and Mae -2.
		/// </summary>
		private void SetMaeMfe(BaseRobotModel brmodel, ScriptSolution.Model.Statistics.StatisticDeals deal, FinInfoInstrument finInfo)
		{
			int accarr = 4;
			if (finInfo.Security != null)
				if (finInfo.Security.Accuracy> accarr)
					accarr = finInfo.Security.Accuracy;

			double price = deal.PriceEnter;
			double close = finInfo.Security.LastPrice;

			// For a long deal, excursion is last price minus entry, so a rising price is
			// favorable.
			if (deal.TypeDirection == EnumDirectionTrade.Long)
			{
				if (deal.MfePoint < Math.Round((close - price), finInfo.Security.Accuracy))
				{
					deal.MfePoint = Math.Round((close - price), finInfo.Security.Accuracy);
					deal.Mfe = Math.Round((close - price) / price * 100, 2);
				}
				if (deal.MaePoint > Math.Round(close - price, finInfo.Security.Accuracy))
				{
					deal.MaePoint = Math.Round(close - price, finInfo.Security.Accuracy);
					deal.Mae = Math.Round((close - price) / price * 100, 2);
				}

			}

			// For a short deal the sign flips (entry minus last), so a falling price counts as
			// favorable.
			if (deal.TypeDirection == EnumDirectionTrade.Short)
			{
				if (deal.MfePoint < Math.Round((price - close), finInfo.Security.Accuracy))
				{
					deal.MfePoint = Math.Round((price - close), finInfo.Security.Accuracy);
					deal.Mfe = Math.Round((price - close) / price * 100, 2);
				}
				if (deal.MaePoint > Math.Round((price - close), finInfo.Security.Accuracy))
				{
					deal.MaePoint = Math.Round((price - close), finInfo.Security.Accuracy);
					deal.Mae = Math.Round((price - close) / price * 100, 2);
				}

			}
		}


		/// <summary>
		/// Runs at the end of every SetInitialStatistic call, including calls where the calculation
		/// threw and was logged.
		/// </summary>
		ScriptSolution.Logic.Test.LogikStatisticDay _logikStatisticDay = new ScriptSolution.Logic.Test.LogikStatisticDay();

		/// <summary>
		/// Очистка обрашатель ри каждом цикл просчета
		/// </summary>
		


		public void ClearPrevDayStatForRiskDay(BaseRobotModel brmodel)
		{
			// Zeroes the day counters first and only then copies them into the risk model, because
			// the risk fields are read back from the freshly zeroed statistic fields.
			brmodel.StatisticRobot.ProfitLossDay = 0;
			brmodel.StatisticRobot.CountDealDay = 0;
			brmodel.StatisticRobot.CountLossDealDay = 0;
			brmodel.StatisticRobot.CountLossContractDealDay = 0;
			brmodel.StatisticRobot.ProfitLossFixDay = 0;
			brmodel.RiskRobotModel.ProfitLossDayCur = brmodel.StatisticRobot.ProfitLossDay;
			brmodel.RiskRobotModel.MaxCountDealDayCur = brmodel.StatisticRobot.CountDealDay;
			brmodel.RiskRobotModel.MaxCountLossDealDayCur = brmodel.StatisticRobot.CountLossDealDay;
			brmodel.RiskRobotModel.MaxCountLossContractDealDayCur = brmodel.StatisticRobot.CountLossContractDealDay;
		}

		/// <summary>
		/// Запись начальной статистики робота
		/// </summary>
		public void SetInitialStatistic(BaseRobotModel brmodel, InnerClassForTranslateParam inn)
		{
			// Any exception in either pass is logged and swallowed. The risk mirrors at the end
			// are then not refreshed, and whatever was written to deals before the failure stays.
			try
			{
				// These counts are a snapshot before the pass; CountDeals is refreshed again
				// whenever a new deal is appended.
				brmodel.CountDeals = brmodel.StatisticRobot.TradeDealsList.Count;
				brmodel.CountTradeList = brmodel.TradeList.Count;

				// The first pass visits every trade record, including finished ones. The deal is
				// the trade's own Statistic object, so changes persist between calls and are
				// recomputed each time.
				for (int i = 0; i < brmodel.TradeList.Count; i++)
				{
					TradesOpen tor = brmodel.TradeList[i];
					// Becomes true when any of the three open legs is performed, or is partly
					// matched with a nonzero balance. A close date is accepted later only when
					// this holds.
					bool isNotEmpty = false;
					ScriptSolution.Model.Statistics.StatisticDeals deal = tor.Statistic;
					
					FinInfoInstrument finInfo = tor.FinInfo;

					// Instrument data is resolved only once per trade and cached on tor.FinInfo,
					// so later calls skip the lookup.
					if(finInfo == null)
					{

						// For the lookup name, the last non-empty symbol wins: the trailing-profit
						// model overrides the stop-order model, which overrides the plain order
						// model.
						string symbolname = tor.OpenTradeModel.Symbol;
						if (!string.IsNullOrEmpty(tor.OpenStopOrderTradeModel.Symbol))
							symbolname = tor.OpenStopOrderTradeModel.Symbol;
						if (!string.IsNullOrEmpty(tor.OpenTrallingProfitTradeModel.Symbol))
							symbolname = tor.OpenTrallingProfitTradeModel.Symbol;

						// If any leg trades the robot's base instrument, the trade shares that
						// FinInfo object instead of getting its own.
						if ((!string.IsNullOrEmpty(tor.OpenTradeModel.Symbol) && tor.OpenTradeModel.Symbol == brmodel.FinInfoBaseInstruments.FinInfo.Symbol)
							|| (!string.IsNullOrEmpty(tor.OpenStopOrderTradeModel.Symbol) && tor.OpenStopOrderTradeModel.Symbol == brmodel.FinInfoBaseInstruments.FinInfo.Symbol)
							|| (!string.IsNullOrEmpty(tor.OpenTrallingProfitTradeModel.Symbol) && tor.OpenTrallingProfitTradeModel.Symbol == brmodel.FinInfoBaseInstruments.FinInfo.Symbol))
						{
							finInfo = brmodel.FinInfoBaseInstruments.FinInfo;
							tor.FinInfo = brmodel.FinInfoBaseInstruments.FinInfo;
						}

						// Otherwise a new FinInfoInstrument is built around the terminal's
						// security for the chosen symbol and the trade's class code.
						if (finInfo == null)
						{
							tor.FinInfo = new FinInfoInstrument();
							tor.FinInfo.Security = _absTerm.GetSecurity(symbolname, tor.ClassCode);
							finInfo = tor.FinInfo;							
							finInfo.Symbol = symbolname;
							finInfo.ClassCode = tor.ClassCode;
						}
					}
					// Because && binds tighter than ||, this is true if any single leg is either
					// performed or partly matched with a balance above MyEpsilon.
					if (tor.OpenTradeModel.Status == EnumOrderStatus.Performed ||
						(tor.OpenTradeModel.Status == EnumOrderStatus.PartMatched && Math.Abs(tor.OpenTradeModel.Balance) > CfgBelbeNor.MyEpsilon
						|| tor.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Performed ||
						(tor.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.PartMatched
						&& Math.Abs(tor.OpenOrderFromStopOrderTradeModel.Balance) > CfgBelbeNor.MyEpsilon) || tor.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Performed || (tor.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.PartMatched
						&& Math.Abs(tor.OpenOrderFromTrallingProfitTradeModel.Balance) > CfgBelbeNor.MyEpsilon)))
					{
						isNotEmpty = true;
					}

					deal.IsHistoricalDeal = tor.IsPretradeEmulationDeal;

					deal.Info = tor.Info;

					deal.PriceEnterCurrent = tor.OpenTradeModel.Price;
					deal.ClassCode = tor.ClassCode;
					// The three entry blocks run in order (plain order, stop order, trailing
					// profit), and each one that has a balance overwrites the same fields. If
					// several legs are filled, the trailing-profit leg's values remain. Only the
					// plain leg also accepts pre-trade emulation deals with zero balance.
					if (tor.OpenTradeModel.Status != EnumOrderStatus.None)
					{

						if (Math.Abs(tor.OpenTradeModel.Balance) > CfgBelbeNor.MyEpsilon || tor.IsPretradeEmulationDeal)
						{

							deal.Symbol = tor.OpenTradeModel.Symbol;
							deal.TypeDirection = (tor.OpenTradeModel.Operation == EnumOperation.Buy) ? EnumDirectionTrade.Long : EnumDirectionTrade.Short;
							deal.IsLong = (tor.OpenTradeModel.Operation == EnumOperation.Buy);
							deal.SignalEnter = tor.OpenTradeModel.SignalName;
							deal.Quantity = tor.CountQuantityForMiddlePriceOpen;
							deal.QuantityClose = tor.CountQuantityForMiddlePriceClose;


							// PriceEnter is the signal price; the actual average fill goes to
							// RealPriceEnter below.
							deal.PriceEnter = tor.OpenTradeModel.SignalPrice;
							deal.SignalPriceEnter = tor.OpenTradeModel.SignalPriceForPreTradeEmulation;

							// The entry time is written only while it is still the default
							// DateTime, so the first recorded time survives later recalculations.
							if (deal.DateTimeEnter.Year <= 1)
							{
								deal.DateTimeEnter = tor.OpenTradeModel.Date;
								deal.SignalDateTimeEnter = tor.OpenTradeModel.SignalDate;
							}
							deal.BarEnter = tor.OpenTradeModel.Bar;

							deal.RealPriceEnter = tor.MiddlePriceOpen;

							// An emulated deal with no real fill uses the signal price as its real
							// entry price.
							if (deal.RealPriceEnter < CfgBelbeNor.MyEpsilon && tor.IsPretradeEmulationDeal)
							{
								deal.RealPriceEnter = tor.OpenTradeModel.SignalPrice;
							}

							deal.IsDealOpen = true;
						}
					}

					if (tor.OpenOrderFromStopOrderTradeModel.Status != EnumOrderStatus.None)
					{

						if (Math.Abs(tor.OpenOrderFromStopOrderTradeModel.Balance) > CfgBelbeNor.MyEpsilon)
						{
							deal.Symbol = tor.OpenOrderFromStopOrderTradeModel.Symbol;
							deal.TypeDirection = (tor.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy) ? EnumDirectionTrade.Long : EnumDirectionTrade.Short;
							deal.IsLong = (tor.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy);
							deal.SignalEnter = tor.OpenOrderFromStopOrderTradeModel.SignalName;
							deal.Quantity = tor.CountQuantityForMiddlePriceOpen;
							deal.QuantityClose = tor.CountQuantityForMiddlePriceClose;

							deal.PriceEnter = tor.OpenOrderFromStopOrderTradeModel.SignalPrice;
							deal.SignalPriceEnter = tor.OpenOrderFromStopOrderTradeModel.SignalPrice;

							if (deal.DateTimeEnter.Year <= 1)
							{
								deal.DateTimeEnter = tor.OpenOrderFromStopOrderTradeModel.Date;
								deal.SignalDateTimeEnter = tor.OpenOrderFromStopOrderTradeModel.SignalDate;
							}
							deal.BarEnter = tor.OpenOrderFromStopOrderTradeModel.Bar;

							deal.RealPriceEnter = tor.MiddlePriceOpen;

							if (deal.RealPriceEnter < CfgBelbeNor.MyEpsilon && tor.IsPretradeEmulationDeal)
							{
								deal.RealPriceEnter = tor.OpenOrderFromStopOrderTradeModel.SignalPrice;

							}

							deal.IsDealOpen = true;

						}
					}

					if (tor.OpenOrderFromTrallingProfitTradeModel.Status != EnumOrderStatus.None)
					{

						if (Math.Abs(tor.OpenOrderFromTrallingProfitTradeModel.Balance) > CfgBelbeNor.MyEpsilon)
						{
							deal.Symbol = tor.OpenOrderFromTrallingProfitTradeModel.Symbol;
							deal.TypeDirection = (tor.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy) ? EnumDirectionTrade.Long : EnumDirectionTrade.Short;
							deal.IsLong = (tor.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy);
							deal.SignalEnter = tor.OpenOrderFromTrallingProfitTradeModel.SignalName;
							deal.Quantity = tor.CountQuantityForMiddlePriceOpen;
							deal.QuantityClose = tor.CountQuantityForMiddlePriceClose;

							deal.PriceEnter = tor.OpenOrderFromTrallingProfitTradeModel.SignalPrice;
							deal.SignalPriceEnter = tor.OpenOrderFromTrallingProfitTradeModel.SignalPrice;

							if (deal.DateTimeEnter.Year <= 1)
							{
								deal.DateTimeEnter = tor.OpenOrderFromTrallingProfitTradeModel.Date;
								deal.SignalDateTimeEnter = tor.OpenOrderFromTrallingProfitTradeModel.SignalDate;
							}
							deal.BarEnter = tor.OpenOrderFromTrallingProfitTradeModel.Bar;

							deal.RealPriceEnter = tor.MiddlePriceOpen;

							if (deal.RealPriceEnter < CfgBelbeNor.MyEpsilon && tor.IsPretradeEmulationDeal)
							{
								deal.RealPriceEnter = tor.OpenOrderFromTrallingProfitTradeModel.SignalPrice;

							}

							deal.IsDealOpen = true;

						}
					}


						//Если позиция не закрыта (есть IsDealOpen - мы нашли что она открыта)
						if (deal.IsDealOpen)
					{
						// Default exit label for an open deal; any close leg with a balance
						// replaces it with its own signal name.
						deal.SignalExit = "Позиция открыта";
						// Everything from here to appending the deal runs only when the security
						// is resolved. A trade whose security lookup returned null gets no prices,
						// P&L or list entry.
						if (tor.FinInfo.Security != null)
						{
							// Without a live quote (LastPrice not above about zero), exit prices
							// copy the entry prices, so the unrealized result starts at zero.
							if (tor.FinInfo.Security != null && tor.FinInfo.Security.LastPrice > 0.00000000001 )
							{
								deal.PriceExit = tor.FinInfo.Security.LastPrice;
								deal.RealPriceExit = tor.FinInfo.Security.LastPrice;

							}
							else
							{
								deal.PriceExit = deal.PriceEnter;
								deal.RealPriceExit = deal.RealPriceEnter;

							}

						double lastPricecur = 0;

						// Before pre-trade emulation ends, the quote used for the open remainder
						// follows the live last price; after it ends, it is set further down with
						// fallbacks.
						if (!brmodel.IsPretradeEmulationEnd)
						{
							finInfo.LastPriceQoutation = tor.FinInfo.Security.LastPrice;
						}

						// Quantity treated as closed. The rest, Quantity minus this value, is
						// valued at LastPriceQoutation in the P&L formulas.
						double baseLastPriceExitBalance = 0;

						deal.PriceExitCurrent = tor.CloseTradeModel.Price;

						// The close legs are checked in the same order as the entry legs (plain,
						// stop, trailing), and the last one with a balance or a usable signal
						// price wins.
						if (tor.CloseTradeModel.Balance > CfgBelbeNor.MyEpsilon ||
							((tor.CountQuantityForMiddlePriceClose > 0 || tor.IsPretradeEmulationDeal) && tor.CloseTradeModel.SignalPrice > CfgBelbeNor.MyEpsilon))
						{
							if (!tor.IsPretradeEmulationDeal)
								deal.PriceExit = tor.CloseTradeModel.SignalPrice;
							deal.SignalExit = tor.CloseTradeModel.SignalName;
							deal.BarExit = tor.CloseTradeModel.Bar;

							deal.RealPriceExit = tor.MiddlePriceClose;

							// In simulator or scanner mode, or before emulation ends, the closed
							// quantity is the leg's balance; otherwise it is the average-close
							// quantity counter.
							if (brmodel.TypeRobot == EnumTradingMode.Simulator || brmodel.TypeRobot == EnumTradingMode.Scaner || !brmodel.IsPretradeEmulationEnd)
								baseLastPriceExitBalance = tor.CloseTradeModel.Balance;
							else
								baseLastPriceExitBalance = tor.CountQuantityForMiddlePriceClose;

							// An exit time is recorded only when the close leg is fully performed
							// and its balance matches the entry quantity within MyEpsilon, or when
							// the merge-close flag is set. That exit time is what the second pass
							// uses to treat the deal as closed.
							if ((tor.CloseTradeModel.Status == EnumOrderStatus.Performed &&
								isNotEmpty && Math.Abs(deal.Quantity - tor.CloseTradeModel.Balance) < CfgBelbeNor.MyEpsilon) || tor.MergeDealClose)
							{
								deal.DateTimeExit = tor.CloseTradeModel.Date;
								deal.SignalDateTimeExit = tor.CloseTradeModel.SignalDate;
								deal.PriceExit = tor.CloseTradeModel.SignalPrice;

								// The test is on the real entry price: an emulated deal with no
								// real entry also takes its real exit from the close signal price.
								if (deal.RealPriceEnter < CfgBelbeNor.MyEpsilon && tor.IsPretradeEmulationDeal)
								{
									deal.RealPriceExit = tor.CloseTradeModel.SignalPrice;
								}
							}
						}

						if (tor.CloseOrderFromStopOrderTradeModel.Balance > CfgBelbeNor.MyEpsilon ||
							(tor.CloseOrderFromStopOrderTradeModel.SignalPrice > CfgBelbeNor.MyEpsilon && tor.CountQuantityForMiddlePriceClose > 0))
						{
							deal.PriceExit = tor.CloseOrderFromStopOrderTradeModel.SignalPrice;
							deal.SignalExit = tor.CloseOrderFromStopOrderTradeModel.SignalName;
							deal.BarExit = tor.CloseOrderFromStopOrderTradeModel.Bar;


							deal.RealPriceExit = tor.MiddlePriceClose;

							if (brmodel.TypeRobot == EnumTradingMode.Simulator || brmodel.TypeRobot == EnumTradingMode.Scaner || !brmodel.IsPretradeEmulationEnd)
								baseLastPriceExitBalance = tor.CloseOrderFromStopOrderTradeModel.Balance;
							else
								baseLastPriceExitBalance = tor.CountQuantityForMiddlePriceClose;

							if (tor.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Performed &&
								isNotEmpty && Math.Abs(deal.Quantity - tor.CloseOrderFromStopOrderTradeModel.Balance) < CfgBelbeNor.MyEpsilon)
							{
								deal.DateTimeExit = tor.CloseOrderFromStopOrderTradeModel.Date;
								deal.SignalDateTimeExit = tor.CloseOrderFromStopOrderTradeModel.SignalDate;
							}

							if (deal.RealPriceEnter < CfgBelbeNor.MyEpsilon && tor.IsPretradeEmulationDeal)
							{
								deal.RealPriceExit = tor.CloseOrderFromStopOrderTradeModel.SignalPrice;

							}
						}

						if (tor.CloseOrderFromTrallingProfitTradeModel.Balance > CfgBelbeNor.MyEpsilon ||
							(tor.CloseOrderFromTrallingProfitTradeModel.SignalPrice > CfgBelbeNor.MyEpsilon && tor.CountQuantityForMiddlePriceClose > 0))
						{
							deal.PriceExit = tor.CloseOrderFromTrallingProfitTradeModel.SignalPrice;
							deal.SignalExit = tor.CloseOrderFromTrallingProfitTradeModel.SignalName;
							deal.BarExit = tor.CloseOrderFromTrallingProfitTradeModel.Bar;


							deal.RealPriceExit = tor.MiddlePriceClose;

							if (brmodel.TypeRobot == EnumTradingMode.Simulator || brmodel.TypeRobot == EnumTradingMode.Scaner || !brmodel.IsPretradeEmulationEnd)
								baseLastPriceExitBalance = tor.CloseOrderFromTrallingProfitTradeModel.Balance;
							else
								baseLastPriceExitBalance = tor.CountQuantityForMiddlePriceClose;

							if (tor.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Performed &&
								isNotEmpty && Math.Abs(deal.Quantity - tor.CloseOrderFromTrallingProfitTradeModel.Balance) < CfgBelbeNor.MyEpsilon)
							{
								deal.DateTimeExit = tor.CloseOrderFromTrallingProfitTradeModel.Date;
								deal.SignalDateTimeExit = tor.CloseOrderFromTrallingProfitTradeModel.SignalDate;
							}

							if (deal.RealPriceEnter < CfgBelbeNor.MyEpsilon && tor.IsPretradeEmulationDeal)
							{
								deal.RealPriceExit = tor.CloseOrderFromTrallingProfitTradeModel.SignalPrice;

							}
						}



						// These quotation copies are the only prices the commission, P&L and
						// slippage formulas below read.
						deal.PriceEnterQoutation = deal.PriceEnter;
						deal.PriceExitQoutation = deal.PriceExit;
						deal.RealPriceEnterQoutation = deal.RealPriceEnter;
						deal.RealPriceExitQoutation = deal.RealPriceExit;

						if (tor.FinInfo.Security != null)
						{
							// After emulation ends, the open-remainder quote falls back from
							// LastPrice to ClosePrice and then to the deal's exit price, so it is
							// never left at zero while any of them is set.
							if (brmodel.IsPretradeEmulationEnd)
							{
								finInfo.LastPriceQoutation = tor.FinInfo.Security.LastPrice;
								if (tor.FinInfo.Security.LastPrice < 0.0000000001 )
									finInfo.LastPriceQoutation = tor.FinInfo.Security.ClosePrice;
								if (finInfo.LastPriceQoutation < 0.0000000001)
									finInfo.LastPriceQoutation = deal.PriceExit;
							}

							if (string.IsNullOrEmpty(finInfo.ClassCode))
								finInfo.ClassCode = tor.FinInfo.Security.ClassCode;

						}
						else
						{
							if (brmodel.IsPretradeEmulationEnd)
							{
								finInfo.LastPriceQoutation = lastPricecur;
							}
						}
						// Rounding digits for commission and P&L: the security's accuracy, raised
						// to the contract commission accuracy when that is larger.
						int accuracyComiss = finInfo.Security.Accuracy;
						if (finInfo.AccuracyComissOnContractLot > 0 && finInfo.AccuracyComissOnContractLot > finInfo.Security.Accuracy)
						{
							accuracyComiss = finInfo.AccuracyComissOnContractLot;

						}

						// For crypto, digits come from the decimals in OpenQty's text, trying '.'
						// and then ',' as the separator, plus LotSizeAccuracy. Example: OpenQty
						// 0.015 gives 3 digits; with LotSizeAccuracy 2 that makes 5.
						if (finInfo.Security.IsCrypto)
						{
							string[] splitStr = tor.OpenQty.ToString().Split('.');
							if(splitStr.Length < 2)
								splitStr = tor.OpenQty.ToString().Split(',');

							if (splitStr.Length == 2)
							{
								accuracyComiss = splitStr[1].Length;
							}

							if (finInfo.Security.LotSizeAccuracy > 0)
							{
								accuracyComiss += finInfo.Security.LotSizeAccuracy;
							}
						}

						// Math.Round(double, int) throws for more than 15 digits, so the value is
						// capped at 15.
						if (accuracyComiss > 15)
							accuracyComiss = 15;

						// A position cleared from code is closed at once. Historical deals exit at
						// their entry price (zero move), others at the last price, and the exit
						// time is the terminal's server time.
						deal.IsClearDeal = (tor.PositionTrade as Position).IsClearPos;
						if (deal.IsClearDeal)
						{
							if (deal.IsHistoricalDeal)
							{
								deal.PriceExit = deal.PriceEnter;
							}
							else
							{
								deal.PriceExit = finInfo.Security.LastPrice;
							}
							deal.DateTimeExit = _absTerm.TimeServer;

							deal.SignalExit = "Очистка позиции из кода";

						}


						// All money calculations are skipped when the entry price is not positive;
						// the deal is still appended below.
						if (deal.PriceEnter > 0)
						{
							FinInfoInstrument item = finInfo;

							// When the common settings enable commission in P&L, the per-contract
							// commission is recalculated before use.
							if (_absTerm.MainSettings != null && _absTerm.MainSettings.CommonTradingSet.ComissionCommon.UseComisForProfitLoss && finInfo.Comission.TypeComis != EnumComission.NotUse)
							{
								
								finInfo.SetComissionOnConatract(brmodel, _absTerm.MainSettings);
							}

							if (item.Comission.TypeComis != EnumComission.NotUse)
							{
								// Script-defined commission is a per-trade percent of price for
								// each side. Example: quantity 10, entry 250, 0.05 percent gives
								// 0.125 per unit, so 1.25 for the open side.
								if (brmodel.IsComissionFromScript)
								{
									double comOpen = deal.Quantity * Math.Round(((deal.PriceEnterQoutation) / 100) * tor.OpenPersonalComissionPercents, accuracyComiss);
									double comClose = baseLastPriceExitBalance * Math.Round(((deal.PriceExitQoutation) / 100) * tor.ClosePersonalComissionPercents, accuracyComiss);
									deal.Commission = comOpen + comClose;
								}
								else 	if (item.Comission.TypeComis == EnumComission.RespondentPercent)
								{
									// Percent-of-price commission with a per-side minimum.
									// Example: quantity 2, price 100, 0.1 percent gives 0.2; a
									// MinComis of 1 raises it to 1.
									double comOpen = deal.Quantity * Math.Round(((deal.PriceEnterQoutation) / 100) * item.Comission.Comission, accuracyComiss);
									if (item.Comission.MinComis > CfgBelbeNor.MyEpsilon && item.Comission.MinComis > comOpen)
										comOpen = item.Comission.MinComis;

									double comClose = baseLastPriceExitBalance * Math.Round(((deal.PriceExitQoutation) / 100) * item.Comission.Comission, accuracyComiss);
									if (item.Comission.MinComis > CfgBelbeNor.MyEpsilon && item.Comission.MinComis > comClose)
										comClose = item.Comission.MinComis;
									deal.Commission = comOpen + comClose;
								}
								else
								{
									// Fixed amount per contract with a minimum. When a
									// percent-based maximum is set, the percent amount replaces
									// the fixed one only if it lies between the minimum and the
									// fixed amount.
									double comOpen = deal.Quantity * item.ComissOnContractLot;
									if (item.Comission.MinComis > CfgBelbeNor.MyEpsilon && item.Comission.MinComis > comOpen)
										comOpen = item.Comission.MinComis;

									if (item.Comission.MaxTypeComis == EnumComission.Percents &&
										item.Comission.MaxComis > CfgBelbeNor.MyEpsilon)
									{
										double comOpenMax = deal.Quantity * (Math.Round(((deal.PriceEnterQoutation) / 100) * item.Comission.MaxComis, accuracyComiss));
										if (comOpenMax > item.Comission.MinComis && comOpenMax < comOpen)
											comOpen = comOpenMax;
									}


									double comClose = baseLastPriceExitBalance * item.ComissOnContractLot;
									// With nothing closed yet, the close side stays zero instead
									// of being lifted to the minimum.
									if(baseLastPriceExitBalance > 0)
									{
										if (item.Comission.MinComis > CfgBelbeNor.MyEpsilon && item.Comission.MinComis > comClose)
											comClose = item.Comission.MinComis;
										if (item.Comission.MaxTypeComis == EnumComission.Percents
											&& item.Comission.MaxComis > CfgBelbeNor.MyEpsilon)
										{
											double comCloseMax = (baseLastPriceExitBalance * (Math.Round(((deal.PriceExitQoutation) / 100) * item.Comission.MaxComis, accuracyComiss)));
											if (comCloseMax > item.Comission.MinComis && comCloseMax < comClose)
												comClose = comCloseMax;
										}
									}
									

									deal.Commission = comOpen + comClose;
								}
							}
							else
							{
								// When the configured commission type is NotUse, commission can
								// still come from script percents or from ComissOnContractLot,
								// read either as a percent of price or as a fixed amount.
								if (brmodel.IsComissionFromScript)
								{
									double comOpen = deal.Quantity * Math.Round(((deal.PriceEnterQoutation) / 100) * tor.OpenPersonalComissionPercents, accuracyComiss);
									double comClose = baseLastPriceExitBalance * Math.Round(((deal.PriceExitQoutation) / 100) * tor.ClosePersonalComissionPercents, accuracyComiss);
									deal.Commission = Math.Round(comOpen + comClose, accuracyComiss);
								}
								else if (item.IsPercentComis)
								{
									deal.Commission = Math.Round((deal.Quantity * deal.PriceEnterQoutation / 100) * item.ComissOnContractLot +
										(baseLastPriceExitBalance * deal.PriceExitQoutation) / 100 * item.ComissOnContractLot, accuracyComiss);
								}
								else
								{
									deal.Commission = (deal.Quantity * item.ComissOnContractLot + baseLastPriceExitBalance * item.ComissOnContractLot);
								}

								// Slippage is computed only in this branch: (quantity + closed
								// quantity) × Slippage × MinStep. Example: 3 and 3 with 2 steps of
								// 0.01 gives 0.12.
								deal.Slippage = deal.Quantity * item.Slippage * item.Security.MinStep + baseLastPriceExitBalance * item.Slippage * item.Security.MinStep;
							}


							if (deal.TypeDirection == EnumDirectionTrade.Long)
							{
								// Profit combines the closed part at the exit price with the open
								// remainder at the last quote. Example, long: entry 100, exit 110,
								// quantity 5, closed 3, last 104 gives 10×3 + 4×2 = 38 before
								// GetValueScale scaling.
								deal.ProfitLoss = Math.Round(ConfigTermins.GetValueScale(finInfo, (deal.PriceExitQoutation - deal.PriceEnterQoutation), false) * baseLastPriceExitBalance +
									ConfigTermins.GetValueScale(finInfo, finInfo.LastPriceQoutation - deal.PriceEnterQoutation, false) * (deal.Quantity - baseLastPriceExitBalance), accuracyComiss);
							}
							else
							{
								deal.ProfitLoss = Math.Round(ConfigTermins.GetValueScale(finInfo, (deal.PriceEnterQoutation - deal.PriceExitQoutation), false) * baseLastPriceExitBalance +
									ConfigTermins.GetValueScale(finInfo, (deal.PriceEnterQoutation - finInfo.LastPriceQoutation), false) * (deal.Quantity - baseLastPriceExitBalance), accuracyComiss);

								// For short deals, slippage is also deducted when the instrument
								// has a repo rate set.
								if (item.Comission.Repo > 0.000000001)
								{
									deal.ProfitLoss = Math.Round(deal.ProfitLoss - deal.Slippage, accuracyComiss);
								}
							}

							// FinResultOptionRobot keeps gross profit; every other mode deducts
							// commission and repo here.
							if (brmodel.TypeRobot != EnumTradingMode.FinResultOptionRobot)
							{
								deal.ProfitLoss = Math.Round(deal.ProfitLoss - deal.Commission - deal.Repo, accuracyComiss);
							}
							// Profit as a percent of the entry notional per unit; it is zero when
							// the profit is within MyEpsilon of zero.
							deal.ProfitLossPercents = Math.Abs(deal.ProfitLoss) > CfgBelbeNor.MyEpsilon ? Math.Round(deal.ProfitLoss / deal.Quantity / deal.PriceEnterQoutation * 100, 4) : 0;

							if (deal.TypeDirection == EnumDirectionTrade.Long)
							{
								// Real profit uses actual fill prices. Commission is not yet
								// deducted because it may still be rescaled by lot size.
								deal.RealProfitLoss = Math.Round(ConfigTermins.GetValueScaleAccuracy(item, (deal.RealPriceExitQoutation - deal.RealPriceEnterQoutation)) * baseLastPriceExitBalance +
									ConfigTermins.GetValueScaleAccuracy(item, item.LastPriceQoutation - deal.RealPriceEnterQoutation) * (deal.Quantity - baseLastPriceExitBalance), accuracyComiss);
							}
							else
							{
								deal.RealProfitLoss = Math.Round(ConfigTermins.GetValueScaleAccuracy(item, (deal.RealPriceEnterQoutation - deal.RealPriceExitQoutation)) * baseLastPriceExitBalance +
									ConfigTermins.GetValueScaleAccuracy(item, (deal.RealPriceEnterQoutation - item.LastPriceQoutation)) * (deal.Quantity - baseLastPriceExitBalance), accuracyComiss);
							}




							deal.RealProfitLossPercents = Math.Abs(deal.RealProfitLoss - deal.Commission - deal.Repo ) > CfgBelbeNor.MyEpsilon ? 
								Math.Round(((deal.RealProfitLoss - deal.Commission - deal.Repo) / deal.Quantity) / deal.RealPriceEnterQoutation * 100, 4): 0;


							// For futures and option class codes, the point result becomes money
							// via MinStep and PointCost. Example: 50 points, step 10, point cost
							// 6.5 gives 5 × 6.5 = 32.5.
							if (item.ClassCode.ToUpper().Contains(CfgBelbeNor.ClasscodeFut) || item.ClassCode.ToUpper().Contains(CfgBelbeNor.ClasscodeAlorFut)
							   || item.ClassCode.ToUpper().Contains(CfgBelbeNor.ClassCodeSpbopt) || item.ClassCode == EnumSymbolTest.FOptionSim.ToString() ||
							    item.TypeInstrument == EnumSymbolTest.FOptionSim)
							{
								deal.RealProfitLossPoint = Math.Round(deal.RealProfitLoss, accuracyComiss);
								deal.RealProfitLoss = Math.Round((deal.RealProfitLoss / item.Security.MinStep) * item.Security.PointCost, accuracyComiss);
								deal.RealProfitLossPercents = Math.Abs(deal.RealProfitLoss - deal.Commission - deal.Repo) > CfgBelbeNor.MyEpsilon ?
								Math.Round((deal.RealProfitLoss - deal.Commission) / deal.Quantity / 	((deal.RealPriceEnterQoutation / item.Security.MinStep) * item.Security.PointCost) * 100, 4) : 0;

							}
							else
							{
								// Lot-traded non-crypto instruments multiply by LotSize; crypto
								// and sub-lot instruments are only rounded.
								if (item.Security.LotSize >= 1 && !item.Security.IsCrypto)
								{
									deal.RealProfitLoss = Math.Round(deal.RealProfitLoss * item.Security.LotSize, accuracyComiss);
									deal.RealProfitLossPoint = Math.Round(deal.RealProfitLoss, accuracyComiss);
								}
								else
								{
									deal.RealProfitLoss = Math.Round(deal.RealProfitLoss, accuracyComiss);
									deal.RealProfitLossPoint = Math.Round(deal.RealProfitLoss, accuracyComiss);
								}
							}

							if (item.ClassCode.ToUpper().Contains(CfgBelbeNor.ClasscodeFut) || item.ClassCode.ToUpper().Contains(CfgBelbeNor.ClasscodeAlorFut) ||
							   item.ClassCode == CfgBelbeNor.ClassCodeSpbopt || item.TypeInstrument == EnumSymbolTest.FOptionSim)
							{
								// Commission is added back to get the gross point result, the
								// money conversion is applied, and commission is taken off again,
								// so commission stays in money terms. ProfitLossPoint therefore
								// excludes commission.
								deal.ProfitLossPoint = Math.Round((deal.ProfitLoss + deal.Commission), accuracyComiss);
								deal.ProfitLoss = Math.Round(((deal.ProfitLoss + deal.Commission) / item.Security.MinStep) * item.Security.PointCost - deal.Commission, accuracyComiss);
								deal.ProfitLossPercents = Math.Abs(deal.ProfitLoss) > CfgBelbeNor.MyEpsilon ?
									Math.Round((deal.ProfitLoss / deal.Quantity / ((deal.PriceEnterQoutation / item.Security.MinStep) * item.Security.PointCost)) * 100, 4) : 0;
							}
							else
							{
								// For lots, commission, slippage and repo are scaled with profit
								// so that all of them use the same unit.
								if (item.Security.LotSize >= 1 && !item.Security.IsCrypto)
								{
									deal.ProfitLoss = Math.Round(deal.ProfitLoss * item.Security.LotSize, accuracyComiss);
									deal.ProfitLossPoint = deal.ProfitLoss;
									deal.Commission = Math.Round(deal.Commission * item.Security.LotSize, accuracyComiss);
									deal.Slippage = Math.Round(deal.Slippage * item.Security.LotSize, accuracyComiss);
									deal.Repo = Math.Round(deal.Repo * item.Security.LotSize, accuracyComiss);
								}
								else
								{
									deal.ProfitLoss = Math.Round(deal.ProfitLoss, accuracyComiss);
									deal.ProfitLossPoint = deal.ProfitLoss;
									deal.Commission = Math.Round(deal.Commission, accuracyComiss);
								}
							}
							// Real profit is made net only here, after commission has reached its
							// final scaling.
							deal.RealProfitLoss = Math.Round(deal.RealProfitLoss - deal.Commission - deal.Repo, 8);

							if (deal.TypeDirection == EnumDirectionTrade.Long)
							{
								// Entry slippage is positive when the fill beat the signal: below
								// it for a long, above it for a short.
								deal.RealSlippageEnter = Math.Round(deal.PriceEnterQoutation - deal.RealPriceEnterQoutation, 8);
								deal.RealSlippagePercentEnter = Math.Round(((deal.PriceEnterQoutation - deal.RealPriceEnterQoutation) / deal.PriceEnterQoutation) * 100, 4);
							}
							else
							{
								deal.RealSlippageEnter = Math.Round(deal.RealPriceEnterQoutation - deal.PriceEnterQoutation, 8);
								deal.RealSlippagePercentEnter = Math.Round(((deal.RealPriceEnterQoutation - deal.PriceEnterQoutation) / deal.PriceEnterQoutation) * 100, 4);
							}
						}

						// MAE/MFE are refreshed against the current price on every recalculation
						// of an open deal.
						SetMaeMfe(brmodel, deal, finInfo);

						// Hold time is refreshed only within 20 days of entry. This also skips
						// deals whose entry time is still the default DateTime.
						if (_absTerm.TimeServer < deal.DateTimeEnter.AddDays(20))
						{
							deal.TimeHoldPosition = (int)(_absTerm.TimeServer - deal.DateTimeEnter).TotalSeconds;
						}

						// Exit slippage is positive when a long sells above its exit signal, or a
						// short buys below it.
						if (deal.TypeDirection == EnumDirectionTrade.Long)
						{
							deal.RealSlippageExit = Math.Round(deal.RealPriceExitQoutation - deal.PriceExitQoutation, 8);
							deal.RealSlippagePercentExit = Math.Round(((deal.RealPriceExitQoutation - deal.PriceExitQoutation) / deal.PriceExitQoutation) * 100, 4);
						}
						else
						{
							deal.RealSlippageExit = Math.Round(deal.PriceExitQoutation - deal.RealPriceExitQoutation, 8);
							deal.RealSlippagePercentExit = Math.Round(((deal.PriceExitQoutation - deal.RealPriceExitQoutation) / deal.PriceExitQoutation) * 100, 4);
						}

						deal.CountMoveEnter	= tor.CountMoveEnter;
						deal.CountMoveExit	= tor.CountMoveExit;

						deal.CountAbortPostOnlyEnter = tor.CountAbortPostOnlyEnter;
						deal.CountAbortPostOnlyExit	= tor.CountAbortPostOnlyExit;

						// The AddToDeal flag makes each trade's deal appended and announced only
						// once. NumberDeal is its 1-based position in the list.
						if (!tor.AddToDeal)
						{
							brmodel.StatisticRobot.TradeDealsList.Add(deal);
							brmodel.StatisticDay.TradeDealsOpenList.Add(deal);
							deal.NumberDeal = brmodel.StatisticRobot.TradeDealsList.Count;
							brmodel.CountDeals = brmodel.StatisticRobot.TradeDealsList.Count;
							brmodel.Raise_AddNewDeal(deal);
							tor.AddToDeal = true;
						}
						}
					}
				}
			

				// Stays true only while every deal scanned so far is closed and fully closed by
				// quantity. After the first exception, closed deals are no longer chained into the
				// gross totals and fall into the floating sums instead.
				bool isCountAllPosCloseFix = true;
				// LastCloseDeal advances only across an unbroken run of closed deals, so the next
				// call resumes after deals whose totals are already chained.
				bool isAllDealsClosed = true;
				double monthSum = 0;
				double monthPercentSum = 0;
				double monthRealSum = 0;
				double monthRealPercentSum = 0;
				// Deals before LastCloseDeal are already reflected in the Gross fields and are not
				// revisited.
				for (int i = brmodel.StatisticRobot.LastCloseDeal; i < brmodel.StatisticRobot.TradeDealsList.Count; i++)
				{
					ScriptSolution.Model.Statistics.StatisticDeals deal = brmodel.StatisticRobot.TradeDealsList[i] as ScriptSolution.Model.Statistics.StatisticDeals;
					if (deal != null)
					{

						if (isAllDealsClosed)
						{
							// An exit year of 10 or less means no exit time has been set yet.
							if (deal.DateTimeExit.Year <= 10)
							{
								isAllDealsClosed = false;
							}
						}

						if (deal.DateTimeExit.Year <= 1 || deal.QuantityClose != deal.Quantity)
						{
							isCountAllPosCloseFix = false;
						}

						// Closed deals get their final hold time from entry to exit instead of to
						// server time.
						if (deal.DateTimeExit.Year > 10)
						{
							deal.IsDealClose = true;

							if (_absTerm.TimeServer < deal.DateTimeEnter.AddDays(20))
							{
								deal.TimeHoldPosition = (int)(deal.DateTimeExit - deal.DateTimeEnter).TotalSeconds;
							}

						}

						//Если заложен режим суммирования итогового PNL закрытых позиций в одну - это только при отсутствии открытых позиций

						if (isCountAllPosCloseFix)
						{
							if (deal.DateTimeExit.Year > 10)
							{
								if (isAllDealsClosed)
								{
									brmodel.StatisticRobot.LastCloseDeal = i + 1;
								}
								// Hold length in bars, from the entry and exit bar numbers.
								deal.BarHoldPosition = deal.BarExit - deal.BarEnter;


								// The first deal in the list starts the chains: its gross equals
								// its own result, and the fixed day total is reset to it.
								if (i == 0)
								{
									deal.GrossProfitLoss = deal.ProfitLoss;
									brmodel.StatisticRobot.ProfitLossFixDay = deal.ProfitLoss;
									deal.RealGrossProfitLoss = deal.RealProfitLoss;

								}
								else
								{
									ScriptSolution.Model.Statistics.StatisticDeals prevDeal = brmodel.StatisticRobot.TradeDealsList[i - 1] as ScriptSolution.Model.Statistics.StatisticDeals;

									if (prevDeal != null)
									{
										brmodel.StatisticRobot.ProfitLossFixDay = brmodel.StatisticRobot.ProfitLossFixDay + Math.Round(deal.ProfitLoss, 8);
										// The running gross chains through the previous deal.
										// Example: previous gross 120 and this deal -20 give 100.
										deal.GrossProfitLoss = Math.Round(deal.ProfitLoss + prevDeal.GrossProfitLoss, 8);
										deal.RealGrossProfitLoss = Math.Round(deal.RealProfitLoss + prevDeal.RealGrossProfitLoss, 8);
									}
								}

								// CountLossContractDealDay counts consecutive losing deals and
								// resets on any non-loss. Example: loss, loss, win gives 1, 2, 0.
								brmodel.StatisticRobot.CountDealDay += 1;
								if (deal.ProfitLoss < 0)
								{
									brmodel.StatisticRobot.CountLossDealDay += 1;
								}

								if (deal.ProfitLoss < 0)
								{
									brmodel.StatisticRobot.CountLossContractDealDay += 1;
								}
								else
								{
									brmodel.StatisticRobot.CountLossContractDealDay = 0;
								}

								// The gross fields are already cumulative, so they are assigned,
								// while the percent fields are summed.
								brmodel.StatisticRobot.GrossFixProfitLoss = deal.GrossProfitLoss;
								brmodel.StatisticRobot.GrossFixProfitLossPercents += deal.ProfitLossPercents;
								brmodel.StatisticRobot.CountLost += deal.Quantity;

								brmodel.StatisticRobot.RealGrossFixProfitLoss = deal.RealGrossProfitLoss;

								brmodel.StatisticRobot.RealGrossFixProfitLossPercents += deal.RealProfitLossPercents;

								// For FinResultOptionRobot, closed deals are not counted toward
								// the win rate.
								if (brmodel.TypeRobot == EnumTradingMode.FinResultOptionRobot)
									continue;



								brmodel.StatisticRobot.CountDeals += 1;

								if (deal.RealProfitLoss > 0)
								{
									brmodel.StatisticRobot.ProfitDeals++;
								}
								// Win rate among counted closed deals. Example: 3 winners of 4
								// gives 75.
								brmodel.StatisticRobot.ProfitDealsPercents = Math.Round((brmodel.StatisticRobot.ProfitDeals * 1.0 / brmodel.StatisticRobot.CountDeals) * 100, 2);

								// Chained closed deals skip the floating sums below, so they are
								// not counted twice.
								continue;

							}
						}

						// Open deals, and closed deals after the chain breaks, add their current
						// values to the floating sums.
						monthSum = monthSum + deal.ProfitLoss;
						monthPercentSum = monthPercentSum + deal.ProfitLossPercents;
						monthRealSum = monthRealSum + deal.RealProfitLoss;
						monthRealPercentSum = monthRealPercentSum + deal.RealProfitLossPercents;
					}

				}

				// Day result = fixed closed total + floating results.
				brmodel.StatisticRobot.ProfitLossDay = brmodel.StatisticRobot.ProfitLossFixDay + monthSum;
				// Net result = floating results + cumulative fixed gross. It is published only
				// after pre-trade emulation ends.
				monthSum = monthSum + brmodel.StatisticRobot.GrossFixProfitLoss;
				monthPercentSum = monthPercentSum + brmodel.StatisticRobot.GrossFixProfitLossPercents;
				monthRealSum = monthRealSum + brmodel.StatisticRobot.RealGrossFixProfitLoss;
				monthRealPercentSum = monthRealPercentSum + brmodel.StatisticRobot.RealGrossFixProfitLossPercents;
				if (brmodel.IsPretradeEmulationEnd)
				{
					brmodel.StatisticRobot.NetProfitLoss = Math.Round(monthSum, 8);

					brmodel.StatisticRobot.NetProfitLossPercent = Math.Round(monthPercentSum, 8);
					brmodel.StatisticRobot.RealNetProfitLoss = Math.Round(monthRealSum, 8);
					brmodel.StatisticRobot.RealNetProfitLossPercent = Math.Round(monthRealPercentSum, 8);
				}

				

				// The risk model reads these day values to enforce its limits.
				brmodel.RiskRobotModel.ProfitLossDayCur = brmodel.StatisticRobot.ProfitLossDay;
				brmodel.RiskRobotModel.MaxCountDealDayCur = brmodel.StatisticRobot.CountDealDay;
				brmodel.RiskRobotModel.MaxCountLossDealDayCur = brmodel.StatisticRobot.CountLossDealDay;
				brmodel.RiskRobotModel.MaxCountLossContractDealDayCur =brmodel.StatisticRobot.CountLossContractDealDay;
			}
			catch (Exception ex)
			{
				// The error text is written to the robot's personal log and the method carries on.
				_commonFunction.AddNewPersonalLog(brmodel, _absTerm, "Ошибка расчета статистики: " + ex.Message);
			}

			// Daily statistics run even when the calculation above failed.
			_logikStatisticDay.Execute(brmodel);
		}


		public void SetStaticsParam(BaseRobotModel brm, List<DateTime> dates = null)
		{
			// Only the overall NetProfitLoss is zeroed here. The other fields that StatisticParam
			// adds to are not reset by this method.
			brm.StatisticRobot.NetProfitLoss = 0;
			SetInitCapital(brm.StatisticRobot,brm.TmpParamStatisticRobot, brm);
			SetInitCapital(brm.StatisticRobotOnlyLong, brm.TmpParamStatisticRobotOnlyLong, brm);
			SetInitCapital(brm.StatisticRobotOnlyShort, brm.TmpParamStatisticRobotOnlyShort, brm);

			// Every deal feeds the overall summary; non-null deals also feed the long-only or the
			// short-only summary, depending on direction.
			for (int j =0; j < brm.StatisticRobot.TradeDealsList.Count; j++)
			{
				ScriptSolution.Model.Statistics.StatisticDeals item = brm.StatisticRobot.TradeDealsList[j] as ScriptSolution.Model.Statistics.StatisticDeals;

				StatisticParam(brm.StatisticRobot, brm.TmpParamStatisticRobot, item, brm);

				if (item != null)
				{
					if (item.TypeDirection == EnumDirectionTrade.Long)
					{
						StatisticParam(brm.StatisticRobotOnlyLong, brm.TmpParamStatisticRobotOnlyLong, item, brm);
					}
					else
					{
						StatisticParam(brm.StatisticRobotOnlyShort, brm.TmpParamStatisticRobotOnlyShort, item, brm);

					}

				}

			}

			// Buy-and-hold uses the equity-based overload and counts as one more deal on each
			// call.
			StatisticParam(brm.StatisticRobotBuyAndHold, brm.TmpParamStatisticRobotBuyAndHold, brm);


			// Ratios are derived only after all summaries are filled, since they read the
			// averages, gross and drawdown values.
			CalcCoef(brm.StatisticRobot);
			CalcCoef(brm.StatisticRobotOnlyLong);
			CalcCoef(brm.StatisticRobotOnlyShort);
			CalcCoef(brm.StatisticRobotBuyAndHold);


		}

		/// <summary>
		/// Each ratio is set only when both operands differ from zero by more than 0.000001;
		/// otherwise the previous value is kept. Example: average profit 30 and average loss -15
		/// give KoefWinning 2. Recovery is net result divided by the absolute max drawdown.
		/// </summary>
		private void CalcCoef(ScriptSolution.Model.Statistics.Statistic stat)
		{
			if (Math.Abs(stat.AvaregeProfit) > 0.000001 && Math.Abs(stat.AvaregeLoss) > 0.000001)
			{
				stat.KoefWinning = Math.Abs(Math.Round(stat.AvaregeProfit / stat.AvaregeLoss, 2));
			}
			if (Math.Abs(stat.NetProfitLoss) > 0.000001 && Math.Abs(stat.MaxDrownDown) > 0.000001)
			{
				stat.FactorRecovery = Math.Round(stat.NetProfitLoss / Math.Abs(stat.MaxDrownDown), 2);
			}
			if (Math.Abs(stat.GrossProfit) > 0.000001 && Math.Abs(stat.GrossLoss) > 0.000001)
			{
				stat.ProfitFactor = Math.Abs(Math.Round(stat.GrossProfit / stat.GrossLoss, 2));
			}

		}


		/// <summary>
		/// When the initial capital is about zero, the high-water mark starts from it; otherwise
		/// the mark is left unchanged.
		/// </summary>
		private void SetInitCapital(ScriptSolution.Model.Statistics.Statistic stat, ScriptSolution.Model.Statistics.StatisticTmpParam tmpParam, 
			BaseRobotModel brm)
		{
			if (Math.Abs(stat.InitialCapital) < CfgBelbeNor.MyEpsilon)
			{

				tmpParam.MaxProfit = stat.InitialCapital;
			}

		}


		/// <summary>
		/// Adds one deal to a summary. Rounding uses at least 4 digits, or the base security's
		/// accuracy when that is higher, and the notional uses the base instrument's lot size.
		/// </summary>
		private void StatisticParam(ScriptSolution.Model.Statistics.Statistic stat, ScriptSolution.Model.Statistics.StatisticTmpParam tmpParam, 
			ScriptSolution.Model.Statistics.StatisticDeals item, BaseRobotModel brm)
		{
			FinInfoInstrument finInfo = brm.FinInfoBaseInstruments.FinInfo;
			int accarr = 4;
			if (finInfo.Security.Accuracy > accarr)
				accarr = finInfo.Security.Accuracy;

			double price = item.PriceEnter;

			stat.SumMfePoint += item.MfePoint;
			stat.SumMaePoint += item.MaePoint;
			stat.CountDeals++;
			//Пересчет PNL
			stat.NetProfitLoss = Math.Round(stat.NetProfitLoss + item.ProfitLoss, accarr);
			// The percent is updated only with a positive initial capital; otherwise the previous
			// value is kept.
			if (stat.InitialCapital > 0)
			{
				stat.NetProfitLossPercent = Math.Round(stat.NetProfitLoss / stat.InitialCapital * 100, accarr);
			}




			stat.EndingCapital = Math.Round(stat.InitialCapital + stat.NetProfitLoss, accarr);
			// MaxProfit keeps the highest ending capital seen so far.
			if (tmpParam.MaxProfit < stat.EndingCapital)
			{
				tmpParam.MaxProfit = stat.EndingCapital;
			}

			// Lot multiplier for notional; option-sim instruments and lot sizes below 1 use 1.
			double lotme = 1;
			if (finInfo.ClassCode != EnumSymbolTest.FOptionSim.ToString() && finInfo.Security.LotSize >= 1)
			{
				lotme = finInfo.Security.LotSize;
			}

			// Zero-result deals fall into the loss branch. Example: +, +, - gives a profit streak
			// of 2, then a loss streak of 1.
			if (item.ProfitLoss > 0)
			{
				tmpParam.CurProfitSeriesDeal++;
				tmpParam.CurLossSeriesDeal = 0;

				if (stat.MaxStreakProfit < tmpParam.CurProfitSeriesDeal)
				{
					stat.MaxStreakProfit = tmpParam.CurProfitSeriesDeal;
				}

				stat.ProfitDeals++;

				stat.GrossProfit = stat.GrossProfit + item.ProfitLoss;
				stat.AvaregeProfit = Math.Round(stat.GrossProfit / stat.ProfitDeals, accarr);
				//Сумма позиций в долларах
				tmpParam.ProfitPriceQty += (item.Quantity * price) * lotme;
				// Average profit percent is gross profit over the total notional of winning deals.
				// Example: gross 50 on notionals 1000 and 1500 gives 2.
				stat.AvaregeProfitPercent = Math.Round(stat.GrossProfit / tmpParam.ProfitPriceQty * 100, accarr);
			}
			else
			{
				tmpParam.CurLossSeriesDeal++;
				tmpParam.CurProfitSeriesDeal = 0;
				if (stat.MaxStreakLoss < tmpParam.CurLossSeriesDeal)
				{
					stat.MaxStreakLoss = tmpParam.CurLossSeriesDeal;
				}

				stat.LossDeals++;
				stat.GrossLoss = stat.GrossLoss + item.ProfitLoss;
				stat.AvaregeLoss = Math.Round(stat.GrossLoss / stat.LossDeals, accarr);
				//Сумма позиций в долларах
				tmpParam.LossPriceQty += (item.Quantity * price) * lotme;

				stat.AvaregeLossPercent = Math.Round(stat.GrossLoss / tmpParam.LossPriceQty * 100, accarr);
			}

			// The loss share is the remainder of the win share out of 100.
			stat.ProfitDealsPercents = Math.Round((stat.ProfitDeals / (double)stat.CountDeals) * 100, 2);
			stat.LossDealsPercents = Math.Round(100 - stat.ProfitDealsPercents, 2);
			//Считаю среднее от того что было введено

			stat.AvaregeProfitLoss = Math.Round((stat.AvaregeProfit * stat.ProfitDeals + stat.AvaregeLoss * stat.LossDeals) / stat.CountDeals, accarr);
			// This is weighted by the win and loss counts, so its sign can differ from
			// AvaregeProfitLoss; the checks below force the two signs to agree.
			stat.AvaregeProfitLossPercent = (stat.AvaregeProfitPercent * stat.ProfitDeals + stat.AvaregeLossPercent * stat.LossDeals) / stat.CountDeals;

			if (stat.AvaregeProfitLoss < 0 && stat.AvaregeProfitLossPercent > 0)
			{
				stat.AvaregeProfitLossPercent = -stat.AvaregeProfitLossPercent;
			}
			if (stat.AvaregeProfitLoss > 0 && stat.AvaregeProfitLossPercent < 0)
			{
				stat.AvaregeProfitLossPercent = -stat.AvaregeProfitLossPercent;
			}

			// Totals are subtracted, so positive costs build up as negative amounts.
			stat.TotalComission -= item.Commission;
			stat.TotalSlippage -= item.Slippage;
			stat.TotalRepo -= item.Repo;

			// Annualized by inclusive calendar days. Example: 10 percent over a 100-day span gives
			// 36.5.
			stat.YearProfitLossPercent = (stat.NetProfitLossPercent / (((stat.EndTime - stat.StartTime).Days + 1) * 1.0) * 365);
		}

		/// <summary>
		/// Buy-and-hold summary: the result is equity minus initial capital, classed as a single
		/// winning or losing deal.
		/// </summary>
		private void StatisticParam(ScriptSolution.Model.Statistics.Statistic stat, ScriptSolution.Model.Statistics.StatisticTmpParam tmpParam,  
			ScriptSolution.Model.BaseRobotModel brm)
		{
			stat.CountDeals++;

			// Uses the statistic's own Equity, so it reflects holding across the whole period
			// rather than individual deals.
			stat.NetProfitLoss = stat.Equity - stat.InitialCapital;
			if (stat.InitialCapital > 0)
			{
				stat.NetProfitLossPercent = Math.Round(stat.NetProfitLoss / stat.InitialCapital * 100, 4);
			}
			stat.EndingCapital = Math.Round(stat.InitialCapital + stat.NetProfitLoss, 8);
			if (tmpParam.MaxProfit < stat.EndingCapital)
			{
				tmpParam.MaxProfit = stat.EndingCapital;
			}


			// A zero result counts as a loss, as in the per-deal overload.
			if (stat.NetProfitLoss > 0)
			{

				stat.MaxStreakProfit = 1;
				stat.ProfitDeals = 1;
				stat.GrossProfit = stat.NetProfitLoss;
				stat.AvaregeProfit = stat.NetProfitLoss;
			}
			else
			{
				stat.MaxStreakLoss = 1;
				stat.LossDeals = 1;
				stat.GrossLoss = stat.NetProfitLoss;
				stat.AvaregeLoss = stat.NetProfitLoss;
			}

			stat.ProfitDealsPercents = Math.Round((stat.ProfitDeals / (double)stat.CountDeals) * 100, 2);
			stat.LossDealsPercents = Math.Round(100 - stat.ProfitDealsPercents, 2);
			stat.AvaregeProfitLoss = (stat.AvaregeProfit * stat.ProfitDeals + stat.AvaregeLoss * stat.LossDeals) / stat.CountDeals;
		}

	}
}
