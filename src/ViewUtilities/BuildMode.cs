using System.Windows;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// ビルドモードクラスです。
    /// </summary>
    public static class BuildMode
    {
        #region Properties

        /// <summary>
        /// デバッグモード時の表示状態を取得します。
        /// </summary>
        public static Visibility DebugModeVisibility
        {
            get { return ToVisibility(IsDebugBuild); }
        }

        /// <summary>
        /// リリースモード時の表示状態を取得します。
        /// </summary>
        public static Visibility NonDebugModeVisibility
        {
            get { return ToVisibility(!IsDebugBuild); }
        }

        /// <summary>
        /// デバッグモード取得します。
        /// </summary>
        private static bool IsDebugBuild
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 値を表示状態に変換します。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>変換後の表示状態</returns>
        private static Visibility ToVisibility(bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion Methods
    }
}
