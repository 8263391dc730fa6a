/*
 * Closes the window the action is attached to or, for a Page, the window that is the page's direct
 * parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// ウィンドウを閉じるWindowCloseアクションのクラスです。
    /// </summary>
    public class WindowCloseAction : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// 呼び出し処理を行います。
        /// </summary>
        /// <param name="parameter">コールバックの引数</param>
        protected override void Invoke(object parameter)
        {
            // A missing associated object, or an element other than a Window or Page, makes the
            // action do nothing.
            if (this.AssociatedObject != null)
            {
                switch (this.AssociatedObject)
                {
                    case Window window:
                        CloseWindow(window);
                        return;
                    case Page page:
                        ClosePageParentWindow(page);
                        return;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// ウィンドウを閉じます。
        /// </summary>
        /// <param name="window">ウィンドウ</param>
        private static void CloseWindow(Window window)
        {
            window.Close();
        }

        /// <summary>
        /// ページの親のウィンドウを閉じます。
        /// </summary>
        /// <param name="page">ページ</param>
        private static void ClosePageParentWindow(Page page)
        {
            // Only a Window that is the page's direct Parent is closed; a page hosted inside a
            // Frame or another element has a non-Window parent and is left open.
            if (page.Parent is Window window)
            {
                window.Close();
            }
        }
    }
}
