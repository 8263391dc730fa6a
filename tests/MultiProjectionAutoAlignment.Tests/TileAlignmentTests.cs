using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Two stand-in projectors on 127.0.6.2 (left) and 127.0.6.3 (right), shared by the tests of this class.
    /// </summary>
    public sealed class TileStandIns : StandInFixture
    {
        public TileStandIns() : base("127.0.6.2", "127.0.6.3") { }
    }

    public class TileAlignmentTests : IClassFixture<TileStandIns>
    {
        /// <summary> Panel to camera: the left projector, and the right one, skewed, overlapping it by about 110 camera pixels. </summary>
        private static readonly Mat[] ToCamera = { TestPictures.ToCamera(100, 200, 700, 200, 700, 560, 100, 560), TestPictures.ToCamera(590, 210, 1190, 205, 1195, 570, 585, 565) };
        /// <summary> The whole tiled picture, in camera coordinates. </summary>
        private static readonly FourPoints<System.Drawing.Point> Target = new FourPoints<System.Drawing.Point>(
            new System.Drawing.Point(120, 230), new System.Drawing.Point(1160, 230), new System.Drawing.Point(1160, 540), new System.Drawing.Point(120, 540));

        private readonly TileStandIns _fixture;
        private readonly StandInProjector[] _standIns;

        public TileAlignmentTests(TileStandIns standIns)
        {
            TestLanguageResource.Install();
            _fixture = standIns;
            _standIns = standIns.StandIns;
        }

        [Fact]
        public void TileRunBlendsAndKeystonesEachProjectorIntoItsShareOfTheTargetAndSavesTheTileFile()
        {
            Projector[] projectors = _fixture.FindProjectors();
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
        public void EdgeBlendWidthCheckRefusesAWidthAProjectorRejectsAndLeavesTheWidthsAsTheyWere()
        {
            Projector[] projectors = _fixture.FindProjectors();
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
            Array.ForEach(TestPictures.AlignmentRun(_fixture.Folder, 2, ToCamera), camera.AddImage);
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
            TestPictures.AssertKeystone(standIn, toCamera, onCamera);
        }
    }
}
