/*
 * Serves a camera interface from a queue of image file paths instead of hardware. Each capture
 * sleeps briefly, checks cancellation, dequeues the next path and returns it if the file exists.
 * Exposure-related settings are kept in plain fields or only validated, and Connect and Disconnect
 * toggle a flag that capture requires. Live view runs a loop on the caller's thread, drawing a
 * bouncing-ball frame about every 33 ms and raising GotLiveViewFrame with it. Construction fixes
 * the file queue, AddImage appends to it, and Dispose clears it.
 */
namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using EdsdkLib;
    using static EdsdkLib.Edsdk;
    using MultiProjectionAutoAlignment.Logger;
    using MultiProjectionAutoAlignment.Utilities;
    using Timer = System.Timers.Timer;

    /// <summary>
    /// ファイル形式で保存されているイメージを配るカメラ
    /// </summary>
    public class FileCamera : ICamera, IDisposable
    {
        /// <summary>
        /// FileCameraのインスタンスを作成するStaticメソッド
        /// </summary>
        /// <remarks>
        /// 外部向けにはこちらの手法を継続する
        /// </remarks>
        /// <returns>FileCameraのインスタンス</returns>
        public static FileCamera CreateCameraForTest()
        {
            // Starts with an empty queue, so captures throw FileOpenError until AddImage supplies
            // paths.
            return new FileCamera("FILECAMERA001", "dummy");
        }

        /// <summary>
        /// ロガー
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private FileCamera(string serialNumber, string name)
            : this(serialNumber, name, Array.Empty<string>())
        {
            // The chained public constructor does not set image quality, which stays at the enum's
            // default value. This constructor overrides it to Lrmjf.
            this._imageQuality = ImageQuality.Lrmjf;
        }

        /// <summary>
        /// ファイルが返ってくるキューを定義する。
        /// </summary>
        /// <param name="serialNumber">シリアル</param>
        /// <param name="name">カメラ名</param>
        /// <param name="files">格納しているファイルパス</param>
        public FileCamera(string serialNumber, string name, IEnumerable<string> files)
        {
            // The serial number and the name are both required. A null for either throws before
            // the queue is created.
            this._serialNumber = serialNumber ?? throw new ArgumentNullException(nameof(serialNumber));
            this.CameraName = name ?? throw new ArgumentNullException(nameof(name));

            if (files == null)
            {
                throw new ArgumentNullException(nameof(files));
            }

            // The queue takes the paths in enumeration order, and each capture consumes exactly
            // one, first in first out.
            this._images = new Queue<string>(files);
            this._logger = LoggerFactory.GetLoggerInstance();
        }

        #region サポートされる画像ファイルを指定できるようにする
        /// <summary>
        /// 画像ファイルのパスをと追加する。
        /// </summary>
        /// <param name="file">画像ファイルのパス</param>
        /// <remarks>
        /// 指定できるファイルのフォーマットは予め決められている。
        /// </remarks>
        public void AddImage(string file)
        {
            // An empty string is turned into null, and null is also enqueued as given. Either kind
            // of entry keeps its place in the queue and makes the capture that reaches it throw
            // FileOpenError.
            if (string.IsNullOrEmpty(file))
            {
                file = null;
            }

            this._images.Enqueue(file);
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Pending capture results. Entries may be null or point to missing files; those are
        /// rejected only when dequeued.
        /// </summary>
        private Queue<string> _images;
        /// <summary>
        /// The live view loops sleep this many milliseconds per frame, so 1000 / 33 gives roughly
        /// 30 frames per second before drawing time.
        /// </summary>
        private const int _liveViewIntervalMilliSeconds = 33;

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~FileCamera()
        {
            // The finalizer passes false, so it only marks the object disposed and does not touch
            // the queue.
            this.Dispose(false);
        }

        /// <summary>
        /// シリアルを表す文字列
        /// </summary>
        private readonly string _serialNumber;

        /// <summary>
        /// 解放状態を表現する。
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// 画像品質
        /// </summary>
        private ImageQuality _imageQuality;

        /// <summary>
        /// 接続状態を表現する。
        /// </summary>
        private bool _connected;

        /// <summary>
        /// リソースを開放する
        /// </summary>
        /// <param name="disposing">Dispose経由運の時、true </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the queue is cleared at most once.
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
            if (!disposing)
            {
                return;
            }

            // After clearing, the queue count is zero, so a later capture throws FileOpenError.
            this._images.Clear();
        }

        /// <summary>
        /// このカメラ機器のインスタンスを破棄する
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose has already done the cleanup, so the finalizer no longer needs to run.
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// 画像サイズ
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private readonly System.Drawing.Size _liveViewImageSize = new System.Drawing.Size(width: 960, height: 640);

        /// <summary>
        /// 光彩量
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private double _apertureValue = 2.8;

        /// <summary>
        /// 対応している絞り値の一覧
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private double[] _apertureValueProperties = new double[] { 2.8, 3.2, 3.5, 4.0, 4.5, 5.0, 5.6, 6.3, 7.1, 8.0, 9.0, 10.0, 11.0, 13.0, 14.0, 16.0, 18.0, 20.0, 22.0 };
        /// <summary>
        /// The initial ISO value is one of the entries in the supported list below. SetIsoSpeed
        /// does not check new values against that list.
        /// </summary>
        private int _isoSpeed = 100;

        /// <summary>
        /// 対応しているISO感度の一覧
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private int[] _isoSpeedProperties = new int[]
            {
                0,
                100,
                125,
                160,
                200,
                250,
                320,
                400,
                500,
                640,
                800,
                1000,
                1250,
                1600,
                2000,
                2500,
                3200,
                4000,
                5000,
                6400,
                8000,
                10000,
                12800,
                25600
            };

        /// <summary>
        /// 露光時間
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private Rational _shutterSpeed = new Rational(1, 100);

        /// <summary>
        /// 対応している露光時間の一覧
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private Rational[] _shutterSpeedProperties = new Rational[]
            {
                new Rational(30, 1),
                new Rational(25, 1),
                new Rational(20, 1),
                new Rational(15, 1),
                new Rational(13, 1),
                new Rational(10, 1),
                new Rational(8, 1),
                new Rational(6, 1),
                new Rational(5, 1),
                new Rational(4, 1),
                new Rational(16, 5),
                new Rational(3, 1),
                new Rational(5, 2),
                new Rational(2, 1),
                new Rational(8, 5),
                new Rational(3, 2),
                new Rational(13, 10),
                new Rational(1, 1),
                new Rational(4, 5),
                new Rational(7, 10),
                new Rational(3, 5),
                new Rational(1, 2),
                new Rational(2, 5),
                new Rational(3, 10),
                new Rational(1, 4),
                new Rational(1, 5),
                new Rational(1, 6),
                new Rational(1, 8),
                new Rational(1, 10),
                new Rational(1, 13),
                new Rational(1, 15),
                new Rational(1, 20),
                new Rational(1, 25),
                new Rational(1, 30),
                new Rational(1, 40),
                new Rational(1, 45),
                new Rational(1, 50),
                new Rational(1, 60),
                new Rational(1, 80),
                new Rational(1, 90),
                new Rational(1, 100),
                new Rational(1, 125),
                new Rational(1, 160),
                new Rational(1, 180),
                new Rational(1, 200),
                new Rational(1, 250),
                new Rational(1, 320),
                new Rational(1, 350),
                new Rational(1, 400),
                new Rational(1, 500),
                new Rational(1, 640),
                new Rational(1, 750),
                new Rational(1, 800),
                new Rational(1, 1000),
                new Rational(1, 1250),
                new Rational(1, 1500),
                new Rational(1, 1600),
                new Rational(1, 2000),
                new Rational(1, 2500),
                new Rational(1, 3000),
                new Rational(1, 3200),
                new Rational(1, 4000),
                new Rational(1, 5000),
                new Rational(1, 6000),
                new Rational(1, 6400),
                new Rational(1, 8000)
            };

        /// <summary>
        /// ホワイトバランス
        /// </summary>
        /// <remarks>
        /// 自動調整用簡易実装でもあるので、固定値で実装する
        /// </remarks>
        private WhiteBalance _whiteBalance = WhiteBalance.Cloudy;

        /// <inheritdoc/>
        public string CameraName { get; private set; }

        /// <inheritdoc/>
        public string SerialNumber
        {
            get
            {
                return this._serialNumber;
            }
        }

        /// <inheritdoc/>
        public double FetchApertureValue()
        {
            return this._apertureValue;
        }

        /// <inheritdoc/>
        public void SetApertureValue(double value)
        {
            this._apertureValue = value;
        }

        /// <inheritdoc/>
        public double[] FetchValidApertureValueProperties()
        {
            // The array is cloned, so a caller can change the returned array without altering this
            // table. The ISO and shutter lists are returned the same way, and the Rational entries
            // in the shutter clone are shared references.
            return (double[])this._apertureValueProperties.Clone();
        }

        /// <inheritdoc/>
        public int FetchIsoSpeed()
        {
            return this._isoSpeed;
        }

        /// <inheritdoc/>
        public void SetIsoSpeed(int value)
        {
            this._isoSpeed = value;
        }

        /// <inheritdoc/>
        public int[] FetchValidIsoSpeedProperties()
        {
            return (int[])this._isoSpeedProperties.Clone();
        }

        /// <inheritdoc/>
        public Rational FetchShutterSpeed()
        {
            return this._shutterSpeed;
        }

        /// <inheritdoc/>
        public void SetShutterSpeed(Rational value)
        {
            // Null is rejected, but any non-null value is stored without checking it against the
            // supported list.
            this._shutterSpeed = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <inheritdoc/>
        public Rational[] FetchValidShutterSpeedProperties()
        {
            return (Rational[])this._shutterSpeedProperties.Clone();
        }

        /// <inheritdoc/>
        public EdsdkLib.Edsdk.ImageQuality FetchImageQuality()
        {
            return this._imageQuality;
        }

        /// <inheritdoc/>
        public void SetImageQuality(EdsdkLib.Edsdk.ImageQuality value)
        {
            this._imageQuality = value;
        }

        // <inheritdoc />
        public void SetLargeJpegImageMode()
        {
            // The JPEG mode setters only change the stored quality value through SetImageQuality.
            this.SetImageQuality(ImageQuality.LargeJpegFine);
        }

        // <inheritdoc />
        public void SetMiddleJpegImageMode()
        {
            this.SetImageQuality(ImageQuality.MiddleJpegFine);
        }

        // <inheritdoc />
        public void SetSmallJpegImageMode()
        {
            this.SetImageQuality(ImageQuality.SmallJpegFine);
        }

        /// <inheritdoc/>
        public void SetExposureCompensation(Rational value)
        {
            // The value is only validated: null throws ArgumentNullException, and a value not in
            // the exposure compensation table throws ArgumentOutOfRangeException. Nothing is
            // stored, so FetchExposureCompensation does not reflect it.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            else if (!EdsCameraHelper.ExposureCompensationDescriptionTable.Where(record => value == record.Value).Any())
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        /// <inheritdoc/>
        public Rational FetchExposureCompensation()
        {
            // A new zero-over-one Rational is returned on every call.
            return new Rational(0, 1);
        }

        /// <inheritdoc/>
        public void SetMeteringMode(MeteringMode value)
        {
            // Enum.IsDefined rejects integers cast to the enum that match no named member. A
            // defined value is accepted and not kept. SetAEModeSelect follows the same rule.
            if (!Enum.IsDefined(typeof(MeteringMode), value))
            {
                throw new EdsException(EdsError.InvalidParameter);
            }
        }

        /// <inheritdoc/>
        public void SetAEModeSelect(AEMode value)
        {
            if (!Enum.IsDefined(typeof(AEMode), value))
            {
                throw new EdsException(EdsError.InvalidParameter);
            }
        }

        /// <inheritdoc/>
        public WhiteBalance FetchWhiteBalance()
        {
            return this._whiteBalance;
        }

        /// <inheritdoc/>
        public void SetWhiteBalance(WhiteBalance value)
        {
            this._whiteBalance = value;
        }

        /// <inheritdoc/>
        public void Connect()
        {
            this._logger.LogDebug(
                nameof(this.Connect),
                nameof(this.Connect),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());

            // Connect and Disconnect must alternate. Connecting twice throws InternalError, and
            // disconnecting while not connected throws CommDisconnected.
            if (this._connected)
            {
                throw new EdsException(EdsError.InternalError);
            }

            this._connected = true;
        }

        // <inheritdoc />
        public void Disconnect()
        {
            this._logger.LogDebug(
                nameof(this.Disconnect),
                nameof(this.Disconnect),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());

            if (!this._connected)
            {
                throw new EdsException(EdsError.CommDisconnected);
            }

            this._connected = false;
        }

        // <inheritdoc />
        public Task<string> CaptureImageFileNameAsync(CancellationToken ct)
        {
            // Both async variants run the same synchronous capture on a task, so the RAW variant
            // returns the same kind of queued path. If the token is already canceled when StartNew
            // is called, the task ends canceled without running the capture.
            return Task.Factory.StartNew(() => this.CaptureImageFileName(ct), ct);
        }

        /// <inheritdoc/>
        public Task<string> CaptureRawImageFileNameAsync(CancellationToken ct)
        {
            return Task.Factory.StartNew(() => this.CaptureImageFileName(ct), ct);
        }

        /// <inheritdoc/>
        private string CaptureImageFileName(CancellationToken ct)
        {
            // Capturing requires a prior Connect, otherwise it throws CommDisconnected before any
            // wait.
            if (!this._connected)
            {
                throw new EdsException(EdsError.CommDisconnected);
            }

            // Cancellation is checked only after the 200 ms sleep. A canceled capture throws
            // before dequeuing, so the queue keeps its next entry.
            Thread.Sleep(200);
            ct.ThrowIfCancellationRequested();

            string file;

            // An empty queue throws without changing anything.
            if (this._images.Count == 0)
            {
                throw new EdsException(EdsError.FileOpenError);
            }

            // The entry is dequeued before the null and existence checks. A bad entry is therefore
            // used up, and the next capture moves on to the following path.
            file = this._images.Dequeue();
            if (string.IsNullOrEmpty(file))
            {
                throw new EdsException(EdsError.FileOpenError);
            }

            if (!File.Exists(file))
            {
                throw new EdsException(EdsError.FileOpenError);
            }

            // The generated file name appears only in the log message; the method returns the
            // queued path.
            ApplicationPicturesDirectory picturesDirectory = new ApplicationPicturesDirectory();

            this._logger.LogInfo(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Captured image path {0} instead {1}",
                    file,
                    picturesDirectory.CreateImageFileName(System.Drawing.Imaging.ImageFormat.Jpeg)),
                nameof(this.CaptureImageFileName),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());

            this._logger.LogInfo(
                string.Format(CultureInfo.InvariantCulture, "Captured image path {0}", file),
                nameof(this.CaptureImageFileName),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());

            return file;
        }

        #region LiveView系

        /// <inheritdoc/>
        public event EventHandler<GotLiveViewFrameEventArgs> GotLiveViewFrame;

        /// <inheritdoc/>
        public void LiveViewBitmapImage(CancellationToken ct)
        {
            this._logger.LogDebug(
                "ライブビューを開始します。",
                nameof(this.LiveViewBitmapImage),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());

            // The token is checked once per iteration, so stopping can take up to one 33 ms sleep
            // plus one frame. The method blocks the calling thread until cancellation.
            while (!ct.IsCancellationRequested)
            {
                Thread.Sleep(_liveViewIntervalMilliSeconds);

                // The frame is encoded as BMP into memory. OnLoad makes EndInit read all the
                // pixels, so the stream can be disposed when the using block ends. Freeze makes
                // the BitmapImage usable from other threads.
                using (var frame = CreateFrameImage(this._liveViewImageSize))
                using (var stream = new MemoryStream())
                {
                    frame.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                    var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();

                    // Handlers run synchronously on this loop's thread, so a slow handler lowers
                    // the frame rate.
                    this.GotLiveViewFrame?.Invoke(this, new GotLiveViewFrameEventArgs(bitmapImage));
                }
            }

            this._logger.LogDebug(
                "ライブビューを終了しました。",
                nameof(this.LiveViewBitmapImage),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());
        }

        /// <inheritdoc/>
        public void LiveViewBitmap(CancellationToken ct)
        {
            this._logger.LogDebug(
                "ライブビューを開始します。",
                nameof(this.LiveViewBitmap),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());

            while (!ct.IsCancellationRequested)
            {
                Thread.Sleep(_liveViewIntervalMilliSeconds);

                // The Bitmap passed to handlers is disposed as soon as Invoke returns. A handler
                // that keeps the image must copy it first.
                using (var frame = CreateFrameImage(this._liveViewImageSize))
                {
                    this.GotLiveViewFrame?.Invoke(this, new GotLiveViewFrameEventArgs(frame));
                }
            }

            this._logger.LogDebug(
                "ライブビューを終了しました。",
                nameof(this.LiveViewBitmap),
                this.GetSourceCodeFilePath(),
                this.GetSourceCodeLineNumber());
        }

        #region ライブビュー用テストフレーム作成
        /// <summary>
        /// The radius decides when the ball bounces. The drawn ellipse is 100 pixels wide, which is
        /// twice this value.
        /// </summary>
        private const int _ballRadius = 50;
        /// <summary>
        /// The position and velocity are static, so every instance and both live view loops advance
        /// the same ball. Each frame moves it by the vector.
        /// </summary>
        private static System.Drawing.Point _ballPos = new System.Drawing.Point(50, 50);
        private static System.Drawing.Size _ballVector = new System.Drawing.Size(5, 5);

        /// <summary>
        /// The caller owns and must dispose the returned bitmap. A failure while drawing disposes
        /// it here instead.
        /// </summary>
        private static System.Drawing.Bitmap CreateFrameImage(System.Drawing.Size image_size)
        {
            System.Drawing.Bitmap raw_image = new System.Drawing.Bitmap(image_size.Width, image_size.Height);
            try
            {
                using (System.Drawing.Graphics draw = System.Drawing.Graphics.FromImage(raw_image))
                {
                    // 壁に当たって跳ね返るボールの動きの軌跡
                    _ballPos += _ballVector;
                    // The ball moves before the bounds test. Starting at (50,50) with (5,5), the
                    // first frame is at (55,55). The 960-pixel width puts the right bound at 909.
                    // X climbs 905, 910, and at 910 the horizontal step flips, so the next frame
                    // is at 905. With the 640-pixel height, Y flips at 590 the same way. On the
                    // left and top, the step flips only when it is already negative.
                    if (_ballPos.X <= _ballRadius)
                    {
                        if (_ballVector.Width < 0)
                        {
                            _ballVector.Width *= -1;
                        }
                    }
                    else if (raw_image.Width - _ballRadius - 1 <= _ballPos.X && 0 < _ballVector.Width)
                    {
                        _ballVector.Width *= -1;
                    }

                    if (_ballPos.Y <= _ballRadius)
                    {
                        if (_ballVector.Height < 0)
                        {
                            _ballVector.Height *= -1;
                        }
                    }
                    else if (raw_image.Height - _ballRadius - 1 <= _ballPos.Y && 0 < _ballVector.Height)
                    {
                        _ballVector.Height *= -1;
                    }

                    // 実際に描画する要素
                    draw.FillRectangle(System.Drawing.Brushes.LightSteelBlue, draw.VisibleClipBounds);
                    // The ellipse's top-left corner is the centre minus the radius. At X = 910 the
                    // ball spans 860 to 960 and touches the right edge of the 960-pixel frame.
                    draw.FillEllipse(System.Drawing.Brushes.Navy, _ballPos.X - _ballRadius, _ballPos.Y - _ballRadius, 100, 100);
                }
            }
            catch
            {
                // The bitmap is disposed before rethrowing, because the caller never receives it.
                raw_image.Dispose();
                throw;
            }

            return raw_image;
        }
        #endregion
        #endregion

        /// <inheritdoc/>
        public double Metering(CancellationToken ct)
        {
            // 1秒待機
            Task.Delay(TimeSpan.FromSeconds(1), ct).GetAwaiter().GetResult();
            // Task.Delay waits one second, and GetResult throws TaskCanceledException if the token
            // is canceled. Otherwise the method returns this fixed value regardless of any
            // settings.
            return 11.0;
        }

        /// <inheritdoc/>
        public void UpdataLiveViewExposureCompensation(Rational exposureCompensation)
        {
            // 何もしない
        }
    }
}
