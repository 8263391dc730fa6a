using System;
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
    public sealed class StackStandIns : StandInFixture
    {
        public StackStandIns() : base("127.0.5.2", "127.0.5.3") { }
    }

    public class StackAlignmentTests : IClassFixture<StackStandIns>
    {
        /// <summary> Panel to camera: the reference projector, and the second one shifted and skewed. </summary>
        private static readonly Mat Reference = TestPictures.ToCamera(160, 100, 1120, 100, 1120, 700, 160, 700);
        /// <summary>
        /// Reference maps the 1920x1200 panel onto the axis-aligned camera rectangle 160..1120 by
        /// 100..700, about half scale. Skewed moves each of those corners by 10 to 30 pixels.
        /// </summary>
        private static readonly Mat Skewed = TestPictures.ToCamera(190, 120, 1100, 80, 1140, 690, 170, 720);
        /// <summary>
        /// A second pose of the second projector, also 10 to 30 pixels off Reference at each
        /// corner, so the readjustment's keystone has to differ from the first alignment's.
        /// </summary>
        private static readonly Mat SkewedAgain = TestPictures.ToCamera(140, 90, 1130, 110, 1090, 720, 150, 690);

        private readonly StackStandIns _fixture;
        private readonly StandInProjector[] _standIns;
        private readonly string _folder;

        public StackAlignmentTests(StackStandIns standIns)
        {
            // Installs the XML-backed language resource before anything looks up a text.
            TestLanguageResource.Install();
            _fixture = standIns;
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
            Projector[] projectors = _fixture.FindProjectors();
            FileCamera camera = FileCamera.CreateCameraForTest();
            // Queues one white picture and then one marker picture per projector, three files in
            // all, in the order the run takes them.
            foreach (string picture in TestPictures.AlignmentRun(_folder, 1, Reference, Skewed))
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
            TestPictures.AssertKeystone(_standIns[1], Skewed, OnCamera(CalcKeystoneParameter.GetPanelCorners(projectors[0])));
            Assert.All(_standIns, b => Assert.Equal("OFF", b.Values["TPTN"]));
            Assert.All(_standIns, b => Assert.False(b.WebFunctions[0x7887]));

            // The unattended readjustment reads the file just saved and takes the pictures from the camera folder.
            var readjustment = new AutoStackReadjustment(DetectProjector.Instance);
            Assert.True(readjustment.CanExecuteReadjustment());
            // Empties the camera list's pictures folder and writes one white and two marker
            // pictures into it, this time with the second projector at SkewedAgain.
            string[] pictures = TestPictures.AlignmentRun(TestPictures.EmptyPicturesFolder(), 1, Reference, SkewedAgain);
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
                // Deleting the pictures in finally also sets up the failing run below, which must
                // find none.
                Array.ForEach(pictures, File.Delete);
            }
            Assert.Equal("0,0,0,0,0,0,0,0", _standIns[0].Values["4CNR"]);
            TestPictures.AssertKeystone(_standIns[1], SkewedAgain, OnCamera(CalcKeystoneParameter.GetPanelCorners(projectors[0])));

            // With no pictures left the run fails after the projectors were switched: they are given back all the same.
            using (new EdsdkInitializer())
            {
                Assert.ThrowsAny<Exception>(() => readjustment.ExecuteAutoAdjustment(new Progress<int>(), CancellationToken.None));
            }
            Assert.All(_standIns, b => Assert.Equal("OFF", b.Values["TPTN"]));
            Assert.All(_standIns, b => Assert.False(b.WebFunctions[0x7887]));
        }

        [Fact]
        public void ReadjustmentStopsBeforeAnyChangeWhenAProjectorIsMissing()
        {
            Projector reference = _fixture.FindProjectors()[0];
            var setting = new ReadjustmentSettingInformation();
            setting.InitStackSpecified();
            setting.ReferenceProjector = reference.ProjectorSerialNumber;
            setting.Camera.SerialNumber = "FILECAMERA001";
            setting.Projectors.Add(new ReadjustmentProjectorInfo(reference.ProjectorSerialNumber, reference.ProjectorIPAddress));
            setting.Projectors.Add(new ReadjustmentProjectorInfo("SA005009", IPAddress.Parse("127.0.5.9")));
            // Writes the readjust file this test needs instead of relying on a file another test
            // may have left.
            new ReadjustmentManager().SaveReadjustFile(setting);
            string before = string.Join(";", _standIns[0].Values.OrderBy(b => b.Key).Select(b => b.Key + "=" + b.Value));

            Assert.Throws<AutoAlignmentException>(() => new AutoStackReadjustment(DetectProjector.Instance).ExecuteAutoAdjustment(new Progress<int>(), CancellationToken.None));
            // An identical snapshot shows that nothing on the reference was written before the
            // failure.
            Assert.Equal(before, string.Join(";", _standIns[0].Values.OrderBy(b => b.Key).Select(b => b.Key + "=" + b.Value)));
        }

        [Fact]
        public void FourCornerRunThenMovedCornerSendsKeystonesForThatQuadrilateralAndSavesTheFile()
        {
            Projector[] projectors = _fixture.FindProjectors();
            FileCamera camera = FileCamera.CreateCameraForTest();
            // This run starts with two white pictures, followed by the reference and skewed marker
            // pictures.
            foreach (string picture in TestPictures.AlignmentRun(_folder, 2, Reference, Skewed))
            {
                camera.AddImage(picture);
            }
            var manager = new ReadjustmentManager();
            using (var context = new AutoAlignmentContext(new ReadjustmentSettingInformation(), new DialogHelper(Dispatcher.CurrentDispatcher)))
            {
                AutoStackFourCornerAdjustment adjuster = context.AutoStackFourCornerAdjustment;
                // No reference projector is given, and the four-corner calls that follow work on
                // the adjuster taken from this same context.
                context.AutoAdjuster.ExecuteAutoAdjustment(camera, projectors, null, new Progress<int>(), CancellationToken.None);
                // The expected result moves only the top-left X, by 10 from the current specified
                // position; a corner at X 300, for example, becomes 310.
                FourPoints<System.Drawing.Point> moved = adjuster.CalcNewPosition(SelectedCornerPosition.TopLeft, FourDirectionType.Right, 10);
                Assert.Equal(adjuster.GetSpecifiedPosition().TopLeft.X + 10, moved.TopLeft.X);
                // Pulled far outside the area that every projector reaches: refused.
                Assert.Null(adjuster.FourCornerPointClicked(SelectedCornerPosition.TopLeft, new System.Drawing.Point(0, 0)));
                adjuster.SetSpecifiedPosition(moved);
                adjuster.ApplyFourCornerKeystone();
            }

            var corners = new FourPoints<Point2f>(manager.LoadStackReadjustFile().GetMarkerPositions().ToArray().Select(b => new Point2f(b.X, b.Y)));
            Assert.Equal(AutoAlignmentMode.StackFourCorner, manager.LoadStackReadjustFile().AdjustMode);
            TestPictures.AssertKeystone(_standIns[0], Reference, OnCamera(corners));
            TestPictures.AssertKeystone(_standIns[1], Skewed, OnCamera(corners));
            Assert.All(_standIns, b => Assert.Equal("OFF", b.Values["TPTN"]));
        }

        [Fact]
        public void KeystoneResetLeavesAProjectorWhoseKeystoneModeCannotBeRead()
        {
            Projector[] projectors = _fixture.FindProjectors();
            _standIns[1].Values.TryRemove("KSSW", out _);
            _standIns[1].Values["4CNR"] = "1,2,3,4,5,6,7,8";

            new KeystoneControl().KeystoneParamKeepAndReset(projectors, projectors[0]);
            Assert.Equal("1,2,3,4,5,6,7,8", _standIns[1].Values["4CNR"]);
        }

        [Fact]
        public void KeystoneMovesThePanelCornersOntoTheCameraPoints()
        {
            var projector = new Projector(IPAddress.Loopback);
            // Gives the loopback projector the test panel size, so its panel corners fit the
            // transform Reference was built from.
            projector.DebugSetPanelSize(TestPictures.Panel.Width, TestPictures.Panel.Height);
            using (Mat cameraToPanel = Reference.Inv())
            {
                // The reference's panel corners seen in the camera, shifted 20 px right and 10 px down on the panel.
                var targets = new FourPoints<Point2f>(Cv2.PerspectiveTransform(CalcKeystoneParameter.GetPanelCorners(projector).ToArray().Select(b => new Point2f(b.X + 20, b.Y + 10)), Reference));
                // Each corner is shifted on the panel by (20, 10), carried into the camera by
                // Reference, and mapped back through the inverse. Every corner offset therefore
                // comes out as 20 in X and 10 in Y.
                FourCornerKeystone keystone = new CalcKeystoneParameter().Execute(cameraToPanel, projector, targets);
                Assert.Equal(new FourCornerKeystone(new[] { 20, 10, 20, 10, 20, 10, 20, 10 }), keystone);
            }
        }

        [Fact]
        public void MarkerDetectionFindsTheProjectedMarkersOrNone()
        {
            // Index 1 is the marker picture, because index 0 is the single white one.
            using (Mat picture = Cv2.ImRead(TestPictures.AlignmentRun(_folder, 1, Skewed)[1], ImreadModes.Grayscale))
            using (var black = new Mat(TestPictures.Camera.Height, TestPictures.Camera.Width, MatType.CV_8UC1, Scalar.All(0)))
            {
                // Each expected point is a marker rectangle's pixel centre, for example X 100 with
                // Width 21 gives 110, mapped into the camera through Skewed.
                Point2f[] expected = Cv2.PerspectiveTransform(CalcHomographyByMarker.GetMarkerRectangles(new System.Drawing.Size(TestPictures.Panel.Width, TestPictures.Panel.Height)).ToArray()
                    .Select(b => new Point2f(b.X + (b.Width - 1) / 2f, b.Y + (b.Height - 1) / 2f)), Skewed);
                Point2f[] found = CalcHomographyByMarker.DetectMarkers(picture).ToArray();
                // Pairs are compared in order, so detection has to return the markers in
                // GetMarkerRectangles order, each within 1.5 camera pixels.
                Assert.All(found.Zip(expected, (a, b) => a.DistanceTo(b)), d => Assert.True(d < 1.5, d.ToString()));
                // An all-black picture yields null rather than an empty sequence.
                Assert.Null(CalcHomographyByMarker.DetectMarkers(black));
            }
        }

        /// <summary>
        /// Where the reference projector's panel points are seen in the camera.
        /// </summary>
        private static Point2f[] OnCamera(FourPoints<Point2f> referencePanelPoints)
        {
            // Only Reference is used, since every keystone check in this class is made in the
            // reference projector's panel frame.
            return Cv2.PerspectiveTransform(referencePanelPoints.ToArray(), Reference);
        }
    }
}
