/*
 * Shows a modal progress window when a raised interaction request carries a
 * ProgressWindowParameter, and closes it when that parameter's task finishes. The action takes the
 * owner window from the element it is attached to. It builds a ProgressWindowViewModel from the
 * parameter's message, progress reporter and cancellation source, then blocks in ShowDialog until
 * the task's continuation closes the window.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Views;
using MultiProjectionAutoAlignment.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// 処理進捗状況を表示するウィンドウを表示するクラスです。
    /// </summary>
    public class ProgressWindowAction : TriggerAction<DependencyObject>
    {
        #region Field
        /// <summary>
        /// ログ出力オブジェクト
        /// </summary>
        private readonly ILogger _logger;

        #endregion

        #region Constructor

        /// <summary>
        /// 処理進捗状況を表示するウィンドウを表示するクラスのコンストラクタです。
        /// </summary>
        public ProgressWindowAction() : base()
        {
            this._logger = LoggerFactory.GetLoggerInstance();
        }

        #endregion

        #region Override method
        /// <summary>
        /// 処理進捗状況を表示するウィンドウ表示処理を行います。
        /// </summary>
        /// <param name="parameter">イベント引数</param>
        protected override void Invoke(object parameter)
        {
            // A request without a context, content that is not a ProgressWindowParameter, or an
            // element other than a Window or Page is ignored without error.
            if (parameter is InteractionRequestedEventArgs eventArgs && eventArgs.Context != null)
            {
                if (eventArgs.Context.Content is ProgressWindowParameter content)
                {
                    switch (this.AssociatedObject)
                    {
                        case Window window:
                            this.ShowProgressWindow(window, content);
                            return;
                        case Page page:
                            // Window.GetWindow returns the window hosting the page, which becomes
                            // the dialog's owner.
                            this.ShowProgressWindow(Window.GetWindow(page), content);
                            return;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 処理進捗状況を表示するウィンドウを表示します。
        /// </summary>
        /// <param name="owner">親View</param>
        /// <param name="parameter">表示情報</param>
        private void ShowProgressWindow(Window owner, ProgressWindowParameter parameter)
        {
            // ViewModel生成
            var viewModel = new ProgressWindowViewModel(parameter.Message, parameter.Progress, parameter.CancellationTokenSource);

            // View生成・表示
            var view = new ProgressWindow
            {
                Owner = owner,
                DataContext = viewModel
            };
            // The continuation is attached before ShowDialog because ShowDialog does not return
            // until the window closes; it runs whether the task completes, faults or is cancelled.
            parameter.Task.ContinueWith(t =>
            {
                // The continuation is not bound to the UI thread, so the close is marshalled
                // through the window's dispatcher.
                view.Dispatcher.Invoke(new Action(view.Close));
                this._logger.LogDebug("Task completed.");
            });
            view.ShowDialog();
        }
    }
}
