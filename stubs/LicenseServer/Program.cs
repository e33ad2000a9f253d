// Stand-in for the licence and account server: runs LicenseServerStandIn on this machine; port from the first argument (default 8085).
using System.Threading;

namespace LicenseServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new LicenseServerStandIn(args.Length > 0 ? int.Parse(args[0]) : 8085))
            {
                Console.WriteLine("Licence server stand-in (refuses everything) at " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
