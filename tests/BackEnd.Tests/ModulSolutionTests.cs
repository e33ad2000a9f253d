using System;
using ModulSolution.Config;
using ScriptSolution.Config;
using Xunit;

namespace BackEnd.Tests
{
    // CopyTradingLogic, History/XmlHistory and the engine cannot run under Mono: the copy-trading rows (SubAccountModel →
    // SubSymbols) hold a System.Windows.Visibility field and XmlHistory's reader names MainSettingsModel (Owner: Window);
    // LogicModuls/LogicRm also wait for 005's core to enter the build.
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
    }
}
