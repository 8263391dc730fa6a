/*
 * Disposes a window's DataContext when the window closes, if that DataContext implements
 * IDisposable. The Closed handler is added on attach and removed on detach, so a detached behavior
 * no longer disposes anything.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// ウィンドウ破棄時にViewModelを破棄するビヘイビアクラスです。
    /// </summary>
    public class ViewModelDisposeBehavior : Behavior<Window>
    {
        #region Override Method
        /// <summary>
        /// アタッチ処理を行います。
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Closed += OnClosed;
        }

        /// <summary>
        /// デタッチ処理を行います。
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Closed -= OnClosed;
        }
        #endregion
        #region Event

        /// <summary>
        /// Windowが閉じられた時、ViewModelが破棄可能な場合は破棄します。
        /// </summary>
        /// <param name="sender">送信者の情報</param>
        /// <param name="e">イベント引数</param>
        private void OnClosed(object sender, EventArgs e)
        {
            // DataContext is read at close time, so only the view model set at that moment is
            // disposed; earlier ones are not.
            if (this.AssociatedObject.DataContext is IDisposable viewModel)
            {
                viewModel.Dispose();
            }
        }

        #endregion
    }
}
