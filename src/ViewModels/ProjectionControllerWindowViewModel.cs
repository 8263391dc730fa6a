/*
 * Window model for driving discovered projectors: discovery replies add or refresh rows in
 * Projectors, and each command runs one operation of the basic, optical, keystone, blending or
 * colour manager on a snapshot of all rows on a thread-pool thread. After every operation, and
 * whenever a row is detected or its check state changes, each manager refreshes the shared
 * EditValues from the rows. Projectors may be touched from other threads, so additions and
 * snapshots are made under _mutexProjectors, the same lock WPF uses for the bound collection.
 * ProjectorDetected is subscribed in the constructor and removed in Dispose.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// ProjectionControllerWindow 用ViewModel
    /// </summary>
    public class ProjectionControllerWindowViewModel : BindableBase, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IDialogHelper _dialogHelper;
        /// <summary>
        /// One lock is shared by this class and WPF binding so that reads by the view and adds from
        /// detection never overlap.
        /// </summary>
        private readonly object _mutexProjectors = new object();
        private bool _disposed;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerWindowViewModel()
        {
            _logger = LoggerFactory.GetLoggerInstance();
            // Requires a running WPF Application; Application.Current is null otherwise and this
            // line throws.
            _dialogHelper = new DialogHelper(System.Windows.Application.Current.Dispatcher);
            Context = new ProjectionControllerContext(_dialogHelper);
            Projectors = new ObservableCollection<ProjectionControllerProjectorInfo>();
            // Lets the collection be added to from any thread that holds _mutexProjectors while
            // the view is bound to it.
            BindingOperations.EnableCollectionSynchronization(Projectors, _mutexProjectors);
            EditValues = new ProjectionControllerProjectorInfo();

            DeviceDetectionCommand = new DelegateCommand(() =>
            {
                _logger.LogInfo("Click DetectProjector");
                // Only sends the request; projectors that answer arrive later through
                // ProjectorDetected.
                Context.DetectProjector.SendDiscovery();
            });
            SelectAllProjectorCommand = new DelegateCommand(() => CheckAllProjector(true));
            DeselectAllProjectorCommand = new DelegateCommand(() => CheckAllProjector(false));

            var basic = Context.BasicControlManager;
            // The bool? parameter is read inside the background action, and these commands can
            // always execute.
            SetPowerCommand = new DelegateCommand<bool?>(onoff => Run(rows => basic.SetPower(rows, onoff.Value)), onoff => true);
            SetBlankCommand = new DelegateCommand<bool?>(onoff => Run(rows => basic.SetBlank(rows, onoff.Value)), onoff => true);
            // EditValues is read when the background action runs, not when the command is invoked.
            SetTestPatternCommand = new DelegateCommand(() => Run(rows => basic.SetTestPattern(rows, EditValues.BasicControl.TestPattern)));
            SetInputSourceCommand = new DelegateCommand(() => Run(rows => basic.SetInputSource(rows, EditValues.BasicControl.InputSource)));

            var optical = Context.OpticalControlManager;
            // The same parameter object drives shift, zoom, focus or marginal focus; the two
            // commands differ only in continuous versus step drive.
            LensDriveCommand = new DelegateCommand<object>(mode => Run(rows => DriveLens(rows, mode, true)), mode => true);
            LensStepDriveCommand = new DelegateCommand<object>(mode => Run(rows => DriveLens(rows, mode, false)), mode => true);
            // 各駆動モードの Stop は 0
            LensStopCommand = new DelegateCommand<object>(mode => Run(rows => DriveLens(rows, Enum.ToObject(mode.GetType(), 0), true)), mode => true);
            SetMarginalFocusCommand = new DelegateCommand<bool?>(onoff => Run(rows => optical.SetMarginalFocusEnabled(rows, onoff.Value)), onoff => true);
            ResetMarginalFocusCommand = new DelegateCommand(() => Run(rows => optical.ResetMarginalFocus(rows)));

            var keystone = Context.KeystoneControlManager;
            SetKeystoneModeCommand = new DelegateCommand<KeystoneMode?>(mode => Run(rows => keystone.SetKeystoneMode(rows, mode.Value)), mode => true);
            SetHorizontalVerticalKeystoneCommand = new DelegateCommand(() => Run(rows => keystone.SetHorizontalVerticalKeystone(
                rows, EditValues.KeystoneControl.HorizontalKeystone, EditValues.KeystoneControl.VerticalKeystone)));
            SetFourCornerKeystoneCommand = new DelegateCommand(() => Run(rows => keystone.SetFourCornerKeystone(rows, EditValues.KeystoneControl.FourCornerKeystone)));

            var blending = Context.BlendingManager;
            SetEdgeBlendingCommand = new DelegateCommand<bool?>(onoff => Run(rows => blending.SetEdgeBlendingEnabled(rows, onoff.Value)), onoff => true);
            SetBlendWidthCommand = new DelegateCommand(() => Run(rows => blending.SetWidthAndStartPosition(rows, EditValues.Blending)));
            SetBlendMarkerCommand = new DelegateCommand<bool?>(onoff => Run(rows => blending.SetMarkerEnabled(rows, onoff.Value)), onoff => true);
            SetBlendColorCommand = new DelegateCommand(() => Run(rows => blending.SetColorAdjust(rows, EditValues.Blending)));
            ResetBlendingCommand = new DelegateCommand(() => Run(rows => blending.ResetEdgeBlending(rows)));

            var color = Context.ColorSettingManager;
            SetImageModeCommand = new DelegateCommand(() => Run(rows => color.SetImageMode(rows, EditValues.ColorSetting.ImageMode)));
            SetSharpnessCommand = new DelegateCommand(() => Run(rows => color.SetSharpness(rows, EditValues.ColorSetting.Sharpness)));
            SetScreenColorCommand = new DelegateCommand(() => Run(rows => color.SetScreenColor(rows, EditValues.ColorSetting)));

            // Each discovery reply lands in OnProjectorDetected, possibly off the UI thread.
            Context.DetectProjector.ProjectorDetected += OnProjectorDetected;
        }

        ~ProjectionControllerWindowViewModel()
        {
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
            // Unlike the live-view base, the unsubscribe also runs on the finalizer path.
            Context.DetectProjector.ProjectorDetected -= OnProjectorDetected;
        }

        #region Properties

        /// <summary>
        /// プロジェクターコントローラーのモデル
        /// </summary>
        public ProjectionControllerContext Context { get; }

        /// <summary>
        /// Forwarded from the dialog helper so the window can bind its message dialogs to this
        /// model.
        /// </summary>
        public InteractionRequest<Notification> WarningMessageRequest => _dialogHelper.WarningMessageRequest;
        public InteractionRequest<Notification> NormalMessageRequest => _dialogHelper.NormalMessageRequest;
        public InteractionRequest<Notification> ConfirmYesNoRequest => _dialogHelper.ConfirmYesNoRequest;

        /// <summary>
        /// プロジェクター一覧
        /// </summary>
        public ObservableCollection<ProjectionControllerProjectorInfo> Projectors { get; }

        /// <summary>
        /// 各タブの入力欄（チェックされたプロジェクターに共通の値）
        /// </summary>
        public ProjectionControllerProjectorInfo EditValues { get; }

        #endregion

        #region Commands

        public DelegateCommand DeviceDetectionCommand { get; }
        public DelegateCommand SelectAllProjectorCommand { get; }
        public DelegateCommand DeselectAllProjectorCommand { get; }
        public DelegateCommand<bool?> SetPowerCommand { get; }
        public DelegateCommand<bool?> SetBlankCommand { get; }
        public DelegateCommand SetTestPatternCommand { get; }
        public DelegateCommand SetInputSourceCommand { get; }
        public DelegateCommand<object> LensDriveCommand { get; }
        public DelegateCommand<object> LensStepDriveCommand { get; }
        public DelegateCommand<object> LensStopCommand { get; }
        public DelegateCommand<bool?> SetMarginalFocusCommand { get; }
        public DelegateCommand ResetMarginalFocusCommand { get; }
        public DelegateCommand<KeystoneMode?> SetKeystoneModeCommand { get; }
        public DelegateCommand SetHorizontalVerticalKeystoneCommand { get; }
        public DelegateCommand SetFourCornerKeystoneCommand { get; }
        public DelegateCommand<bool?> SetEdgeBlendingCommand { get; }
        public DelegateCommand SetBlendWidthCommand { get; }
        public DelegateCommand<bool?> SetBlendMarkerCommand { get; }
        public DelegateCommand SetBlendColorCommand { get; }
        public DelegateCommand ResetBlendingCommand { get; }
        public DelegateCommand SetImageModeCommand { get; }
        public DelegateCommand SetSharpnessCommand { get; }
        public DelegateCommand SetScreenColorCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// A new array is built on each access; managers are always visited in this order: basic,
        /// optical, keystone, blending, colour.
        /// </summary>
        private IProjectionControllerManager[] Managers => new IProjectionControllerManager[]
        {
            Context.BasicControlManager, Context.OpticalControlManager, Context.KeystoneControlManager,
            Context.BlendingManager, Context.ColorSettingManager,
        };

        private ProjectionControllerProjectorInfo[] GetRows()
        {
            lock (_mutexProjectors)
            {
                // Snapshot under the lock so callers can loop over it while detection keeps adding
                // rows.
                return Projectors.ToArray();
            }
        }

        /// <summary>
        /// チェックされたプロジェクターの共通値で入力欄を更新します。
        /// </summary>
        private void UpdateInputArea()
        {
            var rows = GetRows();
            foreach (var manager in Managers)
            {
                // Every manager receives the full snapshot and writes its tab's values into the
                // one shared EditValues.
                manager.UpdateInputArea(rows, EditValues);
            }
        }

        /// <summary>
        /// プロジェクターへの操作をバックグラウンドで行い、終わったら入力欄を更新します。
        /// </summary>
        private async void Run(Action<ProjectionControllerProjectorInfo[]> action)
        {
            // Rows are captured before the task starts, so projectors detected during the
            // operation are not affected by it.
            var rows = GetRows();
            await Task.Run(() => action(rows));
            // After the await the method resumes on the caller's context, so a command started
            // from the UI refreshes the input area on the UI thread.
            UpdateInputArea();
        }

        private void DriveLens(ProjectionControllerProjectorInfo[] rows, object mode, bool continuous)
        {
            var optical = Context.OpticalControlManager;
            // Pattern matching on the boxed enum picks the axis; any other type does nothing, and
            // marginal focus ignores the continuous flag.
            switch (mode)
            {
                case ShiftDriveMode shift: optical.DriveShift(rows, shift, continuous); break;
                case ZoomDriveMode zoom: optical.DriveZoom(rows, zoom, continuous); break;
                case FocusDriveMode focus: optical.DriveFocus(rows, focus, continuous); break;
                case MarginalFocusDriveMode marginal: optical.DriveMarginalFocus(rows, marginal); break;
            }
        }

        private void CheckAllProjector(bool onoff)
        {
            foreach (var row in GetRows())
            {
                // Acts on the snapshot, so a row added concurrently keeps its own check state.
                row.Checked = onoff;
            }
        }

        private void OnProjectorDetected(object sender, DetectProjectorEventArgs e)
        {
            ProjectionControllerProjectorInfo row;
            lock (_mutexProjectors)
            {
                // Rows are matched by serial number, so a projector that answers again updates its
                // existing row instead of adding a duplicate.
                row = Projectors.FirstOrDefault(r => r.Projector.EqualProjectorSerialNumber(e.Projector));
                if (row == null)
                {
                    row = new ProjectionControllerProjectorInfo(e.Projector);
                    // Attached only when the row is created, so repeated detections never add a
                    // second handler.
                    row.ProjectorIsCheckedPropertyChanged += (s, a) => UpdateInputArea();
                    Projectors.Add(row);
                }
            }
            // 名前・コメントと各タブの値を最新にする
            row.Projector.FetchStartupInfo();
            foreach (var manager in Managers)
            {
                // Each manager copies its own current values from the projector into the row.
                manager.FetchValues(row.Projector, row);
            }
            // Refreshes EditValues so a new or refreshed row is reflected in the input fields.
            UpdateInputArea();
        }

        #endregion
    }
}
