/*
 * Backs a progress window with three pieces: a message fixed at construction, a percentage fed by
 * a Progress<int> reporter, and a cancel command tied to an optional CancellationTokenSource. The
 * caller reports through the Progress<int> it passed in. Each report raises ProgressChanged, which
 * OnProgressChanged copies into ProgressPercentage. The cancel command is enabled only while a
 * token source exists and has not been cancelled.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;
using System.Threading;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProgressWindowViewModel :
        BindableBase
    {
        private readonly ILogger _logger;
        /// <summary>
        /// フィールド変数定義
        /// </summary>
        private string _progressMessage;
        private int _progressPercentage;
        /// <summary>
        /// May be null. Then HasCancellationTokenSource is false and the cancel command can never
        /// execute.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// 進捗メッセージを取得する。
        /// [バインド用]
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }
            private set
            {
                SetProperty(ref _progressMessage, value);
            }
        }
        /// <summary>
        /// 進捗率を取得する。
        /// [バインド用]
        /// </summary>
        public int ProgressPercentage
        {
            get
            {
                return _progressPercentage;
            }
            private set
            {
                SetProperty(ref _progressPercentage, value);
            }
        }

        /// <summary>
        /// キャンセルコマンドを取得する。
        /// [バインド用]
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get; private set;
        }

        public bool HasCancellationTokenSource
        {
            get
            {
                return _cts != null;
            }
        }

        public ProgressWindowViewModel(string message,
            Progress<int> progress,
            CancellationTokenSource cts)
        {
            this._logger = LoggerFactory.GetLoggerInstance();

            // message and progress are required, but cts is not, so a window without cancellation
            // is built by passing null for it.
            this.ProgressMessage = message ?? throw new ArgumentNullException(nameof(message));
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
            this._cts = cts;

            // Progress<int> raises ProgressChanged on the synchronization context it captured when
            // it was created, so a report made from a worker thread is delivered on that context.
            progress.ProgressChanged += OnProgressChanged;

            this.CancelCommand = new DelegateCommand(CancelCommandExecute, CanCancelCommandExecute);
        }

        #region Event Implementation

        private void CancelCommandExecute()
        {
            _logger.LogInfo("Click Cancel Button");

            _cts?.Cancel();
            // Requerying after Cancel makes CanCancelCommandExecute see IsCancellationRequested as
            // true, so the command becomes disabled and further clicks do nothing.
            CancelCommand.RaiseCanExecuteChanged();
        }

        private bool CanCancelCommandExecute()
        {
            if (_cts == null)
            {
                return false;
            }
            return !this._cts.IsCancellationRequested;
        }

        private void OnProgressChanged(object sender, int e)
        {
            this.ProgressPercentage = e;
        }

        #endregion Event Implementation
    }
}
