using MultiProjectionAutoAlignment.MVVMUtilities;
using System;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// IActiveAwareオブジェクトのIsActiveプロパティを管理するクラス
    /// </summary>
    public class ScopedIsActive : IDisposable
    {
        /// <summary>
        /// IActiveAwareオブジェクトのインスタンス
        /// </summary>
        private IList<IActiveAware> _commands;

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="commands">IActiveAwareオブジェクト群</param>
        public ScopedIsActive(params IActiveAware[] commands)
        {
            if (commands == null) { throw new ArgumentNullException(nameof(commands)); }
            // At least one command is required.
            if (commands.Length == 0) { throw new ArgumentOutOfRangeException(nameof(commands)); }

            _commands = commands;
            // The commands become active on construction. Wrap the instance in a using block so
            // that Dispose makes them inactive again.
            SetActive(true);
        }

        /// <summary>
        /// インスタンスのファイナライザ
        /// </summary>
        ~ScopedIsActive()
        {
            // Without Dispose, the finalizer leaves IsActive as it is: the commands belong to the UI
            // thread, and a newer scope may have activated them since.
            Dispose(false);
        }

        /// <summary>
        /// IActiveAwareオブジェクトインスタンスの破棄を行う
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IActiveAwareオブジェクトインスタンスの破棄を行う
        /// </summary>
        /// <param name="disposing">マネージリソースの明示的な破棄なら真</param>
        protected virtual void Dispose(bool disposing)
        {
            // Each call sets IsActive to false again, so repeated Dispose calls leave the same
            // state.
            if (disposing)
            {
                SetActive(false);
            }
        }

        /// <summary>
        /// IActiveAwareを示すか否かを示す論理値を設定する
        /// </summary>
        /// <param name="active">IActiveAwareを示すならtrue</param>
        private void SetActive(bool active)
        {
            if (_commands == null) { return; }

            foreach (var command in _commands)
            {
                command.IsActive = active;
            }
        }
    }
}
