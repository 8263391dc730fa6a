/*
 * Wraps EDSDK calls made through an IEdsdkWrapper so a camera can be driven from managed code.
 * DoEventLoop pumps SDK events while another task runs. The two download methods write a captured
 * directory item into the application pictures directory: one streams it straight to a JPEG file,
 * the other buffers it in memory and writes a .bin file. CreateLiveViewImageStream copies one
 * live-view frame into a managed stream. The static tables pair SDK property codes with display
 * values; in the exposure compensation table negative steps use codes 216 to 253, so 253 pairs
 * with -1/3 and 248 with -1. The only instance state is the wrapper and the logger, and each
 * method creates and releases its own SDK streams.
 */
using EdsdkLib;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// EOSカメラ用<see cref="Edsdk"/>ラッパクラス
    /// </summary>
    internal class EdsCameraHelper
    {
        #region Assignment

        // アプリケーションのロガー
        private readonly ILogger _logger;

        // Edsdkラッパークラス
        private IEdsdkWrapper EdsdkWrapper;
        #endregion

        #region Constructor

        /// <summary>
        /// EOSカメラ用<see cref="Edsdk"/>ラッパクラスのデフォルトコンストラクタ 
        /// </summary>
        /// <param name="edsdkWrapper">Edsdkラッパークラスインスタンス</param>
        public EdsCameraHelper(IEdsdkWrapper edsdkWrapper)
        {
            // A null wrapper is rejected here, so every later call can use EdsdkWrapper without
            // checking it.
            this.EdsdkWrapper = edsdkWrapper ?? throw new ArgumentNullException("edsdkWrapper");
            // The logger comes from the shared factory rather than from the caller, so only the
            // wrapper is injected.
            this._logger = LoggerFactory.GetLoggerInstance();
        }
        #endregion

        #region Static Table

        /// <summary>
        /// AV描写テーブル
        /// UIのコンボボックスに描画用のKayValue型配列
        /// </summary>
        public static readonly KeyValuePair<uint, double>[] AVDescriptionTable =
        {
                new KeyValuePair<uint, double>(8u, 1d),
                new KeyValuePair<uint, double>(11u, 1.1d),
                new KeyValuePair<uint, double>(13u, 1.2d),
                new KeyValuePair<uint, double>(16u, 1.4d),
                new KeyValuePair<uint, double>(19u, 1.6d),
                new KeyValuePair<uint, double>(21u, 1.8d),
                new KeyValuePair<uint, double>(24u, 2d),
                new KeyValuePair<uint, double>(27u, 2.2d),
                new KeyValuePair<uint, double>(29u, 2.5d),
                new KeyValuePair<uint, double>(32u, 2.8d),
                new KeyValuePair<uint, double>(35u, 3.2d),
                new KeyValuePair<uint, double>(37u, 3.5d),
                new KeyValuePair<uint, double>(40u, 4d),
                new KeyValuePair<uint, double>(43u, 4.5d),
                new KeyValuePair<uint, double>(45u, 5d),
                new KeyValuePair<uint, double>(48u, 5.6d),
                new KeyValuePair<uint, double>(51u, 6.3d),
                new KeyValuePair<uint, double>(52u, 6.7d),
                new KeyValuePair<uint, double>(53u, 7.1d),
                new KeyValuePair<uint, double>(56u, 8d),
                new KeyValuePair<uint, double>(59u, 9d),
                new KeyValuePair<uint, double>(60u, 9.5d),
                new KeyValuePair<uint, double>(61u, 10d),
                new KeyValuePair<uint, double>(64u, 11d),
                new KeyValuePair<uint, double>(67u, 13d),
                new KeyValuePair<uint, double>(69u, 14d),
                new KeyValuePair<uint, double>(72u, 16d),
                new KeyValuePair<uint, double>(75u, 18d),
                new KeyValuePair<uint, double>(76u, 19d),
                new KeyValuePair<uint, double>(77u, 20d),
                new KeyValuePair<uint, double>(80u, 22d),
                new KeyValuePair<uint, double>(83u, 25d),
                new KeyValuePair<uint, double>(84u, 27d),
                new KeyValuePair<uint, double>(85u, 29d),
                new KeyValuePair<uint, double>(88u, 32d),
                new KeyValuePair<uint, double>(91u, 36d),
                new KeyValuePair<uint, double>(92u, 38d),
                new KeyValuePair<uint, double>(93u, 40d),
                new KeyValuePair<uint, double>(96u, 45d),
                new KeyValuePair<uint, double>(99u, 51d),
                new KeyValuePair<uint, double>(100u, 54d),
                new KeyValuePair<uint, double>(101u, 57d),
                new KeyValuePair<uint, double>(104u, 64d),
                new KeyValuePair<uint, double>(107u, 72d),
                new KeyValuePair<uint, double>(108u, 76d),
                new KeyValuePair<uint, double>(109u, 80d),
                new KeyValuePair<uint, double>(112u, 91d)
        };

        /// <summary>
        /// ISO感度描写テーブル
        /// UIのコンボボックスに描画用のKayValue型配列
        /// </summary>
        public static readonly KeyValuePair<uint, int>[] IsoSpeedDescriptionTable =
        {
                new KeyValuePair<uint, int>(0u, 0),
                new KeyValuePair<uint, int>(64u, 50),
                new KeyValuePair<uint, int>(72u, 100),
                new KeyValuePair<uint, int>(75u, 125),
                new KeyValuePair<uint, int>(77u, 160),
                new KeyValuePair<uint, int>(80u, 200),
                new KeyValuePair<uint, int>(83u, 250),
                new KeyValuePair<uint, int>(85u, 320),
                new KeyValuePair<uint, int>(88u, 400),
                new KeyValuePair<uint, int>(91u, 500),
                new KeyValuePair<uint, int>(93u, 640),
                new KeyValuePair<uint, int>(96u, 800),
                new KeyValuePair<uint, int>(99u, 1000),
                new KeyValuePair<uint, int>(101u, 1250),
                new KeyValuePair<uint, int>(104u, 1600),
                new KeyValuePair<uint, int>(107u, 2000),
                new KeyValuePair<uint, int>(109u, 2500),
                new KeyValuePair<uint, int>(112u, 3200),
                new KeyValuePair<uint, int>(115u, 4000),
                new KeyValuePair<uint, int>(117u, 5000),
                new KeyValuePair<uint, int>(120u, 6400),
                new KeyValuePair<uint, int>(123u, 8000),
                new KeyValuePair<uint, int>(125u, 10000),
                new KeyValuePair<uint, int>(128u, 12800),
                new KeyValuePair<uint, int>(136u, 25600),
                new KeyValuePair<uint, int>(144u, 51200),
                new KeyValuePair<uint, int>(152u, 102400),
                new KeyValuePair<uint, int>(160u, 204800),
                new KeyValuePair<uint, int>(168u, 409600)
        };

        /// <summary>
        /// シャッター速度描写テーブル
        /// UIのコンボボックスに描画用のKayValue型配列
        /// </summary>
        public static readonly KeyValuePair<uint, Rational>[] TVDescriptionTable =
        {
                new KeyValuePair<uint, Rational>(16u, new Rational(30, 1)),
                new KeyValuePair<uint, Rational>(19u, new Rational(25, 1)),
                new KeyValuePair<uint, Rational>(21u, new Rational(20, 1)),
                new KeyValuePair<uint, Rational>(24u, new Rational(15, 1)),
                new KeyValuePair<uint, Rational>(27u, new Rational(13, 1)),
                new KeyValuePair<uint, Rational>(29u, new Rational(10, 1)),
                new KeyValuePair<uint, Rational>(32u, new Rational(8, 1)),
                new KeyValuePair<uint, Rational>(35u, new Rational(6, 1)),
                new KeyValuePair<uint, Rational>(37u, new Rational(5, 1)),
                new KeyValuePair<uint, Rational>(40u, new Rational(4, 1)),
                new KeyValuePair<uint, Rational>(43u, new Rational(16, 5)),
                new KeyValuePair<uint, Rational>(44u, new Rational(3, 1)),
                new KeyValuePair<uint, Rational>(45u, new Rational(5, 2)),
                new KeyValuePair<uint, Rational>(48u, new Rational(2, 1)),
                new KeyValuePair<uint, Rational>(51u, new Rational(8, 5)),
                new KeyValuePair<uint, Rational>(52u, new Rational(3, 2)),
                new KeyValuePair<uint, Rational>(53u, new Rational(13, 10)),
                new KeyValuePair<uint, Rational>(56u, new Rational(1, 1)),
                new KeyValuePair<uint, Rational>(59u, new Rational(4, 5)),
                new KeyValuePair<uint, Rational>(60u, new Rational(7, 10)),
                new KeyValuePair<uint, Rational>(61u, new Rational(3, 5)),
                new KeyValuePair<uint, Rational>(64u, new Rational(1, 2)),
                new KeyValuePair<uint, Rational>(67u, new Rational(2, 5)),
                new KeyValuePair<uint, Rational>(69u, new Rational(3, 10)),
                new KeyValuePair<uint, Rational>(72u, new Rational(1, 4)),
                new KeyValuePair<uint, Rational>(75u, new Rational(1, 5)),
                new KeyValuePair<uint, Rational>(77u, new Rational(1, 6)),
                new KeyValuePair<uint, Rational>(80u, new Rational(1, 8)),
                new KeyValuePair<uint, Rational>(83u, new Rational(1, 10)),
                new KeyValuePair<uint, Rational>(85u, new Rational(1, 13)),
                new KeyValuePair<uint, Rational>(88u, new Rational(1, 15)),
                new KeyValuePair<uint, Rational>(91u, new Rational(1, 20)),
                new KeyValuePair<uint, Rational>(93u, new Rational(1, 25)),
                new KeyValuePair<uint, Rational>(96u, new Rational(1, 30)),
                new KeyValuePair<uint, Rational>(99u, new Rational(1, 40)),
                new KeyValuePair<uint, Rational>(100u, new Rational(1, 45)),
                new KeyValuePair<uint, Rational>(101u, new Rational(1, 50)),
                new KeyValuePair<uint, Rational>(104u, new Rational(1, 60)),
                new KeyValuePair<uint, Rational>(107u, new Rational(1, 80)),
                new KeyValuePair<uint, Rational>(108u, new Rational(1, 90)),
                new KeyValuePair<uint, Rational>(109u, new Rational(1, 100)),
                new KeyValuePair<uint, Rational>(112u, new Rational(1, 125)),
                new KeyValuePair<uint, Rational>(115u, new Rational(1, 160)),
                new KeyValuePair<uint, Rational>(116u, new Rational(1, 180)),
                new KeyValuePair<uint, Rational>(117u, new Rational(1, 200)),
                new KeyValuePair<uint, Rational>(120u, new Rational(1, 250)),
                new KeyValuePair<uint, Rational>(123u, new Rational(1, 320)),
                new KeyValuePair<uint, Rational>(124u, new Rational(1, 350)),
                new KeyValuePair<uint, Rational>(125u, new Rational(1, 400)),
                new KeyValuePair<uint, Rational>(128u, new Rational(1, 500)),
                new KeyValuePair<uint, Rational>(131u, new Rational(1, 640)),
                new KeyValuePair<uint, Rational>(132u, new Rational(1, 750)),
                new KeyValuePair<uint, Rational>(133u, new Rational(1, 800)),
                new KeyValuePair<uint, Rational>(136u, new Rational(1, 1000)),
                new KeyValuePair<uint, Rational>(139u, new Rational(1, 1250)),
                new KeyValuePair<uint, Rational>(140u, new Rational(1, 1500)),
                new KeyValuePair<uint, Rational>(141u, new Rational(1, 1600)),
                new KeyValuePair<uint, Rational>(144u, new Rational(1, 2000)),
                new KeyValuePair<uint, Rational>(147u, new Rational(1, 2500)),
                new KeyValuePair<uint, Rational>(148u, new Rational(1, 3000)),
                new KeyValuePair<uint, Rational>(149u, new Rational(1, 3200)),
                new KeyValuePair<uint, Rational>(152u, new Rational(1, 4000)),
                new KeyValuePair<uint, Rational>(155u, new Rational(1, 5000)),
                new KeyValuePair<uint, Rational>(156u, new Rational(1, 6000)),
                new KeyValuePair<uint, Rational>(157u, new Rational(1, 6400)),
                new KeyValuePair<uint, Rational>(160u, new Rational(1, 8000))
        };

        /// <summary>
        /// AE時の露出補正のResolver
        /// </summary>
        public static readonly KeyValuePair<uint, Rational>[] ExposureCompensationDescriptionTable =
        {
            new KeyValuePair<uint, Rational>(40u, new Rational(5, 1)),
            new KeyValuePair<uint, Rational>(37u, new Rational(4, 1).Add(2, 3)),
            new KeyValuePair<uint, Rational>(36u, new Rational(4, 1).Add(1, 2)),
            new KeyValuePair<uint, Rational>(35u, new Rational(4, 1).Add(1, 3)),
            new KeyValuePair<uint, Rational>(32u, new Rational(4, 1)),
            new KeyValuePair<uint, Rational>(29u, new Rational(3, 1).Add(2, 3)),
            new KeyValuePair<uint, Rational>(28u, new Rational(3, 1).Add(1, 2)),
            new KeyValuePair<uint, Rational>(27u, new Rational(3, 1).Add(1, 3)),
            new KeyValuePair<uint, Rational>(24u, new Rational(3, 1)),
            new KeyValuePair<uint, Rational>(21u, new Rational(2, 1).Add(2, 3)),
            new KeyValuePair<uint, Rational>(20u, new Rational(2, 1).Add(1, 2)),
            new KeyValuePair<uint, Rational>(19u, new Rational(2, 1).Add(1, 3)),
            new KeyValuePair<uint, Rational>(16u, new Rational(2, 1)),
            new KeyValuePair<uint, Rational>(13u, new Rational(1, 1).Add(2, 3)),
            new KeyValuePair<uint, Rational>(12u, new Rational(1, 1).Add(1, 2)),
            new KeyValuePair<uint, Rational>(11u, new Rational(1, 1).Add(1, 3)),
            new KeyValuePair<uint, Rational>(8u, new Rational(1, 1)),
            new KeyValuePair<uint, Rational>(5u, new Rational(2, 3)),
            new KeyValuePair<uint, Rational>(4u, new Rational(1, 2)),
            new KeyValuePair<uint, Rational>(3u, new Rational(1, 3)),
            new KeyValuePair<uint, Rational>(0u, new Rational()),
            new KeyValuePair<uint, Rational>(253u, new Rational(-1, 3)),
            new KeyValuePair<uint, Rational>(252u, new Rational(-1, 2)),
            new KeyValuePair<uint, Rational>(251u, new Rational(-2, 3)),
            new KeyValuePair<uint, Rational>(248u, new Rational(-1, 1)),
            new KeyValuePair<uint, Rational>(245u, new Rational(-1, 1).Add(-1, 3)),
            new KeyValuePair<uint, Rational>(244u, new Rational(-1, 1).Add(-1, 2)),
            new KeyValuePair<uint, Rational>(243u, new Rational(-1, 1).Add(-2, 3)),
            new KeyValuePair<uint, Rational>(240u, new Rational(-2, 1)),
            new KeyValuePair<uint, Rational>(237u, new Rational(-2, 1).Add(-1, 3)),
            new KeyValuePair<uint, Rational>(236u, new Rational(-2, 1).Add(-1, 2)),
            new KeyValuePair<uint, Rational>(235u, new Rational(-2, 1).Add(-2, 3)),
            new KeyValuePair<uint, Rational>(232u, new Rational(-3, 1)),
            new KeyValuePair<uint, Rational>(229u, new Rational(-3, 1).Add(-1, 3)),
            new KeyValuePair<uint, Rational>(228u, new Rational(-3, 1).Add(-1, 2)),
            new KeyValuePair<uint, Rational>(227u, new Rational(-3, 1).Add(-2, 3)),
            new KeyValuePair<uint, Rational>(224u, new Rational(-4, 1)),
            new KeyValuePair<uint, Rational>(221u, new Rational(-4, 1).Add(-1, 3)),
            new KeyValuePair<uint, Rational>(220u, new Rational(-4, 1).Add(-1, 2)),
            new KeyValuePair<uint, Rational>(219u, new Rational(-4, 1).Add(-2, 3)),
            new KeyValuePair<uint, Rational>(216u, new Rational(-5, 1))
        };
        #endregion

        #region Public Method

        /// <summary>
        /// イベントループメソッド
        /// </summary>
        /// <param name="task"><see cref="Task"/>クラスのタスクインスタンス</param>
        /// <param name="ct"><see cref="CancellationToken"/>クラスインスタンス</param>
        public void DoEventLoop(Task task, CancellationToken ct)
        {
            // A null task is rejected up front because the loop condition reads task.IsCompleted.
            if (task == null)
                throw new ArgumentNullException("task");

            // Counts loop passes from the start of the wait, not from when cancellation was
            // requested; it gates how soon cancellation can take effect.
            uint retryCount = 0;
            // Ends as soon as the task completes by any means, including a fault or cancellation
            // of the task itself, and returns without throwing.
            while (!task.IsCompleted)
            {
                // Cancellation throws only after more than 100 passes, about 10 seconds at 100 ms
                // each. For example, if cancellation is requested on pass 10, the loop keeps
                // pumping until retryCount reaches 101 and then throws OperationCanceledException,
                // unless the task completes first.
                if (ct.IsCancellationRequested)
                    if (retryCount > 100)
                        ct.ThrowIfCancellationRequested();
                // Gives the SDK a chance to dispatch pending events on this thread while the task
                // is waiting.
                this.EdsdkWrapper.EdsGetEvent();
                // Sets the polling interval; together with the 100-pass threshold it fixes the
                // minimum delay before cancellation is honoured.
                Thread.Sleep(100);
                // Incremented on every pass whether or not cancellation was requested, so a token
                // cancelled late in a long wait throws on its next check.
                ++retryCount;
            }
        }

        /// <summary>
        /// イメージオブジェクトからJPEGイメージファイルを取得するメソッド
        /// </summary>
        /// <param name="rawImage">ダウンロード対象のEdsImageインスタンス</param>
        /// <returns>JPEGイメージのファイルパス</returns>
        public string FromEdsDirectoryItemRefToImageFile(IntPtr rawImage)
        {
            // Every SDK call below returns an EdsError, and any value other than EDS_ERR_OK is
            // turned into an EdsException.
            EdsError err;
            // The item info is read first because its Size tells EdsDownload how many bytes to
            // transfer.
            err = this.EdsdkWrapper.EdsGetDirectoryItemInfo(rawImage, out EdsDirectoryItemInfo dirItemInfo);
            if (err != EdsError.EDS_ERR_OK)
                throw new EdsException(err);

            // A new pictures-directory helper is created for each download; no directory state is
            // kept on this class.
            ApplicationPicturesDirectory picturesDirectory = new ApplicationPicturesDirectory();

            // ReductionPictures runs before the new file name is made, so the directory is
            // prepared ahead of each capture.
            picturesDirectory.ReductionPictures();

            // The target path comes from the directory helper with the JPEG format, and the method
            // returns it to the caller.
            var urlImgFile = picturesDirectory.CreateImageFileName(ImageFormat.Jpeg);
            // Logs the path at info level, so every saved JPEG location ends up in the application
            // log.
            this._logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Captured image path {0}", urlImgFile));

            // Creates an SDK file stream on the target path; CreateAlways replaces any file
            // already at that path.
            err = this.EdsdkWrapper.EdsCreateFileStreamEx(
                        urlImgFile,
                        FileCreateDisposition.CreateAlways,
                        Access.ReadWrite,
                        out IntPtr jpegImageStreamRef);
            // If the stream cannot be created, the method throws before the try block, so there is
            // no stream reference to release.
            if (err != EdsError.EDS_ERR_OK)
                throw new EdsException(err);

            // From here on the file stream reference exists, and the finally block releases it on
            // success and on every exception.
            try
            {
                // Transfers dirItemInfo.Size bytes from the camera item directly into the file
                // stream.
                err = this.EdsdkWrapper.EdsDownload(rawImage, dirItemInfo.Size, jpegImageStreamRef);
                if (err != EdsError.EDS_ERR_OK)
                    throw new EdsException(err);

                // Download completion is signalled only after a successful transfer; a failed
                // transfer throws and skips this call.
                err = this.EdsdkWrapper.EdsDownloadComplete(rawImage);
                if (err != EdsError.EDS_ERR_OK)
                    throw new EdsException(err);

                // The path is returned from inside try, so the finally block still releases the
                // stream before the caller receives it. The rawImage reference is never released
                // here.
                return urlImgFile;
            }
            finally
            {
                // Releasing the SDK stream lets the SDK finish with the written file.
                this.EdsdkWrapper.EdsRelease(jpegImageStreamRef);
            }
        }

        /// <summary>
        /// Downloads the same kind of directory item as the JPEG method, but routes the bytes
        /// through an SDK memory stream and writes them to a .bin file with File.WriteAllBytes. It
        /// logs at debug level instead of info.
        /// </summary>
        public string FromEdsDirectoryItemRefToRawImageFile(IntPtr rawImage)
        {
            // Error handling matches the JPEG method: any EdsError other than EDS_ERR_OK becomes
            // an EdsException.
            EdsError err;
            // The item's Size is needed as the byte count for EdsDownload below.
            err = this.EdsdkWrapper.EdsGetDirectoryItemInfo(rawImage, out EdsDirectoryItemInfo dirItemInfo);
            if (err != EdsError.EDS_ERR_OK)
                throw new EdsException(err);

            // A new directory helper is created for each call, as in the JPEG method.
            ApplicationPicturesDirectory picturesDirectory = new ApplicationPicturesDirectory();

            // The directory is prepared before the name is generated, in the same order as the
            // JPEG path.
            picturesDirectory.ReductionPictures();

            // Path.ChangeExtension replaces whatever extension the generated JPEG name carries
            // with .bin and keeps the rest of the name.
            var urlImgFile = Path.ChangeExtension(picturesDirectory.CreateImageFileName(ImageFormat.Jpeg), ".bin");
            // Only a debug-level log, unlike the info log in the JPEG method.
            this._logger.LogDebug(string.Format(CultureInfo.InvariantCulture, "Captured image path {0}", urlImgFile));


            // A memory stream created with size 0 is filled by EdsDownload, so no buffer size has
            // to be known in advance.
            err = this.EdsdkWrapper.EdsCreateMemoryStream(0, out IntPtr memoryStreamRef);
            // If this fails, the method throws before the try block and there is no stream
            // reference to release.
            if (err != EdsError.EDS_ERR_OK)
                throw new EdsException(err);

            // The finally block releases the memory stream on success and on every exception
            // thrown below, including the file write.
            try
            {
                // Transfers dirItemInfo.Size bytes from the camera item into the memory stream.
                err = this.EdsdkWrapper.EdsDownload(rawImage, dirItemInfo.Size, memoryStreamRef);
                // A failed transfer throws here, so EdsDownloadComplete is never called for it.
                if (err != EdsError.EDS_ERR_OK)
                    throw new EdsException(err);

                // Completion is signalled before the stream is read back, so the camera-side
                // transfer is finished before any local file I/O.
                err = this.EdsdkWrapper.EdsDownloadComplete(rawImage);
                // Any error other than EDS_ERR_OK aborts the method before the length is read.
                if (err != EdsError.EDS_ERR_OK)
                    throw new EdsException(err);
                // Marks the end of the camera transfer in the debug log.
                this._logger.LogDebug("DownloadComplete");

                // ストリームの長さの取得
                err = this.EdsdkWrapper.EdsGetLength(memoryStreamRef, out ulong data_stream_length);
                // A failed length query throws before any unmanaged buffer is allocated.
                if (err != EdsError.EDS_ERR_OK)
                    throw new EdsException(err);

                // ストリームの開始位置に移動
                err = this.EdsdkWrapper.EdsSeek(memoryStreamRef, 0, Edsdk.SeekOrigin.Begin);
                // The read must start at offset 0 because the download leaves the stream position
                // after the written data.
                if (err != EdsError.EDS_ERR_OK)
                    throw new EdsException(err);

                // 受け取り用の配列確保
                IntPtr data_buffer = Marshal.AllocHGlobal((int)data_stream_length);

                // The unmanaged buffer from AllocHGlobal is freed in the finally block even if the
                // copy or the file write throws.
                try
                {
                    // ストリームを配列に読み込む
                    err = this.EdsdkWrapper.EdsRead(memoryStreamRef, data_stream_length, data_buffer, out ulong read_length);
                    // The managed array is sized by the count actually read, not by the stream
                    // length, so only bytes delivered by EdsRead are written.
                    byte[] bytes = new byte[read_length];
                    // Copies read_length bytes from the unmanaged buffer into the managed array.
                    Marshal.Copy(data_buffer, bytes, 0, (int)read_length);
                    // WriteAllBytes creates the .bin file or overwrites an existing one with
                    // exactly these bytes.
                    File.WriteAllBytes(urlImgFile, bytes);
                    // Logged only after the file has been written.
                    this._logger.LogDebug("DecodeComplete");
                }
                finally
                {
                    // Frees the unmanaged buffer; the managed copy has already been written, so
                    // nothing still points into it.
                    Marshal.FreeHGlobal(data_buffer);
                }
                // Returning inside the outer try still runs the SDK stream release before the
                // caller gets the path.
                return urlImgFile;
            }
            finally
            {
                // Releases the memory stream reference on both the normal and the exception path.
                this.EdsdkWrapper.EdsRelease(memoryStreamRef);
            }
        }

        /// <summary>
        /// Downloads one live-view frame from the camera ref and returns it as a MemoryStream. Any
        /// SDK call that fails gives null instead of an exception.
        /// </summary>
        public Stream CreateLiveViewImageStream(IntPtr rawCamera)
        {
            // Collects each SDK reference as it is created, so the finally block releases only
            // those that actually exist.
            var references = new List<IntPtr>();
            // Stays null until the copy succeeds; every early return of null happens before it is
            // set.
            byte[] bytes = null;
            // Any return of null inside this block still runs the finally block, so references
            // created before the failure are released.
            try
            {
                // The memory stream starts at size 0 and is filled by the live-view download.
                if (this.EdsdkWrapper.EdsCreateMemoryStream(0, out IntPtr stream) != EdsError.EDS_ERR_OK)
                    return null;
                // Added only after creation succeeds, so the finally block never releases a
                // reference that was never created.
                references.Add(stream);

                // The live-view image reference is bound to the memory stream, so downloading the
                // frame fills that stream.
                if (this.EdsdkWrapper.EdsCreateEvfImageRef(stream, out IntPtr evfImageRef) != EdsError.EDS_ERR_OK)
                    return null;
                // Tracked for release in the same way as the stream.
                references.Add(evfImageRef);

                // Pulls the current live-view frame from the camera into the bound stream.
                if (this.EdsdkWrapper.EdsDownloadEvfImage(rawCamera, evfImageRef) != EdsError.EDS_ERR_OK)
                    return null;

                // The pointer to the stream's data is read while the stream is still held; the
                // finally block releases it afterwards.
                if (this.EdsdkWrapper.EdsGetPointer(stream, out IntPtr pointer) != EdsError.EDS_ERR_OK)
                    return null;

                // The length gives the number of bytes to copy from that pointer.
                if (this.EdsdkWrapper.EdsGetLength(stream, out var length) != EdsError.EDS_ERR_OK)
                    return null;

                // The managed array is sized to the full stream length.
                bytes = new byte[length];
                // Copying into managed memory before the references are released means the
                // returned stream does not depend on SDK memory.
                Marshal.Copy(pointer, bytes, 0, bytes.Length);
            }
            finally
            {
                // Releases every tracked reference in the order it was created, on success and on
                // every early return.
                foreach (var item in references)
                    this.EdsdkWrapper.EdsRelease(item);
            }
            // Reached only when the copy succeeded, so bytes is non-null here and the caller gets
            // a stream over the managed copy.
            return new MemoryStream(bytes);
        }
        #endregion
    }
}
