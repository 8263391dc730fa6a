/*
 * Captures projector correction parameters with StoreParameter and restores a state at two
 * moments: on application exit, with progress and cancellation, and when input reading finishes.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;
using System.Collections.Generic;
using System.Threading;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public interface ITemporaryParameterBackup
    {
        void StoreParameter(IEnumerable<Projector> projectors);

        /// <summary>
        /// アプリケーション終了時の補正状態に戻す
        /// </summary>
        /// <param name="progressReport"></param>
        /// <param name="ct"></param>
        void RestoreParameterAtExit(ProgressReport progressReport, CancellationToken ct);

        /// <summary>
        /// 入力読み取りの終了時の補正状態に戻す
        /// </summary>
        void RestoreParameterAtFinishRulerDecode();
    }
}
