/*
 * Checks the Localization assembly: that its WPF resource blob holds the compiled Russian and
 * English dictionaries, and that ResourceKeyAttribute maps enum members to resource ids.
 */
using System.Collections;
using System.Resources;
using BelbeNor;
using PRIVALIN.Resources;
using Xunit;

namespace BackEnd.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LocalizationAssembly_CarriesTheDictionariesLanguageDescriptorLoads()
        {
            // LanguageDescriptor.LoadFromResources reads "/Localization;component/Lang/Lang.{culture}.xaml",
            // which WPF finds as lang/lang.{culture}.baml in Localization.g.resources (ResourceDictionary itself can't run here).
            var assembly = typeof(ResourceKeyAttribute).Assembly;
            Assert.Equal("Localization", assembly.GetName().Name);
            var names = new List<string>();
            // ResourceReader lists the entries of the embedded .g.resources blob, whose keys are
            // lowercase paths.
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Localization.g.resources")))
                foreach (DictionaryEntry entry in reader)
                    names.Add((string)entry.Key);
            Assert.Contains("lang/lang.ru-ru.baml", names);
            Assert.Contains("lang/lang.en-us.baml", names);
        }

        [Fact]
        public void ResourceKeyAttribute_GetAttribute_GivesTheMembersResourceId()
        {
            // The enum converter shows the dictionary text of this id; the ids come from Resourcelek and literals.
            Assert.Equal("LECKCandle", ResourceKeyAttribute.GetAttribute(EnumCandle.Candle).ResourceId);
            Assert.Equal("LECPFromScriptKey", ResourceKeyAttribute.GetAttribute(EnumCalculationPrice.FromScript).ResourceId);
            // A member without the attribute and a null argument both give null.
            Assert.Null(ResourceKeyAttribute.GetAttribute(EnumCandle.None));
            Assert.Null(ResourceKeyAttribute.GetAttribute(null));
            // A value that names no member of the enum throws instead.
            Assert.Throws<InvalidOperationException>(() => ResourceKeyAttribute.GetAttribute((EnumCandle)99));
        }
    }
}
