namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// 色補正のモード
    /// </summary>
    public enum AutoColorMatchingMode
    {
        /// <summary> 未選択 </summary>
        None,

        /// <summary> スタック配置の色補正 </summary>
        Stack,

        /// <summary> タイル配置の色補正 </summary>
        Tile,

        /// <summary> 保存した補正ファイルからの微調整 </summary>
        Tweak,
    }
}
