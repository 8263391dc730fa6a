/*
 * Holds a 3D colour lookup table on a 17×17×17 grid, with a red, green and blue float at each grid
 * point, stored flat in Data with the blue index varying fastest. The binary file uses the same
 * header scheme as the gain record, adds three resolution fields, and then holds all 14739 floats.
 * SetThroghtLut fills an identity table, and SetReferenceWhiteLut rebuilds it as linear ramps up
 * to a gain-scaled white point. ConvertDataToByteArray and SetData pack and unpack each grid point
 * as a 32-bit integer with 10 bits per channel. Every method uses the fixed grid size 17, not the
 * Resolution fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MultiProjectionAutoAlignment
{
    /// <summary>
    /// 3D LUT情報クラスです。
    /// </summary>
    public class Lut3D :
        IBinaryFileSerializable
    {
        private char[] _className = new char[16];
        private char[] _classVersion = new char[16];
        /// <summary>
        /// 17³ = 4913 grid points × 3 channels = 14739 floats. Point (r, g, b) starts at index
        /// ((r*17+g)*17+b)*3.
        /// </summary>
        private float[] _data = new float[17 * 17 * 17 * 3];

        /// <summary>
        /// クラス名を設定/取得します。
        /// </summary>
        public char[] ClassName
        {
            get { return _className; }
            set
            {
                if (value.Length > _className.Length)
                {
                    return;
                }
                // 上書き
                Array.Copy(value, _className, value.Length);

                if (value.Length < _className.Length)
                {
                    // 最後はNull文字を追加
                    _className[value.Length] = '\0';
                }
            }
        }

        /// <summary>
        /// クラスバージョンを設定/取得します。
        /// </summary>
        public char[] ClassVersion
        {
            get { return _classVersion; }
            set
            {
                if (value.Length > _classVersion.Length)
                {
                    return;
                }
                // 上書き
                Array.Copy(value, _classVersion, value.Length);

                if (value.Length < _classVersion.Length)
                {
                    // 最後はNull文字を追加
                    _classVersion[value.Length] = '\0';
                }
            }
        }

        /// <summary>
        /// Red の分解能を設定/取得します。
        /// </summary>
        public ushort ResolutionRed { get; set; }

        /// <summary>
        /// Green の分解能を設定/取得します。
        /// </summary>
        public ushort ResolutionGreen { get; set; }

        /// <summary>
        /// Blue の分解能を設定/取得します。
        /// </summary>
        public ushort ResolutionBlue { get; set; }

        /// <summary>
        /// 要素サイズを設定/取得します。
        /// </summary>
        public ushort ElementSize { get; set; }

        /// <summary>
        /// LUTデータを設定/取得します。
        /// </summary>
        public float[] Data
        {
            // Returns the live array, so writes through it change the table directly.
            get { return _data; }
            set
            {
                // An array of any other length is ignored silently. A matching array is copied
                // into the existing buffer, so references obtained earlier through the getter see
                // the new values.
                if (value.Length != _data.Length)
                {
                    return;
                }
                // 上書き
                Array.Copy(value, _data, value.Length);
            }
        }

        /// <summary>
        /// LUT情報のテキスト表示
        /// </summary>
        /// <returns>テキスト情報</returns>
        public string GetDebugString()
        {
            // Reports only the length of Data, not its contents.
            return "{ClassName = " + new string(ClassName) +
                   ", ClassVersion = " + new string(ClassVersion) +
                   ", ResolutionRed = " + ResolutionRed.ToString() +
                   ", ResolutionGreen = " + ResolutionGreen.ToString() +
                   ", ResolutionBlue = " + ResolutionBlue.ToString() +
                   ", ElementSize = " + ElementSize.ToString() +
                   ", Data.Length = " + Data.Length.ToString() +
                   "}";
        }

        /// <summary>
        /// バイナリファイルからLUT情報を読み込みます。
        /// </summary>
        /// <param name="filePath">読込むファイルのパス</param>
        /// <returns>読込結果</returns>
        public bool LoadFromBinaryFile(string filePath)
        {
            // Any exception returns false. The header fields may already be updated, but Data is
            // assigned only after every float has been read.
            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // バイナリファイル読込み用のインスタンス生成
                var br = new BinaryReader(fs);
                ClassName = br.ReadChars(16);
                ClassVersion = br.ReadChars(16);
                // The resolutions are stored as read. They do not size or check the data that
                // follows.
                ResolutionRed = br.ReadUInt16();
                ResolutionGreen = br.ReadUInt16();
                ResolutionBlue = br.ReadUInt16();
                ElementSize = br.ReadUInt16();
                // The existing array serves only as a counter of 14739 reads. ToArray runs them in
                // order and builds the full array before the setter copies it in.
                Data = Data.Select(_ => br.ReadSingle()).ToArray();
                fs.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ファイル保存します。
        /// </summary>
        /// <param name="filePath">保存先のファイルパス</param>
        /// <returns>保存結果</returns>
        public bool SaveToBinaryFile(string filePath)
        {
            // FileMode.Create truncates an existing file. A failure returns false and can leave a
            // partial file.
            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                // バイナリファイル書込み用のインスタンス生成
                var bw = new BinaryWriter(fs);
                bw.Write(ClassName);
                bw.Write(ClassVersion);
                bw.Write(ResolutionRed);
                bw.Write(ResolutionGreen);
                bw.Write(ResolutionBlue);
                bw.Write(ElementSize);
                // The floats go out in Data order, 4 bytes each, which matches the read loop in
                // LoadFromBinaryFile.
                foreach (float value in Data)
                {
                    bw.Write(value);
                }
                fs.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 入力をそのまま出力するLUTを設定します。
        /// </summary>
        public void SetThroghtLut()
        {
            // Each channel equals its grid index divided by 16. For example, index 8 gives 0.5 and
            // index 16 gives 1.0.
            int gridSize = 17;
            int gridCount = gridSize * gridSize * gridSize;
            // The new array has the same length, so the Data setter accepts it and copies it into
            // the existing buffer.
            Data = new float[gridCount * 3];
            int index = 0;
            for (ushort red = 0; red < gridSize; red++)
            {
                for (ushort green = 0; green < gridSize; green++)
                {
                    for (ushort blue = 0; blue < gridSize; blue++)
                    {
                        Data[index++] = (float)red / (gridSize - 1);
                        Data[index++] = (float)green / (gridSize - 1);
                        Data[index++] = (float)blue / (gridSize - 1);
                    }
                }
            }
        }

        /// <summary>
        /// 基準白のゲインを反映したLUTを設定します。
        /// </summary>
        /// <param name="redGain">Red のゲイン（%）</param>
        /// <param name="greenGain">Green のゲイン（%）</param>
        /// <param name="blueGain">Blue のゲイン（%）</param>
        public void SetReferenceWhiteLut(double redGain, double greenGain, double blueGain)
        {
            // The grid is fixed at 17 here as in the rest of the class; the last point (16,16,16)
            // is the white point.
            int gridSize = 17;
            int gridCount = gridSize * gridSize * gridSize;
            // 最終格子点（白）の値にゲインを掛ける
            int whiteIndex = (gridCount - 1) * 3;
            // Reads the current white point at index (4913−1)*3 = 14736 before the table is
            // rebuilt. Gains are percentages, so a white red of 1.0 with redGain 95 gives 0.95.
            float whiteRed = (float)(Data[whiteIndex] * redGain / 100d);
            float whiteGreen = (float)(Data[whiteIndex + 1] * greenGain / 100d);
            float whiteBlue = (float)(Data[whiteIndex + 2] * blueGain / 100d);
            // All previous grid values except the white point are discarded. Calling this twice
            // compounds the gains, because the second call scales the already scaled white point.
            Data = new float[gridCount * 3];
            int index = 0;
            for (ushort red = 0; red < gridSize; red++)
            {
                for (ushort green = 0; green < gridSize; green++)
                {
                    for (ushort blue = 0; blue < gridSize; blue++)
                    {
                        // Each channel ramps linearly from 0 to the white value. For example,
                        // whiteRed 0.95 at red index 8 gives 0.475.
                        Data[index++] = whiteRed * red / (gridSize - 1);
                        Data[index++] = whiteGreen * green / (gridSize - 1);
                        Data[index++] = whiteBlue * blue / (gridSize - 1);
                    }
                }
            }
        }

        /// <summary>
        /// LUTデータを10bitずつ詰めたバイト配列に変換します。
        /// </summary>
        /// <returns>変換後のバイト配列</returns>
        public byte[] ConvertDataToByteArray()
        {
            int gridSize = 17;
            int dataCount = gridSize * gridSize * gridSize * 3;
            int bitDepth = 10;
            // 2¹⁰ − 1 = 1023.
            int maxValue = (int)Math.Pow(2d, bitDepth) - 1;
            var bytes = new List<byte>();
            // The loop takes one grid point per step of 3. Its largest index, 14736, fits in a
            // ushort.
            for (ushort i = 0; i < dataCount; i += 3)
            {
                // Adding 0.5 before truncating rounds to nearest for non-negative values. For
                // example, 0.5 * 1023 + 0.5 = 512.0 gives 512.
                int red = (int)(Data[i] * maxValue + 0.5);
                int green = (int)(Data[i + 1] * maxValue + 0.5);
                int blue = (int)(Data[i + 2] * maxValue + 0.5);
                // Only the upper bound is clamped. For example, 1.2 gives 1228, which is cut to
                // 1023.
                if (red > maxValue)
                {
                    red = maxValue;
                }
                if (green > maxValue)
                {
                    green = maxValue;
                }
                if (blue > maxValue)
                {
                    blue = maxValue;
                }
                // Red fills bits 20–29, green bits 10–19 and blue bits 0–9, and the top two bits
                // stay 0. For example, (1023, 512, 0) packs to 0x3FF80000.
                int packed = (red << (bitDepth * 2)) | (green << bitDepth) | blue;
                // GetBytes uses the machine's byte order, which is little-endian on x86. Each
                // point adds 4 bytes, 19652 in total.
                bytes.AddRange(BitConverter.GetBytes(packed));
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// 10bitずつ詰めたバイト配列からLUTデータを設定します。
        /// </summary>
        /// <param name="src">変換元のバイト配列</param>
        public void SetData(byte[] src)
        {
            // This is the inverse of ConvertDataToByteArray, writing straight into the existing
            // Data array.
            int bitDepth = 10;
            int maxValue = (int)Math.Pow(2d, bitDepth) - 1;
            byte[] buffer = new byte[4];
            int index = 0;
            // Each group of 4 bytes becomes one grid point, in order. A shorter input updates only
            // the leading points. A length that is not a multiple of 4 makes Array.Copy throw on
            // the last group, and more than 19652 bytes runs past the end of Data.
            for (ushort i = 0; i < src.Count(); i += 4)
            {
                Array.Copy(src, i, buffer, 0, 4);
                // Reads the bytes in machine order, matching BitConverter.GetBytes on the packing
                // side.
                int packed = BitConverter.ToInt32(buffer, 0);
                // Each 10-bit field is scaled back to 0–1. For example, 512 / 1023 ≈ 0.5005, so a
                // round trip through the packing is quantized to steps of 1/1023.
                float red = (float)((packed >> (bitDepth * 2)) & maxValue) / maxValue;
                float green = (float)((packed >> bitDepth) & maxValue) / maxValue;
                float blue = (float)(packed & maxValue) / maxValue;
                Data[index++] = red;
                Data[index++] = green;
                Data[index++] = blue;
            }
        }
    }
}
