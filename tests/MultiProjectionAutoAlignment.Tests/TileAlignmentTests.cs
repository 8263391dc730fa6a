using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Tests.Support;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using OpenCvSharp;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// Two stand-in projectors on 127.0.6.2 (left) and 127.0.6.3 (right), shared by the tests of this class.
    /// </summary>
    public sealed class TileStandIns : IDisposable
    {
        public StandInProjector[] StandIns { get; } = { StandInProjector.Start(IPAddress.Parse("127.0.6.2")), StandInProjector.Start(IPAddress.Parse("127.0.6.3")) };

        public void Dispose() => Array.ForEach(StandIns, b => b.Dispose());
    }

    public class TileAlignmentTests : IClassFixture<TileStandIns>
    {
        private static readonly Size Panel = new Size(1920, 1200), CameraSize = new Size(1280, 800);
        /// <summary> Panel to camera: the left projector, and the right one, skewed, overlapping it by about 110 camera pixels. </summary>
        private static readonly Mat[] ToCamera = { Perspective(100, 200, 700, 200, 700, 560, 100, 560), Perspective(590, 210, 1190, 205, 1195, 570, 585, 565) };
        /// <summary> The whole tiled picture, in camera coordinates. </summary>
        private static readonly FourPoints<System.Drawing.Point> Target = new FourPoints<System.Drawing.Point>(
            new System.Drawing.Point(120, 230), new System.Drawing.Point(1160, 230), new System.Drawing.Point(1160, 540), new System.Drawing.Point(120, 540));

        private readonly StandInProjector[] _standIns;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "tile-alignment-tests");

        public TileAlignmentTests(TileStandIns standIns)
        {
            TestLanguageResource.Install();
            _standIns = standIns.StandIns;
            Directory.CreateDirectory(_folder);
        }

        [Fact]
        public void TileRunBlendsAndKeystonesEachProjectorIntoItsShareOfTheTargetAndSavesTheTileFile()
        {
            Projector[] projectors = FindProjectors();
            var manager = new ReadjustmentManager();
            using (AutoAlignmentContext context = RunTile(projectors))
            {
                AutoTileAdjustment tile = context.AutoTileAdjustment;
                FourPoints<System.Drawing.Point> moved = tile.CalcNewPosition(SelectedCornerPosition.TopLeft, FourDirectionType.Right, 10);
                Assert.Equal(tile.GetSpecifiedPosition().TopLeft.X + 10, moved.TopLeft.X);
                // A corner outside what the left projector's picture reaches: refused.
                Assert.Null(tile.FourCornerPointClicked(SelectedCornerPosition.TopLeft, new System.Drawing.Point(0, 0)));
                tile.SetSpecifiedPosition(Target);
                tile.ApplyFourCornerKeystone();
            }

            // 1920 panel pixels each, 200 of them shared: the left picture ends 1919/3639 of the way
            // across the target, the right one starts 1720/3639 of the way.
            AssertPicture(_standIns[0], ToCamera[0], 0, 1919 / 3639f, "0", "200");
            AssertPicture(_standIns[1], ToCamera[1], 1720 / 3639f, 1, "200", "0");
            Assert.All(_standIns, b => Assert.Equal("OFF", b.Values["TPTN"]));

            ReadjustmentSettingInformation saved = manager.LoadTileReadjustFile();
            Assert.Equal(AutoAlignmentMode.Tile, saved.AdjustMode);
            Assert.Equal((1, 2, 200, 0), (saved.TileLayoutRow, saved.TileLayoutColumn, saved.HorizontalEdgeBlendWidth, saved.VerticalEdgeBlendWidth));
            Assert.Equal(new[] { "SA006002:0", "SA006003:1" }, saved.Projectors.Select(b => b.SerialNumber + ":" + b.TileLayoutColumnIndex).OrderBy(b => b));
            Assert.Equal(Target.ToArray(), saved.GetMarkerPositions().ToArray());
        }

        [Fact]
        public void QuittingPartWayRestoresWhatTheTileBackupStored()
        {
            string[] keys = { "INPUT", "EB", "EB_L_WD", "EB_R_WD", "EB_U_WD", "EB_D_WD", "IMAGE", "SHARP", "DCONT", "KSSW", "4CNR", "TPTN" };
            _standIns[1].Values["KSSW"] = "4CNR";
            _standIns[1].Values["4CNR"] = "10,5,-10,5,-10,-5,10,-5";
            string[][] before = _standIns.Select(b => keys.Select(k => b.Values[k]).ToArray()).ToArray();

            using (AutoAlignmentContext context = RunTile(FindProjectors()))
            {
                Assert.Equal("ON", _standIns[1].Values["EB"]);
                context.ProjectorParameterRepair.RestoreParameterAtExit(new ProgressReport(0, 100, new Progress<int>()), CancellationToken.None);
            }

            Assert.Equal(before, _standIns.Select(b => keys.Select(k => b.Values[k]).ToArray()).ToArray());
        }

        [Fact]
        public void EdgeBlendWidthCheckRefusesAWidthAProjectorRejectsAndLeavesTheWidthsAsTheyWere()
        {
            Projector[] projectors = FindProjectors();
            string[] keys = { "EB", "EB_L_WD", "EB_R_WD", "EB_U_WD", "EB_D_WD" };
            string[][] before = _standIns.Select(b => keys.Select(k => b.Values[k]).ToArray()).ToArray();
            var check = new EdgeBlendWidthCheck();

            Assert.True(check.InquiryEdgeBlendWidth(projectors, 200, 100));
            Assert.False(check.InquiryEdgeBlendWidth(projectors, 1500, 100));
            Assert.Equal(before, _standIns.Select(b => keys.Select(k => b.Values[k]).ToArray()).ToArray());
        }

        /// <summary>
        /// A tile run of the two projectors laid out 1 x 2 with a horizontal blend width of 200, through the
        /// context as the alignment window builds it.
        /// </summary>
        private AutoAlignmentContext RunTile(Projector[] projectors)
        {
            FileCamera camera = FileCamera.CreateCameraForTest();
            Array.ForEach(Pictures(), camera.AddImage);
            var context = new AutoAlignmentContext(new ReadjustmentSettingInformation(AutoAlignmentMode.Tile), new DialogHelper(Dispatcher.CurrentDispatcher));
            AutoTileAdjustment tile = context.AutoTileAdjustment;
            Assert.Same(tile, context.AutoAdjuster);
            tile.ProjectorPositions = new Dictionary<Projector, TileLayoutRowColumn> { [projectors[0]] = new TileLayoutRowColumn(0, 0), [projectors[1]] = new TileLayoutRowColumn(0, 1) };
            tile.TileLayoutRow = 1;
            tile.TileLayoutColumn = 2;
            tile.HorizontalEdgeBlendWidth = 200;
            context.AutoAdjuster.ExecuteAutoAdjustment(camera, projectors, null, new Progress<int>(), CancellationToken.None);
            return context;
        }

        private Projector[] FindProjectors()
        {
            return _standIns.Select(b =>
            {
                Projector projector = DetectProjector.Instance.SearchProjectorByIPAddress(b.Address);
                projector.FetchStartupWebApiInfo();
                return projector;
            }).ToArray();
        }

        private static Mat Perspective(params float[] xy)
        {
            var corners = new[] { new Point2f(0, 0), new Point2f(Panel.Width - 1, 0), new Point2f(Panel.Width - 1, Panel.Height - 1), new Point2f(0, Panel.Height - 1) };
            return Cv2.GetPerspectiveTransform(corners, Enumerable.Range(0, 4).Select(i => new Point2f(xy[2 * i], xy[2 * i + 1])));
        }

        /// <summary>
        /// The pictures a tile run takes, in order: the image size, the exposure, then each projector's markers.
        /// </summary>
        private string[] Pictures()
        {
            var pictures = new List<Mat>();
            using (var white = new Mat(Panel.Height, Panel.Width, MatType.CV_8UC1, Scalar.All(180)))
            using (var markers = new Mat(Panel.Height, Panel.Width, MatType.CV_8UC1, Scalar.All(0)))
            {
                foreach (System.Drawing.Rectangle b in CalcHomographyByMarker.GetMarkerRectangles(new System.Drawing.Size(Panel.Width, Panel.Height)).ToArray())
                {
                    Cv2.Rectangle(markers, new Rect(b.X, b.Y, b.Width, b.Height), Scalar.All(255), -1);
                }
                pictures.Add(Warp(white, ToCamera[0]));
                pictures.Add(Warp(white, ToCamera[0]));
                pictures.AddRange(ToCamera.Select(b => Warp(markers, b)));
            }
            return pictures.Select((b, i) =>
            {
                string path = Path.Combine(_folder, $"tile{i:D2}.png");
                Cv2.ImWrite(path, b);
                b.Dispose();
                return path;
            }).ToArray();
        }

        private static Mat Warp(Mat panel, Mat toCamera)
        {
            var picture = new Mat();
            Cv2.WarpPerspective(panel, picture, toCamera, CameraSize);
            return picture;
        }

        /// <summary>
        /// The stand-in blends its left and right edges by the given widths and holds the four-corner keystone
        /// that puts its picture on the target between the fractions <paramref name="from"/> and <paramref name="to"/>
        /// of the target's width, within 3 pixels.
        /// </summary>
        private static void AssertPicture(StandInProjector standIn, Mat toCamera, float from, float to, string left, string right)
        {
            Assert.Equal(new[] { "ON", left, right, "0", "0" }, new[] { "EB", "EB_L_WD", "EB_R_WD", "EB_U_WD", "EB_D_WD" }.Select(k => standIn.Values[k]));
            float x0 = Target.TopLeft.X + (Target.TopRight.X - Target.TopLeft.X) * from, x1 = Target.TopLeft.X + (Target.TopRight.X - Target.TopLeft.X) * to;
            var onCamera = new[] { new Point2f(x0, Target.TopLeft.Y), new Point2f(x1, Target.TopLeft.Y), new Point2f(x1, Target.BottomLeft.Y), new Point2f(x0, Target.BottomLeft.Y) };
            using (Mat fromCamera = toCamera.Inv())
            {
                Point2f[] onPanel = Cv2.PerspectiveTransform(onCamera, fromCamera);
                float[] corners = { 0, 0, Panel.Width - 1, 0, Panel.Width - 1, Panel.Height - 1, 0, Panel.Height - 1 };
                int[] actual = standIn.Values["4CNR"].Split(',').Select(int.Parse).ToArray();
                for (int i = 0; i < 8; i++)
                {
                    float expected = (i % 2 == 0 ? onPanel[i / 2].X : onPanel[i / 2].Y) - corners[i];
                    Assert.True(Math.Abs(expected - actual[i]) <= 3, $"{standIn.Address} {i}: {expected} <> {actual[i]}");
                }
            }
        }
    }
}
