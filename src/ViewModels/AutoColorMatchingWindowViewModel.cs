/*
 * Runs the WPF color-matching wizard. It detects projectors and a camera, measures projected
 * colors, matches every projector to a reference or to a user white, then lets the user fine-tune
 * selected projectors and save the values to the projectors or to a file. A tweak file can also be
 * loaded to skip measurement and go straight to fine-tuning. Detection fills a locked observable
 * list from another thread. Measurement, or a loaded file, fixes MeasuredProjectors and their
 * color-matching IDs, which every later step passes on. Check boxes on the measured rows choose
 * the tweak targets, and the preview image highlights their areas.
 */
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// "色補正" ウィンドウ（<see cref="Views.AutoColorMatchingWindow"/>）とそのページのビューモデルです。
    /// </summary>
    /// <remarks>
    /// スタック・タイル: DeviceDetectionPage → AutoColorMatchingPage → ManuialColorMatchingPage
    /// 調整ファイル:     LoadProjectorForTweakPage → ManuialColorMatchingPage
    /// </remarks>
    public class AutoColorMatchingWindowViewModel : LiveViewWindowViewModelBase
    {
        #region Field

        /// <summary>
        /// Owns the detector, the color matcher and the live-view manager, and is disposed with
        /// this view model.
        /// </summary>
        private readonly AutoColorMatchingContext _appContext;
        /// <summary>
        /// Looked up by product code to get each model's series and firmware threshold.
        /// </summary>
        private readonly ProjectorDictionary _projectorDictionary = new ProjectorDictionary();
        /// <summary>
        /// Shared by the WPF binding engine and every Projectors access in this class, because
        /// detection adds rows from another thread.
        /// </summary>
        private readonly object _projectorsMutex = new object();
        /// <summary> 開いた調整ファイルの内容 </summary>
        private LastProjectorConfiguration _tweakFile;

        #endregion

        #region Constructor

        /// <summary>
        /// 色補正のモードからビューモデルを生成します。
        /// </summary>
        /// <param name="mode">色補正のモード</param>
        public AutoColorMatchingWindowViewModel(AutoColorMatchingMode mode)
            : this(mode, new DialogHelper(System.Windows.Application.Current.Dispatcher))
        {
            // プロジェクターの検出は別スレッドから通知されるため、一覧をスレッド間で共有できるようにする
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(Projectors, _projectorsMutex);
        }

        /// <summary>
        /// 色補正のモードとダイアログヘルパーからビューモデルを生成します。
        /// </summary>
        /// <param name="mode">色補正のモード</param>
        /// <param name="dialogHelper">ダイアログ表示に使用するクラス</param>
        internal AutoColorMatchingWindowViewModel(AutoColorMatchingMode mode, IDialogHelper dialogHelper)
            : base(dialogHelper)
        {
            _appContext = new AutoColorMatchingContext();
            // The mode is set on the context before any page uses it.
            _appContext.SetColorMatchingMode(mode);

            GoToAutoColorMatchingPageRequest = new InteractionRequest<Notification>();
            GoToManuialColorMatchingPageRequest = new InteractionRequest<Notification>();

            // DeviceDetectionPage
            Projectors = new ObservableCollection<ProjectorInfoForColorMatching>();
            // Starts empty, which keeps DetectionNextCommand disabled and gives
            // SetMeasuredProjectors an array to unsubscribe from.
            MeasuredProjectors = new ProjectorInfoForColorMatching[0];
            SearchCommand = new DelegateCommand(SearchCommandExecute);
            MeasurementCommand = new DelegateCommand(async () => await MeasurementCommandExecuteAsync());
            // CanExecute is re-evaluated only when SetMeasuredProjectors raises CanExecuteChanged.
            DetectionNextCommand = new DelegateCommand(DetectionNextCommandExecute, () => 0 < MeasuredProjectors.Length);
            // AutoColorMatchingPage
            ReferenceWhiteOnCommand = new DelegateCommand(ReferenceWhiteOnCommandExecute);
            // The reference-white display is turned off on every measured projector.
            ReferenceWhiteOffCommand = new DelegateCommand(() => ColorMatching.CheckReferenceWhiteEnd(MeasuredProjectors.Select(b => b.Projector).ToArray()));
            AdjustCommand = new DelegateCommand(async () => await AdjustCommandExecuteAsync());
            // Enabled once _isAdjusted is true; AdjustCommandExecuteAsync refreshes the state.
            GoToTweakCommand = new DelegateCommand(GoToTweakCommandExecute, () => _isAdjusted);
            // ManuialColorMatchingPage
            TweakParamSetter = new TweakParamSetter();
            // Checks or clears every measured row, and a null argument clears them. Each
            // assignment can raise CheckedChanged, which reloads the shown values and the preview.
            CheckAllProjectorCommand = new DelegateCommand<bool?>(onoff => Array.ForEach(MeasuredProjectors, b => b.Checked = onoff == true), onoff => true);
            CalibPatternCommand = new DelegateCommand<RasterProjectionType?>(CalibPatternCommandExecute, type => true);
            TweakCommand = new DelegateCommand(TweakCommandExecute);
            // Reset and Default change each checked projector, then reload the shown values from
            // the last saved values or from the auto-adjust output.
            ResetCommand = new DelegateCommand(() => ForEachTweakTarget(TweakDirType.LastSavedParams, b => ColorMatching.ResetTweakParam(b.Projector, b.ColorMatchingId)));
            DefaultCommand = new DelegateCommand(() => ForEachTweakTarget(TweakDirType.AdjustOutput, b => ColorMatching.DefaultTweakParam(b.Projector, b.ColorMatchingId)));
            // Saving to the projectors acts on all measured projectors, not only the checked ones.
            SaveCommand = new DelegateCommand(() => ColorMatching.SaveTweakParam(MeasuredProjectors.Select(b => b.Projector).ToArray()));
            FileSaveCommand = new DelegateCommand(FileSaveCommandExecute);
            FileOpenCommand = new DelegateCommand(FileOpenCommandExecute);
            // LoadProjectorForTweakPage
            TweakFileOpenCommand = new DelegateCommand(TweakFileOpenCommandExecute);
            // Enabled once a tweak file has been loaded.
            TweakFileNextCommand = new DelegateCommand(TweakFileNextCommandExecute, () => _tweakFile != null);

            // Unsubscribed in Dispose.
            _appContext.DetectProjector.ProjectorDetected += OnProjectorDetected;
        }

        protected override void Dispose(bool disposing)
        {
            // 検出イベントは単一の購読者にしか通知されないため、必ず購読を解除する
            _appContext.DetectProjector.ProjectorDetected -= OnProjectorDetected;
            base.Dispose(disposing);
            if (disposing)
            {
                // The context is disposed only on an explicit Dispose.
                _appContext.Dispose();
            }
        }

        #endregion

        #region Interaction requests

        public InteractionRequest<Notification> WarningMessageRequest => _dialogHelper.WarningMessageRequest;
        public InteractionRequest<Notification> NormalMessageRequest => _dialogHelper.NormalMessageRequest;

        /// <summary> 各ページへの遷移要求 </summary>
        public InteractionRequest<Notification> GoToAutoColorMatchingPageRequest { get; }
        public InteractionRequest<Notification> GoToManuialColorMatchingPageRequest { get; }

        #endregion

        #region Common

        /// <summary> 色補正を行うクラス </summary>
        private IColorMatching ColorMatching => _appContext.ColorMatching;

        /// <summary>
        /// 計測（または調整ファイル）の対象になったプロジェクター。配列の順が色補正の ID（1 始まり）の順です。
        /// </summary>
        public ProjectorInfoForColorMatching[] MeasuredProjectors { get; private set; }

        /// <summary> 色補正の対象のプロジェクターを設定します。 </summary>
        private void SetMeasuredProjectors(ProjectorInfoForColorMatching[] rows)
        {
            // Handlers come off the old rows first, so old rows no longer drive the tweak page.
            foreach (var row in MeasuredProjectors)
            {
                row.CheckedChanged -= OnTweakTargetChanged;
            }
            MeasuredProjectors = rows;
            foreach (var row in rows)
            {
                // Each row is unchecked before its handler is attached, so clearing old check
                // marks neither reloads values nor redraws the preview.
                row.Checked = false;
                row.CheckedChanged += OnTweakTargetChanged;
            }
            RaisePropertyChanged(nameof(MeasuredProjectors));
            // Lets the Next button become enabled once rows exist.
            DetectionNextCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region DeviceDetectionPage

        /// <summary> 検出したプロジェクターの一覧 </summary>
        public ObservableCollection<ProjectorInfoForColorMatching> Projectors { get; }

        /// <summary> プロジェクターとカメラを探索するコマンド </summary>
        public DelegateCommand SearchCommand { get; }

        /// <summary> 投影色を計測するコマンド </summary>
        public DelegateCommand MeasurementCommand { get; }

        /// <summary> 色調整ページへ進むコマンド（計測後に有効） </summary>
        public DelegateCommand DetectionNextCommand { get; }

        protected override CameraLiveViewManager CameraLiveViewManager => _appContext.CameraLiveViewManager;

        private void SearchCommandExecute()
        {
            // Discovery answers arrive later through OnProjectorDetected; the camera list is
            // refreshed and checked right away.
            _appContext.DetectProjector.SendDiscovery();
            CameraSelector.UpdateCameraCollection();
            if (CameraSelector.SelectedCamera == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectCameraPage_NotConnectCameraWarnMessage);
            }
        }

        private void OnProjectorDetected(object sender, DetectProjectorEventArgs e)
        {
            // AddProjector is internal and can be called directly as well as from the detection
            // event.
            AddProjector(e.Projector);
        }

        /// <summary>
        /// 検出したプロジェクターを一覧に加え（検出済みなら更新し）、電源状態と色補正への対応を調べます。
        /// </summary>
        /// <param name="projector">検出したプロジェクター</param>
        internal void AddProjector(Projector projector)
        {
            ProjectorInfoForColorMatching row;
            lock (_projectorsMutex)
            {
                // Rows are matched by serial number, so a repeated answer updates the existing
                // row.
                row = Projectors.FirstOrDefault(b => b.Projector.EqualProjectorSerialNumber(projector));
                if (row == null)
                {
                    row = new ProjectorInfoForColorMatching(projector);
                    Projectors.Add(row);
                }
            }

            // 電源が On でないプロジェクターは使用できない
            row.Projector.FetchStartupInfo();
            // These calls run outside the lock. A null reply leaves Power null, and measurement
            // then skips the row.
            row.Power = row.Projector.UserCommand.SendGetPowerCommand()?.Content;
            // 色補正は動作確認済みの機種で、そのファームウェア以降のものだけが対応している
            var model = _projectorDictionary.GetProjectorInfo(row.Projector.ProductCode ?? string.Empty);
            // Supported only when the model's series is known, a ROM version was reported, and
            // that version passes IsNewerThan against the model's firmware threshold.
            row.IsSupported = model.Series != Series.Unsupported && row.Projector.RomVersion != null
                && new ProjectorFirmVersion(row.Projector.RomVersion).IsNewerThan(model.ValidFirmVer);
        }

        /// <summary>
        /// 電源が On のプロジェクターの投影色をカメラで計測します。
        /// </summary>
        /// <returns>非同期タスク。</returns>
        public async Task MeasurementCommandExecuteAsync()
        {
            ProjectorInfoForColorMatching[] rows;
            lock (_projectorsMutex)
            {
                // Powered-on rows are taken as a snapshot under the lock; rows detected after this
                // do not join the run.
                rows = Projectors.Where(b => b.Power == PowerStatus.On).ToArray();
            }
            // Checked in this order: every powered-on projector must be supported, there must be
            // at least two, all in one series, and a camera must be selected. The first failure
            // warns and stops before anything is measured.
            if (rows.Any(b => !b.IsSupported))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.ColorDetectPage_OldProjectorExist);
                return;
            }
            // 色補正は同じシリーズの 2 台以上のプロジェクターの間で行う
            if (rows.Length < 2 || rows.Select(b => _projectorDictionary.GetProjectorInfo(b.Projector.ProductCode).Series).Distinct().Count() != 1)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.ColorDetectPage_IncorrectCombination);
                return;
            }
            var camera = CameraSelector.SelectedCamera;
            if (camera == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.SelectCameraPage_NotConnectCameraWarnMessage);
                return;
            }

            _logger.LogInfo("Run color measurement");
            // 計測はカメラに接続して撮影するので、ライブビューを止めておく
            StopLiveView();
            // The measurement runs on projector objects, in the same order as rows.
            var projectors = rows.Select(b => b.Projector).ToArray();
            using (var cts = new CancellationTokenSource())
            {
                var progress = new Progress<int>();
                // The token goes to both Task.Run and the measurement, and the progress window can
                // cancel through cts. A cancelled or failed run throws at the await and leaves the
                // measured list and IDs as they were.
                Task task = Task.Run(() => ColorMatching.RunMeasurementAsync(projectors, camera, progress, cts.Token), cts.Token);
                ShowProgressModalWindow(LanguageResource.Instance.ApplicationMessage_AutoAlignmentExecuteNotes, task, progress, cts);
                await task;
            }

            // 計測した順が色補正の ID になる
            for (int i = 0; i < rows.Length; i++)
            {
                // For example, three powered-on rows get IDs 1, 2 and 3 in list order, and the
                // first of them becomes the reference.
                rows[i].ColorMatchingId = i + 1;
            }
            SetMeasuredProjectors(rows);
            // The field is set directly, so the setter's preview redraw does not run here.
            // DetectionNextCommandExecute highlights the reference after opening the preview.
            _referenceProjector = rows[0];
            RaisePropertyChanged(nameof(ReferenceProjector));
            _dialogHelper.ShowMessageDialog(LanguageResource.Instance.ColorDetectPage_MeasurementFinished);
        }

        private void DetectionNextCommandExecute()
        {
            StopLiveView();
            // The preview is created before drawing, because ShowLabelImage does nothing while it
            // is null.
            OpenLabelImage();
            ShowLabelImage(ReferenceProjector.ColorMatchingId);
            GoToAutoColorMatchingPageRequest.Raise(null);
        }

        #endregion

        #region AutoColorMatchingPage

        /// <summary>
        /// 計測で検出した投影領域のプレビュー（<see cref="Models.DomainLayer.ColorMatching.LabelImage"/>。選択したプロジェクターの領域を赤で示す）。
        /// WPF の画像を持つため、プレビューを表示するページに入るまでは作らない（null）。計測のラベル画像がないときも作らない。
        /// </summary>
        public object LabelImage { get; private set; }

        /// <summary>
        /// Defaults to the first measured row and may be changed on the color-matching page.
        /// </summary>
        private ProjectorInfoForColorMatching _referenceProjector;
        /// <summary> 基準プロジェクター </summary>
        public ProjectorInfoForColorMatching ReferenceProjector
        {
            get { return _referenceProjector; }
            set
            {
                // Picking another reference highlights its area in the preview.
                if (SetProperty(ref _referenceProjector, value) && value != null)
                {
                    ShowLabelImage(value.ColorMatchingId);
                }
            }
        }

        /// <summary> 基準白の決め方 </summary>
        public ReferenceWhiteMode ReferenceWhiteMode
        {
            get { return _appContext.ReferenceWhiteMode; }
            set
            {
                // The context decides whether the mode changed, and only a change is announced.
                if (_appContext.SetReferenceWhiteMode(value))
                {
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The three user-white components start at 100 each.
        /// </summary>
        private double _referenceWhiteRed = 100;
        /// <summary> ユーザー設定の基準白（赤） </summary>
        public double ReferenceWhiteRed
        {
            get { return _referenceWhiteRed; }
            set { SetProperty(ref _referenceWhiteRed, value); }
        }

        private double _referenceWhiteGreen = 100;
        /// <summary> ユーザー設定の基準白（緑） </summary>
        public double ReferenceWhiteGreen
        {
            get { return _referenceWhiteGreen; }
            set { SetProperty(ref _referenceWhiteGreen, value); }
        }

        private double _referenceWhiteBlue = 100;
        /// <summary> ユーザー設定の基準白（青） </summary>
        public double ReferenceWhiteBlue
        {
            get { return _referenceWhiteBlue; }
            set { SetProperty(ref _referenceWhiteBlue, value); }
        }

        private bool _isBrightnessMode;
        /// <summary> 明るさも合わせるかどうか </summary>
        public bool IsBrightnessMode
        {
            get { return _isBrightnessMode; }
            set { SetProperty(ref _isBrightnessMode, value); }
        }

        /// <summary>
        /// Becomes true when an adjust completes and enables GoToTweakCommand.
        /// </summary>
        private bool _isAdjusted;

        /// <summary> 基準白の表示を On/Off するコマンド </summary>
        public DelegateCommand ReferenceWhiteOnCommand { get; }
        public DelegateCommand ReferenceWhiteOffCommand { get; }

        /// <summary> 色を合わせるコマンド </summary>
        public DelegateCommand AdjustCommand { get; }

        /// <summary> 微調整ページへ進むコマンド（調整後に有効） </summary>
        public DelegateCommand GoToTweakCommand { get; }

        /// <summary>
        /// Passed to the color matcher as the flag for the user-defined white.
        /// </summary>
        private bool IsUserSettingMode => ReferenceWhiteMode == ReferenceWhiteMode.UserSetting;

        /// <summary>
        /// The preview is created once; later calls keep the existing instance.
        /// </summary>
        private void OpenLabelImage()
        {
            if (LabelImage == null)
            {
                LabelImage = new LabelImage();
                RaisePropertyChanged(nameof(LabelImage));
            }
        }

        /// <summary>
        /// Does nothing until the preview exists. The params array lets one ID or several be
        /// highlighted.
        /// </summary>
        private void ShowLabelImage(params int[] ids)
        {
            if (LabelImage != null)
            {
                FillLabelImage(ids);
            }
        }

        private void FillLabelImage(int[] ids)
        {
            // The label image names are read again before each fill, and then the areas for the
            // given IDs are filled.
            var labelImage = (LabelImage)LabelImage;
            labelImage.GetLabelImageNames();
            labelImage.FillImage(ids);
        }

        private void ReferenceWhiteOnCommandExecute()
        {
            // The reference is identified by its color-matching ID, and the user RGB values and
            // the mode flag are passed along with all measured projectors.
            ColorMatching.CheckReferenceWhiteStart(MeasuredProjectors.Select(b => b.Projector).ToArray(), ReferenceProjector.ColorMatchingId,
                ReferenceWhiteRed, ReferenceWhiteGreen, ReferenceWhiteBlue, IsUserSettingMode);
        }

        /// <summary>
        /// 基準プロジェクター（または基準白）に合わせて、各プロジェクターの色を調整します。
        /// </summary>
        /// <returns>非同期タスク。</returns>
        public async Task AdjustCommandExecuteAsync()
        {
            _logger.LogInfo("Run color matching");
            // The projectors, the reference ID and the mode flag are captured before the worker
            // starts. IsBrightnessMode and the RGB values are read inside the lambda when it runs.
            var projectors = MeasuredProjectors.Select(b => b.Projector).ToArray();
            int referenceId = ReferenceProjector.ColorMatchingId;
            bool isUserSettingMode = IsUserSettingMode;
            var progress = new Progress<int>();
            Task task = Task.Run(() => ColorMatching.RunAdjustAsync(projectors, referenceId, IsBrightnessMode, isUserSettingMode,
                ReferenceWhiteRed, ReferenceWhiteGreen, ReferenceWhiteBlue, progress));
            // No cancellation source is passed, so the progress window cannot stop the adjust.
            ShowProgressModalWindow(LanguageResource.Instance.ApplicationMessage_AutoAlignmentExecuteNotes, task, progress, null);
            await task;

            // Set only after the task completes; an exception skips it and leaves GoToTweakCommand
            // disabled.
            _isAdjusted = true;
            GoToTweakCommand.RaiseCanExecuteChanged();
            _dialogHelper.ShowMessageDialog(LanguageResource.Instance.ColorMatchingPage_ColorMatchingFinished);
        }

        private void GoToTweakCommandExecute()
        {
            // The tweak values are refreshed first. Checking the first row afterwards runs
            // OnTweakTargetChanged, which reads that row's values and highlights it.
            ColorMatching.RefreshTweakParam(MeasuredProjectors.Select(b => b.Projector).ToArray());
            OpenLabelImage();
            MeasuredProjectors[0].Checked = true;
            GoToManuialColorMatchingPageRequest.Raise(null);
        }

        #endregion

        #region ManuialColorMatchingPage

        /// <summary> 微調整の値 </summary>
        public TweakParamSetter TweakParamSetter { get; }

        /// <summary> 微調整の対象を一括で選択・解除するコマンド </summary>
        public DelegateCommand<bool?> CheckAllProjectorCommand { get; }

        /// <summary> 校正用ラスタを表示するコマンド（null で解除） </summary>
        public DelegateCommand<RasterProjectionType?> CalibPatternCommand { get; }

        /// <summary> 微調整の値を対象のプロジェクターに反映するコマンド </summary>
        public DelegateCommand TweakCommand { get; }

        /// <summary> 対象のプロジェクターを最後に保存した値に戻すコマンド </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary> 対象のプロジェクターを既定値に戻すコマンド </summary>
        public DelegateCommand DefaultCommand { get; }

        /// <summary> 微調整の値をプロジェクターに保存するコマンド </summary>
        public DelegateCommand SaveCommand { get; }

        /// <summary> 微調整の値をファイルに保存するコマンド </summary>
        public DelegateCommand FileSaveCommand { get; }

        /// <summary> 保存したファイルの値を読み込むコマンド </summary>
        public DelegateCommand FileOpenCommand { get; }

        /// <summary> 微調整の対象のプロジェクター </summary>
        private ProjectorInfoForColorMatching[] TweakTargets => MeasuredProjectors.Where(b => b.Checked).ToArray();

        private void OnTweakTargetChanged(object sender, EventArgs e)
        {
            // The shown values come from the first checked row only, while the preview highlights
            // every checked row.
            UpdateTweakParamSetter(TweakDirType.SetParams);
            ShowLabelImage(TweakTargets.Select(b => b.ColorMatchingId).ToArray());
        }

        /// <summary>
        /// 最初の対象プロジェクターの微調整の値を、指定した場所（現在の値、最後に保存した値、自動調整の結果）から読み込んで表示します。
        /// </summary>
        /// <param name="dirType">値を読み込む場所</param>
        private void UpdateTweakParamSetter(TweakDirType dirType)
        {
            // With no checked row, the shown values stay as they were.
            var target = TweakTargets.FirstOrDefault();
            if (target == null)
            {
                return;
            }
            TweakParam param;
            switch (dirType)
            {
                case TweakDirType.SetParams:
                    param = ColorMatching.GetTweakParamFromSetDir(target.ColorMatchingId);
                    break;
                case TweakDirType.LastSavedParams:
                    param = ColorMatching.GetTweakParamFromLastSavedDir(target.ColorMatchingId);
                    break;
                // Any other direction, which in the calls shown is AdjustOutput, reads the
                // auto-adjust output.
                default:
                    param = ColorMatching.GetTweakParamFromAdjustOutputDir(target.ColorMatchingId);
                    break;
            }
            // 値のファイルがなければ表示を変えない
            if (param == null)
            {
                return;
            }
            // Thirteen values are copied: brightness, plus red, green and blue gains for each of
            // white, red, green and blue.
            var s = TweakParamSetter;
            s.TweakParamBrightness = param.BrightnessGain;
            s.TweakParamWhiteRed = param.WhiteGain.GainParamRed;
            s.TweakParamWhiteGreen = param.WhiteGain.GainParamGreen;
            s.TweakParamWhiteBlue = param.WhiteGain.GainParamBlue;
            s.TweakParamRedRed = param.RedGain.GainParamRed;
            s.TweakParamRedGreen = param.RedGain.GainParamGreen;
            s.TweakParamRedBlue = param.RedGain.GainParamBlue;
            s.TweakParamGreenRed = param.GreenGain.GainParamRed;
            s.TweakParamGreenGreen = param.GreenGain.GainParamGreen;
            s.TweakParamGreenBlue = param.GreenGain.GainParamBlue;
            s.TweakParamBlueRed = param.BlueGain.GainParamRed;
            s.TweakParamBlueGreen = param.BlueGain.GainParamGreen;
            s.TweakParamBlueBlue = param.BlueGain.GainParamBlue;
        }

        /// <summary>
        /// 対象のプロジェクターごとに処理を行い、指定した場所の値を表示し直します。
        /// </summary>
        private void ForEachTweakTarget(TweakDirType dirType, Action<ProjectorInfoForColorMatching> action)
        {
            // The action runs for every checked row before the values are reloaded, so the display
            // shows the result.
            Array.ForEach(TweakTargets, action);
            UpdateTweakParamSetter(dirType);
        }

        private void CalibPatternCommandExecute(RasterProjectionType? type)
        {
            foreach (var target in TweakTargets)
            {
                // A null type turns the raster off on each checked projector.
                if (type.HasValue)
                {
                    ColorMatching.RasterProjectionByCmtx(target.Projector, type.Value);
                }
                else
                {
                    ColorMatching.RasterProjectionOff(target.Projector);
                }
            }
        }

        private void TweakCommandExecute()
        {
            var s = TweakParamSetter;
            // Invalid input leaves every projector untouched. ChangeOutOfRangeToValid runs before
            // any value is read for sending.
            if (!s.IsValidTweakParam())
            {
                return;
            }
            s.ChangeOutOfRangeToValid();
            foreach (var target in TweakTargets)
            {
                // Every checked projector gets the same 13 values, together with the
                // measured-projector count and its own ID.
                ColorMatching.RunTweak(target.Projector, MeasuredProjectors.Length, target.ColorMatchingId, s.TweakParamBrightness.Value,
                    s.TweakParamWhiteRed.Value, s.TweakParamWhiteGreen.Value, s.TweakParamWhiteBlue.Value,
                    s.TweakParamRedRed.Value, s.TweakParamRedGreen.Value, s.TweakParamRedBlue.Value,
                    s.TweakParamGreenRed.Value, s.TweakParamGreenGreen.Value, s.TweakParamGreenBlue.Value,
                    s.TweakParamBlueRed.Value, s.TweakParamBlueGreen.Value, s.TweakParamBlueBlue.Value);
            }
        }

        private void FileSaveCommandExecute()
        {
            // With AddExtension and DefaultExt set, a name typed without an extension gets .bin
            // appended.
            var dlg = new System.Windows.Forms.SaveFileDialog
            {
                Filter = TweakFileFilter,
                AddExtension = true,
                DefaultExt = TweakFileExtension
            };
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // All measured projectors are saved to the chosen file, and the result is reported
            // either way.
            if (ColorMatching.TweakDataSaveToBinaryFile(MeasuredProjectors.Select(b => b.Projector).ToArray(), dlg.FileName))
            {
                _dialogHelper.ShowMessageDialog(LanguageResource.Instance.ParameterSavePage_FileSaveSuccessMessage);
            }
            else
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.ParameterSavePage_FileSaveLabel + " : " + LanguageResource.Instance.ParameterSavePage_FileSaveSuccessFailed);
            }
        }

        private void FileOpenCommandExecute()
        {
            string path = ShowOpenFileDialog();
            // The file is applied only if it loaded; ApplyTweakFile shows its own warning when it
            // fails.
            if (path != null && LoadTweakFile(path))
            {
                ApplyTweakFile();
            }
        }

        #endregion

        #region LoadProjectorForTweakPage

        /// <summary> 調整ファイルの拡張子とファイルダイアログのフィルター </summary>
        private const string TweakFileExtension = ".bin";
        /// <summary>
        /// Used by both the save dialog and the open dialog.
        /// </summary>
        private const string TweakFileFilter = "Tweak file(*.bin)|*.bin";

        /// <summary> 開いた調整ファイルに記録されたプロジェクター </summary>
        public LastProjectorConfigurationInfo[] TweakFileProjectors => _tweakFile?.ProjectorInfos ?? new LastProjectorConfigurationInfo[0];

        /// <summary> 調整ファイルを開くコマンド </summary>
        public DelegateCommand TweakFileOpenCommand { get; }

        /// <summary> 調整ファイルのプロジェクターを微調整するページへ進むコマンド（ファイルを開いた後に有効） </summary>
        public DelegateCommand TweakFileNextCommand { get; }

        private static string ShowOpenFileDialog()
        {
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Filter = TweakFileFilter,
                DefaultExt = TweakFileExtension
            };
            // Null means the user cancelled, and callers then do nothing.
            return dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dlg.FileName : null;
        }

        private void TweakFileOpenCommandExecute()
        {
            string path = ShowOpenFileDialog();
            if (path != null)
            {
                // ファイルのプロジェクターを照合できるよう、プロジェクターを探しておく
                _appContext.DetectProjector.SendDiscovery();
                // Discovery answers arrive asynchronously; matching against the detected
                // projectors happens later, in ApplyTweakFile.
                LoadTweakFile(path);
            }
        }

        /// <summary>
        /// 調整ファイルを読み込み、記録されたプロジェクターを表示します。
        /// </summary>
        /// <param name="path">調整ファイルのパス</param>
        /// <returns>読み込めた場合は true</returns>
        internal bool LoadTweakFile(string path)
        {
            _logger.LogInfo("Load tweak file: " + path);
            var file = ColorMatching.LoadProjectorsFromBinaryFile(path);
            // A failed load keeps any file that was loaded earlier.
            if (file == null)
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.ParameterSavePage_FileLoadLabel + " : " + LanguageResource.Instance.ParameterSavePage_FileSaveSuccessFailed);
                return false;
            }
            _tweakFile = file;
            // Refreshes the listed projectors and enables the Next button.
            RaisePropertyChanged(nameof(TweakFileProjectors));
            TweakFileNextCommand.RaiseCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// 調整ファイルのプロジェクターを検出済みのプロジェクターと照合し、ファイルの値をプロジェクターに設定します。
        /// </summary>
        /// <returns>設定できた場合は true。見つからないプロジェクターがあれば警告して false</returns>
        private bool ApplyTweakFile()
        {
            // Rows are new objects built from the detector's projectors, not rows from Projectors,
            // and each takes its ID from the file.
            var rows = new ProjectorInfoForColorMatching[_tweakFile.ProjectorInfos.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                var info = _tweakFile.ProjectorInfos[i];
                var projector = _appContext.DetectProjector.SearchDetectedProjectorBySerialNumber(info.StringSerialNumber);
                // The first serial number that is not found stops the process before any projector
                // is changed.
                if (projector == null)
                {
                    _logger.LogInfo("projector not found :" + info.StringSerialNumber);
                    _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.FileErrorMessage_NotFoundProjector);
                    return false;
                }
                rows[i] = new ProjectorInfoForColorMatching(projector) { ColorMatchingId = (int)info.ColorMatcingId };
            }
            // The file must be accepted by ChangeTweakBinaryFile before any projector receives its
            // values.
            if (!ColorMatching.ChangeTweakBinaryFile(_tweakFile, true))
            {
                _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.FileErrorMessage_DifferenceProjectorConfiguration);
                return false;
            }
            foreach (var row in rows)
            {
                // Each projector gets the file's values for its ID, along with the total count.
                ColorMatching.SetTweakParamFromBinaryFile(row.Projector, rows.Length, row.ColorMatchingId, true);
            }
            // These rows replace the measured list, so later tweaks and saves use the file's
            // projectors and IDs.
            SetMeasuredProjectors(rows);
            // 計測していない（ラベル画像がない）ときは、プレビューを作らない
            if (ColorMatching.HasLabelImages)
            {
                OpenLabelImage();
            }
            // Checking the first row loads its values and highlights it, as in
            // GoToTweakCommandExecute.
            rows[0].Checked = true;
            return true;
        }

        private void TweakFileNextCommandExecute()
        {
            // The page changes only when every projector was found and the file was applied.
            if (ApplyTweakFile())
            {
                GoToManuialColorMatchingPageRequest.Raise(null);
            }
        }

        #endregion
    }
}
