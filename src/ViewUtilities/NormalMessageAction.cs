/*
 * Answers an interaction request with a modal information box that has only an OK button and the
 * asterisk icon. The request's Content is shown as text under the localized window name. Content
 * is then replaced with the bool result of comparing the answer with OK, and the callback runs so
 * the requester knows the box was dismissed. When the action is attached to a Window, the box is
 * owned by it; otherwise it has no owner.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;
using System.Windows;
using System.Windows.Interactivity;
using MessageBox = System.Windows.MessageBox;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// 通常のメッセージボックスの要求を処理するトリガー アクションです。
    /// </summary>
    public class NormalMessageAction :
        TriggerAction<DependencyObject>
    {
        #region Overrides

        /// <summary>
        /// アクションを呼び出します。
        /// </summary>
        /// <param name="parameter">アクションのパラメーターです。 パラメーターは、アクションに渡される最終的な値に変換されます</param>
        protected override void Invoke(object parameter)
        {
            // Parameters that are not interaction request arguments are ignored.
            if (parameter is InteractionRequestedEventArgs args)
            {
                if (args.Context is null)
                {
                    // nameof yields "Context" here and "Content" below as the parameter name of
                    // the thrown exception.
                    throw new ArgumentNullException(
                        nameof(args.Context));
                }
                if (args.Context.Content is null)
                {
                    throw new ArgumentNullException(
                        nameof(args.Context.Content));
                }
                // Boolカラムに結果を格納し、コールバックを呼びコンテンツを操作できるようにする
                var result =
                    GetMessageBoxShowFunc().Invoke(
                        // メッセージテキストを指定
                        args.Context.Content.ToString()
                        // ウィンドウのタイトルを指定
                        , LanguageResource.Instance.CommonWindowText_WindowName
                        // OK ボタンを指定
                        , MessageBoxButton.OK
                        // アスタリスクを指定
                        , MessageBoxImage.Asterisk);
                // The message text in Content is replaced by a bool, which is true when the box
                // returns OK, its only button.
                args.Context.Content = result == MessageBoxResult.OK;
                // The callback runs after Content is set, so the requester is notified only once
                // the box has closed.
                args?.Callback();
            }
        }

        /// <summary>
        /// <see cref="MessageBox.Show(string, string, MessageBoxButton, MessageBoxImage)"/> 静的メソッドを、
        /// <see cref="MessageBox.Show(DependencyObject, string, string, MessageBoxButton, MessageBoxImage)"/> 静的メソッドのインスタンスで呼び出す
        /// <see cref="Func{String, String, MessageBoxButton, MessageBoxImage, MessageBoxResult}"/> デリゲートを取得します。
        /// </summary>
        /// <returns>
        /// <see cref="MessageBox.Show(string, string, MessageBoxButton, MessageBoxImage)"/> 静的メソッドを
        /// <see cref="MessageBox.Show(DependencyObject, string, string, MessageBoxButton, MessageBoxImage)"/>.の為、
        /// <see cref="Func{MessageBoxResult}"/> デリゲート
        /// </returns>
        private Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult> GetMessageBoxShowFunc()
        {
            // With a Window host, the box is owned by that window and stays modal and in front of
            // it.
            if (AssociatedObject is Window window)
            {
                return
                    (messageBoxText
                    , caption
                    , button
                    , icon
                    ) =>
                    {
                        return
                            MessageBox.Show(
                                window
                                , messageBoxText
                                , caption
                                , button
                                , icon);
                    };
            }
            // The four-argument Show overload is used as a delegate, so the box has no owner
            // window.
            return MessageBox.Show;
        }

        #endregion Overrides
    }
}
