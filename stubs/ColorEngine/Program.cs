// A plain stand-in for the outside colour-matching engine, which can't be had. It is not that
// engine and recalls none of it: a console program that reads the inputs the program writes and
// writes the outputs the program reads, computed from those inputs, with no canned answers.
//   ColorEngine.exe DETECT <DETECT_PROJECTOR.xml> <RESULT.xml>
//       labels: Label{NO}.tif in OUTPUT/LABEL, the white-minus-black area of each projector
//       (with STACK, the area all projectors share).
//   ColorEngine.exe ADJUST <DETECT_PROJECTOR.xml> <RESULT.xml> <output folder> <reference NO> <brightness mode 0|1> [<white red %> <white green %> <white blue %>]
//       gains: each projector's mean level in its label against the reference projector's (times the
//       user's reference white), none above 1, kept in the engine file Tweak.bin, with neutral tweak
//       values ParameterPj{NO}.bin.
//   ColorEngine.exe TWEAK <TWEAK_PROJECTOR.xml> <RESULT.xml>
//       the 3D LUT of the target's tweak values (through LUT times the colour matrix, the white point
//       and the brightness) and its gain from the engine file.
// Every run writes a RESULT file: a warning where a label is empty, an error with CAN_CONTINUE false
// where an input is missing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MultiProjectionAutoAlignment;
using MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;

namespace ColorEngine
{
    internal static class Program
    {
        /// <summary> A label needs at least this much white over black (0..255). </summary>
        private const double MinimumSignal = 16;

        private static readonly List<RESULTMESSAGE> Messages = new List<RESULTMESSAGE>();

        private static bool _canContinue = true;

        private static int Main(string[] args)
        {
            if (args.Length < 3 || (args[0] == "ADJUST" && args.Length < 6))
            {
                Console.Error.WriteLine("usage: ColorEngine.exe DETECT|ADJUST|TWEAK <input.xml> <RESULT.xml> [...]");
                return 1;
            }

            switch (args[0])
            {
                case "DETECT":
                    Detect(XmlSerializerUtil.Read<DETECT_PROJECTOR>(args[1]));
                    break;
                case "ADJUST":
                    var white = args.Length >= 9 ? args.Skip(6).Take(3).Select(a => double.Parse(a, CultureInfo.InvariantCulture) / 100).ToArray() : new[] { 1d, 1d, 1d };
                    Adjust(XmlSerializerUtil.Read<DETECT_PROJECTOR>(args[1]), args[3], int.Parse(args[4], CultureInfo.InvariantCulture), args[5] == "1", white);
                    break;
                case "TWEAK":
                    Tweak(XmlSerializerUtil.Read<TWEAK_PROJECTOR>(args[1]));
                    break;
                default:
                    Console.Error.WriteLine("unknown mode " + args[0]);
                    return 1;
            }

            XmlSerializerUtil.Write(args[2], new RESULT { CAN_CONTINUE = _canContinue, MESSAGES = Messages.ToArray() });
            return _canContinue ? 0 : 2;
        }

        #region DETECT

        private static void Detect(DETECT_PROJECTOR input)
        {
            var labels = new SortedDictionary<byte, Mat>();
            foreach (var camera in input.INPUT.IMAGES)
            {
                using (var difference = ReadDifference(camera))
                {
                    if (difference == null) return;
                    using (var grey = difference.CvtColor(ColorConversionCodes.BGR2GRAY))
                    {
                        grey.MinMaxLoc(out double _, out double max);
                        var label = new Mat(grey.Size(), MatType.CV_8UC1, Scalar.All(0));
                        if (max >= MinimumSignal)
                        {
                            Cv2.Threshold(grey, label, max / 2, 255, ThresholdTypes.Binary);
                        }
                        labels[camera.NO] = label;
                    }
                }
            }

            // Stacked projectors share one picture area: the part that all of them light.
            if (input.STACK && labels.Count > 0)
            {
                var shared = labels.Values.First().Clone();
                foreach (var label in labels.Values) Cv2.BitwiseAnd(shared, label, shared);
                foreach (var no in labels.Keys.ToArray()) labels[no] = shared;
            }

            Directory.CreateDirectory(input.OUTPUT.LABEL);
            foreach (var pair in labels)
            {
                if (pair.Value.CountNonZero() == 0)
                {
                    Warning("W001", $"No picture area of projector {pair.Key} was found.", $"プロジェクター{pair.Key}の投影領域が見つかりません。", $"未找到投影机{pair.Key}的投影区域。");
                }
                Cv2.ImWrite(Path.Combine(input.OUTPUT.LABEL, $"Label{pair.Key}.tif"), pair.Value);
            }
        }

