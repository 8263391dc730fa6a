/*
 * Holds the settings a realignment run needs and saves or loads them as XML: adjustment mode, tile
 * layout counts, edge blend widths, reference projector, camera and projector serial numbers with
 * projector IP addresses, and four optional marker points. The mode and the format version are
 * stored in private string and int fields and exposed through enum-typed properties that convert
 * on every read and write. Each constructor calls one of the Init methods, which resets every
 * setting to the defaults for one mode. FromXml reads the file into a separate instance and copies
 * it into this one through SetInformation, which also applies the marker-flag rules.
 * ReadjustmentProjectorInfo keeps its IP address as text and parses it back each time the address
 * is read.
 */
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Xml.Serialization;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// 再アライメントで使用するためのプロジェクト設定情報
    /// </summary>
    public class ReadjustmentSettingInformation
    {
        /// <summary>
        /// ファイルフォーマットバージョンを格納するフィールド。
        /// XmlSerializer でシリアライズ対象フィールドに使用
        /// </summary>
        /// <seealso cref="FormatVersion" />
        [System.Xml.Serialization.XmlIgnore]
        private int _FormatVersion;

        /// <summary>
        /// 調整モードを表す文字列を格納するフィールド。
        /// XmlSerializer でシリアライズ対象フィールドに使用
        /// </summary>
        /// <seealso cref="AdjustMode" />
        [System.Xml.Serialization.XmlIgnore]
        private string _AdjustMode;

        /// <summary>
        /// 縦のタイル数を格納します。
        /// </summary>
        [XmlElement("TileLayoutRow")]
        public int TileLayoutRow;

        /// <summary>
        /// 横のタイル数を格納します。
        /// </summary>
        [XmlElement("TileLayoutColumn")]
        public int TileLayoutColumn;

        /// <summary>
        /// スタック重ね順を格納します。
        /// </summary>
        [XmlElement("TileLayoutStack")]
        public int TileLayoutStack;

        /// <summary>
        /// 左右の投影画像の横方向のブレンド幅を格納します。
        /// </summary>
        [XmlElement("HorizontalEdgeBlendWidth")]
        public int HorizontalEdgeBlendWidth;

        /// <summary>
        /// 上下の投影画像の縦方向のブレンド幅を格納します。
        /// </summary>
        [XmlElement("VerticalEdgeBlendWidth")]
        public int VerticalEdgeBlendWidth;

        /// <summary>
        /// マーカー位置を利用するかどうかのフラグを格納します。
        /// </summary>
        [XmlElement("EnabledMarker")]
        public bool useMarkerPosition;

        /// <summary>
        /// 現在の情報で、 <see cref="ReadjustmentSettingInformation" /> のインスタンスを初期化します。
        /// </summary>
        public ReadjustmentSettingInformation()
        {
            _FormatVersion = 1;
            // This gives the same defaults as the StackFourCorner mode constructor, including
            // zeroed markers with the flag off, so the next assignment only restates a flag that
            // InitMarkerPositions has already cleared.
            InitStackFourCorner();
            useMarkerPosition = false; // リリース当時の仕様を踏襲
        }

        /// <summary>
        /// 指定された構成モードで <see cref="ReadjustmentSettingInformation" /> のインスタンスを初期化します。
        /// </summary>
        /// <param name="mode">構成モード。</param>
        public ReadjustmentSettingInformation(AutoAlignmentMode mode)
        {
            // The format version starts at 1 whatever mode is passed; only FormatVersion's setter
            // or SetInformation changes it later.
            _FormatVersion = 1;
            // A mode that matches none of the cases runs no Init method, so Camera and Projectors
            // stay null and AdjustMode reads as None.
            switch (mode)
            {
                // None gets StackFourCorner defaults, and because the Init method sets AdjustMode
                // itself, an instance built with None reads back StackFourCorner.
                case AutoAlignmentMode.None:
                    this.InitStackFourCorner();
                    break;
                case AutoAlignmentMode.StackFourCorner:
                    this.InitStackFourCorner();
                    break;
                case AutoAlignmentMode.StackSpecified:
                    this.InitStackSpecified();
                    break;
                case AutoAlignmentMode.Tile:
                    this.InitTile();
                    break;
            }
        }

        /// <summary>
        /// タイル描画構成の初期化を行います。
        /// </summary>
        public void InitTile()
        {
            // Tile defaults are one row by two columns with stack 1 and no blending. Like the
            // other Init methods, this replaces Camera and Projectors with new empty objects, so
            // any reference a caller held to the old ones no longer reaches this instance.
            AdjustMode = AutoAlignmentMode.Tile;
            Camera = new ReadjustmentCameraInfo();
            HorizontalEdgeBlendWidth = 0;
            VerticalEdgeBlendWidth = 0;
            TileLayoutStack = 1;
            TileLayoutRow = 1;
            TileLayoutColumn = 2;
            this.ReferenceProjector = "";
            Projectors = new List<ReadjustmentProjectorInfo>();

            // Resetting also clears useMarkerPosition, so reinitialising for a mode discards any
            // marker points that were set.
            InitMarkerPositions();
        }

        /// <summary>
        /// スタック描画（StackFourCornerモード） の初期化を行います。
        /// </summary>
        public void InitStackFourCorner()
        {
            // Stack modes use zero rows and zero columns with stack 1, unlike Tile's one-by-two
            // grid.
            AdjustMode = AutoAlignmentMode.StackFourCorner;
            Camera = new ReadjustmentCameraInfo();
            this.ReferenceProjector = "";
            HorizontalEdgeBlendWidth = 0;
            VerticalEdgeBlendWidth = 0;
            TileLayoutStack = 1;
            TileLayoutRow = 0;
            TileLayoutColumn = 0;
            Projectors = new List<ReadjustmentProjectorInfo>();

            InitMarkerPositions();
        }

        /// <summary>
        /// スタック描画（StackSpecifiedモード） の初期化を行います。
        /// </summary>
        public void InitStackSpecified()
        {
            // The values match InitStackFourCorner exactly; only the stored AdjustMode differs.
            AdjustMode = AutoAlignmentMode.StackSpecified;
            Camera = new ReadjustmentCameraInfo();
            this.ReferenceProjector = "";
            HorizontalEdgeBlendWidth = 0;
            VerticalEdgeBlendWidth = 0;
            TileLayoutStack = 1;
            TileLayoutRow = 0;
            TileLayoutColumn = 0;
            Projectors = new List<ReadjustmentProjectorInfo>();

            InitMarkerPositions();
        }


        /// <summary>
        /// ファイルフォーマットのバージョンを取得します。
        /// </summary>
        [XmlElement("FormatVersion")]
        public ReadjustmentFileFormatVersion FormatVersion
        {
            get
            {
                // The stored int is converted on every read, so an int that matches no enum member
                // reads as None rather than failing.
                return ConvertToFormatVersion(_FormatVersion);
            }
            set
            {
                // The enum is stored as its int value without a check, so an undefined value is
                // kept and later reads back as None.
                _FormatVersion = (int)value;
            }
        }

        /// <summary>
        /// <see cref="int"/>形式 から <see cref="ReadjustmentFileFormatVersion"/> 列挙型 へ変換します。
        /// </summary>
        /// <param name="value">変換対象の値。</param>
        /// <returns>変換した <see cref="ReadjustmentFileFormatVersion"/> 列挙型の値。</returns>
        private static ReadjustmentFileFormatVersion ConvertToFormatVersion(int value)
        {
            // FormatVersion 列挙型に定義されている値か
            if (!Enum.IsDefined(typeof(ReadjustmentFileFormatVersion), value))
            {
                // 範囲外の値の場合は不正な値として処理
                return ReadjustmentFileFormatVersion.None;
            }
            // This point is reached only after the IsDefined check, so the result is always a
            // declared member.
            return (ReadjustmentFileFormatVersion)Enum.ToObject(typeof(ReadjustmentFileFormatVersion), value);
        }

        #region AdjustModeConverter
        /// <summary>
        /// 構成モード情報を取得、もしくは設定します。
        /// </summary>
        /// <remarks>
        /// 構成モード情報 の取得時は<see cref="_AdjustMode"/> メンバに設定されている 
        /// 構成モード情報の文字列値を<see cref="AutoAlignmentMode"/> 列挙型へ変換して取得します。
        /// 構成モード情報 の設定時は<see cref="AutoAlignmentMode"/> 列挙型に設定されている 
        /// 構成モード情報の値を文字列へ変換し、 <see cref="_AdjustMode"/> メンバに格納します。
        /// </remarks>
        /// <see cref="AutoAlignmentMode" />
        [XmlElement("AdjustMode")]
        public AutoAlignmentMode AdjustMode
        {
            get
            {
                // The stored string is converted on every read; a null or unrecognised string
                // reads as None.
                return ConvertToAdjustMode(this._AdjustMode);
            }
            set
            {
                // Setting None throws FormatException from ConvertFromAdjustMode, so the stored
                // string is always one of the three mode names once any set has succeeded.
                _AdjustMode = ConvertFromAdjustMode(value);
            }
        }

        /// <summary>
        /// <see cref="String"/>形式 から <see cref="AutoAlignmentMode"/> 列挙型へ変換します。
        /// </summary>
        /// <param name="value">変換対象の値。</param>
        /// <returns> 変換した<see cref="AutoAlignmentMode"/> 列挙型の値。</returns>
        private static AutoAlignmentMode ConvertToAdjustMode(string value)
        {
            // The match is exact and case-sensitive, so "Tile" or "TILE" fall to the default case
            // and give None.
            switch (value)
            {
                case "stackFourCorner":
                    return AutoAlignmentMode.StackFourCorner;

                case "stackSpecified":
                    return AutoAlignmentMode.StackSpecified;

                case "tile":
                    return AutoAlignmentMode.Tile;

                default:
                    return AutoAlignmentMode.None;
            }
        }

        /// <summary>
        /// <see cref="AutoAlignmentMode"/> 列挙型 から <see cref="String"/>形式 へ変換します。
        /// </summary>
        /// <param name="mode">変換対象の値。</param>
        /// <returns> 変換した <see cref="String"/>形式の値。</returns>
        private static string ConvertFromAdjustMode(AutoAlignmentMode mode)
        {
            switch (mode)
            {
                case AutoAlignmentMode.StackFourCorner:
                    return "stackFourCorner";

                case AutoAlignmentMode.StackSpecified:
                    return "stackSpecified";

                case AutoAlignmentMode.Tile:
                    return "tile";

                default:
                    // None and any other unlisted value end here; the exception message is just
                    // the parameter name.
                    throw new FormatException(nameof(mode));
            }
        }

        #endregion

        #region ReferenceProjector

        /// <summary>
        /// 基準投写機の情報を文字列で格納するフィールド。
        /// XmlSerializer フィールドに使用する。
        /// </summary>
        /// <seealso cref="ReferenceProjector" />
        [XmlIgnore]
        private string _ReferenceProjector
        {
            get; set;
        }

        /// <summary>
        /// 基準投写機の情報を取得、もしくは設定します。
        /// </summary>
        [XmlElement("ReferenceProjector")]
        public string ReferenceProjector
        {
            get
            {
                return _ReferenceProjector;
            }
            set
            {
                _ReferenceProjector = value;
            }
        }
        #endregion

        /// <summary>
        /// カメラに関する情報を取得または設定します。
        /// </summary>
        [XmlElement("Camera")]
        public ReadjustmentCameraInfo Camera { get; set; }

        /// <summary>
        /// シリアル番号が付いた投写機情報のリストを取得、もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlArray("Projectors")]
        public List<ReadjustmentProjectorInfo> Projectors { get; set; }

        /// <summary>
        /// 指定したインスタンスから各項目の情報を設定します。
        /// </summary>
        /// <param name="src">コピー元となる <see cref="ReadjustmentSettingInformation"/> インスタンスを指定します。</param>
        public void SetInformation(ReadjustmentSettingInformation src)
        {
            // AdjustMode is copied first; if src's mode reads as None, this setter throws
            // FormatException before any other field is changed, and a null src throws
            // NullReferenceException here.
            this.AdjustMode = src.AdjustMode;
            // Camera and Projectors are assigned by reference, so this instance and src share the
            // same camera object and projector list afterwards.
            this.Camera = src.Camera;
            // The version passes through the enum conversion, so an undefined number in src
            // arrives here as None, not as its raw value.
            this.FormatVersion = src.FormatVersion;
            this.HorizontalEdgeBlendWidth = src.HorizontalEdgeBlendWidth;
            this.VerticalEdgeBlendWidth = src.VerticalEdgeBlendWidth;
            this.Projectors = src.Projectors;
            this.ReferenceProjector = src.ReferenceProjector;
            this.TileLayoutColumn = src.TileLayoutColumn;
            this.TileLayoutRow = src.TileLayoutRow;
            this.TileLayoutStack = src.TileLayoutStack;

            // マーカー位置情報
            InitMarkerPositions();
            // The reset before this call matters when src has the flag off: GetMarkerPositions
            // then returns null, SetMarkerPositions only clears the flag, and the points stay at
            // the origin instead of keeping this instance's old values. Points are therefore
            // copied only when src's flag is set.
            SetMarkerPositions(src.GetMarkerPositions());
        }

        /// <summary>
        /// 左上マーカーの位置を取得、または設定します。
        /// </summary>
        [XmlElement("MarkerTopLeft")]
        public Point TL { get; set; }

        /// <summary>
        /// 右上マーカーの位置を取得、または設定します。
        /// </summary>
        [XmlElement("MarkerTopRight")]
        public Point TR { get; set; }

        /// <summary>
        /// 左下マーカーの位置を取得、または設定します。
        /// </summary>
        [XmlElement("MarkerBottomLeft")]
        public Point BL { get; set; }

        /// <summary>
        /// 右下マーカーの位置を取得、または設定します。
        /// </summary>
        [XmlElement("MarkerBottomRight")]
        public Point BR { get; set; }

        #region XMLReadAndWrite

        /// <summary>
        /// マーカー位置情報の設定を行います。
        /// </summary>
        private void InitMarkerPositions()
        {
            // All four markers go to (0, 0) and the flag is turned off.
            useMarkerPosition = false; // リリース当時の仕様を踏襲
            TL = new Point(0, 0);
            TR = new Point(0, 0);
            BL = new Point(0, 0);
            BR = new Point(0, 0);
        }

        /// <summary>
        /// 4点のマーカー位置情報を設定します。
        /// </summary>
        /// <param name="pos">4点のマーカー位置情報。</param>
        public void SetMarkerPositions(FourPoints<Point> pos)
        {
            // Null means markers are not used; the flag is cleared but the four points keep
            // whatever values they had.
            if (pos == null)
            {
                this.useMarkerPosition = false; // リリース当時の仕様を踏襲
                return;
            }

            // Any non-null argument turns the flag on, even one whose four points are all (0, 0).
            this.useMarkerPosition = true;   // 必ず true
            this.TL = pos.TopLeft;
            this.TR = pos.TopRight;
            this.BL = pos.BottomLeft;
            this.BR = pos.BottomRight;
        }

        /// <summary>
        /// 設定されている 4点のマーカー位置情報を取得します。
        /// </summary>
        /// <returns>4点のマーカー位置情報。マーカー位置を利用しない場合は null。</returns>
        public FourPoints<Point> GetMarkerPositions()
        {
            // While the flag is off, null is returned even if the points are nonzero, for example
            // after a null was passed to SetMarkerPositions.
            if (!this.useMarkerPosition)
            {
                return null;
            }

            // The argument order is TL, TR, BR, BL, which matches the FourPoints constructor's
            // top-left, top-right, bottom-right, bottom-left order rather than the order the
            // fields are declared in.
            return new FourPoints<Point>(this.TL, this.TR, this.BR, this.BL);
        }

        /// <summary>
        /// 再アライメント情報を指定したファイルパスの XML ファイルに書き出します。
        /// </summary>
        /// <param name="path">再アライメント情報を書き出す先の XML ファイルへのパス</param>
        public void ToXml(string path)
        {
            XmlSerializerUtil.Write(path, this);
        }

        /// <summary>
        /// 再アライメント情報が格納された XML ファイルから 再アライメント情報の内容を読み込みます。
        /// </summary>
        /// <param name="path">再アライメント情報が格納された XML ファイルのパス</param>
        public void FromXml(string path)
        {
#pragma warning disable CA1806 // 結果が使用されていません
            // The file is read into a separate instance and then copied, so this object is updated
            // in place under SetInformation's rules; if the loaded mode reads as None, the copy
            // throws before any field of this object changes.
            SetInformation(XmlSerializerUtil.Read<ReadjustmentSettingInformation>(path));
#pragma warning restore CA1806 // 結果が使用されていません
        }
        #endregion
    }

    /// <summary>
    /// カメラの情報を管理するクラス。
    /// </summary>
    public class ReadjustmentCameraInfo
    {
        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public ReadjustmentCameraInfo()
        {
        }

        /// <summary>
        /// シリアル番号を文字列で格納するフィールド。
        /// XmlSerializer でシリアライズ対象フィールドに使用
        /// </summary>
        /// <seealso cref="SerialNumber" />
        [System.Xml.Serialization.XmlIgnore]
        private string _serialNumber;

        /// <summary>
        /// シリアル番号を取得、または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlElement("SerialNumber")]
        public string SerialNumber
        {
            get
            {
                return this._serialNumber;
            }
            set
            {
                this._serialNumber = value;
            }
        }
    }

    /// <summary>
    /// シリアル番号が付いた投写機情報
    /// </summary>
    public class ReadjustmentProjectorInfo
    {
        /// <summary>
        /// シリアル番号を文字列で格納するフィールド。
        /// </summary>
        /// <seealso cref="ReadjustmentProjectorInfo.SerialNumber" />
        [System.Xml.Serialization.XmlIgnore]
        private string _SerialNumber;

        /// <summary>
        /// IP アドレスを文字列で格納するフィールド。
        /// </summary>
        /// <seealso cref="ReadjustmentProjectorInfo.IPAddress" />
        [System.Xml.Serialization.XmlElement("IPAddress")]
        public string _IPAddress;

        /// <summary>
        /// タイルレイアウトの行番号を格納するフィールド。
        /// </summary>
        [System.Xml.Serialization.XmlElement("LayoutRowIndex")]
        public int TileLayoutRowIndex;

        /// <summary>
        /// タイルレイアウトの列番号を格納するフィールド。
        /// </summary>
        [System.Xml.Serialization.XmlElement("LayoutColumnIndex")]
        public int TileLayoutColumnIndex;

        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public ReadjustmentProjectorInfo()
        {
        }

        /// <summary>
        /// シリアル番号と IP アドレスを指定して、<see cref="ReadjustmentProjectorInfo" /> のインスタンスを初期化します。
        /// </summary>
        /// <param name="serialNumber">投写機のシリアル番号。</param>
        /// <param name="iPAddress">投写機の IP アドレス。</param>
        public ReadjustmentProjectorInfo(string serialNumber, IPAddress iPAddress)
        {
            // Both values go through the properties, so the address ends up stored as text in
            // _IPAddress.
            SerialNumber = serialNumber;
            IPAddress = iPAddress;
        }

        /// <summary>
        /// 投写機のシリアル番号を取得、もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlElement("SerialNumber")]
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }

            set
            {
                _SerialNumber = value;
            }
        }

        /// <summary>
        /// 投写機の IP アドレスを取得、もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IPAddress IPAddress
        {
            get
            {
                // Null text gives a null address. Otherwise the text is parsed again on every
                // read, so each call returns a new IPAddress, and text that is not a valid address
                // throws FormatException when this property is read.
                if (_IPAddress == null)
                {
                    return null;
                }
                return IPAddress.Parse(_IPAddress);
            }

            set
            {
                // The address is stored in its textual form; null clears the stored text.
                _IPAddress = value == null ? null : value.ToString();
            }
        }

        /// <summary>
        /// 投影機情報を加えます。対象は SerialNumber と IPAddress で
        /// 各インスタンスの成否判定などは呼び出し側の責務とします。
        /// </summary>
        /// <param name="p">投影機の情報。</param>
        internal void SetProjectorInfo(in Projector p)
        {
            // The address and serial number are copied as they are, without checks; validating
            // them is left to the caller.
            IPAddress = p.ProjectorIPAddress;
            SerialNumber = p.ProjectorSerialNumber;
        }
    }
}
