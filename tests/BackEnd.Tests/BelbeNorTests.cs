/*
 * Checks that BelbeNor settings and market-data objects keep their values through BinaryFormatter
 * and XmlSerializer round trips, and that runtime-only members come back null. All binary round
 * trips go through one helper that writes to a memory stream and reads the graph back from its
 * start. Some classes need WPF, so the wizard and robot code is checked differently: the tests
 * read those source files at paths relative to this file and compare regex matches with the names
 * of the default commission rules. The order-book tests share DataStorage.Instance and the current
 * thread's dispatcher, and use distinct symbols, BOOK1 and BOOK2.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Xml.Serialization;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.CommonSettings.Terminals;
using BelbeNor.CommonSettings.Trading;
using BelbeNor.Table;
using Xunit;

namespace BackEnd.Tests
{
    public class BelbeNorTests
    {
        /// <summary>
        /// Returns a new object graph built from the serialized bytes. Every object reachable from
        /// value must be binary-serializable, or Serialize throws.
        /// </summary>
        private static T BinaryRoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                // Serialize leaves the stream at its end, so without this rewind Deserialize would
                // find no data to read.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Puts non-default values, including added list items, into three settings groups and
        /// checks each value after a binary round trip.
        /// </summary>
        [Fact]
        public void SettingsTree_SaveAndLoad_KeepsNoticesTerminalsAndCommissions()
        {
            var notices = new NoticeSetting();
            notices.TelegramNoticeSet.Token = "token";
            notices.TelegramNoticeSet.ChatId = "42";
            notices.SettingNoticesModels.Add(new SettingNoticesModel { Name = EnumNotice.OpenPos, IsByTelegram = true });

            var terminals = new TerminalSettngModel();
            terminals.TrConSetting.DeepHistory = 500;
            terminals.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel { Symbol = "SBER", ClassCode = "TQBR" });
            terminals.QuikSetting.DdeGalssCol.Add(new DdeGlass { NameDdeChannelGlass = "glass1" });

            var trading = new CommonTradingSetting();
            trading.ComissionCommon.ComisModelList.Add(new ComissionSettingModel { ClassCode = "SPBFUT", Comission = 2.5, TypeComis = EnumComission.Fix });

            var loadedNotices = BinaryRoundTrip(notices);
            var loadedTerminals = BinaryRoundTrip(terminals);
            var loadedTrading = BinaryRoundTrip(trading);

            Assert.Equal("token", loadedNotices.TelegramNoticeSet.Token);
            Assert.Equal("42", loadedNotices.TelegramNoticeSet.ChatId);
            // Last with a predicate picks the entry added above even if the list already held
            // other OpenPos entries before it.
            Assert.True(loadedNotices.SettingNoticesModels.Last(a => a.Name == EnumNotice.OpenPos).IsByTelegram);
            Assert.Equal(500, loadedTerminals.TrConSetting.DeepHistory);
            // Single also fails if loading leaves more than one instrument in the list, so
            // duplicates are caught as well.
            Assert.Equal("SBER", loadedTerminals.TrConSetting.AvalibleInstruments.Single().Symbol);
            Assert.Equal("glass1", loadedTerminals.QuikSetting.DdeGalssCol.Single().NameDdeChannelGlass);
            // The constructor already fills ComisModelList with default rules, so Last is used to
            // reach the rule appended above.
            var comis = loadedTrading.ComissionCommon.ComisModelList.Last();
            Assert.Equal("SPBFUT", comis.ClassCode);
            Assert.Equal(2.5, comis.Comission);
            Assert.Equal(EnumComission.Fix, comis.TypeComis);
        }

        /// <summary>
        /// MainSettingsModel itself holds a WPF Window (Owner) and CommonSetting an Ex.UI.Kit theme,
        /// so under Mono the groups are saved one by one, by the writer of each file format.
        /// </summary>
        [Fact]
        public void EverySettingsGroup_SavesAndLoadsInBothFormats()
        {
            var groups = new[]
            {
                typeof(BelbeNor.CommonSettings.Storages.StoragesSettingModel), typeof(BelbeNor.CommonSettings.Testing.TestSetting),
                typeof(BelbeNor.CommonSettings.Forvard.ForvardSettingModel), typeof(BelbeNor.CommonSettings.Forvard.OptimizationSettingModel),
                typeof(BelbeNor.CommonSettings.PortfelTest.PortfelTestSettingModel), typeof(BelbeNor.CommonSettings.Testing.TestComisSetting),
                typeof(CommonTradingSetting), typeof(BelbeNor.CommonSettings.Chart.SettingChartModel), typeof(NoticeSetting),
                typeof(TerminalSettngModel), typeof(BelbeNor.CommonSettings.Proxy.ProxySettingModel),
                typeof(BelbeNor.CommonSettings.DataSource.DataSourceSettingModel)
            };
            // Each plain property type maps to a value that differs from its default, so a lost
            // value cannot pass as a match; properties of any other type are neither set nor
            // checked.
            var values = new Dictionary<Type, object> { [typeof(string)] = "set", [typeof(bool)] = true, [typeof(int)] = 7, [typeof(double)] = 7.5 };
            foreach (var type in groups)
            {
                // Activator needs a public parameterless constructor on each group type, which
                // XmlSerializer needs too.
                var group = Activator.CreateInstance(type);
                // Every plain member gets a set value.
                var members = type.GetProperties().Where(p => p.CanWrite && values.ContainsKey(p.PropertyType) && !p.IsDefined(typeof(XmlIgnoreAttribute), true)).ToList();
                members.ForEach(p => p.SetValue(group, values[p.PropertyType]));

                // Building the XmlSerializer throws if the type cannot be mapped to XML, so this
                // line already tests the group.
                var serializer = new XmlSerializer(type);
                var writer = new StringWriter();
                serializer.Serialize(writer, group);
                // The same members are compared on the binary copy and on the XML copy. XmlIgnore
                // members are left out when the member list is built, since XML drops them. Equals
                // compares the boxed values by content, and the message names the failing type and
                // property.
                foreach (var loaded in new[] { BinaryRoundTrip(group), serializer.Deserialize(new StringReader(writer.ToString())) })
                    members.ForEach(p => Assert.True(Equals(p.GetValue(group), p.GetValue(loaded)), type.Name + "." + p.Name));
            }
        }

        /// <summary>
        /// A live Security object is attached to the instrument; after the XML load only the plain
        /// fields like Symbol remain and Security is null.
        /// </summary>
        [Fact]
        public void TerminalSettings_XmlSaveAndLoad_SkipsTheRuntimeSecurityOfAnInstrument()
        {
            var terminals = new TerminalSettngModel();
            terminals.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel
            {
                Symbol = "GAZP", ClassCode = "TQBR", Security = new BelbeNor.Table.TableClass.Securities { Symbol = "GAZP" }
            });

            var serializer = new XmlSerializer(typeof(TerminalSettngModel));
            var writer = new StringWriter();
            serializer.Serialize(writer, terminals);
            var loaded = (TerminalSettngModel)serializer.Deserialize(new StringReader(writer.ToString()));

            var instrument = loaded.TrConSetting.AvalibleInstruments.Single();
            Assert.Equal("GAZP", instrument.Symbol);
            Assert.Null(instrument.Security);
        }

        /// <summary>
        /// The list is typed by the ITerminalInfo interface, so the binary load must restore the
        /// concrete TerminalInfo for the cast to succeed.
        /// </summary>
        [Fact]
        public void ConnectionSettings_SaveAndLoad_KeepRowsAndAccountsButNotTheLiveInstrument()
        {
            var info = new BelbeNor.UserConnector.TerminalInfo { Name = "Binance 1" };
            info.UserConSettings.Add(new BelbeNor.UserConnector.SettingUserCon { NameControl = "PublicKey", IsStirng = true, ValueString = "key" });
            info.AccountsPairs.Add(new AccountsPair { Account = "key", ClientCode = "secret", IsCryptoExchange = true });
            info.AvalibleInstruments.Add(new AvalibleInstrumentsModel { Symbol = "BTCUSDT", Security = new BelbeNor.Table.TableClass.Securities() });

            var loaded = (BelbeNor.UserConnector.TerminalInfo)BinaryRoundTrip(new List<BelbeNor.Terminals.ITerminalInfo> { info }).Single();

            Assert.Equal("key", loaded.UserConSettings.Single(a => a.NameControl == "PublicKey").ValueString);
            Assert.Equal("secret", loaded.AccountsPairs.Single().ClientCode);
            Assert.Equal("BTCUSDT", loaded.AvalibleInstruments.Single().Symbol);
            // The live Security set before saving does not survive the binary round trip, while
            // the instrument's Symbol does.
            Assert.Null(loaded.AvalibleInstruments.Single().Security);
        }

        [Fact]
        public void Commission_CopyAndSmallChanges_FollowTheEpsilonRule()
        {
            var source = new ComissionSettingModel { ClassCode = "TQBR", Symbol = "SBER", Comission = 0.05, Repo = 1 };
            var target = new ComissionSettingModel();
            var changed = new List<string>();
            // Records the name of every property change so the test can check which changes raise
            // the event.
            target.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Copy must both take the source values and raise PropertyChanged for Comission.
            target.Copy(source);
            Assert.Equal("SBER", target.Symbol);
            Assert.Equal(0.05, target.Comission);
            Assert.Contains(nameof(ComissionSettingModel.Comission), changed);

            changed.Clear();
            // 0.05 + 1e-9 differs from 0.05 by less than the commission's epsilon, so the setter
            // keeps 0.05 and raises no event.
            target.Comission = 0.05 + 1e-9;
            Assert.Empty(changed);
            Assert.Equal(0.05, target.Comission);
        }

        /// <summary>
        /// CallerFilePath makes the compiler pass this source file's path, so the paths below start
        /// from the source tree and not from the build output folder.
        /// </summary>
        private static string ThisFile([CallerFilePath] string path = null) => path;

        /// <summary>
        /// The wizard's AddNewComission is a WPF window, so its source is read: the entry at index 0 of its class-code list
        /// saves a whole-market rule, the one at index 0 of its symbol list a whole-class rule. Both must be the names the
        /// default rules carry (and the commission lookup reads).
        /// </summary>
        [Fact]
        public void Commission_WizardSavesWholeMarketAndWholeClassRulesUnderTheDefaultsNames()
        {
            // The two ".." steps go from tests/BackEnd.Tests up to the folder that holds the other
            // projects.
            var wizard = File.ReadAllText(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "..",
                "012_TerminalZenravo", "src", "View", "MainSettingWizard", "UcTradingSetting", "AddNewComission.xaml.cs"));
            // Takes the enum member name from each Insert(0, EnumComissionLevel.X) call, in source
            // order.
            var saved = Regex.Matches(wizard, @"Insert\(0, EnumComissionLevel\.(\w+)").Cast<Match>().Select(m => m.Groups[1].Value);

            var defaults = new CommonTradingSetting().ComissionCommon.ComisModelList;   // [0] whole market, [1] whole SPBFUT
            // The sequences must match in count and order: the first Insert must name the
            // whole-market default's ClassCode, the second the whole-class default's Symbol. An
            // extra or swapped Insert fails the test.
            Assert.Equal(new[] { defaults[0].ClassCode, defaults[1].Symbol }, saved);

            // FinInfoInstrument.SetComissionOnConatract (a robot's P/L commission) takes a MainSettingsModel, which needs WPF:
            // the names it reads are compared the same way.
            var robot = File.ReadAllText(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "..", "010_ScriptSolution", "src", "Data", "FinInfoInstrument.cs"));
            // Reads each name the robot's lookup compares with ClassCode or Symbol, in source
            // order, so it can be checked against the same two defaults.
            var read = Regex.Matches(robot, @"tmpComiss\.(?:ClassCode|Symbol) == EnumComissionLevel\.(\w+)").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { defaults[0].ClassCode, defaults[1].Symbol }, read);
        }

        /// <summary>
        /// Builds a book of the given depth with buy prices falling from 100 and sell prices rising
        /// from 101, with quantities 1 to deep on both sides. For deep 3: buys 100, 99, 98 and
        /// sells 101, 102, 103.
        /// </summary>
        private static Glass NewBook(string symbol, int deep)
        {
            var glass = new Glass { Symbol = symbol, ClassCode = "Test", Deep = deep };
            for (int i = 0; i < deep; i++)
            {
                glass.QuotationsBuy.Add(new GlassQuotation { IsBuy = true, Price = 100 - i, Qty = i + 1 });
                glass.QuotationsSell.Add(new GlassQuotation { Price = 101 + i, Qty = i + 1 });
            }
            return glass;
        }

        [Fact]
        public void AddGlass_LaysOutTheBookAndFollowsInPlaceUpdates()
        {
            var storage = DataStorage.Instance;
            var glass = NewBook("BOOK1", 3);

            // AddGlass stores the book in the shared storage and builds QuotationsFull on the
            // given dispatcher.
            storage.AddGlass(Dispatcher.CurrentDispatcher, glass);

            Assert.Contains(glass, storage.Glasses);
            // QuotationsFull lists sells from highest to lowest, then buys from highest to lowest,
            // so with depth 3 the best buy sits at index 3.
            Assert.Equal(new double[] { 103, 102, 101, 100, 99, 98 }, glass.QuotationsFull.Select(q => q.Price));
            ((GlassQuotation)glass.QuotationsBuy[0]).Price = 100.5;
            // The price change on the buy quote shows in QuotationsFull without another AddGlass
            // call, so the full view tracks in-place updates.
            Assert.Equal(100.5, glass.QuotationsFull[3].Price);
        }

        [Fact]
        public void AddGlass_SameInstrumentAgain_ReplacesTheKeptBook()
        {
            var storage = DataStorage.Instance;
            var first = NewBook("BOOK2", 2);
            var second = NewBook("BOOK2", 2);

            storage.AddGlass(Dispatcher.CurrentDispatcher, first);
            storage.AddGlass(Dispatcher.CurrentDispatcher, second);

            // Same checks identity: the second book replaces the first instead of being added next
            // to it, and Single checks that only one BOOK2 book is left.
            Assert.Same(second, storage.Glasses.Single(g => g.Symbol == "BOOK2"));
        }

        [Fact]
        public void CommonSetting_BinarySaveAndLoad_KeepsTheCountOfUnknownOrdersForStop()
        {
            // The whole CommonSetting is round-tripped here, and the count of unknown orders for
            // stop must come back as 3.
            var loaded = BinaryRoundTrip(new BelbeNor.CommonSettings.Common.CommonSetting { СountOrderUnknowForStop = 3 });
            Assert.Equal(3, loaded.СountOrderUnknowForStop);
        }
    }
}
