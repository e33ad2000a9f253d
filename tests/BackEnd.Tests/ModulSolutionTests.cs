using System;
using System.Reflection;
using BelbeNor;
using BelbeNor.Table.TableClass;
using ModulSolution.Config;
using ModulSolution.Logic;
using ModulSolution.Robots;
using ScriptSolution.Config;
using ScriptSolution.Logic;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using Xunit;

namespace BackEnd.Tests
{
    // CopyTradingLogic and History/XmlHistory cannot run under Mono: the copy-trading rows (SubAccountModel → SubSymbols)
    // hold a System.Windows.Visibility field and XmlHistory's reader names MainSettingsModel (Owner: Window).
    public class ModulSolutionTests
    {
        [Fact]
        public void Copy_mode_text_and_mode_map_both_ways_and_unknown_text_means_copying()
        {
            foreach (Cfg.TypeCopy mode in Enum.GetValues(typeof(Cfg.TypeCopy)))
            {
                Assert.Equal(mode, CfgModulSolution.GetEnumTypeCopy(CfgModulSolution.GetStringTypeCopy(mode)));
            }
            Assert.Equal(Cfg.TypeCopy.Copying, CfgModulSolution.GetEnumTypeCopy("Копия"));
            Assert.Equal(Cfg.TypeCopy.Copying, CfgModulSolution.GetEnumTypeCopy(null));
        }

        [Fact]
        public void Risk_manager_allows_trading_only_inside_an_enabled_opening_window_of_the_day()
        {
            var friday = new DateTime(2026, 12, 11);                       // a Friday
            var service = new ServicePropertiesModel();
            var rm = new LogicRm { Service = service };
            var brm = new BaseRobotModel();
            Assert.True(rm.TradeIsAllow(brm));                             // no windows: always allowed

            var window = new TimeOpenPozModel
            {
                IsUse = true, TypeAction = EnumTimeAction.Open, IsTorgFriday = true, TimeBeforeEnd = 300,
                TimeStart = friday.AddHours(10), TimeEnd = friday.AddHours(18).AddMinutes(45)
            };
            brm.TimeTradeModel.TimeOpenPozModelslist.Add(window);

            service.ServerTime = friday.AddHours(12);
            Assert.True(rm.TradeIsAllow(brm));
            service.ServerTime = friday.AddHours(18).AddMinutes(41);   // inside the last 300 s
            Assert.False(rm.TradeIsAllow(brm));
            service.ServerTime = friday.AddDays(1).AddHours(12);        // Saturday is not a trading day of the window
            Assert.False(rm.TradeIsAllow(brm));

            window.IsUse = false;                                          // a window turned off limits nothing
            Assert.True(rm.TradeIsAllow(brm));
        }

        [Fact]
        public void Plan_limit_allows_no_robot_once_the_plan_falls_back_to_no_licence()
        {
            var logic = new LogicModuls();
            var check = typeof(LogicModuls).GetMethod("CheckEtsLicense", BindingFlags.NonPublic | BindingFlags.Instance);
            var max = typeof(LogicModuls).GetField("_сountMaxRunsRobot", BindingFlags.NonPublic | BindingFlags.Instance); // Cyrillic 'с', as in the code

            logic.DefSystem.SetDef(EnumPlans.MonthComplete);               // the plan of a valid licence
            check.Invoke(logic, null);
            Assert.Equal(50, max.GetValue(logic));

            logic.DefSystem.SetDef(EnumPlans.NoLicence);
            check.Invoke(logic, null);
            Assert.Equal(0, max.GetValue(logic));
        }

