/*
 * Holds a gain record and moves it to and from a binary file. The record has two fixed
 * 16-character header fields, an element size, and float gains for red, green and blue. The file
 * carries no field tags, so LoadFromBinaryFile and SaveToBinaryFile must keep the same order and
 * types: 16 chars, 16 chars, a ushort, then three floats. Both methods report failure by returning
 * false rather than throwing. GetDebugString renders every field as one line of text for logs.
 */
using System;
using System.IO;

namespace MultiProjectionAutoAlignment
{
    /// <summary>
    /// Gain情報クラスです。
    /// </summary>
    public class Gain :
        IBinaryFileSerializable
    {
        /// <summary>
        /// These are fixed 16-character buffers. The setters copy into them instead of replacing
        /// them, so saving always writes exactly 16 characters per field.
        /// </summary>
        private char[] _className = new char[16];
        private char[] _classVersion = new char[16];

        /// <summary>
        /// クラス名を設定/取得します。
        /// </summary>
        public char[] ClassName
        {
            // The getter returns the internal buffer itself, so a caller who changes the returned
            // array changes this object.
            get { return _className; }
            set
            {
                // A value longer than 16 characters is ignored silently and the old content stays.
                // A null value throws a NullReferenceException here.
                if (value.Length > _className.Length)
                {
                    return;
                }
                // 上書き
                Array.Copy(value, _className, value.Length);

                // Only the character after the copied part is set to '\0'; later characters keep
                // their old content. Example: setting "ABC" over "ABCDEFG" leaves "ABC\0EFG"
                // followed by the rest of the old buffer.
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
            // Returns the live buffer, so changes made by the caller go into this object.
            get { return _classVersion; }
            set
            {
                // Same rules as ClassName: longer input is ignored, and shorter input is copied
                // and then '\0'-terminated.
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
        /// 要素サイズを設定/取得します。
        /// </summary>
        public ushort ElementSize { get; set; }

        /// <summary>
        /// Red の Gain設定/取得します。
        /// </summary>
        public float GainRed { get; set; }

        /// <summary>
        /// Green の Gain設定/取得します。
        /// </summary>
        public float GainGreen { get; set; }

        /// <summary>
        /// Blue の Gain設定/取得します。
        /// </summary>
        public float GainBlue { get; set; }

        /// <summary>
        /// Gain情報のテキスト表示
        /// </summary>
        /// <returns>テキスト情報</returns>
        public string GetDebugString()
        {
            // new string() takes all 16 characters, so any '\0' and the leftover characters after
            // it appear in the output.
            return "{ClassName = " + new string(ClassName) +
                   ", ClassVersion = " + new string(ClassVersion) +
                   ", ElementSize = " + ElementSize.ToString() +
                   ", GainRed = " + GainRed.ToString() +
                   ", GainGreen = " + GainGreen.ToString() +
                   ", GainBlue = " + GainBlue.ToString() +
                   "}";
        }

        /// <summary>
        /// バイナリファイルからGain情報を読み込みます。
        /// </summary>
        /// <param name="filePath">読込むファイルのパス</param>
        /// <returns>読込結果</returns>
        public bool LoadFromBinaryFile(string filePath)
        {
            // Any exception, such as a missing file or an end-of-stream on a short file, returns
            // false. Fields assigned before the failure keep their new values.
            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // バイナリファイル読込み用のインスタンス生成
                var br = new BinaryReader(fs);
                // ReadChars decodes UTF-8 by default and can return fewer than 16 characters at
                // the end of the stream. The setter then '\0'-terminates that shorter array.
                ClassName = br.ReadChars(16);
                ClassVersion = br.ReadChars(16);
                // After the header come a 2-byte ushort and three 4-byte little-endian floats.
                ElementSize = br.ReadUInt16();
                GainRed = br.ReadSingle();
                GainGreen = br.ReadSingle();
                GainBlue = br.ReadSingle();
                // The using declaration still disposes the stream afterwards. This Close only ends
                // it earlier.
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
            // FileMode.Create truncates an existing file. A write failure returns false and can
            // leave a partly written file.
            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                // バイナリファイル書込み用のインスタンス生成
                var bw = new BinaryWriter(fs);
                // A char array is written without a length prefix, which matches ReadChars(16) on
                // load. ASCII characters take one byte each.
                bw.Write(ClassName);
                bw.Write(ClassVersion);
                bw.Write(ElementSize);
                bw.Write(GainRed);
                bw.Write(GainGreen);
                bw.Write(GainBlue);
                fs.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
