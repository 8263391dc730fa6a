/*
 * Runs colour matching end to end through AutoColorMatchingContext, against two projectors that
 * the ColorStandIns fixture shares across the class. Each test first calls Measure, which feeds a
 * file camera four generated pictures, white then black for each projector. It then checks what
 * the engine wrote or what the projectors received: label areas, gains, the LUT under MjhLut,
 * tweak files or the error. OutputFolder is also used by AutoColorMatchingWindowTests, which
 * deletes the label pictures in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Tests.Support;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// Two stand-in projectors on 127.0.7.2 (the reference, dimmer) and 127.0.7.3 (brighter).
    /// </summary>
    public sealed class ColorStandIns : StandInFixture
    {
        /// <summary>
        /// xUnit creates one instance of this fixture for all tests of a class that uses it and
        /// disposes it after them.
        /// </summary>
        public ColorStandIns() : base("127.0.7.2", "127.0.7.3") { }
    }

    /// <summary>
    /// Colour matching through AutoColorMatchingContext, the colour engine stand-in (ColorEngine.exe
    /// beside the tests, found through the default setting) and a file camera with pictures made here.
    /// </summary>
    public class ColorMatchingTests : IClassFixture<ColorStandIns>
    {
        /// <summary>
        /// Key of the LUT the tests read back from each projector's Luts.
        /// </summary>
        private const int MjhLut = 0x1E;
        /// <summary>
        /// Level of the black pictures and of everything outside a lit area; a white at this level
        /// leaves the projector with no area.
        /// </summary>
        private static readonly Scalar Ambient = Scalar.All(10);
        /// <summary> Camera levels (B, G, R) of the two projectors' white: white minus black is R,G,B 110,130,150 and 190,200,230. </summary>
        private static readonly Scalar DimWhite = new Scalar(160, 140, 120), BrightWhite = new Scalar(240, 210, 200);

        /// <summary> Where the colour engine writes the label pictures of a measurement. </summary>
        internal static readonly string OutputFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ExampleVendor", "Multi-projection Support Software", "ColorMatching", "DetectData", "Output");

        /// <summary>
        /// Index i in _standIns and _projectors is the same projector, and index 0 is the
        /// reference.
        /// </summary>
        private readonly StandInProjector[] _standIns;
        private readonly Projector[] _projectors;
        private readonly string _folder;

        public ColorMatchingTests(ColorStandIns standIns)
        {
            TestLanguageResource.Install();
            _standIns = standIns.StandIns;
            _folder = standIns.Folder;
            // New Projector objects for each test, each asked for its serial number and startup
            // info before any matching runs.
            _projectors = _standIns.Select(s => new Projector(s.Address)).ToArray();
            foreach (var projector in _projectors)
            {
                projector.UpdateProjectorSerialNumber();
                projector.FetchStartupInfo();
            }
        }

        /// <summary>
        /// Stack: the rectangles (40,20,240,160) and (60,30,240,160) overlap over x 60–280 and y
        /// 30–180, which is 220 × 150 = 33000 pixels, and each label is that overlap. Tile: each
        /// half is 160 × 200 = 32000 pixels and the halves share none.
        /// </summary>
        [Theory]
        [InlineData(AutoColorMatchingMode.Stack, 33000, 33000, 33000)]
        [InlineData(AutoColorMatchingMode.Tile, 32000, 32000, 0)]
        public void MeasurementFindsTheAreasAndAdjustmentBringsTheBrighterProjectorDownToTheReference(AutoColorMatchingMode mode, int area1, int area2, int shared)
        {
            using (var context = Measure(mode, BrightWhite))
            {
                // The engine's input file sits in the Input folder beside Output and lists the two
                // projectors' images as NO 1 and 2.
                var input = XmlSerializerUtil.Read<DETECT_PROJECTOR>(Path.Combine(OutputFolder, "../Input/DETECT_PROJECTOR.xml"));
                Assert.Equal(new byte[] { 1, 2 }, input.INPUT.IMAGES.Select(c => c.NO));
                using (var label1 = Cv2.ImRead(Path.Combine(OutputFolder, "Label1.tif"), ImreadModes.Grayscale))
                using (var label2 = Cv2.ImRead(Path.Combine(OutputFolder, "Label2.tif"), ImreadModes.Grayscale))
                using (var both = new Mat())
                {
                    // The AND of the two labels keeps only the pixels that both cover.
                    Cv2.BitwiseAnd(label1, label2, both);
                    Assert.Equal(new[] { area1, area2, shared }, new[] { label1.CountNonZero(), label2.CountNonZero(), both.CountNonZero() });
                }

                context.ColorMatching.RunAdjustAsync(_projectors, 1, false, false, 0, 0, 0, new Progress<int>()).Wait();

                // Gain 1.0 is 2048: the reference keeps it, the brighter one comes down by 110/190, 130/200, 150/230.
                Assert.Equal(new[] { 2048, 2048, 2048 }, _standIns[0].Gains[0]);
                // Each gain must be within 2 of 2048 × ratio; for red, 2048 × 110 / 190 ≈ 1185.7.
                Assert.All(new[] { 2048 * 110 / 190.0, 2048 * 130 / 200.0, 2048 * 150 / 230.0 }.Zip(_standIns[1].Gains[0], (e, a) => Math.Abs(e - a)), d => Assert.True(d < 2));
            }
        }

        [Fact]
        public void TweakSendsTheLutOfTheTweakValuesAndResetHandsTheEngineOnlyThisRunsProjectors()
        {
            // An earlier run with a third projector left its values in every tweak folder.
            foreach (string folder in new[] { "AdjustOutput", "SetParams", "LastSavedParams" })
            {
                // CreateDirectory also returns folders that already exist, so the stale file is
                // written whether or not the folders were there.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(OutputFolder, "../../TweakData/Input", folder)).FullName, "ParameterPj3.bin"), "stale");
            }
            using (var context = Measure(AutoColorMatchingMode.Tile, BrightWhite))
            {
                context.ColorMatching.RunAdjustAsync(_projectors, 1, false, false, 0, 0, 0, new Progress<int>()).Wait();
                // The saved-file test ties the numbers after the two 2s to brightness, white red,
                // green and blue, and red's green; here those are 80, 100, 90, 100 and 10.
                context.ColorMatching.RunTweak(_projectors[1], 2, 2, 80, 100, 90, 100, 100, 10, 0, 0, 100, 0, 0, 0, 100);

                var lut = new Lut3D();
                lut.SetData(_standIns[1].Luts[MjhLut]);
                // Brightness 80 %, white green 90 %, and red input adds 10 % to green.
                int white = (17 * 17 * 17 - 1) * 3, red = 16 * 17 * 17 * 3;
                // At white, green adds its own 1.0 to red's 0.1 before scaling, giving 0.8 × 1.1 ×
                // 0.9 = 0.792. The red index is 16·289·3 = 13872, the entry with the slowest axis
                // at 16 and the other two at 0, which these expectations read as pure red.
                Assert.All(new[] { 0.8 - lut.Data[white], 0.8 * 1.1 * 0.9 - lut.Data[white + 1], 0.8 - lut.Data[white + 2],
                    0.8 - lut.Data[red], 0.8 * 0.1 * 0.9 - lut.Data[red + 1], lut.Data[red + 2] }, d => Assert.True(Math.Abs(d) < 0.002));

                // After the reset, TWEAK_PROJECTOR.xml counts two projectors and two parameter
                // sets, even though ParameterPj3.bin was written above.
                context.ColorMatching.ResetTweakParam(_projectors[1], 2);
                var tweakInput = XmlSerializerUtil.Read<TWEAK_PROJECTOR>(Path.Combine(OutputFolder, "../../TweakData/Output/TWEAK_PROJECTOR.xml"));
                Assert.Equal(2, tweakInput.PROJECTOR_NUMBER);
                Assert.Equal(2, tweakInput.INPUT.PARAMETERS.Length);
            }
        }

        [Fact]
        public void TheSavedTweakFileBringsBackItsValues()
        {
            using (var context = Measure(AutoColorMatchingMode.Tile, BrightWhite))
            {
                var colorMatching = context.ColorMatching;
                colorMatching.RunAdjustAsync(_projectors, 1, false, false, 0, 0, 0, new Progress<int>()).Wait();
                colorMatching.RunTweak(_projectors[1], 2, 2, 70, 95, 90, 85, 100, 5, 0, 0, 100, 0, 0, 0, 100);
                // The tweak values are saved before the file is written from them.
                colorMatching.SaveTweakParam(_projectors);
                // The LUT the projector holds after the 70 % tweak.
                var savedLut = _standIns[1].Luts[MjhLut];
                var file = Path.Combine(_folder, "tweak.bin");
                Assert.True(colorMatching.TweakDataSaveToBinaryFile(_projectors, file));

                // A neutral tweak between saving and loading, so the restored values cannot be
                // left over from the first tweak.
                colorMatching.RunTweak(_projectors[1], 2, 2, 100, 100, 100, 100, 100, 0, 0, 0, 100, 0, 0, 0, 100);
                var configuration = colorMatching.LoadProjectorsFromBinaryFile(file);
                Assert.Equal(new[] { "SA007002", "SA007003" }, configuration.ProjectorInfos.Select(i => i.StringSerialNumber));
                // Loading takes three steps: read the file, switch the engine to the file's
                // values, then send them to projector 2.
                Assert.True(colorMatching.ChangeTweakBinaryFile(configuration, true));
                colorMatching.SetTweakParamFromBinaryFile(_projectors[1], 2, 2, true);

                var tweakParam = colorMatching.GetTweakParamFromSetDir(2);
                Assert.Equal(new[] { 70f, 95f, 90f, 85f, 5f }, new[] { tweakParam.BrightnessGain, tweakParam.WhiteGain.GainParamRed,
                    tweakParam.WhiteGain.GainParamGreen, tweakParam.WhiteGain.GainParamBlue, tweakParam.RedGain.GainParamGreen });
                Assert.Equal(savedLut, _standIns[1].Luts[MjhLut]);
            }
        }

        [Fact]
        public void AProjectorTheCameraDoesNotSeeStopsTheAdjustmentWithTheEngineError()
        {
            using (var context = Measure(AutoColorMatchingMode.Tile, Ambient))
            {
                // The second projector's white equals black, so measurement finds no area for it
                // and adjustment throws; Wait wraps the AutoAlignmentException in an
                // AggregateException.
                var e = Assert.Throws<AggregateException>(() => context.ColorMatching.RunAdjustAsync(_projectors, 1, false, false, 0, 0, 0, new Progress<int>()).Wait());
                Assert.Equal("No picture area of projector 2 is known; measure again.", Assert.IsType<AutoAlignmentException>(e.InnerException).Message);
            }
        }

        /// <summary>
        /// Runs the measurement on pictures where projector 1 lights a dim area and projector 2 lights
        /// an area in <paramref name="secondWhite"/>: the left and right halves for tile, overlapping
        /// rectangles for stack.
        /// </summary>
        private AutoColorMatchingContext Measure(AutoColorMatchingMode mode, Scalar secondWhite)
        {
            var stack = mode == AutoColorMatchingMode.Stack;
            var camera = FileCamera.CreateCameraForTest();
            // Pictures are captured in the order they are added: each projector's white, then its
            // black.
            camera.AddImage(Picture("white1.png", stack ? new Rect(40, 20, 240, 160) : new Rect(0, 0, 160, 200), DimWhite));
            camera.AddImage(Picture("black1.png", new Rect(), Ambient));
            // For tile, the halves cover x 0–160 and x 160–320, which touch but do not overlap.
            camera.AddImage(Picture("white2.png", stack ? new Rect(60, 30, 240, 160) : new Rect(160, 0, 160, 200), secondWhite));
            camera.AddImage(Picture("black2.png", new Rect(), Ambient));

            var context = new AutoColorMatchingContext();
            context.SetColorMatchingMode(mode);
            context.ColorMatching.RunMeasurementAsync(_projectors, camera, new Progress<int>(), CancellationToken.None).Wait();
            // Returned undisposed; each caller disposes it with using.
            return context;
        }

        private string Picture(string name, Rect area, Scalar color) => TestPictures.Area(_folder, name, area, color);
    }
}
