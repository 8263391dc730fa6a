/*
 * Checks whether every given projector accepts a proposed edge-blending width, then puts each
 * projector back the way it was. InquiryEdgeBlendWidth first records each projector's
 * edge-blending enabled state and its four edge widths, switching blending on along the way. It
 * then sends the horizontal value to the left and right edges and the vertical value to the top
 * and bottom edges, and reads the responses. A finally block restores every recorded projector,
 * whatever the outcome of the probe.
 */
namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

    /// <summary>
    /// エッジブレンディングに指定した値を入力できるかどうか調査するクラス
    /// </summary>
    public class EdgeBlendWidthCheck
    {
        /// <summary>
        /// エッジブレンディングに指定した値を入力できるかどうか調査する。
        /// </summary>
        /// <param name="projectors">値を設定するプロジェクター接続情報の列挙</param>
        /// <param name="horizontal">調査する横幅</param>
        /// <param name="vertical">調査する縦幅</param>
        /// <returns>入力できた場合、true。入力できなかった場合、false。</returns>
        public bool InquiryEdgeBlendWidth(IEnumerable<Projector> projectors, int horizontal, int vertical)
        {
            // The null check runs before anything is sent, so a null argument leaves every
            // projector untouched.
            if (projectors == null)
            {
                throw new ArgumentNullException(nameof(projectors));
            }

            // The snapshot is taken before the try block. If a get or set command throws while
            // storing, RestoreParameter is never reached and the projectors stored so far stay
            // with blending enabled.
            var params_sets = StoreParameter(projectors);
            try
            {
                // All stops at the first projector that rejects a value, so later projectors are
                // never probed. They are still restored. An empty sequence yields true with
                // nothing sent.
                return projectors.All(projector => InquiryWorker(projector, horizontal, vertical));
            }
            finally
            {
                // The restore runs after a true result, a false result or an exception from a
                // probe. It covers every stored projector, including ones that were never probed.
                RestoreParameter(params_sets);
            }
        }

        /// <summary>
        /// プロジェクターに設定されている値を記録し、テスト用
        /// のパラメーターを設定する。
        /// </summary>
        /// <param name="projectors">プロジェクター接続情報の列挙</param>
        /// <returns>
        /// プロジェクターとそれに紐づける状態パラメーターの配列。
        /// 配列の順番は、プロジェクター接続情報列挙の順番と同じ。
        /// </returns>
        private static KeyValuePair<Projector, TemporaryEdgeBlendWidthBackupParameter>[] StoreParameter(IEnumerable<Projector> projectors)
        {
            // ToArray forces StoreWorker to run for every projector now, in enumeration order. A
            // lazy Select would instead run the store step only when RestoreParameter enumerated
            // it, after the probe had already changed the widths.
            return projectors.Select(b => new KeyValuePair<Projector, TemporaryEdgeBlendWidthBackupParameter>(b, StoreWorker(b))).ToArray();
        }

        /// <summary>
        /// 内部ロジック用の記録シーケンス
        /// </summary>
        /// <param name="projector">プロジェクター接続情報</param>
        /// <returns>プロジェクターに設定されている値の退避情報</returns>
        private static TemporaryEdgeBlendWidthBackupParameter StoreWorker(Projector projector)
        {
            var sender = projector.UserCommand;
            var result = new TemporaryEdgeBlendWidthBackupParameter()
            {
                EdgeBlendTemp = UserCommandUtilities.SendGetCommand(sender.SendGetEdgeBlendingEnabledCommand),
            };

            // The enabled flag is read before blending is switched on, so the backup holds the
            // state from before this check and not the forced true.
            UserCommandUtilities.SendSetEdgeBlendingEnabled(sender, true);

            // The four widths are read after blending is enabled, and these are the values
            // RestoreWorker writes back.
            result.EdgeBlendWidthTopTemp = UserCommandUtilities.SendGetCommand(sender.SendGetEdgeBlendingTopWidthCommand);
            result.EdgeBlendWidthBottomTemp = UserCommandUtilities.SendGetCommand(sender.SendGetEdgeBlendingBottomWidthCommand);
            result.EdgeBlendWidthLeftTemp = UserCommandUtilities.SendGetCommand(sender.SendGetEdgeBlendingLeftWidthCommand);
            result.EdgeBlendWidthRightTemp = UserCommandUtilities.SendGetCommand(sender.SendGetEdgeBlendingRightWidthCommand);

            return result;
        }

        /// <summary>
        /// プロジェクターに設定を復帰する。
        /// </summary>
        /// <param name="parameters">プロジェクターの設定パラメーター</param>
        private static void RestoreParameter(KeyValuePair<Projector, TemporaryEdgeBlendWidthBackupParameter>[] parameters)
        {
            foreach (var pair in parameters)
            {
                RestoreWorker(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// 内部ロジック用の設定状態復帰シーケンス
        /// </summary>
        /// <param name="projector">プロジェクター接続情報</param>
        /// <param name="param">設定状態パラメーター</param>
        private static void RestoreWorker(Projector projector, TemporaryEdgeBlendWidthBackupParameter param)
        {
            var sender = projector.UserCommand;

            // Widths are written back first and the enabled flag last. This is the reverse of
            // StoreWorker, which read the flag first.
            UserCommandUtilities.SendSetEdgeBlendLeftWidth(sender, param.EdgeBlendWidthLeftTemp);
            UserCommandUtilities.SendSetEdgeBlendRightWidth(sender, param.EdgeBlendWidthRightTemp);
            UserCommandUtilities.SendSetEdgeBlendTopWidth(sender, param.EdgeBlendWidthTopTemp);
            UserCommandUtilities.SendSetEdgeBlendBottomWidth(sender, param.EdgeBlendWidthBottomTemp);
            UserCommandUtilities.SendSetEdgeBlendingEnabled(sender, param.EdgeBlendTemp);
        }

        /// <summary>
        /// 内部ロジック用の値入力確認シーケンス
        /// </summary>
        /// <param name="projector">プロジェクター接続情報</param>
        /// <param name="horizontal">エッジブレンディングに指示する横幅</param>
        /// <param name="vertical">エッジブレンディングに指示する縦幅</param>
        /// <returns>全て入力できた場合、true。入力できなかった場合、false。</returns>
        private static bool InquiryWorker(Projector projector, int horizontal, int vertical)
        {
            var sender = projector.UserCommand;

            // All four set commands are sent before any response is checked. Every edge therefore
            // receives the test value even when an earlier edge rejects it, and RestoreWorker
            // resets all four.
            var result_setLeft = sender.SendSetEdgeBlendingLeftWidthCommand(horizontal);
            var result_setRight = sender.SendSetEdgeBlendingRightWidthCommand(horizontal);
            var result_setTop = sender.SendSetEdgeBlendingTopWidthCommand(vertical);
            var result_setBottom = sender.SendSetEdgeBlendingBottomWidthCommand(vertical);

            // Any response other than Ok counts as rejected for that width.
            if (result_setLeft != UserCommandResponseCode.Ok)
            {
                return false;
            }

            if (result_setRight != UserCommandResponseCode.Ok)
            {
                return false;
            }

            if (result_setTop != UserCommandResponseCode.Ok)
            {
                return false;
            }

            if (result_setBottom != UserCommandResponseCode.Ok)
            {
                return false;
            }

            // True only when all four responses are Ok. For example, left and right Ok but top
            // rejected returns false at the top check.
            return true;
        }
    }
}
