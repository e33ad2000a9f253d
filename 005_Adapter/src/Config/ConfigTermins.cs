using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using BelbeNor;
using BelbeNor.Config;
using ScriptSolution.Data;

namespace Adapter.Config
{
    /// <summary>
    /// Общие константы и функции адаптера: имена модулей, цвета состояния соединения, округление
    /// цен по шагу инструмента, разбор чисел и дат из строк терминалов.
    /// </summary>
    public static class ConfigTermins
    {
        public const string ModulNameRiskManager = "RiskManager";
        public const string ModulNameAutoStop = "AutoStop";
        public const string ModulNameCopyDeals = "CopyDeals";

        public const string ColorStatusConnectionGreen = "Green";
        public const string ColorStatusConnectionYellow = "Yellow";
        public const string ColorStatusConnectionWhite = "White";

        /// <summary>
        /// Текущий тариф лицензии; задается проверкой лицензии, до нее лицензии нет.
        /// </summary>
        public static EnumPlans TypeLicenseTarifCurrent { get; set; } = EnumPlans.NoLicence;

        /// <summary>
        /// Округляет значение до точности инструмента; если isNotRoundStep = false, сначала
        /// приводит его к кратному шагу цены.
        /// </summary>
        public static double GetValueScale(FinInfoInstrument finInfo, double value, bool isNotRoundStep)
        {
            var sec = finInfo?.Security;
            if (sec == null)
                return value;
            if (!isNotRoundStep && sec.MinStep > CfgBelbeNor.MyEpsilon)
                value = Math.Round(value / sec.MinStep) * sec.MinStep;
            return Math.Round(value, sec.Accuracy);
        }

        /// <summary>
        /// Округляет значение до точности (числа знаков) инструмента.
        /// </summary>
        public static double GetValueScaleAccuracy(FinInfoInstrument finInfo, double value)
        {
            var sec = finInfo?.Security;
            return sec == null ? value : Math.Round(value, sec.Accuracy);
        }

        /// <summary>
        /// Число из строки с запятой или точкой в качестве разделителя; пустая строка дает 0.
        /// </summary>
        public static double ConvertToDoubleMy(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0;
            return double.Parse(value.Trim().Replace(" ", "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Дата и время вида "dd.MM.yyyy HH:mm:ss" (или только дата); при ошибке разбора DateTime.MinValue.
        /// </summary>
        public static DateTime ConvertToDateAndTime(string value)
        {
            string[] formats = { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy H:mm:ss", "dd.MM.yyyy HH:mm:ss.fff", "dd.MM.yyyy", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy" };
            value = value?.Trim();
            if (DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) ||
                DateTime.TryParse(value, CultureInfo.GetCultureInfo("ru-RU"), DateTimeStyles.None, out result))
                return result;
            return DateTime.MinValue;
        }

        public static DateTime ConvertToDateTime(this string value) => ConvertToDateAndTime(value);

        /// <summary>
        /// Время из таблицы терминала в виде "HH:mm:ss": "93005" и "093005" дают "09:30:05".
        /// </summary>
        public static string GetTime(string value)
        {
            value = value?.Trim() ?? "";
            if (value.Contains(":") || value.Length == 0 || !value.All(char.IsDigit))
                return value;
            value = value.PadLeft(6, '0');
            return value.Substring(0, 2) + ":" + value.Substring(2, 2) + ":" + value.Substring(4, 2);
        }

        /// <summary>
        /// Полная копия объекта через двоичную сериализацию.
        /// </summary>
        public static object DeepClone(object obj)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Открыто ли окно программы с таким заголовком.
        /// </summary>
        public static bool IsOpenWindow(string title)
        {
            return Application.Current != null && Application.Current.Windows.Cast<Window>().Any(w => w.Title == title);
        }
    }
}
