/*
 * Answers an interaction request with a modal OK/Cancel question box. The request's Content is
 * shown as text under the localized window name. Content is then replaced with true if OK was
 * chosen and false otherwise, and the request's callback runs so the requester can read that
 * answer. When the action is attached to a Window, the box is owned by that window; otherwise it
 * is shown without an owner.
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
    /// 確認ボタン（OK/Cancel）のメッセージボックスの要求を処理するトリガー アクションです。
    /// </summary>
    public class ConfirmOkCancelAction :
        TriggerAction<DependencyObject>
    {
        #region Overrides

        /// <summary>
        /// アクションを呼び出します。
        /// </summary>
        /// <param name="parameter">アクションのパラメーターです。 パラメーターは、アクションに渡される最終的な値に変換されます</param>
        protected override void Invoke(object parameter)
        {
            // Parameters of any other type are ignored without error.
            if (parameter is InteractionRequestedEventArgs args)
            {
                // nameof here yields the name "Context", and below "Content", as the exception's
                // parameter name.
                if (args.Context is null)
                {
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
                        // OKCancel ボタンを指定
                        , MessageBoxButton.OKCancel
                        // Question 画像
                        , MessageBoxImage.Question);
                // The message text in Content is overwritten by a bool. Any result other than OK,
                // including closing the box, stores false.
                args.Context.Content = result == MessageBoxResult.OK;
                // The callback runs only after Content holds the answer, because the requester
                // reads the result there.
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
            // Passing the owner window keeps the box in front of that window and modal to it.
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
            // The method group converts to the four-argument Show overload, which shows a box with
            // no owner.
            return MessageBox.Show;
        }

        #endregion Overrides
    }
}
