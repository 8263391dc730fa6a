namespace MultiProjectionAutoAlignment
{
    /// <summary>
    /// バイナリファイルへの読み書きができるクラスのインタフェースです。
    /// </summary>
    public interface IBinaryFileSerializable
    {
        /// <summary>
        /// バイナリファイルから読み込みます。
        /// </summary>
        /// <param name="filePath">読込むファイルのパス</param>
        /// <returns>true:成功 / false:失敗</returns>
        bool LoadFromBinaryFile(string filePath);

        /// <summary>
        /// バイナリファイルへ書き込みます。
        /// </summary>
        /// <param name="filePath">保存先のファイルパス</param>
        /// <returns>true:成功 / false:失敗</returns>
        bool SaveToBinaryFile(string filePath);
    }
}
