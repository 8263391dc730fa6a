using System;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// ライブビューの1フレーム。LiveViewBitmapImage は BitmapImage で、LiveViewBitmap は Bitmap で渡す。
    /// </summary>
    public class GotLiveViewFrameEventArgs : EventArgs
    {
        /// <summary>
        /// Held as object so that a Bitmap frame needs no WPF assembly to be loaded.
        /// </summary>
        private readonly object _frame;

        /// <summary>
        /// Frame from LiveViewBitmapImage; frozen, so it can be used on any thread.
        /// </summary>
        public BitmapImage BitmapImage => _frame as BitmapImage;

        /// <summary>
        /// Frame from LiveViewBitmap; the camera disposes it once the handlers return.
        /// </summary>
        public Bitmap BitmapFrame => _frame as Bitmap;

        public GotLiveViewFrameEventArgs(BitmapImage bitmapImage)
        {
            _frame = bitmapImage;
        }

        public GotLiveViewFrameEventArgs(Bitmap bitmapFrame)
        {
            _frame = bitmapFrame;
        }
    }
}
