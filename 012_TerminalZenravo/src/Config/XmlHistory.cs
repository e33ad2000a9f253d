/*
 * Settings files live under Cfg.PathSaveSetting, each named by one of the filename fields.
 * GetXmlData maps a filename to its XML type and reads the file; the strategy-folder file goes
 * through ReadStrategyParam instead. SetXmlData writes any object using its own runtime type.
 */
using System.IO;
using System.Xml.Serialization;
using DraroLia.Model;

namespace TerminalZenravo.Config
{
    /// <summary>
    /// Файлы настроек программы в папке Cfg.PathSaveSetting.
    /// </summary>
    public static partial class XmlHistory
    {
        /// <summary>
        /// Each name starts with a backslash so it can be appended directly to the settings folder
        /// path.
        /// </summary>
        public static string FilenameLanguage = @"\Language.xml"; //выбранный язык
        public static string FilenameWindow = @"\ListWindow.xml"; //открытые вкладки
        public static string FilenameStrategyParam = @"\StrategyParam.xml"; //папки стратегий

        /// <summary>
        /// Чтение файла; нет файла - значение по умолчанию.
        /// </summary>
        public static object GetXmlData(string filename)
        {
            var path = Cfg.PathSaveSetting + filename;
            object data = null;

            if (filename == FilenameStrategyParam)
            {
                ReadStrategyParam(path, ref data);
                return data;
            }

            // Any filename other than the language, window and strategy names throws
            // ArgumentException here.
            var type = GetType(filename);

            if (File.Exists(path))
            {
                using var reader = new StreamReader(path);
                data = new XmlSerializer(type).Deserialize(reader);
            }

            // A missing file or a null deserialization result gives a new default instance, for
            // example an empty List<string> for the window file.
            return data ?? Activator.CreateInstance(type);
        }

        /// <summary>
        /// Запись в файл.
        /// </summary>
        public static void SetXmlData(string filename, object data)
        {
            // Creates the settings folder if it is missing; the StreamWriter then overwrites any
            // existing file.
            Directory.CreateDirectory(Cfg.PathSaveSetting);

            using var writer = new StreamWriter(Cfg.PathSaveSetting + filename);
            new XmlSerializer(data.GetType()).Serialize(writer, data);
        }

        /// <summary>
        /// Папки стратегий (ModulSolution): XmlHistory.Strategy.cs.
        /// </summary>
        static partial void ReadStrategyParam(string path, ref object data);

        private static Type GetType(string filename)
        {
            if (filename == FilenameLanguage)
                return typeof(CurrentLanguageModel);
            if (filename == FilenameWindow)
                return typeof(List<string>);
            throw new ArgumentException(filename);
        }
    }
}
