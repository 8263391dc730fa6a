/*
 * Declares file operations that address files by name, plus opening streams for reading and
 * writing; CreateDirectory and FindFiles take no path argument.
 */
using System.IO;

namespace MultiProjectionAutoAlignment.Utilities
{
    public interface IMpaaFileManager
    {
        void CreateDirectory();
        string[] FindFiles();
        bool IsExistFile(string fileName);
        bool IsReadOnly(string fileName);
        void DeleteFile(string fileName);
        string MakeFullPath(string fileName);
        Stream OpenRead(string fileName);
        Stream OpenWrite(string fileName);
    }
}
