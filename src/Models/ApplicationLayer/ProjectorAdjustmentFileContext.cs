/*
 * Holds the shared DetectProjector instance for callers; Dispose only marks the object as disposed
 * and releases nothing.
 */
using System;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Languages;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// プロジェクターの補正情報を保存・読み込みを行うコンストラクタ
    /// </summary>
    public class ProjectorAdjustmentFileContext : IDisposable
    {
        #region プロパティ定義
        // Disposedのフラグ
        private bool _disposed = false;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ProjectorAdjustmentFileContextコンストラクタ
        /// </summary>
        public ProjectorAdjustmentFileContext()
        {
            // プロジェクター情報保持クラス
            DetectProjector = DetectProjector.Instance;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Finalize
        /// Managed、Native両方のリソースを解放する
        /// </summary>
        ~ProjectorAdjustmentFileContext()
        {
            // The finalizer and the explicit Dispose reach the same flag check, so running both is
            // harmless.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // After the first call the flag turns later calls into no-ops; since nothing is held,
            // true and false for disposing behave the same.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 自動補正で基準となるプロジェクターを設定したり、プロジェクター情報が書かれたクラス
        /// </summary>
        public DetectProjector DetectProjector
        {
            get;
            private set;
        }

        #endregion
    }
}