        [Fact]
        public void Risk_manager_cuts_a_position_over_its_symbol_limit_by_the_excess()
        {
            var service = new ServicePropertiesModel { ServerTime = new DateTime(2026, 12, 11, 12, 0, 0) };
            var brm = new BaseRobotModel { Account = "A1", ClientCode = "C1", LimitMoneyAll = 22000 };   // both limits: one cut, not one a pass
            brm.SymbolLimits.Add(new SymbolLimitModel { Symbol = "SBER", MoneyLimit = 20000 });
            var sec = new Securities { Symbol = "SBER", ClassCode = "TQBR", LotSize = 10, LastPrice = 250, IsTrade = true };
            brm.TableDataForModul.Securuties.Add(sec);
            brm.TableDataForModul.Positions.Add(new PositionSymbol
            {
                Account = "A1", ClientCode = "C1", Symbol = "SBER", ClassCode = "TQBR", Balance = 100, BalanceMoney = 25000, Security = sec
            });
            // The deal of the position waits for its order, so it is not booked as a trade: that path hands
            // SetComissionOnConatract the WPF-held MainSettingsModel, which Mono cannot load.
            brm.TableDataForModul.Deals.Add(new Deal
            {
                Account = "A1", ClientCode = "C1", Symbol = "SBER", Operation = EnumOperation.Buy, Quantity = 10, Price = 250,
                OrderId = "7", TradeId = "7", DateTrade = service.ServerTime.AddMinutes(1)
            });
            var sent = new List<InnerClassForTranslateParam>();
            brm.EventBaseScript.OnSomething += (c, r) => sent.Add(c);
            var rm = new LogicRm { Service = service, Brm = brm, AllTables = brm.TableDataForModul };   // as MainLogikSetting sets it
            brm.ScriptRobot = rm;
            for (int i = 0; i < 10; i++, service.ServerTime = service.ServerTime.AddSeconds(2))
                rm.Execute();                                              // synchronizes, then checks

            var cut = Assert.Single(sent, c => c.TypeCommand == Cfg.EnumTypeCommand.OpenPosition);
            Assert.Equal(EnumOperation.Sell, cut.Operation);
            Assert.Equal(2, cut.Lot);                                      // 5000 over the limit at 250 = 20 shares = 2 lots
            Assert.Equal("SBER", cut.Symbol);
        }

        [Fact]
        public void Risk_manager_counts_the_start_deal_of_a_fractional_short_from_an_earlier_day_as_the_open_size()
        {
            var service = new ServicePropertiesModel { ServerTime = new DateTime(2026, 12, 11, 12, 0, 0) };
            var brm = new BaseRobotModel { Account = "A1", ClientCode = "C1", IsSizeLot = true };
            var sec = new Securities { Symbol = "BTCUSDT", ClassCode = "SPOT", LotSize = 1, LastPrice = 40000, IsTrade = true };
            brm.TableDataForModul.Securuties.Add(sec);
            brm.TableDataForModul.Positions.Add(new PositionSymbol
            {
                Account = "A1", ClientCode = "C1", Symbol = "BTCUSDT", ClassCode = "SPOT", Balance = -2.5, Security = sec
            });
            // A deal of another symbol waits for its order ahead of the start deal, so no deal is booked
            // as a trade during the runs (that path needs the WPF-held MainSettingsModel).
            brm.TableDataForModul.Deals.Add(new Deal
            {
                Account = "A1", ClientCode = "C1", Symbol = "ETHUSDT", Operation = EnumOperation.Buy, Quantity = 1, Price = 2000,
                OrderId = "9", TradeId = "9", DateTrade = service.ServerTime.AddMinutes(1)
            });
            var start = new Deal
            {
                Account = "A1", ClientCode = "C1", Symbol = "BTCUSDT", Operation = EnumOperation.Sell, Quantity = 2.5, Price = 40000,
                OrderId = "5", TradeId = "5", DateTrade = service.ServerTime.AddDays(-1)
            };
            brm.TableDataForModul.Deals.Add(start);
            var rm = new LogicRm { Service = service, Brm = brm, AllTables = brm.TableDataForModul };
            brm.ScriptRobot = rm;
            for (int i = 0; i < 10; i++, service.ServerTime = service.ServerTime.AddSeconds(2))
                rm.Execute();                                              // synchronizes: yesterday's sell is the start deal

            var countDeal = typeof(LogicRm).GetMethod("SetPositionAccount", BindingFlags.NonPublic | BindingFlags.Instance);
            var pos = (PositionsAccount)countDeal.Invoke(rm, new object[] { start });
            Assert.Equal(-2.5, pos.CurPos, 8);                             // the account's short, not +2 (rounded, sign lost)
        }
    }
}
