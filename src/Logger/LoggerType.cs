namespace MultiProjectionAutoAlignment.Logger
{
    /// <summary>
    /// Where LoggerFactory's logger writes.
    /// </summary>
    internal enum LoggerType
    {
        Console,
        File,
        ConsoleAndFile,
    }
}
