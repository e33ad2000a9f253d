using BelbeNor.CommonSettings.Notice;
using Telegram.Bot;

namespace TerminalZenravo.Logik.Request
{
    /// <summary>
    /// Поиск пользователя, написавшего боту: последнее сообщение после LastId.
    /// </summary>
    public class TelegramRequest
    {
        private readonly string _token;

        public TelegramRequest(string token)
        {
            _token = token;
        }

        /// <summary>
        /// Записывает в set ChatId, NameUser и LastId последнего сообщения боту.
        /// </summary>
        public void GetChartId(TelegramNotice set)
        {
            var client = TelegramMethod.CreateClient(_token, set);
            var updates = Task.Run(() => client.GetUpdates(set.LastId + 1)).GetAwaiter().GetResult();

            foreach (var update in updates)
            {
                set.LastId = update.Id;
                if (update.Message?.Chat == null)
                    continue;
                set.ChatId = update.Message.Chat.Id.ToString();
                set.NameUser = update.Message.Chat.Username ?? update.Message.Chat.FirstName;
            }
        }
    }
}
