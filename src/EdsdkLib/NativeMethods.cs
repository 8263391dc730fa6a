/*
 * Declares P/Invoke entry points into EDSDK.dll and managed wrappers for the property getter.
 * Every SDK handle alias maps to IntPtr, so the alias names only document which kind of reference
 * a parameter expects; the compiler accepts any handle in any slot. Each declaration and wrapper
 * reports its outcome as an Edsdk.EdsError value. The wrappers allocate unmanaged memory sized for
 * the requested type, call the raw EdsGetPropertyData, copy the result into a managed value and
 * free the memory.
 */
using System;
using System.Runtime.InteropServices;

using EdsBaseRef = System.IntPtr;
using EdsCameraRef = System.IntPtr;
using EdsCameraListRef = System.IntPtr;
using EdsDirectoryItemRef = System.IntPtr;
using EdsEvfImageRef = System.IntPtr;
using EdsImageRef = System.IntPtr;
using EdsStreamRef = System.IntPtr;
using EdsVolumeRef = System.IntPtr;

namespace EdsdkLib
{
    /// <summary>
    /// The class is public but its members are internal, so only code in the same assembly reaches
    /// the SDK through it.
    /// </summary>
    public static class NativeMethods
    {
        #region SDK Functions
        /* SDK initialization and termination.
        Function groups that can be used are limited until EsdInitializeSDK is executed. 
        */
        [DllImport("EDSDK.dll", EntryPoint = "EdsInitializeSDK")]
        internal static extern Edsdk.EdsError EdsInitializeSdk();

        /// <summary>
        /// Counterpart of EdsInitializeSdk above.
        /// </summary>
        [DllImport("EDSDK.dll", EntryPoint = "EdsTerminateSDK")]
        internal static extern Edsdk.EdsError EdsTerminateSdk();

        //Reference-counter operation of SDK object.
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsRetain(EdsBaseRef inRef);

        /// <summary>
        /// Counterpart of EdsRetain above.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsRelease(EdsBaseRef inRef);

        //Referencing the list of So that lists (of camera etc), direct items and properties. 
        //Operation to acquire the number of elements.
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetChildCount(EdsBaseRef inRef, out int outCount);

        //Get reference of element object specified with index in int array of list object.
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetChildAtIndex(EdsBaseRef inRef, [In] int inIndex, out EdsBaseRef outRef);

        //Getting object that list specified.
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetParent(EdsBaseRef inRef, out EdsBaseRef outParentRef);

        /// <summary>
        /// Reports a property's data type and byte size so that a caller can size the buffer it
        /// passes to EdsGetPropertyData.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetPropertySize(EdsBaseRef inRef, Edsdk.PropId inPropertyId, [In] int inParam, out Edsdk.DataType outDataType, out int outSize);

        /// <summary>
        /// Raw form that writes into a caller-allocated buffer of inPropertySize bytes; the typed
        /// overloads at the end of this class are built on it.
        /// </summary>
        [DllImport("EDSDK.dll")] //BIND OVERLOAD
        internal static extern Edsdk.EdsError EdsGetPropertyData(EdsBaseRef inRef, Edsdk.PropId inPropertyId, [In] int inParam, [In] int inPropertySize, IntPtr outPropertyData);

        /// <summary>
        /// MarshalAs AsAny marshals the argument by its runtime type, so one entry point accepts
        /// integers, structs or strings; inPropertySize has to match the marshaled size.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetPropertyData(EdsBaseRef inRef, Edsdk.PropId inPropertyId, [In] int inParam, [In] int inPropertySize, [In(), MarshalAs(UnmanagedType.AsAny)] Object inPropertyData);

        /// <summary>
        /// The descriptor comes back by value through the out parameter, so EdsPropertyDesc must
        /// match the native layout field for field.
        /// </summary>
        [DllImport("EDSDK.dll")] //BIND OVERLOAD
        internal static extern Edsdk.EdsError EdsGetPropertyDesc(EdsBaseRef inRef, Edsdk.PropId inPropertyId, out EdsPropertyDesc outPropertyDesc);

