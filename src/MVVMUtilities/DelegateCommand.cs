using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
    /// <summary>
    /// デリゲートコマンドクラス
    /// UI要素の入力値に対し、対応するデリゲートを実行するクラス
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        /// <summary>
        /// 実行デリゲートメソッド
        /// </summary>
        private Action _execute;

        /// <summary>
        /// コマンド実行可能か判定するブール値を返すデリゲートメソッド
        /// </summary>
        private Func<bool> _canExecute;

        /// <summary>
        /// インスタンスの初期化を行う
        /// </summary>
        /// <param name="executeMethod">実行デリゲートメソッド</param>
        public DelegateCommand(Action executeMethod) : this(executeMethod, () => { return true; })
        {
        }

        /// <summary>
        /// インスタンスの初期化を行う
        /// </summary>
        /// <param name="execute">実行デリゲートメソッド</param>
        /// <param name="canExecute">コマンド実行可能か判定するブール値を返すデリゲートメソッド</param>
        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            // A null for either delegate throws with the name "execute". The single-argument
            // constructor supplies a delegate that always returns true.
            if (execute == null || canExecute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// 実行デリゲートメソッドを直接実行する
        /// </summary>
        public void Execute()
        {
            // Runs the delegate without consulting CanExecute, so direct callers must check it
            // first.
            _execute();
        }

        /// <summary>
        /// UI要素で指定された Execute（実行） メソッドのデリゲートメソッドを実行する
        /// </summary>
        /// <param name="param">IUIElement.CommandParameter プロパティに格納されている値</param>
        protected override void Execute(object param)
        {
            // The command parameter is ignored here and in CanExecute(object).
            this.Execute();
        }


        /// <summary>
        /// 実行デリゲートメソッドを実行可能か判定する
        /// </summary>
        /// <returns>実行デリゲートメソッドを実行可能ならtrue</returns>
        public bool CanExecute()
        {
            return _canExecute();
        }

        /// <summary>
        /// UI要素によって Execute（実行） メソッドのデリゲートメソッドが呼ばれるかどうかを判定する
        /// </summary>
        /// <param name="param">IUIElement.CommandParameter によって提供されているオブジェクト</param>
        /// <returns> Execute（実行） メソッドのデリゲートメソッドが実行可能ならtrue</returns>
        protected override bool CanExecute(object param)
        {
            return this.CanExecute();
        }
    }
}
