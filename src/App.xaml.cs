/*
 * Enforces a single running instance and runs start-up and shutdown: StartupWorker claims a named
 * mutex, then sets up logging, the UI culture, the camera SDK and the projector service. If it
 * returns false, OnStartup shuts the application down. Otherwise OnStartup runs either a console
 * readjustment or the mode-selection window. Exceptions left unhandled on the dispatcher or in the
 * app domain both go to OutputException, which logs them and may show a message box. On exit,
 * Dispose releases the projector service, the SDK initializer and the mutex handle, once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Views;

namespace MultiProjectionAutoAlignment
{
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Kept open for the life of the process so that a second instance finds the mutex already
        /// created and refuses to start.
        /// </summary>
        private WaitHandle _appMutex = null;
        private ILogger _logger = null;
        private EdsdkInitializer _edsdkInitializer = null;
        /// <summary>
        /// Set on the first Dispose call so later calls, including the one from the finalizer,
        /// return at once.
        /// </summary>
        private bool _disposed = false;

        #region Constructor

        public App()
        {
            this.InitializeComponent();
        }

        ~App()
        {
            // Passing false releases nothing beyond marking the object disposed; the managed
            // members are released only through an explicit Dispose.
            this.Dispose(false);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Destroys an instance of this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by an instance of this class and optionally releases
        /// managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release
        /// only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Set before anything is released so a repeated call never disposes the same members
            // twice.
            _disposed = true;

            if (disposing)
            {
                // Disposed unconditionally, unlike the two fields below, which stay null when
                // StartupWorker returned before creating them.
                DetectProjector.Instance.Dispose();

                if (_edsdkInitializer != null)
                {
                    _edsdkInitializer.Dispose();
                }

                if (_appMutex != null)
                {
                    _appMutex.Dispose();
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// [Startup]イベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベントの引数を格納するコレクション</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:文字列をグローバリゼーション対象に組み込むことができないます", Justification = "<保留中>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:Specify IFormatProvider", Justification = "<保留中>")]
        private void OnStartup(object sender, StartupEventArgs e)
        {
            // False means another instance is running, the mutex could not be opened, or the
            // projector service did not start; no window is shown then.
            if (!this.StartupWorker())
            {
                this.Shutdown();
                return;
            }

            // Accepts the switch in either case, but only as the sole argument: "/r" runs the
            // console readjustment, while "/R x" or no arguments opens the mode-selection window.
            if (e.Args.Length == 1 && e.Args[0].ToUpper().CompareTo("/R") == 0)
            {
                var asr = new AutoStackReadjustment(DetectProjector.Instance);
                asr.ExecuteAutoAdjustmentConsole();
                this.Shutdown();
                return;
            }

            var main = new ModeSelectWindow();
            main.Show();
        }

        /// <summary>
        /// [Exit]イベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベントの引数を格納するコレクション</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:文字列をグローバリゼーション対象に組み込むことができないます", Justification = "<保留中>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:Specify IFormatProvider", Justification = "<保留中>")]
        private void OnExit(object sender, ExitEventArgs e)
        {
            // Null-conditional because StartupWorker returns before creating the logger when the
            // single-instance check fails.
            this._logger?.LogInfo("Exit", "OnExit", "C:\\k_work\\PJ-AUTO-ALIGN\\MultiProjectionAutoAlignment\\Develop\\MultiProjectionAutoAlignment\\App.xaml.cs", 138);

            this.Dispose();
        }

        /// <summary>
        /// [DispatcherUnhandledException]イベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベントの引数を格納するコレクション</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1801:レビュー未使用のパラメーター : sender", Justification = "<保留中>")]
        private void OnAppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the dispatcher running, so the application
            // continues after the error is reported instead of terminating.
            e.Handled = true;
            this.OutputException(e.Exception);
        }

        /// <summary>
        /// [UnhandledException]イベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベントの引数を格納するコレクション</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1801:レビュー未使用のパラメーター : sender", Justification = "<保留中>")]
        private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case the cast passes null on.
            // Unlike the dispatcher event, this one offers no way to mark the exception handled.
            this.OutputException(e.ExceptionObject as Exception);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Runs the start-up steps in a fixed order and returns false to stop the application:
        /// single-instance check, logger, UI culture, camera SDK, projector service, then the
        /// app-domain exception hook.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:文字列をグローバリゼーション対象に組み込むことができないます", Justification = "<保留中>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:Specify IFormatProvider", Justification = "<保留中>")]
        private bool StartupWorker()
        {
            try
            {
                bool isAllowed;
                // False as the first argument means the calling thread does not take ownership;
                // isAllowed is true only when this call created the mutex, so an already running
                // instance makes it false.
                this._appMutex = new Mutex(false, @"SelnevelMultiProjectionAutoAlignment", out isAllowed);
                if (!isAllowed)
                {
                    return false;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is WaitHandleCannotBeOpenedException)
            {
                // Failing to create or open the mutex is treated the same as another instance
                // already running.
                return false;
            }

            // ロガー初期化
            this._logger = LoggerFactory.GetLoggerInstance();

            // カルチャ取得
            var culture = CultureInfo.CurrentUICulture;
            // Relies on the logger created just above.
            this._logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "CultureInfo={0}", culture.Name), "StartupWorker", "C:\\k_work\\PJ-AUTO-ALIGN\\MultiProjectionAutoAlignment\\Develop\\MultiProjectionAutoAlignment\\App.xaml.cs", 196);

            // Done before any window is opened.
            LanguageResource.Instance.UpdateCulture(culture);

            // Created before the projector service starts, so if that service fails, Dispose still
            // has this instance to release.
            this._edsdkInitializer = new EdsdkInitializer();

            if (!DetectProjector.Instance.StartService())
            {
                return false;
            }

            // Subscribed only after every earlier step succeeded; a failure before this point is
            // not routed through OutputException.
            AppDomain.CurrentDomain.UnhandledException += this.OnDomainUnhandledException;

            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:文字列をグローバリゼーション対象に組み込むことができないます", Justification = "<保留中>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:Specify IFormatProvider", Justification = "<保留中>")]
        private void OutputException(Exception ex)
        {
            // The logger may still be null if the exception occurs before StartupWorker created
            // it.
            var emgr = new AppExceptionManager(this._logger);
            emgr.LogError(ex, "OutputException", "C:\\k_work\\PJ-AUTO-ALIGN\\MultiProjectionAutoAlignment\\Develop\\MultiProjectionAutoAlignment\\App.xaml.cs", 219);
            var msg = emgr.MakeMessageBoxString(ex);

            // A null message leaves just the log entry, with no dialog.
            if (msg == null)
            {
                return;
            }

            MessageBox.Show(msg, LanguageResource.Instance.CommonWindowText_WindowName, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion
    }
}