        //CameraList object method
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetCameraList(out EdsCameraListRef outCameraListRef);

        //Camera object method
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetDeviceInfo([In] EdsBaseRef inCameraRef, out EdsDeviceInfo outDeviceInfo);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsOpenSession([In] EdsBaseRef inCameraRef);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCloseSession([In] EdsBaseRef inCameraRef);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSendCommand([In] EdsBaseRef inCameraRef, Edsdk.CameraCommand inCommand, [In] int inParam);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSendStatusCommand([In] EdsBaseRef inCameraRef, [In] uint inCameraState, [In] int inParam);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetCapacity(EdsBaseRef inCameraRef, EdsCapacity inCapacity);

        //Volume object method
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetVolumeInfo([In] EdsBaseRef inCameraRef, out EdsVolumeInfo outVolumeInfo);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsFormatVolume([In] EdsBaseRef inVolumeRef);

        //DirectoryItem object method
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetDirectoryItemInfo([In] EdsBaseRef inDirItemRef, out EdsDirectoryItemInfo outDirItemInfo);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsDeleteDirectoryItem([In] EdsBaseRef inDirItemRef);

        /// <summary>
        /// outStream is passed by value, not as out, so the caller creates the target stream first,
        /// for instance with EdsCreateFileStreamEx or EdsCreateMemoryStream.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsDownload([In] EdsBaseRef inDirItemRef /*EdsDirectoryItemRef*/,
                            [In] ulong inReadSize, EdsStreamRef outStream);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsDownloadCancel([In] EdsBaseRef inDirItemRef /*EdsDirectoryItemRef*/);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsDownloadComplete([In] EdsBaseRef inDirItemRef /*EdsDirectoryItemRef*/);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsDownloadThumbnail([In] EdsBaseRef inDirItemRef /*EdsDirectoryItemRef*/, EdsStreamRef outStream);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetAttribute([In] EdsBaseRef inDirItemRef /*EdsDirectoryItemRef*/, out Edsdk.FileAttributes outFileAttribute);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetAttribute([In] EdsBaseRef inDirItemRef /*EdsDirectoryItemRef*/, [In] Edsdk.FileAttributes inFileAttribute);

        //Stream object method
        [DllImport("EDSDK.dll", CharSet = CharSet.Ansi,
	        BestFitMapping = false,
	        ThrowOnUnmappableChar = true)]
        internal static extern Edsdk.EdsError EdsCreateFileStream([MarshalAs(UnmanagedType.LPStr)] [In] string inFileName,
            [In] Edsdk.FileCreateDisposition inCreateDisposition, Edsdk.Access inDesiredAccess, out EdsStreamRef outStream);

        /// <summary>
        /// Creates a memory stream whose buffer the SDK allocates, unlike
        /// EdsCreateMemoryStreamFromPointer below, which wraps caller memory.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCreateMemoryStream(ulong /*EdsUInt64*/ inBufferSize, out EdsStreamRef outStream);

        /// <summary>
        /// Unicode counterpart of EdsCreateFileStream above. The Ansi version throws on file names
        /// with characters outside the ANSI code page, because best-fit mapping is off and
        /// ThrowOnUnmappableChar is set. This version passes such names as wide strings, unchanged.
        /// </summary>
        [DllImport("EDSDK.dll", CharSet = CharSet.Unicode)]
        internal static extern Edsdk.EdsError EdsCreateFileStreamEx([MarshalAs(UnmanagedType.LPWStr)][In] string inFileName,
                                Edsdk.FileCreateDisposition inCreateDisposition, Edsdk.Access inDesiredAccess, out EdsStreamRef outStream);

        /// <summary>
        /// inUserBuffer is a raw address, so the memory behind it must stay allocated and unmoved,
        /// for example unmanaged or pinned, for as long as the stream uses it.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCreateMemoryStreamFromPointer([In] IntPtr inUserBuffer, ulong inBufferSize, out EdsStreamRef outStream);

