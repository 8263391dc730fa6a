// A small replacement for the one call the program uses from OpenCvSharp's WPF extensions, whose
// package is not served: Mat.ToBitmapSource(), which LabelImage uses to show the engine's labels.
// It is compiled into the program (see src/MultiProjectionAutoAlignment.csproj).
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OpenCvSharp.Extensions
{
    /// <summary>
    /// Converts an 8-bit Mat (grey, BGR or BGRA) to a WPF BitmapSource.
    /// </summary>
    public static class BitmapSourceConverter
    {
        /// <summary>
        /// Copies the pixels of an 8-bit Mat into a frozen BitmapSource of the same size.
        /// </summary>
        public static BitmapSource ToBitmapSource(this Mat src)
        {
            if (src == null) throw new ArgumentNullException(nameof(src));
            if (src.Depth() != MatType.CV_8U) throw new ArgumentException("Only 8-bit images are supported.", nameof(src));

            PixelFormat format;
            switch (src.Channels())
            {
                case 1: format = PixelFormats.Gray8; break;
                case 3: format = PixelFormats.Bgr24; break;
                case 4: format = PixelFormats.Bgra32; break;
                default: throw new ArgumentException("Only 1, 3 or 4 channels are supported.", nameof(src));
            }

            var mat = src.IsContinuous() ? src : src.Clone();
            try
            {
                var stride = src.Cols * src.Channels();
                var pixels = new byte[stride * src.Rows];
                Marshal.Copy(mat.Data, pixels, 0, pixels.Length);
                var bitmap = BitmapSource.Create(src.Cols, src.Rows, 96, 96, format, null, pixels, stride);
                bitmap.Freeze();
                return bitmap;
            }
            finally
            {
                if (!ReferenceEquals(mat, src)) mat.Dispose();
            }
        }
    }
}
