/*
 * Lists projectors found by network discovery, lets the user tick which ones to include, and
 * either saves their adjustment values to an XML file or loads such a file back into the
 * registered projectors. Each discovery event queries the projector's power and adds one row per
 * serial number to Projectors. Ticking a row starts a pool task that re-checks power and mirrors
 * the row into SelectedProjectors, whose count enables or disables Save. Both collections are
 * shared with WPF through BindingOperations synchronization, each guarded by its own lock object.
 * Load and Save each run as a task shown in a progress modal, with one shared Progress<int> and a
 * fresh CancellationTokenSource for each run.
 */
using MultiProjectionAutoAlignment.Configuration;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using MultiProjectionAutoAlignment.ViewUtilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// ProjectorAdjustmentFileWindow 用ViewModel
    /// </summary>
    public class ProjectorAdjustmentFileWindowViewModel : BindableBase, IDisposable
    {
        private readonly ILogger _logger;
        private ProjectorAdjustmentFileContext _appContext;
        /// <summary>
        /// Replaced with a new source at the start of every load or save, so the progress window of
        /// a run holds the token source for that run only.
        /// </summary>
        private CancellationTokenSource _ProjectorAdjustmentFileCancelTokenSource;
        /// <summary>
        /// One reporter is reused by every run and passed both to the file operation and to the
        /// progress window; it is created in the constructor, so it captures the synchronization
        /// context current there.
        /// </summary>
        private Progress<int> _ProjectorAdjustmentFileProgress;
        private IDialogHelper _dialogHelper;
        /// <summary>
        /// Set on the first Dispose call so that later calls return without touching the context
        /// again.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Both message requests are forwarded from the dialog helper, so the view binds to the
        /// helper's requests through this view model.
        /// </summary>
        public InteractionRequest<Notification> WarningMessageRequest => _dialogHelper.WarningMessageRequest;
        public InteractionRequest<Notification> NormalMessageRequest => _dialogHelper.NormalMessageRequest;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectorAdjustmentFileWindowViewModel()
        {
            _logger = LoggerFactory.GetLoggerInstance();
            _appContext = new ProjectorAdjustmentFileContext();
            _ProjectorAdjustmentFileCancelTokenSource = new CancellationTokenSource();
            _ProjectorAdjustmentFileProgress = new Progress<int>();
            // The helper is given the application dispatcher, so constructing this view model
            // needs a running WPF Application whose Current is set.
            _dialogHelper = new DialogHelper(System.Windows.Application.Current.Dispatcher);
            // The order matters: InitializeWindow creates the commands before assigning the
            // IsEnable flags, whose setters call RaiseCanExecuteChanged on them, and
            // InitializeProjector subscribes to discovery last, after the collections and lock
            // objects exist.
            InitializeWindow();
            InitializeProjectorDetector();
            InitializeProjector();
        }

        ~ProjectorAdjustmentFileWindowViewModel()
        {
            // The finalizer path passes false, so only the event handler is detached and the
            // context is not disposed.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
            // Detached on both paths so that later discovery events no longer reach this instance.
            _appContext.DetectProjector.ProjectorDetected -= OnProjectorDetected;
            if (disposing)
            {
                // The context is disposed only on an explicit Dispose call.
                _appContext.Dispose();
            }
        }

        private bool _isEnableLoadFileCommand = false;
        private bool _isEnableSaveFileCommand = false;

        #region Commands

        /// <summary>
        /// プロジェクター調整値ファイル保存コマンド
        /// </summary>
        public DelegateCommand SaveFileCommand { get; private set; }

        /// <summary>
        /// プロジェクター調整値ファイル読み込みコマンド
        /// </summary>
        public DelegateCommand LoadFileCommand { get; private set; }

        /// <summary>
        /// Loadコマンド活性/非活性のフラグ
        /// </summary>
        public bool IsEnableLoadFileCommand
        {
            get
            {
                return _isEnableLoadFileCommand;
            }
            set
            {
                // The stored flag is what CanLoadFileCommandExecute returns, so the command is
                // told to re-query it right after the value changes.
                SetProperty(ref _isEnableLoadFileCommand, value);
                LoadFileCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Saveコマンド活性/非活性のフラグ
        /// </summary>
        public bool IsEnableSaveFileCommand
        {
            get
            {
                return _isEnableSaveFileCommand;
            }
            set
            {
                // Same pattern as Load: Save's CanExecute reads this flag, so bound buttons
                // refresh after every assignment.
                SetProperty(ref _isEnableSaveFileCommand, value);
                SaveFileCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// <see cref="MultiProjectionAutoAlignment.Views.ProjectorAdjustmentFileWindow"/>のFileボタン周りの初期化を行います。
        /// </summary>
        public void InitializeWindow()
        {
            // Each command wraps a private method, and its CanExecute reads the matching IsEnable
            // flag.
            SaveFileCommand = new DelegateCommand(() => { SaveFileCommandExecute(); }
            ,() => { return CanSaveFileCommandExecute(); }
            );
            LoadFileCommand = new DelegateCommand(() => { LoadFileCommandExecute(); }
            , () => { return CanLoadFileCommandExecute(); }
            );
            // 一括切替スイッチ用
            CheckAllProjectorCommand = new DelegateCommand<bool?>(
                (onoff) =>
                {
                    CheckAllProjectorCommandExecute(onoff);
                },
                (onoff) =>
                {
                    return true;
                }
                );
            ProgressWindowRequest = new InteractionRequest<Notification>();
            // Both commands start disabled; Load is enabled once a projector is detected, and Save
            // once a projector is selected.
            IsEnableLoadFileCommand = false;
            IsEnableSaveFileCommand = false;
        }


        private bool CanLoadFileCommandExecute()
        {
            return IsEnableLoadFileCommand;
        }

        private bool CanSaveFileCommandExecute()
        {
            return IsEnableSaveFileCommand;
        }

        // Loadボタンの動作
        private async void LoadFileCommandExecute()
        {
            _logger.LogInfo("Click LoadFileButton");
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "XML file(*.xml)|*xml",
                FilterIndex = 1,
                AddExtension = true,
                DefaultExt = ".xml"
            };
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var file = new ProjectorAdjustmentFile();
                // The chosen file is parsed into the adjustment list before any projector is
                // contacted.
                file.FromXml(dlg.FileName);

                // プロジェクター調整値ファイルに含まれているプロジェクターのシリアル番号を取得
                string[] serialNumbers = file.AdjustmentValueList.Select(b => b.SerialNumber).ToArray();

                // プロジェクター調整値ファイルに含まれているプロジェクターが、現在アプリケーションに登録されているかを確認
                Projector[] registeredProjectors;
                lock (_mutexProjectors)
                {
                    // Snapshot taken under the lock, because discovery handlers may add rows to
                    // Projectors while the file is checked and sent.
                    registeredProjectors = Projectors.Select(b => b.Projector).ToArray();
                }
                bool isContain = false;
                // Every serial in the file must match a registered projector, while extra
                // registered projectors are allowed; for example, file {A, B} with registered {A,
                // B, C} passes, but file {A, D} stops at D with a warning and nothing is sent. A
                // file with no entries passes this check.
                foreach (string serialNumber in serialNumbers)
                {
                    isContain = false;
                    foreach (var projector in registeredProjectors)
                    {
                        if (projector.ProjectorSerialNumber == serialNumber)
                        {
                            isContain = true;
                            break;
                        }
                    }
                    if (!isContain)
                    {
                        _logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "projector not found :{0}", serialNumber));
                        _dialogHelper.ShowWarningMessageDialog(
                        LanguageResource.Instance.FileErrorMessage_DifferenceProjectorConfiguration);
                        return;
                    }
                }

                _ProjectorAdjustmentFileCancelTokenSource = new CancellationTokenSource();
                var cts = _ProjectorAdjustmentFileCancelTokenSource;
                // All registered projectors are passed, not only the checked ones; the result
                // pairs each projector address with a success flag.
                Task<List<Tuple<System.Net.IPAddress, bool>>> task =
                    file.SetAdjustmentValueToProjectorAsync(registeredProjectors, _ProjectorAdjustmentFileProgress, cts.Token);
                // The progress window is raised before awaiting, with the same task, reporter and
                // token source that drive the run.
                ShowProgressModalWindow("", task, _ProjectorAdjustmentFileProgress, cts);
                await task;

                // If any pair failed, the warning lists only the failed addresses; for example,
                // results (P1, true) and (P2, false) give a warning naming P2 alone. Otherwise the
                // success message lists every address in the result.
                if (task.Result.Where(p => p.Item2 == false).Any())
                {
                    // 失敗したプロジェクターの数だけループ
                    string message = LanguageResource.Instance.ParameterSavePage_FileLoadLabel + " : " + LanguageResource.Instance.ParameterSavePage_FileSaveSuccessFailed;
                    foreach (var ip in task.Result.Where(p => p.Item2 == false).Select(p => p.Item1))
                    {
                        message += Environment.NewLine;
                        message += ip.ToString();
                    }
                    _dialogHelper.ShowWarningMessageDialog(message);
                }
                else
                {
                    string message = LanguageResource.Instance.ParameterSavePage_FileLoadSuccessMessage;
                    foreach (var ip in task.Result.Select(p => p.Item1))
                    {
                        message += Environment.NewLine;
                        message += ip.ToString();
                    }
                    _dialogHelper.ShowMessageDialog(message);            
                }

            }
        }

        // Saveボタンの動作
        private async void SaveFileCommandExecute()
        {
            _logger.LogInfo("Click SaveFileButton");
            var dlg = new System.Windows.Forms.SaveFileDialog
            {
                FileName = "",
                Filter = "XML file(*.xml)|*xml",
                FilterIndex = 1,
                AddExtension = true,
                DefaultExt = ".xml"

            };
        
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A fresh source for this run, so the token source passed to the progress window
                // is tied to this save only.
                _ProjectorAdjustmentFileCancelTokenSource = new CancellationTokenSource();
                var cts = _ProjectorAdjustmentFileCancelTokenSource;
                var file = new ProjectorAdjustmentFile();
                // Only checked projectors that passed the power check are saved, because
                // SelectedProjectors holds only those. It is read under the lock its pool tasks take.
                Projector[] selected;
                lock (_mutexSelectedProjectors)
                {
                    selected = SelectedProjectors.Select(b => b.Projector).ToArray();
                }
                // Returns true when the values were read and written to the chosen file, and false
                // otherwise.
                Task<bool> task = file.GetAdjustmentValueFromProjectorAsync(
                    selected,
                    dlg.FileName,
                    _ProjectorAdjustmentFileProgress,
                    cts.Token);
                ShowProgressModalWindow("", task, _ProjectorAdjustmentFileProgress, cts);

                try
                {
                    // Both outcomes use the normal message dialog; only the text differs.
                    if (await task)
                    {
                        string message = LanguageResource.Instance.ParameterSavePage_FileSaveSuccessMessage;
                        _dialogHelper.ShowMessageDialog(message);
                    }
                    else
                    {
                        string message = LanguageResource.Instance.ParameterSavePage_FileSaveLabel + " : " + LanguageResource.Instance.ParameterSavePage_FileSaveSuccessFailed;
                        _dialogHelper.ShowMessageDialog(message);
                    }
                }
                catch (FactoryCommandException e)
                {
                    // 値登録要求に対して、プロジェクタから応答が無い場合は、対象プロジェクターを未チェックにして、Disableにする。
                    if (e.ProjectorIPAddress != null)
                    {
                        lock (_mutexProjectors)
                        {
                            var prs = Projectors.Where(p => p.Projector.ProjectorIPAddress == e.ProjectorIPAddress);
                            if (prs.Count() >= 1)
                            {
                                var pr = prs.First();
                                pr.Checked = false;
                                pr.IsEnabled = false;
                            }
                        }
                    }
                    // After the row is updated the exception is rethrown, so it still leaves this
                    // async void method.
                    throw e;
                }
            }
        }

        #endregion

        ////////////////////////////////////////////////

        #region Projector Detector

        // Deviceタブ
        /// <summary>
        /// プロジェクター探索ボタン処理用のコマンド
        /// </summary>
        public DelegateCommand DeviceDetectionCommand { get; private set; }

        /// <summary>
        /// <see cref="MultiProjectionAutoAlignment.Views.ProjectorAdjustmentFileWindow"/>のDeviceタブ周りの初期化を行います。
        /// </summary>
        private void InitializeProjectorDetector()
        {
            // The detection button can always execute.
            DeviceDetectionCommand = new DelegateCommand(DetectProjectorCommandExecute, CanDeviceDetectionCommandExecute);
        }
        private bool CanDeviceDetectionCommandExecute()
        {
            return true;
        }

        #endregion

        ////////////////////////////////////////////////

        #region Projector
        /// <summary>
        /// プロジェクター一覧
        /// </summary>
        public ObservableCollection<ProjectorInfoForProjectorAdjustmentFile> Projectors { get; private set; }

        /// <summary>
        /// チェックされたプロジェクター一覧
        /// </summary>
        public ObservableCollection<ProjectorInfoForProjectorAdjustmentFile> SelectedProjectors { get; private set; }

        /// <summary>
        /// <see cref="MultiProjectionAutoAlignment.Views.ProjectorAdjustmentFileWindow"/>のアプリケーション情報にあるプロジェクター周りの初期化を行います。
        /// </summary>
        private void InitializeProjector()
        {
            // プロジェクター候補リスト作成
            Projectors = new ObservableCollection<ProjectorInfoForProjectorAdjustmentFile>();
            // The lock object must exist before EnableCollectionSynchronization, and every change
            // to Projectors from another thread must take this same object.
            _mutexProjectors = new object();
            BindingOperations.EnableCollectionSynchronization(Projectors, _mutexProjectors);

            // 保存対象プロジェクター用
            SelectedProjectors = new ObservableCollection<ProjectorInfoForProjectorAdjustmentFile>();
            // SelectedProjectors is changed from the pool tasks started by the checkbox handler,
            // so it needs the same cross-thread support, under the lock those tasks take.
            _mutexSelectedProjectors = new object();
            // Registered with a separate lock, so SelectedProjectors work does not block on the
            // Projectors lock.
            BindingOperations.EnableCollectionSynchronization(SelectedProjectors, _mutexSelectedProjectors);

            // Subscribed last, once both collections and both lock objects are ready for the
            // handler.
            _appContext.DetectProjector.ProjectorDetected += OnProjectorDetected;
        }

        private object _mutexProjectors;
        private object _mutexSelectedProjectors;

        /// <summary>
        /// Returns false while DeviceDetectionCommand is marked active by the ScopedIsActive scope
        /// in DetectProjectorCommandExecute.
        /// </summary>
        private bool CanDetectProjectorCommandExecute()
        {
            if (DeviceDetectionCommand.IsActive)
            {
                return false;
            }
            return true;
        }
        private void DetectProjectorCommandExecute() {
            _logger.LogInfo("Click DetectProjector");
            // The command stays marked active only while SendDiscovery runs; found projectors
            // arrive later through ProjectorDetected.
            using (new ScopedIsActive(DeviceDetectionCommand))
            {
                _appContext.DetectProjector.SendDiscovery();
            }
        }

        private void OnProjectorDetected(object sender, DetectProjectorEventArgs e)
        {
            // ProjectorInitializeは非同期に走るので、2重で呼ばれる可能性がある。
            bool doesCreatedNew;
            // The named mutex is not acquired and serves only as a marker: while one handler holds
            // a handle for this projector's name, a concurrent handler sees createdNew false and
            // returns. The handle closes at the end of the using block, so later detections of the
            // same projector run again.
            using (var projInitMutex = new System.Threading.Mutex(false, e.Projector.InitializeProjectorMutexName, out doesCreatedNew))
            {
                if (doesCreatedNew == false)
                {
                    _logger.LogDebug(string.Format(CultureInfo.InvariantCulture, "[{0}] プロジェクター初期化処理の重複を検出しました。",e.Projector.ProjectorIPAddress));
                    return;
                }

                // プロジェクターを検索する。
                ProjectorInfoForProjectorAdjustmentFile existProjectorRow = null;
                ProjectorInfoForProjectorAdjustmentFile newProjectorRow;
                lock (_mutexProjectors)
                {
                    // Rows are matched by serial number, which keeps at most one row per
                    // projector.
                    existProjectorRow = Projectors.SingleOrDefault(obj => obj.Projector.EqualProjectorSerialNumber(e.Projector));
                }

                // すでにプロジェクターが検出されていた場合は、Power情報を最新にする（処理は他の更新処理と多重になる可能性がある）。
                if (existProjectorRow != null)
                {
                    // A known projector only has its power and enabled state refreshed, and no new
                    // row is added.
                    UpdateParameterForSelectProjector(existProjectorRow);
                    return;
                }

                // 検出した初めてのプロジェクターの場合はプロジェクター一覧に追加する。
                newProjectorRow = new ProjectorInfoForProjectorAdjustmentFile(e.Projector);
                // Power is queried before the row is added, so the row appears with its current
                // status.
                UpdateParameterForSelectProjector(newProjectorRow);
                // Checkedプロパティを有効化するタイミングで非同期に値を変更する（CPU負荷削減）操作させないと結構なCPU負荷がかかる。
                newProjectorRow.CheckedChanged +=
                    async (sender2, e2) => await Task.Factory.StartNew(() => OnStackProjectorCheckedChanged(sender2, e2));
               lock (_mutexProjectors)
                {
                    Projectors.Add(newProjectorRow);
               }
                // The count is read right after an Add, so it is at least one and Load becomes
                // enabled.
                if (Projectors.Count > 0)
                {
                    IsEnableLoadFileCommand = true;
                }
                else
                {
                    IsEnableLoadFileCommand = false;
                }
            }
        }

        /// <summary>
        /// 対象プロジタクターのパワーステータスなどを最新状態にします。
        /// </summary>
        /// <remarks>
        /// 対象プロジェクターの以下情報を更新します。
        /// ・ パワーステータス
        /// </remarks>
        /// <param name="pjrow"></param>
        private static void UpdateParameterForSelectProjector(ProjectorInfoForProjectorAdjustmentFile pjrow)
        {
            // パワーステータスが変化している可能性（Standby、On）があるので、最新化する。
            // パワーが切れていた場合はキャッシュされた情報が取れる。
            pjrow.Projector.FetchStartupInfo();
            var cmd = pjrow.Projector.UserCommand;
            // A missing response yields null through the null-conditional, which is not On, so the
            // row is unchecked and disabled.
            pjrow.Power = cmd.SendGetPowerCommand()?.Content;
            if (pjrow.Power != PowerStatus.On)
            {
                pjrow.Checked = false;
                pjrow.IsEnabled = false;
                return;
            }
            else
            {
                // Only a later refresh that sees power On re-enables a disabled row.
                pjrow.IsEnabled = true;
            }
        }

        #endregion

        #region TilingList checkbox

        //スタック対象リスト 通信が重いので同期しないように最小限の処理にしたほうがいい。
        /// <summary>
        /// プロジェクター付きチェックボタン変更時の処理（保存対象プロジェクターの追加・削除を行う）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStackProjectorCheckedChanged(object sender, DataEventArgs<ProjectorInfoForProjectorAdjustmentFile> e)
        {
            // Runs on a pool thread, and the whole body holds the SelectedProjectors lock, so
            // check changes are handled one at a time under the same lock WPF uses for that
            // collection.
            var pj = e.Value.Projector;
            IUserCommand userCommand = pj.UserCommand;
            // チェックを各プロジェクターにセット
            lock (_mutexSelectedProjectors)
            {
                try
                {
                    // If the row was unchecked, control returns here and the finally block removes
                    // the projector. For a checked row whose power is not On, Checked is cleared
                    // first, so the finally block removes it as well. Only a checked, powered-on
                    // row is added.
                    if (!e.Value.Checked) return;
                    // プロジェクターのPower状態の確認
                    // GetPowerステータス呼び出しは権限に関係ないのでNormal権限状態での問い合わせ
                    var pw = userCommand.SendGetPowerCommand();
                    // PowerがOnでなかったら強制的にチェックを外す
                    if (pw == null || pw.Content != PowerStatus.On)
                    {
                        e.Value.Checked = false;
                        e.Value.IsEnabled = false;
                        return;
                    }
                    // 保存対象プロジェクター一覧に加える
                    InternalAddProjectorToSelectedProjectors(pj);
                }
                finally
                {
                    // チェックされていない場合は候補リストから削除する。
                    if (!e.Value.Checked)
                    {
                        InternalRemoveProjectorFromSelectedProjectors(pj);
                    }
                    // Save enablement is recomputed on every path from whether any projector is
                    // still selected.
                    if (IsCheckedProjector())
                    {
                        IsEnableSaveFileCommand = true;
                    }
                    else
                    {
                        IsEnableSaveFileCommand = false;
                    }
                }
            }
        }

        /// <summary>
        /// プロジェクター調整値をファイルに保存する対象のプロジェクターを登録
        /// </summary>
        /// <param name="projector"></param>
        private void InternalAddProjectorToSelectedProjectors(Projector projector)
        {
            // A projector already selected (matched by serial number) is not added twice; a new
            // row object wraps the projector instead of reusing the row from Projectors.
            if (SelectedProjectors.Any(b => projector.EqualProjectorSerialNumber(b.Projector)))
            {
                return;
            }
            var newProjectorRow = new ProjectorInfoForProjectorAdjustmentFile(projector);
            SelectedProjectors.Add(newProjectorRow);
        }

        /// <summary>
        /// プロジェクター調整値をファイルに保存する対象のプロジェクターを削除
        /// </summary>
        /// <param name="projector">プロジェクター登録情報</param>
        /// <returns>プロジェクターが登録されていたら true、登録されていない場合は false</returns>
        private bool InternalRemoveProjectorFromSelectedProjectors(Projector projector)
        {
            // Returns false, changing nothing, when no selected row has this serial number.
            var target = SelectedProjectors.FirstOrDefault(b => projector.EqualProjectorSerialNumber(b.Projector));
            if (target == null) return false;
            SelectedProjectors.Remove(target);
            return true;
        }

        /// <summary>
        /// プロジェクター調整値ファイルの保存対象としてチェックされているプロジェクターがいるかどうかを返します。
        /// </summary>
        /// <returns>プロジェクターがチェックされていたら true、されていない場合は false</returns>
        private bool IsCheckedProjector()
        {
            // Any selected row makes this true, which enables Save.
            if (SelectedProjectors.Count() < 1)
            {
                return false;
            }

            return true;
        }
        
        #endregion

        #region ----- Projector Check Onoff -----

        // プロジェクター一括切替スイッチ
        public DelegateCommand<bool?> CheckAllProjectorCommand { get; private set; }
        private void CheckAllProjectorCommandExecute(bool? onoff)
        {
            // An indeterminate switch state arrives as null and is rejected.
            if (!onoff.HasValue) throw new ArgumentNullException("onoff");
            using (new ScopedIsActive(CheckAllProjectorCommand))
            {
                lock (_mutexProjectors)
                {
                    // Only Checked is set here, under the Projectors lock; SelectedProjectors is
                    // updated by each row's CheckedChanged handler.
                    foreach (var pj in Projectors) pj.Checked = onoff.Value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised by ShowProgressModalWindow; the view opens the progress window from this request.
        /// </summary>
        public InteractionRequest<Notification> ProgressWindowRequest { get; private set; }
        /// <summary>
        /// プログレスモーダルウィンドウを表示する。
        /// </summary>
        /// <param name="message"></param>
        /// <param name="task"></param>
        /// <param name="progress"></param>
        /// <param name="cts"></param>
        private void ShowProgressModalWindow(string message, Task task, Progress<int> progress, CancellationTokenSource cts)
        {
            // The notification hands the window the message, the running task, the progress
            // reporter and the token source for that run.
            ProgressWindowRequest.Raise(new Notification { Content = new ProgressWindowParameter(message, task, progress, cts) });
        }

    }

}
