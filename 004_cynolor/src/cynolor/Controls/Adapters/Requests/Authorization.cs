/*
 * Posts the login and password as a JSON body to the account authorization target at the address
 * from Constants.GetUrl(). GetObjects reduces the outcome to a bool: an error reply is logged with
 * its code and message and gives false, and a BadConnection is logged and gives false. Any other
 * reply gives true. Nothing past the Error flag is read, so no session or token comes back through
 * this class.
 */
using cynolor.Controls.sourse;

namespace cynolor.Controls.Adapters.Requests
{
    /// <summary>
    /// Вход в аккаунт: логин и пароль.
    /// </summary>
    public class Authorization : Request<bool>
    {
        public override string ApiUrl { get; set; } = Constants.GetUrl();
        public override string Target => "api/AccountApi/Authorization";
        public override Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public override Dictionary<string, object> BodyParameters { get; set; }
        public override Dictionary<string, object> UrlParameters { get; set; }
        public override string RequestMethod { get; set; } = "POST";

        public Authorization(string login, string password)
        {
            BodyParameters = new Dictionary<string, object>
            {
                { "login", login }, { "password", password }
            };
        }

        /// <summary>
        /// true - сервер принял запрос; отказ или нет связи - false (причина в журнале).
        /// </summary>
        public override bool GetObjects()
        {
            try
            {
                var response = Execute();
                // Execute also returns the parsed body of a successful status, so a reply whose
                // JSON sets Error is logged and yields false as well.
                if (response.Error)
                    LogWriter.Write("Authorization: " + response.ErrorCode + " " + response.ErrorMessage);
                return !response.Error;
            }
            catch (BadConnection ex)
            {
                LogWriter.Write("Authorization: " + ex.Message);
                return false;
            }
        }
    }
}
