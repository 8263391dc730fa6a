using System.Runtime.CompilerServices;

namespace MultiProjectionAutoAlignment.Logger
{
    /// <summary>
    /// Writes log lines of each level. The caller's member name, file and line are filled in by
    /// the compiler.
    /// </summary>
    public interface ILogger
    {
        void LogDebug(string message, [CallerMemberName] string callerName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = -1);

        void LogInfo(string message, [CallerMemberName] string callerName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = -1);

        void LogWarning(string message, [CallerMemberName] string callerName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = -1);

        void LogError(string message, [CallerMemberName] string callerName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = -1);

        void LogFatal(string message, [CallerMemberName] string callerName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = -1);
    }
}
