/*
 * Declares one method per native EDSDK function the application calls, grouped under the same
 * category headings as the SDK. Every method returns an EdsError status code. Results come back
 * through out parameters. Cameras, lists, streams, directory items and images all travel as opaque
 * IntPtr handles, so one handle can flow from a creating call into later calls.
 */
using System;
using EdsdkLib;
using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// Internal to the assembly, since it has no access modifier; its parameter types come from
    /// EdsdkLib through the static import of Edsdk.
    /// </summary>
    interface IEdsdkWrapper
    {
        // SDKAPI
        EdsError EdsInitializeSdk();
        EdsError EdsTerminateSdk();

        // BASEAPI
        EdsError EdsRetain(IntPtr inRef);
        /// <summary>
        /// Retain and Release take a bare IntPtr, so the same pair serves every kind of handle the
        /// other calls return.
        /// </summary>
        EdsError EdsRelease(IntPtr inRef);
        /// <summary>
        /// Count and index lookup work together to walk a list handle such as the one from
        /// EdsGetCameraList: a count of 2 allows indexes 0 and 1.
        /// </summary>
        EdsError EdsGetChildCount(IntPtr inRef, out int outCount);
        EdsError EdsGetChildAtIndex(IntPtr inRef, int inIndex, out IntPtr outRef);
        EdsError EdsGetParent(IntPtr inRef, out IntPtr outParentRef);

        // PROPERTYAPI
        EdsError EdsGetPropertySize(IntPtr inRef, PropId inPropertyId, int inParam, out DataType outDataType, out int outSize);
        /// <summary>
        /// Raw overload: the caller passes the size reported by EdsGetPropertySize and a buffer
        /// pointer to receive that many bytes; the three overloads below return uint, EdsTime and
        /// string values directly instead.
        /// </summary>
        EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, int inPropertySize, IntPtr outPropertyData);
        EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, out uint outPropertyData);
        EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, out EdsTime outPropertyData);
        EdsError EdsGetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, out string outPropertyData);
        /// <summary>
        /// The value is passed as object, so one method covers every property type, with
        /// inPropertySize giving its size in bytes.
        /// </summary>
        EdsError EdsSetPropertyData(IntPtr inRef, PropId inPropertyId, int inParam, int inPropertySize, object inPropertyData);
        EdsError EdsGetPropertyDesc(IntPtr inRef, PropId inPropertyId, out EdsPropertyDesc outPropertyDesc);

        // CAMERAAPI
        EdsError EdsGetCameraList(out IntPtr outCameraListRef);
        EdsError EdsGetDeviceInfo(IntPtr inCameraRef, out EdsDeviceInfo outDeviceInfo);
        EdsError EdsOpenSession(IntPtr inCameraRef);
        EdsError EdsCloseSession(IntPtr inCameraRef);
        /// <summary>
        /// SendCommand takes a CameraCommand enum, while SendStatusCommand below takes a raw uint
        /// state code.
        /// </summary>
        EdsError EdsSendCommand(IntPtr inCameraRef, CameraCommand inCommand, int inParam);
        EdsError EdsSendStatusCommand(IntPtr inCameraRef, uint inCameraState, int inParam);
        EdsError EdsSetCapacity(IntPtr inCameraRef, EdsCapacity inCapacity);

        // VOLUMEAPI
        EdsError EdsGetVolumeInfo(IntPtr inCameraRef, out EdsVolumeInfo outVolumeInfo);
        EdsError EdsFormatVolume(IntPtr inVolumeRef);

        // DIRECTORYITEMAPI
        EdsError EdsGetDirectoryItemInfo(IntPtr inDirItemRef, out EdsDirectoryItemInfo outDirItemInfo);
        EdsError EdsDeleteDirectoryItem(IntPtr inDirItemRef);
        /// <summary>
        /// Copies inReadSize bytes of the directory item into a stream handle, such as one made by
        /// EdsCreateFileStream or EdsCreateMemoryStream.
        /// </summary>
        EdsError EdsDownload(IntPtr inDirItemRef, ulong inReadSize, IntPtr outStream);
        EdsError EdsDownloadCancel(IntPtr inDirItemRef);
        EdsError EdsDownloadComplete(IntPtr inDirItemRef);
        EdsError EdsDownloadThumbnail(IntPtr inDirItemRef, IntPtr outStream);
        EdsError EdsGetAttribute(IntPtr inDirItemRef, out FileAttributes outFileAttribute);
        EdsError EdsSetAttribute(IntPtr inDirItemRef, FileAttributes inFileAttribute);

        // STREAMAPI
        EdsError EdsCreateFileStream(String inFileName, FileCreateDisposition inCreateDisposition, Access inDesiredAccess, out IntPtr outStream);
        EdsError EdsCreateMemoryStream(ulong inBufferSize, out IntPtr outStream);
        EdsError EdsCreateFileStreamEx(String inFileName, FileCreateDisposition inCreateDisposition, Access inDesiredAccess, out IntPtr outStream);
        EdsError EdsCreateMemoryStreamFromPointer(IntPtr inUserBuffer, ulong inBufferSize, out IntPtr outStream);
        EdsError EdsGetPointer(IntPtr inStreamRef, out IntPtr outPointer);
        /// <summary>
        /// Reports the number of bytes actually read through outReadSize, separately from the
        /// requested inReadSize.
        /// </summary>
        EdsError EdsRead(IntPtr inStreamRef, ulong inReadSize, IntPtr outBuffer, out ulong outReadSize);
        EdsError EdsWrite(IntPtr inStreamRef, ulong inWriteSize, IntPtr inBuffer, out ulong outWrittenSize);
        EdsError EdsSeek(IntPtr inStreamRef, long inSeekOffset, SeekOrigin inSeekOrigin);
        EdsError EdsGetPosition(IntPtr inStreamRef, out ulong outPosition);
        EdsError EdsGetLength(IntPtr inStreamRef, out ulong outLength);
        EdsError EdsCopyData(IntPtr inStreamRef, ulong inWriteSize, IntPtr outStreamRef);
        EdsError EdsSetProgressCallback(IntPtr inRef, EdsProgressCallback inProgressFunc, ProgressOption inProgressOption, IntPtr inContext);

        // IMAGEAPI
        EdsError EdsCreateImageRef(IntPtr inStreamRef, out IntPtr outImageRef);
        EdsError EdsGetImageInfo(IntPtr inImageRef, ImageSource inImageSource, out EdsImageInfo outImageInfo);
        EdsError EdsGetImage(IntPtr inImageRef, ImageSource inImageSource, TargetImageType inImageType, EdsRect inSrcRect, EdsSize inDstSize, IntPtr outStreamRef);
        EdsError EdsSaveImage(IntPtr inImageRef, TargetImageType inImageType, EdsSaveImageSetting inSaveSetting, IntPtr outStreamRef);
        EdsError EdsCacheImage(IntPtr inImageRef, Boolean inUseCache);
        EdsError EdsReflectImageProperty(IntPtr inImageRef);

        // LIVEVIEWAPI
        EdsError EdsCreateEvfImageRef(IntPtr inStreamRef, out IntPtr outEvfImageRef);
        /// <summary>
        /// Takes the camera handle plus an image handle made by EdsCreateEvfImageRef from a stream;
        /// unlike the other download calls, it has no size or out value.
        /// </summary>
        EdsError EdsDownloadEvfImage(IntPtr inCameraRef, IntPtr outEvfImageRef);

        // EVENTAPI
        EdsError EdsSetCameraAddedHandler(EdsCameraAddedHandler inCameraAddedHandler, IntPtr inContext);
        EdsError EdsSetPropertyEventHandler(IntPtr inCameraRef, PropertyEvent inEvnet, EdsPropertyEventHandler inPropertyEventHandler, IntPtr inContext);
        EdsError EdsSetObjectEventHandler(IntPtr inCameraRef, ObjectEvent inEvnet, EdsObjectEventHandler inObjectEventHandler, IntPtr inContext);
        EdsError EdsSetCameraStateEventHandler(IntPtr inCameraRef, StateEvent inEvnet, EdsStateEventHandler inStateEventHandler, IntPtr inContext);
        /// <summary>
        /// Along with EdsInitializeSdk and EdsTerminateSdk, this is one of only three calls here
        /// that take no arguments at all.
        /// </summary>
        EdsError EdsGetEvent();
    }
}
