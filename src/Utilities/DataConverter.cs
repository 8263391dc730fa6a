/*
 * Converts points and colors between WPF, System.Drawing and OpenCvSharp types. Every conversion
 * from a floating-point to an integer point casts each coordinate with (int). That truncates
 * toward zero rather than rounding, so 2.7 becomes 2 and -2.7 becomes -2. The FourPoints overloads
 * convert each corner with the single-point methods and build a new quad. The color methods copy
 * red, green and blue in one of two channel orders and drop alpha.
 */
using OpenCvSharp;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// 異なるLibrary間のデータを変換するUtility
    /// </summary>
    public static class DataConverter
    {
        /// <summary>
        /// System.Windows.Point型をSystem.Drawing.Point型に変換する
        /// </summary>
        /// <param name="point">System.Windows.Pointインスタンス</param>
        /// <returns>System.Drawing.Pointインスタンス</returns>
        public static System.Drawing.Point ToDotNetPoint(System.Windows.Point point)
        {
            // System.Windows.Point holds doubles, so fractional coordinates are cut off here, e.g.
            // (10.9, 3.2) gives (10, 3).
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// OpenCvSharp.Point型をSystem.Drawing.Point型に変換する
        /// </summary>
        /// <param name="point">OpenCvSharp.Pointインスタンス</param>
        /// <returns>System.Drawing.Pointインスタンス</returns>
        public static System.Drawing.Point ToDotNetPoint(OpenCvSharp.Point point)
        {
            // Both types hold int coordinates, so this copy is exact.
            return new System.Drawing.Point(point.X, point.Y);
        }

        /// <summary>
        /// OpenCvSharp.Point2d型をSystem.Drawing.Point型に変換する
        /// </summary>
        /// <param name="point">OpenCvSharp.Point2dインスタンス</param>
        /// <returns>System.Drawing.Pointインスタンス</returns>
        public static System.Drawing.Point ToDotNetPoint(OpenCvSharp.Point2d point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// OpenCvSharp.Point2f型をSystem.Drawing.Point型に変換する
        /// </summary>
        /// <param name="point">OpenCvSharp.Point2fインスタンス</param>
        /// <returns>System.Drawing.Pointインスタンス</returns>
        public static System.Drawing.Point ToDotNetPoint(OpenCvSharp.Point2f point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// OpenCvSharp.Point2f型の矩形配列をSystem.Drawing.Point型の矩形配列に変換する
        /// </summary>
        /// <param name="points">矩形配列</param>
        /// <returns>変換した矩形配列</returns>
        public static FourPoints<System.Drawing.Point> ToDotNetPoint(FourPoints<OpenCvSharp.Point2f> points)
        {
            if (points == null) { throw new ArgumentNullException(nameof(points)); }

            // Each corner is converted on its own and passed in the order TopLeft, TopRight,
            // BottomRight, BottomLeft, the same order the reverse quad overload below uses.
            return new FourPoints<System.Drawing.Point>(
                ToDotNetPoint(points.TopLeft),
                ToDotNetPoint(points.TopRight),
                ToDotNetPoint(points.BottomRight),
                ToDotNetPoint(points.BottomLeft));
        }

        /// <summary>
        /// OpenCvSharp.Point2d型をOpenCvSharp.Point型に変換する
        /// </summary>
        /// <param name="point">OpenCvSharp.Point2dインスタンス</param>
        /// <returns>OpenCvSharp.Pointインスタンス</returns>
        public static OpenCvSharp.Point ToOpenCvPoint(OpenCvSharp.Point2d point)
        {
            // Truncates like the other integer conversions: (3.99, -0.5) becomes (3, 0).
            return new OpenCvSharp.Point((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// OpenCvSharp.Point2f型をOpenCvSharp.Point型に変換する
        /// </summary>
        /// <param name="point">OpenCvSharp.Point2fインスタンス</param>
        /// <returns>OpenCvSharp.Pointインスタンス</returns>
        public static OpenCvSharp.Point ToOpenCvPoint(OpenCvSharp.Point2f point)
        {
            return new OpenCvSharp.Point((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// System.Drawing.Point型をOpenCvSharp.Point2f型に変換する
        /// </summary>
        /// <param name="point">System.Drawing.Pointインスタンス</param>
        /// <returns>OpenCvSharp.Point2fインスタンス</returns>
        public static OpenCvSharp.Point2f ToOpenCvPoint2f(System.Drawing.Point point)
        {
            // Int to float is exact only up to 16,777,216 (2^24) in magnitude; larger coordinates
            // lose their low bits.
            return new OpenCvSharp.Point2f(point.X, point.Y);
        }

        /// <summary>
        /// OpenCvSharp.Point2d型をOpenCvSharp.Point2f型に変換する
        /// </summary>
        /// <param name="point">OpenCvSharp.Point2dインスタンス</param>
        /// <returns>OpenCvSharp.Point2fインスタンス</returns>
        public static OpenCvSharp.Point2f ToOpenCvPoint2f(OpenCvSharp.Point2d point)
        {
            // Narrowing to float keeps about seven significant digits, so sub-pixel detail of
            // large double coordinates can be lost.
            return new OpenCvSharp.Point2f((float)point.X, (float)point.Y);
        }

        /// <summary>
        /// System.Drawing.Point型の矩形配列をOpenCvSharp.Point2f型の矩形配列に変換する
        /// </summary>
        /// <param name="point">矩形配列</param>
        /// <returns>変換した矩形配列</returns>
        public static FourPoints<OpenCvSharp.Point2f> ToOpenCvPoint2f(FourPoints<System.Drawing.Point> point)
        {
            if (point == null) { throw new ArgumentNullException(nameof(point)); }

            // Mirror of the quad conversion above: each System.Drawing corner becomes a Point2f,
            // exact for coordinates within float's exact integer range.
            return new FourPoints<OpenCvSharp.Point2f>(
                ToOpenCvPoint2f(point.TopLeft),
                ToOpenCvPoint2f(point.TopRight),
                ToOpenCvPoint2f(point.BottomRight),
                ToOpenCvPoint2f(point.BottomLeft));
        }

        public static Vec3b ToOpenCvVec3b(System.Drawing.Color color)
        {
            // Keeps R, G, B order and drops alpha; pure red (R=255, G=0, B=0) gives Vec3b(255, 0,
            // 0).
            return new Vec3b(color.R, color.G, color.B);
        }

        public static Vec3b ToReverseOpenCvVec3b(System.Drawing.Color color)
        {
            // Swaps to B, G, R, the channel order of OpenCV's usual color images, so pure red
            // gives Vec3b(0, 0, 255); alpha is dropped.
            return new Vec3b(color.B, color.G, color.R);
        }
    }
}
