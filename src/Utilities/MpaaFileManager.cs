/*
 * Manages the files of one subdirectory under the user's local application data folder. The
 * constructor only computes the path, so CreateDirectory must run before OpenWrite on a new
 * subdirectory. File.Open does not create missing folders. Every file method resolves its name
 * through MakeFullPath: relative names land in that directory and rooted paths are used unchanged.
 */
using System;
using System.IO;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// MPAAソフトウェアで生成されるファイル群に対して操作を行うクラス
    /// </summary>
    public class MpaaFileManager : IMpaaFileManager
    {
        #region private members

        /// <summary>
        /// 対象とするディレクトリ
        /// </summary>
        private string _directory;

        #endregion

        #region constructor

        /// <summary>
        /// Creates nothing on disk. A rooted subdirectory makes Path.Combine drop the earlier
        /// parts, so the manager would work in that rooted folder instead.
        /// </summary>
        public MpaaFileManager(string subdirectory)
        {
            if (subdirectory == null) { throw new ArgumentNullException(nameof(subdirectory)); }

            var mpaaDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _directory = Path.Combine(mpaaDirectory, @"ExampleVendor\Multi-projection Support Software", subdirectory);
        }

        #endregion

        #region public methods

        /// <summary>
        /// 対象のディレクトリを生成する
        /// </summary>
        public void CreateDirectory()
        {
            // Existing directories are left alone, so calling this more than once is harmless.
            if (Directory.Exists(_directory)) { return; }

            Directory.CreateDirectory(_directory);
        }

        /// <summary>
        /// 生成したディレクトリ内のファイル一覧を取得する
        /// </summary>
        /// <returns></returns>
        public string[] FindFiles()
        {
            if (!Directory.Exists(_directory))
            {
                // A missing directory is treated as holding no files rather than as an error.
                return Array.Empty<string>();
            }

            // Directory.GetFiles returns full paths of the top level only, not bare names or
            // subfolder contents.
            return Directory.GetFiles(_directory);
        }

        /// <summary>
        /// 指定ファイルの存在をチェックする。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>存在すればtrue</returns>
        public bool IsExistFile(string fileName)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

            return File.Exists(this.MakeFullPath(fileName));
        }

        /// <summary>
        /// 指定ファイルが読み取り専用か判定する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>読み取り専用ならばtrue</returns>
        public bool IsReadOnly(string fileName)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

            // A missing file reports false instead of letting GetAttributes throw.
            if (!this.IsExistFile(fileName))
            {
                return false;
            }

            return (File.GetAttributes(this.MakeFullPath(fileName)) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        /// <summary>
        /// 指定したファイルを削除する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public void DeleteFile(string fileName)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

            // Missing and read-only files are skipped silently, so the caller cannot tell from
            // this method whether anything was deleted.
            if (!this.IsExistFile(fileName)) { return; }
            if (this.IsReadOnly(fileName)) { return; }

            File.Delete(this.MakeFullPath(fileName));
        }

        /// <summary>
        /// 対象のベースディレクトリを合わせる
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>ファイル名</returns>
        public string MakeFullPath(string fileName)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

            // Rooted names bypass the managed directory: an absolute path stays as given, while
            // a.json is joined onto the managed directory.
            if (Path.IsPathRooted(fileName))
            {
                return fileName;
            }

            return Path.Combine(_directory, fileName);
        }

        /// <summary>
        /// 指定ファイルのReadStreamを開く
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>ReadStreamオブジェクト</returns>
        public Stream OpenRead(string fileName)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

            // The caller owns the returned stream and must dispose it; a missing file throws
            // FileNotFoundException.
            return File.OpenRead(this.MakeFullPath(fileName));
        }

        /// <summary>
        /// 指定ファイルのWriteStreamを開く
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>WriteStreamオブジェクト</returns>
        public Stream OpenWrite(string fileName)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

            // FileMode.Create truncates an existing file, so no old bytes stay after the new content.
            return File.Open(this.MakeFullPath(fileName), FileMode.Create, FileAccess.Write);
        }
        #endregion
    }
}