        #endregion

        #region ADJUST

        private static void Adjust(DETECT_PROJECTOR input, string outputDirectory, int referenceNo, bool isBrightnessMode, double[] referenceWhite)
        {
            // Mean red, green and blue of each projector over its label.
            var levels = new SortedDictionary<byte, double[]>();
            foreach (var camera in input.INPUT.IMAGES)
            {
                using (var difference = ReadDifference(camera))
                using (var label = Cv2.ImRead(Path.Combine(input.OUTPUT.LABEL, $"Label{camera.NO}.tif"), ImreadModes.Grayscale))
                {
                    if (difference == null) return;
                    if (label.Empty() || label.CountNonZero() == 0)
                    {
                        Error("E002", $"No picture area of projector {camera.NO} is known; measure again.", $"プロジェクター{camera.NO}の投影領域がありません。再計測してください。", $"没有投影机{camera.NO}的投影区域，请重新测量。");
                        return;
                    }
                    var mean = Cv2.Mean(difference, label);
                    levels[camera.NO] = new[] { mean.Val2, mean.Val1, mean.Val0 };
                }
            }
            if (!levels.TryGetValue((byte)referenceNo, out var referenceLevel))
            {
                Error("E003", $"The reference projector {referenceNo} was not measured.", $"基準プロジェクター{referenceNo}が計測されていません。", $"基准投影机{referenceNo}未被测量。");
                return;
            }

            var reference = referenceLevel.Select((level, c) => level * referenceWhite[c]).ToArray();
            var gains = levels.ToDictionary(
                pair => pair.Key,
                pair => isBrightnessMode
                    ? Enumerable.Repeat(Luminance(reference) / Luminance(pair.Value), 3).ToArray()
                    : pair.Value.Select((level, c) => reference[c] / level).ToArray());

            // A projector can only be turned down: when any gain would exceed 1 all of them are scaled.
            var max = gains.Values.SelectMany(g => g).Max();
            if (max > 1)
            {
                foreach (var gain in gains.Values) for (var c = 0; c < 3; c++) gain[c] /= max;
            }

            Directory.CreateDirectory(outputDirectory);
            using (var writer = new BinaryWriter(File.Create(Path.Combine(outputDirectory, "Tweak.bin"))))
            {
                writer.Write(gains.Count);
                foreach (var pair in gains)
                {
                    writer.Write((int)pair.Key);
                    foreach (var gain in pair.Value) writer.Write((float)gain);
                }
            }
            foreach (var no in gains.Keys)
            {
                NeutralTweakParam().SaveToBinaryFile(Path.Combine(outputDirectory, $"ParameterPj{no}.bin"));
            }
        }

        private static double Luminance(double[] rgb)
        {
            return 0.2126 * rgb[0] + 0.7152 * rgb[1] + 0.0722 * rgb[2];
        }

        private static TweakParam NeutralTweakParam()
        {
            return new TweakParam
            {
                ClassName = "TweakParam".ToCharArray(),
                ClassVersion = "0.0001".ToCharArray(),
                ElementSize = 13,
                BrightnessGain = 100,
                WhiteGain = new RgbGain { GainParamRed = 100, GainParamGreen = 100, GainParamBlue = 100 },
                RedGain = new RgbGain { GainParamRed = 100 },
                GreenGain = new RgbGain { GainParamGreen = 100 },
                BlueGain = new RgbGain { GainParamBlue = 100 },
            };
        }

        #endregion

        #region TWEAK

