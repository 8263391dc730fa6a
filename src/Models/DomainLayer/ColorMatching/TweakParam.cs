/*
 * Holds a set of colour-matching gains and stores them in a fixed binary layout: two 16-char
 * header arrays, a ushort, a brightness float, then four RGB triples. LoadFromBinaryFile and
 * SaveToBinaryFile read and write the fields in the same order, so the two methods must change
 * together. With ASCII header text the file is 16 + 16 + 2 + 4 + 12 × 4 = 86 bytes.
 */
using System;
using System.IO;

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching
{
    public class TweakParam : IBinaryFileSerializable
    {
        /// <summary>
        /// Fixed 16-char buffer; the setter only overwrites it in place and never replaces the
        /// array.
        /// </summary>
        private char[] _className = new char[16];
        /// <summary>
        /// The getter returns the live buffer, so callers can change it directly. An input longer
        /// than 16 chars is ignored and leaves the old value. A shorter input is copied and
        /// followed by a '\0'. For example, "ABC" fills indexes 0–2 and sets index 3 to '\0'.
        /// Indexes 4–15 keep their old characters.
        /// </summary>
        public char[] ClassName
        {
            get => _className;
            set
            {
                if (value.Length > _className.Length)
                {
                    return;
                }
                Array.Copy(value, _className, value.Length);

                if (value.Length < _className.Length)
                {
                    _className[value.Length] = (char)0;
                }
            }
        }
        private char[] _classVersion = new char[16];
        /// <summary>
        /// Follows the same rules as ClassName: input longer than 16 chars is dropped, and shorter
        /// input gets a '\0' terminator while older trailing characters stay.
        /// </summary>
        public char[] ClassVersion
        {
            get => _classVersion;
            set
            {
                if (value.Length > _classVersion.Length)
                {
                    return;
                }
                Array.Copy(value, _classVersion, value.Length);

                if (value.Length < _classVersion.Length)
                {
                    _classVersion[value.Length] = (char)0;
                }
            }
        }
        public ushort ElementSize { get; set; }
        public float BrightnessGain { get; set; }
        public RgbGain WhiteGain { get; set; } = new RgbGain();
        public RgbGain RedGain { get; set; } = new RgbGain();
        public RgbGain GreenGain { get; set; } = new RgbGain();
        public RgbGain BlueGain { get; set; } = new RgbGain();

        /// <summary>
        /// new string() turns all 16 chars into text, so any '\0' and the characters after it show
        /// up in the output. The gains are formatted by RgbGain.ToString.
        /// </summary>
        public string GetDebugString()
        {
            return "{ClassName = "
                + new string(ClassName)
                + ", ClassVersion = "
                + new string(ClassVersion)
                + ", ElementSize = "
                + ElementSize
                + ", BrightnessGain = "
                + BrightnessGain
                + ", WhiteGain = "
                + WhiteGain
                + ", RedGain = "
                + RedGain
                + ", GreenGain = "
                + GreenGain
                + ", BlueGain = "
                + BlueGain + "}";
        }

        /// <summary>
        /// Each property is set as soon as it is read. If the file is short or unreadable, the
        /// values read so far stay changed and the method returns false. ReadChars(16) decodes
        /// characters rather than bytes, and it can return fewer than 16 at the end of the stream.
        /// </summary>
        public bool LoadFromBinaryFile(string filePath)
        {
            try
            {
                using var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                var br = new BinaryReader(fs);
                ClassName = br.ReadChars(16);
                ClassVersion = br.ReadChars(16);
                ElementSize = br.ReadUInt16();
                BrightnessGain = br.ReadSingle();
                // Each gain is stored as red, green, blue, and the gains come in the order white,
                // red, green, blue.
                WhiteGain.GainParamRed = br.ReadSingle();
                WhiteGain.GainParamGreen = br.ReadSingle();
                WhiteGain.GainParamBlue = br.ReadSingle();
                RedGain.GainParamRed = br.ReadSingle();
                RedGain.GainParamGreen = br.ReadSingle();
                RedGain.GainParamBlue = br.ReadSingle();
                GreenGain.GainParamRed = br.ReadSingle();
                GreenGain.GainParamGreen = br.ReadSingle();
                GreenGain.GainParamBlue = br.ReadSingle();
                BlueGain.GainParamRed = br.ReadSingle();
                BlueGain.GainParamGreen = br.ReadSingle();
                BlueGain.GainParamBlue = br.ReadSingle();
                fs.Close();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. Both header arrays are written in full,
        /// including any characters after the terminator. Any exception leads to a false return
        /// value.
        /// </summary>
        public bool SaveToBinaryFile(string filePath)
        {
            try
            {
                using var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                var bw = new BinaryWriter(fs);
                bw.Write(ClassName);
                bw.Write(ClassVersion);
                bw.Write(ElementSize);
                bw.Write(BrightnessGain);
                bw.Write(WhiteGain.GainParamRed);
                bw.Write(WhiteGain.GainParamGreen);
                bw.Write(WhiteGain.GainParamBlue);
                bw.Write(RedGain.GainParamRed);
                bw.Write(RedGain.GainParamGreen);
                bw.Write(RedGain.GainParamBlue);
                bw.Write(GreenGain.GainParamRed);
                bw.Write(GreenGain.GainParamGreen);
                bw.Write(GreenGain.GainParamBlue);
                bw.Write(BlueGain.GainParamRed);
                bw.Write(BlueGain.GainParamGreen);
                bw.Write(BlueGain.GainParamBlue);
                fs.Close();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Holds one red/green/blue triple of float gains, and all three start at zero.
    /// </summary>
    public class RgbGain
    {
        public float GainParamRed { get; set; }
        public float GainParamGreen { get; set; }
        public float GainParamBlue { get; set; }

        public RgbGain()
        {
            GainParamRed = 0.0f;
            GainParamGreen = 0.0f;
            GainParamBlue = 0.0f;
        }

        /// <summary>
        /// Produces "[r, g, b]", for example "[0, 0, 0]" for a new instance. string.Format uses the
        /// current culture's number format.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}, {1}, {2}]", GainParamRed, GainParamGreen, GainParamBlue);
        }
    }
}
