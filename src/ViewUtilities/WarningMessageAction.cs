/*
 * Shows the content of a raised interaction request as a warning message box with an OK button,
 * the localized window name as caption and an exclamation icon. When the action is attached to a
 * Window the box is owned by it; otherwise the box has no owner.
 */
using MultiProjectionAutoAlignment.Languages;
using System;
using System.Windows;
using System.Windows.Interactivity;
using MultiProjectionAutoAlignment.MVVMUtilities;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// 警告メッセージを表示するWarningMessageActionのクラスです。
    /// </summary>
    public class WarningMessageAction : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// 呼び出し処理を行います。
        /// </summary>
        /// <param name="parameter">コールバックの引数</param>
        protected override void Invoke(object parameter)
        {
            if (parameter is InteractionRequestedEventArgs eventArgs)
            {
                if (eventArgs.Context == null)
                {
                    // A request without a context or content is treated as an error, unlike other
                    // parameter types, which are ignored.
                    throw new ArgumentNullException("Context");
                }

                if (eventArgs.Context.Content == null)
                {
                    throw new ArgumentNullException("Content");
                }

                // 警告のメッセージを表示
                this.GetMessageBoxShowFunc()
                (
                    eventArgs.Context.Content.ToString(),
                    LanguageResource.Instance.CommonWindowText_WindowName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation
                );
            }
        }

        /// <summary>
        /// メッセージボックスの表示を行う、関数オブジェクトを取得します。
        /// </summary>
        /// <returns>メッセージボックスの表示を行う、関数オブジェクト</returns>
        private Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult> GetMessageBoxShowFunc()
        {
            switch (this.AssociatedObject)
            {
                case Window window:
                    return (messageBoxText, caption, button, icon) => MessageBox.Show(window, messageBoxText, caption, button, icon);
                default:
                    // The method group binds to the MessageBox.Show overload that takes text,
                    // caption, button and icon.
                    return MessageBox.Show;
            }
        }
    }
}
