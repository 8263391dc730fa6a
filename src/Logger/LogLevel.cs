namespace MultiProjectionAutoAlignment.Logger
{
    /// <summary>
    /// The level written in brackets at the start of each log line.
    /// </summary>
    internal enum LogLevel
    {
        Info,
        Warn,
        Error,
        Fatal,
    }
}
