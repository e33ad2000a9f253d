using System.Configuration;
using System.Net;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using TerminalZenravo.Model;

namespace TerminalZenravo.Logik
{
    /// <summary>
    /// Список обновлений программы с сервера обновлений.
    /// </summary>
    public static class UpdateLogic
    {
        /// <summary>
        /// Адрес списка обновлений (JSON-массив UpdateInfoModel): настройка "UpdateServerUrl" (app.config), иначе эта машина.
        /// </summary>
        public static string Url { get; set; } = ConfigurationManager.AppSettings["UpdateServerUrl"] ?? "http://localhost:8086/updates.json";

        /// <summary>
        /// Все обновления, объявленные сервером.
        /// </summary>
        public static List<UpdateInfoModel> GetUpdate()
        {
            using var client = new WebClient { Encoding = Encoding.UTF8 };
            return JsonConvert.DeserializeObject<List<UpdateInfoModel>>(client.DownloadString(Url)) ?? new List<UpdateInfoModel>();
        }

        /// <summary>
        /// Обновления новее запущенной версии, от старой к новой; отладочные - только если debug.
        /// </summary>
        public static List<UpdateInfoModel> GetAvalibleUpdate(List<UpdateInfoModel> updates, bool debug)
        {
            var current = Assembly.GetExecutingAssembly().GetName().Version;
            return updates
                .Where(u => Version.Parse(u.Verson) > current && (debug || u.TypeUpdate != "Debug"))
                .OrderBy(u => Version.Parse(u.Verson))
                .ToList();
        }
    }
}
