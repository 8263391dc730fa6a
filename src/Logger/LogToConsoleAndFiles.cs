/*
 * Fan-out logger: one lazily created instance holds the console and file logger singletons and
 * forwards every call to each of them in that order, including LogDebug. The caller's name, file
 * and line are passed on explicitly; left to the compiler, the inner calls would record this
 * class's own member and line instead.
 */
using System.Runtime.CompilerServices;

namespace MultiProjectionAutoAlignment.Logger
{
    /// <summary>
    /// Writes each line both to the console and to the log file.
    /// </summary>
    internal class LogToConsoleAndFiles : ILogger
    {
        /// <summary>
        /// Uses the shared singletons, so output here and from any direct user of those loggers
        /// goes through the same two instances.
        /// </summary>
        protected LogToConsoleAndFiles()
        {
            _loggers = new[] { LogToConsole.CreateLoggerInstance(), LogToFile.CreateLoggerInstance() };
        }

        public static ILogger CreateLoggerInstance()
        {
            lock (s_getInstanceMutex)
            {
                // Checked inside the lock, so concurrent first calls still create just one
                // instance.
                if (s_instance == null)
                {
                    s_instance = new LogToConsoleAndFiles();
                }
                return s_instance;
            }
        }

        public void LogDebug(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            foreach (var logger in _loggers) logger.LogDebug(logMessage, callerName, callerFilePath, callerLine);
        }

        public void LogError(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            foreach (var logger in _loggers) logger.LogError(logMessage, callerName, callerFilePath, callerLine);
        }

        public void LogFatal(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            foreach (var logger in _loggers) logger.LogFatal(logMessage, callerName, callerFilePath, callerLine);
        }

        public void LogInfo(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            foreach (var logger in _loggers) logger.LogInfo(logMessage, callerName, callerFilePath, callerLine);
        }

        public void LogWarning(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            foreach (var logger in _loggers) logger.LogWarning(logMessage, callerName, callerFilePath, callerLine);
        }

        private static LogToConsoleAndFiles s_instance;
        private static readonly object s_getInstanceMutex = new object();

        /// <summary>
        /// Called in array order, console then file; if the console logger throws, the file logger
        /// is not called for that line.
        /// </summary>
        private readonly ILogger[] _loggers;
    }
}
