using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// タイル調整中に一時退避するプロジェクターの状態値
    /// </summary>
    public class TemporaryTileBackupParameter
    {
        /// <summary>
        /// 入力信号
        /// </summary>
        public InputSourceMode? InputSourceModeTemp { get; set; }

        /// <summary>
        /// エッジブレンディング入切
        /// </summary>
        public bool? EdgeBlendTemp { get; set; }

        /// <summary>
        /// エッジブレンディングの上の幅
        /// </summary>
        public int? EdgeBlendWidthTopTemp { get; set; }

        /// <summary>
        /// エッジブレンディングの下の幅
        /// </summary>
        public int? EdgeBlendWidthBottomTemp { get; set; }

        /// <summary>
        /// エッジブレンディングの左の幅
        /// </summary>
        public int? EdgeBlendWidthLeftTemp { get; set; }

        /// <summary>
        /// エッジブレンディングの右の幅
        /// </summary>
        public int? EdgeBlendWidthRightTemp { get; set; }

        /// <summary>
        /// イメージモード
        /// </summary>
        public ImageMode? ImageModeTemp { get; set; }

        /// <summary>
        /// 周辺フォーカス調整入切
        /// </summary>
        public bool? MarginalFocusTemp { get; set; }

        /// <summary>
        /// シャープネス
        /// </summary>
        public int? SharpnessTemp { get; set; }

        /// <summary>
        /// ダイナミックコントラスト
        /// </summary>
        public DynamicContrastMode? DynamicContrastModeTemp { get; set; }

        /// <summary>
        /// キーストーンモード
        /// </summary>
        public KeystoneMode? KeystoneModeTemp { get; set; }

        /// <summary>
        /// 縦キーストーン
        /// </summary>
        public int? VerticalKeystoneTemp { get; set; }

        /// <summary>
        /// 横キーストーン
        /// </summary>
        public int? HorizontalKeystoneTemp { get; set; }

        /// <summary>
        /// 4点補正キーストーン
        /// </summary>
        public FourCornerKeystone FourCornerKeystoneTemp { get; set; }
    }
}
