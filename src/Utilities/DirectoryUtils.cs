/*
 * Wraps file-system calls so that copying and deleting work when target files are read-only or
 * folders are missing. The copy-all methods create the destination folder, then pass each
 * top-level file of the source folder to SafeCopyFile. SafeCopyFile clears the read-only flag
 * through AwakeReadOnlyFile and deletes the old copy before copying. SafeDeleteAllFile clears the
 * same flag before each delete. A false return only reports a missing source file or folder;
 * errors raised by the File and Directory calls propagate to the caller.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// ディレクトリ操作に関する機能を提供します。
    /// </summary>
    public static class DirectoryUtils
    {
        /// <summary>
        /// ファイルパスからディレクトリが存在しない場合に、ディレクトリを作成します。
        /// </summary>
        /// <param name="filePath">パス</param>
        /// <returns>存在しない場合：作成されたディレクトリ情報 もともと存在した場合：null</returns>
        public static DirectoryInfo SafeCreateDirectory(string filePath)
        {
            // The null return for an existing folder lets callers tell a folder created now from
            // one already there; the callers in this class discard it.
            if (Directory.Exists(filePath))
            {
                return null;
            }

            return Directory.CreateDirectory(filePath);
        }

        /// <summary>
        /// 元のファイルを移動先の同じファイル名にアクセス不可なら上書きしてコピーする
        /// </summary>
        /// <param name="srcPath">移動元の絶対パス</param>
        /// <param name="dstPath">移動先の絶対パス</param>
        /// <returns>true:移動に成功した / false:移動に失敗した</returns>
        public static bool SafeCopyFile(string srcPath, string dstPath)
        {
            if (!File.Exists(srcPath))
            {
                return false;
            }

            // リードオンリーの場合にコピーできない可能性があるため、読み取り専用を外してから削除する。
            if (File.Exists(dstPath))
            {
                AwakeReadOnlyFile(dstPath);
                File.Delete(dstPath);
            }

            // The destination was removed above, so the copy writes a new file rather than filling
            // the old one.
            File.Copy(srcPath, dstPath, true);
            return true;
        }

        /// <summary>
        /// 指定ディレクトリ内の全ファイルを移動先の同名ファイル名にアクセス不可なら上書きしてコピーする
        /// </summary>
        /// <remarks>
        /// 同名ファイルが存在しない場合は無条件にコピーする
        /// </remarks>
        /// <param name="srcDir">移動元のディレクトリ絶対パス</param>
        /// <param name="dstDir">移動先のディレクトリ絶対パス</param>
        /// <returns>true:移動に成功した / false:移動に失敗した</returns>
        public static bool SafeCopyAllFile(string srcDir, string dstDir)
        {
            if (!Directory.Exists(srcDir))
            {
                return false;
            }

            // 指定ディレクトリがない場合は作成
            _ = SafeCreateDirectory(dstDir);

            // 指定ディレクトリ内の全ファイルにつき移動先の同じファイル名なら、上書きしてコピーする
            foreach (var srcFilePath in Directory.GetFiles(srcDir))
            {
                var fileName = Path.GetFileName(srcFilePath);
                // dstDir may end with a path separator or not: "C:\out" and "C:\out\" with "a.txt"
                // both give "C:\out\a.txt".
                var dstFilePath = Path.Combine(dstDir, fileName);

                // Stops at the first file that returns false and leaves the files copied so far in
                // place; files in subfolders are never visited, because GetFiles lists the top
                // level only.
                if (!SafeCopyFile(srcFilePath, dstFilePath))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 指定ディレクトリ内の全ファイルのうち、特定の文字列を含むファイルを
        /// 移動先の同名ファイル名にアクセス不可なら上書きしてコピーする
        /// </summary>
        /// <remarks>
        /// 同名ファイルが存在しない場合は無条件にコピーする
        /// </remarks>
        /// <param name="srcDir">移動元のディレクトリ絶対パス</param>
        /// <param name="dstDir">移動先のディレクトリ絶対パス</param>
        /// <param name="keyword">キーワード</param>
        /// <returns>true:移動に成功した / false:移動に失敗した</returns>
        public static bool SafeCopyAllFile(string srcDir, string dstDir, string keyword)
        {
            if (!Directory.Exists(srcDir))
            {
                return false;
            }

            // 指定ディレクトリがない場合は作成
            _ = SafeCreateDirectory(dstDir);

            // 指定ディレクトリ内の全ファイルにつき移動先の同じファイル名なら、上書きしてコピーする
            foreach (var srcFilePath in Directory.GetFiles(srcDir))
            {
                var fileName = Path.GetFileName(srcFilePath);

                // string.Contains is an ordinal, case-sensitive match on the whole name, extension
                // included; an empty keyword matches every file and a null keyword throws.
                if (!fileName.Contains(keyword))
                {
                    continue;
                }

                var dstFilePath = Path.Combine(dstDir, fileName);
                if (!SafeCopyFile(srcFilePath, dstFilePath))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ファイルがなければ、ファイルを作成します。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>成功したか</returns>
        /// <remarks>
        /// このメソッドでは上書きしない
        /// </remarks>
        public static bool SafeCreateFile(string filePath)
        {
            // An existing file is left untouched, so its content is never truncated or changed,
            // and the method still reports success.
            if (File.Exists(filePath))
            {
                return true;
            }

            // Opening and disposing at once creates the file and releases the handle before
            // returning; no text is written.
            var sw = new StreamWriter(filePath, true, Encoding.UTF8);
            sw.Dispose();
            return true;
        }
        /// <summary>
        /// ファイルへのアクセスを可能にします。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>アクセスできたか</returns>
        public static bool AwakeReadOnlyFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            FileAttributes attr = File.GetAttributes(filePath);

            // 読み取り専用属性を外す
            attr = attr & ~(FileAttributes.ReadOnly);

            // Only the ReadOnly bit is removed; hidden, system and any other flags read above are
            // written back as they were.
            File.SetAttributes(filePath, attr);

            return true;
        }

        /// <summary>
        /// 特定のディレクトリに存在するファイルをすべて削除を試みます。
        /// </summary>
        /// <param name="targetDir">ファイルを削除するディレクトリ</param>
        /// <returns>成功したか</returns>
        /// <remarks>
        /// サブディレクトリにあるファイルなどは削除しません
        /// </remarks>
        public static bool SafeDeleteAllFile(string targetDir)
        {
            if (!Directory.Exists(targetDir))
            {
                return false;
            }

            // Only files directly in targetDir are removed; subfolders and their contents stay,
            // and a failing delete throws and leaves the remaining files.
            foreach (var path in Directory.GetFiles(targetDir))
            {
                AwakeReadOnlyFile(path);
                File.Delete(path);
            }

            return true;
        }
    }
}
