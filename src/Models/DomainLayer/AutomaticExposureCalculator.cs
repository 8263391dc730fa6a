/*
 * Finds a camera ISO speed at which a white test screen is neither blown out nor too dark. All
 * projectors show white, and then up to five captures are taken. Each capture measures the
 * brightness of the brightest 1% of pixels and, if that falls outside 60–250, moves the ISO to
 * another value the camera supports. Every exit, whether success, failure or cancellation, returns
 * the projectors to black. Camera access goes through type switches that handle only EdsCamera and
 * FileCamera.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// プロジェクターの白画面を撮影し、マーカーが白飛びも黒つぶれもしない ISO 感度をカメラに設定するクラス
    /// </summary>
    public class AutomaticExposureCalculator
    {
        /// <summary> 白画面の明るさ(上位1%の輝度)の目標値 </summary>
        private const double _targetLevel = 180.0;
        /// <summary> これ以上は白飛びとみなす輝度 </summary>
        private const double _overLevel = 250.0;
        /// <summary> これ未満は露出不足とみなす輝度 </summary>
        private const double _underLevel = 60.0;
        /// <summary> 撮影の最大回数 </summary>
        private const int _maxTrial = 5;

        private readonly ILogger _logger = LoggerFactory.GetLoggerInstance();
        private readonly TestPatternProjection _testPatternProjection = new TestPatternProjection();
        private readonly CameraManager _cameraManager = new CameraManager();

        /// <summary>
        /// ISO 感度で露出を合わせる。終了後、プロジェクターは黒画面に戻す
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="projectors">プロジェクター</param>
        /// <param name="progress">進捗</param>
        /// <param name="ct">中断トークン</param>
        /// <exception cref="AutoAlignmentException">ISO 感度の範囲で露出を合わせられない</exception>
        public void ExecuteAutomaticExposureCalculatorIso(ICamera camera, IEnumerable<Projector> projectors, IProgress<int> progress, CancellationToken ct)
        {
            if (camera == null) { throw new ArgumentNullException(nameof(camera)); }
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }
            // Reports progress on a 0–100 scale.
            var progressReport = new ProgressReport(0, 100, progress);

            // 全プロジェクターを白画面にして撮影する
            _testPatternProjection.TestPatternProjectionForCheckWhiteBalance(projectors);
            // The finally block must follow projecting white, so the screens go back to black even
            // when a capture throws or the token is cancelled.
            try
            {
                // 0 は自動
                int[] isoSpeeds = FetchValidIsoSpeedProperties(camera).Where(b => b > 0).OrderBy(b => b).ToArray();
                // Each trial captures once; an ISO change made on the fifth trial is never
                // measured before the final exception.
                for (int trial = 0; trial < _maxTrial; trial++)
                {
                    ct.ThrowIfCancellationRequested();
                    progressReport.Update(100.0 * trial / _maxTrial, "露出を測定します。");
                    // The current ISO is read back from the camera each time, not tracked locally,
                    // so the next step starts from what the camera actually holds.
                    int iso = FetchIsoSpeed(camera);
                    double level;
                    // The asynchronous capture is waited on synchronously, and the Mat is disposed
                    // as soon as its level is measured.
                    using (Mat image = _cameraManager.CaptureImageAsync(camera, ct).GetAwaiter().GetResult())
                    {
                        level = MeasureLevel(image);
                    }
                    _logger.LogDebug($"ISO {iso} : level {level}");

                    if (level > _overLevel)
                    {
                        // 白飛びしている時は、どれだけ明るいか分からないので半分ずつ下げる
                        int[] lower = isoSpeeds.Where(b => b <= iso / 2).ToArray();
                        // With no supported speed at or below half the current one, exposure
                        // cannot be lowered and the error suggests an ND filter.
                        if (!lower.Any())
                        {
                            throw new AutoAlignmentException(LanguageResource.Instance.ExposureErrorMessage2_ExposureOver + Environment.NewLine + LanguageResource.Instance.ExposureErrorMessage2_AttachNDFilter);
                        }
                        // isoSpeeds is ascending, so Last gives the largest allowed value; with
                        // speeds 100, 200, 400, 800 and a current ISO of 800, this picks 400.
                        SetIsoSpeed(camera, lower.Last());
                    }
                    else if (level < _underLevel)
                    {
                        // Any speed strictly above the current one is a candidate.
                        int[] higher = isoSpeeds.Where(b => b > iso).ToArray();
                        if (!higher.Any())
                        {
                            throw new AutoAlignmentException(LanguageResource.Instance.ExposureErrorMessage1_ExposureUnder + Environment.NewLine + LanguageResource.Instance.ExposureErrorMessage1_RemoveNDFilter + Environment.NewLine + LanguageResource.Instance.ExposureErrorMessage1_StrongAmbientLignt);
                        }
                        // 輝度は ISO 感度に比例するので、目標値に届く感度を選ぶ
                        double wanted = iso * _targetLevel / Math.Max(level, 1.0);
                        // Math.Max keeps a level of 0 from dividing by zero. Example: ISO 100 at
                        // level 45 gives wanted = 100 × 180 / 45 = 400. From higher speeds 200,
                        // 400, 800 the largest not over 400 is 400. If every higher speed exceeds
                        // wanted, the smallest higher one is used.
                        SetIsoSpeed(camera, higher.Where(b => b <= wanted).DefaultIfEmpty(higher.First()).Last());
                    }
                    else
                    {
                        // A level from 60 to 250 inclusive is accepted and the current ISO is
                        // kept.
                        progressReport.Update(100, "露出を決定しました。");
                        return;
                    }
                }
                // Reached when five captures never land in range.
                throw new AutoAlignmentException(LanguageResource.Instance.ExposureErrorMessage1_StrongAmbientLignt);
            }
            finally
            {
                // Enumerates projectors a second time, after the white pattern, to draw black and
                // flip each one.
                foreach (Projector projector in projectors)
                {
                    _testPatternProjection.FillScreen(projector, Color.Black);
                    projector.DrawPattern.Flip();
                }
            }
        }

        /// <summary>
        /// 画像の明るい部分(上位1%)の輝度
        /// </summary>
        /// <param name="image">グレースケール画像</param>
        /// <returns>輝度(0～255)</returns>
        private static double MeasureLevel(Mat image)
        {
            using (var hist = new Mat())
            {
                // Builds a single-channel 256-bin histogram over [0, 256), one bin per 8-bit grey
                // value.
                Cv2.CalcHist(new[] { image }, new[] { 0 }, null, hist, 1, new[] { 256 }, new[] { new Rangef(0, 256) });
                // The pixel count that makes up the top 1%; a 640×480 image gives 3072.
                double rest = image.Total() * 0.01;
                // Bin counts are subtracted from 255 downward, and the first level where the count
                // is used up is returned; bin 0 is never read.
                for (int level = 255; level > 0; level--)
                {
                    rest -= hist.At<float>(level);
                    if (rest <= 0)
                    {
                        return level;
                    }
                }
                // Reached only when bins 1–255 together hold less than 1% of the pixels.
                return 0;
            }
        }

        private static int[] FetchValidIsoSpeedProperties(ICamera camera)
        {
            switch (camera)
            {
                case EdsCamera edsCamera: return edsCamera.FetchValidIsoSpeedProperties();
                case FileCamera fileCamera: return fileCamera.FetchValidIsoSpeedProperties();
                // Camera types other than the two handled here throw FormatException, so every
                // exposure run needs one of them.
                default: throw new FormatException(nameof(camera));
            }
        }

        private static int FetchIsoSpeed(ICamera camera)
        {
            switch (camera)
            {
                case EdsCamera edsCamera: return edsCamera.FetchIsoSpeed();
                case FileCamera fileCamera: return fileCamera.FetchIsoSpeed();
                default: throw new FormatException(nameof(camera));
            }
        }

        private static void SetIsoSpeed(ICamera camera, int value)
        {
            switch (camera)
            {
                case EdsCamera edsCamera: edsCamera.SetIsoSpeed(value); break;
                case FileCamera fileCamera: fileCamera.SetIsoSpeed(value); break;
                default: throw new FormatException(nameof(camera));
            }
        }
    }
}
