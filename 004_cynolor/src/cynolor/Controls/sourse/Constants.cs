using System.Configuration;

namespace cynolor.Controls.sourse
{
    public static class Constants
    {
        /// <summary>
        /// Адрес сервера лицензий и аккаунтов: настройка "LicenseServerUrl" (app.config), иначе эта машина.
        /// </summary>
        public static string Url { get; set; } = ConfigurationManager.AppSettings["LicenseServerUrl"] ?? "http://localhost:8085/";

        public static string GetUrl()
        {
            return Url;
        }
    }
}
