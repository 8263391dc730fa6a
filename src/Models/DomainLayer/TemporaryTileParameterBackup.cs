/*
 * Reads a set of picture, edge-blending and keystone settings from each projector and keeps them
 * in memory, so they can be sent back to the projectors later. StoreParameter must run first: it
 * queries every projector not yet stored and saves one snapshot per projector.
 * RestoreParameterAtExit writes the snapshots back as a fixed, ordered series of steps, sending
 * each step to all stored projectors in parallel and reporting progress after each step.
 * RestoreParameterAtFinishRulerDecode writes back only four picture settings, one projector at a
 * time. Entries are never removed, so a later store keeps each projector's first snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System.Threading;

namespace MultiProjectionAutoAlignment.Models.DomainLayer {
    /// <summary>
    /// タイル調整中に一時的に退避したプロジェクター端末の状態値
    /// </summary>
    public class TemporaryTileParameterBackup : ITemporaryParameterBackup {

        /// <summary>
        /// プロジェクター端末ごとの一時退避したパラメータ
        /// </summary>
        private List<KeyValuePair<Projector, TemporaryTileBackupParameter>> _tempParameters;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TemporaryTileParameterBackup() {
            // The list starts empty, so a restore called before any store sends no commands.
            _tempParameters = new List<KeyValuePair<Projector, TemporaryTileBackupParameter>>();
        }

        private bool IsStoredProjector(Projector projector) {
            // Projectors are matched by serial number rather than by reference, so a different
            // Projector instance for the same device counts as already stored.
            return _tempParameters.Any(b => b.Key.EqualProjectorSerialNumber(projector));
        }


        /// <summary>
        /// 一時退避
        /// </summary>
        /// <param name="projectors">一時退避するプロジェクターリスト</param>
        public void StoreParameter(IEnumerable<Projector> projectors) {
            // An empty sequence is allowed and adds nothing.
            if(projectors == null) { throw new ArgumentNullException(nameof(projectors)); }

            // 一時保存してないプロジェクターを一時保存
            var targetProjectors = projectors.Where(b => !IsStoredProjector(b));
            // Only projectors not yet stored go through StoreWorker, so stored projectors receive
            // no get commands and keep their original snapshot.
            _tempParameters.AddRange(targetProjectors.Select(b => new KeyValuePair<Projector, TemporaryTileBackupParameter>(b, StoreWorker(b))));
        }

        /// <summary>
        /// 対象のプロジェクターに対して一時退避メソッド
        /// </summary>
        /// <param name="projector">一時退避するプロジェクター</param>
        private static TemporaryTileBackupParameter StoreWorker(Projector projector) {
            // Sends the get commands in a fixed order to one projector and copies each reply into
            // the matching field of a new snapshot.
            var ucmd = projector.UserCommand;
            var param = new TemporaryTileBackupParameter();

            // プロジェクターの設定をコマンドから一時取得
            param.InputSourceModeTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetInputSourceCommand);
            param.EdgeBlendTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingEnabledCommand);
            param.EdgeBlendWidthTopTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingTopWidthCommand);
            param.EdgeBlendWidthBottomTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingBottomWidthCommand);
            param.EdgeBlendWidthLeftTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingLeftWidthCommand);
            param.EdgeBlendWidthRightTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetEdgeBlendingRightWidthCommand);
            param.ImageModeTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetImageModeCommand);
            param.MarginalFocusTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetMarginalFocusEnabledCommand);
            param.SharpnessTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetSharpnessCommand);
            param.DynamicContrastModeTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetDynamicContrastModeCommand);
            // The current mode must be saved before the mode switches below, because the last call
            // sends it back.
            param.KeystoneModeTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetKeystoneModeCommand);
            // Vertical/horizontal and four-corner keystone values can only be read while the
            // matching mode is active, so the mode is switched to each in turn; this overwrites
            // the projector's mode, which the last call puts back to the value saved above.
            UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.VerticalHorizontal);
            param.VerticalKeystoneTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetVerticalKeystoneCommand);
            param.HorizontalKeystoneTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetHorizontalKeystoneCommand);
            UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.FourCorner);
            param.FourCornerKeystoneTemp = UserCommandUtilities.SendGetCommand(ucmd.SendGetFourCornerKeystoneCommand);
            // Puts the projector back in the keystone mode it had when it was queried.
            UserCommandUtilities.SendSetKeystoneMode(ucmd, param.KeystoneModeTemp);

            // The snapshot is returned and paired with its projector by the caller.
            return param;
        }

        /// <summary>
        /// 一時退避したパラメータの復元
        /// </summary>
        /// <param name="progressReport">進行状況の報告の引数</param>
        /// <param name="ct">キャンセルトークン</param>
        public void RestoreParameterAtExit(ProgressReport progressReport, CancellationToken ct) {
            // The cancellation token is a struct, so only the progress reporter needs a null
            // check.
            if(progressReport == null) { throw new ArgumentNullException(nameof(progressReport)); }

            (string Desc, Action<IUserCommand, TemporaryTileBackupParameter> Act)[] commandList = {
                ("入力信号", (ucmd, param) => UserCommandUtilities.SendSetInputSource(ucmd, param.InputSourceModeTemp)),
                ("テストパターン", (ucmd, param) => UserCommandUtilities.ForceSendSetTestPattern(ucmd, TestPatternMode.TestPatternOff, wait: false)),
                ("エッジブレンディング入切", (ucmd, param) => UserCommandUtilities.SendSetEdgeBlendingEnabled(ucmd, param.EdgeBlendTemp)),
                ("エッジブレンディングの上の幅", (ucmd, param) => UserCommandUtilities.SendSetEdgeBlendTopWidth(ucmd, param.EdgeBlendWidthTopTemp)),
                ("エッジブレンディングの下の幅", (ucmd, param) => UserCommandUtilities.SendSetEdgeBlendBottomWidth(ucmd, param.EdgeBlendWidthBottomTemp)),
                ("エッジブレンディングの左の幅", (ucmd, param) => UserCommandUtilities.SendSetEdgeBlendLeftWidth(ucmd, param.EdgeBlendWidthLeftTemp)),
                ("エッジブレンディングの右の幅", (ucmd, param) => UserCommandUtilities.SendSetEdgeBlendRightWidth(ucmd, param.EdgeBlendWidthRightTemp)),
                ("イメージモード", (ucmd, param) => UserCommandUtilities.SendSetImageMode(ucmd, param.ImageModeTemp)),
                ("周辺フォーカス調整入切", (ucmd, param) => UserCommandUtilities.SendSetMarginalFocusEnabled(ucmd, param.MarginalFocusTemp)),
                ("シャープネス", (ucmd, param) => UserCommandUtilities.SendSetSharpness(ucmd, param.SharpnessTemp)),
                ("ダイナミックコントラスト", (ucmd, param) => UserCommandUtilities.SendSetDynamicContrastMode(ucmd, param.DynamicContrastModeTemp)),
                ("キーストーンモード", (ucmd, _) => UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.VerticalHorizontal)),
                ("縦キーストーン", (ucmd, param) => UserCommandUtilities.SendSetVerticalKeystone(ucmd, param.VerticalKeystoneTemp)),
                ("横キーストーン", (ucmd, param) => UserCommandUtilities.SendSetHorizontalKeystone(ucmd, param.HorizontalKeystoneTemp)),
                ("キーストーンモード", (ucmd, _) => UserCommandUtilities.SendSetKeystoneMode(ucmd, KeystoneMode.FourCorner)),
                ("4点補正キーストーン", (ucmd, param) => UserCommandUtilities.SendSetFourCornerKeystone(ucmd, param.FourCornerKeystoneTemp)),
                ("キーストーンモード", (ucmd, param) => UserCommandUtilities.SendSetKeystoneMode(ucmd, param.KeystoneModeTemp))
                
            };

            // The steps follow the order of the table above. The keystone steps repeat the mode
            // switching used when the values were stored: each value is written while its matching
            // mode is active, and the saved mode is set last. The test pattern is always switched
            // off, because no value for it is saved.
            for(var i = 0;i < commandList.Length; ++i) {
                // With the table's 17 steps, the first step reports about 5.9 percent and the last
                // reports about 100.
                var progress = 100.0 / commandList.Length * (i + 1);

                // 復元
                ct.ThrowIfCancellationRequested();
                // ForAll returns only after every projector has run the current step, so no
                // projector starts step i+1 until all have finished step i. Cancellation is
                // checked only between steps, so a step that has started always completes.
                _tempParameters.AsParallel().ForAll(b => commandList[i].Act(b.Key.UserCommand, b.Value));
                // The step's label goes to the reporter together with the progress percentage.
                progressReport.Update(progress, commandList[i].Desc);
            }
            // A final report of exactly 100 marks the end, whatever rounding the last step's value
            // had.
            progressReport.Update(100, "RestoreParameterAtExit完了");
        }

        /// <summary>
        /// 一時退避したパラメータの復元
        /// </summary>
        public void RestoreParameterAtFinishRulerDecode() {
            // Runs one projector at a time, with no cancellation check and no progress reports.
            foreach(var prop in _tempParameters) {
                var projector = prop.Key;
                var param = prop.Value;
                var ucmd = projector.UserCommand;

                // Only the image mode, marginal focus, sharpness and dynamic contrast are written
                // back; the input, edge blending and keystone settings stay as they are.
                UserCommandUtilities.SendSetImageMode(ucmd, param.ImageModeTemp);
                UserCommandUtilities.SendSetMarginalFocusEnabled(ucmd, param.MarginalFocusTemp);
                UserCommandUtilities.SendSetSharpness(ucmd, param.SharpnessTemp);
                UserCommandUtilities.SendSetDynamicContrastMode(ucmd, param.DynamicContrastModeTemp);
            }
        }
    }
}
