/*
 * Drives AutoColorMatchingWindowViewModel the way its pages do, against two projectors answering
 * on loopback addresses, the file camera and the colour engine. The first test runs measurement,
 * adjustment, a tweak and a save in Stack mode. It then opens the saved file in a second view
 * model in Tweak mode, so the file written through the first view model is the input of the
 * second. The second test writes a tweak file by hand for a projector that no one answers for, and
 * checks that the window warns and does not move on.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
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
    /// The colour-matching window's view model, driven as its pages drive it, with stand-in projectors on
    /// 127.0.11.2 (the reference, dimmer) and 127.0.11.3 (brighter), the file camera and the colour engine
    /// stand-in. The label preview needs WPF and is not opened here.
    /// </summary>
    public class AutoColorMatchingWindowTests
    {
        public AutoColorMatchingWindowTests()
        {
            // xUnit builds the class anew for each test, so the language resource is installed
            // before every test; the second test compares a warning with one of its strings.
            TestLanguageResource.Install();
        }

        [Fact]
        public async Task MeasureAdjustAndTweakFromTheWindowSendTheGainsAndTheLut()
        {
            var dialog = new RecordingDialogHelper();
            // Deleted only at the end of the test, because the second view model reads it after
            // the first is disposed.
            string file = Path.Combine(Path.GetTempPath(), "color-window-saved.bin");
            using (var reference = StandInProjector.Start(IPAddress.Parse("127.0.11.2")))
            using (var brighter = StandInProjector.Start(IPAddress.Parse("127.0.11.3")))
            using (new EdsdkInitializer())
            {
                using (var viewModel = new AutoColorMatchingWindowViewModel(AutoColorMatchingMode.Stack, dialog))
                {
                    // Each projector's white, then black, as the measurement captures them.
                    string folder = TestPictures.EmptyPicturesFolder();
                    // Named color1 to color4 so that the file camera, which replays pictures in
                    // name order, yields white then black for the reference and then white then
                    // black for the brighter projector. The rectangles are those of the Stack
                    // measurement in ColorMatchingTests.
                    string[] pictures =
                    {
                        TestPictures.Area(folder, "color1.png", new Rect(40, 20, 240, 160), new Scalar(160, 140, 120)), TestPictures.Area(folder, "color2.png", new Rect(), Scalar.All(10)),
                        TestPictures.Area(folder, "color3.png", new Rect(60, 30, 240, 160), new Scalar(240, 210, 200)), TestPictures.Area(folder, "color4.png", new Rect(), Scalar.All(10)),
                    };
                    try
                    {
                        foreach (StandInProjector standIn in new[] { reference, brighter })
                        {
                            // Set before the projector is searched, so SearchProjectorByIPAddress
                            // reads this product code; the escaped quotes are part of the stored
                            // value.
                            standIn.Values["PRODCODE"] = "\"4K5020Z\"";
                            viewModel.AddProjector(DetectProjector.Instance.SearchProjectorByIPAddress(standIn.Address));
                        }
                        viewModel.CameraSelector.UpdateCameraCollection();
                        // Measurement has to finish before adjustment, which needs each
                        // projector's picture area from it.
                        await viewModel.MeasurementCommandExecuteAsync();
                        await viewModel.AdjustCommandExecuteAsync();
                    }
                    finally
                    {
                        // Removed even when a step throws, so these pictures are not left in the
                        // folder for later captures.
                        Array.ForEach(pictures, File.Delete);
                    }

                    Assert.Empty(dialog.Warnings);
                    // Worked from white minus black: the reference keeps 2048, and the brighter
                    // projector's gains land near 2048·110/190 ≈ 1186, 2048·130/200 ≈ 1331 and
                    // 2048·150/230 ≈ 1336, all inside 1100–1500.
                    Assert.Equal(new[] { 2048, 2048, 2048 }, reference.Gains[0]);
                    Assert.All(brighter.Gains[0], b => Assert.InRange(b, 1100, 1500));

                    // The brighter projector picked on the tweak page shows its adjusted values; 80 % brightness is sent as its LUT.
                    viewModel.MeasuredProjectors[1].Checked = true;
                    viewModel.TweakParamSetter.TweakParamBrightness = 80;
                    viewModel.TweakCommand.Execute();
                    var lut = new Lut3D();
                    lut.SetData(brighter.Luts[0x1E]);
                    // The 17-point grid has 17³ = 4913 entries of three values each, so (4913 −
                    // 1)·3 = 14736 starts the last entry, full white, which brightness 80 alone
                    // scales to 0.8.
                    int white = (17 * 17 * 17 - 1) * 3;
                    Assert.All(lut.Data.Skip(white).Take(3), b => Assert.InRange(b, 0.798, 0.802));

                    // Kept and saved to a file, then tweaked again.
                    viewModel.SaveCommand.Execute();
                    // Written with a new StackColorMatching from the view model's projectors; the
                    // second view model reads this file below.
                    Assert.True(new StackColorMatching().TweakDataSaveToBinaryFile(viewModel.MeasuredProjectors.Select(b => b.Projector).ToArray(), file));
                    // Tweaking back to 100 % changes the LUT sent to the brighter projector, so a
                    // 0.8 found after loading the file can only have come from the file.
                    viewModel.TweakParamSetter.TweakParamBrightness = 100;
                    viewModel.TweakCommand.Execute();
                }

                // The file opened where no measurement left label pictures: the tweak page opens, without a preview, with the file's values sent.
                Array.ForEach(Directory.GetFiles(ColorMatchingTests.OutputFolder, "*.tif"), File.Delete);
                // Shares the dialog helper, so Warnings still covers both view models when it is
                // checked.
                using (var viewModel = new AutoColorMatchingWindowViewModel(AutoColorMatchingMode.Tweak, dialog))
                {
                    bool navigated = false;
                    viewModel.GoToManuialColorMatchingPageRequest.Raised += (sender, e) => navigated = true;
                    // Loading only reads the file; the projectors are looked up when
                    // TweakFileNextCommand runs, as the second test shows by loading a file for an
                    // unknown projector successfully.
                    Assert.True(viewModel.LoadTweakFile(file));
                    viewModel.TweakFileNextCommand.Execute();

                    Assert.True(navigated);
                    Assert.Empty(dialog.Warnings);
                    Assert.Null(viewModel.LabelImage);
                    var lut = new Lut3D();
                    lut.SetData(brighter.Luts[0x1E]);
                    Assert.All(lut.Data.Skip((17 * 17 * 17 - 1) * 3).Take(3), b => Assert.InRange(b, 0.798, 0.802));
                }
            }
            File.Delete(file);
        }

        [Fact]
        public void OpeningATweakFileWhoseProjectorIsNotFoundWarnsInsteadOfTweaking()
        {
            var dialog = new RecordingDialogHelper();
            string file = Path.Combine(Path.GetTempPath(), "color-window-tweak.bin");
            // Each text field is 16 characters padded with NUL; BinaryWriter's default UTF-8
            // writes each ASCII character as one byte, and each uint as 4 little-endian bytes. The
            // serial and the model name follow the header fields.
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write("PjConfiguration".PadRight(16, '\0').ToCharArray());
                writer.Write("0.0001".PadRight(16, '\0').ToCharArray());
                writer.Write(1u);
                writer.Write(0u);
                writer.Write("SA011009".PadRight(16, '\0').ToCharArray());
                writer.Write("4K5020Z".PadRight(16, '\0').ToCharArray());
                writer.Write(1u);
                writer.Write(0u);
            }
            // No projector is started in this test, so the serial in the file cannot be matched to
            // one.
            using (var viewModel = new AutoColorMatchingWindowViewModel(AutoColorMatchingMode.Tweak, dialog))
            {
                bool navigated = false;
                viewModel.GoToManuialColorMatchingPageRequest.Raised += (sender, e) => navigated = true;

                Assert.True(viewModel.LoadTweakFile(file));
                // The file's single projector is listed, so any failure can only show at the next
                // step.
                Assert.Equal("SA011009", viewModel.TweakFileProjectors.Single().StringSerialNumber);
                viewModel.TweakFileNextCommand.Execute();

                // One warning, no navigation and no measured projectors: nothing from the file has
                // been applied.
                Assert.Equal(new[] { LanguageResource.Instance.FileErrorMessage_NotFoundProjector }, dialog.Warnings);
                Assert.False(navigated);
                Assert.Empty(viewModel.MeasuredProjectors);
            }
            File.Delete(file);
        }
    }
}
