/*
 * Hands out the shared logger. The public overload always asks for the file type, so every caller
 * gets the LogToFile singleton.
 */
namespace MultiProjectionAutoAlignment.Logger
{
    public static class LoggerFactory
    {
        public static ILogger GetLoggerInstance()
        {
            return GetLoggerInstance(LoggerType.File);
        }

        private static ILogger GetLoggerInstance(LoggerType loggerType)
        {
            switch (loggerType)
            {
                case LoggerType.Console:
                    return LogToConsole.CreateLoggerInstance();
                case LoggerType.File:
                    return LogToFile.CreateLoggerInstance();
                case LoggerType.ConsoleAndFile:
                    return LogToConsoleAndFiles.CreateLoggerInstance();
                // Any unlisted type falls back to the console logger.
                default:
                    return LogToConsole.CreateLoggerInstance();
            }
        }
    }
}
