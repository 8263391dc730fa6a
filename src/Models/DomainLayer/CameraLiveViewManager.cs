/*
 * Runs one camera live-view session at a time. A start call connects the camera, subscribes to its
 * frame event and launches the camera's live-view delegate on a task with a fresh cancellation
 * token. StopLiveView reverses this: it unsubscribes, cancels, waits up to five seconds for the
 * task and then disconnects. Frames are re-raised through GotLiveViewFrame, and ISO requests from
 * SetIsoSpeedOnLiveView reach the camera through ChangedIsoSpeedEvent, which is wired to the
 * camera only while a session runs. Start, stop, dispose and camera-setting calls share
 * _operationMutex, and GetLiveViewSizeAsync runs a short session just to read the size of the
 * first frame.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System.Drawing;
using System.Globalization;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// ライブビューを更新する。
    /// </summary>
    public class CameraLiveViewManager : IDisposable
    {
        /// <summary>
        /// All start, stop and camera-setting calls are serialized on one lock.
        /// _camera being non-null means live view is running.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// カメラ
        /// </summary>
        private ICamera? _camera;
        /// <summary>
        /// 排他制御用
        /// </summary>
        private readonly object _operationMutex;
        /// <summary>
        /// 中断要求用
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        /// <summary>
        /// 後始末済みかどうか
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// ライブビュータスク
        /// </summary>
        private Task _task = Task.CompletedTask;

        /// <summary>
        /// LiveVeiwWindowViewModelのイベントハンドラ
        /// </summary>
        public event EventHandler<GotLiveViewFrameEventArgs>? GotLiveViewFrame;
        /// <summary>
        /// ライブビューISO感度変更イベント
        /// </summary>
        public event EventHandler<ApplyIsoSpeedToLiveViewEventArgs>? ChangedIsoSpeedEvent;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CameraLiveViewManager()
        {
            _logger = LoggerFactory.GetLoggerInstance();
            _operationMutex = new object();
        }

        /// <summary>
        /// ファイナライザ
        /// </summary>
        ~CameraLiveViewManager()
        {
            // Called with disposing false, so the token source is left alone, but StopLiveView
            // still runs.
            Dispose(false);
        }

        /// <summary>
        /// 後始末
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer is suppressed; the _disposed flag would also
            // make a later call return early.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 後始末
        /// </summary>
        /// <param name="disposing">管理リソースを後始末するかどうか</param>
        protected virtual void Dispose(bool disposing)
        {
            lock (_operationMutex)
            {
                // Only the first call goes on; later Dispose calls return here.
                if (_disposed)
                {
                    return;
                }
                _disposed = true;

                _logger.LogInfo("Stop LiveView");
                // StopLiveView takes _operationMutex again, and Monitor locks are reentrant, so
                // this thread does not block on itself.
                StopLiveView();

                // Disposeで_cancellationTokenSourceをDisposeするが、
                // StopLiveView()で実施したcancel処理時にTaskがタイムアウトしたらそこで処理が中断され
                // Disposeが実行できていない場合があるため、念のため実施しておく
                if (disposing && _cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Dispose();
                }
            }
        }

        /// <summary>
        /// ライブビュー取得を開始できる状態かどうか。
        /// </summary>
        /// <returns>
        /// <c>true</c> 開始できる状態(停止中)。<br/>
        /// <c>false</c> 開始できない状態(開始済み)。
        /// </returns>
        private bool InternalCanStartLiveView()
        {
            // A non-null _camera marks a running session, so a start is refused while one runs.
            if (this._camera != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// ライブビュー取得を開始。
        /// </summary>
        /// <param name="camera">カメラ</param>
        public void StartLiveViewBitmapImage(ICamera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            lock (_operationMutex)
            {
                // If a session already runs, the call returns without error and the running
                // session keeps its frame source.
                if (!InternalCanStartLiveView())
                {
                    return;
                }
                _logger.LogDebug("ライブビューを開始します。");
                // InternalStartLiveView either returns true or throws, so the second log line is
                // written only on success.
                if (this.InternalStartLiveView(camera, camera.LiveViewBitmapImage))
                {
                    _logger.LogDebug("ライブビューを開始しました。");
                }
            }
        }
        /// <summary>
        /// ライブビュー取得を開始。
        /// </summary>
        /// <param name="camera">カメラ</param>
        public void StartLiveViewBitmap(ICamera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            lock (_operationMutex)
            {
                if (!InternalCanStartLiveView())
                {
                    return;
                }
                _logger.LogDebug("ライブビューを開始します。");
                // Works like StartLiveViewBitmapImage, except that the camera's LiveViewBitmap
                // delegate drives the loop.
                if (this.InternalStartLiveView(camera, camera.LiveViewBitmap))
                {
                    _logger.LogDebug("ライブビューを開始しました。");
                }
            }
        }

        /// <summary>
        /// ライブビュー取得を開始する。
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="liveView">ライブビュー</param>
        /// <returns>開始の成否。成功時は<c>True</c></returns>
        private bool InternalStartLiveView(ICamera camera, Action<CancellationToken> liveView)
        {
            // カメラに接続
            try
            {
                // Connect runs before the guarded block, so when it fails nothing is subscribed
                // yet and no Disconnect is attempted; an EdsException is rewrapped with the
                // localized live-view error message.
                camera.Connect();
            }
            catch (EdsException ex)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_LiveViewErrorMessage, ex);
            }

            // This flag is set only after every setup step has succeeded. On any exception, not
            // only EdsException, the finally block uses it to roll back the subscriptions, the
            // token source and the connection.
            var cameraConnected = false;
            try
            {
                this._cancellationTokenSource = new CancellationTokenSource();
                // The task keeps its own session's token, whatever later happens to the field.
                var token = this._cancellationTokenSource.Token;
                // Both handlers are attached before the task starts, so frames the loop raises at
                // once already reach OnGotLiveViewFrame.
                camera.GotLiveViewFrame += OnGotLiveViewFrame;
                this.ChangedIsoSpeedEvent += OnChangedIsoSpeed;
                // ライブビュータスクを開始する
                this._task = Task.Factory.StartNew(() => { liveView(token); }, token);
                // ライブビュータスクを施行したので、ライブビュー中に設定
                this._camera = camera;
                // Marking success here turns off the rollback in the finally block; from now on
                // StopLiveView owns the cleanup.
                cameraConnected = true;
                return true;
            }
            catch (EdsException ex)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_LiveViewErrorMessage, ex);
            }
            finally
            {
                if (!cameraConnected)
                {
                    camera.GotLiveViewFrame -= OnGotLiveViewFrame;
                    this.ChangedIsoSpeedEvent -= OnChangedIsoSpeed;
                    this._cancellationTokenSource?.Dispose();
                    this._cancellationTokenSource = null;
                    // Closes the connection opened at the top of this method.
                    camera.Disconnect();
                }
            }
        }

        /// <summary>
        /// ライブビュー取得を停止できる状態かどうか。
        /// </summary>
        /// <returns>
        /// <c>true</c> 停止できる状態(ライブビュー中)。<br/>
        /// <c>false</c> 停止できない状態(停止済みもしくは中止指示済み)。
        /// </returns>
        private bool InternalCanStopLiveView()
        {
            // Stopping is allowed only while a session runs and has not yet been asked to cancel,
            // so a repeated stop does nothing.
            if (_camera == null)
            {
                return false;
            }
            if (this._cancellationTokenSource == null)
            {
                return false;
            }
            if (this._cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ライブビュー取得を中止要求。
        /// </summary>
        public void StopLiveView()
        {
            lock (_operationMutex)
            {
                if (!this.InternalCanStopLiveView())
                {
                    return;
                }

                // 参照を除くことによりライブビュー取得を停止
                _camera!.GotLiveViewFrame -= this.OnGotLiveViewFrame;
                // Because the handlers are detached first, frames raised while the task winds down
                // are no longer forwarded, and later ISO requests no longer reach the camera.
                ChangedIsoSpeedEvent -= this.OnChangedIsoSpeed;
                // 中止要求
                _logger.LogDebug("ライブビュータスクに停止を指示します。");
                // The loop sees this request only through the token it captured at start.
                this._cancellationTokenSource!.Cancel();

                // 停止するまで待機
                try
                {
                    // 停止を最大5秒待機する
                    _logger.LogDebug("ライブビュータスクの停止を待機します。");
                    // After 5000 ms Wait returns false without throwing, so a task that has not
                    // ended is left behind and shutdown goes on. A faulted or cancelled task
                    // throws AggregateException instead, which is caught below; because the token
                    // was also given to StartNew, a task cancelled before it began ends as
                    // cancelled.
                    this._task.Wait(5000);
                    _logger.LogDebug("ライブビュータスクが停止しました。");
                }
                catch (AggregateException)
                {
                    // ライブビュー停止失敗時、タスクは開放できないため、処理続行
                }
                finally
                {
                    // The token source is cleared even after a timeout, so the next start creates
                    // a fresh one.
                    this._cancellationTokenSource?.Dispose();
                    this._cancellationTokenSource = null;
                }

                // カメラの保持状態と、ライブビュー状態を停止状態に切り替え
                try
                {
                    // If Disconnect fails, the EdsException is rewrapped, but the finally block
                    // still clears _camera, so the manager counts as stopped and a new start is
                    // allowed.
                    this._camera!.Disconnect();
                }
                catch (EdsException ex)
                {
                    throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_LiveViewErrorMessage, ex);
                }
                finally
                {
                    this._camera = null;
                }
            }
        }

        /// <summary>
        /// ライブビューの画像更新を受けた。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        private void OnGotLiveViewFrame(object sender, GotLiveViewFrameEventArgs e)
        {
            // Forwarding runs on the live-view task without the operation lock: StopLiveView holds
            // that lock while it waits for the task to end.
            this.GotLiveViewFrame?.Invoke(sender, e);
        }

        /// <summary>
        /// ライブビュー露光補正値変更延長
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        public void OnChangedExposureCompensation(object sender, ApplyExposureCompensationToLiveViewEventArgs e)
        {
            lock (_operationMutex)
            {
                // Runs under the lock so the setting cannot overlap a start or stop that is
                // changing _camera.
                _camera!.UpdataLiveViewExposureCompensation(e.ExposureCompensation);
            }
        }
        /// <summary>
        /// ライブビューISO感度変更延長
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        public void OnChangedIsoSpeed(object sender, ApplyIsoSpeedToLiveViewEventArgs e)
        {
            // Reached through ChangedIsoSpeedEvent. The value is applied only when the current
            // camera is an EdsCamera; with no camera, or with another camera type, the call does
            // nothing.
            lock (_operationMutex)
            {
                (_camera as EdsCamera)?.UpdateLiveViewIsoValue(e.IsoValue);
            }
        }

        /// <summary>
        ///  一回、ライブビューを開始して、フレームのサイズが確定するまで待機して、ライブビューを停止して、サイズを返す。。
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="ct">中断トークン</param>
        /// <returns>ライブビューのフレームサイズ</returns>
        public async Task<Size> GetLiveViewSizeAsync(ICamera camera, CancellationToken ct)
        {
            if (camera == null)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            // This check runs without the lock; a running session makes the size read fail with
            // the camera-setting error.
            if (!InternalCanStartLiveView())
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage);
            }

            // eventMutex orders the frame worker against the handler removal in the finally block,
            // and tcs completes with the size of the first frame.
            var eventMutex = new object();
            var tcs = new TaskCompletionSource<Size>();
            var onGotLiveViewFrame = new EventHandler<GotLiveViewFrameEventArgs>((sender, e) =>
            {
                GetLiveViewSizeGotLiveViewFrameWorker(e, eventMutex, tcs, ct);
            });
            GotLiveViewFrame += onGotLiveViewFrame;
            try
            {
                _logger.LogInfo("Start LiveView");
                // Frames arrive through OnGotLiveViewFrame, which re-raises GotLiveViewFrame and
                // so reaches the local handler.
                StartLiveViewBitmap(camera);
                // Polls every 10 ms. Cancelling ct throws OperationCanceledException here, and the
                // finally block still stops live view.
                while (!tcs.Task.IsCompleted)
                {
                    ct.ThrowIfCancellationRequested();
                    await Task.Delay(TimeSpan.FromMilliseconds(10));
                }
            }
            finally
            {
                // プレビューを停止する。
                lock (eventMutex)
                {
                    // Detaching under eventMutex prevents a worker that is still running from
                    // racing with the removal; it runs on every path, cancellation included.
                    GotLiveViewFrame -= onGotLiveViewFrame;
                }
                _logger.LogInfo("Stop LiveView");
                // Stops the session this method started, whether it ended in success, cancellation
                // or error.
                StopLiveView();
            }
            // On the normal path tcs has already completed, holding either the size or a
            // cancellation set by the worker; in the second case awaiting it throws.
            var result = await tcs.Task;
            _logger.LogDebug(string.Format(CultureInfo.InvariantCulture, "LiveViewImageSize {0}", result));
            return result;

            static void GetLiveViewSizeGotLiveViewFrameWorker(GotLiveViewFrameEventArgs e, object eventMutex, TaskCompletionSource<Size> tcs, CancellationToken ct)
            {
                lock (eventMutex)
                {
                    // A frame that arrives after ct is cancelled cancels tcs instead of supplying
                    // a size.
                    if (ct.IsCancellationRequested)
                    {
                        tcs.TrySetCanceled();
                        return;
                    }
                    // Only the first frame sets the result, because TrySetResult ignores later
                    // calls. For example, a 960x640 frame yields Size(960, 640).
                    tcs.TrySetResult(e.BitmapFrame.Size);
                }
            }
        }

        /// <summary>
        ///  ライブビューのISO感度を変更する
        /// </summary>
        /// <param name="isoValue">ISO感度</param>
        public void SetIsoSpeedOnLiveView(int isoValue)
        {
            // Raised with this manager as sender. While a session runs, OnChangedIsoSpeed is
            // subscribed and applies the value; otherwise only outside subscribers, if any,
            // receive it.
            ChangedIsoSpeedEvent?.Invoke(this, new ApplyIsoSpeedToLiveViewEventArgs(isoValue));
        }
    }
}
