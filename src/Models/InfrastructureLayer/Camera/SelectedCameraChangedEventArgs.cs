using System;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// SelectedCameraChangedEventのイベントデータ。
    /// </summary>
    public class SelectedCameraChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 現在選択されているカメラ。
        /// </summary>
        public ICamera Camera { get; }

        /// <summary>
        /// データを初期化する。
        /// </summary>
        /// <param name="camera">現在選択されているカメラ</param>
        public SelectedCameraChangedEventArgs(ICamera camera)
        {
            // May be null if no camera is selected; this class does not check it.
            this.Camera = camera;
        }
    }
}
