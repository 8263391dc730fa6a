/*
 * Holds the objects used for automatic color matching and swaps the color matching strategy object
 * by mode. The constructor creates a live view manager, takes the shared DetectProjector instance
 * and starts with a TileColorMatching object while the mode is still None. SetColorMatchingMode
 * builds a new strategy object on each accepted change, so any state held by the previous one is
 * discarded. SetReferenceWhiteMode only records the chosen white reference. Dispose releases the
 * live view manager once.
 */
using System;
using System.Collections.Generic;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// 自動色補正を行うクラスのコンテキスト
    /// </summary>
    public class AutoColorMatchingContext : IDisposable
    {
        #region 変数定義

        /// <summary>
        /// The disposed value.
        /// </summary>
        private bool disposedValue = false;

        /// <summary> Disposedのフラグ </summary>
        private bool _disposed = false;

        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AutoColorMatchingContext()
        {
            CameraLiveViewManager = new CameraLiveViewManager();
            DetectProjector = DetectProjector.Instance;
            // The mode starts as None even though a tile strategy already exists, so a later
            // SetColorMatchingMode(Tile) still counts as a change: it returns true and replaces
            // this object with a fresh TileColorMatching.
            ColorMatchingMode = AutoColorMatchingMode.None;
            this.ColorMatching = new TileColorMatching();
        }

        /// <summary>
        /// 引数で指定したモードに色分野補正のモードを変更する
        /// </summary>
        /// <param name="mode">変更するモード<see cref="MultiProjectionAutoAlignment.Models.ApplicationLayer.AutoColorMatchingMode"/></param>
        /// <returns>変更した場合:true、変更していない場合:false</returns>
        public bool SetColorMatchingMode(AutoColorMatchingMode mode)
        {
            // When the mode is unchanged, ColorMatching is left untouched, so the current strategy
            // object and its state are kept.
            if (this.ColorMatchingMode == mode)
            {
                return false;
            }

            // Every accepted change allocates a new strategy; for example Tile, then Stack, then
            // Tile gives three distinct objects, and the first tile instance is not reused.
            switch (mode)
            {
                case AutoColorMatchingMode.Stack:
                    this.ColorMatching = new StackColorMatching();

                    ColorMatchingMode = AutoColorMatchingMode.Stack;

                    break;

                case AutoColorMatchingMode.Tile:
                    this.ColorMatching = new TileColorMatching();

                    ColorMatchingMode = AutoColorMatchingMode.Tile;
                    break;

                // Tweakの場合は、タイルと同じ処理を行う
                case AutoColorMatchingMode.Tweak:
                    // Tweak gets its own TileColorMatching but records Tweak as the mode, so
                    // callers can still tell it apart from Tile.
                    this.ColorMatching = new TileColorMatching();

                    ColorMatchingMode = AutoColorMatchingMode.Tweak;
                    break;

                default:
                    this.ColorMatching = null;
                    break;
            }
            return true;
        }

        /// <summary>
        /// 引数で指定したモードに色分野補正のホワイトバランスモードを変更する
        /// </summary>
        /// <param name="mode">変更するモード<see cref="MultiProjectionAutoAlignment.Models.ApplicationLayer.ReferenceWhiteMode"/></param>
        /// <returns>変更した場合:true、変更していない場合:false</returns>
        public bool SetReferenceWhiteMode(ReferenceWhiteMode mode)
        {
            // ReferenceWhiteMode starts at the enum's default value, so the first call with that
            // same value returns false and nothing changes.
            if (ReferenceWhiteMode == mode)
            {
                return false;
            }

            switch (mode)
            {
                case ReferenceWhiteMode.Auto:
                    ReferenceWhiteMode = Models.ApplicationLayer.ReferenceWhiteMode.Auto;
                    break;

                case ReferenceWhiteMode.UserSetting:
                    ReferenceWhiteMode = Models.ApplicationLayer.ReferenceWhiteMode.UserSetting;
                    break;
            }

            return true;
        }

        #region Dispose
        /// <summary>
        /// Finalize
        /// Managed、Native両方のリソースを解放する
        /// </summary>
        ~AutoColorMatchingContext()
        {
            // The finalizer passes false, so the live view manager is not disposed from the
            // finalizer thread.
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">Managedリソース解放フラグ</param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call the flag makes later calls no-ops, so the live view manager is
            // disposed at most once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                // Managedリソース解放
                CameraLiveViewManager.Dispose();
            }
        }
        #endregion

        #region 変数定義

        /// <summary>
        /// プロパティ定義
        /// </summary>
        public IColorMatching ColorMatching { get; private set; }

        /// <summary>
        /// 色補正で使用するモード
        /// </summary>
        public AutoColorMatchingMode ColorMatchingMode { get; private set; }

        /// <summary>
        /// リファレンスとなるホワイトバランス
        /// </summary>
        public ReferenceWhiteMode ReferenceWhiteMode { get; private set; }

        /// <summary>
        /// Webカメラのライブビューを制御するクラス
        /// </summary>
        public CameraLiveViewManager CameraLiveViewManager { get; private set; }

        /// <summary>
        /// プロジェクターの圧縮画像リスト等を検出するクラス
        /// </summary>
        public DetectProjector DetectProjector { get; private set; }
        #endregion
    }
}
