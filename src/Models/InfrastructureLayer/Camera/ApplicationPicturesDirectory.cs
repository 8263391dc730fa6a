using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// 撮影した画像を保存するフォルダ(アプリケーションのデータフォルダの下の Pictures)
    /// </summary>
    public class ApplicationPicturesDirectory
    {
        #region 定数

        /// <summary>
        /// The folder keeps at most this many pictures; ReductionPictures deletes the oldest beyond it.
        /// </summary>
        private const int MaxPictureCount = 100;

        #endregion 定数

        #region フィールド

        private readonly MpaaFileManager _fileManager = new MpaaFileManager("Pictures");

        #endregion フィールド

        #region メソッド

        /// <summary>
        /// フォルダ内の画像ファイルのフルパスを返す(フォルダが無ければ空)
        /// </summary>
        public string[] SearchPictures()
        {
            return _fileManager.FindFiles();
        }

        /// <summary>
        /// 新しい画像のファイル名(フルパス)を作る。ファイルは作らないが、フォルダは作る。
        /// </summary>
        /// <param name="format">画像形式(拡張子になる)</param>
        /// <returns>撮影時刻を名前にしたファイルのフルパス</returns>
        public string CreateImageFileName(ImageFormat format)
        {
            if (format == null) { throw new ArgumentNullException(nameof(format)); }

            _fileManager.CreateDirectory();
            // The capture time is the name, so name order is capture order.
            string name = DateTime.Now.ToString("yyyyMMdd_HHmmssfff", CultureInfo.InvariantCulture);
            return _fileManager.MakeFullPath(name + "." + format.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// 古い画像を削除して、これから撮る1枚を含めて保存枚数を上限に収める
        /// </summary>
        public void ReductionPictures()
        {
            var oldPictures = SearchPictures()
                .OrderByDescending(file => file, StringComparer.OrdinalIgnoreCase)
                .Skip(MaxPictureCount - 1);
            foreach (string file in oldPictures)
            {
                File.Delete(file);
            }
        }

        #endregion メソッド
    }
}
