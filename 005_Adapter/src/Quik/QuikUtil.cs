using Adapter.Model;
using Adapter.Quik.Providers.XlDde;

namespace ETS.Util
{
    /// <summary>
    /// Turns the import of QUIK's DDE export on and off: while started, the DDE service is registered and
    /// QUIK's export reaches the channels; stopped, QUIK finds no server.
    /// </summary>
    internal static class QuikUtil
    {
        public static QuikItems terminals;
        /// <summary>The user asked to connect: a dropped conversation starts the import again.</summary>
        public static bool IsPushConnect;
        /// <summary>The import is being restarted by RefreshDde.</summary>
        public static bool MainStraem;
        internal static XlDdeServer Server;

        public static void StartDDE()
        {
            if (IsPushConnect && !MainStraem)
                StartDdeMainStream();
        }

        public static void StartDdeMainStream()
        {
            Server?.Register();
        }

        public static void StopDDE()
        {
            Server?.Disconnect();
            Server?.Unregister();
        }
    }
}
