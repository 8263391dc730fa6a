/*
 * Keeps an observable list of cameras filled from a CameraCollectionManager and tracks which one
 * is selected. One lock object guards selection, refreshing and disposal. Because C# locks are
 * reentrant, UpdateCameraCollection can read and write SelectedCamera while already holding that
 * lock. A selection is only kept if that same instance is in the list, and SelectedCameraChanged
 * fires only when the stored selection changes.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// カメラを選択するためのビューモデルです。
    /// </summary>
    public class CameraSelector : BindableBase, IDisposable
    {
        /// <summary>
        /// 排他制御用のオブジェクトです。
        /// </summary>
        private readonly object _operationMutex;

        /// <summary>
        /// 接続されているカメラの一覧を管理するオブジェクトです。
        /// </summary>
        private CameraCollectionManager _cameraCollectionManager;

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public CameraSelector()
        {
            // The list stays empty until UpdateCameraCollection runs, so any selection made before
            // then is stored as null.
            CameraCollection = new ObservableCollection<ICamera>();

            _operationMutex = new object();

            _cameraCollectionManager = new CameraCollectionManager();
        }

        /// <summary>
        /// デストラクタです。
        /// </summary>
        ~CameraSelector()
        {
            // Passing false means the finalizer releases nothing and never touches the manager.
            Dispose(false);
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージリソースを解放するかどうか。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Taking the lock keeps disposal from overlapping a refresh or a selection change on
            // another thread.
            lock (_operationMutex)
            {
                // マネージリソースの解放
                if (!disposing)
                {
                    return; // 呼び出し元はデストラクタです。
                }

                // Only an explicit Dispose call reaches this line; other managed objects may
                // already be finalized when the finalizer runs.
                _cameraCollectionManager.Dispose();
            }
        }

        /// <summary>
        /// カメラの一覧を取得します。
        /// </summary>
        public ObservableCollection<ICamera> CameraCollection { get; private set; }

        /// <summary>
        /// 選択されているカメラのオブジェクトです。
        /// </summary>
        private ICamera _selectedCamera;

        /// <summary>
        /// 選択されているカメラの情報が変更されたときに発生します。
        /// </summary>
        public event EventHandler<SelectedCameraChangedEventArgs> SelectedCameraChanged;

        /// <summary>
        /// 選択されているカメラのオブジェクトを取得または設定します。
        /// </summary>
        public ICamera SelectedCamera
        {
            get
            {
                lock (_operationMutex)
                {
                    // Matches by reference, not by equality. It returns null when the stored
                    // camera is no longer in the list, for example after a refresh that did not
                    // return it.
                    return CameraCollection.Any(b => (object)b == _selectedCamera) ? _selectedCamera : null;
                }
            }
            set
            {
                lock (_operationMutex)
                {
                    ICamera updatedCamera = value;
                    // ItemsSource に設定されていない場合は null を設定します
                    if (!CameraCollection.Any(b => (object)b == value))
                    {
                        updatedCamera = null;
                    }

                    if (!SetProperty(ref _selectedCamera, updatedCamera))
                    {
                        return; // 値が変わってなければ何もしない
                    }

                    // Raised while the lock is still held and with the checked value, so a handler
                    // sees null when the requested camera was not in the list.
                    SelectedCameraChanged?.Invoke(this, new SelectedCameraChangedEventArgs(updatedCamera));
                }
            }
        }

        /// <summary>
        /// カメラコレクションを更新します。
        /// </summary>
        public void UpdateCameraCollection()
        {
            lock (_operationMutex)
            {
                // Read before Clear, because afterwards the getter would find no match and return
                // null.
                ICamera selected_camera = SelectedCamera;
                CameraCollection.Clear();
                ICamera[] camera_collection = _cameraCollectionManager.FetchCameraCollection();
                foreach (ICamera camera in camera_collection)
                {
                    CameraCollection.Add(camera);
                }

                // Keeps the previous camera if the manager returned that same instance, else falls
                // back to the first camera, else gives null for an empty result. Example: previous
                // A and fetched [B, A] gives A; fetched [B, C] gives B; fetched [] gives null.
                SelectedCamera = camera_collection.FirstOrDefault(b => (object)b == selected_camera) ??
                    camera_collection.FirstOrDefault();
            }
        }

        /// <summary>
        /// 指定したシリアルナンバーを持つカメラを選択します。
        /// </summary>
        /// <param name="serialNumber">シリアルナンバー。</param>
        public void SelectCamera(string serialNumber)
        {
            // Only EdsCamera and FileCamera entries are compared, and other camera types are
            // skipped. The loop does not stop at a match, so with duplicate serial numbers the
            // last match wins; with no match the current selection stays. The loop runs without
            // the lock, and each assignment takes it through the setter.
            foreach (ICamera camera in CameraCollection)
            {
                if (camera is EdsCamera edsCamera)
                {
                    if (edsCamera.SerialNumber == serialNumber)
                    {
                        SelectedCamera = camera;
                    }
                }
                else if (camera is FileCamera fileCamera)
                {
                    if (fileCamera.SerialNumber == serialNumber)
                    {
                        SelectedCamera = camera;
                    }
                }
            }
        }
    }
}
