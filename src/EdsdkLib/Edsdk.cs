/*
 * Declares the .NET side of the camera SDK's C interface: enums for result codes, property ids and
 * property values, structs whose sequential layout mirrors the native structures so they can be
 * marshaled by value, and delegate types for the callbacks the SDK invokes. Every enum is 32 bits
 * wide, unsigned or signed, to match the native field it travels in. The structs must keep their
 * field order and sizes, because the native side reads each field at a fixed offset.
 */
using System;
using System.Runtime.InteropServices;

namespace EdsdkLib
{
    /// <summary>
    /// Types of the camera SDK's API: the codes and ids passed to and returned from the functions in
    /// <see cref="NativeMethods"/>. The values are those the SDK defines; only the members the
    /// program uses are named.
    /// </summary>
    public static class Edsdk
    {
        #region Error codes

        /// <summary>
        /// Result code of every SDK function.
        /// </summary>
        public enum EdsError : uint
        {
            /// <summary>
            /// Zero is the success result.
            /// </summary>
            EDS_ERR_OK = 0x00000000,
            InternalError = 0x00000002,
            FileOpenError = 0x00000023,
            InvalidParameter = 0x00000060,
            CommDisconnected = 0x000000C1,
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property ids.
        /// </summary>
        public enum PropId : uint
        {
            ProductName = 0x00000002,
            SaveTo = 0x0000000b,
            BodyIDEx = 0x00000015,
            ImageQuality = 0x00000100,
            WhiteBalance = 0x00000106,
            ISOSpeed = 0x00000402,
            Av = 0x00000405,
            Tv = 0x00000406,
            ExposureCompensation = 0x00000407,
            Evf_OutputDevice = 0x00000500,
        }

        /// <summary>
        /// Data type of a property's value.
        /// </summary>
        public enum DataType : uint
        {
        }

        /// <summary>
        /// Where captured pictures are saved (<see cref="PropId.SaveTo"/>).
        /// </summary>
        public enum SaveTo : uint
        {
            Host = 2,
        }

        /// <summary>
        /// Where the live view picture goes (<see cref="PropId.Evf_OutputDevice"/>).
        /// </summary>
        public enum EvfOutputDevice : uint
        {
            None = 0,
            PC = 2,
        }

        /// <summary>
        /// White balance.
        /// </summary>
        public enum WhiteBalance : int
        {
            /// <summary>
            /// Unlike the uint enums around it, this one is declared over a signed int.
            /// </summary>
            Daylight = 1,
            Cloudy = 2,
            Tangsten = 3,
            Fluorescent = 4,
            Shade = 8,
        }

        /// <summary>
        /// Image quality: main picture in bits 16-31, secondary picture in bits 0-15 (see
        /// <c>EdsImageQualityHelper</c>).
        /// </summary>
        public enum ImageQuality : uint
        {
            /// <summary>
            /// Under the layout in the summary, LargeJpegFine 0x0013ff0f splits into 0x0013 for the
            /// main picture and 0xff0f for the secondary one.
            /// </summary>
            LargeJpegFine = 0x0013ff0f,
            MiddleJpegFine = 0x0113ff0f,
            SmallJpegFine = 0x0213ff0f,
            Lrmjf = 0x00640113,
            /// <summary>
            /// All bits set; this needs the uint underlying type, since as an int it would be -1.
            /// </summary>
            Unknown = 0xffffffff,
        }

        /// <summary>
        /// Signed so that Unknown can be -1; CompressQuality below uses the same pattern.
        /// </summary>
        public enum ImageSize : int
        {
            Unknown = -1,
        }

        public enum CompressQuality : int
        {
            Unknown = -1,
        }

        public enum ImageType : int
        {
            Unknown = 0,
        }

        /// <summary>
        /// AE mode.
        /// </summary>
        public enum AEMode : uint
        {
            Program = 0,
            Tv = 1,
            Av = 2,
            Manual = 3,
        }

        /// <summary>
        /// Metering mode.
        /// </summary>
        public enum MeteringMode : uint
        {
            Spot = 1,
            Evaluative = 3,
            Partial = 4,
            CenterWeightedAverage = 5,
        }