        private static void Tweak(TWEAK_PROJECTOR input)
        {
            var no = input.OUTPUT.LUT3D.PROJECTOR.NO;
            var parameterPath = input.INPUT.PARAMETERS?.FirstOrDefault(p => p.NO == no)?.FilePath;
            var tweak = new TweakParam();
            if (parameterPath == null || !tweak.LoadFromBinaryFile(parameterPath))
            {
                Error("E004", $"The tweak values of projector {no} are missing.", $"プロジェクター{no}の微調整値がありません。", $"缺少投影机{no}的微调值。");
                return;
            }
            var engineGain = ReadEngineGain(input.INPUT.ENGINE_FILE, no);
            if (engineGain == null)
            {
                Error("E005", $"No colour adjustment of projector {no} is known; adjust first.", $"プロジェクター{no}の色補正データがありません。先に補正してください。", $"没有投影机{no}的颜色校正数据，请先校正。");
                return;
            }

            // Each output channel mixes the input channels by the colour matrix (rows red, green and
            // blue input), then takes the white point and the brightness, all in %.
            var matrix = new[] { tweak.RedGain, tweak.GreenGain, tweak.BlueGain };
            var white = new[] { tweak.WhiteGain.GainParamRed, tweak.WhiteGain.GainParamGreen, tweak.WhiteGain.GainParamBlue };
            var lut = new Lut3D
            {
                ClassName = "Lut3D".ToCharArray(),
                ClassVersion = "0.0001".ToCharArray(),
                ResolutionRed = 17,
                ResolutionGreen = 17,
                ResolutionBlue = 17,
                ElementSize = 3,
            };
            lut.SetThroghtLut();
            var data = lut.Data.ToArray();
            for (var i = 0; i < data.Length; i += 3)
            {
                var rgb = new[] { lut.Data[i], lut.Data[i + 1], lut.Data[i + 2] };
                for (var c = 0; c < 3; c++)
                {
                    var mixed = Enumerable.Range(0, 3).Sum(k => rgb[k] * Channel(matrix[k], c) / 100);
                    data[i + c] = Math.Max(0f, Math.Min(1f, mixed * white[c] / 100 * tweak.BrightnessGain / 100));
                }
            }
            lut.Data = data;
            lut.SaveToBinaryFile(input.OUTPUT.LUT3D.PROJECTOR.FilePath);

            new Gain
            {
                ClassName = "Gain".ToCharArray(),
                ClassVersion = "0.0001".ToCharArray(),
                ElementSize = 3,
                GainRed = engineGain[0],
                GainGreen = engineGain[1],
                GainBlue = engineGain[2],
            }.SaveToBinaryFile(input.OUTPUT.GAIN.PROJECTOR.FilePath);

            if (input.OUTPUT.LOG != null)
            {
                File.AppendAllText(input.OUTPUT.LOG, $"{DateTime.Now:s} projector {no}: {tweak.GetDebugString()}, gain [{string.Join(", ", engineGain)}]{Environment.NewLine}");
            }
        }

        private static float Channel(RgbGain gain, int channel)
        {
            return channel == 0 ? gain.GainParamRed : channel == 1 ? gain.GainParamGreen : gain.GainParamBlue;
        }

        /// <summary>
        /// The gain the adjustment found for a projector, or null when the engine file lacks it.
        /// </summary>
        private static float[] ReadEngineGain(string path, int no)
        {
            if (path == null || !File.Exists(path)) return null;
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var entryNo = reader.ReadInt32();
                    var gain = new[] { reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle() };
                    if (entryNo == no) return gain;
                }
            }
            return null;
        }

        #endregion

        #region 共通

        /// <summary>
        /// White minus black picture of one projector (BGR, 8 bit), or null with an error when a picture is missing.
        /// </summary>
        private static Mat ReadDifference(DETECT_PROJECTORINPUTIMAGESCAMERA camera)
        {
            var whitePath = camera.WHITE?.FirstOrDefault()?.FilePath;
            var blackPath = camera.BLACK?.FirstOrDefault()?.FilePath;
            if (!File.Exists(whitePath) || !File.Exists(blackPath))
            {
                Error("E001", $"The camera picture of projector {camera.NO} is missing.", $"プロジェクター{camera.NO}のカメラ画像がありません。", $"缺少投影机{camera.NO}的相机图像。");
                return null;
            }
            using (var white = Cv2.ImRead(whitePath, ImreadModes.Color))
            using (var black = Cv2.ImRead(blackPath, ImreadModes.Color))
            {
                var difference = new Mat();
                Cv2.Subtract(white, black, difference);
                return difference;
            }
        }

        private static void Warning(string id, string english, string japanese, string chinese, [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Messages.Add(new RESULTMESSAGE { TYPE = "Warning", ID = id, FUNC = func, LINE = line, ENGLISH = english, JAPANESE = japanese, CHINESE = chinese });
        }

        private static void Error(string id, string english, string japanese, string chinese, [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            _canContinue = false;
            Messages.Add(new RESULTMESSAGE { TYPE = "Error", ID = id, FUNC = func, LINE = line, ENGLISH = english, JAPANESE = japanese, CHINESE = chinese });
        }

        #endregion
    }
}
