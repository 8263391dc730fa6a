/*
 * Supplies a lazily built collection holding one file-backed camera whose pictures come from the
 * application pictures directory. The first fetch builds it, and later fetches return the same
 * array until disposal empties it; the next fetch then builds a new camera. Fetching and disposing
 * share one lock.
 */
using System;
using System.Linq;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class FileCameraCollectionManager : ICameraCollectionManager, IDisposable
    {
        private FileCamera[] _cameraCollection;
        private readonly object _operationMutex;

        public FileCameraCollectionManager()
        {
            _cameraCollection = Array.Empty<FileCamera>();
            _operationMutex = new object();
        }
        ~FileCameraCollectionManager()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            lock (_operationMutex)
            {
                // The finalizer path returns here, so cameras are disposed only through Dispose().
                if (disposing is false) { return; }

                Array.ForEach(_cameraCollection, camera => camera.Dispose());
                // Emptying the array makes a later fetch rebuild rather than hand out disposed
                // cameras.
                if (_cameraCollection.Length > 0) { Array.Resize(ref _cameraCollection, 0); }
            }
        }

        public ICamera[] FetchCameraCollection()
        {
            lock (_operationMutex)
            {
                if (_cameraCollection.Length > 0) { return _cameraCollection; }

                var fileCamera001 = CreateFileCamera001("FILECAMERA001");
                _cameraCollection = new FileCamera[] { fileCamera001 };

                return _cameraCollection;
            }
        }
        private static FileCamera CreateFileCamera001(string serialNumber)
        {
            var directory = new ApplicationPicturesDirectory();
            // Ordinal, case-insensitive sorting gives a file order independent of culture, e.g.
            // a.jpg before B.jpg.
            var orderedFileNames = directory.SearchPictures().OrderBy(file => file, StringComparer.OrdinalIgnoreCase);
            var fileCamera = new FileCamera(serialNumber, "撮影済画像を返すFileCamera", orderedFileNames);

            return fileCamera;
        }
    }
}
