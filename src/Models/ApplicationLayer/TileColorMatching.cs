/*
 * Drives colour matching through an outside engine process that it talks to only through files.
 * RunMeasurementAsync resets each projector, captures a white and a black picture of each one and
 * runs the engine in DETECT mode; RunAdjustAsync then runs ADJUST and a TWEAK per projector,
 * sending back each resulting 3D LUT and screen colour gain. Per-projector parameter files live in
 * three folders: the adjust output holds the computed values, the set folder the values in use,
 * and the last-saved folder the values to return to. The tweak methods copy single files between
 * them before running TWEAK again, so the same projector order must be kept across calls.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Properties;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// タイル配置の色補正: every projector lights its own part of the screen, so the colour engine
    /// finds one picture area (label) per projector. The colour computation is done by the outside
    /// colour engine (setting ColorEngineFilePath); this class captures its input, runs it, reads its
    /// RESULT and sends the gains and 3D LUTs it writes to the projectors. Projector ids start at 1
    /// and follow the order of the projector array.
    /// </summary>
    public class TileColorMatching : IColorMatching
    {
        #region 定数

        /// <summary> The LUT block the tweak is written to; it follows the raster insertion point cmtx. </summary>
        private const FunctionBlock TweakLutBlock = FunctionBlock.mjh;

        /// <summary> The screen colour gain that stands for an engine gain of 1.0. </summary>
        private const int NeutralScreenColorGain = 2048;

        /// <summary>
        /// Every engine run writes a result file of this name; RunEngine deletes it beforehand so
        /// an old one is never read.
        /// </summary>
        private const string ResultFileName = "RESULT.xml";

        #endregion

        #region 変数定義

        private readonly ILogger _logger;

        private readonly RasterColorTable _rasterColorTable = new RasterColorTable();

        /// <summary> ColorMatching folder; the folders below end with a separator, as the file names are appended. </summary>
        private readonly string _directory;
        /// <summary>
        /// Holds the DETECT input XML and the copies of the captured pictures.
        /// </summary>
        private readonly string _detectInputDirectory;
        /// <summary>
        /// DETECT writes its label pictures and result here; the folder is emptied at the start of
        /// each measurement.
        /// </summary>
        private readonly string _detectOutputDirectory;
        /// <summary>
        /// Holds the ADJUST parameter files, used as each projector's default values, and the
        /// Tweak.bin engine file read by every TWEAK run.
        /// </summary>
        private readonly string _tweakInputAdjustOutputDirectory;
        /// <summary>
        /// Values currently applied; TWEAK is given every projector's file from here.
        /// </summary>
        private readonly string _tweakInputSetParamsDirectory;
        /// <summary>
        /// Values ResetTweakParam returns to; the save methods copy set values here.
        /// </summary>
        private readonly string _tweakInputLastSavedParamsDirectory;
        /// <summary>
        /// TWEAK writes its input XML, log, LUT and gain files here.
        /// </summary>
        private readonly string _tweakOutputDirectory;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TileColorMatching()
        {
            _logger = LoggerFactory.GetLoggerInstance();
            // All working folders sit under the user's local application data folder; none is
            // created until CreateDirectories runs.
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _directory = Path.Combine(localAppData, "ExampleVendor", "Multi-projection Support Software", "ColorMatching");
            _detectInputDirectory = _directory + "/DetectData/Input/";
            _detectOutputDirectory = _directory + "/DetectData/Output/";
            _tweakInputAdjustOutputDirectory = _directory + "/TweakData/Input/AdjustOutput/";
            _tweakInputSetParamsDirectory = _directory + "/TweakData/Input/SetParams/";
            _tweakInputLastSavedParamsDirectory = _directory + "/TweakData/Input/LastSavedParams/";
            _tweakOutputDirectory = _directory + "/TweakData/Output/";
        }

        /// <summary>
        /// Whether all projectors light one shared picture area (stack) rather than one area each (tile).
        /// </summary>
        protected virtual bool IsSharedPictureArea => false;

        #region 計測・補正

        /// <inheritdoc/>
        public Task RunMeasurementAsync(Projector[] projectors, ICamera camera, Progress<int> progress, CancellationToken ct)
        {
            // The whole measurement runs on a thread-pool thread; the task ends after the DETECT
            // run or with the first exception.
            return Task.Run(async () =>
            {
                CreateDirectories();
                // Old label pictures are removed, so HasLabelImages reflects only this
                // measurement.
                DirectoryUtils.SafeDeleteAllFile(_detectOutputDirectory);
                var report = (IProgress<int>)progress;

                // Every projector is measured as it is, without earlier corrections, on a black raster.
                foreach (var projector in projectors)
                {
                    // A pass-through LUT and unit gains undo earlier tweaks; a gain of 1 is sent
                    // as the neutral screen gain of 2048.
                    SendTweakResult(projector, CreateThroughLut(), new Gain { GainRed = 1, GainGreen = 1, GainBlue = 1 });
                    RasterProjectionOff(projector);
                }

                // Index i holds the pictures of projector id i+1.
                var cameras = new DETECT_PROJECTORINPUTIMAGESCAMERA[projectors.Length];
                try
                {
                    // A connection failure becomes a camera-setting error; once connected,
                    // Disconnect runs in finally whatever the captures do.
                    camera.Connect();
                }
                catch (EdsException e)
                {
                    throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
                }
                try
                {
                    for (var i = 0; i < projectors.Length; i++)
                    {
                        var no = i + 1;
                        // Only projector i shows white while the others stay black from the reset
                        // loop, and it then goes black for its own black picture.
                        RasterProjectionByCmtx(projectors[i], RasterProjectionType.White);
                        var white = await CapturePictureAsync(camera, "White" + no, ct);
                        RasterProjectionOff(projectors[i]);
                        var black = await CapturePictureAsync(camera, "Black" + no, ct);
                        cameras[i] = new DETECT_PROJECTORINPUTIMAGESCAMERA
                        {
                            NO = (byte)no,
                            WHITE = new[] { new DETECT_PROJECTORINPUTIMAGESCAMERAWHITE { FilePath = white } },
                            BLACK = new[] { new DETECT_PROJECTORINPUTIMAGESCAMERABLACK { FilePath = black } },
                        };
                        // Captures take 0–90 of progress; with 3 projectors the report after the
                        // second is 2·90/3 = 60. A null progress gives a null report and nothing
                        // is reported.
                        report?.Report(no * 90 / projectors.Length);
                    }
                }
                catch (EdsException e)
                {
                    throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_ShootingErrorMessage, e);
                }
                finally
                {
                    camera.Disconnect();
                }

                // STACK is the only setting that differs between tile and stack matching, through
                // IsSharedPictureArea.
                var detectInput = new DETECT_PROJECTOR
                {
                    VERSION = 1,
                    PROJECTOR_NUMBER = projectors.Length,
                    STACK = IsSharedPictureArea,
                    INPUT = new DETECT_PROJECTORINPUT { IMAGES = cameras },
                    OUTPUT = new DETECT_PROJECTOROUTPUT { LABEL = _detectOutputDirectory },
                };
                XmlSerializerUtil.Write(DetectInputFilePath, detectInput);
                // RunEngine takes the mode, the input file and the result file in that order.
                RunEngine("DETECT", DetectInputFilePath, _detectOutputDirectory + ResultFileName);
                report?.Report(100);
            });
        }

        /// <inheritdoc/>
        public Task RunAdjustAsync(Projector[] projectors, int targetProjectorId, bool isBrightnessMode, bool isUserSettingMode, double red, double green, double blue, Progress<int> progress)
        {
            // Runs on a thread-pool thread and reads the DETECT input written by
            // RunMeasurementAsync.
            return Task.Run(() =>
            {
                CreateDirectories();
                var report = (IProgress<int>)progress;
                // Arguments are mode, detection input, result file, output folder, reference id
                // and 1 or 0 for brightness mode; reference id 2 in brightness mode ends with "2",
                // "1".
                var arguments = new[]
                {
                    "ADJUST", DetectInputFilePath, _tweakInputAdjustOutputDirectory + ResultFileName, _tweakInputAdjustOutputDirectory,
                    targetProjectorId.ToString(CultureInfo.InvariantCulture), isBrightnessMode ? "1" : "0",
                };
                // Only a user reference white is handed on; otherwise the reference projector's own white is the reference.
                if (isUserSettingMode)
                {
                    // The user white is appended as three invariant-culture numbers, so 0.5 is
                    // written as 0.5 whatever the system locale.
                    arguments = arguments.Concat(new[] { red, green, blue }.Select(v => v.ToString(CultureInfo.InvariantCulture))).ToArray();
                }
                // The folders hold only this run's projectors: an earlier run with more projectors leaves no files.
                DirectoryUtils.SafeDeleteAllFile(_tweakInputAdjustOutputDirectory);
                RunEngine(arguments);
                report?.Report(50);

                // The adjusted values start as both the set and the last saved tweak values.
                DirectoryUtils.SafeDeleteAllFile(_tweakInputSetParamsDirectory);
                DirectoryUtils.SafeDeleteAllFile(_tweakInputLastSavedParamsDirectory);
                // Only the ParameterPj files are copied; the engine file stays in the adjust
                // output folder, where ApplyTweak reads it.
                DirectoryUtils.SafeCopyAllFile(_tweakInputAdjustOutputDirectory, _tweakInputSetParamsDirectory, "ParameterPj");
                DirectoryUtils.SafeCopyAllFile(_tweakInputAdjustOutputDirectory, _tweakInputLastSavedParamsDirectory, "ParameterPj");
                for (var i = 0; i < projectors.Length; i++)
                {
                    // Every projector is tweaked with the new values, each reporting its share of
                    // 50–100.
                    ApplyTweak(projectors[i], projectors.Length, i + 1);
                    report?.Report(50 + (i + 1) * 50 / projectors.Length);
                }
            });
        }

        /// <inheritdoc/>
        public void CheckReferenceWhiteStart(Projector[] projectors, int targetProjectorId, double red, double green, double blue, bool isUserSettingMode)
        {
            // Ids are 1-based, so index i is id i+1; every projector but the reference goes black.
            for (var i = 0; i < projectors.Length; i++)
            {
                if (i + 1 != targetProjectorId)
                {
                    RasterProjectionOff(projectors[i]);
                    continue;
                }

                // The user's reference white (in %) is shown through the LUT of the reference projector.
                var lut = CreateThroughLut();
                if (isUserSettingMode)
                {
                    // Without user mode the pass-through LUT is sent, so the projector shows its
                    // own white.
                    lut.SetReferenceWhiteLut(red, green, blue);
                }
                // The LUT goes into the tweak block and replaces any tweak result there until
                // CheckReferenceWhiteEnd.
                SendFactoryCommands(projectors[i], fcmd => fcmd.SendSet3dLut(TweakLutBlock, lut.ConvertDataToByteArray()));
                RasterProjectionByCmtx(projectors[i], RasterProjectionType.White);
            }
        }

        /// <inheritdoc/>
        public void CheckReferenceWhiteEnd(Projector[] projectors)
        {
            foreach (var projector in projectors)
            {
                // Only the LUT is reset to pass-through and the screen blacked; the screen colour
                // gain is left as it was.
                SendFactoryCommands(projector, fcmd => fcmd.SendSet3dLut(TweakLutBlock, CreateThroughLut().ConvertDataToByteArray()));
                RasterProjectionOff(projector);
            }
        }

        /// <inheritdoc/>
        public void RasterProjectionByCmtx(Projector projector, RasterProjectionType type)
        {
            // The full level of each table; black is level 0 of the white table.
            ColorLevel level;
            switch (type)
            {
                case RasterProjectionType.White: level = _rasterColorTable.WhiteRasterTable.Last(); break;
                case RasterProjectionType.Red: level = _rasterColorTable.RedRasterTable.Last(); break;
                case RasterProjectionType.Green: level = _rasterColorTable.GreenRasterTable.Last(); break;
                case RasterProjectionType.Blue: level = _rasterColorTable.BlueRasterTable.Last(); break;
                // Black and any unlisted value take level 0 of the white table.
                default: level = _rasterColorTable.WhiteRasterTable.First(); break;
            }

            // The raster colour is set before the raster is switched on at cmtx, both within one
            // opening of the factory command port.
            SendFactoryCommands(projector, fcmd =>
            {
                fcmd.SendSetRasterColor(level.RedUshort, level.GreenUshort, level.BlueUshort);
                fcmd.SendSetRasterBlockOn(InputBlock.cmtx);
            });
        }

        /// <inheritdoc/>
        public void RasterProjectionOff(Projector projector)
        {
            RasterProjectionByCmtx(projector, RasterProjectionType.Black);
        }

        #endregion

        #region 微調整

        /// <inheritdoc/>
        public TweakParam GetTweakParamFromAdjustOutputDir(int targetId)
        {
            // Each getter returns null when that folder's file for the id is missing or
            // unreadable.
            return LoadTweakParam(_tweakInputAdjustOutputDirectory, targetId);
        }

        /// <inheritdoc/>
        public TweakParam GetTweakParamFromLastSavedDir(int targetId)
        {
            return LoadTweakParam(_tweakInputLastSavedParamsDirectory, targetId);
        }

        /// <inheritdoc/>
        public TweakParam GetTweakParamFromSetDir(int targetId)
        {
            return LoadTweakParam(_tweakInputSetParamsDirectory, targetId);
        }

        /// <inheritdoc/>
        public void RunTweak(Projector targetProjector, int projectorNum, int projectorId, double brightness, double whiteRed,
            double whiteGreen, double whiteBlue, double redRed, double redGreen, double redBlue, double greenRed,
            double greenGreen, double greenBlue, double blueRed, double blueGreen, double blueBlue)
        {
            // The set values keep the header the engine wrote and take the new values.
            var tweakParam = GetTweakParamFromSetDir(projectorId)
                ?? throw new AutoAlignmentException(targetProjector, LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
            tweakParam.BrightnessGain = (float)brightness;
            tweakParam.WhiteGain = new RgbGain { GainParamRed = (float)whiteRed, GainParamGreen = (float)whiteGreen, GainParamBlue = (float)whiteBlue };
            tweakParam.RedGain = new RgbGain { GainParamRed = (float)redRed, GainParamGreen = (float)redGreen, GainParamBlue = (float)redBlue };
            tweakParam.GreenGain = new RgbGain { GainParamRed = (float)greenRed, GainParamGreen = (float)greenGreen, GainParamBlue = (float)greenBlue };
            tweakParam.BlueGain = new RgbGain { GainParamRed = (float)blueRed, GainParamGreen = (float)blueGreen, GainParamBlue = (float)blueBlue };
            // Written back to the set folder before ApplyTweak, because TWEAK reads every
            // projector's values from there.
            tweakParam.SaveToBinaryFile(TweakParamFilePath(_tweakInputSetParamsDirectory, projectorId));

            ApplyTweak(targetProjector, projectorNum, projectorId);
        }

        /// <inheritdoc/>
        public void SaveTweakParam(Projector[] projectors)
        {
            // Copies every set file to the last-saved folder; the projectors argument is not used.
            DirectoryUtils.SafeCopyAllFile(_tweakInputSetParamsDirectory, _tweakInputLastSavedParamsDirectory, "ParameterPj");
        }

        /// <inheritdoc/>
        public void SaveSingleTweakParam(Projector targetProjector, int projectorId)
        {
            // Only this projector's set file becomes its last-saved value.
            DirectoryUtils.SafeCopyFile(TweakParamFilePath(_tweakInputSetParamsDirectory, projectorId), TweakParamFilePath(_tweakInputLastSavedParamsDirectory, projectorId));
        }

        /// <inheritdoc/>
        public void ResetTweakParam(Projector targetProjector, int projectorId)
        {
            DirectoryUtils.SafeCopyFile(TweakParamFilePath(_tweakInputLastSavedParamsDirectory, projectorId), TweakParamFilePath(_tweakInputSetParamsDirectory, projectorId));
            // The projector count is the number of set files, not an array length; after
            // RunAdjustAsync cleared the folder it matches that run's projectors.
            ApplyTweak(targetProjector, CountSetTweakParams(), projectorId);
        }

        /// <inheritdoc/>
        public void DefaultTweakParam(Projector targetProjector, int projectorId)
        {
            // The values ADJUST computed become this projector's set values and are applied.
            DirectoryUtils.SafeCopyFile(TweakParamFilePath(_tweakInputAdjustOutputDirectory, projectorId), TweakParamFilePath(_tweakInputSetParamsDirectory, projectorId));
            ApplyTweak(targetProjector, CountSetTweakParams(), projectorId);
        }

        /// <inheritdoc/>
        public void RefreshTweakParam(Projector[] projectors)
        {
            // Re-applies the set values of every projector, with ids following the array order.
            for (var i = 0; i < projectors.Length; i++)
            {
                ApplyTweak(projectors[i], projectors.Length, i + 1);
            }
        }

        #endregion

        #region 補正ファイル

        /// <inheritdoc/>
        public bool TweakDataSaveToBinaryFile(Projector[] projectors)
        {
            return TweakDataSaveToBinaryFile(projectors, DefaultConfigurationFilePath);
        }

        /// <inheritdoc/>
        public bool TweakDataSaveToBinaryFile(Projector[] projectors, string filePath)
        {
            try
            {
                // Built from the adjust output and last-saved values, not the set values, so
                // tweaks that were not saved are not written.
                var configuration = new LastProjectorConfiguration(projectors, _tweakInputAdjustOutputDirectory, _tweakInputLastSavedParamsDirectory);
                return configuration.SaveToBinaryFile(filePath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _logger.LogError(e.Message);
                return false;
            }
        }

        /// <inheritdoc/>
        public LastProjectorConfiguration LoadProjectorsFromBinaryFile()
        {
            return LoadProjectorsFromBinaryFile(DefaultConfigurationFilePath);
        }

        /// <inheritdoc/>
        public LastProjectorConfiguration LoadProjectorsFromBinaryFile(string filePath)
        {
            var configuration = new LastProjectorConfiguration();
            // Null when the file cannot be loaded.
            return configuration.LoadFromBinaryFile(filePath) ? configuration : null;
        }

        /// <inheritdoc/>
        public bool ChangeTweakBinaryFile(LastProjectorConfiguration lastProjectorConfiguration, bool isChangeAdjustOutput)
        {
            try
            {
                CreateDirectories();
                // The file's values become the set and last saved values; its engine file replaces the adjustment's.
                // The folders then hold only the file's projectors.
                foreach (var directory in new[] { _tweakInputSetParamsDirectory, _tweakInputLastSavedParamsDirectory })
                {
                    DirectoryUtils.SafeDeleteAllFile(directory);
                    // Each folder is emptied first, so it ends up holding only the file's
                    // projectors.
                    lastProjectorConfiguration.CreateTweakParamBinaryFile(lastProjectorConfiguration.ProjectorInfos, directory);
                }
                if (isChangeAdjustOutput)
                {
                    // The adjust output is replaced by the file's engine data only when asked,
                    // otherwise the current one is kept.
                    DirectoryUtils.SafeDeleteAllFile(_tweakInputAdjustOutputDirectory);
                    lastProjectorConfiguration.CreateTweakBinaryFile(_tweakInputAdjustOutputDirectory);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                _logger.LogError(e.Message);
                return false;
            }
        }

        /// <inheritdoc/>
        public bool HasLabelImages => Directory.Exists(_detectOutputDirectory) && Directory.EnumerateFiles(_detectOutputDirectory).Any(f => f.Contains(".tif"));

        /// <inheritdoc/>
        public void SetTweakParamFromBinaryFile(Projector targetProjector, int projectorNum, int projectorId, bool isChangeAdjustOutput)
        {
            // The last-saved file becomes the set value and, when asked, the default too, so the
            // folders agree for this projector.
            var lastSaved = TweakParamFilePath(_tweakInputLastSavedParamsDirectory, projectorId);
            DirectoryUtils.SafeCopyFile(lastSaved, TweakParamFilePath(_tweakInputSetParamsDirectory, projectorId));
            if (isChangeAdjustOutput)
            {
                DirectoryUtils.SafeCopyFile(lastSaved, TweakParamFilePath(_tweakInputAdjustOutputDirectory, projectorId));
            }
            ApplyTweak(targetProjector, projectorNum, projectorId);
        }

        #endregion

        #region private

        private string DetectInputFilePath => _detectInputDirectory + "DETECT_PROJECTOR.xml";

        private string DefaultConfigurationFilePath => _directory + "/LastProjectorConfiguration.bin";

        private static string TweakParamFilePath(string directory, int projectorId)
        {
            // Id 3 in the set folder gives the path ending in
            // TweakData/Input/SetParams/ParameterPj3.bin.
            return directory + "ParameterPj" + projectorId.ToString(CultureInfo.InvariantCulture) + ".bin";
        }

        private void CreateDirectories()
        {
            foreach (var directory in new[] { _detectInputDirectory, _detectOutputDirectory, _tweakInputAdjustOutputDirectory,
                _tweakInputSetParamsDirectory, _tweakInputLastSavedParamsDirectory, _tweakOutputDirectory })
            {
                DirectoryUtils.SafeCreateDirectory(directory);
            }
        }

        private int CountSetTweakParams()
        {
            // Counts the ParameterPj*.bin files in the set folder as the number of projectors.
            return Directory.GetFiles(_tweakInputSetParamsDirectory, "ParameterPj*.bin").Length;
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read.
        /// </summary>
        private static TweakParam LoadTweakParam(string directory, int projectorId)
        {
            var tweakParam = new TweakParam();
            // The object is returned only when loading succeeded; otherwise null.
            return tweakParam.LoadFromBinaryFile(TweakParamFilePath(directory, projectorId)) ? tweakParam : null;
        }

        private static Lut3D CreateThroughLut()
        {
            var lut = new Lut3D();
            lut.SetThroghtLut();
            return lut;
        }

        /// <summary>
        /// Takes a copy of the captured picture into the detection input, where it outlives the camera's
        /// picture folder.
        /// </summary>
        private async Task<string> CapturePictureAsync(ICamera camera, string name, CancellationToken ct)
        {
            // The camera gives the captured file's path; its extension is kept and the name
            // becomes, for example, White1 or Black1.
            var captured = await camera.CaptureImageFileNameAsync(ct);
            var filePath = _detectInputDirectory + name + Path.GetExtension(captured);
            DirectoryUtils.SafeCopyFile(captured, filePath);
            return filePath;
        }

        /// <summary>
        /// Has the engine compute the 3D LUT and gain of one projector from its set tweak values and the
        /// adjustment's engine file, and sends them to the projector.
        /// </summary>
        private void ApplyTweak(Projector targetProjector, int projectorNum, int projectorId)
        {
            CreateDirectories();
            var no = projectorId.ToString(CultureInfo.InvariantCulture);
            // Output files are named by projector id, for example Lut3DPj2.bin and GainPj2.bin for
            // id 2.
            var lutFilePath = _tweakOutputDirectory + "Lut3DPj" + no + ".bin";
            var gainFilePath = _tweakOutputDirectory + "GainPj" + no + ".bin";
            // The engine gets every projector's set file, but only projectorId is marked as target
            // and given output files; with 3 projectors and id 2, the target flags are false,
            // true, false.
            var tweakInput = new TWEAK_PROJECTOR
            {
                VERSION = 1,
                PROJECTOR_NUMBER = projectorNum,
                // One projector is tweaked at a time.
                TWEAK_NUMBER = 1,
                INPUT = new TWEAK_PROJECTORINPUT
                {
                    TWEAK_TARGET = Enumerable.Range(1, projectorNum).Select(n => new TWEAK_PROJECTORANDBOOL { NO = (byte)n, IsTarget = n == projectorId }).ToArray(),
                    PARAMETERS = Enumerable.Range(1, projectorNum).Select(n => new TWEAK_PROJECTORANDFILEPATH { NO = (byte)n, FilePath = TweakParamFilePath(_tweakInputSetParamsDirectory, n) }).ToArray(),
                    ENGINE_FILE = _tweakInputAdjustOutputDirectory + "Tweak.bin",
                },
                OUTPUT = new TWEAK_PROJECTOROUTPUT
                {
                    LOG = _tweakOutputDirectory + "Tweak.log",
                    LUT3D = new TWEAK_PROJECTOROUTPUTLUT3D { PROJECTOR = new TWEAK_PROJECTORANDFILEPATH { NO = (byte)projectorId, FilePath = lutFilePath } },
                    GAIN = new TWEAK_PROJECTOROUTPUTGAIN { PROJECTOR = new TWEAK_PROJECTORANDFILEPATH { NO = (byte)projectorId, FilePath = gainFilePath } },
                },
            };
            // The input XML has one fixed name and is overwritten by each call.
            var tweakInputFilePath = _tweakOutputDirectory + "TWEAK_PROJECTOR.xml";
            XmlSerializerUtil.Write(tweakInputFilePath, tweakInput);
            RunEngine("TWEAK", tweakInputFilePath, _tweakOutputDirectory + ResultFileName);

            var lut = new Lut3D();
            var gain = new Gain();
            // Both output files must load; if either is missing or unreadable the run fails with
            // an adjustment error naming this projector.
            if (!lut.LoadFromBinaryFile(lutFilePath) || !gain.LoadFromBinaryFile(gainFilePath))
            {
                throw new AutoAlignmentException(targetProjector, LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
            }
            SendTweakResult(targetProjector, lut, gain);
        }

        private static void SendTweakResult(Projector projector, Lut3D lut, Gain gain)
        {
            // Engine gains are scaled by 2048 and rounded, so a gain of 1.1 gives 2252.8, sent as
            // 2253.
            var screenColorGain = new ScreenColorAdjustGain(
                (int)Math.Round(gain.GainRed * NeutralScreenColorGain),
                (int)Math.Round(gain.GainGreen * NeutralScreenColorGain),
                (int)Math.Round(gain.GainBlue * NeutralScreenColorGain));
            SendFactoryCommands(projector, fcmd =>
            {
                fcmd.SendSet3dLut(TweakLutBlock, lut.ConvertDataToByteArray());
                fcmd.SendSetScreenColorGain(screenColorGain);
            });
        }

        /// <summary>
        /// Factory commands need the factory command port open; it is closed again whatever happens.
        /// </summary>
        private static void SendFactoryCommands(Projector projector, Action<IFactoryCommand> send)
        {
            // Any response other than Ok fails before anything is sent.
            if (projector.UserCommand.SendSetFcmdPortOpenCommand() != UserCommandResponseCode.Ok)
            {
                throw new AutoAlignmentException(projector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
            }
            try
            {
                send(projector.FactoryCommand);
            }
            finally
            {
                projector.UserCommand.SendSetFcmdPortCloseCommand();
            }
        }

        /// <summary>
        /// Runs the colour engine with the mode, its input and its result file first, then reads the
        /// result: warnings are logged, an error it cannot continue from is thrown.
        /// </summary>
        private void RunEngine(params string[] arguments)
        {
            // The result file is always the third argument, after mode and input file.
            var resultFilePath = arguments[2];
            // An earlier result is deleted, so a result file found afterwards was written by this
            // run.
            if (File.Exists(resultFilePath))
            {
                File.Delete(resultFilePath);
            }

            // The engine path from settings is taken relative to the application's base folder;
            // Path.Combine keeps it unchanged if it is absolute.
            var enginePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.Default.ColorEngineFilePath);
            // Each argument is wrapped in double quotes, so paths containing spaces, such as the
            // working folder, stay one argument.
            var startInfo = new ProcessStartInfo(enginePath, string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            _logger.LogInfo(enginePath + " " + startInfo.Arguments);
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    // Waits with no time limit; the exit code is not read, only the result file.
                    process.WaitForExit();
                }
            }
            catch (Win32Exception e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage, e);
            }

            if (!File.Exists(resultFilePath))
            {
                throw new AutoAlignmentException(LanguageResource.Instance.AlgorithmErrorMessage_AdjustmentFailureErrorMessage);
            }
            ResultXml.Read(resultFilePath);
        }

        #endregion
    }
}
