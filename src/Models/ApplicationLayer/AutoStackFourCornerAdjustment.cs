/*
 * Drives the stack four-corner adjustment, in which the user moves four target corners after the
 * system is prepared. ExecuteAutoAdjustment stores projector parameters in the shared backup,
 * switches camera and projectors to image-processing settings, records the camera and live view
 * sizes, puts each projector into a test pattern filled with black, runs automatic exposure and
 * hands over to SpecifiedAdjustment to show the markers. CalcNewPosition and
 * FourCornerPointClicked only compute and validate a candidate set of corners, which
 * DrawAutoAdjustmentMarker can display. ApplyFourCornerKeystone then runs the keystone adjustment,
 * stops the live view, turns test patterns off, saves the adjustment file and restores the
 * projectors. The camera, projector list and both sizes are fields filled by
 * ExecuteAutoAdjustment, so it must run before the later steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModels;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// スタック(四隅指定)で自動補正をするコンテキスト
    /// </summary>
    public class AutoStackFourCornerAdjustment : IAutoAdjustment, IFourCornerAdjustable
    {
        /// <summary>
        /// ログ
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// WebカメラのLiveViewを行うクラス
        /// </summary>
        private CameraLiveViewManager _cameraLiveViewManager;
        /// <summary>
        /// キーストーンの事前計算を行うクラス
        /// </summary>
        private ReadjustmentManager _readjustmentManager;
        /// <summary>
        /// カメラのインスタンス
        /// </summary>
        private ICamera _camera;
        /// <summary>
        /// 各プロジェクターのインスタンスのリスト
        /// </summary>
        private IEnumerable<Projector> _projectors;
        /// <summary>
        /// プロジェクターのパラメーターを変更し、元に戻すクラス
        /// </summary>
        private ProjectorParameterBackup _projectorParameterRepair;
        /// <summary>
        /// 露出配分の計算パラメーター算出を行うクラス
        /// </summary>
        private AutomaticExposureCalculator _automaticExposureCalculator;
        /// <summary>
        /// 四隅指定でのキーストーン補正を行うクラス
        /// </summary>
        private SpecifiedAdjustment _specifiedAdjustment;
        /// <summary>
        /// 処理の進捗
        /// </summary>
        private ProgressReport _progressReport;
        /// <summary>
        /// カメラの解像度
        /// </summary>
        private System.Drawing.Size _imageSize;
        /// <summary>
        /// ライブビューの解像度
        /// </summary>
        private System.Drawing.Size _liveViewSize;
        /// <summary>
        /// プロジェクターにテストパターンを投影するのに使うクラス
        /// </summary>
        private TestPatternProjection _testPatternProjection;

        /// <summary>
        /// 補正中のプロジェクター画面の四隅の座標を保存する
        /// </summary>
        /// <param name="pos"></param>
        public void SetSpecifiedPosition(FourPoints<Point> pos)
        {
            // A null argument is ignored, so the corners already stored in SpecifiedAdjustment
            // stay in effect rather than being cleared.
            if(pos == null)
            {
                return;
            }
            _specifiedAdjustment.SetSpecifiedPoint(pos);
        }

        /// <summary>
        /// 現在の調整地点の四隅の座標を取得
        /// </summary>
        /// <returns></returns>
        public FourPoints<Point> GetSpecifiedPosition()
        {
            // Returns whatever SpecifiedAdjustment currently holds; SaveAdjustmentInformation
            // writes this value to the readjustment file.
            return _specifiedAdjustment.GetSpecifiedPoint();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="param">プロジェクターのパラメーターを保存しておくクラス、自動補正中はプロジェクターのパラメーターを変更するので、<see cref="ProjectorParameterBackup"/>を参照</param>
        /// <param name="cameraLiveViewManager">Webカメラのライブビューを制御するクラス、<see cref="CameraLiveViewManager"/>を参照</param>
        public AutoStackFourCornerAdjustment(ProjectorParameterBackup param, CameraLiveViewManager cameraLiveViewManager)
        {
            // The backup and live view manager come from the caller and may be shared (the
            // alignment context passes the same instances to several adjusters); the helpers
            // created below belong to this instance only.
            _projectorParameterRepair = param ?? throw new ArgumentNullException(nameof(param));
            _cameraLiveViewManager = cameraLiveViewManager ?? throw new ArgumentNullException(nameof(cameraLiveViewManager));
            _logger = LoggerFactory.GetLoggerInstance();

            _automaticExposureCalculator = new AutomaticExposureCalculator();
            _specifiedAdjustment = new SpecifiedAdjustment();
            _readjustmentManager = new ReadjustmentManager();
            _testPatternProjection = new TestPatternProjection();
        }

        /// <summary>
        /// プロジェクターの状態を保存しておく
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        public void StoreProjectorParameter(IEnumerable<Projector> projectors)
        {
            if ( projectors == null )
            {
                throw new ArgumentNullException(nameof(projectors));
            }

            // The backup is switched to StackFourCorner before storing, and
            // RestoreProjectorParameter restores first and then switches it back to None,
            // bracketing one adjustment session.
            _projectorParameterRepair.SwitchMode( AutoAlignmentMode.StackFourCorner );
            _projectorParameterRepair.StoreParameter( projectors );
        }

        /// <summary>
        /// プロジェクターの状態を元に戻す
        /// </summary>
        public void RestoreProjectorParameter()
        {
            _projectorParameterRepair.RestoreParameterAtFinishRulerDecode();
            _projectorParameterRepair.SwitchMode( AutoAlignmentMode.None );
        }

        /// <summary>
        /// 自動的な調整を実行する。異常が発生した場合は例外を投げる
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="projectors">プロジェクター配列</param>
        /// <param name="referenceProjector">基準プロジェクター</param>
        /// <param name="progress">進捗レポータ</param>
        /// <param name="ct">中断要求トークン</param>
        /// <exception cref="ArgumentNullException">引数にnullが渡された</exception>
        /// <exception cref="UserCommandException">プロジェクターに対する送信に失敗した</exception>
        /// <exception cref="AutoAlignmentException">キャンセル以外の理由で自動補正に失敗した</exception>
        public void ExecuteAutoAdjustment(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, IProgress<int> progress, CancellationToken ct)
        {
            // The camera and projector list are kept in fields because ApplyFourCornerKeystone and
            // SaveAdjustmentInformation use them after this method has returned.
            _camera = camera ?? throw new ArgumentNullException(nameof(camera));
            _projectors = projectors ?? throw new ArgumentNullException(nameof(projectors));
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
            // Overall progress runs from 0 to 100: fixed updates at 2, 5 and 8, then exposure
            // reports within 8 to 20 and marker placement within 20 to 100.
            _progressReport = new ProgressReport(0, 100, progress);

            try
            {
                //プロジェクターのパラメーターを保持し、カメラと投影画像用のパラメーターを設定する
                StoreProjectorParameter(projectors);
                ParameterSetForImageProcessing.SetCameraParameters(camera);
                ParameterSetForImageProcessing.SetProjectorParameters(projectors, Projector.None);

                // カメラの解像度、ライブビューの解像度を取得
                CameraManager cameraManager = new CameraManager();
                // The async size queries are waited on synchronously, so this method blocks until
                // both finish; GetAwaiter().GetResult() rethrows the original exception instead of
                // an AggregateException. Both sizes are needed later to relate live view clicks to
                // the camera image.
                _imageSize = cameraManager.GetImageSizeAsync(camera, ct).GetAwaiter().GetResult();
                _liveViewSize = _cameraLiveViewManager.GetLiveViewSizeAsync(camera, ct).GetAwaiter().GetResult();

                _progressReport.Update( 2, "プロジェクターのパラメーターを画像処理用のものに変更しました。"  );

                // Cancellation is checked only between steps, and the OperationCanceledException
                // it throws goes through the catch below like any other failure.
                ct.ThrowIfCancellationRequested();

                //テストパターンに切り替える
                foreach (Projector proj in projectors)
                {
                    // If ForceSendSetTestPattern reports failure for any projector, the whole run
                    // stops with an AutoAlignmentException naming that projector; projectors
                    // switched earlier in the loop are not switched back here.
                    if (!UserCommandUtilities.ForceSendSetTestPattern(proj.UserCommand, TestPatternMode.RasterHalfWhite, true))
                    {
                        throw new AutoAlignmentException(proj, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
                    }
                }
                _progressReport.Update( 5, "プロジェクターをテストパターンに入れました。" );

                ct.ThrowIfCancellationRequested();

                foreach (Projector proj in projectors)
                {
                    _testPatternProjection.FillScreen(proj, Color.Black);
                    proj.DrawPattern.Flip();
                }

                _progressReport.Update( 8, "投影面を黒で塗りつぶしました。" );

                ct.ThrowIfCancellationRequested();

                //プロジェクターの自動露出調整
                _logger.LogDebug("自動露出処理");
                IProgress<int> exposureProgress = _progressReport.CreateSubProgressReport(8, 20);
                // Exposure is calculated only after every projector is in test pattern and filled
                // with black; its own progress is reported within the 8 to 20 band.
                _automaticExposureCalculator.ExecuteAutomaticExposureCalculatorIso(camera, projectors, exposureProgress, ct);

                // The first projector of the sequence is passed to Initialize along with the full
                // list; an empty sequence makes First() throw InvalidOperationException, which the
                // catch below handles like other failures.
                _specifiedAdjustment.Initialize(projectors, projectors.First());

                IProgress<int> markerProgress = _progressReport.CreateSubProgressReport(20, 100);
                // Showing the markers is the last step here; the corner editing itself happens
                // afterwards through CalcNewPosition, FourCornerPointClicked and
                // DrawAutoAdjustmentMarker.
                _specifiedAdjustment.ViewMarkerForAlign(camera, markerProgress, ct);
            }
            catch (Exception ex)
            {
                // On any failure, cancellation included, the projectors are put into the
                // white-balance check pattern before the exception reaches the caller.
                _testPatternProjection.TestPatternProjectionForCheckWhiteBalance(projectors);
                throw ex;
            }
        }

        /// <summary>
        /// 調整の準備が完了したので、新しい座標値を計算する
        /// </summary>
        /// <param name="selectedCorner">選択中のコーナー</param>
        /// <param name="adjustDirection">調整方向</param>
        /// <param name="adjustmentAmount">調整量</param>
        /// <returns>新しい四隅指定座標情報：実際にカーソルを移動できなければnullを返す</returns>
        public FourPoints<Point> CalcNewPosition(SelectedCornerPosition selectedCorner, FourDirectionType adjustDirection, int adjustmentAmount)
        {
            // The four current corners are copied and only the selected one is replaced, so this
            // method never changes the corners stored in SpecifiedAdjustment; the caller receives
            // a candidate.
            Point tl = _specifiedAdjustment.SpecifiedPoints.TopLeft;
            Point tr = _specifiedAdjustment.SpecifiedPoints.TopRight;
            Point br = _specifiedAdjustment.SpecifiedPoints.BottomRight;
            Point bl = _specifiedAdjustment.SpecifiedPoints.BottomLeft;

            // For example, with TopRight selected only tr goes through
            // FourCornerAdjustmentUtility.CalcNewPosition with the given direction, amount and
            // standard projector, while tl, br and bl are returned as they were; an unrecognised
            // corner value returns all four unchanged, subject to the same check below.
            switch (selectedCorner)
            {
                case SelectedCornerPosition.TopLeft:
                    tl = FourCornerAdjustmentUtility.CalcNewPosition(tl, adjustDirection, adjustmentAmount, _specifiedAdjustment.StandardProjector);
                    break;
                case SelectedCornerPosition.TopRight:
                    tr = FourCornerAdjustmentUtility.CalcNewPosition(tr, adjustDirection, adjustmentAmount, _specifiedAdjustment.StandardProjector);
                    break;
                case SelectedCornerPosition.BottomRight:
                    br = FourCornerAdjustmentUtility.CalcNewPosition(br, adjustDirection, adjustmentAmount, _specifiedAdjustment.StandardProjector);
                    break;
                case SelectedCornerPosition.BottomLeft:
                    bl = FourCornerAdjustmentUtility.CalcNewPosition(bl, adjustDirection, adjustmentAmount, _specifiedAdjustment.StandardProjector);
                    break;
                default:
                    break;
            }

            FourPoints<Point> result = new FourPoints<Point>(tl, tr, br, bl);

            // CanMoveCursor vets the whole four-point candidate, so a move it rejects is refused
            // outright by returning null rather than by adjusting the point.
            if (!_specifiedAdjustment.CanMoveCursor(result))
            {
                // 移動できない
                return null;
            }

            return result;
        }

        /// <summary>
        /// カメラ画像上をクリックした。
        /// 保持している画面の四隅の座標を更新し、再描画する
        /// </summary>
        /// <param name="selectedCorner">選択中のコーナー</param>
        /// <param name="clickedPoint">ライブビュー上のクリックした座標</param>
        /// <returns>新しい四隅指定座標情報：実際に座標を更新できなければnullを返す</returns>
        public FourPoints<Point> FourCornerPointClicked(SelectedCornerPosition selectedCorner, Point clickedPoint)
        {
            // Logged before conversion, so the log shows live view coordinates, not projector
            // coordinates.
            _logger.LogInfo($"Clicked : {clickedPoint.ToString()}");

            Point tl = _specifiedAdjustment.SpecifiedPoints.TopLeft;
            Point tr = _specifiedAdjustment.SpecifiedPoints.TopRight;
            Point br = _specifiedAdjustment.SpecifiedPoints.BottomRight;
            Point bl = _specifiedAdjustment.SpecifiedPoints.BottomLeft;
            // The click is converted with the homography of SpecifiedAdjustment's standard
            // projector; _liveViewSize and _imageSize are passed with it so the utility can relate
            // live view coordinates to the camera image, and both are still empty (0 by 0) until
            // ExecuteAutoAdjustment has run.
            Mat currentHomography = _specifiedAdjustment.Homographies[_specifiedAdjustment.StandardProjector];

            Point newPoint = FourCornerAdjustmentUtility.ClickedPointToProjectorCoordinate(clickedPoint, _liveViewSize, _imageSize, currentHomography);

            // The selected corner is replaced outright by the converted point; an unrecognised
            // corner value leaves all four unchanged.
            switch (selectedCorner)
            {
                case SelectedCornerPosition.TopLeft:
                    tl = newPoint;
                    break;
                case SelectedCornerPosition.TopRight:
                    tr = newPoint;
                    break;
                case SelectedCornerPosition.BottomRight:
                    br = newPoint;
                    break;
                case SelectedCornerPosition.BottomLeft:
                    bl = newPoint;
                    break;
                default:
                    break;
            }

            FourPoints<Point> result = new FourPoints<Point>(tl, tr, br, bl);

            // Same validation as CalcNewPosition: null means the click is rejected, and the stored
            // corners stay as they were because this method never writes them.
            if (!_specifiedAdjustment.CanMoveCursor(result))
            {
                // 移動できない
                return null;
            }

            return result;
        }

        /// <summary>
        /// キーストーン補正を投光機に反映する
        /// 投光機にテストパターンを投影し、補正用に送られた画像をライブビューから取得し、キーストーン補正用のパラメーターを取得する
        /// </summary>
        public void ApplyFourCornerKeystone()
        {
            // The keystone adjustment runs first, while the live view and the test patterns are
            // still active.
            _specifiedAdjustment.SpecifiedAdjustmentExecute();

            _logger.LogInfo("Stop LiveView");    //C_50インの時に、ライブビューを止める
            _cameraLiveViewManager.StopLiveView();      //プロジェクターへの命令を出した次の処理が、ライブビューを止める処理になっていない場合、プロジェクターへの指令が完了せず、ソフトがハングアップする

            // Test patterns are switched off on every projector recorded by ExecuteAutoAdjustment.
            foreach (Projector proj in _projectors)
            {
                UserCommandUtilities.SendSetTestPattern(proj.UserCommand, TestPatternMode.TestPatternOff, false);
            }

            // The file is saved before the projectors are restored; restoring also resets the
            // shared backup's mode to None, so a new session needs StoreProjectorParameter again,
            // which ExecuteAutoAdjustment does.
            SaveAdjustmentInformation();
            RestoreProjectorParameter();
        }

        /// <summary>
        /// 補正情報を保存する
        /// </summary>
        public void SaveAdjustmentInformation()
        {
            //追加した情報をファイル保存
            _readjustmentManager.DeleteReadjustmentFile();
            // Built from the camera and projectors recorded by ExecuteAutoAdjustment and the
            // corners SpecifiedAdjustment holds now, after the previous readjustment file was
            // deleted above.
            ReadjustmentSettingInformation setting = _readjustmentManager.CreateStackInfo(_camera, _projectors, null, GetSpecifiedPosition());
            _readjustmentManager.SaveReadjustFile(setting);
        }

        /// <summary>
        /// 表示内容を更新し、再描画する
        /// </summary>
        /// <param name="selectedCorner">選択中のコーナー</param>
        public void DrawAutoAdjustmentMarker(SelectedCornerPosition selectedCorner, FourPoints<Point> coordinates)
        {
            // A null argument means draw the stored corners, so a caller can redraw after a
            // rejected move by passing on the null it got from CalcNewPosition or
            // FourCornerPointClicked.
            if (coordinates == null)
            {
                coordinates = _specifiedAdjustment.SpecifiedPoints;
            }

            // The selected corner is translated into the matching AdjustDrawingValue marker
            // position so SpecifiedAdjustment knows which marker is selected; an unrecognised
            // value draws nothing.
            switch (selectedCorner)
            {
                case SelectedCornerPosition.TopLeft:
                    _specifiedAdjustment.DrawMarker(coordinates, AdjustDrawingValue.SelectedMarkerPosition.TopLeft);
                    break;
                case SelectedCornerPosition.TopRight:
                    _specifiedAdjustment.DrawMarker(coordinates, AdjustDrawingValue.SelectedMarkerPosition.TopRight);
                    break;
                case SelectedCornerPosition.BottomLeft:
                    _specifiedAdjustment.DrawMarker(coordinates, AdjustDrawingValue.SelectedMarkerPosition.BottomLeft);
                    break;
                case SelectedCornerPosition.BottomRight:
                    _specifiedAdjustment.DrawMarker(coordinates, AdjustDrawingValue.SelectedMarkerPosition.BottomRight);
                    break;
                default:
                    break;
            }
        }
    }
}
