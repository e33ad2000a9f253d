/*
 * Puts the seven account fields into the body of a POST to the registration endpoint and reduces
 * the outcome to a bool, writing the reason for any failure to LogWriter.
 */
using cynolor.Controls.sourse;

namespace cynolor.Controls.Adapters.Requests
{
    /// <summary>
    /// Регистрация нового аккаунта.
    /// </summary>
    public class Registration : Request<bool>
    {
        public override string ApiUrl { get; set; } = Constants.GetUrl();
        public override string Target => "api/AccountApi/Registration";
        public override Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public override Dictionary<string, object> BodyParameters { get; set; }
        public override Dictionary<string, object> UrlParameters { get; set; }
        public override string RequestMethod { get; set; } = "POST";

        public Registration(string login, string email, string password, string name, string phone, string country, string comment)
        {
            // Values go into the body exactly as passed; nulls or empty strings are not checked
            // here.
            BodyParameters = new Dictionary<string, object>
            {
                { "login", login }, { "email", email }, { "password", password }, { "name", name },
                { "phone", phone }, { "country", country }, { "comment", comment }
            };
        }

        /// <summary>
        /// true - сервер принял запрос; отказ или нет связи - false (причина в журнале).
        /// </summary>
        public override bool GetObjects()
        {
            // Only BadConnection is caught; any other exception from Execute reaches the caller.
            try
            {
                var response = Execute();
                // A refusal by the server is logged with its code and message but does not throw;
                // the return below turns it into false.
                if (response.Error)
                    LogWriter.Write("Registration: " + response.ErrorCode + " " + response.ErrorMessage);
                return !response.Error;
            }
            catch (BadConnection ex)
            {
                LogWriter.Write("Registration: " + ex.Message);
                return false;
            }
        }
    }
}
