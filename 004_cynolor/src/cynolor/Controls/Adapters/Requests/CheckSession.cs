/*
 * Posts the caller's parameters plus a command entry, sending the given header as Authorization,
 * to the session check target. GetObjects is true exactly when the reply's Error flag is false.
 * Unlike the account requests it catches nothing, so a BadConnection reaches the caller as an
 * exception.
 */
using cynolor.Controls.sourse;

namespace cynolor.Controls.Adapters.Requests
{
    /// <summary>
    /// Проверка сессии (command 4): сервер отвечает заголовком сессии в поле "response".
    /// </summary>
    public class CheckSession : Request<bool>
    {
        public override string ApiUrl { get; set; } = Constants.GetUrl();
        public override string Target => "api/LicenseApi/CheckSession";
        public override Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public override Dictionary<string, object> BodyParameters { get; set; }
        public override Dictionary<string, object> UrlParameters { get; set; }
        public override string RequestMethod { get; set; } = "POST";

        public CheckSession(string header, Dictionary<string, object> parameters, string command)
        {
            Headers.Add("Authorization", header);
            // The parameters are copied, so the caller's dictionary stays unchanged; the indexer
            // replaces any "command" key it held, and a null dictionary throws
            // ArgumentNullException.
            BodyParameters = new Dictionary<string, object>(parameters) { ["command"] = command };
        }

        public override bool GetObjects() => !Execute().Error;
    }
}
