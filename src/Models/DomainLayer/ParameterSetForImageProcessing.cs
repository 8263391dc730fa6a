/*
 * Prepares the camera and the projectors before marker-based image processing: the camera is
 * switched to large JPEG, and the projectors' keystone values are handed to KeystoneControl to be
 * kept and reset.
 */
using System;
using System.Collections.Generic;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// カメラとプロジェクターに画像処理用のパラメーターを設定するクラス
    /// </summary>
    public static class ParameterSetForImageProcessing
    {
        /// <summary>
        /// 画像処理で読める JPEG で撮影するようにカメラを設定する
        /// </summary>
        /// <param name="camera">カメラ</param>
        public static void SetCameraParameters(ICamera camera)
        {
            // SetLargeJpegImageMode is called through each concrete type. A null camera, or any
            // other ICamera type, matches no case and reaches default, which throws
            // FormatException with "camera" as its message.
            switch (camera)
            {
                case EdsCamera edsCamera:
                    edsCamera.SetLargeJpegImageMode();
                    break;
                case FileCamera fileCamera:
                    fileCamera.SetLargeJpegImageMode();
                    break;
                default:
                    throw new FormatException(nameof(camera));
            }
        }

        /// <summary>
        /// 基準プロジェクター以外のキーストーンを初期化し、マーカーがパネル座標のまま投影されるようにする。
        /// 基準プロジェクターの無い四隅指定では <see cref="Projector.None"/> を渡し、全てのプロジェクターを初期化する
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        /// <param name="referenceProjector">基準プロジェクター</param>
        public static void SetProjectorParameters(IEnumerable<Projector> projectors, Projector referenceProjector)
        {
            // 元の値は ProjectorParameterBackup が保存している
            new KeystoneControl().KeystoneParamKeepAndReset(projectors, referenceProjector);
        }
    }
}
