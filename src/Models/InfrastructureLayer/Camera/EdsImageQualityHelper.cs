using System;
using System.Linq;
using EdsdkLib;
using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// Class for convenient EdsImageQuality value access.
    /// </summary>
    public class EdsImageQualityHelper
    {
        /// <summary>
        /// Get the raw EdsImageQuality value.
        /// </summary>
        public ImageQuality Value { get; }

        /// <summary>
        /// Get the main image size in EdsImageQuality value.
        /// </summary>
        public ImageSize MainImageSize => ParseMainImageSize();

        /// <summary>
        /// Get the main image size from EdsImageQuality value.
        /// </summary>
        private ImageSize ParseMainImageSize()
        {
            // Each parser checks Unknown first, so that value is never split into fields.
            if (IsImageQualityUnknown) { return ImageSize.Unknown; }
            // The top byte (bits 24-31) holds the main size; it is read as signed, so 0xFF gives
            // -1 and 0x05 gives 5.
            return (ImageSize)ByteToInt((int)Value >> 24);
        }

        /// <summary>
        /// Get the main image type in EdsImageQuality value.
        /// </summary>
        public ImageType MainImageType => ParseMainImageType();

        /// <summary>
        /// Get the main image type from EdsImageQuality value.
        /// </summary>
        private ImageType ParseMainImageType()
        {
            if (IsImageQualityUnknown) { return ImageType.Unknown; }
            // Bits 20-23 hold the main type, read as a signed nibble: 0xF gives -1, 0x3 gives 3.
            return (ImageType)FourBitsToInt((int)Value >> 20);
        }

        /// <summary>
        /// Get the main compress quality in EdsImageQuality value.
        /// </summary>
        public CompressQuality MainImageCompressQuality => ParseMainImageCompressQuality();

        /// <summary>
        /// Get the main compress quality from EdsImageQuality value.
        /// </summary>
        private CompressQuality ParseMainImageCompressQuality()
        {
            if (IsImageQualityUnknown) { return CompressQuality.Unknown; }
            // Bits 16-19 hold the main compression, read the same way as the type.
            return (CompressQuality)FourBitsToInt((int)Value >> 16);
        }

        /// <summary>
        /// Get the secondary image size in EdsImageQuality value.
        /// </summary>
        public ImageSize SecondaryImageSize => ParseSecondaryImageSize();

        /// <summary>
        /// Get the secondary image size from EdsImageQuality value.
        /// </summary>
        private ImageSize ParseSecondaryImageSize()
        {
            if (IsImageQualityUnknown) { return ImageSize.Unknown; }
            // Bits 8-15 hold the secondary size; the shift leaves the main fields above, and
            // ByteToInt masks them off.
            return (ImageSize)ByteToInt((int)Value >> 8);
        }

        /// <summary>
        /// Get the secondary image type in EdsImageQuality value.
        /// </summary>
        public ImageType SecondaryImageType => ParseSecondaryImageType();

        /// <summary>
        /// Get the secondary image type from EdsImageQuality value.
        /// </summary>
        private ImageType ParseSecondaryImageType()
        {
            if (IsImageQualityUnknown) { return ImageType.Unknown; }
            // Bits 4-7 hold the secondary type; the higher bits are masked off by FourBitsToInt.
            return (ImageType)FourBitsToInt((int)Value >> 4);
        }

        /// <summary>
        /// Get the secondaryimage's compress quality in EdsImageQuality value.
        /// </summary>
        public CompressQuality SecondaryImageCompressQuality => ParseSecondaryImageCompressQuality();

        /// <summary>
        /// Get the secondaryimage's compress quality from EdsImageQuality value.
        /// </summary>
        private CompressQuality ParseSecondaryImageCompressQuality()
        {
            if (IsImageQualityUnknown) { return CompressQuality.Unknown; }
            // The lowest nibble (bits 0-3) holds the secondary compression, so no shift is needed.
            return (CompressQuality)FourBitsToInt((int)Value);
        }

        /// <summary>
        /// Check the EdsImageQuality value is Unknown or not.
        /// </summary>
        public bool IsImageQualityUnknown => (Value == ImageQuality.Unknown);

        /// <summary>
        /// Create new instance for specified EdsImageQuality value.
        /// </summary>
        /// <param name="value">The EdsImageQuality value.</param>
        public EdsImageQualityHelper(ImageQuality value)
        {
            Value = value;
        }

        /// <summary>
        /// Convert the one byte data to signed int value.
        /// </summary>
        /// <param name="value">The data to convert int value. (bit 24-31 or bit 8-15)</param>
        /// <returns>Signed int value. (-2^7 to 2^7-1)</returns>
        private static int ByteToInt(int value)
        {
            Byte bits = (Byte)(value & 0xFF);
            // Sign extension: values 128-255 get all upper bits set, e.g. 0xFE (254) becomes -256
            // | 254 = -2.
            if (bits < 128) { return bits; }
            return (-256 | bits);
        }

        /// <summary>
        /// Convert the four-bit data to signed int value.
        /// </summary>
        /// <param name="value">The data to convert int value. (bit 20-23 or bit 4-7)</param>
        /// <returns>Signed int value. (-2^3 to 2^3-1)</returns>
        private static int FourBitsToInt(int value)
        {
            Byte bits = (Byte)(value & 0xF);
            // Same sign extension for four bits: 8-15 map to -8..-1, e.g. 0xE becomes -16 | 14 =
            // -2.
            if (bits < 8) { return bits; }
            return (-16 | bits);
        }
    }
}
