/*
 * Captures one photo for image processing and returns it as a grayscale OpenCV Mat.
 * CaptureImageAsync connects, asks the camera for a file, disconnects, and then decodes that file.
 * GetImageSizeAsync reuses it and keeps only the dimensions.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using OpenCvSharp;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 画像処理用にカメラで撮影するクラス
    /// </summary>
    public class CameraManager
    {
        /// <summary>
        /// 1枚撮影して、カメラ画像の解像度を取得する
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="ct">中断トークン</param>
        /// <returns>カメラ画像のサイズ</returns>
        public async Task<System.Drawing.Size> GetImageSizeAsync(ICamera camera, CancellationToken ct)
        {
            // A full capture is taken only to learn the resolution, and the frame is disposed
            // before returning.
            using (Mat image = await CaptureImageAsync(camera, ct).ConfigureAwait(false))
            {
                return new System.Drawing.Size(image.Width, image.Height);
            }
        }

        /// <summary>
        /// カメラに接続して1枚撮影し、グレースケール画像として読み込む。接続は撮影後に切る
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="ct">中断トークン</param>
        /// <returns>撮影した画像(呼び出し側で Dispose する)</returns>
        /// <exception cref="AutoAlignmentException">撮影または画像の読み込みに失敗した</exception>
        public async Task<Mat> CaptureImageAsync(ICamera camera, CancellationToken ct)
        {
            if (camera == null) { throw new ArgumentNullException(nameof(camera)); }

            string fileName;
            try
            {
                camera.Connect();
                try
                {
                    fileName = await camera.CaptureImageFileNameAsync(ct).ConfigureAwait(false);
                }
                finally
                {
                    // Disconnect runs even when the capture throws or is cancelled; if Connect
                    // itself throws, the inner try is never entered and Disconnect is skipped.
                    camera.Disconnect();
                }
            }
            catch (EdsException e)
            {
                // Only EdsException is translated; other exceptions, including cancellation, pass
                // through unchanged.
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_ShootingErrorMessage, e);
            }

            // ファイルはマネージドの API で読む(パスの書式をそのまま扱える)
            Mat image = Cv2.ImDecode(File.ReadAllBytes(fileName), ImreadModes.Grayscale);
            // ImDecode returns an empty Mat instead of throwing when the bytes are not a readable
            // image, so that case is checked, disposed and reported as a shooting error.
            if (image.Empty())
            {
                image.Dispose();
                throw new AutoAlignmentException(LanguageResource.Instance.CameraMessage_ShootingErrorMessage);
            }
            return image;
        }
    }
}
