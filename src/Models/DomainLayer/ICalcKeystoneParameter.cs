/*
 * Converts points between camera-image and projector-device coordinates through a homography Mat.
 * The conversions run in both directions, for loose point lists and for four-corner sets. Execute
 * turns a projector's four camera-space corners into a FourCornerKeystone setting.
 * ProjectorPointsToCameraPointsSystem expresses projector corners relative to the display area's
 * transform.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using OpenCvSharp;
using System.Collections.Generic;
using System.Drawing;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public interface ICalcKeystoneParameter
    {
        /// <summary>
        /// 測定画像の座標を投影デバイスの座標へ変換する(ninePointsMarker用)
        /// </summary>
        /// <param name="homography">ホモグラフィ</param>
        /// <param name="cameraPoints">投影されたパネル四隅の座標</param>
        /// <returns></returns>
        Point[] TransformCameraToProjectorPoints(Mat homography, IEnumerable<Point> cameraPoints);

        /// <summary>
        /// These overloads differ only in point type; the Point2f form keeps sub-pixel positions
        /// that System.Drawing.Point, being integer, cannot hold.
        /// </summary>
        FourPoints<Point2f> TransformCameraToProjectorPoints(Mat homography, FourPoints<Point2f> cameraPoints);

        FourPoints<Point> TransformCameraToProjectorPoints(Mat homography, FourPoints<Point> cameraPoints);

        Point2f[] TransformProjectorToCameraPoints(Mat homography, IEnumerable<Point2f> projectorPoints);

        FourPoints<Point2f> TransformProjectorToCameraPoints(Mat homography, FourPoints<Point2f> projectorPoints);

        FourCornerKeystone Execute(Mat homography, Projector projector, FourPoints<Point2f> cameraPoints);

        /// <summary>
        /// プロジェクタの座標をカメラ座標系に変換する
        /// カメラ座標系：表示エリア(赤枠)サイズ内に対する各プロジェクタの比率
        /// </summary>
        /// <param name="homography">表示エリア(変形画像)の射影変換行列</param>
        /// <param name="projectorPoints">対象のプロジェクタ座標</param>
        /// <returns>カメラ座標系の各プロジェクタ座標</returns>
        FourPoints<Point> ProjectorPointsToCameraPointsSystem(Mat homography, FourPoints<Point> projectorPoints);
    }
}
