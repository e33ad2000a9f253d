/*
 * Sends a POST to the license endpoint with the caller's authorization header and body parameters
 * plus a command value, and turns a successful reply into a License object.
 */
using cynolor.Controls.sourse;
using Newtonsoft.Json;

namespace cynolor.Controls.Adapters.Requests
{
    /// <summary>
    /// Запрос лицензии (command 2 - получить документ лицензии для текущей сессии).
    /// </summary>
    public class GetLicense : Request<License>
    {
        public override string ApiUrl { get; set; } = Constants.GetUrl();
        public override string Target => "api/LicenseApi/GetLicense";
        public override Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public override Dictionary<string, object> BodyParameters { get; set; }
        public override Dictionary<string, object> UrlParameters { get; set; }
        public override string RequestMethod { get; set; } = "POST";

        public GetLicense(string header, Dictionary<string, object> parameters, string command)
        {
            Headers.Add("Authorization", header);
            // The caller's dictionary is copied, so adding "command" leaves it unchanged; the
            // indexer overwrites an existing "command" key where Add would throw.
            BodyParameters = new Dictionary<string, object>(parameters) { ["command"] = command };
        }

        public override License GetObjects()
        {
            var response = Execute();
            // An error reply gives null, not an exception; otherwise ResponseObject is turned into
            // text and parsed as License JSON.
            return response.Error ? null : JsonConvert.DeserializeObject<License>(response.ResponseObject.ToString());
        }
    }
}
