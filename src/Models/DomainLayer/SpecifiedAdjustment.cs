/*
 * Lets the user pick four corners in the standard projector's panel coordinates and fits every
 * projector's image to that quadrilateral. The calls must run in this order: Initialize; then
 * ViewMarkerForAlign, which measures each projector's homography and the area all projectors can
 * reach; then corner placement with CanMoveCursor, DrawMarker and SetSpecifiedPoint; then
 * SpecifiedAdjustmentExecute. The homographies and the reachable area are kept between these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 四隅指定でのキーストーン補正を行うクラス。
    /// 指定した四隅は基準(標準)プロジェクターのパネル座標で持ち、全プロジェクターの画像をその四角形に合わせる
    /// </summary>
    public class SpecifiedAdjustment
    {
        private readonly ICalcHomographyAlgorithm _calcHomography = new CalcHomographyByMarker();
        private readonly ICalcKeystoneParameter _calcKeystone = new CalcKeystoneParameter();
        private readonly IAdustableArea _adjustableArea = new AdjustableArea();
        /// <summary> 補正するプロジェクター </summary>
        private IEnumerable<Projector> _projectors = Enumerable.Empty<Projector>();
        /// <summary> 全プロジェクターの画像を移せるエリア(標準プロジェクターのパネル座標) </summary>
        private Point2f[] _adjustableAreaPoints;

        /// <summary>
        /// 四隅の座標の基準にするプロジェクター
        /// </summary>
        public Projector StandardProjector { get; private set; }

        /// <summary>
        /// プロジェクター毎の、カメラ座標からパネル座標へのホモグラフィ
        /// </summary>
        public Dictionary<Projector, Mat> Homographies { get; private set; } = new Dictionary<Projector, Mat>();

        /// <summary>
        /// 指定された四隅(標準プロジェクターのパネル座標)
        /// </summary>
        public FourPoints<Point> SpecifiedPoints { get; private set; }

        /// <summary>
        /// 補正するプロジェクターと標準プロジェクターを設定する
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        /// <param name="standardProjector">標準プロジェクター</param>
        public void Initialize(IEnumerable<Projector> projectors, Projector standardProjector)
        {
            // The list is copied, so later changes to the caller's sequence have no effect.
            _projectors = projectors?.ToArray() ?? throw new ArgumentNullException(nameof(projectors));
            StandardProjector = standardProjector ?? throw new ArgumentNullException(nameof(standardProjector));
            // Mats from an earlier run are disposed before the dictionary is replaced. Clearing
            // the area makes CanMoveCursor return false until markers are measured again.
            foreach (Mat homography in Homographies.Values)
            {
                homography.Dispose();
            }
            Homographies = new Dictionary<Projector, Mat>();
            _adjustableAreaPoints = null;
        }

        /// <summary>
        /// 四隅の座標を設定する
        /// </summary>
        /// <param name="pos">四隅(標準プロジェクターのパネル座標)</param>
        public void SetSpecifiedPoint(FourPoints<Point> pos)
        {
            SpecifiedPoints = pos ?? throw new ArgumentNullException(nameof(pos));
        }

        /// <summary>
        /// 四隅の座標を取得する
        /// </summary>
        /// <returns>四隅(標準プロジェクターのパネル座標)</returns>
        public FourPoints<Point> GetSpecifiedPoint()
        {
            return SpecifiedPoints;
        }

        /// <summary>
        /// 各プロジェクターにマーカーを投影して撮影し、ホモグラフィと補正できるエリアを求める。
        /// 設定された四隅がエリアに入らなければ、エリアの頂点から初期位置を決める
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="progress">進捗</param>
        /// <param name="ct">中断トークン</param>
        public void ViewMarkerForAlign(ICamera camera, IProgress<int> progress, CancellationToken ct)
        {
            var progressReport = new ProgressReport(0, 100, progress);
            int count = _projectors.Count();
            int index = 0;
            foreach (Projector projector in _projectors)
            {
                ct.ThrowIfCancellationRequested();
                // Each projector gets an equal slice of 0 to 100; with 4 projectors, index 1
                // reports within 25 to 50.
                ProgressReport subProgress = progressReport.CreateSubProgressReport(100.0 * index / count, 100.0 * (index + 1) / count);
                // The asynchronous measurement is waited on synchronously, so this method blocks
                // the calling thread until every projector has been measured.
                Homographies[projector] = _calcHomography.Execute(projector, camera, subProgress, ct).GetAwaiter().GetResult();
                index++;
            }

            // 各プロジェクターのパネルの四隅を、カメラ座標経由で標準プロジェクターのパネル座標に移す
            Mat standardHomography = Homographies[StandardProjector];
            // StandardProjector must be among the projectors, or the dictionary lookup throws.
            // Each projector's panel corners go into camera space through its own homography and
            // then into the standard panel through the standard homography, giving one
            // quadrilateral per projector in a common frame.
            IEnumerable<Point2f[]> areas = _projectors.Select(b => _calcKeystone.TransformCameraToProjectorPoints(standardHomography,
                _calcKeystone.TransformProjectorToCameraPoints(Homographies[b], CalcKeystoneParameter.GetPanelCorners(b))).ToArray()).ToArray();
            _adjustableAreaPoints = _adjustableArea.GetAdjustableArea(areas).Select(b => new Point2f(b.X, b.Y)).ToArray();
            // Fewer than three vertices cannot enclose an area, so there is nowhere to place the
            // corners.
            if (_adjustableAreaPoints.Length < 3)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.AlgorithmErrorMessage_Stack4CornerDefaultPositionErrorMessage);
            }

            // Corners kept from an earlier call are reused only if they still lie inside the new
            // area.
            if (SpecifiedPoints == null || !CanMoveCursor(SpecifiedPoints))
            {
                // パネルの各隅に一番近いエリアの頂点
                SpecifiedPoints = new FourPoints<Point>(CalcKeystoneParameter.GetPanelCorners(StandardProjector).ToArray()
                    .Select(corner => _adjustableAreaPoints.OrderBy(b => b.DistanceTo(corner)).First())
                    .Select(b => new Point((int)b.X, (int)b.Y)));
            }
        }

        /// <summary>
        /// 四隅が全て補正できるエリアに入っているか
        /// </summary>
        /// <param name="points">四隅(標準プロジェクターのパネル座標)</param>
        /// <returns>入っていれば true</returns>
        public bool CanMoveCursor(FourPoints<Point> points)
        {
            if (points == null) { throw new ArgumentNullException(nameof(points)); }
            if (_adjustableAreaPoints == null)
            {
                return false;
            }
            // PointPolygonTest without distance gives positive inside, zero on the edge and
            // negative outside, so points on the boundary are accepted.
            return points.ToArray().All(b => Cv2.PointPolygonTest(_adjustableAreaPoints, new Point2f(b.X, b.Y), false) >= 0);
        }

        /// <summary>
        /// 標準プロジェクターに四隅のマーカーと枠を描画する
        /// </summary>
        /// <param name="coordinates">四隅(標準プロジェクターのパネル座標)</param>
        /// <param name="selectPosition">選択中のマーカー</param>
        public void DrawMarker(FourPoints<Point> coordinates, AdjustDrawingValue.SelectedMarkerPosition selectPosition)
        {
            StandardProjector.DrawPattern.Marker(coordinates, AdjustDrawingValue.MarkerLength, AdjustDrawingValue.MarkerThickness,
                AdjustDrawingValue.MarkerColor, AdjustDrawingValue.ActiveMarkerColor, AdjustDrawingValue.MarkerLineColor, selectPosition);
        }

        /// <summary>
        /// 全プロジェクターの画像が指定された四隅に合うように、四隅補正値を計算して送信する
        /// </summary>
        /// <exception cref="AutoAlignmentException">四隅補正値を設定できなかった</exception>
        public void SpecifiedAdjustmentExecute()
        {
            FourPoints<Point2f> specified = new FourPoints<Point2f>(SpecifiedPoints.ToArray().Select(b => new Point2f(b.X, b.Y)));
            // The chosen corners are mapped into camera space once through the standard
            // homography. Every projector, including the standard one, then gets keystone values
            // that put its image on those camera points.
            FourPoints<Point2f> cameraPoints = _calcKeystone.TransformProjectorToCameraPoints(Homographies[StandardProjector], specified);
            foreach (Projector projector in _projectors)
            {
                FourCornerKeystone keystone = _calcKeystone.Execute(Homographies[projector], projector, cameraPoints);
                // The first projector that refuses the mode or the values ends the loop with an
                // exception; projectors handled before it keep their new values.
                if (!UserCommandUtilities.SendSetKeystoneMode(projector.UserCommand, KeystoneMode.FourCorner)
                    || !UserCommandUtilities.SendSetFourCornerKeystone(projector.UserCommand, keystone))
                {
                    throw new AutoAlignmentException(projector, LanguageResource.Instance.AlgorithmErrorMessage_FourCornerAdjustErrorMessage);
                }
            }
        }
    }
}
