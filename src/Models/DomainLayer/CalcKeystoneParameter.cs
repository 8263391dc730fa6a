/*
 * Converts points between camera and panel coordinates with a homography and turns camera-space
 * target corners into keystone offsets. Camera-to-panel calls apply the homography as given, and
 * panel-to-camera calls apply its inverse. The Point overloads convert to Point2f, transform, and
 * round back through ToPoint. Execute maps the targets into the panel, subtracts GetPanelCorners
 * pairwise and rounds, so both four-point lists must be in the same corner order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// カメラ座標からプロジェクターのパネル座標へのホモグラフィを使って、座標変換と四隅補正値の計算を行うクラス。
    /// 四隅補正値は、各隅の移動先(パネル座標)からパネルの隅を引いた値(x は右、y は下が正)
    /// </summary>
    public class CalcKeystoneParameter : ICalcKeystoneParameter
    {
        /// <summary>
        /// プロジェクターのパネルの四隅(左上, 右上, 右下, 左下)
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        /// <returns>パネル座標の四隅</returns>
        public static FourPoints<Point2f> GetPanelCorners(Projector projector)
        {
            if (projector == null) { throw new ArgumentNullException(nameof(projector)); }
            // Corners are the last pixel indices, e.g. (1919, 1079) on a 1920x1080 panel, the same
            // convention as the marker centres in CalcHomographyByMarker.
            float right = projector.PanelSize.Width - 1;
            float bottom = projector.PanelSize.Height - 1;
            return new FourPoints<Point2f>(new Point2f(0, 0), new Point2f(right, 0), new Point2f(right, bottom), new Point2f(0, bottom));
        }

        /// <inheritdoc/>
        public Point[] TransformCameraToProjectorPoints(Mat homography, IEnumerable<Point> cameraPoints)
        {
            if (cameraPoints == null) { throw new ArgumentNullException(nameof(cameraPoints)); }
            return OpenCVSharpWrapper.MyPerspectiveTransform(cameraPoints.Select(b => new Point2f(b.X, b.Y)), homography).Select(ToPoint).ToArray();
        }

        /// <inheritdoc/>
        public FourPoints<Point2f> TransformCameraToProjectorPoints(Mat homography, FourPoints<Point2f> cameraPoints)
        {
            if (cameraPoints == null) { throw new ArgumentNullException(nameof(cameraPoints)); }
            return new FourPoints<Point2f>(OpenCVSharpWrapper.MyPerspectiveTransform(cameraPoints.ToArray(), homography));
        }

        /// <inheritdoc/>
        public FourPoints<Point> TransformCameraToProjectorPoints(Mat homography, FourPoints<Point> cameraPoints)
        {
            if (cameraPoints == null) { throw new ArgumentNullException(nameof(cameraPoints)); }
            // Passing the array selects the IEnumerable<Point> overload above, which does the
            // conversion and rounding.
            return new FourPoints<Point>(TransformCameraToProjectorPoints(homography, cameraPoints.ToArray()));
        }

        /// <inheritdoc/>
        public Point2f[] TransformProjectorToCameraPoints(Mat homography, IEnumerable<Point2f> projectorPoints)
        {
            if (homography == null) { throw new ArgumentNullException(nameof(homography)); }
            if (projectorPoints == null) { throw new ArgumentNullException(nameof(projectorPoints)); }
            // The inverse is recomputed and disposed on each call; the caller keeps ownership of
            // homography.
            using (Mat inverse = homography.Inv())
            {
                return OpenCVSharpWrapper.MyPerspectiveTransform(projectorPoints, inverse);
            }
        }

        /// <inheritdoc/>
        public FourPoints<Point2f> TransformProjectorToCameraPoints(Mat homography, FourPoints<Point2f> projectorPoints)
        {
            if (projectorPoints == null) { throw new ArgumentNullException(nameof(projectorPoints)); }
            return new FourPoints<Point2f>(TransformProjectorToCameraPoints(homography, projectorPoints.ToArray()));
        }

        /// <summary>
        /// カメラ座標の四隅にパネルの四隅を移す四隅補正値を求める
        /// </summary>
        /// <param name="homography">カメラ座標からこのプロジェクターのパネル座標へのホモグラフィ</param>
        /// <param name="projector">プロジェクター</param>
        /// <param name="cameraPoints">移動先の四隅(カメラ座標)</param>
        /// <returns>四隅補正値</returns>
        public FourCornerKeystone Execute(Mat homography, Projector projector, FourPoints<Point2f> cameraPoints)
        {
            Point2f[] targets = TransformCameraToProjectorPoints(homography, cameraPoints).ToArray();
            Point2f[] corners = GetPanelCorners(projector).ToArray();
            // Zip pairs targets and corners by index, and SelectMany flattens them to eight
            // values: top-left x, y, top-right x, y, bottom-right x, y, bottom-left x, y. On
            // 1920x1080, a top-right target at (1900.4, 12.6) gives 1900.4 - 1919 rounded to -19
            // and 12.6 - 0 rounded to 13.
            int[] values = targets.Zip(corners, (target, corner) => new[] { (int)Math.Round(target.X - corner.X), (int)Math.Round(target.Y - corner.Y) })
                .SelectMany(b => b).ToArray();
            return new FourCornerKeystone(values);
        }

        /// <inheritdoc/>
        public FourPoints<Point> ProjectorPointsToCameraPointsSystem(Mat homography, FourPoints<Point> projectorPoints)
        {
            if (projectorPoints == null) { throw new ArgumentNullException(nameof(projectorPoints)); }
            // Integer counterpart of TransformProjectorToCameraPoints: each point is converted to
            // Point2f, mapped through the inverse, and rounded back.
            return new FourPoints<Point>(TransformProjectorToCameraPoints(homography, projectorPoints.ToArray().Select(b => new Point2f(b.X, b.Y))).Select(ToPoint));
        }

        /// <summary>
        /// 四捨五入して整数座標にする
        /// </summary>
        private static Point ToPoint(Point2f point)
        {
            // Math.Round without a mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
        }
    }
}
