/*
 * Per-projector entry of the combined color-matching file. It holds a 16-char serial number and
 * product name, each kept both as a fixed char array for binary I/O and as a trimmed string, plus
 * a color-matching ID and that projector's parameter bytes.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;

public class LastProjectorConfigurationInfo {

    private char[] _serialNumber = new char[16];

    /// <summary>
    /// プロジェクタシリアル番号
    /// </summary>
    public char[] SerialNumber {
        get {
            return _serialNumber;
        }
        // Values over 16 chars are ignored and StringSerialNumber stays unchanged. Otherwise the
        // value is copied in, '\0'-terminated when shorter, and the string rebuilt without nulls
        // at either end; e.g. "ABC" gives StringSerialNumber "ABC".
        set {
            if( value.Length > _serialNumber.Length ){
                // サイズオーバー
                return;
            }

            // コピー
            System.Array.Copy( value , _serialNumber , value.Length ) ;
            if( value.Length < _serialNumber.Length ){
                // マイナス１は終端文字
                _serialNumber[value.Length] = '\0' ;
            }

            StringSerialNumber = new string(_serialNumber).Trim('\0');
        }
    }
    public string StringSerialNumber { get; set; }

    private char[] _productName = new char[16];

    /// <summary>
    /// プロジェクタ型名
    /// </summary>
    public char[] ProductName {
        get {
            return _productName;
        }
        // Same rules as SerialNumber, keeping StringProductName in step.
        set {
            if( value.Length > _productName.Length ){
                // サイズオーバー
                return;
            }

            // コピー
            System.Array.Copy( value , _productName , value.Length ) ;
            if( value.Length < _productName.Length ){
                // マイナス１は終端文字
                _productName[value.Length] = '\0' ;
            }

            StringProductName = new string(_productName).Trim('\0');
        }
    }
    public string StringProductName { get; set; }

    /// <summary>
    /// CM ID
    /// </summary>
    public uint ColorMatcingId { get; set; }

    /// <summary>
    /// 補正値のサイズ
    /// </summary>
    public uint TweakParamBinarySize { get; set; }

    /// <summary>
    /// 補正値の実体
    /// </summary>
    public byte[] TweakParamBinaryData { get; set; }
}
