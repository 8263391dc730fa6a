/*
 * Wraps a camera that connects, captures stills asynchronously and returns saved file names rather
 * than image data, so callers read pictures from disk. Live-view frames arrive through
 * GotLiveViewFrame from two token-taking methods. Exposure compensation is read and set as a
 * Rational, with a separate update for live view.
 */
using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public interface ICamera : IDisposable
    {
        string CameraName { get; }

        string SerialNumber { get; }

        void Connect();

        void Disconnect();

        /// <summary>
        /// 画像を撮影して，Windowsのフォルダサブシステムに保存する．
        /// </summary>
        /// <returns>保存したファイル名</returns>
        Task<string> CaptureImageFileNameAsync(CancellationToken ct);

        /// <summary>
        /// Raw-capture counterpart of CaptureImageFileNameAsync, also returning the saved file's
        /// name.
        /// </summary>
        Task<string> CaptureRawImageFileNameAsync(CancellationToken ct);

        event EventHandler<GotLiveViewFrameEventArgs> GotLiveViewFrame;

        void LiveViewBitmapImage(CancellationToken ct);

        void LiveViewBitmap(CancellationToken ct);

        void SetExposureCompensation(Rational expotrureCompensation);

        Rational FetchExposureCompensation();

        /// <summary>
        /// ライブビュー画像の露出補正を変更する．
        /// </summary>
        /// <param name="exposureCompensation">露出補正</param>
        void UpdataLiveViewExposureCompensation(Rational exposureCompensation);
    }
}
