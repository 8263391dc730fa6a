/*
 * Reads and writes the colour tab: image mode, sharpness, and the screen colour correction mode
 * with its red, green and blue gains. FetchValuesWorker copies each value from one projector into
 * a row. UpdateInputArea fills the edit area with the values the checked rows share. The Set
 * methods go through the base SetValue, which sends to every checked row and then re-reads it. A
 * null value in a setter leaves that setting unchanged on the projector.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 色設定タブ（映像モード、シャープネス、スクリーン色補正）の値をプロジェクターと受け渡します。
    /// </summary>
    public class ProjectionControllerColorSettingManager : ProjectionControllerManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerColorSettingManager(object mutex, IDialogHelper dialogHelper)
            : base(mutex, dialogHelper)
        {
        }

        /// <inheritdoc/>
        protected override void FetchValuesWorker(IUserCommand ucmd, ProjectionControllerProjectorInfo result)
        {
            // One query returns all three gains; if it yields null, the null-conditional access
            // leaves all three gain fields null instead of throwing.
            var gain = UserCommandUtilities.SendGetCommand(ucmd.SendGetScreenColorAdjustGainCommand);
            result.ColorSetting.Import(new ProjectionControllerColorSettingTab
            {
                ImageMode = UserCommandUtilities.SendGetCommand(ucmd.SendGetImageModeCommand),
                Sharpness = UserCommandUtilities.SendGetCommand(ucmd.SendGetSharpnessCommand),
                ScreenColorAdjustMode = UserCommandUtilities.SendGetCommand(ucmd.SendGetScreenColorAdjustModeCommand),
                ScreenColorAdjustGainRed = gain?.Red,
                ScreenColorAdjustGainGreen = gain?.Green,
                ScreenColorAdjustGainBlue = gain?.Blue,
            });
        }

        /// <inheritdoc/>
        public override void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues)
        {
            // A field is null when the checked rows disagree or none are checked, so the edit area
            // only shows values that every checked row has in common.
            editValues.ColorSetting.Import(new ProjectionControllerColorSettingTab
            {
                ImageMode = Common(rows, r => r.ColorSetting.ImageMode),
                Sharpness = Common(rows, r => r.ColorSetting.Sharpness),
                ScreenColorAdjustMode = Common(rows, r => r.ColorSetting.ScreenColorAdjustMode),
                ScreenColorAdjustGainRed = Common(rows, r => r.ColorSetting.ScreenColorAdjustGainRed),
                ScreenColorAdjustGainGreen = Common(rows, r => r.ColorSetting.ScreenColorAdjustGainGreen),
                ScreenColorAdjustGainBlue = Common(rows, r => r.ColorSetting.ScreenColorAdjustGainBlue),
            });
        }

        /// <summary>
        /// 映像モードを設定します（null は変更しない）。
        /// </summary>
        public void SetImageMode(IEnumerable<ProjectionControllerProjectorInfo> rows, ImageMode? mode)
        {
            // A null mode makes the lambda return true without sending anything, so no error is
            // reported, but SetValue still re-reads the projector into the row.
            SetValue(rows, ucmd => mode == null || UserCommandUtilities.SendSetImageMode(ucmd, mode));
        }

        /// <summary>
        /// シャープネスを設定します（null は変更しない）。
        /// </summary>
        public void SetSharpness(IEnumerable<ProjectionControllerProjectorInfo> rows, int? value)
        {
            SetValue(rows, ucmd => value == null || UserCommandUtilities.SendSetSharpness(ucmd, value));
        }

        /// <summary>
        /// スクリーン色補正のモードを設定し、調整モードではゲインも設定します。
        /// </summary>
        public void SetScreenColor(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerColorSettingTab values)
        {
            // The mode is sent only when one is given, and the gain only when the requested mode
            // is Adjust and all three gains are present; a null mode compares unequal to Adjust,
            // so no gain goes out then. Example: mode Adjust, red 10, green null, blue 5 sends the
            // mode, skips the gain, and counts as success if the mode was accepted.
            SetValue(rows, ucmd =>
                (values.ScreenColorAdjustMode == null || IsOk(ucmd.SendSetScreenColorAdjustModeCommand(values.ScreenColorAdjustMode.Value)))
                && (values.ScreenColorAdjustMode != ScreenColorAdjustMode.Adjust
                    || values.ScreenColorAdjustGainRed == null || values.ScreenColorAdjustGainGreen == null || values.ScreenColorAdjustGainBlue == null
                    || IsOk(ucmd.SendSetScreenColorAdjustGainCommand(new ScreenColorAdjustGain(values.ScreenColorAdjustGainRed.Value, values.ScreenColorAdjustGainGreen.Value, values.ScreenColorAdjustGainBlue.Value)))));
        }
    }
}
