namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// 自動補正モード
    /// </summary>
    /// <remarks>
    /// 設定ファイルには <see cref="ReadjustmentSettingInformation.AdjustMode"/> が文字列に変換して書き出す。
    /// </remarks>
    public enum AutoAlignmentMode
    {
        /// <summary> 未選択 </summary>
        None = 0,
        /// <summary> スタック(四隅指定) </summary>
        StackFourCorner,
        /// <summary> スタック(基準プロジェクター指定) </summary>
        StackSpecified,
        /// <summary> タイル </summary>
        Tile,
    }
}
