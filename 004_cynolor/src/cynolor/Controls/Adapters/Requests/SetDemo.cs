/*
 * Asks the server to activate a demo for a product and returns the resulting License. Base-class
 * properties supply the URL, the target path, POST, the headers and the body. GetObjects runs the
 * request, shows a dialog and returns null on error, and otherwise deserializes the response.
 */
using cynolor.Controls.sourse;
using System.Net;
using ClassControlsAndStyle.Dialogs;
using Newtonsoft.Json;


namespace cynolor.Controls.Adapters.Requests
{
    public class SetDemo : Request<License>
    {
        private string _apiUrl = Constants.GetUrl();
        private readonly string _target = "api/AccountApi/DemoActivation";
        private Dictionary<string, string> _headers = new Dictionary<string, string>();
        private Dictionary<string, object> _bodyParameters = new Dictionary<string, object>();
        private string _requestMethod = "POST";

        public override string ApiUrl { get => _apiUrl; set => _apiUrl = value; }
        public override string Target { get => _target; }
        public override Dictionary<string, string> Headers { get => _headers; set => _headers = value; }
        public override Dictionary<string, object> BodyParameters { get => _bodyParameters; set => _bodyParameters = value; }
        public override Dictionary<string, object> UrlParameters { get; set; }




        public SetDemo(string product)
        {
            // Header and body both come from one RequestParameter built from the product and an
            // empty string; the body replaces the dictionary created at field initialization.
            RequestParameter RequestP = new(product, "");
            _headers.Add("Authorization", RequestP.Header);
            _bodyParameters = RequestP.Parameters;
        }
        public override License GetObjects()
        {
            Response respons = Execute();

            if (respons.Error)
            {
                new DialogMessage(respons.ErrorMessage, "Ошибка!");
                // Callers must check for null, since failure yields no License.
                return null;
            }

            new cynolor_Controls(2);


            // The response object is converted to its string form and parsed as JSON into a
            // License.
            return JsonConvert.DeserializeObject<License>(respons.ResponseObject.ToString());


        }

        public override string RequestMethod { get => _requestMethod; set => _requestMethod = value; }
    }
}
