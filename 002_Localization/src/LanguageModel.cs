using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace PRIVALIN.Resources
{
    public static class LanguageModel
    {
        public static LanguageDescriptor Current { get; private set; }

        public static LanguageDescriptor[] Languages { get; }

        static LanguageModel()
        {
            Languages = new[]
            {
                new LanguageDescriptor("Русский", "ru-RU"),
                new LanguageDescriptor("English", "en-US")
            };
        }

        public static void Init()
        {
            // Languages.Last() is the en-US entry, so start-up selects English. Reordering the
            // array changes the starting language.
            SwitchLanguage(Languages.Last()); // инициализируется в начале, чтобы происходила установка последний выбранный пункт для языка
        }

        public static void SwitchLanguage(int index)
        {
            // Index 0 is Russian and 1 is English. Any other index throws.
            SwitchLanguage(Languages[index]);
        }

        /// <summary>
        /// For the callers' language enums, whose values are the indexes of Languages.
        /// </summary>
        public static void SwitchLanguage(Enum language)
        {
            SwitchLanguage(Convert.ToInt32(language));
        }

        public static void SwitchLanguage(LanguageDescriptor desc)
        {
            // Remove old language resource
            if (Current != null)
                Application.Current.Resources.MergedDictionaries.Remove(Current.Resource);

            // Set new language resource
            Current = desc.LoadFromResources();
            Application.Current.Resources.MergedDictionaries.Add(Current.Resource);
        }

        public static string GetString(string key)
        {
            // A missing key gives an empty string, and a non-string resource gives null.
            if (Application.Current.Resources.Contains(key))
                return Application.Current.Resources[key] as string;
            else
                return string.Empty;
        }
    }
}
