/*
 * Aligns projectors laid out in a rows-by-columns tile so their pictures fill one quadrilateral
 * chosen on the camera image, overlapping by the edge-blend widths. ExecuteAutoAdjustment stores
 * the projector parameters, sets edge blending, blacks out the screens, measures exposure and
 * captures each projector's markers to get a camera-to-panel homography, then picks starting
 * corners. The four-corner methods work on that state: CalcNewPosition and FourCornerPointClicked
 * propose corners, DrawAutoAdjustmentMarker shows them, and ApplyFourCornerKeystone sends the
 * keystones, saves the layout and restores parameters. ProjectorPositions and the layout
 * properties must be set before the run, as every step looks projectors up in them.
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
using MultiProjectionAutoAlignment.ViewModelUtilities;
using MultiProjectionAutoAlignment.ViewModels;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// タイルで自動補正をするコンテキスト。
    /// 指定した四隅(カメラ画像上の座標)の中に、行×列に並べたプロジェクターの画像を
    /// エッジブレンド幅だけ重ねて敷き詰める。
    /// </summary>
    public class AutoTileAdjustment : IAutoAdjustment, IFourCornerAdjustable
    {
        #region フィールド
        /// <summary>
        /// ログ
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// ダイアログ表示に使用するクラス
        /// </summary>
        private readonly IDialogHelper _dialogHelper;
        /// <summary>
        /// WebカメラのLiveViewを行うクラス
        /// </summary>
        private CameraLiveViewManager _cameraLiveViewManager;
        /// <summary>
        /// 再調整ファイルを作成・保存するクラス
        /// </summary>
        private ReadjustmentManager _readjustmentManager;
        /// <summary>
        /// プロジェクターのパラメーターを変更し、元に戻すクラス
        /// </summary>
        private ProjectorParameterBackup _projectorParameterRepair;
        /// <summary>
        /// 露出配分の計算パラメーター算出を行うクラス
        /// </summary>
        private AutomaticExposureCalculator _automaticExposureCalculator;
        /// <summary>
        /// マーカーを投影・撮影し、プロジェクターのホモグラフィを求めるクラス
        /// </summary>
        private ICalcHomographyAlgorithm _calcHomography;
        /// <summary>
        /// 各プロジェクターのカメラ座標からパネル座標へのホモグラフィ
        /// </summary>
        private Dictionary<Projector, Mat> _homographies = new Dictionary<Projector, Mat>();
        /// <summary>
        /// カメラ座標とプロジェクター座標の変換、キーストーン値の算出を行うクラス
        /// </summary>
        private CalcKeystoneParameter _calcKeystoneParameter;
        /// <summary>
        /// プロジェクターにテストパターンを投影するのに使うクラス
        /// </summary>
        private TestPatternProjection _testPatternProjection;
        /// <summary>
        /// カメラのインスタンス
        /// </summary>
        private ICamera _camera;
        /// <summary>
        /// 各プロジェクターのインスタンスのリスト
        /// </summary>
        private IEnumerable<Projector> _projectors;
        /// <summary>
        /// カメラの解像度
        /// </summary>
        private System.Drawing.Size _imageSize;
        /// <summary>
        /// ライブビューの解像度
        /// </summary>
        private System.Drawing.Size _liveViewSize;
        /// <summary>
        /// タイル画像全体の四隅(カメラ画像上の座標)
        /// </summary>
        private FourPoints<Point> _specifiedPoints;
        #endregion

        #region プロパティ
        /// <summary>
        /// 各プロジェクターのタイルレイアウト上の位置(0始まりの行・列)
        /// </summary>
        public Dictionary<Projector, TileLayoutRowColumn> ProjectorPositions { get; set; } = new Dictionary<Projector, TileLayoutRowColumn>();

        /// <summary>
        /// タイルレイアウトの行数
        /// </summary>
        public int TileLayoutRow { get; set; } = 1;

        /// <summary>
        /// タイルレイアウトの列数
        /// </summary>
        public int TileLayoutColumn { get; set; } = 2;

        /// <summary>
        /// 1つのセルに重ねるプロジェクターの数
        /// </summary>
        public int TileLayoutStack { get; set; } = 1;

        /// <summary>
        /// 左右に並ぶ画像の重なり幅(パネルの画素数)
        /// </summary>
        public int HorizontalEdgeBlendWidth { get; set; }

        /// <summary>
        /// 上下に並ぶ画像の重なり幅(パネルの画素数)
        /// </summary>
        public int VerticalEdgeBlendWidth { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="param">プロジェクターのパラメーターを保存しておくクラス</param>
        /// <param name="dialogHelper">ダイアログ表示に使用するクラス</param>
        /// <param name="cameraLiveViewManager">Webカメラのライブビューを制御するクラス</param>
        public AutoTileAdjustment(ProjectorParameterBackup param, IDialogHelper dialogHelper, CameraLiveViewManager cameraLiveViewManager)
        {
            // All three collaborators are required; the remaining helpers are created here and
            // kept for the instance's lifetime.
            _projectorParameterRepair = param ?? throw new ArgumentNullException(nameof(param));
            _dialogHelper = dialogHelper ?? throw new ArgumentNullException(nameof(dialogHelper));
            _cameraLiveViewManager = cameraLiveViewManager ?? throw new ArgumentNullException(nameof(cameraLiveViewManager));
            _logger = LoggerFactory.GetLoggerInstance();

            _automaticExposureCalculator = new AutomaticExposureCalculator();
            _calcHomography = new CalcHomographyByMarker();
            _calcKeystoneParameter = new CalcKeystoneParameter();
            _readjustmentManager = new ReadjustmentManager();
            _testPatternProjection = new TestPatternProjection();
        }
        #endregion

        #region 四隅の指定
        /// <summary>
        /// タイル画像全体の四隅(カメラ画像上の座標)を保存する
        /// </summary>
        /// <param name="pos">四隅の座標</param>
        public void SetSpecifiedPosition(FourPoints<Point> pos)
        {
            // A null position is ignored and the stored corners stay as they were.
            if (pos == null)
            {
                return;
            }
            _specifiedPoints = pos.Copy();
        }

        /// <summary>
        /// タイル画像全体の四隅(カメラ画像上の座標)を取得する
        /// </summary>
        /// <returns>四隅の座標。未設定の場合はnull</returns>
        public FourPoints<Point> GetSpecifiedPosition()
        {
            // Null until a position is set or ExecuteAutoAdjustment computes default corners.
            return _specifiedPoints;
        }
        #endregion

        #region IAutoAdjustment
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

            // The backup is switched to tile mode before storing, and RestoreProjectorParameter
            // switches it back to None.
            _projectorParameterRepair.SwitchMode(AutoAlignmentMode.Tile);
            _projectorParameterRepair.StoreParameter(projectors);
        }

        /// <summary>
        /// プロジェクターの状態を元に戻す
        /// </summary>
        public void RestoreProjectorParameter()
        {
            _projectorParameterRepair.RestoreParameterAtFinishRulerDecode();
            _projectorParameterRepair.SwitchMode(AutoAlignmentMode.None);
        }

        /// <summary>
        /// 自動的な調整を実行する。各プロジェクターのマーカーを撮影し、四隅補正の準備をする。
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="projectors">プロジェクター配列(<see cref="ProjectorPositions"/>に位置があること)</param>
        /// <param name="referenceProjector">使用しない</param>
        /// <param name="progress">進捗レポータ</param>
        /// <param name="ct">中断要求トークン</param>
        /// <exception cref="AutoAlignmentException">キャンセル以外の理由で自動補正に失敗した</exception>
        public void ExecuteAutoAdjustment(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, IProgress<int> progress, CancellationToken ct)
        {
            // Camera and projectors are kept for the four-corner methods that run after this
            // returns; referenceProjector is not used.
            _camera = camera ?? throw new ArgumentNullException(nameof(camera));
            _projectors = projectors ?? throw new ArgumentNullException(nameof(projectors));
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
            var progressReport = new ProgressReport(0, 100, progress);

            // Any exception, cancellation included, first puts the white-balance check pattern on
            // every projector and is then rethrown unchanged.
            try
            {
                StoreProjectorParameter(projectors);
                ParameterSetForImageProcessing.SetCameraParameters(camera);
                // Projector.None is passed as the reference, as a tile layout has no reference
                // projector.
                ParameterSetForImageProcessing.SetProjectorParameters(projectors, Projector.None);

                CameraManager cameraManager = new CameraManager();
                // Both sizes are used later: clicks are scaled from live-view pixels to camera
                // pixels, and corner moves are clamped to the camera image.
                _imageSize = cameraManager.GetImageSizeAsync(camera, ct).GetAwaiter().GetResult();
                _liveViewSize = _cameraLiveViewManager.GetLiveViewSizeAsync(camera, ct).GetAwaiter().GetResult();
                progressReport.Update(2, "プロジェクターのパラメーターを画像処理用のものに変更しました。");

                ct.ThrowIfCancellationRequested();
                // A projector with no entry in ProjectorPositions makes the dictionary lookup
                // throw here, before any test pattern is set.
                SetEdgeBlending(projectors);
                progressReport.Update(4, "エッジブレンディングを設定しました。");

                foreach (Projector proj in projectors)
                {
                    // The half-white raster pattern is forced on each projector; a failed send
                    // ends the run with a communication error naming it.
                    if (!UserCommandUtilities.ForceSendSetTestPattern(proj.UserCommand, TestPatternMode.RasterHalfWhite, true))
                    {
                        throw new AutoAlignmentException(proj, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
                    }
                }
                progressReport.Update(6, "プロジェクターをテストパターンに入れました。");

                ct.ThrowIfCancellationRequested();
                foreach (Projector proj in projectors)
                {
                    _testPatternProjection.FillScreen(proj, Color.Black);
                    proj.DrawPattern.Flip();
                }
                progressReport.Update(8, "投影面を黒で塗りつぶしました。");

                ct.ThrowIfCancellationRequested();
                _logger.LogDebug("自動露出処理");
                _automaticExposureCalculator.ExecuteAutomaticExposureCalculatorIso(camera, projectors, progressReport.CreateSubProgressReport(8, 20), ct);

                // Each projector's markers are captured in turn while the others stay black.
                int count = projectors.Count();
                // Each projector gets an equal share of the 20–100 range; with 4 projectors the
                // second one (index 1) reports within 20+80·1/4 = 40 to 20+80·2/4 = 60.
                int index = 0;
                foreach (Projector proj in projectors)
                {
                    ct.ThrowIfCancellationRequested();
                    ProgressReport subProgress = progressReport.CreateSubProgressReport(20 + 80.0 * index / count, 20 + 80.0 * (index + 1) / count);
                    // Replaces any homography kept from an earlier run for the same projector.
                    _homographies[proj] = _calcHomography.Execute(proj, camera, subProgress, ct).GetAwaiter().GetResult();
                    index++;
                }

                // Saved corners are used only while the tiled picture can still reach them.
                if (_specifiedPoints != null && !CanMoveCursor(_specifiedPoints))
                {
                    // The warning is shown and the saved corners are dropped, so defaults are
                    // computed below instead.
                    _dialogHelper.ShowWarningMessageDialog(LanguageResource.Instance.FourConerAdjustmentPageText_CannotMoveWarnMessage);
                    _specifiedPoints = null;
                }
                if (_specifiedPoints == null)
                {
                    // Reached both on a first run and after unreachable saved corners were
                    // dropped.
                    _specifiedPoints = CalcDefaultPosition();
                }
            }
            catch (Exception)
            {
                _testPatternProjection.TestPatternProjectionForCheckWhiteBalance(projectors);
                throw;
            }
        }

        /// <summary>
        /// 補正情報を保存する
        /// </summary>
        public void SaveAdjustmentInformation()
        {
            // Uses the current layout properties and stored corners, so these must still hold the
            // values that were applied.
            ReadjustmentSettingInformation setting = _readjustmentManager.CreateBlendInfo(_camera, ProjectorPositions,
                TileLayoutRow, TileLayoutColumn, TileLayoutStack, HorizontalEdgeBlendWidth, VerticalEdgeBlendWidth, GetSpecifiedPosition());
            _readjustmentManager.SaveReadjustFile(setting);
        }
        #endregion

        #region IFourCornerAdjustable
        /// <summary>
        /// 選択中の角を移動した新しい座標を求める
        /// </summary>
        /// <param name="selectedCorner">選択中のコーナー</param>
        /// <param name="adjustDirection">調整方向</param>
        /// <param name="adjustmentAmount">調整量(カメラ画像の画素数)</param>
        /// <returns>新しい四隅指定座標情報：実際にカーソルを移動できなければnullを返す</returns>
        public FourPoints<Point> CalcNewPosition(SelectedCornerPosition selectedCorner, FourDirectionType adjustDirection, int adjustmentAmount)
        {
            // Moves one point by adjustmentAmount and clamps it inside the camera image; on a
            // 6000-pixel-wide image, Right by 10 from X 5995 gives 5999, the last column.
            Point Move(Point p)
            {
                switch (adjustDirection)
                {
                    case FourDirectionType.Left: return new Point(Math.Max(p.X - adjustmentAmount, 0), p.Y);
                    case FourDirectionType.Right: return new Point(Math.Min(p.X + adjustmentAmount, _imageSize.Width - 1), p.Y);
                    case FourDirectionType.Up: return new Point(p.X, Math.Max(p.Y - adjustmentAmount, 0));
                    case FourDirectionType.Down: return new Point(p.X, Math.Min(p.Y + adjustmentAmount, _imageSize.Height - 1));
                    default: throw new FormatException(nameof(adjustDirection));
                }
            }
            // Nothing is stored here: the result is null when any projector could no longer reach
            // its part, and the caller keeps a result through SetSpecifiedPosition.
            return ReplaceCorner(selectedCorner, Move);
        }

        /// <summary>
        /// カメラ画像上をクリックした点を選択中の角とした座標を求める
        /// </summary>
        /// <param name="selectedCorner">選択中のコーナー</param>
        /// <param name="clickedPoint">ライブビュー上のクリックした座標</param>
        /// <returns>新しい四隅指定座標情報：実際に座標を更新できなければnullを返す</returns>
        public FourPoints<Point> FourCornerPointClicked(SelectedCornerPosition selectedCorner, Point clickedPoint)
        {
            _logger.LogInfo($"Clicked : {clickedPoint.ToString()}");
            // Live-view pixels are scaled to camera pixels in integer arithmetic, multiplying
            // before dividing: a click at X 480 on a 960-wide live view with a 6000-wide camera
            // image gives 6000·480/960 = 3000.
            var pointOnCamera = new Point(_imageSize.Width * clickedPoint.X / _liveViewSize.Width, _imageSize.Height * clickedPoint.Y / _liveViewSize.Height);
            return ReplaceCorner(selectedCorner, _ => pointOnCamera);
        }

        /// <summary>
        /// 四隅を各プロジェクターに描画する
        /// </summary>
        /// <param name="selectedCorner">選択中のコーナー</param>
        /// <param name="coordinates">四隅の座標(カメラ画像上)。nullの場合は保持している座標</param>
        public void DrawAutoAdjustmentMarker(SelectedCornerPosition selectedCorner, FourPoints<Point> coordinates)
        {
            if (coordinates == null)
            {
                // Falls back to the stored corners.
                coordinates = _specifiedPoints;
            }

            AdjustDrawingValue.SelectedMarkerPosition selected;
            switch (selectedCorner)
            {
                case SelectedCornerPosition.TopLeft: selected = AdjustDrawingValue.SelectedMarkerPosition.TopLeft; break;
                case SelectedCornerPosition.TopRight: selected = AdjustDrawingValue.SelectedMarkerPosition.TopRight; break;
                case SelectedCornerPosition.BottomLeft: selected = AdjustDrawingValue.SelectedMarkerPosition.BottomLeft; break;
                case SelectedCornerPosition.BottomRight: selected = AdjustDrawingValue.SelectedMarkerPosition.BottomRight; break;
                // Any other corner value draws nothing.
                default: return;
            }

            // Each projector draws the whole quadrilateral in its own panel coordinates; the parts
            // outside its panel are not shown by it.
            foreach (Projector proj in _projectors)
            {
                // Throws if this projector has no homography, that is, if it was not captured by
                // ExecuteAutoAdjustment.
                var onPanel = _calcKeystoneParameter.TransformCameraToProjectorPoints(_homographies[proj], coordinates);
                proj.DrawPattern.Marker(onPanel, AdjustDrawingValue.MarkerLength, AdjustDrawingValue.MarkerThickness,
                    AdjustDrawingValue.MarkerColor, AdjustDrawingValue.ActiveMarkerColor, AdjustDrawingValue.MarkerLineColor, selected);
            }
        }

        /// <summary>
        /// 四隅補正を各プロジェクターに反映し、補正情報を保存してプロジェクターの状態を元に戻す
        /// </summary>
        public void ApplyFourCornerKeystone()
        {
            // Each projector's target is its own cell of the tile inside the stored corners, not
            // the whole quadrilateral.
            foreach (var target in CalcTargetPoints(_specifiedPoints))
            {
                var proj = target.Key;
                FourCornerKeystone keystone = _calcKeystoneParameter.Execute(_homographies[proj], proj, target.Value);
                // Four-corner mode is set first; only the keystone send is checked, and a failure
                // stops at that projector with earlier ones already changed.
                UserCommandUtilities.SendSetKeystoneMode(proj.UserCommand, KeystoneMode.FourCorner);
                if (!UserCommandUtilities.SendSetFourCornerKeystone(proj.UserCommand, keystone))
                {
                    throw new AutoAlignmentException(proj, LanguageResource.Instance.AlgorithmErrorMessage_FourCornerAdjustErrorMessage);
                }
            }

            _logger.LogInfo("Stop LiveView");
            // Live view is stopped and test patterns are switched off before the layout is saved
            // and the parameters restored.
            _cameraLiveViewManager.StopLiveView();

            foreach (Projector proj in _projectors)
            {
                UserCommandUtilities.SendSetTestPattern(proj.UserCommand, TestPatternMode.TestPatternOff, false);
            }

            SaveAdjustmentInformation();
            RestoreProjectorParameter();
        }
        #endregion

        #region 内部処理
        /// <summary>
        /// 移動先がパネルから外れたとみなすまでの許容画素数
        /// </summary>
        private const float PanelTolerance = 1.0f;

        /// <summary>
        /// 各プロジェクターにレイアウト上の位置に応じたエッジブレンド幅を設定する。
        /// 隣のプロジェクターと接する辺だけが幅を持つ。
        /// </summary>
        private void SetEdgeBlending(IEnumerable<Projector> projectors)
        {
            // Left and top widths apply only past the first column or row, right and bottom only
            // before the last; in a 1×2 layout the left projector gets only a right width, the
            // right one only a left width.
            foreach (Projector proj in projectors)
            {
                var pos = ProjectorPositions[proj];
                var ucmd = proj.UserCommand;
                // The sends are chained with &&, so the first failed send skips the rest for that
                // projector and raises a communication error.
                bool ok = UserCommandUtilities.SendSetEdgeBlendingEnabled(ucmd, true)
                    && UserCommandUtilities.SendSetEdgeBlendLeftWidth(ucmd, pos.Column > 0 ? HorizontalEdgeBlendWidth : 0)
                    && UserCommandUtilities.SendSetEdgeBlendRightWidth(ucmd, pos.Column < TileLayoutColumn - 1 ? HorizontalEdgeBlendWidth : 0)
                    && UserCommandUtilities.SendSetEdgeBlendTopWidth(ucmd, pos.Row > 0 ? VerticalEdgeBlendWidth : 0)
                    && UserCommandUtilities.SendSetEdgeBlendBottomWidth(ucmd, pos.Row < TileLayoutRow - 1 ? VerticalEdgeBlendWidth : 0);
                if (!ok)
                {
                    throw new AutoAlignmentException(proj, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
                }
            }
        }

        /// <summary>
        /// 選択中の角だけを置き換えた四隅を作り、移動できるか確かめる
        /// </summary>
        private FourPoints<Point> ReplaceCorner(SelectedCornerPosition selectedCorner, Func<Point, Point> move)
        {
            // Needs stored corners; only the selected corner goes through move, the other three
            // are kept.
            var p = _specifiedPoints;
            // Corners are passed in the order top-left, top-right, bottom-right, bottom-left.
            var result = new FourPoints<Point>(
                selectedCorner == SelectedCornerPosition.TopLeft ? move(p.TopLeft) : p.TopLeft,
                selectedCorner == SelectedCornerPosition.TopRight ? move(p.TopRight) : p.TopRight,
                selectedCorner == SelectedCornerPosition.BottomRight ? move(p.BottomRight) : p.BottomRight,
                selectedCorner == SelectedCornerPosition.BottomLeft ? move(p.BottomLeft) : p.BottomLeft);
            return CanMoveCursor(result) ? result : null;
        }

        /// <summary>
        /// 指定した四隅に敷き詰めたとき、どのプロジェクターの担当部分もそのパネルに収まるか
        /// </summary>
        private bool CanMoveCursor(FourPoints<Point> pos)
        {
            // Each projector's cell corners, in camera pixels, are mapped into its panel; the
            // position fails if any corner lies more than PanelTolerance outside 0 to size−1, so a
            // 1920-wide panel allows X from −1 to 1920.
            foreach (var target in CalcTargetPoints(pos))
            {
                var size = target.Key.PanelSize;
                var onPanel = _calcKeystoneParameter.TransformCameraToProjectorPoints(_homographies[target.Key], target.Value);
                if (onPanel.ToArray().Any(p => p.X < -PanelTolerance || p.Y < -PanelTolerance
                    || p.X > size.Width - 1 + PanelTolerance || p.Y > size.Height - 1 + PanelTolerance))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// タイル画像全体の四隅から、各プロジェクターが投影すべき四隅(カメラ画像上)を求める。
        /// 全体を「列数×パネル幅 − (列数−1)×横ブレンド幅」×「行数×パネル高さ − (行数−1)×縦ブレンド幅」の
        /// 画像とみなし、各プロジェクターのパネルが行・列の位置に重なり幅を持って並ぶ。
        /// </summary>
        private Dictionary<Projector, FourPoints<Point2f>> CalcTargetPoints(FourPoints<Point> pos)
        {
            // The first projector's panel size is used for every cell.
            var panel = _projectors.First().PanelSize;
            // A cell starts one step after its neighbour, a step being the panel size less the
            // blend width; with 1920-wide panels and a 200 blend, stepX is 1720 and two columns
            // give width 1720 + 1919 = 3639, the last pixel index.
            float stepX = panel.Width - HorizontalEdgeBlendWidth;
            float stepY = panel.Height - VerticalEdgeBlendWidth;
            float width = stepX * (TileLayoutColumn - 1) + panel.Width - 1;
            float height = stepY * (TileLayoutRow - 1) + panel.Height - 1;

            // The whole tile picture is mapped onto the given camera quadrilateral by a
            // perspective transform, so the four corners may form any four-sided shape.
            var whole = new[] { new Point2f(0, 0), new Point2f(width, 0), new Point2f(width, height), new Point2f(0, height) };
            var quad = pos.ToArray().Select(p => new Point2f(p.X, p.Y)).ToArray();
            using (Mat wholeToCamera = Cv2.GetPerspectiveTransform(whole, quad))
            {
                var result = new Dictionary<Projector, FourPoints<Point2f>>();
                foreach (Projector proj in _projectors)
                {
                    var cell = ProjectorPositions[proj];
                    // In the example above, column 1 starts at X 1720, so its cell overlaps the
                    // last 200 pixels of column 0, which ends at 1919.
                    float left = stepX * cell.Column, top = stepY * cell.Row;
                    var corners = new[] {
                        new Point2f(left, top), new Point2f(left + panel.Width - 1, top),
                        new Point2f(left + panel.Width - 1, top + panel.Height - 1), new Point2f(left, top + panel.Height - 1) };
                    // Each cell's four corners are carried into camera coordinates by the same
                    // transform.
                    result.Add(proj, new FourPoints<Point2f>(Cv2.PerspectiveTransform(corners, wholeToCamera)));
                }
                return result;
            }
        }

        /// <summary>
        /// 撮影した各プロジェクターの画像から、タイル全体の既定の四隅を求める。
        /// 外周の行・列のプロジェクターがすべて届く範囲の長方形とする。
        /// </summary>
        private FourPoints<Point> CalcDefaultPosition()
        {
            // Each projector's panel corners are mapped back into the camera image through its
            // homography, giving where its picture actually lands.
            var pictures = _projectors.ToDictionary(p => p,
                p => _calcKeystoneParameter.TransformProjectorToCameraPoints(_homographies[p], CalcKeystoneParameter.GetPanelCorners(p)));

            // left is the innermost left edge among first-column pictures and right the innermost
            // right edge among last-column ones; top and bottom are found the same way, so the
            // rectangle lies inside every outer picture edge.
            var left = pictures.Where(b => ProjectorPositions[b.Key].Column == 0).Max(b => Math.Max(b.Value.TopLeft.X, b.Value.BottomLeft.X));
            var right = pictures.Where(b => ProjectorPositions[b.Key].Column == TileLayoutColumn - 1).Min(b => Math.Min(b.Value.TopRight.X, b.Value.BottomRight.X));
            var top = pictures.Where(b => ProjectorPositions[b.Key].Row == 0).Max(b => Math.Max(b.Value.TopLeft.Y, b.Value.TopRight.Y));
            var bottom = pictures.Where(b => ProjectorPositions[b.Key].Row == TileLayoutRow - 1).Min(b => Math.Min(b.Value.BottomLeft.Y, b.Value.BottomRight.Y));

            // The outer edges can be reached; where neighbours overlap by less than the blend
            // width their parts cannot, so the rectangle is shrunk about its centre until they fit.
            double cx = (left + right) / 2, cy = (top + bottom) / 2;
            // Sizes are tried from full size down towards half size in steps of 0.01, and the
            // first rectangle every projector can reach is returned.
            for (double scale = 1.0; scale > 0.5; scale -= 0.01)
            {
                // Corners are rounded inwards, Ceiling for left and top and Floor for right and
                // bottom, so the integer rectangle never grows past the scaled one.
                int l = (int)Math.Ceiling(cx - (cx - left) * scale), r = (int)Math.Floor(cx + (right - cx) * scale);
                int t = (int)Math.Ceiling(cy - (cy - top) * scale), b = (int)Math.Floor(cy + (bottom - cy) * scale);
                var pos = new FourPoints<Point>(new Point(l, t), new Point(r, t), new Point(r, b), new Point(l, b));
                if (CanMoveCursor(pos))
                {
                    return pos;
                }
            }
            // No rectangle down to about half size passed the reach test, so the run fails.
            throw new AutoAlignmentException(LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
        }
        #endregion
    }
}
