using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
    /// <summary>
    /// 引数付きデリゲートコマンドクラス
    /// UI要素の入力値を引数として、対応するデリゲートを実行するクラス
    /// </summary>
    /// <typeparam name="T">コマンドパラメーターの型</typeparam>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        /// <summary>
        /// 実行デリゲートメソッド
        /// </summary>
        private Action<T> _execute;

        /// <summary>
        /// コマンド実行可能か判定するブール値を返すデリゲートメソッド
        /// </summary>
        private Func<T, bool> _canExecute;

        /// <summary>
        /// インスタンスの初期化を行う
        /// </summary>
        /// <param name="execute">実行デリゲートメソッド</param>
        /// <param name="canExecute">コマンド実行可能か判定するブール値を返すデリゲートメソッド</param>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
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
        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// UI要素で指定された Execute（実行） メソッドのデリゲートメソッドを実行する
        /// </summary>
        protected override void Execute(object param)
        {
            this.Execute((T)param);
        }

        /// <summary>
        /// 実行デリゲートメソッドを実行可能か判定する
        /// </summary>
        public bool CanExecute(T parameter)
        {
            return _canExecute(parameter);
        }

        /// <summary>
        /// UI要素によって Execute（実行） メソッドのデリゲートメソッドが呼ばれるかどうかを判定する
        /// </summary>
        protected override bool CanExecute(object param)
        {
            return this.CanExecute((T)param);
        }
    }
}
