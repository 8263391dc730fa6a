/*
 * Writes log lines to a per-day text file under the local application data folder, through one
 * lazily created shared instance. The constructor makes sure the log folder and file exist, and it
 * fixes the file name from the date at that moment. A process therefore keeps writing to the first
 * day's file even after midnight. The Error, Fatal, Info and Warning calls all go through
 * WriteLine, which appends one line per call under the same lock that guards instance creation.
 * LogDebug has an empty body, so debug messages produce no output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Logger
{
    internal class LogToFile : ILogger
    {
        protected LogToFile()
        {
            var appData = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _directory = Path.Combine(appData, @"ExampleVendor\Multi-projection Support Software\Logs");
            DirectoryUtils.SafeCreateDirectory(_directory);

            var currentDate = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            // The yyyyMMdd stamp uses the invariant culture, so the file name gets the same digits
            // under any system locale.
            _filePath = _directory + "/" + currentDate + ".log";
            DirectoryUtils.SafeCreateFile(_filePath);
        }

        public static ILogger CreateLoggerInstance()
        {
            // The lock covers both the check and the assignment, so two threads cannot each build
            // an instance, and every later call returns the first one.
            lock (s_getInstanceMutex)
            {
                if (s_instance != null)
                {
                    return s_instance;
                }

                s_instance = new LogToFile();
                return s_instance;
            }
        }

        public void LogDebug(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
        }

        public void LogError(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Error, logMessage, callerName, callerFilePath, callerLine);
        }

        public void LogFatal(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Fatal, logMessage, callerName, callerFilePath, callerLine);
        }
        
        public void LogInfo(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Info, logMessage, callerName, callerFilePath, callerLine);
        }

        public void LogWarning(string logMessage, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLine = -1)
        {
            WriteLine(LogLevel.Warn, logMessage, callerName, callerFilePath, callerLine);
        }

        private void WriteLine(LogLevel logLevel, string logMessage, string callerName, string callerFilePath, int callerLine)
        {
            const string format = @"yyyy-MM-dd HHmmss.fff";
            // This reuses the creation lock, so lines from concurrent callers never interleave.
            // The file is opened and closed for each line, with append set so earlier lines stay.
            lock (s_getInstanceMutex)
            {
                using (var w = new StreamWriter(_filePath, true, Encoding.UTF8))
                {
                    //WYSIYWGなフォーマットにしておく
                    //更新履歴ではなく上書きのほうが良い場合もあるが、間違うのが怖いので過去ログが消えないようにappendにしておく
                    //コードに仕込むデバッグ出力はファイル保存にしない
                    var dateString = DateTime.Now.ToString(format, CultureInfo.InvariantCulture);
                    w.WriteLine(string.Format("{0} [{1}] {2} {3}({4})", dateString, logLevel.ToString("G"), logMessage, callerName, callerLine));
                }
            }
        }

        private static LogToFile s_instance;
        private static readonly object s_getInstanceMutex = new object();

        private string _directory;
        private string _filePath;
    }
}
