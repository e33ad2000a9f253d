/*
 * Base for synchronous calls to the license server. Subclasses supply address parts, headers, body
 * and query values and the method, and Execute builds one HttpWebRequest from them. A reply is
 * deserialized into Response, an HTTP error status becomes a Response with Error set, and any
 * other WebException is wrapped in BadConnection. GetObjects is where a subclass turns that
 * outcome into its own type T.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace cynolor.Controls.Adapters
{
    /// <summary>
    /// Запрос к серверу лицензий: ApiUrl + Target, заголовки, тело JSON из BodyParameters,
    /// параметры строки из UrlParameters. Ответ сервера - Response в JSON.
    /// </summary>
    public abstract class Request<T>
    {
        public abstract string ApiUrl { get; set; }
        public abstract string Target { get; }
        public abstract Dictionary<string, string> Headers { get; set; }
        public abstract Dictionary<string, object> BodyParameters { get; set; }
        public abstract Dictionary<string, object> UrlParameters { get; set; }
        public abstract string RequestMethod { get; set; }

        public abstract T GetObjects();

        /// <summary>
        /// Выполняет запрос; сервер недоступен - BadConnection, HTTP-ошибка - Response с Error.
        /// </summary>
        public Response Execute()
        {
            // Trailing slashes on ApiUrl are cut so one '/' joins it to Target. Keys and values
            // are escaped, e.g. {a=1, b="x y"} gives "?a=1&b=x%20y"; values pass through
            // Convert.ToString, which formats with the current culture and turns null into "".
            var url = ApiUrl.TrimEnd('/') + "/" + Target;
            if (UrlParameters != null && UrlParameters.Count > 0)
                url += "?" + string.Join("&", UrlParameters.Select(p =>
                    Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = RequestMethod;
            // In milliseconds; a silent server ends in a timeout WebException, which carries no
            // response and so becomes BadConnection.
            request.Timeout = 15000;
            if (Headers != null)
                foreach (var header in Headers)
                    request.Headers[header.Key] = header.Value;

            try
            {
                // A body is written only when the method isn't "GET" and BodyParameters is set.
                if (RequestMethod != "GET" && BodyParameters != null)
                {
                    var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(BodyParameters));
                    request.ContentType = "application/json";
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                    return Read(response);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse error)
            {
                // An error status arrives here with its response attached; the body is not read,
                // and a 404 becomes ErrorCode "404" with the status description as message.
                using (error)
                    return new Response
                    {
                        Error = true,
                        ErrorCode = ((int)error.StatusCode).ToString(),
                        ErrorMessage = error.StatusDescription
                    };
            }
            catch (WebException ex)
            {
                throw new BadConnection(ex.Message, ex);
            }
        }

        private static Response Read(HttpWebResponse response)
        {
            // The whole body is read as UTF-8; an empty body deserializes to null, which Execute
            // returns as is.
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return JsonConvert.DeserializeObject<Response>(reader.ReadToEnd());
        }
    }
}
