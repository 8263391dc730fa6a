/*
 * Hands the keystone backup and restore to a keystone backup object. On application exit it first
 * sends test-pattern-off to each backed-up projector and then restores the keystones. At the
 * normal end of adjustment nothing is restored, so the computed keystones stay in place.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// スタック調整中に一時的に退避したプロジェクターのキーストーン値。
    /// スタック調整で変更するのはキーストーンとテストパターンなので、キーストーンは <see cref="TemporaryKeystoneParameterBackup"/> に任せ、
    /// テストパターンは終了時に解除する。
    /// </summary>
    public class TemporaryStackParameterBackup : ITemporaryParameterBackup
    {
        /// <summary>
        /// キーストーン値の一時退避
        /// </summary>
        private readonly TemporaryKeystoneParameterBackup _keystoneParameterBackup = new TemporaryKeystoneParameterBackup();

        /// <summary>
        /// 一時退避
        /// </summary>
        /// <param name="projectors">一時退避するプロジェクターリスト</param>
        public void StoreParameter(IEnumerable<Projector> projectors)
        {
            _keystoneParameterBackup.StoreParameter(projectors);
        }

        /// <summary>
        /// アプリケーション終了時：テストパターンを解除し、調整前のキーストーン値に戻す
        /// </summary>
        /// <param name="progressReport">進行状況の報告</param>
        /// <param name="ct">キャンセルトークン</param>
        public void RestoreParameterAtExit(ProgressReport progressReport, CancellationToken ct)
        {
            if (progressReport == null) { throw new ArgumentNullException(nameof(progressReport)); }
            // Cancellation is checked only once, before any command is sent; after that the
            // restore runs to the end.
            ct.ThrowIfCancellationRequested();
            foreach (var stored in _keystoneParameterBackup.DebugCopyParameters())
            {
                // Only projectors present in the keystone backup get the test pattern turned off,
                // sent with wait set to false.
                UserCommandUtilities.ForceSendSetTestPattern(stored.Key.UserCommand, TestPatternMode.TestPatternOff, wait: false);
            }
            _keystoneParameterBackup.RestoreParameter();
            progressReport.Update(100, "RestoreParameterAtExit完了");
        }

        /// <summary>
        /// 調整の終了時：求めたキーストーン値が調整結果なので、戻すものはない
        /// </summary>
        public void RestoreParameterAtFinishRulerDecode()
        {
        }
    }
}
