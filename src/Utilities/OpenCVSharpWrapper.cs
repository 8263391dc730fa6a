using OpenCvSharp;
using System.Collections.Generic;
using System.Linq;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// OpenCVSharpのライブラリ拡張クラス。
    /// </summary>
    public static class OpenCVSharpWrapper
    {
        // Point2dの場合
        public static Point2d[] MyPerspectiveTransform(IEnumerable<Point2d> points, Mat homography)
        {
            // PerspectiveTransform内で要素を 破壊的変更 する（内部C++ポインタを直接アクセスして点の座標を上書きする）ので
            // IEnumerable<T>は使えない。
            // そのため一時的に List<T> に変換して処理する。
            var output = new List<Point2d>(points.Count());
            // The results are written into output through the OutputArray, so output must stay a
            // List for the native call to fill.
            using (InputArray inArr = InputArray.Create(points))
            using (OutputArray outArr = OutputArray.Create(output))
            using (InputArray inHomog = InputArray.Create(homography))
            {
                Cv2.PerspectiveTransform(inArr, outArr, inHomog);
            }

            // The points are read after the using block has disposed the arrays, when output holds
            // the transformed coordinates.
            return output.ToArray();
        }

        // Point2fの場合
        public static Point2f[] MyPerspectiveTransform(IEnumerable<Point2f> points, Mat homography)
        {
            // PerspectiveTransform内で要素を 破壊的変更 する（内部C++ポインタを直接アクセスして点の座標を上書きする）ので
            // IEnumerable<T>は使えない。
            // そのため一時的に List<T> に変換して処理する。
            var output = new List<Point2f>(points.Count());
            // This is the same flow as the Point2d overload, for single-precision points.
            using (InputArray inArr = InputArray.Create(points))
            using (OutputArray outArr = OutputArray.Create(output))
            using (InputArray inHomog = InputArray.Create(homography))
            {
                Cv2.PerspectiveTransform(inArr, outArr, inHomog);
            }

            return output.ToArray();
        }

        /// <summary>
        /// <para>Point配列に変換します。</para>
        /// <para>本来OpenCvSharpで行うべき処理。</para>
        /// </summary>
        /// <param name="points">変換するMat&lt;Point&gt;の配列。</param>
        public static Point[] MatOfPointToArray(Mat<Point> points)
        {
            var convertedPoints = new List<Point>();
            // Each point is copied out into a managed array that does not depend on the
            // Mat<Point>.
            foreach (var point in points)
            {
                convertedPoints.Add(point);
            }

            return convertedPoints.ToArray();
        }
    }
}
