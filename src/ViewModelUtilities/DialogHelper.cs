/*
 * Turns dialog requests from view models into raised InteractionRequest events, which the views
 * bound to the four request properties show. Each public method logs its message and then calls
 * one of the Internal methods. These wrap the text in a Notification and raise it on the UI thread
 * through DispatchRequest. Both the inline call and Dispatcher.Invoke wait for Raise to return, so
 * the confirm methods read the Notification afterwards. They return true only when its Content was
 * replaced by the boolean true.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;
using System.Reflection;
using System.Windows.Threading;
using MultiProjectionAutoAlignment.MVVMUtilities;

namespace MultiProjectionAutoAlignment.ViewModelUtilities
{
    /// <summary>
    /// ダイアログヘルパークラスです。
    /// </summary>
    public class DialogHelper : IDialogHelper
    {
        #region Field

        /// <summary>
        /// ロガー
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// UIスレッドのプロセスを操作するオブジェクト
        /// </summary>
        private Dispatcher _dispatcher;

        #endregion
        #region Property

        /// <summary>
        /// WarningのInteractionRequest
        /// </summary>
        public InteractionRequest<Notification> WarningMessageRequest
        {
            // Raised with the warning text only; no answer is read back from it.
            get;
        }

        /// <summary>
        /// 確認メッセージの表示イベント用の情報です。
        /// </summary>
        public InteractionRequest<Notification> NormalMessageRequest
        {
            get;
        }

        /// <summary>
        /// OK／Cancelの確認ダイアログの表示イベント用の情報です。
        /// </summary>
        public InteractionRequest<Notification> ConfirmOkCancelRequest
        {
            get;
        }

        /// <summary>
        /// Yes／Noの確認ダイアログの表示イベント用の情報です。
        /// </summary>
        public InteractionRequest<Notification> ConfirmYesNoRequest
        {
            get;
        }
        #endregion

        /// <summary>
        /// ダイアログヘルパークラスのコンストラクタです。
        /// </summary>
        /// <param name="dispatcher">UIスレッドのプロセスを操作するオブジェクト</param>
        public DialogHelper(Dispatcher dispatcher)
        {
            // The logger comes from the shared factory, so only the dispatcher has to be supplied.
            this._logger = LoggerFactory.GetLoggerInstance();
            // Rejecting a null dispatcher here means DispatchRequest never has to check it.
            this._dispatcher = dispatcher ?? throw new ArgumentNullException("dispatcher");
            this.WarningMessageRequest = new InteractionRequest<Notification>();
            this.NormalMessageRequest = new InteractionRequest<Notification>();
            this.ConfirmOkCancelRequest = new InteractionRequest<Notification>();
            this.ConfirmYesNoRequest = new InteractionRequest<Notification>();
        }

        /// <summary>
        /// 要求処理をUIスレッドに投げます。
        /// </summary>
        /// <param name="action">要求処理</param>
        private void DispatchRequest(Action action)
        {
            // On the dispatcher's own thread the action runs inline; from any other thread Invoke
            // blocks the caller until the UI thread has run it, so callers get the answer
            // synchronously either way.
            if (this._dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                this._dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// 要求処理をUIスレッドに投げます。
        /// </summary>
        /// <typeparam name="T">要求処理で扱う型</typeparam>
        /// <param name="action">要求処理</param>
        /// <param name="content"><paramref name="action"/>で扱う情報</param>
        private void DispatchRequest<T>(
            Action<T> action,
            T content)
        {
            // Wraps the one-argument action in a closure so that both overloads share the same
            // thread check.
            this.DispatchRequest(() => { action(content); });
        }

        #region Method for all interfaces

        /// <summary>
        /// 警告のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        private void InternalShowWarningMessageDialog(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // メッセージダイアログの表示
            Notification notice = new Notification
            {
                Content = message
            };
            // The warning result is not read back, so this path shows the message and returns
            // nothing.
            this.DispatchRequest<Notification>(this.WarningMessageRequest.Raise, notice);
        }

        /// <summary>
        /// OK情報のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        private bool InternalShowOkDialog(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // メッセージダイアログの表示
            Notification notice = new Notification
            {
                Content = message
            };
            // The return value depends on the handler of NormalMessageRequest replacing Content
            // with the boolean true; if Content still holds the message string, Equals gives
            // false.
            this.DispatchRequest<Notification>(this.NormalMessageRequest.Raise, notice);

            // 処理継続
            // true: OK
            // false : 未使用
            return Equals(notice.Content, true);
        }

        /// <summary>
        /// OK/Cancelのメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        private bool InternalShowConfirmOkCancelDialog(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // メッセージダイアログの表示
            Notification notice = new Notification
            {
                Content = message
            };
            // A handler that leaves Content as the message string, or sets anything but a boolean
            // true, makes this return false, which stands for Cancel.
            this.DispatchRequest<Notification>(this.ConfirmOkCancelRequest.Raise, notice);

            // 処理継続
            // true: OK
            // false : キャンセル
            return Equals(notice.Content, true);
        }

        /// <summary>
        /// YES/Noのメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        private bool InternalShowConfirmYesNoDialog(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // メッセージダイアログの表示
            Notification notice = new Notification
            {
                Content = message
            };
            // Only a boolean true in Content counts as Yes; a boxed true compares equal through
            // Equals, while the string "True" does not.
            this.DispatchRequest<Notification>(this.ConfirmYesNoRequest.Raise, notice);

            // 処理継続
            // true : YES
            // false : No
            return Equals(notice.Content, true);
        }
        #endregion
        #region Method for Warning Message Dialog

        /// <summary>
        /// 警告のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        public void ShowWarningMessageDialog(string message)
        {
            // 引数チェック
            if (message == null)
            {
                // The check happens here as well, because the message is logged before the
                // internal method would reject it.
                throw new ArgumentNullException(nameof(message));
            }

            this._logger.LogDebug("ShowWarningMessageDialog", MethodInfo.GetCurrentMethod().Name);
            // Warnings are logged at warning level; the other public methods log their message at
            // debug level only.
            this._logger.LogWarning(message, MethodInfo.GetCurrentMethod().Name);

            this.InternalShowWarningMessageDialog(message);
        }

        /// <summary>
        /// プロジェクターに対しサポートしていないと警告のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <param name="projector">対象プロジェクター</param>
        public void ShowUnsupportedOperationMessageDialog(Projector projector)
        {
            // 引数チェック
            if (projector == null)
            {
                throw new ArgumentNullException(nameof(projector));
            }

            // Formats the localized template with the projector's IP address in the current
            // culture; the text then goes through the same warning request as
            // ShowWarningMessageDialog.
            var message = string.Format(System.Globalization.CultureInfo.CurrentCulture, LanguageResource.Instance.ProjectorMessage_UnsupportedOperation, projector.ProjectorIPAddress);
            this._logger.LogDebug("ShowUnsupportedOperationMessageDialog", MethodInfo.GetCurrentMethod().Name);
            this._logger.LogDebug(message, MethodInfo.GetCurrentMethod().Name);

            this.InternalShowWarningMessageDialog(message);
        }

        #endregion
        #region Method for Confirm Message Yes/No Dialog

        /// <summary>
        /// 電源ONの確認のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <returns>処理継続</returns>
        public bool ShowTurnOnPowerConfirmDialog()
        {
            var message = LanguageResource.Instance.ConfirmMessge_TurnOnPower;
            this._logger.LogDebug("ShowTurnOnPowerConfirmDialog", MethodInfo.GetCurrentMethod().Name);
            this._logger.LogDebug(message, MethodInfo.GetCurrentMethod().Name);

            // Both power confirmations share ConfirmYesNoRequest, so they differ only in the
            // localized text; true means Yes was chosen.
            return this.InternalShowConfirmYesNoDialog(message);
        }

        /// <summary>
        /// 電源OFFの確認のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <returns>処理継続</returns>
        public bool ShowTurnOffPowerConfirmDialog()
        {
            var message = LanguageResource.Instance.ConfirmMessge_TurnOffPower;
            this._logger.LogDebug("ShowTurnOffPowerConfirmDialog", MethodInfo.GetCurrentMethod().Name);
            this._logger.LogDebug(message, MethodInfo.GetCurrentMethod().Name);

            return this.InternalShowConfirmYesNoDialog(message);
        }


        #endregion
        #region Method for Ok Message Dialog

        /// <summary>
        /// メッセージダイアログを表示します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>処理結果</returns>
        public bool ShowMessageDialog(string message)
        {
            // The message is not checked here; a null message reaches both log calls and is
            // rejected only inside InternalShowOkDialog.
            this._logger.LogDebug("ShowMessageDialog", MethodInfo.GetCurrentMethod().Name);
            this._logger.LogDebug(message, MethodInfo.GetCurrentMethod().Name);

            return this.InternalShowOkDialog(message);
        }

        #endregion
        #region Method for Confirm Message Ok/Cancel Dialog

        /// <summary>
        /// 調整終了の確認のメッセージダイアログを表示する処理を行います。
        /// </summary>
        /// <returns>処理継続</returns>
        public bool TerminateConfirmDialog()
        {
            var message = LanguageResource.Instance.ConfirmMessge_TerminateAdjustment;
            this._logger.LogDebug("TerminateConfirmDialog", MethodInfo.GetCurrentMethod().Name);
            this._logger.LogDebug(message, MethodInfo.GetCurrentMethod().Name);

            // This raises an OK/Cancel request, so the view bound to ConfirmOkCancelRequest decides
            // the answer.
            return this.InternalShowConfirmOkCancelDialog(message);
        }
        #endregion
    }
}
