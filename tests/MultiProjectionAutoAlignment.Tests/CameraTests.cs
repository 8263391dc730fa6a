/*
 * Checks the camera layer without a real camera. It covers the FileCamera that
 * CameraCollectionManager returns when the SDK finds none, EdsCamera's conversion between SDK
 * property codes and values through its tables, and how CameraLiveViewManager stops.
 * FakeEdsdkWrapper answers only the property calls that EdsCamera makes in the conversion test: it
 * stores what is set in a dictionary and returns the descriptions the test supplies. Every other
 * SDK entry point throws NotSupportedException, so an unexpected call fails that test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using EdsdkLib;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Tests.Support;
using MultiProjectionAutoAlignment.Utilities;
using Xunit;
using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Tests
{
    public class CameraTests
    {
        [Fact]
        public void FileCameraReplaysPicturesInNameOrderThenFailsWithFileOpenError()
        {
            // Each picture holds one character, so reading a returned file back shows which
            // picture a capture gave.
            string folder = TestPictures.EmptyPicturesFolder();
            // Written in reverse so that name order, not creation order, is what is checked.
            string second = Path.Combine(folder, "b.jpeg"), first = Path.Combine(folder, "A.jpeg");
            File.WriteAllText(second, "2");
            File.WriteAllText(first, "1");
            try
            {
                // As the program starts: the SDK (its stand-in here, with no camera attached) first.
                using (new EdsdkInitializer())
                using (var manager = new CameraCollectionManager())
                {
                    // With no camera attached, the collection holds exactly one camera, the
                    // FileCamera over the pictures folder.
                    ICamera camera = Assert.Single(manager.FetchCameraCollection());
                    Assert.IsType<FileCamera>(camera);
                    camera.Connect();
                    // Both capture methods draw from one sequence: the first call gets A.jpeg and
                    // the second gets b.jpeg, since A sorts before b both ordinally and ignoring
                    // case.
                    Assert.Equal("1", File.ReadAllText(camera.CaptureImageFileNameAsync(CancellationToken.None).Result));
                    Assert.Equal("2", File.ReadAllText(camera.CaptureRawImageFileNameAsync(CancellationToken.None).Result));
                    // A third capture has no picture left. Wait wraps the task's EdsException in
                    // an AggregateException, and the inner exception carries FileOpenError.
                    var error = Assert.Throws<AggregateException>(() => camera.CaptureImageFileNameAsync(CancellationToken.None).Wait());
                    Assert.Equal(EdsError.FileOpenError, Assert.IsType<EdsException>(error.InnerException).Code);
                }
            }
            finally
            {
                // Removed in finally, so a failed assertion does not leave pictures for the next
                // test that uses the folder.
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void EdsCameraConvertsPropertyCodesThroughTheTables()
        {
            // Only the descriptions set here exist; the fake's EdsGetPropertyDesc throws
            // KeyNotFoundException for any other property.
            var sdk = new FakeEdsdkWrapper();
            // Three codes, but only two values are expected: 32 reads as 2.8, 40 reads as 4.0, and
            // 0xff has no entry.
            sdk.Descriptions[PropId.Av] = new[] { 32, 40, 0xff };
            sdk.Descriptions[PropId.Tv] = new[] { 109, 112 };
            using (var camera = new EdsCamera(1, sdk))
            {
                // Codes missing from the table are left out.
                Assert.Equal(new[] { 2.8, 4.0 }, camera.FetchValidApertureValueProperties());
                // Tv codes 109 and 112 read back as 1/100 and 1/125, kept in description order.
                Assert.Equal(new[] { new Rational(1, 100), new Rational(1, 125) }, camera.FetchValidShutterSpeedProperties());

                // ISO 400 is stored as raw code 88 through EdsSetPropertyData. The fake unboxes to
                // uint, so the camera has to pass a uint.
                camera.UpdateLiveViewIsoValue(400);
                Assert.Equal(88u, sdk.Properties[PropId.ISOSpeed]);

                // −1/3 goes out as code 253, and FetchExposureCompensation reads it back through
                // EdsGetPropertyData and the same table.
                camera.SetExposureCompensation(new Rational(-1, 3));
                Assert.Equal(253u, sdk.Properties[PropId.ExposureCompensation]);
                Assert.Equal(new Rational(-1, 3), camera.FetchExposureCompensation());
                // 1/7 has no code in the table, so setting it throws.
                Assert.Throws<ArgumentOutOfRangeException>(() => camera.SetExposureCompensation(new Rational(1, 7)));
            }
        }

        [Fact]
        public void LiveViewRunsOneTaskThatStopsPromptlyWhileAFrameIsBeingRaised()
        {
            // Built with an empty picture list; the test relies on it raising live-view frames
            // even so.
            var camera = new FileCamera("FILECAMERA", "file camera", new string[0]);
            int frames = 0;
            // Set by the first frame, so the test knows a frame is being raised before it calls
            // StopLiveView.
            var raising = new ManualResetEventSlim();
            // Subscribed before the manager's own handler: holds the first frame until Stop has begun.
            camera.GotLiveViewFrame += (sender, e) =>
            {
                // Frames are counted on the live-view thread, so the counter is updated atomically
                // and read with Volatile.Read.
                Interlocked.Increment(ref frames);
                if (!raising.IsSet)
                {
                    raising.Set();
                    // Holds this first frame for 300 ms, so StopLiveView begins while the event is
                    // still being raised.
                    Thread.Sleep(300);
                }
            };
            using (var manager = new CameraLiveViewManager())
            {
                manager.StartLiveViewBitmap(camera);
                // A second start leaves the running live view as it is.
                manager.StartLiveViewBitmap(camera);
                // Waits up to 5 s for the first frame; the test fails if live view never raises
                // one.
                Assert.True(raising.Wait(5000));
                var watch = Stopwatch.StartNew();
                manager.StopLiveView();
                // StopLiveView must return within 2 s, even though the handler may still be
                // sleeping.
                Assert.InRange(watch.ElapsedMilliseconds, 0, 2000);
                // No new frame during another 300 ms shows that no task still raises frames after
                // the stop, including any from the repeated start.
                int framesAtStop = Volatile.Read(ref frames);
                Thread.Sleep(300);
                Assert.Equal(framesAtStop, Volatile.Read(ref frames));
            }
        }

        /// <summary>
        /// A camera that only keeps property values and descriptions.
        /// </summary>
        private class FakeEdsdkWrapper : IEdsdkWrapper
        {
            /// <summary>
            /// Raw values by property, written by EdsSetPropertyData or by the test and read by
            /// EdsGetPropertyData.
            /// </summary>
            public readonly Dictionary<PropId, uint> Properties = new Dictionary<PropId, uint>();
            /// <summary>
            /// Valid codes for each property, supplied by the test and returned through
            /// EdsGetPropertyDesc.
            /// </summary>
            public readonly Dictionary<PropId, int[]> Descriptions = new Dictionary<PropId, int[]>();

            public EdsError EdsGetDeviceInfo(IntPtr inCameraRef, out EdsDeviceInfo outDeviceInfo)
            {
                // Only the description is filled in; the other fields keep their default values.
                outDeviceInfo = new EdsDeviceInfo { szDeviceDescription = "fake" };
                return EdsError.EDS_ERR_OK;
            }

            public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, out uint outPropertyData)
            {
                // A property that was never set answers InvalidParameter, and TryGetValue leaves
                // the out value 0.
                return Properties.TryGetValue(inPropertyId, out outPropertyData) ? EdsError.EDS_ERR_OK : EdsError.InvalidParameter;
            }

            public EdsError EdsSetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, int inPropertySize, object inPropertyData)
            {
                // The unbox needs a boxed uint, and any other type throws InvalidCastException;
                // the size and the param are ignored.
                Properties[inPropertyId] = (uint)inPropertyData;
                return EdsError.EDS_ERR_OK;
            }

            public EdsError EdsGetPropertyDesc(IntPtr inRef, PropId inPropertyId, out EdsPropertyDesc outPropertyDesc)
            {
                int[] codes = Descriptions[inPropertyId];
                // PropDesc is zero-padded to 128 entries, and NumElements tells how many are real.
                // More than 128 codes would give a negative array length and throw
                // OverflowException.
                outPropertyDesc = new EdsPropertyDesc { NumElements = codes.Length, PropDesc = codes.Concat(new int[128 - codes.Length]).ToArray() };
                return EdsError.EDS_ERR_OK;
            }

            /// <summary>
            /// Release answers OK instead of throwing, unlike the members below.
            /// </summary>
            public EdsError EdsRelease(IntPtr inRef) => EdsError.EDS_ERR_OK;

            /// <summary>
            /// Every call from here on throws NotSupportedException, so any use of these members by
            /// EdsCamera fails the test.
            /// </summary>
            public EdsError EdsInitializeSdk() => throw new NotSupportedException();
            public EdsError EdsTerminateSdk() => throw new NotSupportedException();
            public EdsError EdsRetain(IntPtr inRef) => throw new NotSupportedException();
            public EdsError EdsGetChildCount(IntPtr inRef, out int outCount) => throw new NotSupportedException();
            public EdsError EdsGetChildAtIndex(IntPtr inRef, int inIndex, out IntPtr outRef) => throw new NotSupportedException();
            public EdsError EdsGetParent(IntPtr inRef, out IntPtr outParentRef) => throw new NotSupportedException();
            public EdsError EdsGetPropertySize(IntPtr inRef, PropId inPropertyId, int inParam, out DataType outDataType, out int outSize) => throw new NotSupportedException();
            public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, int inPropertySize, IntPtr outPropertyData) => throw new NotSupportedException();
            public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, out EdsTime outPropertyData) => throw new NotSupportedException();
            public EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, out string outPropertyData) => throw new NotSupportedException();
            public EdsError EdsGetCameraList(out IntPtr outCameraListRef) => throw new NotSupportedException();
            public EdsError EdsOpenSession(IntPtr inCameraRef) => throw new NotSupportedException();
            public EdsError EdsCloseSession(IntPtr inCameraRef) => throw new NotSupportedException();
            public EdsError EdsSendCommand(IntPtr inCameraRef, CameraCommand inCommand, int inParam) => throw new NotSupportedException();
            public EdsError EdsSendStatusCommand(IntPtr inCameraRef, uint inCameraState, int inParam) => throw new NotSupportedException();
            public EdsError EdsSetCapacity(IntPtr inCameraRef, EdsCapacity inCapacity) => throw new NotSupportedException();
            public EdsError EdsGetVolumeInfo(IntPtr inCameraRef, out EdsVolumeInfo outVolumeInfo) => throw new NotSupportedException();
            public EdsError EdsFormatVolume(IntPtr inVolumeRef) => throw new NotSupportedException();
            public EdsError EdsGetDirectoryItemInfo(IntPtr inDirItemRef, out EdsDirectoryItemInfo outDirItemInfo) => throw new NotSupportedException();
            public EdsError EdsDeleteDirectoryItem(IntPtr inDirItemRef) => throw new NotSupportedException();
            public EdsError EdsDownload(IntPtr inDirItemRef, ulong inReadSize, IntPtr outStream) => throw new NotSupportedException();
            public EdsError EdsDownloadCancel(IntPtr inDirItemRef) => throw new NotSupportedException();
            public EdsError EdsDownloadComplete(IntPtr inDirItemRef) => throw new NotSupportedException();
            public EdsError EdsDownloadThumbnail(IntPtr inDirItemRef, IntPtr outStream) => throw new NotSupportedException();
            public EdsError EdsGetAttribute(IntPtr inDirItemRef, out Edsdk.FileAttributes outFileAttribute) => throw new NotSupportedException();
            public EdsError EdsSetAttribute(IntPtr inDirItemRef, Edsdk.FileAttributes inFileAttribute) => throw new NotSupportedException();
            public EdsError EdsCreateFileStream(string inFileName, FileCreateDisposition inCreateDisposition, Access inDesiredAccess, out IntPtr outStream) => throw new NotSupportedException();
            public EdsError EdsCreateMemoryStream(ulong inBufferSize, out IntPtr outStream) => throw new NotSupportedException();
            public EdsError EdsCreateFileStreamEx(string inFileName, FileCreateDisposition inCreateDisposition, Access inDesiredAccess, out IntPtr outStream) => throw new NotSupportedException();
            public EdsError EdsCreateMemoryStreamFromPointer(IntPtr inUserBuffer, ulong inBufferSize, out IntPtr outStream) => throw new NotSupportedException();
            public EdsError EdsGetPointer(IntPtr inStreamRef, out IntPtr outPointer) => throw new NotSupportedException();
            public EdsError EdsRead(IntPtr inStreamRef, ulong inReadSize, IntPtr outBuffer, out ulong outReadSize) => throw new NotSupportedException();
            public EdsError EdsWrite(IntPtr inStreamRef, ulong inWriteSize, IntPtr inBuffer, out ulong outWrittenSize) => throw new NotSupportedException();
            public EdsError EdsSeek(IntPtr inStreamRef, long inSeekOffset, Edsdk.SeekOrigin inSeekOrigin) => throw new NotSupportedException();
            public EdsError EdsGetPosition(IntPtr inStreamRef, out ulong outPosition) => throw new NotSupportedException();
            public EdsError EdsGetLength(IntPtr inStreamRef, out ulong outLength) => throw new NotSupportedException();
            public EdsError EdsCopyData(IntPtr inStreamRef, ulong inWriteSize, IntPtr outStreamRef) => throw new NotSupportedException();
            public EdsError EdsSetProgressCallback(IntPtr inRef, EdsProgressCallback inProgressFunc, ProgressOption inProgressOption, IntPtr inContext) => throw new NotSupportedException();
            public EdsError EdsCreateImageRef(IntPtr inStreamRef, out IntPtr outImageRef) => throw new NotSupportedException();
            public EdsError EdsGetImageInfo(IntPtr inImageRef, ImageSource inImageSource, out EdsImageInfo outImageInfo) => throw new NotSupportedException();
            public EdsError EdsGetImage(IntPtr inImageRef, ImageSource inImageSource, TargetImageType inImageType, EdsRect inSrcRect, EdsSize inDstSize, IntPtr outStreamRef) => throw new NotSupportedException();
            public EdsError EdsSaveImage(IntPtr inImageRef, TargetImageType inImageType, EdsSaveImageSetting inSaveSetting, IntPtr outStreamRef) => throw new NotSupportedException();
            public EdsError EdsCacheImage(IntPtr inImageRef, bool inUseCache) => throw new NotSupportedException();
            public EdsError EdsReflectImageProperty(IntPtr inImageRef) => throw new NotSupportedException();
            public EdsError EdsCreateEvfImageRef(IntPtr inStreamRef, out IntPtr outEvfImageRef) => throw new NotSupportedException();
            public EdsError EdsDownloadEvfImage(IntPtr inCameraRef, IntPtr outEvfImageRef) => throw new NotSupportedException();
            public EdsError EdsSetCameraAddedHandler(EdsCameraAddedHandler inCameraAddedHandler, IntPtr inContext) => throw new NotSupportedException();
            public EdsError EdsSetPropertyEventHandler(IntPtr inCameraRef, PropertyEvent inEvnet, EdsPropertyEventHandler inPropertyEventHandler, IntPtr inContext) => throw new NotSupportedException();
            public EdsError EdsSetObjectEventHandler(IntPtr inCameraRef, ObjectEvent inEvnet, EdsObjectEventHandler inObjectEventHandler, IntPtr inContext) => throw new NotSupportedException();
            public EdsError EdsSetCameraStateEventHandler(IntPtr inCameraRef, StateEvent inEvnet, EdsStateEventHandler inStateEventHandler, IntPtr inContext) => throw new NotSupportedException();
            public EdsError EdsGetEvent() => throw new NotSupportedException();
        }
    }
}
