/*
 * Bundles what the progress window needs: the text to show, the task whose completion closes the
 * window, the Progress<int> the work reports through, and the cancellation source passed on to the
 * window's view model. The values are stored as given, without null checks, and cannot be replaced
 * afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// 処理進捗状況を表示するウィンドウ専用の情報のクラスです。
    /// </summary>
    public class ProgressWindowParameter
    {
        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            get;
        }

        /// <summary>
        /// 進捗状況を表示する対象の処理
        /// </summary>
        public Task Task
        {
            get;
        }

        /// <summary>
        /// 処理の進捗状態
        /// </summary>
        public Progress<int> Progress
        {
            get;
        }

        /// <summary>
        /// キャンセルトークンを操作するオブジェクト
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            get;
        }

        /// <summary>
        /// 処理進捗状況を表示するウィンドウ専用の情報のクラスのコンストラクタです。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="task">対象とする処理</param>
        /// <param name="progress">処理進捗</param>
        /// <param name="cts">キャンセルトークン操作オブジェクト</param>
        public ProgressWindowParameter
        (
            string message,
            Task task,
            Progress<int> progress,
            CancellationTokenSource cts
        )
        {
            this.Message = message;
            this.Task = task;
            // Progress<int> posts its reports to the synchronization context captured when it was
            // created, so creating it on the UI thread lets updates reach the window there.
            this.Progress = progress;
            this.CancellationTokenSource = cts;
        }
    }
}
