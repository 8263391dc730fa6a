/*
 * Shared view-model base for windows that show a camera live view: picking a camera in
 * CameraSelector stops any running live view and starts one on the new camera. Each frame raised
 * by the subclass's CameraLiveViewManager replaces LiveViewImage, and brightness changes are
 * forwarded to the manager only while a camera is live. _liveViewCamera is both the current camera
 * and the marker that the frame handler is subscribed. Dispose detaches the selector event, stops
 * the live view and disposes the selector.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using MultiProjectionAutoAlignment.ViewUtilities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// カメラのライブビューを表示するウィンドウ（自動アライメント、色補正）のビューモデルに共通の部分です。
    /// カメラの選択、ライブビューとその明るさ、プログレスウィンドウの表示を受け持ちます。
    /// </summary>
    public abstract class LiveViewWindowViewModelBase : BindableBase, IDisposable
    {
        #region Field

        protected readonly ILogger _logger;
        protected readonly IDialogHelper _dialogHelper;
        /// <summary> ライブビュー中のカメラ（停止中は null） </summary>
        private ICamera _liveViewCamera;
        private bool _disposed;

        #endregion

        #region Constructor

        /// <summary>
        /// ダイアログヘルパーからビューモデルを生成します。
        /// </summary>
        /// <param name="dialogHelper">ダイアログ表示に使用するクラス</param>
        protected LiveViewWindowViewModelBase(IDialogHelper dialogHelper)
        {
            _logger = LoggerFactory.GetLoggerInstance();
            // A null helper fails here at construction rather than later when a dialog is shown.
            _dialogHelper = dialogHelper ?? throw new ArgumentNullException(nameof(dialogHelper));
            ProgressWindowRequest = new InteractionRequest<Notification>();
            CameraSelector = new CameraSelector();
            // Detached again in Dispose(true); until then every selection change restarts the live
            // view.
            CameraSelector.SelectedCameraChanged += OnSelectedCameraChanged;
        }

        ~LiveViewWindowViewModelBase()
        {
            // The finalizer path only sets the disposed flag; it does not touch the selector or
            // the live-view manager.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ライブビューを止めて、カメラの選択を解放します。
        /// </summary>
        /// <param name="disposing">Managedリソース解放フラグ</param>
        protected virtual void Dispose(bool disposing)
        {
            // Setting the flag first makes any later call, from either path, return at once.
            if (_disposed) return;
            _disposed = true;
            if (disposing)
            {
                // Detaching before StopLiveView means a selection change during teardown cannot
                // start a new live view.
                CameraSelector.SelectedCameraChanged -= OnSelectedCameraChanged;
                StopLiveView();
                CameraSelector.Dispose();
            }
        }

        #endregion

        #region Progress window

        public InteractionRequest<Notification> ProgressWindowRequest { get; }

        /// <summary>
        /// プログレスウィンドウを表示します。
        /// </summary>
        protected void ShowProgressModalWindow(string message, Task task, Progress<int> progress, CancellationTokenSource cts)
        {
            // The task, progress reporter and cancellation source go to the progress window inside
            // the notification content.
            ProgressWindowRequest.Raise(new Notification
            {
                Content = new ProgressWindowParameter(message, task, progress, cts)
            });
        }

        #endregion

        #region Camera and live view

        /// <summary> ライブビューを管理するクラス（ウィンドウのアプリケーションコンテキストが持つもの） </summary>
        protected abstract CameraLiveViewManager CameraLiveViewManager { get; }

        /// <summary> カメラの選択 </summary>
        public CameraSelector CameraSelector { get; }

        private object _liveViewImage;
        /// <summary> ライブビューの画像（ImageSource） </summary>
        public object LiveViewImage
        {
            get { return _liveViewImage; }
            private set { SetProperty(ref _liveViewImage, value); }
        }

        private int _liveViewBrightness;
        /// <summary> ライブビューの明るさ（露出補正、1/3 段単位） </summary>
        public int LiveViewBrightness
        {
            get { return _liveViewBrightness; }
            set
            {
                // SetProperty returns false for an unchanged value; with no live camera the value
                // is only stored and nothing is sent.
                if (!SetProperty(ref _liveViewBrightness, value) || _liveViewCamera == null)
                {
                    return;
                }
                // The value counts thirds of a step, so 2 becomes 2/3 and -3 becomes -1 full step.
                CameraLiveViewManager.OnChangedExposureCompensation(this, new ApplyExposureCompensationToLiveViewEventArgs(new Rational(value, 3)));
            }
        }

        private void OnSelectedCameraChanged(object sender, SelectedCameraChangedEventArgs e)
        {
            // Stopping first keeps at most one camera live and one frame subscription active; a
            // null selection just leaves the view stopped.
            StopLiveView();
            if (CameraSelector.SelectedCamera != null)
            {
                StartLiveView(CameraSelector.SelectedCamera);
            }
        }

        protected void StartLiveView(ICamera camera)
        {
            // Subscribing before starting lets frames raised as soon as streaming begins reach the
            // handler.
            CameraLiveViewManager.GotLiveViewFrame += OnGotLiveViewFrame;
            CameraLiveViewManager.StartLiveViewBitmapImage(camera);
            // Set last; StopLiveView relies on this to know the handler is attached.
            _liveViewCamera = camera;
        }

        protected void StopLiveView()
        {
            // With no live camera there is nothing to unsubscribe or stop, so repeated calls do
            // nothing.
            if (_liveViewCamera == null)
            {
                return;
            }
            // Cleared first so brightness changes stop being forwarded while the manager shuts
            // down.
            _liveViewCamera = null;
            CameraLiveViewManager.GotLiveViewFrame -= OnGotLiveViewFrame;
            CameraLiveViewManager.StopLiveView();
        }

        private void OnGotLiveViewFrame(object sender, GotLiveViewFrameEventArgs e)
        {
            // The setter raises the property change, so each frame updates the bound image.
            LiveViewImage = e.BitmapImage;
        }

        #endregion
    }
}
