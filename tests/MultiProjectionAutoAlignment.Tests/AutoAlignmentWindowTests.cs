using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Tests.Support;
using MultiProjectionAutoAlignment.ViewModels;
using OpenCvSharp;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// The auto-alignment window's view model, driven as its pages drive it, with stand-in projectors on
    /// 127.0.10.2 (reference) and 127.0.10.3 and the file camera.
    /// </summary>
    public class AutoAlignmentWindowTests
    {
        public AutoAlignmentWindowTests()
        {
            // xUnit builds a new instance for every test, so this runs before each one; the
            // warning assertions compare against LanguageResource strings.
            TestLanguageResource.Install();
        }

        [Fact]
        public async Task ReferenceAlignmentFromTheWindowAlignsTheSecondProjectorAndSavesTheStackFile()
        {
            var dialog = new RecordingDialogHelper();
            using (var reference = StandInProjector.Start(IPAddress.Parse("127.0.10.2")))
            using (var second = StandInProjector.Start(IPAddress.Parse("127.0.10.3")))
            using (var viewModel = new AutoAlignmentWindowViewModel(new ReadjustmentSettingInformation(AutoAlignmentMode.StackFourCorner), dialog))
            {
                // Switches the window from the four-corner mode it was built with; the saved file
                // is later expected to hold StackSpecified.
                viewModel.StackSpecifiedCommand.Execute();
                // Blocks until both serials have enabled rows, or throws TimeoutException.
                ProjectorInfoForAutoAlignment[] rows = Detect(viewModel, "SA010002", "SA010003");
                Array.ForEach(rows, b => b.Checked = true);
                viewModel.ReferenceProjector = rows[0];
                // The pictures the run takes: the exposure, then each projector's markers (the second seen 20 px to the right).
                SelectFileCamera(viewModel, 1, ToCamera(0), ToCamera(20));

                // The run is awaited to completion before FinishCommand, whose effects are checked
                // below: the projector values and the stack file on disk.
                await viewModel.ExecuteCommandExecuteAsync();
                viewModel.FinishCommand.Execute();

                Assert.Empty(dialog.Warnings);
                // The reference is expected to keep all eight corner values at zero.
                Assert.Equal("0,0,0,0,0,0,0,0", reference.Values["4CNR"]);
                int[] keystone = second.Values["4CNR"].Split(',').Select(int.Parse).ToArray();
                // Even indices take the first value of each pair. At half size the 20 camera px
                // shift is 40 panel px, so each corner should move about -40, within ±3.
                Assert.All(keystone.Where((b, i) => i % 2 == 0), x => Assert.InRange(x, -43, -37));
                ReadjustmentSettingInformation saved = new ReadjustmentManager().LoadStackReadjustFile();
                Assert.Equal(AutoAlignmentMode.StackSpecified, saved.AdjustMode);
                Assert.Equal("SA010002", saved.ReferenceProjector);
                // Sorted so the check does not depend on the order rows were saved in.
                Assert.Equal(new[] { "SA010002", "SA010003" }, saved.Projectors.Select(b => b.SerialNumber).OrderBy(b => b));
            }
        }

        [Theory]
        [InlineData(AutoAlignmentMode.Tile)]
        [InlineData(AutoAlignmentMode.StackFourCorner)]
        public async Task QuittingAFailedRunGivesTheProjectorsBackWhatTheyHeldBefore(AutoAlignmentMode mode)
        {
            string[] keys = { "INPUT", "EB", "EB_L_WD", "EB_R_WD", "EB_U_WD", "EB_D_WD", "IMAGE", "SHARP", "DCONT", "KSSW", "HKS", "VKS", "4CNR", "TPTN" };
            var dialog = new RecordingDialogHelper();
            using (var first = StandInProjector.Start(IPAddress.Parse("127.0.10.2")))
            using (var second = StandInProjector.Start(IPAddress.Parse("127.0.10.3")))
            using (var viewModel = new AutoAlignmentWindowViewModel(new ReadjustmentSettingInformation(mode), dialog))
            {
                StandInProjector[] standIns = { first, second };
                // Distinct values on each projector, so a restore can be told apart from whatever
                // the run writes.
                first.Values["KSSW"] = "4CNR";
                first.Values["4CNR"] = "12,-8,-6,4,-10,-6,8,10";
                second.Values["KSSW"] = "KSTN";
                second.Values["HKS"] = "5";
                second.Values["VKS"] = "-7";
                second.Values["EB"] = "ON";
                second.Values["EB_L_WD"] = "40";
                second.Values["EB_U_WD"] = "25";
                Func<string[][]> values = () => standIns.Select(b => keys.Select(k => b.Values[k]).ToArray()).ToArray();
                string[][] before = values();

                if (mode == AutoAlignmentMode.StackFourCorner)
                {
                    // Selects four-corner as its page would; Tile needs no command here.
                    viewModel.StackFourCornerCommand.Execute();
                }
                ProjectorInfoForAutoAlignment[] rows = Detect(viewModel, "SA010002", "SA010003");
                if (mode == AutoAlignmentMode.Tile)
                {
                    // Fills both cells of the layout, then sets the blend width and leaves that
                    // page, as the tile pages require before executing.
                    rows[0].AssignedCell = 1;
                    rows[1].AssignedCell = 2;
                    viewModel.HorizontalEdgeBlendWidth = 300;
                    viewModel.EdgeBlendWidthNextCommand.Execute();
                }
                else
                {
                    Array.ForEach(rows, b => b.Checked = true);
                    viewModel.ReferenceProjector = rows[0];
                }
                // The image size and the exposure, the first projector's markers, then nothing where the second one's should be.
                SelectFileCamera(viewModel, 2, ToCamera(0), ToCamera(2000));

                await Assert.ThrowsAsync<AutoAlignmentException>(() => viewModel.ExecuteCommandExecuteAsync());
                // Proves the failed run did change the projectors, so the later equality shows a
                // restore rather than untouched values.
                Assert.NotEqual(before, values());
                bool closed = false;
                // Subscribed before terminating so the close request is seen when it is raised.
                viewModel.WindowCloseRequest.Raised += (sender, e) => closed = true;
                await viewModel.TerminateCommandExecuteAsync();

                Assert.True(closed);
                Assert.Equal(before, values());
            }
        }

        [Fact]
        public async Task ExecutingWithNoProjectorSelectedWarnsInsteadOfRunning()
        {
            var dialog = new RecordingDialogHelper();
            using (var viewModel = new AutoAlignmentWindowViewModel(new ReadjustmentSettingInformation(AutoAlignmentMode.StackFourCorner), dialog))
            {
                bool progressShown = false;
                viewModel.ProgressWindowRequest.Raised += (sender, e) => progressShown = true;
                viewModel.StackSpecifiedCommand.Execute();

                await viewModel.ExecuteCommandExecuteAsync();

                Assert.Equal(new[] { LanguageResource.Instance.SelectProjectorForStackPageText_NotSelectProjectorWarnMessage }, dialog.Warnings);
                // The progress window never opens, showing the warning came before any alignment
                // work.
                Assert.False(progressShown);
            }
        }

        [Fact]
        public void TileLayoutShowsEachProjectorItsPositionAndNeedsEveryPositionAssigned()
        {
            var dialog = new RecordingDialogHelper();
            using (var left = StandInProjector.Start(IPAddress.Parse("127.0.10.2")))
            using (var right = StandInProjector.Start(IPAddress.Parse("127.0.10.3")))
            using (var viewModel = new AutoAlignmentWindowViewModel(new ReadjustmentSettingInformation(AutoAlignmentMode.Tile), dialog))
            {
                bool next = false;
                viewModel.GoToEdgeBlendWidthPageRequest.Raised += (sender, e) => next = true;
                ProjectorInfoForAutoAlignment[] rows = Detect(viewModel, "SA010002", "SA010003");

                // The default layout is 1 x 2: with both projectors on the right, the left position is empty.
                rows[0].AssignedCell = 2;
                rows[1].AssignedCell = 2;
                // Refused: the warning is recorded and the edge-blend page is not requested.
                viewModel.TileLayoutNextCommand.Execute();
                Assert.Equal(new[] { LanguageResource.Instance.TileLayoutPageText_NotSelectProjectorWarnMessage }, dialog.Warnings);
                Assert.False(next);

                // Now cells 1 and 2 are both taken, so the same command proceeds.
                rows[0].AssignedCell = 1;
                viewModel.TileLayoutNextCommand.Execute();
                Assert.True(next);
                Assert.Contains(left.Shown, b => b.Path == "/v1/message" && (string)b.Data["message"] == "1");
                Assert.Contains(right.Shown, b => b.Path == "/v1/message" && (string)b.Data["message"] == "2");
            }
        }

        /// <summary>
        /// Searches the projectors as the page's search button does (again each second until all answered) and waits for the rows of the given serials.
        /// </summary>
        private static ProjectorInfoForAutoAlignment[] Detect(AutoAlignmentWindowViewModel viewModel, params string[] serials)
        {
            ProjectorInfoForAutoAlignment[] rows = null;
            // Maps each serial to its row, or null, in the order given, so rows[0] is always the
            // first serial.
            Func<ProjectorInfoForAutoAlignment[]> find = () => serials.Select(s => viewModel.Projectors.ToArray().FirstOrDefault(b => b.Projector.EqualProjectorSerialNumber(s))).ToArray();
            // The action re-runs detection only while some serial is still missing. The condition
            // stores the latest lookup in rows and succeeds once every row exists and is enabled.
            bool found = TestDiscovery.Run("127.0.10.255", () => { if (find().Contains(null)) viewModel.DetectProjectorCommand.Execute(); },
                () => (rows = find()).All(b => b != null && b.IsEnabled));
            // On success rows holds the last lookup made by the condition.
            return found ? rows : throw new TimeoutException("stand-ins not detected");
        }

        /// <summary>
        /// Selects a file camera that returns the pictures of an alignment run (see <see cref="TestPictures.AlignmentRun"/>).
        /// </summary>
        private static void SelectFileCamera(AutoAlignmentWindowViewModel viewModel, int whites, params Mat[] toCamera)
        {
            // One fixed folder under the temp path, created if absent and reused by every call.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "auto-alignment-window-tests")).FullName;
            FileCamera camera = FileCamera.CreateCameraForTest();
            // AlignmentRun writes the pictures for a run with the given number of white pictures
            // and these marker views. They are added in order, the order the camera hands them
            // out.
            Array.ForEach(TestPictures.AlignmentRun(folder, whites, toCamera), camera.AddImage);
            // Added to the collection before selection so the selector holds it as an entry.
            viewModel.CameraSelector.CameraCollection.Add(camera);
            viewModel.CameraSelector.SelectedCamera = camera;
        }

        /// <summary>
        /// Panel to camera: the panel seen at half size from (160 + shift, 100).
        /// </summary>
        private static Mat ToCamera(int shift) => TestPictures.ToCamera(160 + shift, 100, 1120 + shift, 100, 1120 + shift, 700, 160 + shift, 700);
    }
}
