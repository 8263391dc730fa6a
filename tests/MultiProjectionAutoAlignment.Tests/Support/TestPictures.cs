using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using OpenCvSharp;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests.Support
{
    /// <summary>
    /// Test helper: the camera pictures the tests make for the file camera (a 1920x1200 panel seen by a
    /// 1280x800 camera through a known perspective, or flat colour areas), and the keystone check.
    /// </summary>
    public static class TestPictures
    {
        public static readonly Size Panel = new Size(1920, 1200), Camera = new Size(1280, 800);

        /// <summary>
        /// Panel to camera: the panel corners (TL, TR, BR, BL) seen at the camera points x0, y0, x1, y1, ...
        /// </summary>
        public static Mat ToCamera(params float[] xy)
        {
            return Cv2.GetPerspectiveTransform(PanelCorners(), Enumerable.Range(0, 4).Select(i => new Point2f(xy[2 * i], xy[2 * i + 1])));
        }

        /// <summary>
        /// The pictures an alignment run takes, in order: <paramref name="whites"/> of the white screen as the first
        /// projector shows it (image size, exposure), then each projector's markers; written to the folder.
        /// </summary>
        public static string[] AlignmentRun(string folder, int whites, params Mat[] toCamera)
        {
            var pictures = new List<Mat>();
            using (var white = new Mat(Panel.Height, Panel.Width, MatType.CV_8UC1, Scalar.All(180)))
            using (var markers = new Mat(Panel.Height, Panel.Width, MatType.CV_8UC1, Scalar.All(0)))
            {
                foreach (System.Drawing.Rectangle b in CalcHomographyByMarker.GetMarkerRectangles(new System.Drawing.Size(Panel.Width, Panel.Height)).ToArray())
                {
                    Cv2.Rectangle(markers, new Rect(b.X, b.Y, b.Width, b.Height), Scalar.All(255), -1);
                }
                pictures.AddRange(Enumerable.Range(0, whites).Select(i => Warp(white, toCamera[0])));
                pictures.AddRange(toCamera.Select(b => Warp(markers, b)));
            }
            return pictures.Select((b, i) =>
            {
                string path = Path.Combine(folder, $"picture{i:D2}.png");
                Cv2.ImWrite(path, b);
                b.Dispose();
                return path;
            }).ToArray();
        }

        /// <summary>
        /// A 320x200 colour picture at the ambient level 10 with <paramref name="area"/> lit in <paramref name="color"/> (B, G, R).
        /// </summary>
        public static string Area(string folder, string name, Rect area, Scalar color)
        {
            string path = Path.Combine(folder, name);
            using (var picture = new Mat(200, 320, MatType.CV_8UC3, Scalar.All(10)))
            {
                picture.Rectangle(area, color, -1);
                Cv2.ImWrite(path, picture);
            }
            return path;
        }

        /// <summary>
        /// The camera's pictures folder (ApplicationPicturesDirectory), emptied: the file camera of the camera list replays it.
        /// </summary>
        public static string EmptyPicturesFolder()
        {
            var directory = new ApplicationPicturesDirectory();
            string folder = Path.GetDirectoryName(directory.CreateImageFileName(ImageFormat.Jpeg));
            Array.ForEach(directory.SearchPictures(), File.Delete);
            return folder;
        }

        /// <summary>
        /// The stand-in holds the four-corner keystone that puts its panel corners on the camera points
        /// <paramref name="onCamera"/> (TL, TR, BR, BL) of a projector seen through <paramref name="toCamera"/>, within 3 pixels.
        /// </summary>
        public static void AssertKeystone(StandInProjector standIn, Mat toCamera, Point2f[] onCamera)
        {
            using (Mat fromCamera = toCamera.Inv())
            {
                Point2f[] onPanel = Cv2.PerspectiveTransform(onCamera, fromCamera);
                Point2f[] corners = PanelCorners();
                int[] actual = standIn.Values["4CNR"].Split(',').Select(int.Parse).ToArray();
                for (int i = 0; i < 8; i++)
                {
                    float expected = i % 2 == 0 ? onPanel[i / 2].X - corners[i / 2].X : onPanel[i / 2].Y - corners[i / 2].Y;
                    Assert.True(Math.Abs(expected - actual[i]) <= 3, $"{standIn.Address} {i}: {expected} <> {actual[i]}");
                }
            }
        }

        private static Mat Warp(Mat panel, Mat toCamera)
        {
            var picture = new Mat();
            Cv2.WarpPerspective(panel, picture, toCamera, Camera);
            return picture;
        }

        private static Point2f[] PanelCorners() =>
            new[] { new Point2f(0, 0), new Point2f(Panel.Width - 1, 0), new Point2f(Panel.Width - 1, Panel.Height - 1), new Point2f(0, Panel.Height - 1) };
    }
}
