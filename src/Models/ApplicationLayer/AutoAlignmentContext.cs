/*
 * Builds and owns the helpers used for automatic alignment and picks which of the three adjusters
 * is active. The constructor creates one ProjectorParameterBackup and one CameraLiveViewManager
 * and passes those same instances to the adjusters that take them, so backup, restore and live
 * view are shared across modes. SetAutoAlignmentMode points AutoAdjuster at one of the adjusters
 * built in the constructor, so switching modes never recreates them and any state they hold
 * survives a switch. Dispose releases only the shared live view manager.
 */
using System;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    // AutoAlignmentContextで自動補正を行う
    public class AutoAlignmentContext : IDisposable
    {
        #region プロパティ
        /// <summary> 補正中の設定を保管するためのクラス </summary>
        public ReadjustmentSettingInformation _AlignmentSetting;
        /// <summary> Disposedのフラグ </summary>
        private bool _disposed = false;
        /// <summary> 自動補正モード </summary>
        public AutoAlignmentMode AutoAlignmentMode { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// AutoAlignmentContextのコンストラクタ
        /// </summary>
        /// <param name="setting">補正の設定情報</param>
        /// <param name="dialogHelper">ダイアログ表示に使用するクラス</param>
        public AutoAlignmentContext(ReadjustmentSettingInformation setting, IDialogHelper dialogHelper)
        {
            // Checked before any helper is built, so a null fails construction instead of being
            // handed to AutoTileAdjustment.
            if (dialogHelper == null)
            {
                throw new ArgumentNullException(nameof(dialogHelper));
            }

            // This backup is shared: the four-corner, specified and tile adjusters all receive
            // this same instance, so parameters stored through one adjuster live in the same
            // object the others use.
            ProjectorParameterRepair = new ProjectorParameterBackup();
            CameraLiveViewManager = new CameraLiveViewManager();
            // DetectProjector comes from its static Instance property rather than being
            // constructed, so every context that does the same sees one shared object.
            DetectProjector = DetectProjector.Instance;
            NumberProjection = new NumberProjection();
            TestPatternProjection = new TestPatternProjection();
            CheckReferenceProjector = new CheckReferenceProjector();
            AutoStackFourCornerAdjustment = new AutoStackFourCornerAdjustment(ProjectorParameterRepair, CameraLiveViewManager);
            // Marker positions from the setting always go to the four-corner adjuster; its
            // SetSpecifiedPosition ignores a null value and keeps the points it already had.
            AutoStackFourCornerAdjustment.SetSpecifiedPosition(setting.GetMarkerPositions());
            AutoStackSpecifiedAdjustment = new AutoStackSpecifiedAdjustment(ProjectorParameterRepair);
            AutoTileAdjustment = new AutoTileAdjustment(ProjectorParameterRepair, dialogHelper, CameraLiveViewManager);
            // The tile adjuster gets the same marker positions only when the setting asks for
            // them; otherwise it receives no positions from the setting.
            if (setting.useMarkerPosition)
            {
                AutoTileAdjustment.SetSpecifiedPosition(setting.GetMarkerPositions());
            }

            this._AlignmentSetting = setting;
            // AutoAlignmentMode still holds the enum's default value here, so if AdjustMode equals
            // that value SetAutoAlignmentMode returns false and AutoAdjuster stays null; any other
            // mode selects the matching adjuster.
            SetAutoAlignmentMode(_AlignmentSetting.AdjustMode);
        }
        #endregion

        /// <summary>
        /// Finalize
        /// Managed、Native両方のリソースを解放する
        /// </summary>
        ~AutoAlignmentContext()
        {
            // The finalizer passes false, so only the disposed flag is set and the live view
            // manager is not touched from the finalizer thread.
            Dispose( false );
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">Managedリソース解放フラグ</param>
        protected virtual void Dispose( bool disposing )
        {
            // The flag turns every call after the first into a no-op, so the live view manager is
            // disposed at most once.
            if ( _disposed )
            {
                return;
            }
            _disposed = true;

            // Only the live view manager is disposed, and only on the explicit Dispose path.
            if ( disposing )
            {
                // Managedリソース解放
                CameraLiveViewManager.Dispose();
            }
        }

        #region 自動補正モード
        /// <summary>
        /// 引数で指定したモードにオートアライメント補正のモードを変更する
        /// </summary>
        /// <param name="mode">変更するモード</param>
        /// <returns>変更した場合:true、変更していない場合:false</returns>
        public bool SetAutoAlignmentMode(AutoAlignmentMode mode)
        {
            // Requesting the mode already in effect returns false and leaves AutoAdjuster alone,
            // so callers can use the result to tell whether the active adjuster changed.
            if (AutoAlignmentMode == mode)
            {
                return false;
            }

            AutoAlignmentMode = mode;
            // Each case reuses an adjuster from the constructor; for example, switching Tile to
            // StackFourCorner and back to Tile yields the same AutoTileAdjustment object both
            // times.
            switch (mode)
            {
                case AutoAlignmentMode.StackFourCorner:
                    AutoAdjuster = AutoStackFourCornerAdjustment;
                    break;

                case AutoAlignmentMode.StackSpecified:
                    AutoAdjuster = AutoStackSpecifiedAdjustment;
                    break;

                case AutoAlignmentMode.Tile:
                    AutoAdjuster = AutoTileAdjustment;
                    break;

                // A mode with no adjuster, such as None, leaves AutoAdjuster null, so callers must
                // check it before starting an adjustment.
                default:
                    AutoAdjuster = null;
                    break;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 自動補正を行うメソッドが定義されたインターフェイス、モードによって切り替わる
        /// </summary>
        public IAutoAdjustment AutoAdjuster
        {
            // Written only by SetAutoAlignmentMode; null until a mode with an adjuster is
            // selected.
            get;
            private set;
        }

        /// <summary>
        /// 自動補正(スタック四隅指定)で使用するクラス
        /// </summary>
        public AutoStackFourCornerAdjustment AutoStackFourCornerAdjustment
        {
            get;
            private set;
        }

        /// <summary>
        /// 自動補正(スタック格子点指定)で使用するクラス
        /// </summary>
        public AutoStackSpecifiedAdjustment AutoStackSpecifiedAdjustment
        {
            get;
            private set;
        }

        /// <summary>
        /// 自動補正(タイル)で使用するクラス
        /// </summary>
        public AutoTileAdjustment AutoTileAdjustment
        {
            get;
            private set;
        }

        /// <summary>
        /// 自動補正時にプロジェクターのパラメーターを変更し、元に戻すのに使用するクラス
        /// </summary>
        public ProjectorParameterBackup ProjectorParameterRepair
        {
            get;
            private set;
        }

        /// <summary>
        /// 自動補正で基準となるプロジェクターを設定したりするするクラス
        /// </summary>
        public CheckReferenceProjector CheckReferenceProjector
        {
            get;
            private set;
        }

        /// <summary>
        /// Webカメラのライブビューを制御するクラス
        /// </summary>
        public CameraLiveViewManager CameraLiveViewManager
        {
            get;
            private set;
        }

        /// <summary>
        /// プロジェクターの圧縮画像リストを検出するクラス
        /// </summary>
        public DetectProjector DetectProjector
        {
            get;
            private set;
        }

        /// <summary>
        /// プロジェクターの番号投影を行うクラス
        /// </summary>
        public NumberProjection NumberProjection
        {
            get;
            private set;
        }
        
        /// <summary>
        /// プロジェクターのテスト画像投影を行うクラス
        /// </summary>
        public TestPatternProjection TestPatternProjection
        {
            get;
            private set;
        }
    }
}
