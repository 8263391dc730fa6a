/*
 * Drives the stack readjustment window: the readjust command starts the adjuster's
 * ExecuteAutoAdjustment on a background task. Right after starting it, the command raises a
 * progress window request that carries that task, a Progress<int> reporter and the cancellation
 * source, so the view can show progress and cancel. The same adjuster is built once around the
 * object from DetectProjector.Instance, and it also decides whether the readjust command is
 * enabled. The close command only raises a request that the view answers by closing the window.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewUtilities;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;
using System.Threading.Tasks;
using System.Threading;


namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// スタック画像の自動調整のウィンドウクラスのビューモデルです。
    /// </summary>
    public class AutoStackReadjustWindowViewModel : BindableBase
    {
        /// <summary>
        /// ログ出力器のオブジェクトです。
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// 調整オブジェクトです。
        /// </summary>
        private AutoStackReadjustment _adjuster;

        /// <summary>
        /// ウィンドウを閉じるための通信オブジェクトです。
        /// </summary>
        public InteractionRequest<Notification> WindowCloseRequest { get; }

        /// <summary>
        /// プログレスバーを表示するための通信オブジェクトです。
        /// </summary>
        public InteractionRequest<Notification> ProgressWindowRequest { get; }

        /// <summary>
        /// 再調整を行うコマンドです。
        /// </summary>
        public DelegateCommand ReadjustCommand { get; }

        /// <summary>
        /// 閉じるコマンドです。
        /// </summary>
        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public AutoStackReadjustWindowViewModel()
        {
            _logger = LoggerFactory.GetLoggerInstance();

            DetectProjector detector = DetectProjector.Instance;
            // The adjuster is built around the object returned by DetectProjector.Instance rather
            // than a new detector of its own.
            _adjuster = new AutoStackReadjustment(detector);

            WindowCloseRequest = new InteractionRequest<Notification>();
            ProgressWindowRequest = new InteractionRequest<Notification>();

            // ボタンコマンドの紐付け
            ReadjustCommand = new DelegateCommand(async () => await ReadjustCommandExecuteAsync(), CanReadjustCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExecute);
        }

        /// <summary>
        /// 再調整処理が実行可能かを返します。
        /// </summary>
        /// <returns>再調整処理が実行可能な場合はtrue、そうでない場合はfalse。</returns>
        private bool CanReadjustCommandExecute()
        {
            // The readjust button's enabled state comes entirely from the adjuster's own check.
            return _adjuster.CanExecuteReadjustment();
        }

        /// <summary>
        /// 再調整を行います。
        /// </summary>
        /// <returns>非同期タスク。</returns>
        public async Task ReadjustCommandExecuteAsync()
        {
            // The source is disposed only after the awaited task has finished, so its token stays
            // usable while the work and the progress window hold it.
            using (CancellationTokenSource cts = new CancellationTokenSource())
            {
                // 初期化
                var progress = new Progress<int>();

                // 非同期実行
                Task task = Task.Factory.StartNew(() => _adjuster.ExecuteAutoAdjustment(progress, cts.Token), cts.Token);

                _logger.LogDebug("プログレス画面に遷移", "ReadjustCommandExecuteAsync");
                // The window is raised after the task has started, so it gets a running task to
                // watch. It also gets the same progress object and token source handed to the
                // work, so it can show reported values and request cancellation.
                ShowProgressModalWindow(LanguageResource.Instance.ApplicationMessage_AutoAlignmentExecuteNotes, task, progress, cts);

                // Awaiting passes any exception or cancellation from the adjustment on to the
                // caller of this method.
                await task;
            }
        }

        /// <summary>
        /// 閉じるコマンドを実行します。
        /// </summary>
        private void CloseCommandExecute()
        {
            _logger.LogDebug("ウィンドウを閉じる", "CloseCommandExecute");
            // No notification content is passed; the view only needs the signal to close.
            WindowCloseRequest.Raise(null);
        }

        /// <summary>
        /// プログレスウィンドウを表示します。
        /// </summary>
        /// <param name="message">プログレスバーの通知メッセージ。</param>
        /// <param name="task">非同期タスク。</param>
        /// <param name="progress">進捗状況。</param>
        /// <param name="cts">非同期キャンセル用オブジェクト。</param>
        private void ShowProgressModalWindow(string message, Task task, Progress<int> progress, CancellationTokenSource cts)
        {
            // The message, task, progress and token source reach the view together as the
            // notification's content.
            ProgressWindowRequest.Raise(new Notification
            {
                Content = new ProgressWindowParameter(message, task, progress, cts)
            });
        }
    }
}
