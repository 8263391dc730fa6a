/*
 * Handles the optical tab. Only the marginal focus on/off flag is read back and shown; lens shift,
 * zoom, focus and marginal focus are driven by commands and have no stored value here. Every
 * action goes through the base SetValue, so it reaches each checked row, failures are gathered
 * into one warning, and each row's flag is re-read afterwards.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 光学制御タブ（シフト、ズーム、フォーカス、マージナルフォーカス）をプロジェクターと受け渡します。
    /// </summary>
    public class ProjectionControllerOpticalControlManager : ProjectionControllerManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerOpticalControlManager(object mutex, IDialogHelper dialogHelper)
            : base(mutex, dialogHelper)
        {
        }

        /// <inheritdoc/>
        protected override void FetchValuesWorker(IUserCommand ucmd, ProjectionControllerProjectorInfo result)
        {
            result.OpticalControl.Import(new ProjectionControllerOpticalControlTab
            {
                MarginalFocusEnabled = UserCommandUtilities.SendGetCommand(ucmd.SendGetMarginalFocusEnabledCommand),
            });
        }

        /// <inheritdoc/>
        public override void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues)
        {
            // The flag is shown only when all checked rows agree; otherwise it is null.
            editValues.OpticalControl.Import(new ProjectionControllerOpticalControlTab
            {
                MarginalFocusEnabled = Common(rows, r => r.OpticalControl.MarginalFocusEnabled),
            });
        }

        /// <summary>
        /// レンズシフトを駆動します（連続駆動は Stop で止める）。
        /// </summary>
        public void DriveShift(IEnumerable<ProjectionControllerProjectorInfo> rows, ShiftDriveMode mode, bool continuous)
        {
            // When continuous is set, the continuous drive command is used, otherwise the
            // single-step one; zoom and focus below choose the same way. Any response other than
            // Ok counts as a failure for that row.
            SetValue(rows, ucmd => IsOk(continuous ? ucmd.SendSetShiftContinuousDriveCommand(mode) : ucmd.SendSetShiftStepDriveCommand(mode)));
        }

        /// <summary>
        /// ズームを駆動します（連続駆動は Stop で止める）。
        /// </summary>
        public void DriveZoom(IEnumerable<ProjectionControllerProjectorInfo> rows, ZoomDriveMode mode, bool continuous)
        {
            SetValue(rows, ucmd => IsOk(continuous ? ucmd.SendSetZoomContinuousDriveCommand(mode) : ucmd.SendSetZoomStepDriveCommand(mode)));
        }

        /// <summary>
        /// フォーカスを駆動します（連続駆動は Stop で止める）。
        /// </summary>
        public void DriveFocus(IEnumerable<ProjectionControllerProjectorInfo> rows, FocusDriveMode mode, bool continuous)
        {
            SetValue(rows, ucmd => IsOk(continuous ? ucmd.SendSetFocusContinuousDriveCommand(mode) : ucmd.SendSetFocusStepDriveCommand(mode)));
        }

        /// <summary>
        /// マージナルフォーカスを連続駆動します（Stop で止める）。
        /// </summary>
        public void DriveMarginalFocus(IEnumerable<ProjectionControllerProjectorInfo> rows, MarginalFocusDriveMode mode)
        {
            // Marginal focus only has a continuous drive command here, with no step variant.
            SetValue(rows, ucmd => IsOk(ucmd.SendSetMarginalFocusContinuousDriveCommand(mode)));
        }

        /// <summary>
        /// マージナルフォーカスの使用を設定します。
        /// </summary>
        public void SetMarginalFocusEnabled(IEnumerable<ProjectionControllerProjectorInfo> rows, bool onoff)
        {
            // After the call the row's flag is refreshed from the projector, whether the call
            // succeeded or not.
            SetValue(rows, ucmd => UserCommandUtilities.SendSetMarginalFocusEnabled(ucmd, onoff));
        }

        /// <summary>
        /// マージナルフォーカスをリセットします。
        /// </summary>
        public void ResetMarginalFocus(IEnumerable<ProjectionControllerProjectorInfo> rows)
        {
            // The reset counts as failed when the response code is anything but Ok.
            SetValue(rows, ucmd => IsOk(ucmd.SendResetMarginalFocusCommand()));
        }
    }
}
