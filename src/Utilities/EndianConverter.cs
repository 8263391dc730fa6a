/*
 * Reverses the four bytes of a 32-bit integer, so 0x12345678 becomes 0x78563412; masking each byte
 * after shifting keeps sign extension of negative values out of the result.
 */
namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// エンディアンの変換クラス。
    /// </summary>
    public static class EndianConverter
    {
        /// <summary>
        /// 32bit変数のエンディアンを変換します。
        /// </summary>
        /// <param name="value">変換する値</param>
        /// <returns>変換した値</returns>
        public static int ConvertInt32(int value)
        {
            return ((value & 0xFF) << 24) | 
                (((value >> 8) & 0xFF) << 16) |
                (((value >> 16) & 0xFF) << 8) |
                ((value >> 24) & 0xFF);
        }
    }
}
