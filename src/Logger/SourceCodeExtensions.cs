using System.Runtime.CompilerServices;

namespace MultiProjectionAutoAlignment.Logger
{
    /// <summary>
    /// Gives the caller's source file and line, for the logger calls that pass them explicitly.
    /// </summary>
    public static class SourceCodeExtensions
    {
        /// <summary>
        /// 呼び出し元のソースファイルのパス
        /// </summary>
        public static string GetSourceCodeFilePath(this object caller, [CallerFilePath] string sourceFilePath = "")
        {
            return sourceFilePath;
        }

        /// <summary>
        /// 呼び出し元のソースコードの行番号
        /// </summary>
        public static int GetSourceCodeLineNumber(this object caller, [CallerLineNumber] int sourceLineNumber = -1)
        {
            return sourceLineNumber;
        }
    }
}