        #endregion

        #region Commands

        public enum CameraCommand : uint
        {
            TakePicture = 0x00000000,
        }

        #endregion

        #region Images and streams

        public enum ImageSource : uint
        {
        }

        public enum TargetImageType : uint
        {
        }

        public enum SeekOrigin : uint
        {
            Begin = 1,
        }

        public enum FileCreateDisposition : uint
        {
            CreateAlways = 1,
        }

        [Flags]
        public enum FileAttributes : uint
        {
        }

        public enum Access : uint
        {
            ReadWrite = 2,
        }

        public enum ProgressOption : uint
        {
        }

        #endregion

        #region Events

        public enum StateEvent : uint
        {
        }

        public enum PropertyEvent : uint
        {
        }

        public enum ObjectEvent : uint
        {
            All = 0x00000200,
            DirItemRequestTransfer = 0x00000208,
        }

        #endregion
    }

    #region Structures

    /// <summary>
    /// The Ansi char set with ByValTStr makes each string an inline 256-byte buffer, so the struct
    /// has the native size; a longer string is cut to fit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct EdsDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szPortName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szDeviceDescription;
        /// <summary>
        /// Follows the two 256-byte strings, so it sits at byte offset 512.
        /// </summary>
        public uint DeviceSubType;
        public uint Reserved;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsPropertyDesc
    {
        public int Form;
        public uint Access;
        public int NumElements;
        /// <summary>
        /// Marshaled as an inline array of exactly 128 ints; passing an array of another length to
        /// native code makes marshaling fail, and data coming back always has 128 entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public int[] PropDesc;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsCapacity
    {
        public int NumberOfFreeClusters;
        public int BytesPerSector;
        public int Reset;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsTime
    {
        /// <summary>
        /// Seven 32-bit ints, 28 bytes in all, in this order.
        /// </summary>
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
        public int Milliseconds;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsRect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsSize
    {
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsImageInfo
    {
        public uint Width;
        public uint Height;
        public uint NumOfComponents;
        public uint ComponentDepth;
        /// <summary>
        /// The nested struct is laid out inline, not as a pointer.
        /// </summary>
        public EdsRect EffectiveRect;
        public uint Reserved1;
        public uint Reserved2;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct EdsDirectoryItemInfo
    {
        public ulong Size;
        public int IsFolder;
        public uint GroupID;
        public uint Option;
        /// <summary>
        /// Starts at byte 20, after Size (8 bytes) and IsFolder, GroupID and Option (4 each).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFileName;
        public uint Format;
        public uint DateTime;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct EdsVolumeInfo
    {
        public uint StorageType;
        public uint Access;
        public ulong MaxCapacity;
        public ulong FreeSpaceInBytes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szVolumeLabel;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EdsSaveImageSetting
    {
        public uint JPEGQuality;
        /// <summary>
        /// Pointer-sized, so this struct is larger in a 64-bit process than in a 32-bit one.
        /// </summary>
        public IntPtr IccProfileStream;
        public uint Reserved;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// A delegate of any of these types handed to native code must stay referenced from managed
    /// code as long as the SDK may call it; otherwise the garbage collector can collect it while
    /// the SDK still holds the pointer. The ref bool lets the callback return a value in outCancel
    /// alongside the result code.
    /// </summary>
    public delegate Edsdk.EdsError EdsProgressCallback(uint inPercent, IntPtr inContext, ref bool outCancel);

    public delegate Edsdk.EdsError EdsCameraAddedHandler(IntPtr inContext);

    public delegate Edsdk.EdsError EdsPropertyEventHandler(Edsdk.PropertyEvent inEvent, Edsdk.PropId inPropertyId, uint inParam, IntPtr inContext);

    public delegate Edsdk.EdsError EdsObjectEventHandler(Edsdk.ObjectEvent inEvent, IntPtr inRef, IntPtr inContext);

    public delegate Edsdk.EdsError EdsStateEventHandler(Edsdk.StateEvent inEvent, uint inParameter, IntPtr inContext);

    #endregion
}
