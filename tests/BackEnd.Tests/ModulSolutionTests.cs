using System;
using System.Reflection;
using BelbeNor;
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
    }
}
