/*
 * Controls one camera through the SDK wrapper. The constructor reads the camera's name. Connect
 * opens a session, registers the object event handler and sends shots to the PC. A capture sends
 * the take-picture command and pumps SDK events until OnObjectEvent hands it the directory item
 * the camera asks to transfer, so Connect must come before any capture. Live view polls frames on
 * the calling thread until cancelled. Property methods map between SDK codes and values through
 * the helper's tables, and Check turns every result other than OK into an EdsException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EdsdkLib;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Utilities;
using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// カメラSDKで制御するカメラ(SDKのカメラリストから得た生のカメラ参照を持つ)
    /// </summary>
    public class EdsCamera : ICamera, IDisposable
    {
        #region 定数

        /// <summary>
        /// About 30 live view frames per second, as the file camera.
        /// </summary>
        private const int LiveViewIntervalMilliSeconds = 33;

        #endregion 定数

        #region フィールド

        /// <summary>
        /// Every SDK call goes through this wrapper, and the internal constructor can be given a
        /// different implementation.
        /// </summary>
        private readonly IEdsdkWrapper _edsdkWrapper;
        private readonly EdsCameraHelper _edsCameraHelper;
        private readonly ILogger _logger;

        /// <summary>
        /// Kept in a field so the delegate lives as long as the SDK may call it.
        /// </summary>
        private readonly EdsObjectEventHandler _objectEventHandler;

        /// <summary>
        /// The capture in progress, completed with the directory item the camera asks to transfer.
        /// </summary>
        private TaskCompletionSource<IntPtr> _transferRequest;

        /// <summary>
        /// Makes Dispose idempotent, so the raw camera is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rawCamera">SDKのカメラ参照(このインスタンスが解放する)</param>
        public EdsCamera(nint rawCamera) : this(rawCamera, new EdsdkWrapper())
        {
        }

        /// <summary>
        /// 依存オブジェクトを引数にとるコンストラクタ
        /// </summary>
        internal EdsCamera(nint rawCamera, IEdsdkWrapper edsdkWrapper)
        {
            RawCamera = rawCamera;
            _edsdkWrapper = edsdkWrapper ?? throw new ArgumentNullException(nameof(edsdkWrapper));
            _edsCameraHelper = new EdsCameraHelper(_edsdkWrapper);
            _logger = LoggerFactory.GetLoggerInstance();
            // The method group is converted to a delegate once, and Connect registers this same
            // instance.
            _objectEventHandler = OnObjectEvent;

            // The device description is readable without a session.
            Check(_edsdkWrapper.EdsGetDeviceInfo(rawCamera, out EdsDeviceInfo deviceInfo));
            CameraName = deviceInfo.szDeviceDescription;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// SDKのカメラ参照
        /// </summary>
        public nint RawCamera { get; }

        /// <summary>
        /// Read once at construction from the device description and never refreshed.
        /// </summary>
        public string CameraName { get; }

        /// <summary>
        /// Read from the camera each time, so the camera must be connected.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // Throws EdsException when the property cannot be read, for example without an
                // open session.
                Check(_edsdkWrapper.EdsGetPropertyData(RawCamera, PropId.BodyIDEx, 0, out string serialNumber));
                return serialNumber;
            }
        }

        #endregion プロパティ

        #region イベント

        /// <summary>
        /// Raised on the thread running the live view loop, once for each frame the helper returns;
        /// with no subscriber the frame is dropped.
        /// </summary>
        public event EventHandler<GotLiveViewFrameEventArgs> GotLiveViewFrame;

        #endregion イベント

        #region メソッド

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            // The flag is set before the release, so a repeated call returns without releasing
            // again.
            _disposed = true;
            _edsdkWrapper.EdsRelease(RawCamera);
        }

        /// <summary>
        /// セッションを開き、撮影画像をPCへ転送するよう設定する
        /// </summary>
        public void Connect()
        {
            _logger.LogDebug(nameof(Connect));
            // A failure throws here, before any handler is registered or property is set.
            Check(_edsdkWrapper.EdsOpenSession(RawCamera));
            // All object events come to OnObjectEvent, which releases every reference that no
            // waiting capture takes.
            Check(_edsdkWrapper.EdsSetObjectEventHandler(RawCamera, ObjectEvent.All, _objectEventHandler, IntPtr.Zero));
            // The camera saves shots to the host; capture depends on the transfer request that
            // follows each shot.
            SetPropertyData(PropId.SaveTo, (uint)SaveTo.Host);
            // Saving to the host needs the free space the PC offers; this announces plenty.
            Check(_edsdkWrapper.EdsSetCapacity(RawCamera, new EdsCapacity { NumberOfFreeClusters = 0x7FFFFFFF, BytesPerSector = 0x1000, Reset = 1 }));
        }

        public void Disconnect()
        {
            _logger.LogDebug(nameof(Disconnect));
            // Only the session is closed; the raw reference is released by Dispose.
            Check(_edsdkWrapper.EdsCloseSession(RawCamera));
        }

        public Task<string> CaptureImageFileNameAsync(CancellationToken ct)
        {
            // Runs the blocking capture on a task. The token goes both to StartNew, so a task
            // cancelled before it starts never runs, and to the event loop.
            return Task.Factory.StartNew(() => CaptureImageFileName(_edsCameraHelper.FromEdsDirectoryItemRefToImageFile, ct), ct);
        }

        public Task<string> CaptureRawImageFileNameAsync(CancellationToken ct)
        {
            // Same capture path as the JPEG version; only the helper method that downloads the
            // directory item differs.
            return Task.Factory.StartNew(() => CaptureImageFileName(_edsCameraHelper.FromEdsDirectoryItemRefToRawImageFile, ct), ct);
        }

        /// <summary>
        /// 撮影して、カメラが転送を求めた画像をダウンロードする
        /// </summary>
        private string CaptureImageFileName(Func<IntPtr, string> download, CancellationToken ct)
        {
            // Stored in the field before the command is sent, so OnObjectEvent, running during the
            // event loop, can complete it.
            var transferRequest = new TaskCompletionSource<IntPtr>();
            _transferRequest = transferRequest;
            // A failed command throws here, before any waiting.
            Check(_edsdkWrapper.EdsSendCommand(RawCamera, CameraCommand.TakePicture, 0));

            // The transfer request arrives through the object event, which fires only while the
            // SDK's events are pumped.
            _edsCameraHelper.DoEventLoop(transferRequest.Task, ct);
            // Result blocks until OnObjectEvent has set the directory item.
            IntPtr directoryItem = transferRequest.Task.Result;
            try
            {
                return download(directoryItem);
            }
            finally
            {
                // Released even when the download throws. OnObjectEvent skipped its own release
                // for this reference when it handed it over.
                _edsdkWrapper.EdsRelease(directoryItem);
            }
        }

        /// <summary>
        /// The SDK calls this for each object event; it reports OK in every case.
        /// </summary>
        private EdsError OnObjectEvent(ObjectEvent inEvent, IntPtr inRef, IntPtr inContext)
        {
            // The capture that waits for the picture takes over the reference; others are released.
            if (inEvent == ObjectEvent.DirItemRequestTransfer && _transferRequest?.TrySetResult(inRef) == true)
            {
                return EdsError.EDS_ERR_OK;
            }
            // A zero reference has nothing to release.
            if (inRef != IntPtr.Zero)
            {
                _edsdkWrapper.EdsRelease(inRef);
            }
            return EdsError.EDS_ERR_OK;
        }

        /// <summary>
        /// Blocks the calling thread until ct is cancelled, decoding each frame into a WPF image.
        /// </summary>
        public void LiveViewBitmapImage(CancellationToken ct)
        {
            LiveView(stream =>
            {
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the stream is disposed at the end of the loop pass.
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                // Frozen so handlers can use the frame from threads other than this loop's.
                bitmapImage.Freeze();
                GotLiveViewFrame?.Invoke(this, new GotLiveViewFrameEventArgs(bitmapImage));
            }, ct);
        }

        /// <summary>
        /// Same loop, but the frames are System.Drawing bitmaps that are valid only while the
        /// handlers run.
        /// </summary>
        public void LiveViewBitmap(CancellationToken ct)
        {
            LiveView(stream =>
            {
                // Disposed as soon as the handlers return, so a handler that keeps the frame must
                // copy it first.
                using (var bitmap = new System.Drawing.Bitmap(stream))
                {
                    GotLiveViewFrame?.Invoke(this, new GotLiveViewFrameEventArgs(bitmap));
                }
            }, ct);
        }

        /// <summary>
        /// ライブビュー画像をPCへ出力させ、キャンセルされるまでフレームを渡す
        /// </summary>
        private void LiveView(Action<Stream> raiseFrame, CancellationToken ct)
        {
            // Sending output to the PC starts live view. If this throws, the loop and the restore
            // in finally are both skipped.
            SetPropertyData(PropId.Evf_OutputDevice, (uint)EvfOutputDevice.PC);
            try
            {
                // Cancellation is checked only between frames, so it takes effect after at most
                // one sleep and one frame.
                while (!ct.IsCancellationRequested)
                {
                    // The sleep paces the loop; with 33 ms plus the fetch time, the rate is at
                    // most about 30 frames per second.
                    Thread.Sleep(LiveViewIntervalMilliSeconds);
                    // Frames fail until the camera has started live view; those are skipped.
                    using (Stream stream = _edsCameraHelper.CreateLiveViewImageStream(RawCamera))
                    {
                        // A null stream means there is no frame this pass; the loop tries again
                        // after the next sleep.
                        if (stream != null)
                        {
                            raiseFrame(stream);
                        }
                    }
                }
            }
            finally
            {
                // Turns PC output off when the loop ends or a handler throws. The result is not
                // passed to Check, so this step never throws.
                _edsdkWrapper.EdsSetPropertyData(RawCamera, PropId.Evf_OutputDevice, 0, sizeof(uint), (uint)EvfOutputDevice.None);
            }
        }

        public void SetExposureCompensation(Rational expotrureCompensation)
        {
            // The value must be in the table; otherwise ToCode throws ArgumentOutOfRangeException
            // and nothing is sent.
            SetPropertyData(PropId.ExposureCompensation, ToCode(EdsCameraHelper.ExposureCompensationDescriptionTable, expotrureCompensation));
        }

        public Rational FetchExposureCompensation()
        {
            // A code that the table does not list throws EdsException with InvalidParameter.
            return ToValue(EdsCameraHelper.ExposureCompensationDescriptionTable, GetPropertyData(PropId.ExposureCompensation));
        }

        /// <summary>
        /// Live view shows the camera's exposure compensation, so this sets that.
        /// </summary>
        public void UpdataLiveViewExposureCompensation(Rational exposureCompensation)
        {
            SetExposureCompensation(exposureCompensation);
        }

        /// <summary>
        /// ライブビューのISO感度を変更する
        /// </summary>
        /// <param name="isoValue">ISO感度(0はAuto)</param>
        public void UpdateLiveViewIsoValue(int isoValue)
        {
            // An ISO value that the table does not list throws before anything reaches the camera.
            SetPropertyData(PropId.ISOSpeed, ToCode(EdsCameraHelper.IsoSpeedDescriptionTable, isoValue));
        }

        public int FetchIsoSpeed()
        {
            return ToValue(EdsCameraHelper.IsoSpeedDescriptionTable, GetPropertyData(PropId.ISOSpeed));
        }

        public void SetIsoSpeed(int value)
        {
            // Identical to UpdateLiveViewIsoValue.
            UpdateLiveViewIsoValue(value);
        }

        /// <summary>
        /// カメラが現在受け付けるISO感度の一覧
        /// </summary>
        public int[] FetchValidIsoSpeedProperties()
        {
            return FetchValidValues(PropId.ISOSpeed, EdsCameraHelper.IsoSpeedDescriptionTable);
        }

        public void SetLargeJpegImageMode()
        {
            SetPropertyData(PropId.ImageQuality, (uint)ImageQuality.LargeJpegFine);
        }

        public void SetWhiteBalance(WhiteBalance value)
        {
            // The enum's numeric value is sent unchanged, so its numbers must match the camera's
            // codes.
            SetPropertyData(PropId.WhiteBalance, (uint)value);
        }

        /// <summary>
        /// カメラが現在受け付ける絞り値の一覧
        /// </summary>
        public double[] FetchValidApertureValueProperties()
        {
            return FetchValidValues(PropId.Av, EdsCameraHelper.AVDescriptionTable);
        }

        /// <summary>
        /// カメラが現在受け付けるシャッター速度の一覧
        /// </summary>
        public Rational[] FetchValidShutterSpeedProperties()
        {
            return FetchValidValues(PropId.Tv, EdsCameraHelper.TVDescriptionTable);
        }

        /// <summary>
        /// Codes the tables do not list are left out.
        /// </summary>
        private T[] FetchValidValues<T>(PropId propertyId, KeyValuePair<uint, T>[] table)
        {
            // The description lists the codes valid in the camera's current mode; only the first
            // NumElements entries count.
            Check(_edsdkWrapper.EdsGetPropertyDesc(RawCamera, propertyId, out EdsPropertyDesc desc));
            // Keeps the camera's order. For example, codes A, X, B with X missing from the table
            // give the values for A and B; a code listed twice in the table yields both values.
            return desc.PropDesc.Take(desc.NumElements)
                .SelectMany(code => table.Where(record => record.Key == (uint)code))
                .Select(record => record.Value)
                .ToArray();
        }

        private static uint ToCode<T>(KeyValuePair<uint, T>[] table, T value)
        {
            // The first record whose value is equal wins, so when two codes share a value the
            // earlier code is sent.
            foreach (var record in table.Where(record => Equals(record.Value, value)))
            {
                return record.Key;
            }
            throw new ArgumentOutOfRangeException(nameof(value));
        }

        private static T ToValue<T>(KeyValuePair<uint, T>[] table, uint code)
        {
            // The first record with this code wins.
            foreach (var record in table.Where(record => record.Key == code))
            {
                return record.Value;
            }
            throw new EdsException(EdsError.InvalidParameter);
        }

        private uint GetPropertyData(PropId propertyId)
        {
            // Properties are read as a 32-bit code at parameter 0.
            Check(_edsdkWrapper.EdsGetPropertyData(RawCamera, propertyId, 0, out uint value));
            return value;
        }

        private void SetPropertyData(PropId propertyId, uint value)
        {
            // Every property here is written as a 4-byte unsigned code at parameter 0.
            Check(_edsdkWrapper.EdsSetPropertyData(RawCamera, propertyId, 0, sizeof(uint), value));
        }

        private static void Check(EdsError err)
        {
            if (err != EdsError.EDS_ERR_OK)
            {
                throw new EdsException(err);
            }
        }

        #endregion メソッド
    }
}
