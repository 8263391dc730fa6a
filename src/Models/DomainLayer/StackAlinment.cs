/*
 * Overlays every other projector's image on a chosen reference projector. It first measures a
 * camera-to-panel homography for each projector, then maps the reference panel's corners into
 * camera space. For each other projector it computes and sends four-corner keystone values that
 * place its image on those points. The homography Mats are created here and disposed at the end,
 * whether the run succeeds, fails or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 基準プロジェクター指定のスタック補正。
    /// 基準以外のプロジェクターの画像が基準プロジェクターの画像に重なるように四隅補正値を計算して送信する
    /// </summary>
    public class StackAlinment
    {
        private readonly ICalcHomographyAlgorithm _calcHomography = new CalcHomographyByMarker();
        private readonly ICalcKeystoneParameter _calcKeystone = new CalcKeystoneParameter();

        /// <summary>
        /// 基準プロジェクターに合わせるスタック補正を実行する。
        /// プロジェクターはテストパターンで黒画面にし、基準以外のキーストーンは初期化しておくこと
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="projectors">プロジェクター</param>
        /// <param name="referenceProjector">基準プロジェクター</param>
        /// <param name="progress">進捗</param>
        /// <param name="ct">中断トークン</param>
        /// <exception cref="AutoAlignmentException">マーカーが見つからない、または四隅補正値を設定できなかった</exception>
        public async Task StackAlinmentExecuteAsync(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, IProgress<int> progress, CancellationToken ct)
        {
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }
            if (referenceProjector == null) { throw new ArgumentNullException(nameof(referenceProjector)); }
            var progressReport = new ProgressReport(0, 100, progress);
            Projector[] targets = projectors.ToArray();

            var homographies = new Dictionary<Projector, Mat>();
            try
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    // Measurement fills 0 to 90 percent of the progress in equal slices; 100 is
                    // reported only after all keystones are sent.
                    ProgressReport subProgress = progressReport.CreateSubProgressReport(90.0 * i / targets.Length, 90.0 * (i + 1) / targets.Length);
                    homographies[targets[i]] = await _calcHomography.Execute(targets[i], camera, subProgress, ct).ConfigureAwait(false);
                }

                // 基準プロジェクターの画像の四隅(カメラ座標)
                Projector reference = targets.Single(b => b.EqualProjectorSerialNumber(referenceProjector));
                // The reference found above by serial number (Single throws unless exactly one
                // target matches) supplies the camera-space target corners that every other
                // projector is fitted to.
                FourPoints<Point2f> cameraPoints = _calcKeystone.TransformProjectorToCameraPoints(homographies[reference], CalcKeystoneParameter.GetPanelCorners(reference));
                // The reference itself is left untouched.
                foreach (Projector projector in targets.Where(b => b != reference))
                {
                    ct.ThrowIfCancellationRequested();
                    FourCornerKeystone keystone = _calcKeystone.Execute(homographies[projector], projector, cameraPoints);
                    // A failed mode change or value send stops the run; projectors adjusted before
                    // it keep their new values.
                    if (!UserCommandUtilities.SendSetKeystoneMode(projector.UserCommand, KeystoneMode.FourCorner)
                        || !UserCommandUtilities.SendSetFourCornerKeystone(projector.UserCommand, keystone))
                    {
                        throw new AutoAlignmentException(projector, LanguageResource.Instance.AlgorithmErrorMessage_ReferenceAdjustErrorMessage);
                    }
                }
                progressReport.Update(100, "スタック補正が完了しました。");
            }
            finally
            {
                // Disposal here covers cancellation and exceptions as well as normal completion.
                foreach (Mat homography in homographies.Values)
                {
                    homography.Dispose();
                }
            }
        }
    }
}
