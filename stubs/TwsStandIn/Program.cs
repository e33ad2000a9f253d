// Stand-in for the IB TWS terminal: runs TwsServer on this machine; port from the first argument or TWS_PORT (default 7496).
using System.IO;
using System.Threading;

namespace TwsStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(Environment.GetEnvironmentVariable("TWS_PORT") ?? "7496");
            var data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tws-data.txt");
            var server = new TwsServer(data, port);
            server.Start();
            Console.WriteLine("TWS stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
