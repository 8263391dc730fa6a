/*
 * Records how a multi-projector readjustment was set up and finds the same hardware again later.
 * It captures the camera serial number, each projector's serial number and IP address, the
 * alignment mode, and tile layout or marker corners. This record is stored as XML in a settings
 * folder under a file name chosen by mode, and loaded back from there. When read back, the saved
 * serial numbers pick the matching camera from a collection. Projectors are found first by their
 * stored IP address and then through repeated discovery broadcasts. Every camera read connects,
 * reads the serial number and disconnects again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public class ReadjustmentManager
    {
        private readonly ILogger _logger;
        private IMpaaFileManager _fileManager;
        /// <summary>
        /// Used when AdjustMode is none of Tile, StackFourCorner or StackSpecified;
        /// DeleteReadjustmentFile removes only this name.
        /// </summary>
        private const string _adjustXmlFileName = "adjust.xml";
        private const string _adjustTileXmlFileName = "adjust_tile.xml";
        private const string _adjustStackXmlFileName = "adjust_stack.xml";
        /// <summary>
        /// Serves both the direct IP lookup and the discovery broadcasts in SearchProjectors.
        /// </summary>
        private DetectProjector _projectorDetector;

        /// <summary>
        /// Uses the shared DetectProjector.Instance and a file manager over the "Settings" folder.
        /// </summary>
        public ReadjustmentManager()
            : this(DetectProjector.Instance, new MpaaFileManager("Settings"))
        {
        }

        public ReadjustmentManager(DetectProjector projectorDetector)
            : this(projectorDetector, new MpaaFileManager("Settings"))
        {
        }

        public ReadjustmentManager(DetectProjector projectorDetector, IMpaaFileManager fileManager)
        {
            this._logger = LoggerFactory.GetLoggerInstance();

            this._projectorDetector = projectorDetector ?? throw new ArgumentNullException(nameof(projectorDetector));
            this._fileManager = fileManager ?? throw new ArgumentNullException(nameof(fileManager));
            // Runs once per instance before any save or load, so the settings folder is prepared
            // before file names are resolved in it.
            this._fileManager.CreateDirectory();
        }

        /// <summary>
        /// The mode follows referenceProjector: null gives StackFourCorner with an empty
        /// ReferenceProjector, and any projector gives StackSpecified with its serial number. A
        /// null pos gives useMarkerPosition false and all four corners (0,0). SaveReadjustFile
        /// later overwrites useMarkerPosition for both stack modes, to true and false respectively.
        /// </summary>
        public ReadjustmentSettingInformation CreateStackInfo(ICamera camera, IEnumerable<Projector> projectors, Projector referenceProjector, FourPoints<System.Drawing.Point> pos)
        {
            if (camera == null) { throw new ArgumentNullException(nameof(camera)); }
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }

            // Connects to and disconnects from the camera. Only EdsCamera and FileCamera are
            // accepted, and any other type throws FormatException.
            ReadjustmentCameraInfo cameraInfo = CreateReadjustmentCameraInformation(camera);
            AutoAlignmentMode mode = AutoAlignmentMode.StackFourCorner;
            var referenceSerialNumber = "";
            if (referenceProjector != null) {
                referenceSerialNumber = referenceProjector.ProjectorSerialNumber;
                mode = AutoAlignmentMode.StackSpecified;
            }

            // The Select is deferred, and ToList in the initializer copies the projector data into
            // the result at this point.
            var proectorInfo = projectors.Select((b) => new ReadjustmentProjectorInfo { SerialNumber = b.ProjectorSerialNumber, IPAddress = b.ProjectorIPAddress });
            return new ReadjustmentSettingInformation()
            {
                AdjustMode = mode,                         // 再調整モードはStack固定
                ReferenceProjector = referenceSerialNumber,             // 基準に表示するプロジェクタ情報
                Camera = cameraInfo,
                Projectors = proectorInfo.ToList(),
                useMarkerPosition = pos != null ? true : false,
                TL = pos?.TopLeft ?? new System.Drawing.Point(0, 0),
                TR = pos?.TopRight ?? new System.Drawing.Point(0, 0),
                BL = pos?.BottomLeft ?? new System.Drawing.Point(0, 0),
                BR = pos?.BottomRight ?? new System.Drawing.Point(0, 0),
            };
        }
        
        /// <summary>
        /// Passes nulls through, so the result is always StackFourCorner with no marker corners.
        /// </summary>
        public ReadjustmentSettingInformation CreateStackInfo(ICamera camera, IEnumerable<Projector> projectors)
        {
            if (camera == null) { throw new ArgumentNullException(nameof(camera)); }
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }

            return this.CreateStackInfo(camera, projectors, null, null);
        }

        /// <summary>
        /// Like the tile and stack checks, the name is resolved in the directory that
        /// SaveReadjustFile writes to.
        /// </summary>
        public bool IsExistReadjustFile()
        {
            return _fileManager.IsExistFile(_adjustXmlFileName);
        }

        public bool IsExistReadjustTileFile()
        {
            // Tests the full path built by the file manager directly on disk, unlike
            // IsExistReadjustFile, which hands the bare name to the file manager.
            return File.Exists(_fileManager.MakeFullPath(_adjustTileXmlFileName));
        }

        public bool IsExistReadjustStackFile()
        {
            return File.Exists(_fileManager.MakeFullPath(_adjustStackXmlFileName));
        }

        /// <summary>
        /// Returns null when adjust.xml is absent. Otherwise a new object is filled by FromXml, and
        /// the stored AdjustMode is not checked against the file name.
        /// </summary>
        public ReadjustmentSettingInformation? LoadReadjustFile()
        {
            if (!this.IsExistReadjustFile())
            {
                return null;
            }

            var info = new ReadjustmentSettingInformation();
            info.FromXml(_fileManager.MakeFullPath(_adjustXmlFileName));
            return info;
        }

        public ReadjustmentSettingInformation? LoadTileReadjustFile()
        {
            string fullPath = _fileManager.MakeFullPath(_adjustTileXmlFileName);
            // Unlike LoadReadjustFile, the existence check receives the already-built full path
            // rather than the bare file name.
            if (!_fileManager.IsExistFile(fullPath))
            {
                return null;
            }

            var info = new ReadjustmentSettingInformation();
            info.FromXml(fullPath);
            return info;
        }

        public ReadjustmentSettingInformation? LoadStackReadjustFile()
        {
            // Same sequence as the tile loader, using adjust_stack.xml.
            string fullPath = _fileManager.MakeFullPath(_adjustStackXmlFileName);
            if (!_fileManager.IsExistFile(fullPath))
            {
                return null;
            }

            var info = new ReadjustmentSettingInformation();
            info.FromXml(fullPath);
            return info;
        }

        /// <summary>
        /// Chooses the file by mode and mutates the caller's settings. Tile goes to adjust_tile.xml
        /// with useMarkerPosition true. StackFourCorner goes to adjust_stack.xml with true.
        /// StackSpecified goes to adjust_stack.xml with false. Any other mode goes to adjust.xml
        /// with the flag left as given. Both stack modes share one file name.
        /// </summary>
        public void SaveReadjustFile(ReadjustmentSettingInformation settings)
        {
            if (settings == null) { throw new ArgumentNullException(nameof(settings)); }

            this._logger.LogDebug("再調整用の情報をファイルに出力します。");
            string adjFileName = _adjustXmlFileName;
            switch (settings.AdjustMode)
            {
                case AutoAlignmentMode.Tile:
                    adjFileName = _adjustTileXmlFileName;
                    settings.useMarkerPosition = true;
                    break;
                case AutoAlignmentMode.StackFourCorner:
                    adjFileName = _adjustStackXmlFileName;
                    settings.useMarkerPosition = true;
                    break;
                case AutoAlignmentMode.StackSpecified:
                    adjFileName = _adjustStackXmlFileName;
                    settings.useMarkerPosition = false;
                    break;
                default:
                    break;
            }


            // Written after the switch so the file carries the flag the mode forced.
            settings.ToXml(_fileManager.MakeFullPath(adjFileName));
        }

        /// <summary>
        /// Only adjust.xml is removed; the tile and stack files are untouched.
        /// </summary>
        public void DeleteReadjustmentFile()
        {
            this._logger.LogDebug("再調整用ファイルを削除します。");
            this._fileManager.DeleteFile(_adjustXmlFileName);
        }

        /// <summary>
        /// Dispatches on the runtime camera type and throws FormatException, with "camera" as its
        /// message, for any type other than the two handled.
        /// </summary>
        private static ReadjustmentCameraInfo CreateReadjustmentCameraInformation(ICamera camera)
        {
            switch (camera)
            {
                case EdsCamera edsCamera:
                    return CreateReadjustmentEdsCameraInformation(edsCamera);
                case FileCamera fileCamera:
                    return CreateReadjustmentFileCameraInformation(fileCamera);
                default:
                    break;
            }

            throw new FormatException(nameof(camera));
        }

        private static ReadjustmentCameraInfo CreateReadjustmentEdsCameraInformation(EdsCamera camera)
        {
            try
            {
                // A failed connect is wrapped in AutoAlignmentException. Disconnect is not
                // attempted, because the finally block belongs to the later try.
                camera.Connect();
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }

            // Reading the serial number sits inside this try so that Disconnect in the finally
            // runs whether or not the read throws.
            try
            {
                return new ReadjustmentCameraInfo
                {
                    SerialNumber = camera.SerialNumber,
                };
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }
            finally
            {
                camera.Disconnect();
            }
        }
        /// <summary>
        /// Same connect, read, disconnect sequence as the EDS variant, catching the same
        /// EdsException type.
        /// </summary>
        private static ReadjustmentCameraInfo CreateReadjustmentFileCameraInformation(FileCamera camera)
        {
            try
            {
                camera.Connect();
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }

            try
            {
                return new ReadjustmentCameraInfo
                {
                    SerialNumber = camera.SerialNumber,
                };
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }
            finally
            {
                camera.Disconnect();
            }
        }

        /// <summary>
        /// FirstOrDefault connects to each camera in turn until a serial number matches, and
        /// returns null when none does. A camera of an unhandled type met before a match throws
        /// FormatException and ends the search.
        /// </summary>
        public ICamera? SearchCamera(ReadjustmentCameraInfo cameraInfo, CameraCollectionManager cameraCollectionManager)
        {
            if (cameraInfo == null) { throw new ArgumentNullException(nameof(cameraInfo)); }
            if (cameraCollectionManager == null) { throw new ArgumentNullException(nameof(cameraCollectionManager)); }

            return cameraCollectionManager.FetchCameraCollection().FirstOrDefault(b => IsEqualSerialNumberOfCamera(b, cameraInfo.SerialNumber));
        }

        /// <summary>
        /// Same type dispatch as CreateReadjustmentCameraInformation, but returning the serial
        /// comparison instead of building info.
        /// </summary>
        private static bool IsEqualSerialNumberOfCamera(ICamera camera, string serialNumber)
        {
            switch (camera)
            {
                case EdsCamera edsCamera:
                    return IsEqualSerialNumberOfEdsCamera(edsCamera, serialNumber);
                case FileCamera fileCamera:
                    return IsEqualSerialNumberOfFileCamera(fileCamera, serialNumber);
                default:
                    break;
            }

            throw new FormatException(nameof(camera));
        }


        private static bool IsEqualSerialNumberOfEdsCamera(EdsCamera camera, string serialNumber)
        {
            try
            {
                camera.Connect();
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }

            try
            {
                // Ordinal, case-sensitive comparison; two null serial numbers also compare equal.
                return String.CompareOrdinal(serialNumber, camera.SerialNumber) == 0;
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }
            finally
            {
                camera.Disconnect();
            }
        }

        /// <summary>
        /// Always produces Tile mode. Each dictionary entry contributes its projector's serial
        /// number and IP plus its row and column. pointsInCamera is read directly, so it must be
        /// non-null here, unlike pos in CreateStackInfo. ReferenceProjector and useMarkerPosition
        /// are left unset, and saving a Tile record sets the flag to true.
        /// </summary>
        internal ReadjustmentSettingInformation CreateBlendInfo(ICamera camera, Dictionary<Projector, TileLayoutRowColumn> pjPositions, int row, int col, int stack, int horizontalEdgeBlendWidth, int verticalEdgeBlendWidth, FourPoints<System.Drawing.Point> pointsInCamera)
        {
            if (camera == null) { throw new ArgumentNullException(nameof(camera)); }
            if (pjPositions == null) { throw new ArgumentNullException(nameof(pjPositions)); }

            ReadjustmentCameraInfo cameraInfo = CreateReadjustmentCameraInformation(camera);

            var proectorInfo = pjPositions.Select((b) => new ReadjustmentProjectorInfo { SerialNumber = b.Key.ProjectorSerialNumber, IPAddress = b.Key.ProjectorIPAddress, TileLayoutColumnIndex = b.Value.Column, TileLayoutRowIndex = b.Value.Row });
            return new ReadjustmentSettingInformation()
            {
                AdjustMode = AutoAlignmentMode.Tile,                         // 再調整モードは常時タイリング
                Camera = cameraInfo,
                Projectors = proectorInfo.ToList(),
                TileLayoutRow = row,
                TileLayoutColumn = col,
                TileLayoutStack = stack,
                HorizontalEdgeBlendWidth = horizontalEdgeBlendWidth,
                VerticalEdgeBlendWidth = verticalEdgeBlendWidth,
                TL = pointsInCamera.TopLeft,
                TR = pointsInCamera.TopRight,
                BR = pointsInCamera.BottomRight,
                BL = pointsInCamera.BottomLeft,
            };
        }

        /// <summary>
        /// Mirrors IsEqualSerialNumberOfEdsCamera for file cameras.
        /// </summary>
        private static bool IsEqualSerialNumberOfFileCamera(FileCamera camera, string serialNumber)
        {
            try
            {
                camera.Connect();
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }

            try
            {
                return String.CompareOrdinal(serialNumber, camera.SerialNumber) == 0;
            }
            catch (EdsException e)
            {
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_CameraSettingErrorMessage, e);
            }
            finally
            {
                camera.Disconnect();
            }
        }
        /// <summary>
        /// The first pass looks each projector up by its stored IP and accepts it only if the
        /// serial number also matches, so another unit now at that address is skipped. The
        /// remaining entries are then retried up to times rounds, each broadcasting discovery,
        /// waiting delay and looking up by serial number. Example: three entries, two found by IP,
        /// and times 3 with the third appearing after the first broadcast returns all three after
        /// one round. With times 0, only the IP results come back.
        /// </summary>
        public Projector[] SearchProjectors(IEnumerable<ReadjustmentProjectorInfo> projectorInformations, int times, TimeSpan delay, CancellationToken ct)
        {
            if (projectorInformations == null) { throw new ArgumentNullException(nameof(projectorInformations)); }
            var projectors = new List<Projector>();

            foreach ( var info in projectorInformations)
            {
                var p =  this._projectorDetector.SearchProjectorByIPAddress(info.IPAddress);
                if( p != null && p.EqualProjectorSerialNumber( info.SerialNumber ) )
                {
                    projectors.Add( p );
                }
            }
            // The filter is lazy and checks the growing projectors list whenever it is enumerated,
            // so each reassignment narrows the set to entries still unmatched.
            projectorInformations = RemoveElementByProjector(projectorInformations, projectors);
            if (!projectorInformations.Any())
            {
                return projectors.ToArray();
            }

            for ( int i = 0; i < times; i++ )
            {
                this._projectorDetector.SendDiscovery();
                // Blocks the calling thread. If ct is cancelled during the wait, GetResult throws
                // TaskCanceledException and the search ends without returning the partial list.
                Task.Delay(delay, ct).GetAwaiter().GetResult();

                foreach (var info in projectorInformations)
                {
                    var p = this._projectorDetector.SearchDetectedProjectorBySerialNumber(info.SerialNumber);
                    if (p != null)
                    {
                        projectors.Add(p);
                    }
                }
                projectorInformations = RemoveElementByProjector(projectorInformations, projectors);
                if (!projectorInformations.Any())
                {
                    return projectors.ToArray();
                }
            }

            // Reached after all rounds fail to find everything; the result may hold fewer
            // projectors than requested.
            return projectors.ToArray();
        }

        /// <summary>
        /// Keeps the entries whose serial number matches no projector in the given collection.
        /// </summary>
        private static IEnumerable<ReadjustmentProjectorInfo> RemoveElementByProjector(IEnumerable<ReadjustmentProjectorInfo> projectorInformations, IEnumerable<Projector> projectors)
        {
            return projectorInformations.Where( ( info ) => !projectors.Any( ( projector ) => projector.EqualProjectorSerialNumber( info.SerialNumber ) ) );
        }
        [Obsolete("プロジェクターの電源は入っている前提のためこの関数は使用しません。")]
        public void ProjectorPowerOn(IEnumerable<Projector> projectors, DateTime timeup, TimeSpan delay, ProgressReport progressReport, CancellationToken ct)
        {
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }
            if (progressReport == null) { throw new ArgumentNullException(nameof(progressReport)); }

            // Powering on reports progress on 0–30 of the parent scale, and waiting reports on
            // 30–100.
            var reportPowerOnStage = progressReport.CreateSubProgressReport(0.0, 30.0);
            var reportWaitingStage = progressReport.CreateSubProgressReport(30.0, 100.0);

            List<Projector> turnOnProjectors = new List<Projector>();
            // With four projectors, the projector at i = 2 reports progress 50.0 on the power-on
            // sub-report.
            for (int i = 0; i < projectors.Count(); i++)
            {
                var projector = projectors.ElementAt(i);
                double progress = (100.0 / projectors.Count()) * i;
                reportPowerOnStage.Update(progress, $"{projector.ToString()} プロジェクターの電源を入れます。");
                IUserCommand command = projector.UserCommand;

                UserCommandResponse<PowerStatus?> response = command.SendGetPowerCommand();
                if (!response.IsOk)
                {
                    throw new AutoAlignmentException(projector, "★要翻訳★★文言精査★ 通信エラー");
                }

                // A projector already On needs neither a command nor a wait. A projector in Off2On
                // is only added to the wait list.
                if(response.Content.Equals(PowerStatus.On))
                {
                    continue;
                }
                if (response.Content.Equals(PowerStatus.Off2On))
                {
                    turnOnProjectors.Add(projector);
                    continue;
                }

                // Any other status gets a power-on command, and the projector is then awaited.
                var commandResponse = command.SendSetPowerCommand(true);
                if (commandResponse != UserCommandResponseCode.Ok)
                {
                    throw new AutoAlignmentException(projector, "★要翻訳★★文言精査★ 通信エラー");
                }
                turnOnProjectors.Add(projector);
            }

            // Polls until the deadline and returns normally when it passes, even if some
            // projectors never reported On.
            while (DateTime.Now < timeup )
            {
                // Recreated every round, so each round queries every projector in turnOnProjectors
                // again.
                List<Projector> checkedProjectors = new List<Projector>();

                foreach (var projector in turnOnProjectors)
                {
                    // The fraction is computed against all projectors passed in, not only those
                    // being awaited.
                    var progress = (100.0 / projectors.Count()) * checkedProjectors.Count();
                    reportWaitingStage.Update( progress,$"{projector.ToString()} プロジェクターの電源が入るのを待ちます。");

                    //未起動のプロジェクターのみ、起動チェック処理をする。
                    if (checkedProjectors.Any(b => projector.EqualProjectorSerialNumber(b.ProjectorSerialNumber)))
                    {
                        continue;
                    }

                    IUserCommand command = projector.UserCommand;
                    UserCommandResponse<PowerStatus?> response = command.SendGetPowerCommand();
                    if (!response.IsOk)
                    {
                        throw new AutoAlignmentException(projector, "★要翻訳★★文言精査★ 通信エラー");
                    }
                    if (response.Content.Equals(PowerStatus.On))
                    {
                        checkedProjectors.Add(projector);
                    }
                }

                // Ends the wait only when every awaited projector reported On within this same
                // round.
                if (checkedProjectors.Count() == turnOnProjectors.Count())
                {
                    break;
                }

                // Pauses between rounds; cancelling ct makes GetResult throw.
                Task.Delay(delay, ct).GetAwaiter().GetResult();
            };
        }
    }
}
