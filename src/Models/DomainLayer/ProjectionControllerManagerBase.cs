/*
 * Shared core of the tab managers. Every projector access here, both fetching and setting, runs
 * under a mutex supplied by the caller. Subclasses supply FetchValuesWorker to read one tab into a
 * row. SetValue runs a setter on each checked row, re-reads that row with the worker, and reports
 * all failures together once the lock is released. Common folds the checked rows into one
 * edit-area value.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// プロジェクターコントローラーの各タブの値をプロジェクターと受け渡す処理の共通部分
    /// </summary>
    public abstract class ProjectionControllerManagerBase : IProjectionControllerManager
    {
        private readonly ILogger _logger;
        private readonly object _mutex;

        /// <summary>
        /// 失敗したプロジェクターを通知するダイアログ
        /// </summary>
        protected IDialogHelper DialogHelper { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mutex">全マネージャー共通の排他制御用オブジェクト</param>
        /// <param name="dialogHelper">ダイアログ</param>
        protected ProjectionControllerManagerBase(object mutex, IDialogHelper dialogHelper)
        {
            _logger = LoggerFactory.GetLoggerInstance();
            _mutex = mutex ?? throw new ArgumentNullException(nameof(mutex));
            DialogHelper = dialogHelper ?? throw new ArgumentNullException(nameof(dialogHelper));
        }

        /// <inheritdoc/>
        public void FetchValues(Projector projector, ProjectionControllerProjectorInfo result)
        {
            lock (_mutex)
            {
                // The subclass worker takes no lock of its own, which is why SetValue can call it
                // while it already holds the mutex.
                FetchValuesWorker(projector.UserCommand, result);
            }
        }

        /// <inheritdoc/>
        public abstract void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues);

        /// <summary>
        /// プロジェクターから値を読み取り、行のタブに反映します（排他制御は呼び出し元で行う）。
        /// </summary>
        protected abstract void FetchValuesWorker(IUserCommand ucmd, ProjectionControllerProjectorInfo result);

        /// <summary>
        /// チェックされた行のプロジェクターに値を設定し、行の値を最新にします。
        /// 設定に失敗したプロジェクターはまとめて警告ダイアログで通知します。
        /// </summary>
        /// <param name="rows">プロジェクター一覧</param>
        /// <param name="setter">設定処理（成功時 true）</param>
        protected void SetValue(IEnumerable<ProjectionControllerProjectorInfo> rows, Func<IUserCommand, bool> setter)
        {
            var errors = new List<Exception>();
            lock (_mutex)
            {
                // The checked rows are copied to an array before any command is sent, so the loop
                // works on a fixed snapshot.
                foreach (var row in rows.Where(r => r.Checked).ToArray())
                {
                    // A false result records an error but does not stop the loop; the remaining
                    // rows are still processed.
                    if (!setter(row.Projector.UserCommand))
                    {
                        errors.Add(new ProjectionControllerException(row.Projector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage));
                    }
                    // The row is re-read even after a failure, so it shows the projector's actual
                    // state rather than the requested one.
                    FetchValuesWorker(row.Projector.UserCommand, row);
                }
            }
            if (errors.Count > 0)
            {
                // The dialog is shown outside the lock, so other managers are not blocked while it
                // is open. All failures go into one AggregateException and one dialog.
                DialogHelper.ShowWarningMessageDialog(new AppExceptionManager(_logger).MakeMessageBoxString(new AggregateException(errors)));
            }
        }

        /// <summary>
        /// チェックされた行の値がすべて等しければその値、そうでなければ既定値(null)を返します。
        /// </summary>
        protected static T Common<T>(IEnumerable<ProjectionControllerProjectorInfo> rows, Func<ProjectionControllerProjectorInfo, T> selector)
        {
            var values = rows.Where(r => r.Checked).Select(selector).ToArray();
            // Each value is compared with object.Equals against the first, so two nulls count as
            // equal. Example: checked values 5, 5, 5 give 5; 5 and 7 give null for int?; no
            // checked rows give default.
            return values.Length > 0 && values.All(v => Equals(v, values[0])) ? values[0] : default(T);
        }

        /// <summary>
        /// 応答コードが成功かどうかを返します。
        /// </summary>
        protected static bool IsOk(UserCommandResponseCode code)
        {
            return code == UserCommandResponseCode.Ok;
        }
    }
}
