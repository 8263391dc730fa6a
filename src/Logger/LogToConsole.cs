/*
 * Console logger kept as a single shared instance: CreateLoggerInstance creates it lazily under a
 * lock, and every level except debug writes one line holding a timestamp, the level, the message,
 * the caller's member name and the line number. The same static lock guards both creation and each
 * console write, so concurrent callers write whole lines one at a time. The caller's file path is
 * accepted but not written.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace MultiProjectionAutoAlignment.Logger
{
    /// <summary>
    /// Writes the same lines as LogToFile, to the console.
    /// </summary>
    internal class LogToConsole : ILogger
    {
        /// <summary>
        /// Protected, so instances come only from CreateLoggerInstance or from subclasses.
        /// </summary>
        protected LogToConsole()
        {
        }

        public static ILogger CreateLoggerInstance()
        {
            lock (s_getInstanceMutex)
            {
                // Checked inside the lock, so two threads calling at once still get the same
                // instance.
                if (s_instance == null)
                {
                    s_instance = new LogToConsole();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Debug messages are dropped, as by the file logger.
        /// </summary>
        public void LogDebug(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
        }

        public void LogError(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Error, logMessage, callerName, callerLine);
        }

        public void LogFatal(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Fatal, logMessage, callerName, callerLine);
        }

        public void LogInfo(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Info, logMessage, callerName, callerLine);
        }

        public void LogWarning(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Warn, logMessage, callerName, callerLine);
        }

        private void WriteLine(LogLevel logLevel, string logMessage, string callerName, int callerLine)
        {
            // Hours, minutes and seconds run together without separators, followed by
            // milliseconds. The time is taken before the lock, so under contention the printed
            // order can differ from timestamp order.
            var dateString = DateTime.Now.ToString(@"yyyy-MM-dd HHmmss.fff", CultureInfo.InvariantCulture);
            lock (s_getInstanceMutex)
            {
                // The "G" format prints the enum member's name, so warnings show as Warn.
                Console.WriteLine(string.Format("{0} [{1}] {2} {3}({4})", dateString, logLevel.ToString("G"), logMessage, callerName, callerLine));
            }
        }

        private static LogToConsole s_instance;
        private static readonly object s_getInstanceMutex = new object();
    }
}
