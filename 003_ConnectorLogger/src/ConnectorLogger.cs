/*
 * Collects formatted log lines from any thread in a queue and appends them to a fixed file from
 * one long-running background task. The static constructor ensures the directory exists and starts
 * that consumer; WriteLog enqueues and Stop closes the queue, then waits for the remaining lines.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Connector.Logger.Models;

namespace Connector.Logger;

public static class ConnectorLogger
{
    private static readonly BlockingCollection<string> _blockingCollection;
    private static string _filename = @"C:\ExchangeLogs\connectorLogs.txt";
    private static string _directoryName = @"C:\ExchangeLogs";
    private static Task _task;

    static ConnectorLogger()
    {
        _blockingCollection = new BlockingCollection<string>();
        CheckDirectory(_directoryName);
        _task = Task.Factory.StartNew(() =>
        {
            using var sw = new StreamWriter(_filename, true, Encoding.UTF8);
            // Flushing after each line means entries written so far are not left in the writer's
            // buffer if Stop is never called.
            sw.AutoFlush = true;
            foreach (var msg in _blockingCollection.GetConsumingEnumerable())
            {
                sw.WriteLine(msg);
            }
        }, TaskCreationOptions.LongRunning);
    }

    private static void CheckDirectory(string path)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
    }

    public static void WriteLog(MessageModel message)
    {
        _blockingCollection.Add($"{message.ExchangeName}: {message.ActionName} |    {message.ActionTime.ToString("dd.MM.yyyy HH:mm:ss.fff")} {message.Message}");
    }

    public static void Stop()
    {
        // Later WriteLog calls throw InvalidOperationException; the consumer loop ends once the
        // queue drains.
        _blockingCollection.CompleteAdding();
        _task.Wait();
    }

}