        /// <summary>
        /// Together with EdsGetLength, gives the address and size of a memory stream's data, which
        /// a caller can then copy out, for example with Marshal.Copy.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetPointer([In] EdsStreamRef inStreamRef, out IntPtr outPointer);

        /// <summary>
        /// outReadSize reports how many bytes were actually written into outBuffer.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsRead([In] EdsStreamRef inStreamRef, [In] ulong inReadSize, IntPtr outBuffer, out ulong outReadSize);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsWrite(EdsStreamRef inStreamRef, [In] ulong inWriteSize, [In] IntPtr inBuffer, out ulong outWrittenSize);

        /// <summary>
        /// The offset is signed so that a seek can move backwards from the current position or from
        /// the end.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSeek([In] EdsStreamRef inStreamRef, [In] long inSeekOffset, [In] Edsdk.SeekOrigin inSeekOrigin);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetPosition([In] EdsStreamRef inStreamRef, out ulong outPosition);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetLength([In] EdsStreamRef inStreamRef, out ulong outLength);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCopyData(EdsStreamRef inStreamRef, ulong inWriteSize, EdsStreamRef outStreamRef);

        /// <summary>
        /// The delegate is handed to native code, so the caller has to keep a reference to it for
        /// as long as progress can be reported; otherwise the garbage collector may collect it
        /// while the SDK still calls it.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetProgressCallback(
                                            EdsBaseRef inRef,
                                            EdsProgressCallback inProgressFunc,
                                            Edsdk.ProgressOption inProgressOption,
                                            IntPtr inContext);


        //Image object method
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCreateImageRef([In] EdsStreamRef inStreamRef, out EdsImageRef outImageRef);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetImageInfo([In] EdsImageRef inImageRef, [In] Edsdk.ImageSource inImageSource, out EdsImageInfo outImageInfo);

        /// <summary>
        /// Renders the inSrcRect region of the chosen image source at inDstSize into a stream that
        /// the caller created beforehand.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetImage([In] EdsImageRef inImageRef,
                                [In] Edsdk.ImageSource inImageSource, [In] Edsdk.TargetImageType inImageType,
                                [In] EdsRect inSrcRect,
                                [In] EdsSize inDstSize, [In] EdsStreamRef outStreamRef);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSaveImage([In] EdsImageRef inImageRef,
                                       [In] Edsdk.TargetImageType inImageType, [In] EdsSaveImageSetting inSaveSetting, [In] EdsStreamRef outStreamRef);

        /// <summary>
        /// UnmanagedType.Bool passes the flag as a 4-byte integer, the Win32 BOOL form.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCacheImage([In] EdsImageRef inImageRef, [In(), MarshalAs(UnmanagedType.Bool)] bool inUseCache);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsReflectImageProperty([In] EdsImageRef inImageRef);

        // Evf Object method
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsCreateEvfImageRef([In] EdsStreamRef inStreamRef, out EdsEvfImageRef outEvfImageRef);

        /// <summary>
        /// The live-view reference already exists, made by EdsCreateEvfImageRef, so it is passed by
        /// value and filled in place.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsDownloadEvfImage([In] EdsCameraRef inCameraRef, EdsEvfImageRef outEvfImageRef);

        // Event-related API
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetCameraAddedHandler(EdsCameraAddedHandler inCameraAddedHandler, IntPtr inContext);

        /// <summary>
        /// As with the progress callback, every handler delegate registered here or in the two
        /// calls below must stay referenced as long as the SDK can call it.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetPropertyEventHandler(EdsCameraRef inCameraRef, Edsdk.PropertyEvent inEvnet, EdsPropertyEventHandler inPropertyEventHandler, IntPtr inContext);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetObjectEventHandler(EdsCameraRef inCameraRef, Edsdk.ObjectEvent inEvnet, EdsObjectEventHandler inObjectEventHandler, 
										IntPtr inContext);

        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsSetCameraStateEventHandler(EdsCameraRef inCameraRef, Edsdk.StateEvent inEvnet, EdsStateEventHandler inStateEventHandler, IntPtr inContext);


        /// <summary>
        /// Polls the SDK for pending events so that they reach the handlers registered above.
        /// </summary>
        [DllImport("EDSDK.dll")]
        internal static extern Edsdk.EdsError EdsGetEvent();


        #endregion

        #region SDK Function wrappers

        // EdsGetPropertyData wrapper passing in an UInt

        internal static Edsdk.EdsError EdsGetPropertyData(EdsBaseRef inRef,
                                                Edsdk.PropId inPropertyId,
                                                int inParam,
                                                out uint outPropertyData)
        {
            // Prepare the memory area and pointer passed into the EDSDK
            Type type = typeof(uint);
            // Marshal.SizeOf(typeof(uint)) is 4, so the SDK is told the buffer holds four bytes.
            int size = Marshal.SizeOf(type);
            // AllocHGlobal memory is never moved by the garbage collector, so the SDK can write
            // into it directly; it has to be released with FreeHGlobal.
            IntPtr propertyData = Marshal.AllocHGlobal(size);

            // Make the call into the EDSDK
            Edsdk.EdsError err = EdsGetPropertyData(inRef, inPropertyId, inParam, size, propertyData);

            // Push the data we're interested in back out
            outPropertyData = (uint)Marshal.PtrToStructure(propertyData, type);

            //Free the memory used for the outV&pr data pointer
            Marshal.FreeHGlobal(propertyData);

            // Callers check this code before trusting outPropertyData, which is copied from the
            // buffer whatever err holds.
            return err;
        }

        // EdsGetPropertyData wrapper passing in an EdsTime struct

        internal static Edsdk.EdsError EdsGetPropertyData(EdsBaseRef inRef,
                                                Edsdk.PropId inPropertyId,
                                                int inParam,
                                                out EdsTime outPropertyData)
        {
            // Marshalled as a whole struct, so the EdsTime layout must match the native one field
            // for field.
            // Prepare the memory area and pointer passed into the EDSDK
            Type type = typeof(EdsTime);
            // The size comes from the managed EdsTime layout, so the SDK is given exactly the
            // number of bytes that PtrToStructure reads back.
            int size = Marshal.SizeOf(type);
            IntPtr propertyData = Marshal.AllocHGlobal(size);

            // Make the call into the EDSDK
            Edsdk.EdsError err = EdsGetPropertyData(inRef, inPropertyId, inParam, size, propertyData);

            // Push the data we're interested in back out
            outPropertyData = (EdsTime)Marshal.PtrToStructure(propertyData, type);

            //Free the memory used for the outV&pr data pointer
            Marshal.FreeHGlobal(propertyData);

            return err;
        }

        // EdsGetPropertyData wrapper passing in a String

        internal static Edsdk.EdsError EdsGetPropertyData(EdsBaseRef inRef,
                                                Edsdk.PropId inPropertyId,
                                                int inParam,
                                                out String outPropertyData)
        {
            // Prepare the memory area and pointer passed into the EDSDK
            int size = 256;
            // A fixed 256-byte buffer with no size query first; PtrToStringAnsi stops at the first
            // zero byte, so the SDK's value and its terminator must fit in these 256 bytes.
            IntPtr propertyData = Marshal.AllocHGlobal(size);

            // Make the call into the EDSDK
            Edsdk.EdsError err = EdsGetPropertyData(inRef, inPropertyId, inParam, size, propertyData);

            // Push the data we're interested in back out
            outPropertyData = err == Edsdk.EdsError.EDS_ERR_OK ? Marshal.PtrToStringAnsi(propertyData) : string.Empty;

            //Free the memory used for the outV&pr data pointer
            Marshal.FreeHGlobal(propertyData);

            // A failed call yields an empty string instead of one decoded from unfilled memory.
            return err;
        }
        #endregion
    }

}
