using System;
using System.Collections.Generic;
using System.Linq;

using EdsdkLib;

using static EdsdkLib.Edsdk;


namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// Keeps one EdsCamera per native camera reference across repeated scans. Every public
    /// operation runs under one lock.
    /// </summary>
    internal class EdsCameraCollectionManager : ICameraCollectionManager, IDisposable
    {
        #region フィールド(非公開)

        /// <summary>
        /// Replaced as a whole on every fetch and never changed in place. It stays empty until the
        /// first fetch and becomes empty again after Dispose.
        /// </summary>
        private EdsCamera[] _cameraCollection;

        /// <summary>
        ///  シリアライズ操作専用の排他参照オブジェクトです
        /// </summary>
        private readonly object _operationMutex;

        private IEdsdkWrapper _edsdkWrapper;

        #endregion


        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EdsCameraCollectionManager() : this(new EdsdkWrapper())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// 依存オブジェクトを引数にとるコンストラクタ.
        /// </summary>
        /// <param name="edsdkWrapper">EDSDK Wrapper である<see cref="IEdsdkWrapper"/>オブジェクト.</param>
        public EdsCameraCollectionManager(IEdsdkWrapper edsdkWrapper)
        {
            _cameraCollection = Array.Empty<EdsCamera>();
            _operationMutex = new object();
            _edsdkWrapper = edsdkWrapper ?? throw new ArgumentNullException(nameof(edsdkWrapper));
        }

        /// <summary>
        /// デストラクタ
        /// Disposeパターン:ファイナライザの定義
        /// </summary>
        ~EdsCameraCollectionManager()
        {
            // On the finalizer path, the cameras are managed objects that may already have been
            // finalized. For that reason Dispose(false) does nothing with them.
            Dispose(false);
        }
        #endregion
        

        #region メソッド(公開)

        /// <summary>
        ///  保持しているメモリ資源を解放処理.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// リソースの開放
        /// 責務: ファイナライザやDispose()を通してメモリ資源の解放を実現する
        /// </summary>
        /// <param name="disposing">Dispose()から呼ばれた場合は true</param>
        protected virtual void Dispose(bool disposing)
        {        
            lock (_operationMutex)
            {
            
                // Cameras are released only on an explicit Dispose. This keeps the finalizer
                // thread away from other managed objects.
                if (disposing == false)
                {
                    return;
                }

                // デバイス検知に使われていたインスタンスの参照を解放して、インスタンスを破棄します
                foreach (EdsCamera camera in _cameraCollection)
                {
                    camera.Dispose();
                }

                // デバイス検知に使われていたインスタンスを全て破棄し、コレクションから削除します
                if (_cameraCollection.Length > 0)
                {
                    // After this, a later fetch starts from an empty collection, so every camera
                    // it finds becomes a new instance.
                    Array.Resize(ref _cameraCollection, 0);
                }

            }
        
        }


        /// <summary>
        /// カメラを検出しそのコレクションを返す
        /// </summary>
        /// <returns>検出したカメラのコレクション</returns>
        public ICamera[] FetchCameraCollection()
        {
            
            lock (_operationMutex)
            {
                // The raw list reference is released before this returns. Only the child camera
                // references are kept.
                nint[] rawCameraList = FetchRawCameraList();

                List<EdsCamera> updatedCameraList = new List<EdsCamera>();

                foreach (nint rawCamera in rawCameraList)
                {
                    // 初見のデバイスは、インスタンス化し、コレクションに格納する
                    EdsCamera? knownCamera =
                        _cameraCollection.FirstOrDefault(camera => camera.RawCamera == rawCamera);

                    // A camera is matched by its native reference. A reference seen before keeps
                    // its existing instance, so that instance's state survives the rescan, and an
                    // unseen reference gets a new instance. A camera missing from this scan is
                    // disposed and dropped from the collection.
                    updatedCameraList.Add(knownCamera ?? new EdsCamera(rawCamera));
                    if (knownCamera != null)
                    {
                        // The known camera keeps its own reference: release the one just obtained.
                        _edsdkWrapper.EdsRelease(rawCamera);
                    }
                }

                foreach (EdsCamera camera in _cameraCollection.Except(updatedCameraList))
                {
                    camera.Dispose();
                }

                // 再構築したカメラリストを保持します
                _cameraCollection = updatedCameraList.ToArray();

                // This is array covariance. The array still holds EdsCamera elements, so storing
                // any other ICamera into it throws ArrayTypeMismatchException.
                return _cameraCollection;
            }
        }

        #endregion


        #region メソッド(非公開)

        /// <summary>
        ///  バスにつながっているデバイスを走査し、生のカメラリスト配列を返します
        /// </summary>
        /// <returns>生のカメラリスト配列</returns>
        private nint[] FetchRawCameraList()
        {
            // 生のカメラリストを走査し、取り出す
            nint rawCameraList = EdsGetCameraList();

            // If counting or reading a child throws, the list reference is still released, so it
            // never leaks.
            try
            {
                List<nint> resultList = new List<nint>();

                // STEP1. カメラリストのサブ要素数を取得する
                int childCount = EdsGetChildCount(rawCameraList);

                // STEP2. カメラリストの数繰り返し
                for (int i = 0; i < childCount; ++i)
                {
                    // STEP2-1. カメラリスト中の各参照の番号に該当するカメラの参照を取得する
                    nint rawCamera = EdsGetChildAtIndex(rawCameraList, i);

                    // STEP2-2. 結果リストに追加する
                    resultList.Add(rawCamera);
                }

                return resultList.ToArray();
            }
            finally
            {
                // STEP3. カメラリストの参照カウンタを開放する
                _edsdkWrapper.EdsRelease(rawCameraList);
            }
        }

        /// <summary>
        /// カメラリストを取得します
        /// </summary>
        /// <returns>カメラリスト</returns>
        /// <exception cref="EdsException">操作失敗</exception>
        private nint EdsGetCameraList()
        {
            EdsError result = _edsdkWrapper.EdsGetCameraList(out nint rawCameraList);

            if (result != EdsError.EDS_ERR_OK)
            {
                // Any result other than OK becomes an exception carrying the code. No list
                // reference is returned, so nothing needs to be released.
                throw new EdsException(result);
            }

            return rawCameraList;
        }

        /// <summary>
        /// サブ要素数を取得します
        /// </summary>
        /// <param name="rawCameraList">カメラリスト</param>
        /// <returns>サブ要素数</returns>
        /// <exception cref="EdsException">操作失敗</exception>
        private int EdsGetChildCount(nint rawCameraList)
        {
            EdsError result = _edsdkWrapper.EdsGetChildCount(rawCameraList, out int cameraCount);

            if (result != EdsError.EDS_ERR_OK)
            {
                throw new EdsException(result);
            }

            return cameraCount;
        }

        /// <summary>
        /// サブ要素に含まれるオブジェクトの参照を取得します
        /// </summary>
        /// <param name="rawCameraList">カメラリスト</param>
        /// <param name="index">取得したいサブ要素のインデックス(0から起算)</param>
        /// <returns>インデックスで指定されたサブ要素に含まれるオブジェクトの参照</returns>
        /// <exception cref="EdsException">操作失敗</exception>
        private nint EdsGetChildAtIndex(nint rawCameraList, int index)
        {
            EdsError result = _edsdkWrapper.EdsGetChildAtIndex(rawCameraList, index, out nint rawCamera);

            if (result != EdsError.EDS_ERR_OK)
            {
                throw new EdsException(result);
            }

            return rawCamera;
        }

        #endregion
    }
}
