using System;
using System.Collections.Generic;
using System.Linq;
using EdsdkLib;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// Combines the cameras from every SDK-specific manager into one list. All operations are
    /// serialized on one lock.
    /// </summary>
    public class CameraCollectionManager : ICameraCollectionManager, IDisposable
    {
        #region フィールド

        private ICamera[] _cameraCollection;
        private readonly object _operationMutex;
        private ICameraCollectionManager[] _cameraCollectionManagerCollection;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public CameraCollectionManager()
        {
            _cameraCollection = Array.Empty<ICamera>();
            _operationMutex = new object();

            // Adding support for another SDK means adding its manager here. The order of this
            // array sets the order of the returned cameras.
            _cameraCollectionManagerCollection = new ICameraCollectionManager[]
            {
                new EdsCameraCollectionManager(),
#if DEBUG
                // 以前撮影した画像を返すデバッグ用のカメラ
                new FileCameraCollectionManager(),
#endif
            };
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CameraCollectionManager()
        {
            // The finalizer path passes false, so it disposes nothing. Managed managers are
            // released only through Dispose().
            Dispose(false);
        }

        #endregion コンストラクタ

        #region メソッド

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Takes the same lock as FetchCameraCollection, so disposal cannot run while a fetch
            // is in progress.
            lock (_operationMutex)
            {
                if (disposing)
                {
                    if (_cameraCollection.Length != 0)
                    {
                        Array.Resize(ref _cameraCollection, 0);
                    }

                    // The array is emptied after disposing, so a second Dispose call finds nothing
                    // left to dispose.
                    foreach (ICameraCollectionManager manager in _cameraCollectionManagerCollection)
                    {
                        manager.Dispose();
                    }

                    if (_cameraCollectionManagerCollection.Length != 0)
                    {
                        Array.Resize(ref _cameraCollectionManagerCollection, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 接続されているカメラ全て返す
        /// </summary>
        public ICamera[] FetchCameraCollection()
        {
            lock (_operationMutex)
            {
                List<ICamera> cameraList = new List<ICamera>();
                foreach (ICameraCollectionManager manager in _cameraCollectionManagerCollection)
                {
                    ICamera[] cameras = manager.FetchCameraCollection();
                    for (int i = 0; i < cameras.Length; ++i)
                    {
                        cameraList.Add(cameras[i]);
                    }
                }
                // Each call replaces the cached array rather than merging with it, so cameras that
                // have been disconnected drop out.
                _cameraCollection = cameraList.ToArray();
                return _cameraCollection;
            }
        }

        #endregion メソッド
    }
}
