/*
 * Keeps the camera SDK session open for the life of an object. The constructor starts the SDK and
 * throws EdsException on any status other than OK. Dispose ends the session, or the finalizer does
 * if Dispose is never called.
 */
using System;
using EdsdkLib;
using MultiProjectionAutoAlignment.Logger;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class EdsdkInitializer : IDisposable
    {
        #region 定数

        /// <summary>
        /// Static, so every instance calls the SDK through this one wrapper, which is created
        /// before the class is first used.
        /// </summary>
        private static IEdsdkWrapper EdsdkWrapper = new EdsdkWrapper();

        #endregion 定数

        #region フィールド

        private readonly ILogger _logger;
        private bool _disposed;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public EdsdkInitializer()
        {
            _logger = LoggerFactory.GetLoggerInstance();

            // カメラコントロールAPI使用開始
            InitializeEdsdk();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~EdsdkInitializer()
        {
            // This still ends the SDK session, because Dispose(bool) does not look at the
            // disposing flag.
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
            // The flag makes termination run once per instance, however many times Dispose is
            // called.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // ここで解放
            TerminateEdsdk();
        }

        private void InitializeEdsdk()
        {

            _logger.LogDebug(nameof(EdsdkWrapper.EdsInitializeSdk));
            Edsdk.EdsError err = EdsdkWrapper.EdsInitializeSdk();
            if (err != Edsdk.EdsError.EDS_ERR_OK)
            {
                throw new EdsException(err);
            }
        }

        private void TerminateEdsdk()
        {
            _logger.LogDebug(nameof(EdsdkWrapper.EdsTerminateSdk));
            EdsdkWrapper.EdsTerminateSdk();
        }

        #endregion メソッド
    }
}
