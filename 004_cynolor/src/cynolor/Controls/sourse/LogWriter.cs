/*
 * Appends timestamped lines to cynolor.log in the application base directory, one writer at a
 * time.
 */
using System.IO;

namespace cynolor.Controls.sourse
{
    /// <summary>
    /// Журнал клиента лицензий: строки с временем в cynolor.log рядом с программой.
    /// </summary>
    public static class LogWriter
    {
        private static readonly object Sync = new object();

        public static void Write(string text)
        {
            // The shared lock keeps lines from this process's threads from interleaving.
            lock (Sync)
            {
                // An IOException, such as a locked file, drops the line so logging cannot break
                // the caller; other exceptions still propagate.
                try
                {
                    File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cynolor.log"),
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {text}{Environment.NewLine}");
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
