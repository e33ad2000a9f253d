/*
 * Sends Telegram bot messages through a client built against ApiUrl, optionally through an HTTP
 * proxy taken from the notice settings. TelegramRequest also uses CreateClient, and it fills in
 * the ChatId that SendMessage later needs.
 */
using System.Configuration;
using System.Net;
using System.Net.Http;
using BelbeNor.CommonSettings.Notice;
using Telegram.Bot;

namespace TerminalZenravo.Logik
{
    /// <summary>
    /// Отправка уведомлений боту Telegram (пакет Telegram.Bot).
    /// </summary>
    public class TelegramMethod
    {
        /// <summary>
        /// Адрес Bot API: настройка "TelegramBotApiUrl" (app.config), иначе эта машина.
        /// </summary>
        public static string ApiUrl { get; set; } = ConfigurationManager.AppSettings["TelegramBotApiUrl"] ?? "http://localhost:8081";

        private readonly string _token;

        public TelegramMethod(string token)
        {
            _token = token;
        }

        /// <summary>
        /// Сообщение пользователю, найденному через TelegramRequest.GetChartId.
        /// </summary>
        public void SendMessage(string text, TelegramNotice set)
        {
            var client = CreateClient(_token, set);
            // ChatId must hold a number, set by GetChartId; otherwise long.Parse throws. The send
            // runs on the thread pool, and the caller blocks until it finishes.
            Task.Run(() => client.SendMessage(long.Parse(set.ChatId), text)).GetAwaiter().GetResult();
        }

        internal static TelegramBotClient CreateClient(string token, TelegramNotice set)
        {
            var handler = new HttpClientHandler();
            if (set.UseProxy)
            {
                // The proxy address is built as "Ip:Port", and credentials are attached only when
                // a login is given.
                handler.Proxy = new WebProxy(set.Ip + ":" + set.Port)
                {
                    Credentials = string.IsNullOrEmpty(set.Login) ? null : new NetworkCredential(set.Login, set.Password)
                };
                handler.UseProxy = true;
            }

            return new TelegramBotClient(new TelegramBotClientOptions(token, ApiUrl), new HttpClient(handler));
        }
    }
}
