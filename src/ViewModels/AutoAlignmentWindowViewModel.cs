/*
 * Runs the WPF auto-alignment wizard: stack mode goes from choosing a stack method to projector
 * selection and camera selection, and tile mode goes from layout to blend widths and camera
 * selection. Both then run the automatic adjustment and, except for reference matching, continue
 * to manual four-corner correction before finishing. Projector rows arrive from a detection thread
 * and go into a locked observable list. SelectedProjectors filters that list by mode, and both the
 * checks and the adjustment read from it. The _needRestore flag tracks whether projectors still
 * carry changed parameters, so that terminating restores them.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// "自動アライメント" ウィンドウ（<see cref="Views.AutoAlignmentWindow"/>）とそのページのビューモデルです。
    /// </summary>
    /// <remarks>
    /// スタック: StackAlignmentPage → SelectProjectorForStackPage → SelectCameraPage → (四隅指定のみ) FourCornerAdjustmentPage → AutoAlignmentCompletePage
    /// タイル:   TileLayoutPage → EdgeBlendWidthPage → SelectCameraPage → FourCornerAdjustmentPage → AutoAlignmentCompletePage
    /// </remarks>
    public class AutoAlignmentWindowViewModel : LiveViewWindowViewModelBase
    {
        #region Field

        /// <summary>
        /// Owns the detector, the adjusters, the parameter backup and the live-view manager used by
        /// every page. It is built from the same setting and disposed with this view model.
        /// </summary>
        private readonly AutoAlignmentContext _appContext;
        /// <summary> 画面を開いたときの設定（再調整ファイルを読み込んだ場合はその内容） </summary>
        private readonly ReadjustmentSettingInformation _setting;
        /// <summary>
        /// Shared by the WPF binding engine, through EnableCollectionSynchronization, and by every
        /// read or write of Projectors in this class, because rows are added from the detection
        /// thread.
        /// </summary>
        private readonly object _projectorsMutex = new object();
        /// <summary> 自動補正でプロジェクターのパラメーターを変更したまま、元に戻していないかどうか </summary>
        private bool _needRestore;

        #endregion

        #region Constructor

        /// <summary>
        /// 設定情報からビューモデルを生成します。
        /// </summary>
        /// <param name="setting">補正の設定情報</param>
        public AutoAlignmentWindowViewModel(ReadjustmentSettingInformation setting)
            : this(setting, new DialogHelper(System.Windows.Application.Current.Dispatcher))
        {
            // プロジェクターの検出は別スレッドから通知されるため、一覧をスレッド間で共有できるようにする
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(Projectors, _projectorsMutex);
        }

        /// <summary>
        /// 補正モードからビューモデルを生成します。
        /// </summary>
        /// <param name="mode">補正モード</param>
        public AutoAlignmentWindowViewModel(AutoAlignmentMode mode)
            : this(new ReadjustmentSettingInformation(mode))
        {
        }

        /// <summary>
        /// 設定情報とダイアログヘルパーからビューモデルを生成します。
        /// </summary>
        /// <param name="setting">補正の設定情報</param>
        /// <param name="dialogHelper">ダイアログ表示に使用するクラス</param>
        internal AutoAlignmentWindowViewModel(ReadjustmentSettingInformation setting, IDialogHelper dialogHelper)
            : base(dialogHelper)
        {
            // The saved setting is kept after construction, because later detections and the
            // camera search still read it.
            _setting = setting ?? throw new ArgumentNullException(nameof(setting));
            _appContext = new AutoAlignmentContext(setting, dialogHelper);

            // Pages change only when one of these requests is raised; the view decides what each
            // request shows.
            WindowCloseRequest = new InteractionRequest<Notification>();
            GoToSelectProjectorPageRequest = new InteractionRequest<Notification>();
            GoToEdgeBlendWidthPageRequest = new InteractionRequest<Notification>();
            GoToSelectCameraPageRequest = new InteractionRequest<Notification>();
            GoToFourCornerAdjustmentPageRequest = new InteractionRequest<Notification>();
            GoToCompletePageRequest = new InteractionRequest<Notification>();

            // 共通
            TerminateCommand = new DelegateCommand(async () => await TerminateCommandExecuteAsync());
            // StackAlignmentPage
            StackFourCornerCommand = new DelegateCommand(() => SelectStackMode(AutoAlignmentMode.StackFourCorner));
            StackSpecifiedCommand = new DelegateCommand(() => SelectStackMode(AutoAlignmentMode.StackSpecified));
            // SelectProjectorForStackPage / TileLayoutPage
            Projectors = new ObservableCollection<ProjectorInfoForAutoAlignment>();
            // Sending discovery only asks projectors to answer; the answers come back through
            // ProjectorDetected and are handled in OnProjectorDetected.
            DetectProjectorCommand = new DelegateCommand(() => _appContext.DetectProjector.SendDiscovery());
            // Test patterns go to every projector in SelectedProjectors. On the tile page that
            // means only projectors with a cell, and on the stack page only checked ones.
            TestPatternOnCommand = new DelegateCommand(() => SetTestPattern(TestPatternMode.ColorBar));
            TestPatternOffCommand = new DelegateCommand(() => SetTestPattern(TestPatternMode.TestPatternOff));
            CheckReferenceOnCommand = new DelegateCommand(() => CheckReference(true));
            CheckReferenceOffCommand = new DelegateCommand(() => CheckReference(false));
            // The page changes only when CheckStackProjectors passes; when it fails, that method
            // has already shown the warning.
            StackProjectorNextCommand = new DelegateCommand(() => GoNextIf(CheckStackProjectors(), GoToSelectCameraPageRequest));
            // TileLayoutPage / EdgeBlendWidthPage
            TileLayouts = Enumerable.Range(1, 4).SelectMany(r => Enumerable.Range(1, 4).Select(c => new TileLayoutRowColumn(r, c)))
                .Where(b => 1 < b.Row * b.Column).ToArray();
            // TileLayouts holds every row × column pair from 1 to 4 except 1 × 1, in row-major
            // order: 1×2, 1×3, 1×4, 2×1 … 4×4, which is 15 entries. The saved layout is
            // preselected. If it is not in the list, for example a saved 1 × 1, the first entry 1
            // × 2 is used.
            _selectedTileLayout = TileLayouts.FirstOrDefault(b => b.EqualRowColumn(setting.TileLayoutRow, setting.TileLayoutColumn)) ?? TileLayouts[0];
            // The stack count and blend widths start from the saved setting. They reach the tile
            // adjuster only in CheckTileProjectors and EdgeBlendWidthNextCommandExecute.
            _tileStackCount = setting.TileLayoutStack;
            _horizontalEdgeBlendWidth = setting.HorizontalEdgeBlendWidth;
            _verticalEdgeBlendWidth = setting.VerticalEdgeBlendWidth;
            TileLayoutNextCommand = new DelegateCommand(() => GoNextIf(CheckTileProjectors(), GoToEdgeBlendWidthPageRequest));
            EdgeBlendWidthNextCommand = new DelegateCommand(EdgeBlendWidthNextCommandExecute);
            // SelectCameraPage
            SearchCameraCommand = new DelegateCommand(SearchCameraCommandExecute);
            // Execution re-runs the page checks itself, so it can be started without the earlier
            // Next commands.
            ExecuteCommand = new DelegateCommand(async () => await ExecuteCommandExecuteAsync());
            // FourCornerAdjustmentPage
            MoveCornerCommand = new DelegateCommand(() => UpdateCorner(FourCornerAdjuster.CalcNewPosition(SelectedCorner, Direction, RepeatCount < 10 ? 1 : 10)));
            // MoveCornerCommand steps 1 pixel while RepeatCount is below 10 and 10 from then on;
            // for example, the 12th repeat moves 10. ImageClickCommand asks for corners with the
            // selected one moved to ClickedPoint. Both results pass through UpdateCorner, which
            // treats null as a move that cannot be made.
            ImageClickCommand = new DelegateCommand(() => UpdateCorner(FourCornerAdjuster.FourCornerPointClicked(SelectedCorner, ClickedPoint)));
            ApplyCommand = new DelegateCommand(async () => await ApplyCommandExecuteAsync());
            // AutoAlignmentCompletePage
            FinishCommand = new DelegateCommand(FinishCommandExecute);

            // Subscribed last, once Projectors and the selected tile layout exist, because
            // InitializeProjectorRow uses both.
            _appContext.DetectProjector.ProjectorDetected += OnProjectorDetected;
        }

        /// <summary>
        /// The handler is removed whether or not disposing is true. The context, which owns the
        /// detector, is disposed only on an explicit Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // 検出イベントは単一の購読者にしか通知されないため、必ず購読を解除する
            _appContext.DetectProjector.ProjectorDetected -= OnProjectorDetected;
            base.Dispose(disposing);
            if (disposing)
            {
                _appContext.Dispose();
            }
        }

        #endregion

        #region Interaction requests

        /// <summary>
        /// Dialog requests are forwarded from the shared helper so the view can bind them on this
        /// view model.
        /// </summary>
        public InteractionRequest<Notification> WarningMessageRequest => _dialogHelper.WarningMessageRequest;
        public InteractionRequest<Notification> NormalMessageRequest => _dialogHelper.NormalMessageRequest;
        public InteractionRequest<Notification> ConfirmOkCancelRequest => _dialogHelper.ConfirmOkCancelRequest;
        public InteractionRequest<Notification> ConfirmYesNoRequest => _dialogHelper.ConfirmYesNoRequest;
        /// <summary>
        /// Raised with no content to close the window, after Terminate or Finish.
        /// </summary>
        public InteractionRequest<Notification> WindowCloseRequest { get; }

        /// <summary> 各ページへの遷移要求（遷移先のページ名） </summary>
        public InteractionRequest<Notification> GoToSelectProjectorPageRequest { get; }
        public InteractionRequest<Notification> GoToEdgeBlendWidthPageRequest { get; }
        public InteractionRequest<Notification> GoToSelectCameraPageRequest { get; }
        public InteractionRequest<Notification> GoToFourCornerAdjustmentPageRequest { get; }
        public InteractionRequest<Notification> GoToCompletePageRequest { get; }

        #endregion

        #region Common

        /// <summary>
        /// 調整を中断してウィンドウを閉じるコマンド
        /// </summary>
        public DelegateCommand TerminateCommand { get; }

        /// <summary>
        /// 確認のうえ、変更したプロジェクターのパラメーターを元に戻してウィンドウを閉じます。
        /// </summary>
        /// <returns>非同期タスク。</returns>
        public async Task TerminateCommandExecuteAsync()
        {
            // If the user does not confirm, the window and the projector state stay as they are.
            if (!_dialogHelper.TerminateConfirmDialog())
            {
                return;
            }
            _logger.LogInfo("Terminate AutoAlignment");
            StopLiveView();
            if (_needRestore)
            {
                // Cleared before the await, so a later call does not start the restore a second
                // time.
                _needRestore = false;
                // 補正を終えずに閉じるので、補正前に保存したパラメーターをすべて元に戻す
                var backup = _appContext.ProjectorParameterRepair;
                var progress = new Progress<int>();
                // The restore runs on a worker thread with a 0–100 progress range and no
                // cancellation. The modal window shows its progress until the task ends.
                Task task = Task.Run(() => backup.RestoreParameterAtExit(new ProgressReport(0, 100, progress), CancellationToken.None));
                ShowProgressModalWindow(LanguageResource.Instance.Messge_NowTerminateAdjustment, task, progress, null);
                // If the restore throws, the await rethrows, and neither the adjuster's own
                // restore nor the close below runs.
                await task;
                // The adjuster's own restore runs only after the saved parameters have been
                // written back.
                _appContext.AutoAdjuster.RestoreProjectorParameter();
            }
            WindowCloseRequest.Raise(null);
        }

        /// <summary>
        /// 確認結果が true のときだけ、指定したページへ遷移します。
        /// </summary>
        private static void GoNextIf(bool ok, InteractionRequest<Notification> request)
        {
            // A false result has already shown its warning in the check that produced it.
            if (ok)
            {
                request.Raise(null);
            }
        }

        #endregion

        #region StackAlignmentPage

        /// <summary> スタック（四隅指定）を選択するコマンド </summary>
        public DelegateCommand StackFourCornerCommand { get; }

        /// <summary> スタック（基準プロジェクター合わせ）を選択するコマンド </summary>
        public DelegateCommand StackSpecifiedCommand { get; }

        /// <summary> 現在の自動補正モード </summary>
        public AutoAlignmentMode AutoAlignmentMode => _appContext.AutoAlignmentMode;

        /// <summary>
        /// The mode is stored in the context before the page change, because SelectedProjectors and
        /// the later pages read AutoAlignmentMode from it.
        /// </summary>
        private void SelectStackMode(AutoAlignmentMode mode)
        {
            _logger.LogInfo($"Select {mode}");
            _appContext.SetAutoAlignmentMode(mode);
            GoToSelectProjectorPageRequest.Raise(null);
        }

        #endregion

        #region Projectors (SelectProjectorForStackPage, TileLayoutPage)

        /// <summary> 検出したプロジェクターの一覧 </summary>
        public ObservableCollection<ProjectorInfoForAutoAlignment> Projectors { get; }

        /// <summary> プロジェクターを探索するコマンド </summary>
        public DelegateCommand DetectProjectorCommand { get; }

        /// <summary>
        /// Set by the user, or on first detection of the projector named as reference in the
        /// setting.
        /// </summary>
        private ProjectorInfoForAutoAlignment _referenceProjector;
        /// <summary> 基準プロジェクター </summary>
        public ProjectorInfoForAutoAlignment ReferenceProjector
        {
            get { return _referenceProjector; }
            set { SetProperty(ref _referenceProjector, value); }
        }

        /// <summary> 選択したプロジェクターのテストパターンを On/Off するコマンド </summary>
        public DelegateCommand TestPatternOnCommand { get; }
        public DelegateCommand TestPatternOffCommand { get; }

        /// <summary> 基準プロジェクターの表示を On/Off するコマンド </summary>
        public DelegateCommand CheckReferenceOnCommand { get; }
        public DelegateCommand CheckReferenceOffCommand { get; }

        /// <summary> スタックのプロジェクター選択から次へ進むコマンド </summary>
        public DelegateCommand StackProjectorNextCommand { get; }

        /// <summary>
        /// 調整に使用するプロジェクター（スタックはチェックしたもの、タイルはセルを割り当てたもの）
        /// </summary>
        public ProjectorInfoForAutoAlignment[] SelectedProjectors
        {
            get
            {
                // Locked because the detection thread can add rows while the filter runs.
                lock (_projectorsMutex)
                {
                    // Only rows marked usable count. In tile mode a row is selected by a cell
                    // number above 0, and in both stack modes by its check box. A new array is
                    // built on every read, so callers work on a snapshot.
                    return Projectors.Where(b => b.IsEnabled && (AutoAlignmentMode == AutoAlignmentMode.Tile ? 0 < b.AssignedCell : b.Checked)).ToArray();
                }
            }
        }

        /// <summary>
        /// A named system mutex created without initial ownership is used only as a marker. If the
        /// name already exists, another handler for the same projector still holds it, so
        /// doesCreatedNew is false and this detection is dropped. Disposing the handle at the end
        /// of the using block lets the next detection through.
        /// </summary>
        private void OnProjectorDetected(object sender, DetectProjectorEventArgs e)
        {
            // 検出は非同期に通知されるので、同じプロジェクターの初期化が重なったときは後のものを捨てる
            using (new Mutex(false, e.Projector.InitializeProjectorMutexName, out bool doesCreatedNew))
            {
                if (!doesCreatedNew)
                {
                    return;
                }
                InitializeProjectorRow(e.Projector);
            }
        }

        /// <summary>
        /// 検出したプロジェクターを一覧に加え（既にあれば更新し）、使用できるかどうかを調べます。
        /// </summary>
        private void InitializeProjectorRow(Projector projector)
        {
            ProjectorInfoForAutoAlignment row;
            lock (_projectorsMutex)
            {
                // Rows are matched by serial number, so a projector that answers discovery again
                // updates its existing row instead of adding a duplicate.
                row = Projectors.FirstOrDefault(b => b.Projector.EqualProjectorSerialNumber(projector));
                if (row == null)
                {
                    row = new ProjectorInfoForAutoAlignment(projector);
                    // The cell handler is attached once, only when the row is created.
                    row.AssignedCellChanged += OnAssignedCellChanged;
                    Projectors.Add(row);

                    // 再調整ファイルを読み込んでいる場合は、そのときの選択を引き継ぐ
                    var saved = _setting.Projectors.FirstOrDefault(b => projector.EqualProjectorSerialNumber(b.SerialNumber));
                    if (saved != null)
                    {
                        row.Checked = true;
                        // Saved row and column indexes are zero-based, and cells are numbered from
                        // 1 in row-major order. In a 2 × 3 layout, row 1, column 2 becomes 1 × 3 +
                        // 2 + 1 = 6. The layout used is the one selected when the projector is
                        // first detected.
                        row.AssignedCell = saved.TileLayoutRowIndex * _selectedTileLayout.Column + saved.TileLayoutColumnIndex + 1;
                    }
                    // The reference is taken from the setting only when the row is first created.
                    if (projector.EqualProjectorSerialNumber(_setting.ReferenceProjector))
                    {
                        ReferenceProjector = row;
                    }
                }
            }

            // 電源状態を最新にし、Web API の対応とパネルの解像度を取得する。
            // 電源が On でない、または Web API に対応していないプロジェクターは使用できない。
            row.Projector.FetchStartupInfo();
            // These calls run outside the lock, so other rows can still be added or read while
            // this projector answers. A null reply leaves Power null, which counts the same as a
            // projector that is not on.
            row.Power = row.Projector.UserCommand.SendGetPowerCommand()?.Content;
            if (row.Power == PowerStatus.On)
            {
                // Web API information and the panel resolution are fetched only for powered-on
                // projectors.
                row.Projector.FetchStartupWebApiInfo();
            }
            // Usable only when powered on and when Web API support is true; SelectedProjectors,
            // the number projection and the checks all filter on this flag.
            row.IsEnabled = row.Power == PowerStatus.On && row.Projector.WebApiSupport == true;
        }

        private void SetTestPattern(TestPatternMode mode)
        {
            foreach (var row in SelectedProjectors)
            {
                UserCommandUtilities.SendSetTestPattern(row.Projector.UserCommand, mode, false);
            }
        }

        private void CheckReference(bool show)
        {
            // Without a reference there is nothing to show or hide, so the user is warned instead.
            if (ReferenceProjector == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectProjectorForStackPageText_NotSelectReferenceProjectorWarnMessage);
                return;
            }
            if (show)
            {
                _appContext.CheckReferenceProjector.Show(ReferenceProjector.Projector);
            }
            else
            {
                _appContext.CheckReferenceProjector.Hide(ReferenceProjector.Projector);
            }
        }

        /// <summary>
        /// スタックで選択したプロジェクターが調整できる組み合わせかを確認し、できなければ警告します。
        /// </summary>
        private bool CheckStackProjectors()
        {
            // The rules are checked in this order: at least two projectors, all with the panel
            // resolution of the first, and the reference among them. The first rule that fails
            // shows its warning and stops.
            var selected = SelectedProjectors;
            if (selected.Length < 2)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectProjectorForStackPageText_NotSelectProjectorWarnMessage);
                return false;
            }
            if (!selected.All(b => b.Projector.EqualPanelResolution(selected[0].Projector)))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectProjectorForStackPageText_DifferenceResolutionWarnMessage);
                return false;
            }
            if (ReferenceProjector == null || !selected.Contains(ReferenceProjector))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectProjectorForStackPageText_NotSelectReferenceProjectorWarnMessage);
                return false;
            }
            return true;
        }

        #endregion

        #region TileLayoutPage

        /// <summary> 選択できるタイルレイアウト（行 × 列） </summary>
        public TileLayoutRowColumn[] TileLayouts { get; }

        private TileLayoutRowColumn _selectedTileLayout;
        /// <summary> 選択中のタイルレイアウト </summary>
        public TileLayoutRowColumn SelectedTileLayout
        {
            get { return _selectedTileLayout; }
            set
            {
                // A null layout is ignored, and the dependent cell list is refreshed only when the
                // value actually changed.
                if (value == null || !SetProperty(ref _selectedTileLayout, value))
                {
                    return;
                }
                // TileCellNumbers depends on the layout; for example, 2 × 2 gives 0 to 4, where 0
                // means no cell.
                RaisePropertyChanged(nameof(TileCellNumbers));
            }
        }

        private int _tileStackCount;
        /// <summary> 1 セルに重ねるプロジェクターの数 </summary>
        public int TileStackCount
        {
            get { return _tileStackCount; }
            set { SetProperty(ref _tileStackCount, value); }
        }

        /// <summary> 割り当てに選べるセル番号（0 は未割り当て） </summary>
        public int[] TileCellNumbers => Enumerable.Range(0, SelectedTileLayout.Row * SelectedTileLayout.Column + 1).ToArray();

        /// <summary> タイルレイアウトから次へ進むコマンド </summary>
        public DelegateCommand TileLayoutNextCommand { get; }

        /// <summary>
        /// セルを割り当てたプロジェクターに、その番号を投影して見分けられるようにします。
        /// </summary>
        private void OnAssignedCellChanged(object sender, EventArgs e)
        {
            // Numbers are projected only in tile mode and only for usable rows. A row set back to
            // 0 has its number hidden.
            var row = (ProjectorInfoForAutoAlignment)sender;
            if (AutoAlignmentMode != AutoAlignmentMode.Tile || !row.IsEnabled)
            {
                return;
            }
            if (0 < row.AssignedCell)
            {
                _appContext.NumberProjection.Show(row.Projector, row.AssignedCell);
            }
            else
            {
                _appContext.NumberProjection.Hide(row.Projector);
            }
        }

        /// <summary>
        /// タイルの割り当てが調整できる組み合わせかを確認し、できればレイアウトを補正クラスに渡します。
        /// </summary>
        private bool CheckTileProjectors()
        {
            var selected = SelectedProjectors;
            var cellCount = SelectedTileLayout.Row * SelectedTileLayout.Column;
            // Every cell from 1 to Row × Column must have at least one selected projector.
            if (Enumerable.Range(1, cellCount).Any(cell => !selected.Any(b => b.AssignedCell == cell)))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.TileLayoutPageText_NotSelectProjectorWarnMessage);
                return false;
            }
            // No projector may point past the last cell, and no cell may hold more projectors than
            // TileStackCount. For example, in 2 × 2 with a stack of 2, at most eight projectors
            // fit, two per cell.
            if (selected.Any(b => b.AssignedCell > cellCount)
                || selected.GroupBy(b => b.AssignedCell).Any(g => g.Count() > TileStackCount))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.TileLayoutPageText_CannotAssignOverStackNumWarnMessage);
                return false;
            }
            if (!selected.All(b => b.Projector.EqualPanelResolution(selected[0].Projector)))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.TileLayoutPageText_DifferenceResolutionWarnMessage);
                return false;
            }
            // The layout is written to the tile adjuster only after every check passes, so a
            // failed check leaves the adjuster's earlier values in place.
            var tile = _appContext.AutoTileAdjustment;
            tile.TileLayoutRow = SelectedTileLayout.Row;
            tile.TileLayoutColumn = SelectedTileLayout.Column;
            tile.TileLayoutStack = TileStackCount;
            // Cell numbers are turned back into zero-based row and column indexes. In a 2 × 3
            // layout, cell 6 gives row (6 − 1) / 3 = 1 and column (6 − 1) % 3 = 2, the reverse of
            // InitializeProjectorRow.
            tile.ProjectorPositions = selected.ToDictionary(
                b => b.Projector,
                b => new TileLayoutRowColumn((b.AssignedCell - 1) / SelectedTileLayout.Column, (b.AssignedCell - 1) % SelectedTileLayout.Column));
            return true;
        }

        #endregion

        #region EdgeBlendWidthPage

        private int _horizontalEdgeBlendWidth;
        /// <summary> 左右の投影画像の横方向のブレンド幅 </summary>
        public int HorizontalEdgeBlendWidth
        {
            get { return _horizontalEdgeBlendWidth; }
            set { SetProperty(ref _horizontalEdgeBlendWidth, value); }
        }

        private int _verticalEdgeBlendWidth;
        /// <summary> 上下の投影画像の縦方向のブレンド幅 </summary>
        public int VerticalEdgeBlendWidth
        {
            get { return _verticalEdgeBlendWidth; }
            set { SetProperty(ref _verticalEdgeBlendWidth, value); }
        }

        /// <summary> ブレンド幅を確認して次へ進むコマンド </summary>
        public DelegateCommand EdgeBlendWidthNextCommand { get; }

        private void EdgeBlendWidthNextCommandExecute()
        {
            // The same snapshot of selected projectors is used for the inquiry.
            var projectors = SelectedProjectors.Select(b => b.Projector).ToArray();
            // 全プロジェクターに設定できる幅かを問い合わせる（問い合わせ後、元の幅に戻る）
            if (!new EdgeBlendWidthCheck().InquiryEdgeBlendWidth(projectors, HorizontalEdgeBlendWidth, VerticalEdgeBlendWidth))
            {
                // The widths stay on this page so the user can change them.
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.EdgeBlendWidthPage_InputWarningMessage);
                return;
            }
            // The widths are handed to the tile adjuster only after all projectors accepted them.
            _appContext.AutoTileAdjustment.HorizontalEdgeBlendWidth = HorizontalEdgeBlendWidth;
            _appContext.AutoTileAdjustment.VerticalEdgeBlendWidth = VerticalEdgeBlendWidth;
            GoToSelectCameraPageRequest.Raise(null);
        }

        #endregion

        #region SelectCameraPage

        /// <summary> カメラを探索するコマンド </summary>
        public DelegateCommand SearchCameraCommand { get; }

        /// <summary> 自動補正を実行するコマンド </summary>
        public DelegateCommand ExecuteCommand { get; }

        /// <summary>
        /// The base class's live view runs through the context's manager.
        /// </summary>
        protected override CameraLiveViewManager CameraLiveViewManager => _appContext.CameraLiveViewManager;

        /// <summary> 選択できるホワイトバランス </summary>
        public WhiteBalanceDisplay[] WhiteBalanceModeTypes => WhiteBalanceDisplay.WhiteBalanceModeTypes;

        private WhiteBalanceDisplay _selectedWhiteBalance;
        /// <summary> 選択中のホワイトバランス </summary>
        public WhiteBalanceDisplay SelectedWhiteBalance
        {
            get { return _selectedWhiteBalance; }
            set
            {
                // The value is stored even when no camera can use it. It is sent only to the two
                // camera types listed, and a null value is not sent.
                if (!SetProperty(ref _selectedWhiteBalance, value) || value == null)
                {
                    return;
                }
                switch (CameraSelector.SelectedCamera)
                {
                    case EdsCamera edsCamera:
                        edsCamera.SetWhiteBalance(value.WhiteBalanceMode);
                        break;
                    case FileCamera fileCamera:
                        fileCamera.SetWhiteBalance(value.WhiteBalanceMode);
                        break;
                }
            }
        }

        private void SearchCameraCommandExecute()
        {
            // The list is refreshed first, so the saved camera is picked from the devices present
            // now. A warning appears if no camera is selected after that.
            CameraSelector.UpdateCameraCollection();
            // 再調整ファイルを読み込んでいる場合は、そのときのカメラを選ぶ
            if (!string.IsNullOrEmpty(_setting.Camera?.SerialNumber))
            {
                CameraSelector.SelectCamera(_setting.Camera.SerialNumber);
            }
            if (CameraSelector.SelectedCamera == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectCameraPage_NotConnectCameraWarnMessage);
            }
        }

        /// <summary>
        /// 選択したプロジェクターとカメラで自動補正を実行します。
        /// </summary>
        /// <returns>非同期タスク。</returns>
        public async Task ExecuteCommandExecuteAsync()
        {
            // The page checks run again here; in tile mode this also rewrites the layout into the
            // tile adjuster from the current values.
            if (!(AutoAlignmentMode == AutoAlignmentMode.Tile ? CheckTileProjectors() : CheckStackProjectors()))
            {
                return;
            }
            var camera = CameraSelector.SelectedCamera;
            if (camera == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectCameraPage_NotConnectCameraWarnMessage);
                return;
            }

            // 基準プロジェクターを先頭にする（四隅指定は先頭のプロジェクターを基準にする）。タイルに基準はない。
            var projectors = SelectedProjectors.OrderBy(b => b == ReferenceProjector ? 0 : 1).Select(b => b.Projector).ToArray();
            // OrderBy is stable, so the reference moves to the front and the others keep their
            // list order. In tile mode no reference is passed, even when ReferenceProjector is
            // set.
            var referenceProjector = AutoAlignmentMode == AutoAlignmentMode.Tile ? null : projectors[0];

            // 自動補正はライブビューを自分で開始・停止するので、ここで止めておく
            StopLiveView();
            // Set before the run starts, so a terminate from here on restores whatever the run
            // changed.
            _needRestore = true;
            var adjuster = _appContext.AutoAdjuster;
            using (var cts = new CancellationTokenSource())
            {
                var progress = new Progress<int>();
                // The token goes to both Task.Run and the adjuster, and the progress window gets
                // the same source so it can cancel. If the task is cancelled or throws, the await
                // throws and no page change follows.
                Task task = Task.Run(() => adjuster.ExecuteAutoAdjustment(camera, projectors, referenceProjector, progress, cts.Token), cts.Token);

                _logger.LogDebug("プログレス画面に遷移", "ExecuteCommandExecuteAsync");
                ShowProgressModalWindow(LanguageResource.Instance.ApplicationMessage_AutoAlignmentExecuteNotes, task, progress, cts);

                await task;
            }

            // Reference matching has no manual step and goes straight to the complete page.
            if (AutoAlignmentMode == AutoAlignmentMode.StackSpecified)
            {
                // 基準プロジェクター合わせは実行の中でパラメーターを元に戻している
                _needRestore = false;
                GoToCompletePageRequest.Raise(null);
                return;
            }

            // 四隅の調整中はカメラ画像を表示する
            StartLiveView(camera);
            // Stack four-corner and tile both continue to manual corner adjustment with the
            // camera's live view running.
            GoToFourCornerAdjustmentPageRequest.Raise(null);
        }

        #endregion

        #region FourCornerAdjustmentPage

        /// <summary> 四隅を調整する補正クラス（スタック四隅指定、タイル） </summary>
        private IFourCornerAdjustable FourCornerAdjuster => _appContext.AutoAdjuster as IFourCornerAdjustable;

        private SelectedCornerPosition _selectedCorner;
        /// <summary> 調整中の角（選択すると、その角を示すマーカーを描き直す） </summary>
        public SelectedCornerPosition SelectedCorner
        {
            get { return _selectedCorner; }
            set
            {
                if (SetProperty(ref _selectedCorner, value))
                {
                    // The marker is redrawn at the adjuster's current corners, now marking the new
                    // corner. FourCornerAdjuster is null when the adjuster does not implement
                    // IFourCornerAdjustable; this page is reached only in the modes that continue
                    // to four-corner adjustment.
                    FourCornerAdjuster.DrawAutoAdjustmentMarker(value, FourCornerAdjuster.GetSpecifiedPosition());
                }
            }
        }

        private FourDirectionType _direction;
        /// <summary> 角を動かす方向 </summary>
        public FourDirectionType Direction
        {
            get { return _direction; }
            set { SetProperty(ref _direction, value); }
        }

        /// <summary>
        /// Set by the view while a direction button repeats; MoveCornerCommand uses it only to
        /// choose a step of 1 or 10.
        /// </summary>
        private int _repeatCount;
        /// <summary> 方向ボタンを押し続けている回数 </summary>
        public int RepeatCount
        {
            get { return _repeatCount; }
            set { SetProperty(ref _repeatCount, value); }
        }

        /// <summary> カメラ画像上でクリックした点（ライブビューの座標） </summary>
        public System.Drawing.Point ClickedPoint { get; set; }

        /// <summary> 方向ボタンで角を動かすコマンド </summary>
        public DelegateCommand MoveCornerCommand { get; }

        /// <summary> カメラ画像のクリックで角を動かすコマンド </summary>
        public DelegateCommand ImageClickCommand { get; }

        /// <summary> 四隅の調整をプロジェクターに適用するコマンド </summary>
        public DelegateCommand ApplyCommand { get; }

        /// <summary>
        /// 新しい四隅の座標を補正クラスに設定して再描画します。動かせない場合は警告します。
        /// </summary>
        /// <param name="position">新しい四隅の座標（動かせない場合は null）</param>
        private void UpdateCorner(FourPoints<System.Drawing.Point> position)
        {
            // A null result means the corner cannot move that way, and the stored position stays
            // unchanged.
            if (position == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.FourConerAdjustmentPageText_CannotMoveWarnMessage);
                return;
            }
            // The position is stored before drawing, so a later change of SelectedCorner redraws
            // from it.
            FourCornerAdjuster.SetSpecifiedPosition(position);
            FourCornerAdjuster.DrawAutoAdjustmentMarker(SelectedCorner, position);
        }

        /// <summary>
        /// 四隅の調整をプロジェクターに適用して、完了ページへ進みます。
        /// </summary>
        /// <returns>非同期タスク。</returns>
        private async Task ApplyCommandExecuteAsync()
        {
            // The adjuster is read once on the UI thread. The apply runs on a worker thread and
            // receives no progress, so the modal window only waits for the task to end.
            var adjuster = FourCornerAdjuster;
            var progress = new Progress<int>();
            Task task = Task.Run(() => adjuster.ApplyFourCornerKeystone());
            ShowProgressModalWindow(LanguageResource.Instance.ApplicationMessage_AutoAlignmentExecuteNotes, task, progress, null);
            await task;

            // 適用の中でライブビューは止まり、パラメーターは元に戻っている
            StopLiveView();
            // Cleared only after the apply finishes. If the apply throws, the await rethrows and
            // the flag stays set, so a terminate still restores.
            _needRestore = false;
            GoToCompletePageRequest.Raise(null);
        }

        #endregion

        #region AutoAlignmentCompletePage

        /// <summary> 調整結果を保存して終了するコマンド </summary>
        public DelegateCommand FinishCommand { get; }

        private void FinishCommandExecute()
        {
            _logger.LogInfo("Save adjustment information");
            // Saved before closing; both paths into the complete page have already cleared
            // _needRestore, so closing here restores nothing.
            _appContext.AutoAdjuster.SaveAdjustmentInformation();
            WindowCloseRequest.Raise(null);
        }

        #endregion
    }
}
