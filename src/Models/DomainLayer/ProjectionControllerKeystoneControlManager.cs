/*
 * Reads and writes the keystone tab: the keystone mode, the horizontal and vertical values and the
 * four-corner values. Fetching fills a row from one projector, and UpdateInputArea builds the edit
 * area from the values the checked rows share. The setters go through the base SetValue, which
 * applies them to each checked row and then re-reads that row. Setting horizontal/vertical or
 * four-corner values first switches the projector to the matching keystone mode.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// キーストーン制御タブ（方式、水平/垂直、4点補正）の値をプロジェクターと受け渡します。
    /// </summary>
    public class ProjectionControllerKeystoneControlManager : ProjectionControllerManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerKeystoneControlManager(object mutex, IDialogHelper dialogHelper)
            : base(mutex, dialogHelper)
        {
        }

        /// <inheritdoc/>
        protected override void FetchValuesWorker(IUserCommand ucmd, ProjectionControllerProjectorInfo result)
        {
            result.KeystoneControl.Import(new ProjectionControllerKeystoneControlTab
            {
                KeystoneMode = UserCommandUtilities.SendGetCommand(ucmd.SendGetKeystoneModeCommand),
                HorizontalKeystone = UserCommandUtilities.SendGetCommand(ucmd.SendGetHorizontalKeystoneCommand),
                VerticalKeystone = UserCommandUtilities.SendGetCommand(ucmd.SendGetVerticalKeystoneCommand),
                FourCornerKeystone = UserCommandUtilities.SendGetCommand(ucmd.SendGetFourCornerKeystoneCommand),
            });
        }

        /// <inheritdoc/>
        public override void UpdateInputArea(IEnumerable<ProjectionControllerProjectorInfo> rows, ProjectionControllerProjectorInfo editValues)
        {
            // 入力欄は行のオブジェクトを共有せず、常に編集できるよう自前の4点補正値を持つ
            var keystone = new FourCornerKeystone();
            // This is null when the checked rows hold different four-corner values or none are
            // checked; the edit area then keeps the freshly constructed instance instead of a
            // copy.
            var common = Common(rows, r => r.KeystoneControl.FourCornerKeystone);
            if (common != null)
            {
                keystone.Import(common);
            }
            editValues.KeystoneControl.Import(new ProjectionControllerKeystoneControlTab
            {
                KeystoneMode = Common(rows, r => r.KeystoneControl.KeystoneMode),
                HorizontalKeystone = Common(rows, r => r.KeystoneControl.HorizontalKeystone),
                VerticalKeystone = Common(rows, r => r.KeystoneControl.VerticalKeystone),
                FourCornerKeystone = keystone,
            });
        }

        /// <summary>
        /// キーストーン方式を設定します。
        /// </summary>
        public void SetKeystoneMode(IEnumerable<ProjectionControllerProjectorInfo> rows, KeystoneMode mode)
        {
            SetValue(rows, ucmd => UserCommandUtilities.SendSetKeystoneMode(ucmd, mode));
        }

        /// <summary>
        /// 水平/垂直キーストーンを設定します（null の値は変更しない）。
        /// </summary>
        public void SetHorizontalVerticalKeystone(IEnumerable<ProjectionControllerProjectorInfo> rows, int? horizontal, int? vertical)
        {
            // The mode switch comes first, and the && chain short-circuits: if the projector
            // rejects the mode, neither value is sent and the row is reported as failed. A null
            // horizontal or vertical skips only that value.
            SetValue(rows, ucmd => UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.VerticalHorizontal)
                && (horizontal == null || UserCommandUtilities.SendSetHorizontalKeystone(ucmd, horizontal))
                && (vertical == null || UserCommandUtilities.SendSetVerticalKeystone(ucmd, vertical)));
        }

        /// <summary>
        /// 4点補正値を設定します。
        /// </summary>
        public void SetFourCornerKeystone(IEnumerable<ProjectionControllerProjectorInfo> rows, FourCornerKeystone keystone)
        {
            // The four-corner values are sent only after the projector accepts FourCorner mode.
            SetValue(rows, ucmd => UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.FourCorner)
                && UserCommandUtilities.SendSetFourCornerKeystone(ucmd, keystone));
        }
    }
}
