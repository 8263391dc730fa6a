/*
 * Moves basic-control values (power, blank, test pattern, input source) between projectors and the
 * controller's rows. FetchValuesWorker fills one row from one projector, and UpdateInputArea
 * merges the selected rows into the edit area through Common. Each setter hands SetValue a
 * per-projector delegate whose bool result reports success. The mutex and dialog helper are passed
 * straight to the base class.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 基本制御タブ（電源、ブランク、テストパターン、入力）の値をプロジェクターと受け渡します。
    /// </summary>
    public class ProjectionControllerBasicControlManager : ProjectionControllerManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerBasicControlManager(object mutex, IDialogHelper dialogHelper)
            : base(mutex, dialogHelper)
        {
        }

        /// <inheritdoc/>
        protected override void FetchValuesWorker(IUserCommand ucmd, ProjectionControllerProjectorInfo result)
        {
            // Four separate get calls are made, and their results are imported into the row's
            // BasicControl together.
            result.BasicControl.Import(new ProjectionControllerBasicControlTab
            {
                Power = UserCommandUtilities.SendGetCommand(ucmd.SendGetPowerCommand),
                Blank = UserCommandUtilities.SendGetCommand(ucmd.SendGetBlankCommand),
                TestPattern = UserCommandUtilities.SendGetCommand(ucmd.SendGetTestPatternCommand),
                InputSource = UserCommandUtilities.SendGetCommand(ucmd.SendGetInputSourceCommand),
            });
        }

        /// <inheritdoc/>
        public override void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues)
        {
            // Uses the same four fields as FetchValuesWorker, each combined across rows by Common.
            editValues.BasicControl.Import(new ProjectionControllerBasicControlTab
            {
                Power = Common(rows, r => r.BasicControl.Power),
                Blank = Common(rows, r => r.BasicControl.Blank),
                TestPattern = Common(rows, r => r.BasicControl.TestPattern),
                InputSource = Common(rows, r => r.BasicControl.InputSource),
            });
        }

        /// <summary>
        /// 確認のうえ、チェックされたプロジェクターの電源を入/切します。
        /// </summary>
        public void SetPower(IEnumerable<ProjectionControllerProjectorInfo> rows, bool onoff)
        {
            // Declining the confirmation returns before any projector is contacted.
            if (!(onoff ? DialogHelper.ShowTurnOnPowerConfirmDialog() : DialogHelper.ShowTurnOffPowerConfirmDialog()))
            {
                return;
            }
            SetValue(rows, ucmd => IsOk(ucmd.SendSetPowerCommand(onoff)));
        }

        /// <summary>
        /// チェックされたプロジェクターのブランクを設定します。
        /// </summary>
        public void SetBlank(IEnumerable<ProjectionControllerProjectorInfo> rows, bool onoff)
        {
            // Unlike SetPower, blank is set without a confirmation dialog.
            SetValue(rows, ucmd => UserCommandUtilities.SendSetBlank(ucmd, onoff));
        }

        /// <summary>
        /// チェックされたプロジェクターのテストパターンを設定します（null は変更しない）。
        /// </summary>
        public void SetTestPattern(IEnumerable<ProjectionControllerProjectorInfo> rows, TestPatternMode? mode)
        {
            // A null mode short-circuits to true, so each projector counts as succeeded and no
            // command is sent.
            SetValue(rows, ucmd => mode == null || UserCommandUtilities.SendSetTestPattern(ucmd, mode, false));
        }

        /// <summary>
        /// チェックされたプロジェクターの入力を設定します（null は変更しない）。
        /// </summary>
        public void SetInputSource(IEnumerable<ProjectionControllerProjectorInfo> rows, InputSourceMode? mode)
        {
            // Follows the same null rule as SetTestPattern.
            SetValue(rows, ucmd => mode == null || UserCommandUtilities.SendSetInputSource(ucmd, mode));
        }
    }
}
