/*
 * Projects four white squares on one projector, photographs them, and turns the photo into a
 * camera-to-panel homography. Execute computes the squares with GetMarkerRectangles and draws them
 * on a black screen. It then captures one grayscale frame through CameraManager and blanks the
 * projector again before detection runs. DetectMarkers finds the blob centres in the photo and
 * sorts them into the same top-left, top-right, bottom-right, bottom-left order the squares were
 * drawn in, so the two point lists line up for GetPerspectiveTransform.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// プロジェクターの四隅近くに白い正方形のマーカーを投影して撮影し、
    /// カメラ座標からパネル座標へのホモグラフィを求めるクラス
    /// </summary>
    public class CalcHomographyByMarker : ICalcHomographyAlgorithm
    {
        /// <summary> マーカー中心のパネル端からの位置(パネルサイズに対する割合) </summary>
        private const double _markerInset = 0.1;
        /// <summary> マーカーの一辺(パネルの短辺に対する割合) </summary>
        private const double _markerSize = 0.05;
        /// <summary> マーカーとみなす最小面積(カメラ画像の面積に対する割合) </summary>
        private const double _minimumMarkerArea = 0.0001;

        /// <summary>
        /// Per-instance helpers: the first blanks the screen before and after the markers are
        /// shown, and the second runs the connect, capture, disconnect cycle and returns a
        /// grayscale Mat.
        /// </summary>
        private readonly TestPatternProjection _testPatternProjection = new TestPatternProjection();
        private readonly CameraManager _cameraManager = new CameraManager();

        /// <summary>
        /// 投影するマーカー(パネル座標、左上, 右上, 右下, 左下の順)
        /// </summary>
        /// <param name="panelSize">パネルサイズ</param>
        /// <returns>マーカーの正方形</returns>
        public static FourPoints<Rectangle> GetMarkerRectangles(System.Drawing.Size panelSize)
        {
            // For a 1920x1080 panel: size = (int)(1080 * 0.05) = 54, left = 192 - 27 = 165, top =
            // 108 - 27 = 81, right = 1728 - 27 = 1701, bottom = 972 - 27 = 945.
            int size = (int)(Math.Min(panelSize.Width, panelSize.Height) * _markerSize);
            int left = (int)(panelSize.Width * _markerInset) - size / 2;
            int top = (int)(panelSize.Height * _markerInset) - size / 2;
            int right = (int)(panelSize.Width * (1 - _markerInset)) - size / 2;
            int bottom = (int)(panelSize.Height * (1 - _markerInset)) - size / 2;
            return new FourPoints<Rectangle>(new Rectangle(left, top, size, size), new Rectangle(right, top, size, size), new Rectangle(right, bottom, size, size), new Rectangle(left, bottom, size, size));
        }

        /// <summary>
        /// 画像から4つのマーカーを見つける
        /// </summary>
        /// <param name="image">グレースケール画像</param>
        /// <returns>マーカーの中心(左上, 右上, 右下, 左下の順)。4つ見つからなければ null</returns>
        public static FourPoints<Point2f> DetectMarkers(Mat image)
        {
            if (image == null) { throw new ArgumentNullException(nameof(image)); }
            using (var blurred = new Mat())
            using (var binary = new Mat())
            {
                // Blurring thins out pixel noise before thresholding; with Otsu the threshold
                // comes from the histogram, so the 0 passed here is ignored.
                Cv2.GaussianBlur(image, blurred, new OpenCvSharp.Size(5, 5), 0);
                Cv2.Threshold(blurred, binary, 0, 255, ThresholdTypes.Binary | ThresholdTypes.Otsu);
                Cv2.FindContours(binary, out OpenCvSharp.Point[][] contours, out HierarchyIndex[] _, RetrievalModes.External, ContourApproximationModes.ApproxNone);

                // M00 of a contour's moments is its area, so a 6000x4000 image needs 2400 square
                // pixels and smaller blobs are dropped as noise.
                double minimumArea = image.Width * image.Height * _minimumMarkerArea;
                Point2f[] centers = contours.Select(b => Cv2.Moments(b))
                    .Where(b => b.M00 >= minimumArea)
                    .Select(b => new Point2f((float)(b.M10 / b.M00), (float)(b.M01 / b.M00)))
                    .ToArray();
                // A merged pair, a missed marker or an extra bright spot that passes the area
                // filter all give null instead of a guessed assignment.
                if (centers.Length != 4)
                {
                    return null;
                }
                // 左上は x+y が最小、右下は最大、右上は x-y が最大、左下は最小
                return new FourPoints<Point2f>(
                    centers.OrderBy(b => b.X + b.Y).First(),
                    centers.OrderBy(b => b.X - b.Y).Last(),
                    centers.OrderBy(b => b.X + b.Y).Last(),
                    centers.OrderBy(b => b.X - b.Y).First());
            }
        }

        /// <summary>
        /// マーカーを投影して撮影し、カメラ座標からパネル座標へのホモグラフィを求める。
        /// 他のプロジェクターは黒画面にしておくこと。終了後、このプロジェクターは黒画面に戻す
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        /// <param name="camera">カメラ</param>
        /// <param name="progressReport">進捗</param>
        /// <param name="ct">中断トークン</param>
        /// <returns>3x3 のホモグラフィ行列(呼び出し側で Dispose する)</returns>
        /// <exception cref="AutoAlignmentException">マーカーが見つからない</exception>
        public async Task<Mat> Execute(Projector projector, ICamera camera, ProgressReport progressReport, CancellationToken ct)
        {
            if (projector == null) { throw new ArgumentNullException(nameof(projector)); }
            if (progressReport == null) { throw new ArgumentNullException(nameof(progressReport)); }

            FourPoints<Rectangle> markers = GetMarkerRectangles(projector.PanelSize);
            progressReport.Update(0, projector.ToString() + " マーカーを投影します。");
            _testPatternProjection.FillScreen(projector, Color.Black);
            projector.DrawPattern.FillRectangle(markers.ToArray(), Color.White, true);
            projector.DrawPattern.Flip();

            Mat image;
            try
            {
                image = await _cameraManager.CaptureImageAsync(camera, ct).ConfigureAwait(false);
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so the projector is back to
                // black whether or not the capture completes.
                _testPatternProjection.FillScreen(projector, Color.Black);
                projector.DrawPattern.Flip();
            }
            progressReport.Update(50, projector.ToString() + " マーカーを検出します。");

            using (image)
            {
                FourPoints<Point2f> detected = DetectMarkers(image);
                if (detected == null)
                {
                    throw new AutoAlignmentException(projector, LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
                }
                // Panel targets are the square centres placed on pixel centres: 165 + (54 - 1) / 2
                // = 191.5 for the example above. Their order matches the detected points, which
                // GetPerspectiveTransform pairs by index.
                Point2f[] panelPoints = markers.ToArray().Select(b => new Point2f(b.X + (b.Width - 1) / 2f, b.Y + (b.Height - 1) / 2f)).ToArray();
                // Camera points are the source and panel points the destination, so the matrix
                // maps camera to panel.
                Mat homography = Cv2.GetPerspectiveTransform(detected.ToArray(), panelPoints);
                progressReport.Update(100, projector.ToString() + " ホモグラフィを求めました。");
                return homography;
            }
        }
    }
}
