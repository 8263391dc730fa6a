using System;
using System.Collections.Generic;
using System.Threading;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// 自動補正を行うメソッドが定義されたインターフェイス
    /// </summary>
    public interface IAutoAdjustment
    {
        /// <summary>
        /// 自動的な調整を実行する。異常が発生した場合は例外を投げる
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="projectors">プロジェクター配列</param>
        /// <param name="referenceProjector">基準プロジェクター</param>
        /// <param name="progress">進捗レポータ</param>
        /// <param name="ct">中断要求トークン</param>
        void ExecuteAutoAdjustment(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, IProgress<int> progress, CancellationToken ct);

        /// <summary>
        /// プロジェクターの状態を保存しておく
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        void StoreProjectorParameter(IEnumerable<Projector> projectors);

        /// <summary>
        /// プロジェクターの状態を元に戻す
        /// </summary>
        void RestoreProjectorParameter();

        /// <summary>
        /// 補正情報を保存する
        /// </summary>
        void SaveAdjustmentInformation();
    }
}
