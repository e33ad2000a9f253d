/*
 * Posts an activation code together with Dd.Login and Dd.Pas as a JSON body to the code activation
 * target. Both values are read when the object is built, not when it is sent. GetObjects gives
 * true unless the reply sets Error, which is logged with its code and message, or the connection
 * fails, which is logged as BadConnection. The reply carries nothing else this class reads.
 */
using cynolor.Controls.sourse;

namespace cynolor.Controls.Adapters.Requests
{
    /// <summary>
    /// Активация лицензии кодом для вошедшего пользователя (Dd).
    /// </summary>
    public class CodeActivate : Request<bool>
    {
        public override string ApiUrl { get; set; } = Constants.GetUrl();
        public override string Target => "api/AccountApi/CodeActivation";
        public override Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public override Dictionary<string, object> BodyParameters { get; set; }
        public override Dictionary<string, object> UrlParameters { get; set; }
        public override string RequestMethod { get; set; } = "POST";

        public CodeActivate(string code)
        {
            BodyParameters = new Dictionary<string, object>
            {
                { "login", Dd.Login }, { "password", Dd.Pas }, { "code", code }
            };
        }

        /// <summary>
        /// true - сервер принял запрос; отказ или нет связи - false (причина в журнале).
        /// </summary>
        public override bool GetObjects()
        {
            try
            {
                // Execute also returns the parsed body of a successful status, so Error set in
                // that JSON is logged and gives false too.
                var response = Execute();
                if (response.Error)
                    LogWriter.Write("CodeActivate: " + response.ErrorCode + " " + response.ErrorMessage);
                return !response.Error;
            }
            catch (BadConnection ex)
            {
                LogWriter.Write("CodeActivate: " + ex.Message);
                return false;
            }
        }
    }
}
