/*
 * Base for ICommand implementations. It captures the synchronization context current at
 * construction, and RaiseCanExecuteChanged posts the event to that context when called from
 * another thread and raises it inline otherwise. The ICommand members are implemented explicitly
 * and forward to the protected abstract Execute and CanExecute that subclasses supply. IsActive
 * raises IsActiveChanged only when the value actually changes.
 */
using System;
using System.Threading;
using System.Windows.Input;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
    /// <summary>
    /// デリゲートコマンドの基底クラス
    /// </summary>
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        /// <summary>
        /// インスタンス生成時の同期コンテキスト（UIスレッド）
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;

        /// <summary>
        /// アクティブ状態
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// インスタンスの初期化を行う
        /// </summary>
        protected DelegateCommandBase()
        {
            // Null when constructed on a thread with no current context; RaiseCanExecuteChanged
            // then always raises on the caller's thread.
            _synchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// コマンド実行可否が変化したことを通知するイベント
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// IsActiveが変化したことを通知するイベント
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// アクティブならtrue
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) { return; }
                _isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// CanExecuteChangedイベントを、インスタンス生成時の同期コンテキスト上で発生させる
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot leave a null to invoke.
            var handler = CanExecuteChanged;
            if (handler == null) { return; }

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                // Post returns before the handlers run; the delegate captured above is used, so
                // subscribers added after this call are not notified by it.
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Explicit implementation: calls through ICommand reach the subclass override, while code
        /// holding the concrete type sees the subclass's public overloads, such as
        /// DelegateCommand&lt;T&gt;.Execute(T).
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        /// <summary>
        /// UI要素から呼ばれるコマンドを実行する
        /// </summary>
        /// <param name="parameter">IUIElement.CommandParameter プロパティに格納されている値</param>
        protected abstract void Execute(object parameter);

        /// <summary>
        /// UI要素から呼ばれるコマンドが実行可能か判定する
        /// </summary>
        /// <param name="parameter">IUIElement.CommandParameter プロパティに格納されている値</param>
        /// <returns>実行可能ならtrue</returns>
        protected abstract bool CanExecute(object parameter);
    }
}
