/*
 * Sends Microsoft.Extensions.Logging output to the console. The provider returns a new logger for
 * every category and ignores the category name. Each logger treats every level as enabled and does
 * not support scopes.
 */
using System;
using System.Threading;

using Microsoft.Extensions.Logging;

namespace RalleTia.Logik
{
    class ConsoleProvider : ILoggerProvider
    {
        #region Implementation of ILoggerProvider

        public ILogger CreateLogger(string categoryName)
        {
            return new ConsoleLogger(); 
        }

        public void Dispose()
        {

        }

        #endregion

       
    }

    class ConsoleLogger : ILogger
    {
        #region Implementation of ILogger

        /// <summary>
        /// Produces lines such as "[14:05:09.123] Information [007] text": local time, level, then
        /// the managed thread id padded to three digits.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) => Console.WriteLine($"[{DateTimeOffset.Now:HH:mm:ss.fff}] {logLevel} [{Thread.CurrentThread.ManagedThreadId:000}] {formatter(state, exception)}");

        public bool IsEnabled(LogLevel logLevel) => true;
        public IDisposable? BeginScope<TState>(TState state) => default;

        #endregion
    }
}
