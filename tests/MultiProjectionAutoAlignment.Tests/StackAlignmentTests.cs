using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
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
using MultiProjectionAutoAlignment.ViewModels;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using OpenCvSharp;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// Two stand-in projectors on 127.0.5.2 (reference) and 127.0.5.3, and a folder for the test camera's
    /// pictures, shared by the tests of this class.
    /// </summary>
    public sealed class StackStandIns : IDisposable
    {
        public StandInProjector[] StandIns { get; } = { StandInProjector.Start(IPAddress.Parse("127.0.5.2")), StandInProjector.Start(IPAddress.Parse("127.0.5.3")) };

        public string Folder { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Array.ForEach(StandIns, b => b.Dispose());
            Directory.Delete(Folder, true);
        }
    }

    public class StackAlignmentTests : IClassFixture<StackStandIns>
    {
        private static readonly Size Panel = new Size(1920, 1200), CameraSize = new Size(1280, 800);
        /// <summary> Panel to camera: the reference projector, and the second one shifted and skewed. </summary>
        private static readonly Mat Reference = ToCamera(160, 100, 1120, 100, 1120, 700, 160, 700);
        private static readonly Mat Skewed = ToCamera(190, 120, 1100, 80, 1140, 690, 170, 720);
        private static readonly Mat SkewedAgain = ToCamera(140, 90, 1130, 110, 1090, 720, 150, 690);

        private readonly StandInProjector[] _standIns;
        private readonly string _folder;

        public StackAlignmentTests(StackStandIns standIns)
        {
            TestLanguageResource.Install();
            _standIns = standIns.StandIns;
            _folder = standIns.Folder;
            foreach (StandInProjector standIn in _standIns)
            {
                standIn.Values["4CNR"] = "0,0,0,0,0,0,0,0";
                standIn.Values["KSSW"] = "OFF";
            }
        }

        [Fact]
        public void ReferenceAlignmentMovesTheSecondProjectorOntoTheReferenceAndTheReadjustmentAlignsAgain()
        {
            Projector[] projectors = FindProjectors();
            FileCamera camera = FileCamera.CreateCameraForTest();
            foreach (string picture in Pictures(_folder, false, Reference, Skewed))
            {
                camera.AddImage(picture);
            }
            var setting = new ReadjustmentSettingInformation();
            setting.InitStackSpecified();
            using (var context = new AutoAlignmentContext(setting, new DialogHelper(Dispatcher.CurrentDispatcher)))
            {
                context.AutoAdjuster.ExecuteAutoAdjustment(camera, projectors, projectors[0], new Progress<int>(), CancellationToken.None);
                context.AutoAdjuster.SaveAdjustmentInformation();
            }

            Assert.Equal("0,0,0,0,0,0,0,0", _standIns[0].Values["4CNR"]);
            AssertKeystone(Skewed, CalcKeystoneParameter.GetPanelCorners(projectors[0]), _standIns[1]);
            Assert.All(_standIns, b => Assert.Equal("OFF", b.Values["TPTN"]));
            Assert.All(_standIns, b => Assert.False(b.WebFunctions[0x7887]));

            // The unattended readjustment reads the file just saved and takes the pictures from the camera folder.
            var readjustment = new AutoStackReadjustment(DetectProjector.Instance);
            Assert.True(readjustment.CanExecuteReadjustment());
            string[] pictures = Pictures(PicturesFolder(), false, Reference, SkewedAgain);
            try
            {
                // As the program starts: the camera SDK (its stand-in) first.
                using (new EdsdkInitializer())
                {
                    readjustment.ExecuteAutoAdjustment(new Progress<int>(), CancellationToken.None);
                }
            }
            finally
            {
                Array.ForEach(pictures, File.Delete);
            }
            Assert.Equal("0,0,0,0,0,0,0,0", _standIns[0].Values["4CNR"]);
            AssertKeystone(SkewedAgain, CalcKeystoneParameter.GetPanelCorners(projectors[0]), _standIns[1]);
        }

        [Fact]
        public void ReadjustmentStopsBeforeAnyChangeWhenAProjectorIsMissing()
        {
            Projector reference = FindProjectors()[0];
            var setting = new ReadjustmentSettingInformation();
            setting.InitStackSpecified();
            setting.ReferenceProjector = reference.ProjectorSerialNumber;
            setting.Camera.SerialNumber = "FILECAMERA001";
            setting.Projectors.Add(new ReadjustmentProjectorInfo(reference.ProjectorSerialNumber, reference.ProjectorIPAddress));
            setting.Projectors.Add(new ReadjustmentProjectorInfo("SA005009", IPAddress.Parse("127.0.5.9")));
            new ReadjustmentManager().SaveReadjustFile(setting);
            string before = string.Join(";", _standIns[0].Values.OrderBy(b => b.Key).Select(b => b.Key + "=" + b.Value));

            Assert.Throws<AutoAlignmentException>(() => new AutoStackReadjustment(DetectProjector.Instance).ExecuteAutoAdjustment(new Progress<int>(), CancellationToken.None));
            Assert.Equal(before, string.Join(";", _standIns[0].Values.OrderBy(b => b.Key).Select(b => b.Key + "=" + b.Value)));
        }

        [Fact]
        public void FourCornerRunThenMovedCornerSendsKeystonesForThatQuadrilateralAndSavesTheFile()
        {
            Projector[] projectors = FindProjectors();
            FileCamera camera = FileCamera.CreateCameraForTest();
            foreach (string picture in Pictures(_folder, true, Reference, Skewed))
            {
                camera.AddImage(picture);
            }
            var manager = new ReadjustmentManager();
            using (var context = new AutoAlignmentContext(new ReadjustmentSettingInformation(), new DialogHelper(Dispatcher.CurrentDispatcher)))
            {
                AutoStackFourCornerAdjustment adjuster = context.AutoStackFourCornerAdjustment;
                context.AutoAdjuster.ExecuteAutoAdjustment(camera, projectors, null, new Progress<int>(), CancellationToken.None);
                FourPoints<System.Drawing.Point> moved = adjuster.CalcNewPosition(SelectedCornerPosition.TopLeft, FourDirectionType.Right, 10);
                Assert.Equal(adjuster.GetSpecifiedPosition().TopLeft.X + 10, moved.TopLeft.X);
                // Pulled far outside the area that every projector reaches: refused.
                Assert.Null(adjuster.FourCornerPointClicked(SelectedCornerPosition.TopLeft, new System.Drawing.Point(0, 0)));
                adjuster.SetSpecifiedPosition(moved);
                adjuster.ApplyFourCornerKeystone();
            }

            var corners = new FourPoints<Point2f>(manager.LoadStackReadjustFile().GetMarkerPositions().ToArray().Select(b => new Point2f(b.X, b.Y)));
            Assert.Equal(AutoAlignmentMode.StackFourCorner, manager.LoadStackReadjustFile().AdjustMode);
            AssertKeystone(Reference, corners, _standIns[0]);
            AssertKeystone(Skewed, corners, _standIns[1]);
            Assert.All(_standIns, b => Assert.Equal("OFF", b.Values["TPTN"]));
        }

        [Fact]
        public void KeystoneMovesThePanelCornersOntoTheCameraPoints()
        {
            var projector = new Projector(IPAddress.Loopback);
            projector.DebugSetPanelSize(Panel.Width, Panel.Height);
            using (Mat cameraToPanel = Reference.Inv())
            {
                // The reference's panel corners seen in the camera, shifted 20 px right and 10 px down on the panel.
                var targets = new FourPoints<Point2f>(Cv2.PerspectiveTransform(CalcKeystoneParameter.GetPanelCorners(projector).ToArray().Select(b => new Point2f(b.X + 20, b.Y + 10)), Reference));
                FourCornerKeystone keystone = new CalcKeystoneParameter().Execute(cameraToPanel, projector, targets);
                Assert.Equal(new FourCornerKeystone(new[] { 20, 10, 20, 10, 20, 10, 20, 10 }), keystone);
            }
        }

        [Fact]
        public void MarkerDetectionFindsTheProjectedMarkersOrNone()
        {
            using (Mat picture = Cv2.ImRead(Pictures(_folder, false, Skewed, Skewed)[1], ImreadModes.Grayscale))
            using (var black = new Mat(CameraSize.Height, CameraSize.Width, MatType.CV_8UC1, Scalar.All(0)))
            {
                Point2f[] expected = Cv2.PerspectiveTransform(CalcHomographyByMarker.GetMarkerRectangles(new System.Drawing.Size(Panel.Width, Panel.Height)).ToArray()
                    .Select(b => new Point2f(b.X + (b.Width - 1) / 2f, b.Y + (b.Height - 1) / 2f)), Skewed);
                Point2f[] found = CalcHomographyByMarker.DetectMarkers(picture).ToArray();
                Assert.All(found.Zip(expected, (a, b) => a.DistanceTo(b)), d => Assert.True(d < 1.5, d.ToString()));
                Assert.Null(CalcHomographyByMarker.DetectMarkers(black));
            }
        }

        /// <summary>
        /// The stand-ins as the program finds them, with their Web API started (panel size read).
        /// </summary>
        private Projector[] FindProjectors()
        {
            return _standIns.Select(b =>
            {
                Projector projector = DetectProjector.Instance.SearchProjectorByIPAddress(b.Address);
                projector.FetchStartupWebApiInfo();
                return projector;
            }).ToArray();
        }

        private static Mat ToCamera(params float[] xy)
        {
            var corners = new[] { new Point2f(0, 0), new Point2f(Panel.Width - 1, 0), new Point2f(Panel.Width - 1, Panel.Height - 1), new Point2f(0, Panel.Height - 1) };
            return Cv2.GetPerspectiveTransform(corners, Enumerable.Range(0, 4).Select(i => new Point2f(xy[2 * i], xy[2 * i + 1])));
        }

        /// <summary>
        /// The pictures a run takes, in order: (the image size,) the exposure (white screens), then each projector's markers.
        /// </summary>
        private static string[] Pictures(string folder, bool withImageSize, params Mat[] projectors)
        {
            var pictures = new List<Mat>();
            using (var white = new Mat(Panel.Height, Panel.Width, MatType.CV_8UC1, Scalar.All(180)))
            {
                pictures.Add(Warp(white, projectors[0]));
            }
            using (var markers = new Mat(Panel.Height, Panel.Width, MatType.CV_8UC1, Scalar.All(0)))
            {
                foreach (System.Drawing.Rectangle b in CalcHomographyByMarker.GetMarkerRectangles(new System.Drawing.Size(Panel.Width, Panel.Height)).ToArray())
                {
                    Cv2.Rectangle(markers, new Rect(b.X, b.Y, b.Width, b.Height), Scalar.All(255), -1);
                }
                pictures.AddRange(projectors.Select(b => Warp(markers, b)));
            }
            if (withImageSize)
            {
                pictures.Insert(0, pictures[0].Clone());
            }
            return pictures.Select((b, i) =>
            {
                string path = Path.Combine(folder, $"stack{i:D2}.png");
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

        private static string PicturesFolder()
        {
            var directory = new ApplicationPicturesDirectory();
            string folder = Path.GetDirectoryName(directory.CreateImageFileName(ImageFormat.Jpeg));
            Array.ForEach(directory.SearchPictures(), File.Delete);
            return folder;
        }

        /// <summary>
        /// The stand-in holds the four-corner keystone that puts its panel corners where the reference
        /// panel points <paramref name="targets"/> are seen, within 3 pixels.
        /// </summary>
        private static void AssertKeystone(Mat toCamera, FourPoints<Point2f> targets, StandInProjector standIn)
        {
            using (Mat fromCamera = toCamera.Inv())
            {
                Point2f[] onPanel = Cv2.PerspectiveTransform(Cv2.PerspectiveTransform(targets.ToArray(), Reference), fromCamera);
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
