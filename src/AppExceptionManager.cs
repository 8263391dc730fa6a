/*
 * Turns exceptions into log entries and into text for an error message box. LogError writes the
 * exception's full ToString text, or a fixed note when it is null, through the injected logger,
 * together with the caller member, file and line that the compiler fills in. MakeMessageBoxString
 * tests the exception against a chain of types in order and builds text for the first match.
 * Aggregate exceptions recurse over their inner exceptions, and the project's projector-related
 * exceptions get their projector address prefixed in brackets. Cancellations give null, meaning
 * there is nothing to show, and anything else falls back to the localized unexpected-error text.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment
{
    /// <summary>
    /// 例外情報の処理管理クラスです。
    /// </summary>
    public class AppExceptionManager
    {
        // フィールド
        private readonly ILogger _logger;

        /// <summary>
        /// <see cref="AppExceptionManager"/>の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="logger">ロガー</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="logger"/>が<see langword="null"/>です。
        /// </exception>
        public AppExceptionManager(ILogger logger)
        {
            // A null logger is rejected here, so the two methods below can use _logger without
            // checks.
            _logger = logger ??
                throw new ArgumentNullException(
                    nameof(logger));
        }

        /// <summary>
        /// 例外情報をログに保存します。
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="callerName">呼び出し元メンバー名</param>
        /// <param name="callerFilePath">呼び出し元ソースファイルパス</param>
        /// <param name="callerLine">呼び出し元ソースファイル行番号</param>
        public void LogError(
            Exception ex
            , [CallerMemberName] string callerName = ""
            , [CallerFilePath] string callerFilePath = ""
            , [CallerLineNumber] int callerLine = -1)
        {
            // A null exception is still logged with its caller location rather than throwing, so
            // the place that reported it is not lost.
            if (ex is null)
            {
                _logger.LogError(
                    "Exception is null."
                    , callerName
                    , callerFilePath
                    , callerLine);
                // Return early so ex.ToString() below is never reached with a null reference.
                return;
            }
            // ログファイルにエラーを出力
            _logger.LogError(
                ex.ToString()
                , callerName
                , callerFilePath
                , callerLine);
        }

        /// <summary>
        /// エラーメッセージボックス表示用文字列を作成します。
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>エラーメッセージボックス表示用文字列</returns>
        public string MakeMessageBoxString(Exception ex)
        {
            // AggregateException
            if (ex is AggregateException aggregateException)
            {
                // An aggregate with no inner exceptions skips this block and gets the generic
                // unexpected-error text.
                if (aggregateException.InnerExceptions.Any())
                {
                    StringBuilder message = new StringBuilder();
                    foreach (var item in aggregateException.InnerExceptions)
                    {
                        // Each inner exception goes through this same method, so nested aggregates
                        // are flattened. Inners that map to null, such as cancellations, are
                        // dropped.
                        string itemMessage = MakeMessageBoxString(item);
                        if (itemMessage is not null)
                        {
                            // A newline goes only between entries. For example, inners
                            // [FormatException "bad", TaskCanceledException,
                            // UnauthorizedAccessException] give "bad\n" followed by the
                            // access-denied text.
                            if (0 < message.Length)
                            {
                                message.Append("\n");
                            }
                            message.Append(itemMessage);
                        }
                    }
                    // If every inner exception mapped to null, for example all were cancellations,
                    // the whole aggregate also yields null.
                    if (message.Length == 0)
                    {
                        return null;
                    }
                    return message.ToString();
                }
                return
                    LanguageResource.Instance.ApplicationErrorMessage_UnexpectedExceptionOccurredMessage;
            }
            // AutoAlignmentException
            if (ex is AutoAlignmentException autoAlignmentException)
            {
                var message = new StringBuilder();
                // The prefix has the form "[address] ", followed by the exception's own message.
                if (autoAlignmentException.ProjectorIPAddress is not null)
                {
                    message.Append("[");
                    message.Append(autoAlignmentException.ProjectorIPAddress.ToString());
                    message.Append("] ");
                }
                message.Append(autoAlignmentException.Message);
                // Only an AggregateException inner is expanded, one line per inner message. Those
                // inners use Message directly rather than recursing through this method, and only
                // DrawPatternException inners get an address prefix. Example: "[addrA]
                // outer\n[addrB] pattern failed".
                if (autoAlignmentException.InnerException is AggregateException innerAggregateException)
                {
                    foreach (var item in innerAggregateException.InnerExceptions)
                    {
                        message.Append("\n");
                        if (item is DrawPatternException drawPatternException
                            && drawPatternException.ProjectorIPAddress is not null)
                        {
                            message.Append("[");
                            message.Append(drawPatternException.ProjectorIPAddress.ToString());
                            message.Append("] ");
                        }
                        message.Append(item.Message);
                    }
                }
                return message.ToString();
            }
            // FactoryCommandException
            if (ex is FactoryCommandException factoryCommandException)
            {
                var message = new StringBuilder();
                // Uses the same "[address] message" shape as above. Any inner exception is
                // ignored.
                if (factoryCommandException.ProjectorIPAddress is not null)
                {
                    message.Append("[");
                    message.Append(factoryCommandException.ProjectorIPAddress.ToString());
                    message.Append("] ");
                }
                message.Append(factoryCommandException.Message);
                return message.ToString();
            }
            // ProjectionControllerException
            if (ex is ProjectionControllerException projectionControllerException)
            {
                // Uses the same "[address] message" shape. Any inner exception is ignored.
                var message = new StringBuilder();
                if (projectionControllerException.ProjectorIPAddress is not null)
                {
                    message.Append("[");
                    message.Append(projectionControllerException.ProjectorIPAddress.ToString());
                    message.Append("] ");
                }
                message.Append(projectionControllerException.Message);
                return message.ToString();
            }
            // タスクキャンセル例外
            if (ex is TaskCanceledException)
            {
                // Cancellation is not an error to report, so null tells the caller there is no
                // text.
                return null;
            }
            // 操作キャンセル例外
            if (ex is OperationCanceledException)
            {
                // This catches every OperationCanceledException, including the base type of the
                // task cancellation handled just above.
                return null;
            }
            // 入力値エラー(FormatException)
            if (ex is FormatException)
            {
                // The exception's own message is shown unchanged, not a localized resource string.
                StringBuilder message = new StringBuilder();
                message.Append(ex.Message);
                return message.ToString();
            }
            // アクセス権限エラー(UnauthorizedAccessException)
            if (ex is UnauthorizedAccessException)
            {
                StringBuilder message = new StringBuilder();
                // Only the fixed localized text is shown. The exception's message is dropped.
                message.Append(LanguageResource.Instance.FileErrorMessage_UnauthorizedAccess);
                return message.ToString();
            }

            // Only a null ex passes this check and reaches the final generic return.
            if (ex is not null)
            {
                var message = new StringBuilder();
                // The generic text is always followed by a newline. The exception's own message is
                // not included.
                message.Append(LanguageResource.Instance.ApplicationErrorMessage_UnexpectedExceptionOccurredMessage);
                message.Append("\n");
                // For a DrawPatternException with an address, only "[address] " follows the
                // newline. Any other type ends the text at the newline.
                if (ex is DrawPatternException drawPatternException
                    && drawPatternException.ProjectorIPAddress is not null)
                {
                    message.Append("[");
                    message.Append(drawPatternException.ProjectorIPAddress.ToString());
                    message.Append("] ");
                }
                // カメラ例外
                if (ex is EdsException edsException)
                {
                    // ログに原因追加
                    _logger.LogError(
                        edsException.Code.ToString("g")
                        , nameof(MakeMessageBoxString));
                }
                // For an EdsException, its Code, formatted with "g", was written to the log just
                // above under this method's name. The box text itself stays generic.
                return message.ToString();
            }
            // 予期しない例外の場合は、特定できないエラーメッセージを返す
            return
                LanguageResource.Instance.ApplicationErrorMessage_UnexpectedExceptionOccurredMessage;
        }
    }
}
