/*
 * Defines enums shared by the projector command layers: drive modes, picture and input modes,
 * power states, test patterns, processing block ids and the response codes of both command
 * channels. Members tagged UserCommandParameterId pair a numeric value with a text token; these
 * are the types IUserCommand exchanges. The byte and ushort enums fix an underlying size for
 * block, frequency and gain selectors passed to IFactoryCommand. Each response enum reserves a
 * high base for the application's own error codes, apart from device codes.
 */
using System;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    #region Enum

    /// <summary>
    /// 撮影状態(フォーカス合わせ)
    /// </summary>
    public enum FocusDriveMode
    {
        /// <summary>
        /// Same members and tokens as MarginalFocusDriveMode; as a separate type, only this one is
        /// accepted by the normal focus commands in IUserCommand.
        /// </summary>
        [UserCommandParameterId("STOP")]
        Stop = 0,
        [UserCommandParameterId("NEAR")]
        Near = 1,
        [UserCommandParameterId("FAR")]
        Far = 2,
    }

    /// <summary>
    /// 利得も含めた画質の画像処理のブロック
    /// </summary>
    public enum FunctionBlock : ushort
    {
        /// <summary>
        /// Values are sparse ushort ids used by the factory LUT, binding and enable commands; they
        /// are not positions, so no value can be derived from a member's order.
        /// </summary>
        aurora = 0x0003,
        fog = 0x0006,
        jedi_NR = 0x0007,
        sc = 0x0009,
        zsg = 0x000B,
        cooky = 0x000C,
        crm = 0x000D,
        /// <summary>
        /// cmtx is 0x000E here but 0x09 in InputBlock; the two enums are separate numbering spaces
        /// and must not be cast into each other.
        /// </summary>
        cmtx = 0x000E,
        dg = 0x000F,
        cc = 0x0010,
        gamad = 0x0011,
        ctemp = 0x0012,
        cac = 0x0013,
        dith = 0x0014,
        eblend = 0x0017,
        ks = 0x0018,
        usm = 0x0019,
        q = 0x001B,
        cvlg = 0x001C,
        eblendblk = 0x001D,
        mjh = 0x001E,
        dsclgm = 0x001F,
        shade = 0x0020,
        dith2 = 0x0021,
        tempg = 0x0024,
        tempt = 0x0025,
        crm_cmtx = 0x0026,
        uopvoc = 0x0027,
        auto_whiteboost = 0x0028,
        saspect = 0x0029,
        od = 0x002A,
        awb_adjust = 0x0063,
        zoom_iris = 0x0064,
        dynamic_gamma_LD = 0x0065,
        dynamic_gamma_fluorescent = 0x0066,
        dynamic_gamma_black_Lowbright = 0x0067,
    }

    /// <summary>
    /// ConnectTime - Discoveryのあたりで使用
    /// </summary>
    public enum LightSource
    {
        /// <summary>
        /// LightSource, ResolutionType and Series carry no command token, and each ends with a
        /// catch-all member, Unknown or Unsupported.
        /// </summary>
        Lamp = 0,
        Laser = 1,
        Unknown = 2,
    }

    /// <summary>
    /// 動的コントラスト調整モード
    /// </summary>
    public enum DynamicContrastMode
    {
        /// <summary>
        /// Values run 0 to 3 in the same order as the tokens; Off is 0 and so is the default value.
        /// </summary>
        [UserCommandParameterId("OFF")]
        Off = 0,
        [UserCommandParameterId("WEAK")]
        Weak = 1,
        [UserCommandParameterId("MIDDLE")]
        Middle = 2,
        [UserCommandParameterId("STRONG")]
        Strong = 3,
    }

    /// <summary>
    /// 入力表示モード
    /// </summary>
    public enum ImageMode
    {
        /// <summary>
        /// Used by both channels, by SendSetImageModeCommand in IUserCommand and by
        /// SendSetImageMode in IFactoryCommand, so a change here reaches both.
        /// </summary>
        [UserCommandParameterId("STANDARD")]
        Standard = 0,
        [UserCommandParameterId("PRESENTATION")]
        Presentation = 1,
        [UserCommandParameterId("VIVID_PHOTO")]
        VividPhoto = 2,
        [UserCommandParameterId("PHOTO_SRGB")]
        PhotoSrgb = 3,
        [UserCommandParameterId("DCM_SIM")]
        DicomSim = 4,
        [UserCommandParameterId("DYNAMIC")]
        Dynamic = 5,
        [UserCommandParameterId("VIDEO")]
        Video = 6,
        [UserCommandParameterId("CINEMA")]
        Cinema = 7,
        [UserCommandParameterId("MULTI")]
        Multi = 8,
    }

    /// <summary>
    /// 入力信号の処理を行うブロック
    /// </summary>
    public enum InputBlock : byte
    {
        /// <summary>
        /// off (0x00) is the only value below 0x06; the rest run without gaps from 0x06 to 0x11 and
        /// select the block SendSetRasterBlockOn composites a raster into.
        /// </summary>
        off = 0x00,
        IMGIN = 0x06,
        jedi = 0x07,
        SC = 0x08,
        cmtx = 0x09,
        CC = 0x0A,
        dith_f = 0x0B,
        rblend = 0x0C,
        KS = 0x0D,
        mjh = 0x0E,
        dith_b = 0x0F,
        SOUT = 0x10,
        VIDEOO = 0x11,
    }

    /// <summary>
    /// 入力源モード
    /// </summary>
    public enum InputSourceMode
    {
        /// <summary>
        /// The plain DP and HDMI members sit beside their numbered variants DP1, DP2, HDMI1 and
        /// HDMI2, each a distinct member with its own token.
        /// </summary>
        [UserCommandParameterId("A-RGB1")]
        InputFromArgb1 = 0,
        [UserCommandParameterId("A-RGB2")]
        InputFromArgb2 = 1,
        [UserCommandParameterId("COMP")]
        InputFromComponent = 2,
        [UserCommandParameterId("DP")]
        InputFromDisplayPort = 3,
        [UserCommandParameterId("DP1")]
        InputFromDP1 = 4,
        [UserCommandParameterId("DP2")]
        InputFromDP2 = 5,
        [UserCommandParameterId("D-RGB")]
        InputFromDrgb = 6,
        [UserCommandParameterId("HDBT")]
        InputFromHdbaseT = 7,
        [UserCommandParameterId("HDMI")]
        InputFromHdmi = 8,
        [UserCommandParameterId("HDMI1")]
        InputFromHdmi1 = 9,
        [UserCommandParameterId("HDMI2")]
        InputFromHdmi2 = 10,
        [UserCommandParameterId("LAN")]
        InputFromLan = 11,
        [UserCommandParameterId("USB")]
        InputFromUsb = 12,
        [UserCommandParameterId("DP1X2")]
        InputFromDP1X2 = 13,
    }

    /// <summary>
    /// キーストンの補正方式
    /// </summary>
    public enum KeystoneMode
    {
        /// <summary>
        /// FourCorner is 0 and Off is 2, so a default or zero-initialised value means four-corner
        /// mode, not off.
        /// </summary>
        [UserCommandParameterId("4CNR")]
        FourCorner = 0,
        [UserCommandParameterId("KSTN")]
        VerticalHorizontal = 1,
        [UserCommandParameterId("OFF")]
        Off = 2,
    }

    /// <summary>
    /// ラスタ表示モード(通常表示はOff,固定垂直周波数表示はFixed50/60Hz)
    /// </summary>
    public enum RasterFrequency : byte
    {
        /// <summary>
        /// Byte-sized to match the raster frequency commands; a null from SendGetRasterFrequency is
        /// distinct from Normal (0).
        /// </summary>
        Normal = 0,
        Fixed50Hz = 1,
        Fixed60Hz = 2
    }

    /// <summary>
    /// ISPのモード
    /// </summary>
    public enum MarginalFocusDriveMode
    {
        [UserCommandParameterId("STOP")]
        Stop = 0,
        [UserCommandParameterId("NEAR")]
        Near = 1,
        [UserCommandParameterId("FAR")]
        Far = 2,
    }

    /// <summary>
    /// 電源状態
    /// </summary>
    public enum PowerStatus
    {
        /// <summary>
        /// Three steady states (Off, On, PowerManagementMode) and five transition states between
        /// them; Off is 0 and the default.
        /// </summary>
        [UserCommandParameterId("OFF")]
        Off = 0,
        [UserCommandParameterId("OFF2ON")]
        Off2On = 1,
        [UserCommandParameterId("ON2OFF")]
        On2Off = 2,
        [UserCommandParameterId("ON")]
        On = 3,
        [UserCommandParameterId("ON2PMM")]
        On2PowerManagementMode = 4,
        [UserCommandParameterId("PMM")]
        PowerManagementMode = 5,
        [UserCommandParameterId("PMM2ON")]
        PowerManagementMode2On = 6,
        [UserCommandParameterId("PMM2OFF")]
        PowerManagementMode2Off = 7,
    }

    /// <summary>
    /// 補正項目のファイル情報格納に使用
    /// </summary>
    public enum ReadjustmentFileFormatVersion
    {
        None = 0,               // 空読み出し状態
        Version1 = 1,           // Zone Blending リランプ用調整値保存ファイル(RIJ)
        Version2 = 2,           // ライブラリ内仕様 Zone Blending保存ファイルのバージョン2(eblendに続き補正値が追加)
    }

    /// <summary>
    /// ProductCode - Discoveryのあたりで使用
    /// </summary>
    public enum ResolutionType
    {
        Model2K = 0,
        Model4K = 1,
        Unknown = 2,
    }

    /// <summary>
    /// 簡易パネルカラーコレクタモード
    /// </summary>
    public enum ScreenColorAdjustMode
    {
        [UserCommandParameterId("NORMAL")]
        Normal = 0,
        [UserCommandParameterId("GREENBOARD")]
        Greenboard = 1,
        [UserCommandParameterId("ADJUST")]
        Adjust = 2,
    }

    /// <summary>
    /// ProductCode - Discoveryのあたりで使用
    /// </summary>
    public enum Series
    {
        ZA101 = 0,
        ZA117 = 1,
        ZA120 = 2,
        Unsupported = 3,
    }

    /// <summary>
    /// Shiftの補正方式
    /// </summary>
    public enum ShiftDriveMode
    {
        /// <summary>
        /// Stop is 0 and the default; the same enum serves both SendSetShiftContinuousDriveCommand
        /// and SendSetShiftStepDriveCommand.
        /// </summary>
        [UserCommandParameterId("STOP")]
        Stop = 0,
        [UserCommandParameterId("LEFT")]
        Left = 1,
        [UserCommandParameterId("RIGHT")]
        Right = 2,
        [UserCommandParameterId("UP")]
        Up = 3,
        [UserCommandParameterId("DOWN")]
        Down = 4,
    }

    /// <summary>
    /// 内部パターン
    /// </summary>
    public enum TargetScreenGain : byte
    {
        /// <summary>
        /// Byte-sized selector passed to SendGetScreenColorGain to choose which gain set is read.
        /// </summary>
        MPSS = 0,
        CVLG = 1,
        UIScreen = 2,
    }

    /// <summary>
    /// テストパターンの種類
    /// </summary>
    public enum TestPatternMode
    {
        /// <summary>
        /// Twenty-eight patterns numbered 0 to 27 without gaps; TestPatternOff is 0, so the default
        /// means no pattern. Full rasters take 8 to 11 and half rasters 12 to 15, each in white,
        /// red, green, blue order.
        /// </summary>
        [UserCommandParameterId("OFF")]
        TestPatternOff = 0,
        [UserCommandParameterId("CB1")]
        ColorBar = 1,
        [UserCommandParameterId("SSH1")]
        HorizontalStairStep1 = 2,
        [UserCommandParameterId("SSH2")]
        HorizontalStairStep2 = 3,
        [UserCommandParameterId("SSH3")]
        HorizontalStairStep3 = 4,
        [UserCommandParameterId("SSV1")]
        VerticalStairStep1 = 5,
        [UserCommandParameterId("SSV2")]
        VerticalStairStep2 = 6,
        [UserCommandParameterId("SSV3")]
        VerticalStairStep3 = 7,
        [UserCommandParameterId("RTF1")]
        RasterFullWhite = 8,
        [UserCommandParameterId("RTF2")]
        RasterFullRed = 9,
        [UserCommandParameterId("RTF3")]
        RasterFullGreen = 10,
        [UserCommandParameterId("RTF4")]
        RasterFullBlue = 11,
        [UserCommandParameterId("RTH1")]
        RasterHalfWhite = 12,
        [UserCommandParameterId("RTH2")]
        RasterHalfRed = 13,
        [UserCommandParameterId("RTH3")]
        RasterHalfGreen = 14,
        [UserCommandParameterId("RTH4")]
        RasterHalfBlue = 15,
        [UserCommandParameterId("SSC1")]
        HorizontalStairStepColor = 16,
        [UserCommandParameterId("SSC2")]
        VerticalStairStepColor = 17,
        [UserCommandParameterId("CKR1")]
        Checker1 = 18,
        [UserCommandParameterId("CKR2")]
        Checker2 = 19,
        [UserCommandParameterId("MUL1")]
        Multi1 = 20,
        [UserCommandParameterId("MUL2")]
        Multi2 = 21,
        [UserCommandParameterId("CHR1")]
        Character = 22,
        [UserCommandParameterId("FCS1")]
        Focus = 23,
        [UserCommandParameterId("BDR1")]
        Border = 24,
        [UserCommandParameterId("CRS1")]
        CrossHatch8 = 25,
        [UserCommandParameterId("CRS2")]
        CrossHatch12 = 26,
        [UserCommandParameterId("CRS3")]
        CrossHatch4 = 27,
    }

    /// <summary>
    /// ズームレンズの調整モード
    /// </summary>
    public enum ZoomDriveMode
    {
        /// <summary>
        /// Stop (0) is the default; the same enum serves the continuous and the step zoom commands.
        /// </summary>
        [UserCommandParameterId("STOP")]
        Stop = 0,
        [UserCommandParameterId("TELE")]
        Tele = 1,
        [UserCommandParameterId("WIDE")]
        Wide = 2,
    }

    /// <summary>
    /// Codes 0x00 to 0x07 are the device's replies; application-raised codes sit above
    /// MpaaErrorBase (10000), far from any device code.
    /// </summary>
    public enum UserCommandResponseCode
    {
        /// <summary>
        /// 通信エラーが無い
        /// </summary>
        Ok = 0x00,
        /// <summary>
        /// 他の処理を実行中などで、コマンドを受け付けられない状態である
        /// </summary>
        Busy = 0x01,
        /// <summary>
        /// コマンドが間違っている
        /// </summary>
        InvalidCommand = 0x02,
        /// <summary>
        /// 投影機が電源オフ状態であるため、コマンドに返すことができない
        /// </summary>
        NotPowerSupplied = 0x03,
        /// <summary>
        /// パケットの値が間違っている
        /// </summary>
        InvalidParameter = 0x04,
        /// <summary>
        /// パケットの値は合っているが、機能が実行できない
        /// </summary>
        FunctionNotAvailable = 0x05,
        /// <summary>
        /// パケットの値は合っているが、入力ソースの条件が合わずに機能が実行できない
        /// </summary>
        InvalidSignal = 0x06,
        /// <summary>
        /// 投影機に異常が発生した
        /// </summary>
        SystemError = 0x07,

        /// <summary>
        /// 明確思想が考えつかなかったのエラー
        /// </summary>
        MpaaErrorBase = 10000,
        /// <summary>
        /// Offsets give MpaaCommunicationError 10001, MpaaInvalidPacket 10002, MpaaUndefinedId
        /// 10003 and MpaaUnknown 10004; a new member would take 10005.
        /// </summary>
        MpaaCommunicationError = MpaaErrorBase + 1,
        MpaaInvalidPacket = MpaaErrorBase + 2,
        MpaaUndefinedId = MpaaErrorBase + 3,
        MpaaUnknown = MpaaErrorBase + 4,
    }

    /// <summary>
    /// Codes are large 32-bit values, hence uint; Ok is 0x20000000, not 0, so a default-initialised
    /// value is not Ok.
    /// </summary>
    public enum FactoryCommandResponseCode : uint
    {
        /// <summary>
        /// 通信エラーが無い
        /// </summary>
        Ok = 0x20000000,
        /// <summary>
        /// 他の処理を実行中などで、コマンドを受け付けられない状態である
        /// </summary>
        Busy = 0x60000005,
        /// <summary>
        /// 不正なパラメータである。
        /// </summary>
        InvalidParameter = 0xE0000007,
        /// <summary>
        /// 使用できない機能を実行しようとした。
        /// </summary>
        InvalidCommand = 0xE0000008,
        /// <summary>
        /// 現在の状態ではコマンドを実行できない設定である。
        /// </summary>
        NotReady = 0xE0000009,
        /// <summary>
        /// BMLのIdに設定されている値が異常な値である。
        /// </summary>
        InvalidValue = 0xE000000A,

        /// <summary>
        /// 明確思想が考えつかなかったのエラー
        /// </summary>
        MpaaErrorBase = 0xffff0000,
        /// <summary>
        /// Offsets from 0xFFFF0000 give 0xFFFF0001, 0xFFFF0002 and 0xFFFF0003; with no
        /// MpaaUndefinedId here, MpaaUnknown is base plus 3, unlike plus 4 in
        /// UserCommandResponseCode.
        /// </summary>
        MpaaCommunicationError = MpaaErrorBase + 1,
        MpaaInvalidPacket = MpaaErrorBase + 2,
        MpaaUnknown = MpaaErrorBase + 3,
    }
    #endregion
}
