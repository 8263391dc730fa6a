/*
 * Provides the calculations for manual four-corner adjustment. It turns a count of repeated clicks
 * into a step size, moves a corner point by that step while keeping it inside the projector panel,
 * and maps a point clicked on the live view into projector coordinates through a homography.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using OpenCvSharp;
using System;
using System.Drawing;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 四隅調整操作ユーティリティクラス
    /// </summary>
    public static class FourCornerAdjustmentUtility
    {
        /// <summary>
        /// ボタンの連続クリック回数から、移動量を計算する
        /// </summary>
        /// <param name="repeatCount">ボタンの連続クリック回数</param>
        /// <returns>移動量</returns>
        public static int CalcAdjustmentAmount(int repeatCount)
        {
            // The step grows with repeated clicks: counts up to 5 (zero and negatives included)
            // give 1, counts 6 to 10 give 10, and 11 or more give 20.
            if (repeatCount <= 5)
            {
                return 1;
            }
            else if (repeatCount <= 10)
            {
                return 10;
            }
            else
            {
                return 20;
            }
        }

        /// <summary>
        /// 移動量を加味して新しい座標を作る
        /// </summary>
        /// <param name="corner">四辺調整座標</param>
        /// <param name="direction">移動方向</param>
        /// <param name="amount">移動量</param>
        /// <param name="projector">プロジェクター</param>
        /// <returns>新しい四辺調整座標</returns>
        public static Point CalcNewPosition(Point corner, FourDirectionType direction, int amount, Projector projector)
        {
            if (projector == null)
            {
                throw new ArgumentNullException(nameof(projector));
            }

            switch (direction)
            {
                case FourDirectionType.Left:
                    // Each direction clamps only the axis it moves, keeping X in
                    // 0..PanelSize.Width-1 and Y in 0..PanelSize.Height-1; for example, X 5 moved
                    // left by 10 becomes 0.
                    return new Point((corner.X - amount < 0) ? 0 : (corner.X - amount), corner.Y);
                case FourDirectionType.Right:
                    // On a panel 1920 wide, X 1915 moved right by 20 gives 1935, which is clamped
                    // to 1919.
                    return new Point((corner.X + amount) > (projector.PanelSize.Width - 1) ? (projector.PanelSize.Width - 1) : (corner.X + amount), corner.Y);
                case FourDirectionType.Up:
                    return new Point(corner.X, (corner.Y - amount < 0) ? 0 : (corner.Y - amount));
                case FourDirectionType.Down:
                    return new Point(corner.X, (corner.Y + amount) > (projector.PanelSize.Height - 1) ? (projector.PanelSize.Height - 1) : (corner.Y + amount));
                default:
                    break;
            }
            // Any value other than the four directions falls through the switch and ends in a
            // FormatException.
            throw new FormatException(nameof(direction));
        }

        /// <summary>
        /// カメラ画像上でクリックしたポイントをプロジェクター座標系に変換する
        /// </summary>
        /// <param name="clickedPoint">クリックして座標</param>
        /// <param name="liveViewSize">ライブビューのサイズ</param>
        /// <param name="imageSize">プロジェクター画像のサイズ</param>
        /// <param name="homograpy">ホモグラフィ行列</param>
        /// <returns>プロジェクター画面上の座標</returns>
        public static Point ClickedPointToProjectorCoordinate(Point clickedPoint, System.Drawing.Size liveViewSize, System.Drawing.Size imageSize, Mat homograpy)
        {
            // クリックされた座標より、カメラ画像上の座標を算出
            var clickedPointOnCam = new Point(imageSize.Width * clickedPoint.X / liveViewSize.Width, imageSize.Height * clickedPoint.Y / liveViewSize.Height);
            // ホモグラフィ行列から、プロジェクター画面上の座標を算出
            var keystoneCalculator = new CalcKeystoneParameter();
            // The click is first scaled from live-view pixels to image pixels with integer math,
            // multiplying before dividing: with image width 6000, live-view width 960 and click X
            // 480, 6000*480/960 gives 3000. A zero live-view width or height throws
            // DivideByZeroException. The single point is then mapped through the homography, and
            // the first result is returned.
            return keystoneCalculator.TransformCameraToProjectorPoints(homograpy, new[] { clickedPointOnCam })[0];
        }
    }
}
