/*
 * Asks the user to confirm closing a window and cancels the close unless they press OK. It expects
 * the CancelEventArgs of a closing event. It shows an OK/Cancel box with Caption and Message only
 * when NeedInquiry is true and the window is not closing with DialogResult true. The three
 * settings are dependency properties, so they can be bound or styled in XAML, and they default to
 * no inquiry, "Application" and "Quit?".
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// ウィンドウを閉じる前の動作を指定するWindowClosingAction
    /// のクラスです。
    /// </summary>
    public class WindowClosingAction : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// ダイアログの要否です。
        /// </summary>
        public static readonly DependencyProperty NeedInquiryProperty = Register("NeedInquiry", typeof(bool), false);

        /// <summary>
        /// メッセージのタイトルです。
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = Register("Caption", typeof(string), "Application");

        /// <summary>
        /// メッセージです。
        /// </summary>
        public static readonly DependencyProperty MessageProperty = Register("Message", typeof(string), "Quit?");

        /// <summary>
        /// ダイアログの要否を取得、設定します
        /// </summary>
        public bool NeedInquiry
        {
            // Read on each close attempt, so changing it while the window is open takes effect at
            // the next attempt.
            get => (bool)GetValue(NeedInquiryProperty);
            set => SetValue(NeedInquiryProperty, value);
        }

        /// <summary>
        /// メッセージのタイトルを取得、設定します
        /// </summary>
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        /// <summary>
        /// メッセージを取得、設定します
        /// </summary>
        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        /// <summary>
        /// 呼び出し処理を行います。
        /// </summary>
        /// <param name="parameter">コールバックの引数</param>
        protected override void Invoke(object parameter)
        {
            // Any other argument type, or an associated object that is not a Window, leaves the
            // close untouched.
            if (parameter is CancelEventArgs eventArgs)
            {
                Window window = this.AssociatedObject as Window;
                if (window != null)
                {
                    // ウィンドウを終了する設定で、“OK”を選択している場合はダイアログを表示しない。
                    if (window.DialogResult != null)
                    {
                        // A DialogResult of false or null still goes on to the inquiry; only true
                        // skips it.
                        if ((bool)window.DialogResult)
                        {
                            return;
                        }
                    }

                    // ダイアログの要否がfalseなら、ダイアログを表示しない。
                    if (!this.NeedInquiry)
                    {
                        // With NeedInquiry false, the default, the window closes without a prompt.
                        return;
                    }

                    // ダイアログを表示し、
                    MessageBoxResult result = MessageBox.Show(
                        window,
                        this.Message,
                        this.Caption,
                        MessageBoxButton.OKCancel);

                    // OKならそのままウィンドウを閉じ、
                    // キャンセルならイベントをキャンセルして閉じない
                    eventArgs.Cancel = (result != MessageBoxResult.OK);
                }
            }
        }

        /// <summary>
        /// 依存関係プロパティの登録処理を行います。
        /// </summary>
        /// <param name="name">プロパティ名</param>
        /// <param name="propertyType">プロパティタイプ</param>
        /// <param name="defaultValue">初期値</param>
        /// <returns>依存関係プロパティ</returns>
        private static DependencyProperty Register(string name, System.Type propertyType, object defaultValue)
        {
            UIPropertyMetadata metadata = new UIPropertyMetadata { DefaultValue = defaultValue };
            // Registers the property on WindowClosingAction with the given default; each name can
            // be registered only once for this owner type, so a repeated name throws.
            return DependencyProperty.Register(name, propertyType, typeof(WindowClosingAction), metadata);
        }
    }
}
