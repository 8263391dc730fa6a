/*
 * Runs a stack readjustment of projectors against a camera, using a previously saved readjustment
 * file. The overload taking only progress and a token loads that file, finds every listed
 * projector and the camera, and passes them to the main overload. The main overload stores
 * projector parameters, puts each projector into a half-white test pattern, enables its web API,
 * blacks out its screen, calculates camera exposure and then runs the stack alignment. It records
 * the projector list in a field so RestoreProjectorParameter, called from its finally block, can
 * undo the web API and test pattern changes. ExecuteAutoAdjustmentConsole wraps the same run in a
 * newly allocated Win32 console for output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Languages;
using System.Threading.Tasks;
using System.Threading;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    public class AutoStackReadjustment : IAutoAdjustment
    {
        /// <summary>
        /// Each helper is built here once and reused across runs; only the detector comes from the
        /// caller.
        /// </summary>
        public AutoStackReadjustment(DetectProjector projectorDetector)
        {
            if (projectorDetector == null)
            {
                throw new ArgumentNullException(nameof(projectorDetector));
            }
            _logger = LoggerFactory.GetLoggerInstance();
            _readjustmentManager = new ReadjustmentManager(projectorDetector);
            _projectorParameterRepair = new ProjectorParameterBackup();
            _testPatternProjection = new TestPatternProjection();
            _automaticExposureCalculator = new AutomaticExposureCalculator();
            _stackAlinment = new StackAlinment();
        }

        public bool CanExecuteReadjustment()
        {
            // Returns true only when the stack readjustment file exists; nothing else about the
            // setup is checked here.
            if(_readjustmentManager.IsExistReadjustStackFile() == false)
            {
                return false;
            }

            return true;
        }

        public void ExecuteAutoAdjustment(IProgress<int> progress, CancellationToken ct)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
            //カメラセットマネージャー
            using (var cameraSet = new CameraCollectionManager())
            {
                //設定ファイルのロード
                Console.WriteLine("loading setting file");
                // The camera collection opened above is disposed when this block ends. The found
                // camera is only usable inside it, which is why the whole adjustment runs nested
                // here.
                var settings = _readjustmentManager.LoadStackReadjustFile();

                //プロジェクターの探索
                Console.WriteLine("serching projectors");
                // The 3 and the one-second span are passed through to the search. The run stops
                // unless the number found equals the number listed in the file.
                var projectors = _readjustmentManager.SearchProjectors(settings.Projectors, 3, TimeSpan.FromSeconds(1), ct);
                if (settings.Projectors.Count() != projectors.Length)
                {
                    throw new AutoAlignmentException("★要翻訳★★文言精査★ 見つからないプロジェクターがあります。");
                }

                Console.WriteLine("→ {0} projectors found ",projectors.Count());

                // Single throws when no found projector, or more than one, matches the reference
                // serial number from the file.
                var referenceProjector = projectors.Single(b => b.EqualProjectorSerialNumber(settings.ReferenceProjector));
                Console.WriteLine("reference projector {0}", referenceProjector.ProjectorSerialNumber.ToString());

                //カメラの探索
                Console.WriteLine("serching cameras");
                // A null result means no camera matched the setting, and the run ends before any
                // projector is changed.
                var camera = _readjustmentManager.SearchCamera(settings.Camera,cameraSet);
                if(camera == null)
                {
                    throw new AutoAlignmentException("★要翻訳★★文言精査★ カメラが見つかりません。");
                }
                Console.WriteLine("{0} camera found", camera.CameraName);

                //再調整処理
                ExecuteAutoAdjustment(
                    camera: camera,
                    projectors: projectors,
                    referenceProjector: referenceProjector,
                    progress: progress,
                    ct: ct);
            }
        }

        public void ExecuteAutoAdjustment(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, IProgress<int> progress, CancellationToken ct)
        {
            if (camera == null)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            // The list is stored before any other step, so RestoreProjectorParameter, which loops
            // over this field, sees the projectors of this run.
            _projectors = projectors ?? throw new ArgumentNullException(nameof(projectors));

            if (referenceProjector == null)
            {
                throw new ArgumentNullException(nameof(referenceProjector));
            }

            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            // The run is split into fixed slices of 0 to 100: storing takes 0–5, test pattern
            // 5–15, web API 15–20, black fill 20–25, exposure 25–35 and alignment 35–100.
            ProgressReport executeAutoAdjustmentProgress = new ProgressReport(progressStart: 0, progressEnd: 100, progress: progress);
            var storeProjectorParameterProgress = executeAutoAdjustmentProgress.CreateSubProgressReport(progressStart: 0, progressEnd: 5);
            var setTestPatternProgress = executeAutoAdjustmentProgress.CreateSubProgressReport(progressStart: 5, progressEnd: 15);
            var enableWebApiProgress = executeAutoAdjustmentProgress.CreateSubProgressReport(progressStart: 15, progressEnd: 20);
            var fillScreenProgress = executeAutoAdjustmentProgress.CreateSubProgressReport(progressStart: 20, progressEnd: 25);
            var calculateExposureProgress = executeAutoAdjustmentProgress.CreateSubProgressReport(progressStart: 25, progressEnd: 35);
            var adjustmentProgress = executeAutoAdjustmentProgress.CreateSubProgressReport(progressStart: 35, progressEnd: 100);

            storeProjectorParameterProgress.Update(0, "パラメーターを保存します。");
            ct.ThrowIfCancellationRequested();
            // Storing happens before the try, so if it fails the finally restore does not run.
            // Once it succeeds, every later exit, including cancellation, restores.
            StoreProjectorParameter(projectors);
            try
            {
                storeProjectorParameterProgress.Update(50, "パラメーターを設定します。");
                ct.ThrowIfCancellationRequested();

                // Image-processing settings are applied only after the backup, so the restore can
                // bring the stored values back.
                ParameterSetForImageProcessing.SetCameraParameters(camera);
                ParameterSetForImageProcessing.SetProjectorParameters(projectors, referenceProjector);

                for (var i = 0; i < projectors.Count(); i++)
                {
                    var projector = projectors.ElementAt(i);
                    // This is the position within the slice. For example, with four projectors the
                    // third one (i = 2) reports 100.0 / 4 * 2 = 50.
                    var progressValue = (100.0 / projectors.Count()) * i;
                    setTestPatternProgress.Update(progressValue, projector.ToString() + " プロジェクターをテストパターンに入れます。");
                    Console.WriteLine("{0}:{1}", progressValue, projector.ToString() + " set projector to test pattern mode ");
                    ct.ThrowIfCancellationRequested();

                    // Any projector that refuses the test pattern stops the whole run; the restore
                    // below turns the pattern off again on the projectors switched before it.
                    if (UserCommandUtilities.ForceSendSetTestPattern(projector.UserCommand, TestPatternMode.RasterHalfWhite, true) == false)
                    {
                        throw new AutoAlignmentException(projector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);
                    }
                }

                for (var i = 0; i < projectors.Count(); i++)
                {
                    var projector = projectors.ElementAt(i);
                    // This loop reports 0 for every projector, so progress does not move within
                    // the web API slice.
                    var progressValue = 0.0;
                    enableWebApiProgress.Update(progressValue, projector.ToString() + " WEBAPIを有効化します。");
                    Console.WriteLine("{0}:{1}", 0, projector.ProjectorIPAddress.ToString() + " enable WEBAPI");
                    ct.ThrowIfCancellationRequested();
                    // The support flag is checked only after this fetch; a projector still
                    // reporting no support ends the run.
                    projector.FetchStartupWebApiInfo();
                    if (projector.WebApiSupport.Equals(true) == false)
                    {
                        Console.WriteLine("{0} cannnot enable WEBAPI", projector.ProjectorIPAddress.ToString());
                        throw new AutoAlignmentException(projector, "★要翻訳★★文言精査★ WEBAPIを有効にできませんでした。。");
                    }
                }

                for (var i = 0; i < projectors.Count(); i++)
                {
                    var projector = projectors.ElementAt(i);
                    var progressValue = (100.0 / projectors.Count()) * i;
                    fillScreenProgress.Update(progressValue, projector.ToString() + " 投影面を黒で塗りつぶします。");
                    Console.WriteLine("{0}:{1}", progressValue, projector.ProjectorIPAddress.ToString() + " draw BlackPattern ");
                    ct.ThrowIfCancellationRequested();
                    // Each screen is filled with black and then flipped, for every projector,
                    // before exposure is calculated.
                    _testPatternProjection.FillScreen(projector, Color.Black);
                    projector.DrawPattern.Flip();
                }

                calculateExposureProgress.Update(0, "自動露出処理を開始します。");
                Console.WriteLine("{0}:{1}", 0, "Calculate Exposure");
                ct.ThrowIfCancellationRequested();
                _automaticExposureCalculator.ExecuteAutomaticExposureCalculatorIso(camera, projectors, calculateExposureProgress, ct);

                adjustmentProgress.Update(0,"call _appContext.StackAlinment.StackAlinmentExecuteAsync");
                // The lambda returns the alignment task, which Task.Run unwraps, so Wait blocks
                // until the alignment finishes. A failure inside it surfaces here wrapped in an
                // AggregateException.
                Task.Run(() => _stackAlinment.StackAlinmentExecuteAsync(camera: camera, projectors: projectors, referenceProjector: referenceProjector, progress: adjustmentProgress, ct: ct)).Wait();
            }
            finally
            {
                _logger.LogDebug("画像処理用に設定したパラメーターを元に戻す");
                // The restore runs on every path once the parameters are stored, so an exception or
                // cancellation does not leave the projectors in their adjusted state.
                RestoreProjectorParameter();
            }
        }

        public void StoreProjectorParameter(IEnumerable<Projector> projectors)
        {
            if (projectors == null)
            {
                throw new ArgumentNullException(nameof(projectors));
            }

            // The mode is switched before storing; RestoreProjectorParameter resets it to None
            // after restoring.
            _projectorParameterRepair.SwitchMode(AutoAlignmentMode.StackSpecified);
            _projectorParameterRepair.StoreParameter(projectors);
        }

        /// <summary>
        /// This needs a prior call of the main ExecuteAutoAdjustment overload, because it loops
        /// over the projector list saved there. Parameters come back first, then web API is turned
        /// off on each projector, then each test pattern.
        /// </summary>
        public void RestoreProjectorParameter()
        {
            _projectorParameterRepair.RestoreParameterAtFinishRulerDecode();
            _projectorParameterRepair.SwitchMode(AutoAlignmentMode.None);

            _logger.LogDebug("WEBAPI無効化");
            foreach (var projector in _projectors)
            {
                projector.EnableWebApi(false);
            }

            _logger.LogDebug("テストパターン解除");
            foreach (var projector in _projectors)
            {
                // Unlike the forced send that switched the pattern on, this send's result is not
                // checked, so the loop carries on to the next projector when one reports failure.
                UserCommandUtilities.SendSetTestPattern(projector.UserCommand, TestPatternMode.TestPatternOff,false);
            }
        }

        public void SaveAdjustmentInformation()
        {
            // Every call throws, so callers of IAutoAdjustment cannot save information after this
            // adjustment.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applicationクラス以外で補正が実行されたときの動作
        /// </summary>
        public void ExecuteAutoAdjustmentConsole()
        {
            // A console is allocated for the process so the Console.WriteLine progress lines from
            // the run have somewhere visible to go.
            AllocConsole();

            // CONOUT$ opens the console's screen buffer. When that fails, output stays where it
            // was and the run still goes ahead.
            var stdHandle = CreateFileStream("CONOUT$", GENERIC_WRITE, FILE_SHARE_WRITE, FileAccess.Write);
            StreamWriter standardOutput = null;

            if (stdHandle != null)
            {
                standardOutput = new StreamWriter(stdHandle) { AutoFlush = true };
                Console.SetOut(standardOutput);
                Console.SetError(standardOutput);
            }

            try
            {
                // The token source stays local, so nothing outside can cancel this run. The
                // Progress has no handler attached, so its reports are dropped.
                var ctSource = new CancellationTokenSource();
                var ct = ctSource.Token;

                var progress = new Progress<int>();
                ExecuteAutoAdjustment(progress, ct);
                this._logger.LogInfo("再調整処理終了");
                Console.WriteLine("Adjustment success!");
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by the restore, is printed instead of
                // rethrown, so this method itself returns normally.
                Console.WriteLine("処理中にエラーが発生しました");
                Console.WriteLine("{0}", ex.ToString());
            }

            // console I/O
            Console.SetOut(TextWriter.Null);
            Console.SetError(TextWriter.Null);
            // The writer is released with the console handle it wraps.
            standardOutput?.Dispose();

            // The console is freed only after Console no longer points at the writer and the
            // writer is released.
            FreeConsole();
        }

        /// <summary>
        /// Returns null instead of throwing when the handle is invalid, so the caller checks for
        /// null before wrapping it.
        /// </summary>
        private static FileStream CreateFileStream(string name, uint win32DesiredAccess,
            uint win32ShareMode, FileAccess dotNetFileAccess)
        {
            // These are Win32 values: OPEN_EXISTING opens only something that already exists, and
            // 0x80 is the normal-attribute flag.
            const uint OPEN_EXISTING = 3;
            const uint FILE_ATTRIBUTE_NORMAL = 0x80;
            // Do P/Invoke to create a file handle using the Win32 CreateFile API
            SafeFileHandle handle = new SafeFileHandle(CreateFileW(name, win32DesiredAccess,
                win32ShareMode, IntPtr.Zero, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL,
                IntPtr.Zero), true);

            // If the handle is valid, try to create a FileStream around it
            if (!handle.IsInvalid)
            {
                // Use the existing P/Invoke-friendly FileStream constructor
                // The handle WILL be closed when the FileStream is closed
                return new FileStream(handle, dotNetFileAccess);
            }

            return null;
        }

        /// <summary> 
        /// コンソールアプリケーションを呼び出せるようPInvoke定義
        /// </summary>
        [DllImport("kernel32.dll",
            EntryPoint = "AllocConsole",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        internal static extern bool AllocConsole();

        [DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
        public static extern bool FreeConsole();

        [DllImport("kernel32.dll",
            EntryPoint = "CreateFileW",
            CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Auto,
            SetLastError = true)]
        private static extern IntPtr CreateFileW(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        /// <summary>
        /// Win32 write-access and write-share flags used when opening CONOUT$.
        /// </summary>
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_WRITE = 2;

        private readonly ILogger _logger;

        private ReadjustmentManager _readjustmentManager;
        private ProjectorParameterBackup _projectorParameterRepair;
        private TestPatternProjection _testPatternProjection;
        private AutomaticExposureCalculator _automaticExposureCalculator;
        private StackAlinment _stackAlinment;
        /// <summary>
        /// Set by the main ExecuteAutoAdjustment overload and read by RestoreProjectorParameter; it
        /// is null until the first run.
        /// </summary>
        private IEnumerable<Projector> _projectors;
    }
}
