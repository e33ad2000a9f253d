// Stand-in for the licence and account server that cynolor talks to: listens on this machine and refuses every request.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;

namespace LicenseServer
{
    public class LicenseServerStandIn : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// Port 0 takes a free port of this machine.
        /// </summary>
        public LicenseServerStandIn(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://localhost:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public string Url { get; }

        /// <summary>
        /// Every request is answered with an error: there is no licence, account or demo to give.
        /// </summary>
        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
            {
                return;
            }

            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
            {
                Error = true,
                ErrorCode = "1",
                ErrorMessage = "Refused: " + context.Request.Url.AbsolutePath.TrimStart('/'),
                ResponseObject = (object)null
            }));
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
