/*
 * Runs the stack alignment in which every projector is matched to one chosen reference projector.
 * ExecuteAutoAdjustment stores the projectors' parameters in the shared backup and switches the
 * camera and projectors to image-processing settings. It then blacks out every screen, measures
 * exposure and runs the stack alignment, and restores the parameters when no step has thrown. The
 * camera, projectors and reference are kept in fields, so RestoreProjectorParameter and
 * SaveAdjustmentInformation depend on ExecuteAutoAdjustment having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// スタック(基準プロジェクター指定)で自動補正をするコンテキスト。
    /// 実行の流れは <see cref="AutoStackReadjustment"/> と同じ
    /// </summary>
    public class AutoStackSpecifiedAdjustment : IAutoAdjustment
    {
        private readonly ILogger _logger;
        /// <summary> プロジェクターのパラメーターを変更し、元に戻すクラス </summary>
        private readonly ProjectorParameterBackup _projectorParameterRepair;
        /// <summary>
        /// Builds and writes the stack information for SaveAdjustmentInformation.
        /// </summary>
        private readonly ReadjustmentManager _readjustmentManager;
        private readonly TestPatternProjection _testPatternProjection;
        private readonly AutomaticExposureCalculator _automaticExposureCalculator;
        private readonly StackAlinment _stackAlinment;
        /// <summary>
        /// Set by ExecuteAutoAdjustment and read later by RestoreProjectorParameter and
        /// SaveAdjustmentInformation; null until then.
        /// </summary>
        private ICamera _camera;
        private IEnumerable<Projector> _projectors;
        private Projector _referenceProjector;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="param">プロジェクターのパラメーターを保存しておくクラス</param>
        public AutoStackSpecifiedAdjustment(ProjectorParameterBackup param)
        {
            // The backup comes from the caller, so the stored parameters live in the caller's
            // object; null is rejected before any helper is created.
            _projectorParameterRepair = param ?? throw new ArgumentNullException(nameof(param));
            _logger = LoggerFactory.GetLoggerInstance();
            _readjustmentManager = new ReadjustmentManager();
            _testPatternProjection = new TestPatternProjection();
            _automaticExposureCalculator = new AutomaticExposureCalculator();
            _stackAlinment = new StackAlinment();
        }

        /// <summary>
        /// 基準プロジェクターに合わせる自動補正を実行する。異常が発生した場合は例外を投げる
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="projectors">プロジェクター配列</param>
        /// <param name="referenceProjector">基準プロジェクター</param>
        /// <param name="progress">進捗レポータ</param>
        /// <param name="ct">中断要求トークン</param>
        public void ExecuteAutoAdjustment(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, IProgress<int> progress, CancellationToken ct)
        {
            _camera = camera ?? throw new ArgumentNullException(nameof(camera));
            _projectors = projectors ?? throw new ArgumentNullException(nameof(projectors));
            _referenceProjector = referenceProjector ?? throw new ArgumentNullException(nameof(referenceProjector));
            // Overall progress runs 0 to 100: 5 after the parameter change, 15 after the black
            // fill, then sub-reports cover 15–30 and 30–100.
            var progressReport = new ProgressReport(0, 100, progress ?? throw new ArgumentNullException(nameof(progress)));

            // Parameters are stored before any of them is changed, so a later restore puts back
            // the values from before this run.
            StoreProjectorParameter(projectors);
            ParameterSetForImageProcessing.SetCameraParameters(camera);
            // The reference projector is passed to the parameter setup here, whereas the tile
            // adjustment passes Projector.None.
            ParameterSetForImageProcessing.SetProjectorParameters(projectors, referenceProjector);
            progressReport.Update(5, "プロジェクターのパラメーターを画像処理用のものに変更しました。");

            foreach (Projector projector in projectors)
            {
                // Cancellation is checked once per projector, before any command is sent to it.
                ct.ThrowIfCancellationRequested();
                // The half-white raster pattern is forced on first; a failed send ends the whole
                // run with a communication error naming that projector.
                if (!UserCommandUtilities.ForceSendSetTestPattern(projector.UserCommand, TestPatternMode.RasterHalfWhite, true))
                {
                    throw new AutoAlignmentException(projector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
                }
                // The Web API information is fetched again for each run, and a projector without
                // support stops the run before anything is drawn on it.
                projector.FetchStartupWebApiInfo();
                if (projector.WebApiSupport.Equals(true) == false)
                {
                    throw new AutoAlignmentException(projector, LanguageResource.Instance.ProjectorMessage_NotSupportWebApiWarnMessage);
                }
                // Every screen is blacked out before exposure is measured, so the captures that
                // follow start from dark screens.
                _testPatternProjection.FillScreen(projector, Color.Black);
                projector.DrawPattern.Flip();
            }
            progressReport.Update(15, "投影面を黒で塗りつぶしました。");

            // Exposure is measured on the black screens; the alignment task is then waited on
            // synchronously, so this method returns only after it ends.
            _automaticExposureCalculator.ExecuteAutomaticExposureCalculatorIso(camera, projectors, progressReport.CreateSubProgressReport(15, 30), ct);
            _stackAlinment.StackAlinmentExecuteAsync(camera, projectors, referenceProjector, progressReport.CreateSubProgressReport(30, 100), ct).GetAwaiter().GetResult();

            _logger.LogDebug("画像処理用に設定したパラメーターを元に戻す");
            // Reached only when no step above threw; restoring also turns off each projector's Web
            // API and test pattern.
            RestoreProjectorParameter();
        }

        /// <summary>
        /// プロジェクターの状態を保存しておく
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        public void StoreProjectorParameter(IEnumerable<Projector> projectors)
        {
            if (projectors == null)
            {
                throw new ArgumentNullException(nameof(projectors));
            }
            _projectorParameterRepair.SwitchMode(AutoAlignmentMode.StackSpecified);
            _projectorParameterRepair.StoreParameter(projectors);
        }

        /// <summary>
        /// プロジェクターの状態を元に戻し、WEBAPI を無効にしてテストパターンを解除する
        /// </summary>
        public void RestoreProjectorParameter()
        {
            // Stored parameters are put back first, then the backup mode is reset to None, the
            // same order the tile adjustment uses.
            _projectorParameterRepair.RestoreParameterAtFinishRulerDecode();
            _projectorParameterRepair.SwitchMode(AutoAlignmentMode.None);
            // Before ExecuteAutoAdjustment has run, _projectors is null and this loop does
            // nothing.
            foreach (Projector projector in _projectors ?? Array.Empty<Projector>())
            {
                projector.EnableWebApi(false);
                // A plain send, unlike the forced one that switched the pattern on; its result is
                // not checked.
                UserCommandUtilities.SendSetTestPattern(projector.UserCommand, TestPatternMode.TestPatternOff, false);
            }
        }

        /// <summary>
        /// 補正情報(adjust_stack.xml)を保存する
        /// </summary>
        public void SaveAdjustmentInformation()
        {
            // Built from the camera, projectors and reference kept by ExecuteAutoAdjustment; the
            // last argument is passed as null.
            ReadjustmentSettingInformation setting = _readjustmentManager.CreateStackInfo(_camera, _projectors, _referenceProjector, null);
            _readjustmentManager.SaveReadjustFile(setting);
        }
    }
}
