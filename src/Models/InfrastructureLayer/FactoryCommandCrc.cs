namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 工場モードコマンドのパケットの CRC16 を計算します。
    /// </summary>
    public static class FactoryCommandCrc
    {
        /// <summary>
        /// CRC16 (多項式 0x1021、初期値 0xFFFF、ビット反転なし、最終 XOR なし) を計算します。
        /// 最終 XOR がないため、CRC を上位バイトから付けたパケット全体の CRC は 0 になります。
        /// </summary>
        /// <param name="data">対象データ</param>
        /// <returns>CRC16</returns>
        public static ushort CalcCrc16(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
