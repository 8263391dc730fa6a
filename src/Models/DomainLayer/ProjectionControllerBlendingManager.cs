/*
 * Moves edge-blending settings between projectors and the controller's rows. These cover the
 * enable flag, the left, right, top and bottom widths and start positions, the marker, and colour
 * adjustment with its red, green and blue levels. FetchValuesWorker reads all fourteen values from
 * one projector into a row, and UpdateInputArea merges the selected rows field by field through
 * Common. The setters pass SetValue a per-projector delegate that returns true on success. Grouped
 * setters send only the non-null fields of the values passed in, in a fixed order.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// ブレンディングタブ（エッジブレンド、幅、開始位置、マーカー、色調整）の値をプロジェクターと受け渡します。
    /// </summary>
    public class ProjectionControllerBlendingManager : ProjectionControllerManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerBlendingManager(object mutex, IDialogHelper dialogHelper)
            : base(mutex, dialogHelper)
        {
        }

        /// <inheritdoc/>
        protected override void FetchValuesWorker(IUserCommand ucmd, ProjectionControllerProjectorInfo result)
        {
            // Fourteen separate get calls run one after another for each projector, and the
            // results are then imported into the row in one step.
            result.Blending.Import(new ProjectionControllerBlendingTab
            {
                EdgeBlendingEnabled = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingEnabledCommand),
                EdgeBlendingLeftWidth = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingLeftWidthCommand),
                EdgeBlendingRightWidth = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingRightWidthCommand),
                EdgeBlendingTopWidth = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingTopWidthCommand),
                EdgeBlendingBottomWidth = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingBottomWidthCommand),
                EdgeBlendingLeftStartPosition = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingLeftStartPositionCommand),
                EdgeBlendingRightStartPosition = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingRightStartPositionCommand),
                EdgeBlendingTopStartPosition = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingTopStartPositionCommand),
                EdgeBlendingBottomStartPosition = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingBottomStartPositionCommand),
                EdgeBlendingMarkerEnabled = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingMarkerEnabledCommand),
                EdgeBlendingColorAdjustEnabled = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingColorAdjustEnabledCommand),
                EdgeBlendingColorAdjustRed = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingColorAdjustRedCommand),
                EdgeBlendingColorAdjustGreen = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingColorAdjustGreenCommand),
                EdgeBlendingColorAdjustBlue = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingColorAdjustBlueCommand),
            });
        }

        /// <inheritdoc/>
        public override void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues)
        {
            // Mirrors the fourteen fields of FetchValuesWorker, each combined independently across
            // rows by Common.
            editValues.Blending.Import(new ProjectionControllerBlendingTab
            {
                EdgeBlendingEnabled = Common(rows, r => r.Blending.EdgeBlendingEnabled),
                EdgeBlendingLeftWidth = Common(rows, r => r.Blending.EdgeBlendingLeftWidth),
                EdgeBlendingRightWidth = Common(rows, r => r.Blending.EdgeBlendingRightWidth),
                EdgeBlendingTopWidth = Common(rows, r => r.Blending.EdgeBlendingTopWidth),
                EdgeBlendingBottomWidth = Common(rows, r => r.Blending.EdgeBlendingBottomWidth),
                EdgeBlendingLeftStartPosition = Common(rows, r => r.Blending.EdgeBlendingLeftStartPosition),
                EdgeBlendingRightStartPosition = Common(rows, r => r.Blending.EdgeBlendingRightStartPosition),
                EdgeBlendingTopStartPosition = Common(rows, r => r.Blending.EdgeBlendingTopStartPosition),
                EdgeBlendingBottomStartPosition = Common(rows, r => r.Blending.EdgeBlendingBottomStartPosition),
                EdgeBlendingMarkerEnabled = Common(rows, r => r.Blending.EdgeBlendingMarkerEnabled),
                EdgeBlendingColorAdjustEnabled = Common(rows, r => r.Blending.EdgeBlendingColorAdjustEnabled),
                EdgeBlendingColorAdjustRed = Common(rows, r => r.Blending.EdgeBlendingColorAdjustRed),
                EdgeBlendingColorAdjustGreen = Common(rows, r => r.Blending.EdgeBlendingColorAdjustGreen),
                EdgeBlendingColorAdjustBlue = Common(rows, r => r.Blending.EdgeBlendingColorAdjustBlue),
            });
        }

        /// <summary>
        /// エッジブレンディングの有効/無効を設定します。
        /// </summary>
        public void SetEdgeBlendingEnabled(IEnumerable<ProjectionControllerProjectorInfo> rows, bool onoff)
        {
            // Only the enable flag is sent; widths and start positions are set separately through
            // SetWidthAndStartPosition.
            SetValue(rows, ucmd => UserCommandUtilities.SendSetEdgeBlendingEnabled(ucmd, onoff));
        }

        /// <summary>
        /// ブレンド幅と開始位置を設定します（null の値は変更しない）。
        /// </summary>
        public void SetWidthAndStartPosition(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerBlendingTab values)
        {
            // The && chain short-circuits: once a send returns false, the remaining values are not
            // sent to that projector and the delegate returns false. A null field counts as
            // success without a command, so passing only EdgeBlendingLeftWidth sends one command
            // per projector. Widths go out left, right, top, bottom, followed by the start
            // positions in the same order.
            SetValue(rows, ucmd =>
                (values.EdgeBlendingLeftWidth == null || UserCommandUtilities.SendSetEdgeBlendLeftWidth(ucmd, values.EdgeBlendingLeftWidth))
                && (values.EdgeBlendingRightWidth == null || UserCommandUtilities.SendSetEdgeBlendRightWidth(ucmd, values.EdgeBlendingRightWidth))
                && (values.EdgeBlendingTopWidth == null || UserCommandUtilities.SendSetEdgeBlendTopWidth(ucmd, values.EdgeBlendingTopWidth))
                && (values.EdgeBlendingBottomWidth == null || UserCommandUtilities.SendSetEdgeBlendBottomWidth(ucmd, values.EdgeBlendingBottomWidth))
                && (values.EdgeBlendingLeftStartPosition == null || UserCommandUtilities.SendSetEdgeBlendLeftStartPosition(ucmd, values.EdgeBlendingLeftStartPosition))
                && (values.EdgeBlendingRightStartPosition == null || UserCommandUtilities.SendSetEdgeBlendRightStartPosition(ucmd, values.EdgeBlendingRightStartPosition))
                && (values.EdgeBlendingTopStartPosition == null || UserCommandUtilities.SendSetEdgeBlendTopStartPosition(ucmd, values.EdgeBlendingTopStartPosition))
                && (values.EdgeBlendingBottomStartPosition == null || UserCommandUtilities.SendSetEdgeBlendBottomStartPosition(ucmd, values.EdgeBlendingBottomStartPosition)));
        }

        /// <summary>
        /// ブレンドマーカーの表示を設定します。
        /// </summary>
        public void SetMarkerEnabled(IEnumerable<ProjectionControllerProjectorInfo> rows, bool onoff)
        {
            // The setter uses the marker-show command, while FetchValuesWorker reads the
            // marker-enabled value.
            SetValue(rows, ucmd => IsOk(ucmd.SendSetEdgeBlendingMarkerShowCommand(onoff)));
        }

        /// <summary>
        /// ブレンド部の色調整（有効/無効と R,G,B）を設定します（null の値は変更しない）。
        /// </summary>
        public void SetColorAdjust(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerBlendingTab values)
        {
            // The enable flag goes out before red, green and blue, with the same short-circuit and
            // null-skip rules as SetWidthAndStartPosition. Here the raw ucmd commands are wrapped
            // in IsOk, and .Value unwraps each field only after its null test.
            SetValue(rows, ucmd =>
                (values.EdgeBlendingColorAdjustEnabled == null || IsOk(ucmd.SendSetEdgeBlendingColorAdjustmentEnabledCommand(values.EdgeBlendingColorAdjustEnabled.Value)))
                && (values.EdgeBlendingColorAdjustRed == null || IsOk(ucmd.SendSetEdgeBlendingColorAdjustRedCommand(values.EdgeBlendingColorAdjustRed.Value)))
                && (values.EdgeBlendingColorAdjustGreen == null || IsOk(ucmd.SendSetEdgeBlendingColorAdjustGreenCommand(values.EdgeBlendingColorAdjustGreen.Value)))
                && (values.EdgeBlendingColorAdjustBlue == null || IsOk(ucmd.SendSetEdgeBlendingColorAdjustBlueCommand(values.EdgeBlendingColorAdjustBlue.Value))));
        }

        /// <summary>
        /// エッジブレンディングをリセットします。
        /// </summary>
        public void ResetEdgeBlending(IEnumerable<ProjectionControllerProjectorInfo> rows)
        {
            // No confirmation is asked before resetting, unlike SetPower in the basic-control
            // manager.
            SetValue(rows, ucmd => IsOk(ucmd.SendResetEdgeBlendingCommand()));
        }
    }
}
