using Portal;

namespace cynolor.Controls.sourse
{
    /// <summary>
    /// Параметры сессии лицензии: продукт, номер сессии (время Unix), текущее значение ключа сессии,
    /// заголовок авторизации и тело запроса.
    /// </summary>
    public class RequestParameter
    {
        private readonly string _product;

        public RequestParameter(string product, string value)
        {
            _product = product;
            SessionId = GetTimeStamp(DateTime.Now).ToString();
            CurentValue = value;
        }

        public string SessionId { get; private set; }

        /// <summary>
        /// Ключ документа лицензии для этой сессии; пусто, пока сессия не открыта.
        /// </summary>
        public string CurentValue { get; private set; }

        public bool Online { get; set; }

        public string Header => new Cryptor(_product + "^" + SessionId, Cryptor.Action.Encrypt, Cryptor.ActionType.OAuth, CurentValue).Result;

        public Dictionary<string, object> Parameters => new Dictionary<string, object>
        {
            { "product", _product },
            { "sessionId", SessionId }
        };

        /// <summary>
        /// Открывает новую сессию: новый номер и ключ, выведенный из него так же, как при чтении сохранённой лицензии.
        /// </summary>
        public void UpdateValue()
        {
            SessionId = GetTimeStamp(DateTime.Now).ToString();
            CurentValue = new Cryptor(SessionId, Cryptor.Action.Encrypt, Cryptor.ActionType.token, "SESSION_KEY_PLACEHOLDER").Result;
        }

        public static DateTime GetDateFromTimestamp(int timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
        }

        public static int GetTimeStamp(DateTime date)
        {
            return (int)new DateTimeOffset(date).ToUnixTimeSeconds();
        }
    }
}
