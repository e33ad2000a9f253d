/*
 * Pairs a display name with a culture and holds the WPF ResourceDictionary of translated strings
 * for that culture. The dictionary starts empty. It is filled either from a XAML file in the Langs
 * folder under the application base directory or by pointing its Source at a packaged XAML
 * resource. Both loaders return this instance, so calls can be chained.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace PRIVALIN.Resources
{
    public class LanguageDescriptor
    {
        /// <summary>
        /// {0} becomes the culture name, so ru-RU gives
        /// /Localization;component/Lang/Lang.ru-RU.xaml.
        /// </summary>
        private static readonly string ResourceNameFormat = "/Localization;component/Lang/Lang.{0}.xaml";

        public LanguageDescriptor(string name, string culture)
        {
            Name = name;
            Culture = new CultureInfo(culture);
            Resource = new ResourceDictionary();
        }

        public string Name { get; }

        public CultureInfo Culture { get; }

        public ResourceDictionary Resource { get; private set; }

        public LanguageDescriptor LoadFromFile()
        {
            var resourceName = string.Format("Lang.{0}.xaml", Culture.Name);
            var fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Langs",resourceName);

            using (var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var context = new ParserContext();
                context.XmlnsDictionary.Add("local", "clr-namespace:Localization;assembly=Localization");
                // Assigns a new dictionary object, so anything still holding the previous Resource
                // instance keeps the old strings.
                Resource = (ResourceDictionary)XamlReader.Load(stream, context);
            }

            return this;
        }

        public LanguageDescriptor LoadFromResources()
        {
            Resource.Source = new Uri(string.Format(ResourceNameFormat, Culture.Name), UriKind.RelativeOrAbsolute);
            return this;
        }

        public override string ToString()
        {
            return Name + " (" + Culture.Name + ")";
        }
    }
}
