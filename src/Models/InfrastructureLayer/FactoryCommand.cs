/*
 * Builds, sends and checks the factory-mode command packets exchanged with one projector over a
 * SocketCommunication, and wraps them in typed get and set operations. Every public operation
 * encodes its arguments into a payload and goes through SendFactoryCommand. That method frames the
 * packet with header, length, command code and CRC, retries under the caller's lock, validates the
 * reply and returns its status plus the bytes between the fixed fields and the trailing CRC. The
 * on/off and passcode operations hand any non-OK status back to the caller, while the image,
 * color, binding and 3D LUT operations throw FactoryCommandException on any non-OK status.
 * Multi-byte values come from BitConverter and so follow host byte order, except where bytes are
 * split by hand.
 */
using MultiProjectionAutoAlignment.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// プロジェクターとの 工場モード用コマンドの送受信を行うクラス。
    /// </summary>
    public class FactoryCommand : IFactoryCommand
    {

        #region 定数
        // konnichiwa プロトコルの Factory Mode コマンドポート番号 
        private const int FactoryCommandPort = 63336;
        // リトライ回数
        private const int SendReceiveTryTimes = 3;
        // 3D LUTのバイト数
        private const int size3dLut = 19652;
        #endregion

        // 送受信データを管理するクラス
        private SocketCommunication _socketCommunication;
        // プロジェクターへの同時アクセスを禁止するためのミューテックス
        private readonly object _mutex;

        // リトライ前の待ち時間
        private int WaitTimeBeforeRetry { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ipaddress">プロジェクターのIPアドレス</param>
        /// <param name="mutex">プロジェクターへの同時アクセスを防ぐためのミューテックス</param>
        public FactoryCommand(IPAddress ipaddress, object mutex)
        {
            // Binds the socket helper to the projector address on the fixed factory-command port;
            // SetProjectorIPAddress later retargets this same helper rather than replacing it.
            this._socketCommunication = new SocketCommunication(ipaddress, FactoryCommandPort);

            // The lock object comes from the caller, so instances given the same object serialize
            // their exchanges with each other, not just their own calls.
            this._mutex = mutex ?? throw new ArgumentNullException(nameof(mutex));
            // One second, in milliseconds, slept before the second and third attempts in
            // SendFactoryCommand. A projector that never answers therefore costs at least two
            // seconds of waiting plus socket time, all while the lock is held.
            this.WaitTimeBeforeRetry = 1000;
        }

        /// <summary>
        /// テスト用インスタンス作成処理
        /// </summary>
        /// <param name="socketCommunication"></param>
        /// <param name="mutex"></param>
        /// <returns></returns>
        public static FactoryCommand DebugCreateInstance(SocketCommunication socketCommunication, object mutex)
        {
            // The private constructor does no checks of its own, so this factory is where null
            // arguments are rejected on this path.
            if (socketCommunication == null)
                throw new ArgumentNullException(nameof(socketCommunication));

            if (mutex == null)
                throw new ArgumentNullException(nameof(mutex));

            return new FactoryCommand(socketCommunication, mutex);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="socketCommunication">Projectctor送受信用</param>
        /// <param name="mutex">排他制御</param>
        private FactoryCommand(SocketCommunication socketCommunication, object mutex)
        {
            this._socketCommunication = socketCommunication;
            this._mutex = mutex;
            // Zero removes the retry sleeps, so an instance built this way runs all three attempts
            // back to back.
            this.WaitTimeBeforeRetry = 0;
        }

        #region FactoryCommandの送受信処理
        /// <summary>
        /// プロジェクターのIPアドレス更新
        /// </summary>
        /// <param name="ipaddress">新規のIPアドレス</param>
        public void SetProjectorIPAddress(IPAddress ipaddress)
        {
            if (ipaddress == null)
                throw new ArgumentNullException(nameof(ipaddress));

            // Changes the target of the existing helper in place; the port stays the
            // factory-command port set at construction.
            this._socketCommunication.SetProjectorIPAddress(ipaddress);
        }
        /// <summary>
        /// 工場モードのコマンドを送受信する。
        /// </summary>
        /// <param name="command">工場モードのコマンドコード。</param>
        /// <param name="requestPayload">コマンド送信値。</param>
        /// <returns>レスポンスのステータスと受信パケットを返す。</returns>
        private FactoryCommandResponse<byte[]> SendFactoryCommand(ushort command, byte[] requestPayload)
        {
            // The whole exchange, including the retry sleeps, runs inside the lock, so another
            // command on the same lock object waits until this one has finished or given up.
            lock (_mutex)
            {
                // The length field counts the two-byte command code plus the payload, not the
                // header, the length field itself or the CRC; e.g. a 3-byte payload gives 5. The
                // ushort cast wraps for payloads over 65533 bytes; the largest payload built here,
                // a saved 3D LUT, is 19654 bytes.
                var length = (ushort)(2 + requestPayload.Length);

                var requestPacket = new List<byte>();
                // BitConverter writes in host order, so on a little-endian host the packet starts
                // with bytes 0xCA 0x55, then the length and command, each low byte first.
                requestPacket.AddRange(BitConverter.GetBytes((ushort)0x55CA)); // Packet header
                requestPacket.AddRange(BitConverter.GetBytes(length)); // Packet length
                requestPacket.AddRange(BitConverter.GetBytes(command)); // Factory Command
                requestPacket.AddRange(requestPayload); // Factory Command Values

                // The CRC covers header, length, command and payload, and is appended high byte
                // first, unlike the fields before it.
                var crc = FactoryCommandCrc.CalcCrc16(requestPacket.ToArray());
                requestPacket.Add((byte)(crc >> 8)); // CRC16 (High Byte)
                requestPacket.Add((byte)(crc)); // CRC16 (Low Byte)

                // 工場モードコマンドの送受信
                // This loop makes SendReceiveTryTimes - 1 attempts, two with the current value.
                // The final attempt below is made separately so that its failure can be reported.
                for (int i = 0; i < SendReceiveTryTimes - 1; i++)
                {
                    // No wait before the first attempt; the second attempt waits
                    // WaitTimeBeforeRetry first.
                    if (0 < i)
                        Thread.Sleep(WaitTimeBeforeRetry);

                    // A null reply counts as no answer and moves on to the next attempt without
                    // reporting anything.
                    var responsePacket = _socketCommunication.SendRecieveFactoryCommand(requestPacket.ToArray());
                    if (responsePacket != null)
                    {
                        // 受信パケットの整合性確認
                        if (!IsValidFactoryCommandResponse(responsePacket, command))
                            return MakeErrorResponse(FactoryCommandResponseCode.MpaaInvalidPacket);

                        // A malformed reply ends the call at once with MpaaInvalidPacket rather
                        // than being retried; only a well-formed reply reaches this status read,
                        // which takes four bytes from offset 8.
                        var responseStatus = (FactoryCommandResponseCode)BitConverter.ToUInt32(responsePacket, 8);
                        // Only Busy is retried; any other status, error codes included, is
                        // returned with the reply's content. If both loop attempts are Busy or
                        // null, control falls through to the last attempt.
                        if (!IsNecessaryToRetry(responseStatus))
                            return new FactoryCommandResponse<byte[]>(responseStatus, GetResponseContent(responsePacket));
                    }
                }

                // The final attempt always follows a wait, and its result is returned whatever the
                // status, so a third Busy reaches the caller as Busy.
                Thread.Sleep(WaitTimeBeforeRetry);
                var lastResponsePacket = _socketCommunication.SendRecieveFactoryCommand(requestPacket.ToArray());

                // Only the final attempt maps a missing reply to MpaaCommunicationError; nulls
                // inside the loop were silent.
                if (null == lastResponsePacket)
                    return MakeErrorResponse(FactoryCommandResponseCode.MpaaCommunicationError);

                // 受信パケットの整合性確認
                if (!IsValidFactoryCommandResponse(lastResponsePacket, command))
                    return MakeErrorResponse(FactoryCommandResponseCode.MpaaInvalidPacket);

                // Same decoding as in the loop: status from offset 8, content from offset 12 up to
                // the CRC.
                return new FactoryCommandResponse<byte[]>((FactoryCommandResponseCode)BitConverter.ToUInt32(lastResponsePacket, 8), GetResponseContent(lastResponsePacket));
            }
        }

        /// <summary>
        /// レスポンス情報作成処理
        /// </summary>
        /// <param name="status">処理レスポンスコード</param>
        /// <returns>処理結果情報</returns>
        private static FactoryCommandResponse<byte[]> MakeErrorResponse(FactoryCommandResponseCode status)
        {
            // Content is null, the default for byte[], so callers must check the status before
            // touching Content.
            return new FactoryCommandResponse<byte[]>(status, default);
        }

        /// <summary>
        /// レスポンスパケットから後続のコードを取り出す。
        /// </summary>
        /// <param name="responsePacket">レスポンスパケット</param>
        /// <returns>レスポンスパケットに含まれるData。含まれない場合は空配列。</returns>
        private static byte[] GetResponseContent(byte[] responsePacket)
        {
            // A valid reply is at least 14 bytes (header and length field, the 8-byte minimum
            // counted by the length field, and 2 CRC bytes), so a reply of that size has no data
            // after the status.
            if (responsePacket.Length <= 14)
                return Array.Empty<byte>();

            // Drops the 12 bytes up to and including the status and the 2 CRC bytes; e.g. a
            // 17-byte reply yields bytes 12 to 14, three bytes.
            return responsePacket.Skip(12).Take(responsePacket.Length - 2 - 12).ToArray();
        }

        /// <summary>
        /// 受信パケットの整合性を確認
        /// </summary>
        /// <param name="responsePacket">受信パケット</param>
        /// <param name="command">受信用コマンド</param>
        /// <returns>true:正常受信、false:受信エラー</returns>
        private static bool IsValidFactoryCommandResponse(byte[] responsePacket, ushort command)
        {
            // 受信データ最小長を満たしていない【ヘッダ＋パケットサイズ＝計４バイト以上ないと不正】
            if (responsePacket.Length < (2 + 2))
                return false;

            // パケットヘッダ情報の確認
            if (BitConverter.ToUInt16(responsePacket, 0) != 0xCA55)
                return false;

            //パケットサイズの整合性確認
            ushort payloadLength = BitConverter.ToUInt16(responsePacket, 2);
            // The header check above reads in host order, so on a little-endian host a reply must
            // start with bytes 0x55 0xCA, the reverse of the request's start. The length field
            // must count at least 8 bytes, covering the command echo at offset 4 and the four-byte
            // status at offset 8.
            if (payloadLength < 8)
                return false;
            // The packet must be exactly header, length field, counted bytes and CRC; e.g. a
            // length field of 11 needs a 17-byte packet, and any extra or missing byte rejects it.
            if (responsePacket.Length != (2 + 2) + payloadLength + 2)
                return false;

            //CRCの整合性確認
            if (FactoryCommandCrc.CalcCrc16(responsePacket) != 0)
                return false;

            //受信コマンドの整合性確認
            ushort res = BitConverter.ToUInt16(responsePacket, 4);
            // The CRC check above runs over the whole packet including its own two CRC bytes and
            // requires a zero result. The reply must echo the request's command code at offset 4,
            // so a reply to a different command code is rejected.
            if (command != res)
                return false;

            return true;
        }

        /// <summary>
        /// 通信のリトライ判断処理
        /// </summary>
        /// <param name="status">受信したステータス</param>
        /// <returns>true:リトライ必要; false:リトライ不要</returns>
        private static bool IsNecessaryToRetry(FactoryCommandResponseCode status)
        {
            // Busy is the only status that causes a retry; all others end the exchange.
            switch (status)
            {
                case FactoryCommandResponseCode.Busy:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region 各種処理メソッド
        #region プロジェクター順送り応答可否処理
        #region 共通
        /// <summary>
        /// ON/OFF情報取得処理
        /// </summary>
        /// <param name="command">対象コマンド</param>
        /// <returns>取得結果</returns>
        public FactoryCommandResponse<bool?> SendGetOnOffState(ushort command)
        {
            // Get requests carry no payload; the state comes back in the first content byte.
            var response = SendFactoryCommand(command, Array.Empty<byte>());
            // Failures are passed back as the status with a null state rather than thrown.
            if (!response.IsOk)
                return new FactoryCommandResponse<bool?>(response.ResponseCode, default);

            // Only 0x01 reads as on; zero and any other value read as off. Content must have at
            // least one byte.
            var state = (response.Content[0] == 0x01);
            return new FactoryCommandResponse<bool?>(FactoryCommandResponseCode.Ok, state);
        }

        /// <summary>
        /// ON/OFF情報設定処理
        /// </summary>
        /// <param name="command">対象コマンド</param>
        /// <param name="passcode">パスコード</param>
        /// <param name="state">設定ON/OFF</param>
        /// <returns>操作結果</returns>
        public FactoryCommandResponseCode SendSetOnOffState(ushort command, ushort passcode, bool state)
        {
            // The passcode is sent high byte first, then the state as 1 or 0; e.g. passcode 0x1234
            // with state true gives 0x12 0x34 0x01.
            byte highpass = (byte)(passcode >> 8);
            byte lowpass = (byte)(passcode);
            byte on = (byte)(state ? 1 : 0);

            var content = new byte[] { highpass, lowpass, on };
            return SendFactoryCommand(command, content).ResponseCode;
        }
        #endregion

        #region Webサーバー系

        /// <summary>
        /// 指定のパスコードの取得
        /// </summary>
        /// <returns></returns>
        public FactoryCommandResponse<ushort?> SendGenerateOneTimePasscode()
        {
            // Requests the two passcodes with an empty payload; a non-OK status is returned with a
            // null passcode.
            var response = SendFactoryCommand(0x7880, Array.Empty<byte>());
            if (!response.IsOk)
                return new FactoryCommandResponse<ushort?>(response.ResponseCode, default);

            //#### Mulicast 送信パスコードと Unicast 送信パスコードをそれぞれ取得
            ushort multicastPasscode = BitConverter.ToUInt16(response.Content, 0);
            // Both values are read in host order from the first four content bytes.
            ushort unicastPasscode = BitConverter.ToUInt16(response.Content, 2);
            //#### それぞれのパスコードをXORした値が、実際に有効なパスコード
            //#### XOR 演算を行った値(32bit)の 下位 16bit が、有効なパスコードになる
            var xorPasscode = multicastPasscode ^ unicastPasscode;
            // Splits the XOR into high then low byte and reads them back with BitConverter, which
            // on a little-endian host swaps them: XOR 0x1234 gives bytes 0x12 0x34 and passcode
            // 0x3412. SendSetOnOffState then sends that value high byte first, putting 0x34 0x12
            // on the wire.
            var bits = new byte[] { (byte)((xorPasscode >> 8) & 0xff), (byte)(xorPasscode & 0xff) };
            var passcode = BitConverter.ToUInt16(bits, 0);

            return new FactoryCommandResponse<ushort?>(FactoryCommandResponseCode.Ok, passcode);
        }

        /// <summary>
        /// ウェブフラッシュのOn/Off状態取得
        /// </summary>
        /// <returns>操作結果</returns>
        public FactoryCommandResponse<bool?> SendGetWebFlashState()
        {
            // Each Web feature has a read code and the next code for setting it, running from
            // 0x7881 to 0x7888; all go through the shared on/off helpers.
            return SendGetOnOffState(0x7881);
        }

        /// <summary>
        /// ウェブフラッシュのOn/Off状態設定
        /// </summary>
        /// <param name="passcode">パスコード</param>
        /// <param name="state">ON/OFF情報</param>
        /// <returns>操作結果</returns>
        public FactoryCommandResponseCode SendSetWebFlashState(ushort passcode, bool state)
        {
            // Needs the passcode; any non-OK status is returned as it is, not thrown.
            return SendSetOnOffState(0x7882, passcode, state);
        }

        /// <summary>
        /// イメージキャプチャのOn/Off状態取得
        /// </summary>
        /// <returns>操作結果</returns>
        public FactoryCommandResponse<bool?> SendGetWebImageCaptureState()
        {
            // Same read path as SendGetWebFlashState with its own code; a failure gives a null
            // state.
            return SendGetOnOffState(0x7883);
        }

        /// <summary>
        /// イメージキャプチャのOn/Off状態設定
        /// </summary>
        /// <param name="passcode">パスコード</param>
        /// <param name="state">ON/OFF情報</param>
        /// <returns>操作結果</returns>
        public FactoryCommandResponseCode SendSetWebImageCaptureState(ushort passcode, bool state)
        {
            // Same three-byte passcode-and-state payload as the other Web setters.
            return SendSetOnOffState(0x7884, passcode, state);
        }

        /// <summary>
        /// ログビューアのOn/Off状態取得
        /// </summary>
        /// <returns>操作結果</returns>
        public FactoryCommandResponse<bool?> SendGetWebLogViewerState()
        {
            // Non-OK results come back with a null state for the caller to check.
            return SendGetOnOffState(0x7885);
        }

        /// <summary>
        /// ログビューアのOn/Off状態設定
        /// </summary>
        /// <param name="passcode">パスコード</param>
        /// <param name="state">ON/OFF情報</param>
        /// <returns>操作結果</returns>
        public FactoryCommandResponseCode SendSetWebLogViewerState(ushort passcode, bool state)
        {
            // The returned code is the only sign of success or failure here.
            return SendSetOnOffState(0x7886, passcode, state);
        }

        /// <summary>
        /// テストパターンのOn/Off状態取得
        /// </summary>
        /// <returns>操作結果</returns>
        public FactoryCommandResponse<bool?> SendGetWebTestPatternState()
        {
            // Same pattern as the other Web getters.
            return SendGetOnOffState(0x7887);
        }

        /// <summary>
        /// テストパターンのOn/Off状態設定
        /// </summary>
        /// <param name="passcode">パスコード</param>
        /// <param name="state">ON/OFF情報</param>
        /// <returns>操作結果</returns>
        public FactoryCommandResponseCode SendSetWebTestPatternState(ushort passcode, bool state)
        {
            // Same pattern as the other Web setters.
            return SendSetOnOffState(0x7888, passcode, state);
        }
        #endregion

        #region 画像処理系
        /// <summary>
        /// ラスターの色情報設定
        /// </summary>
        /// <param name="r">赤値(0-100)</param>
        /// <param name="g">緑値(0-100)</param>
        /// <param name="b">青値(0-100)</param>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponseCode SendSetRasterColor(ushort r, ushort g, ushort b)
        {
            // Payload is 7 bytes: address 0x07 and three ushort levels in host order; e.g. r = 100
            // on a little-endian host gives 0x64 0x00. The 0-100 range is not checked here.
            List<byte> content = new List<byte>();

            // Address (1byte)
            byte address = 0x07;
            content.Add(address);

            content.AddRange(BitConverter.GetBytes(r));
            content.AddRange(BitConverter.GetBytes(g));
            content.AddRange(BitConverter.GetBytes(b));

            // コマンド送受信
            var response = SendFactoryCommand(0x206B, content.ToArray());
            // Unlike the Web-feature methods, any non-OK status here, including
            // MpaaCommunicationError and MpaaInvalidPacket, becomes a FactoryCommandException
            // carrying the projector address, so the return below is reached only on OK.
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return response.ResponseCode;
        }

        /// <summary>
        /// ラスターのブロックOFF設定
        /// </summary>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponseCode SendSetRasterBlockOff()
        {
            // Same command as SendSetRasterBlockOn, with block 0 and mode 0x00, so the payload is
            // always 0x07 0x00 0x00.
            List<byte> content = new List<byte>();

            // Address (1byte)
            byte address = 0x07;
            content.Add(address);

            // Block (1byte)
            byte block = 0x00;
            content.Add(block);

            // Mode (1byte)
            var mode = 0x00; // OFF
            content.Add((byte)mode);

            // コマンド送受信
            var response = SendFactoryCommand(0x2052, content.ToArray());
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return response.ResponseCode;
        }

        /// <summary>
        /// ラスターのブロックON設定
        /// </summary>
        /// <param name="block">パターンブロック</param>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponseCode SendSetRasterBlockOn(InputBlock block)
        {
            // The InputBlock value is cast to one byte, so only its low 8 bits are sent, followed
            // by mode 0x06.
            List<byte> content = new List<byte>();

            // Address (1byte)
            byte address = 0x07;
            content.Add(address);

            // Block (1byte)
            byte blockValue = (byte)block;
            content.Add(blockValue);

            // Mode (1byte)
            var mode = 0x06; // Full Green
            content.Add((byte)mode);

            // コマンド送受信
            var response = SendFactoryCommand(0x2052, content.ToArray());
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return response.ResponseCode;
        }

        /// <summary>
        /// 指定ブロック制御
        /// </summary>
        /// <param name="block">機能ブロック</param>
        /// <param name="onoff">イネーブル設定</param>
        /// <returns></returns>
        public FactoryCommandResponseCode SendSetEnableFunctionBlock(FunctionBlock block, bool onoff)
        {
            List<byte> content = new List<byte>();
            // BitConverter turns the bool into one byte, 1 or 0, so the payload is 3 bytes: the
            // block as a host-order ushort and the flag.
            content.AddRange(BitConverter.GetBytes((UInt16)block));
            content.AddRange(BitConverter.GetBytes(onoff));

            var response = SendFactoryCommand(0x20A2, content.ToArray());
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return response.ResponseCode;
        }

        /// <summary>
        /// ラスター周波数取得
        /// </summary>
        /// <returns>ラスター周波数</returns>
        public FactoryCommandResponse<RasterFrequency?> SendGetRasterFrequency()
        {
            // No payload; the frequency is the first content byte cast to RasterFrequency without
            // a range check, so an unknown value passes through as an unnamed enum value.
            var response = SendFactoryCommand(0x200A, Array.Empty<byte>());
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            // 応答データ：1バイト （0x00がオートで、0x01が低周波数、0x02が高周波数）
            var frequency = (RasterFrequency)response.Content[0];

            return new FactoryCommandResponse<RasterFrequency?>(response.ResponseCode, frequency);
        }

        /// <summary>
        /// ラスター周波数設定
        /// </summary>
        /// <param name="frequency">Rasterの動作周波数</param>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponseCode SendSetRasterFrequency(RasterFrequency frequency)
        {
            List<byte> content = new List<byte>();
            // One byte: the enum value truncated to 8 bits.
            content.Add((byte)frequency);

            var response = SendFactoryCommand(0x200B, content.ToArray());
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return response.ResponseCode;
        }


        /// <summary>
        /// 画像モード設定
        /// </summary>
        /// <param name="Mode">画像モード</param>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponseCode SendSetImageMode(ImageMode Mode)
        {
            byte select = 0x0;

            List<byte> content = new List<byte>();

            // Maps each mode to the selection number sent to the projector; e.g. Multi is sent as
            // 6. Cinema has no number and is rejected like unknown values, before anything is
            // sent.
            switch (Mode)
            {
                case ImageMode.Standard:
                    select = 0;
                    break;
                case ImageMode.Presentation:
                    select = 1;
                    break;
                case ImageMode.Dynamic:
                    select = 2;
                    break;
                case ImageMode.Video:
                    select = 3;
                    break;
                case ImageMode.PhotoSrgb:
                    select = 4;
                    break;
                case ImageMode.DicomSim:
                    select = 5;
                    break;
                case ImageMode.Cinema:
                    throw new ArgumentOutOfRangeException(nameof(Mode));
                case ImageMode.Multi:
                    select = 6;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(Mode));
            }

            content.Add(select);
            // Payload is the single selection byte.
            var response = SendFactoryCommand(0x30D2, content.ToArray());
            if (!response.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return response.ResponseCode;
        }
        #endregion

        #region 明度調整
        /// <summary>
        /// カラーバランス取得処理
        /// </summary>
        /// <param name="target">取得対象</param>
        /// <returns>取得したカラーバランス値</returns>
        public FactoryCommandResponse<ScreenColorAdjustGain> SendGetScreenColorGain(TargetScreenGain target)
        {
            // UIScreen is rejected before sending. The request is 0x07 followed by the target as
            // one byte.
            if (target == TargetScreenGain.UIScreen)
                throw new ArgumentOutOfRangeException(nameof(target));

            byte writeRead = 0x7;
            var content = new List<byte>() { writeRead, (byte)target };
            var res = SendFactoryCommand(0x36E1, content.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            // Content bytes 0 and 1 are skipped; red, green and blue are host-order ushorts at
            // offsets 2, 4 and 6, so the reply needs at least 8 content bytes.
            var red = BitConverter.ToUInt16(res.Content, 2);
            var green = BitConverter.ToUInt16(res.Content, 4);
            var blue = BitConverter.ToUInt16(res.Content, 6);

            var gain = new ScreenColorAdjustGain(red, green, blue);
            return new FactoryCommandResponse<ScreenColorAdjustGain>(res.ResponseCode, gain);
        }

        /// <summary>
        /// カラーバランス設定
        /// </summary>
        /// <param name="gain">カラーバランス</param>
        /// <returns></returns>
        public FactoryCommandResponseCode SendSetScreenColorGain(ScreenColorAdjustGain gain)
        {
            byte writeRead = 0x7;
            byte mode = 0;
            // Each gain is split by hand low byte first, so the order is little-endian on any
            // host; e.g. red 0x0123 becomes 0x23 0x01. The mode byte is fixed at 0.
            var content = new List<byte>()
            {
                writeRead, mode,
                (byte)(gain.Red & 0xFF), (byte)(gain.Red>>8 & 0xFF),
                (byte)(gain.Green & 0xFF), (byte)(gain.Green>>8 & 0xFF),
                (byte)(gain.Blue & 0xFF), (byte)(gain.Blue>>8 & 0xFF)
            };
            var res = SendFactoryCommand(0x36E2, content.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return res.ResponseCode;
        }

        /// <summary>
        /// 指定領域にカラーバランスを保存
        /// </summary>
        /// <param name="gain">カラーバランス</param>
        /// <param name="tableId">保存先ID</param>
        /// <returns></returns>
        public FactoryCommandResponseCode SendSaveScreenColorGain(ScreenColorAdjustGain gain, int tableId)
        {
            byte writeRead = 0x7;
            byte mode = 0;
            // Same layout as SendSetScreenColorGain with the table id inserted as one byte after
            // the mode; the id is truncated, so 300 is sent as 44.
            var content = new List<byte>()
            {
                writeRead, mode,(byte)tableId,
                (byte)(gain.Red & 0xFF), (byte)(gain.Red>>8 & 0xFF),
                (byte)(gain.Green & 0xFF), (byte)(gain.Green>>8 & 0xFF),
                (byte)(gain.Blue & 0xFF), (byte)(gain.Blue>>8 & 0xFF)
            };
            var res = SendFactoryCommand(0x36E4, content.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return res.ResponseCode;
        }

        /// <summary>
        /// 3DLUTを取得
        /// </summary>
        /// <param name="targetBlock">取得対象</param>
        /// <returns>3DLUT</returns>
        public FactoryCommandResponse<byte[]> SendGet3dLut(FunctionBlock targetBlock)
        {
            UInt16 cmd = 0;
            // Only cac and mjh have LUT commands here; other blocks throw before anything is sent.
            switch (targetBlock)
            {
                case FunctionBlock.cac:
                    cmd = 0x2A31;
                    break;
                case FunctionBlock.mjh:
                    cmd = 0x2A51;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetBlock));
            }

            var res = SendFactoryCommand(cmd, Array.Empty<byte>());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            // The content is passed back as received, without the size check that SendSet3dLut
            // applies.
            return new FactoryCommandResponse<byte[]>(res.ResponseCode, res.Content);
        }

        /// <summary>
        /// 3DLUTを転送
        /// </summary>
        /// <param name="targetBlock">転送対象</param>
        /// <param name="lut">3DLUT</param>
        /// <returns></returns>
        public FactoryCommandResponseCode SendSet3dLut(FunctionBlock targetBlock, byte[] lut)
        {
            // The length is checked before the block, so a wrong-sized LUT throws
            // ArgumentException even for a block with no LUT command.
            if (lut.Length != size3dLut)
                throw new ArgumentException(nameof(targetBlock));

            ushort cmd = 0;
            switch (targetBlock)
            {
                case FunctionBlock.cac:
                    cmd = 0x2A32;
                    break;
                case FunctionBlock.mjh:
                    cmd = 0x2A52;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetBlock));
            }

            // The LUT is the whole payload, so the length field is 2 + 19652 = 19654.
            var res = SendFactoryCommand(cmd, lut);
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return res.ResponseCode;
        }

        /// <summary>
        /// 指定領域の3DLUTを取得
        /// </summary>
        /// <param name="targetBlock">取得対象</param>
        /// <param name="tableNo">領域情報</param>
        /// <returns>3DLUT</returns>
        public FactoryCommandResponse<byte[]> SendLoad3dLut(FunctionBlock targetBlock, int tableNo)
        {
            UInt16 executeCmd = 0;
            switch (targetBlock)
            {
                case FunctionBlock.cac:
                    executeCmd = 0x2A33;
                    break;
                case FunctionBlock.mjh:
                    executeCmd = 0x2A53;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetBlock));
            }

            // The table number becomes a host-order ushort, wrapping values outside 0-65535; e.g.
            // 65536 is sent as 0.
            var tableInfo = BitConverter.GetBytes((UInt16)tableNo);

            var commandContent = new List<byte>();
            commandContent.AddRange(tableInfo.ToArray());

            var res = SendFactoryCommand(executeCmd, commandContent.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            // The first two content bytes are skipped and exactly size3dLut bytes after them are
            // copied; a shorter reply makes Array.Copy throw ArgumentException, and any later
            // bytes are dropped.
            UInt16 size = (UInt16)size3dLut;
            var lut = new byte[size];
            Array.Copy(res.Content, 2, lut, 0, size);

            return new FactoryCommandResponse<byte[]>(res.ResponseCode, lut);
        }

        /// <summary>
        /// 指定領域に3DLUTを保存
        /// </summary>
        /// <param name="targetBlock">対象ブロック</param>
        /// <param name="targetId">保存先ID</param>
        /// <param name="lut">3DLUT</param>
        /// <returns></returns>
        public FactoryCommandResponseCode SendSave3dLut(FunctionBlock targetBlock, int targetId, byte[] lut)
        {
            if (lut.Length != size3dLut)
                throw new ArgumentException(nameof(targetBlock));

            ushort executeCmd = 0;
            switch (targetBlock)
            {
                case FunctionBlock.cac:
                    executeCmd = 0x2A34;
                    break;
                case FunctionBlock.mjh:
                    executeCmd = 0x2A54;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetBlock));
            }
            // The id is truncated to 16 bits and comes before the LUT, giving a 19654-byte payload
            // and a length field of 19656.
            UInt16 tableInfo = (UInt16)targetId;

            var commandContent = new List<byte>();
            commandContent.AddRange(BitConverter.GetBytes(tableInfo));
            commandContent.AddRange(lut);

            var res = SendFactoryCommand(executeCmd, commandContent.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return res.ResponseCode;
        }

        /// <summary>
        /// 連動情報取得
        /// </summary>
        /// <param name="targetBlock">処理区分対象ブロック情報</param>
        /// <param name="bindingInfo">明度情報</param>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponse<int?> SendLoadBindingInfo(FunctionBlock targetBlock, int bindingInfo)
        {
            ushort executeCmd = 0;
            switch (targetBlock)
            {
                case FunctionBlock.cac:
                    executeCmd = 0x2A83;
                    break;
                case FunctionBlock.mjh:
                    executeCmd = 0x2AA3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetBlock));
            }

            var commandContent = new List<byte>();
            // The binding value goes out as a 4-byte host-order int; no table number is sent,
            // unlike SendSaveBindingInfo.
            commandContent.AddRange(BitConverter.GetBytes(bindingInfo));

            var res = SendFactoryCommand(executeCmd, commandContent.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            // 内容は2byte（4byteでないのは仕様）    
            UInt16 size = 2;
            var content = new byte[size];
            // Two bytes at content offset 4 are read as a signed Int16, so 0xFFFF comes back as
            // -1; the reply needs at least 6 content bytes.
            Array.Copy(res.Content, 4, content, 0, size);

            // Built from the value alone; res.ResponseCode is not passed on here.
            return new FactoryCommandResponse<int?>(BitConverter.ToInt16(content, 0));
        }
        /// <summary>
        /// カラーバランスの連動情報取得
        /// </summary>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponse<int?> SendGetScreenColorGainBindingInfo()
        {
            ushort executeCmd = 0x2AB8;

            var res = SendFactoryCommand(executeCmd, Array.Empty<byte>());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            // 内容は4byte
            UInt16 size = 4;
            var content = new byte[size];
            // The first four content bytes are read as a signed host-order Int32; the reply needs
            // at least four.
            Array.Copy(res.Content, 0, content, 0, size);

            return new FactoryCommandResponse<int?>(BitConverter.ToInt32(content, 0));
        }

        /// <summary>
        /// 連動情報設定
        /// </summary>
        /// <param name="targetBlock">処理区分対象ブロック情報</param>
        /// <param name="tableNo">対象テーブルNo</param>
        /// <param name="bindingInfo">明度情報</param>
        /// <returns>処理結果情報</returns>
        public FactoryCommandResponseCode SendSaveBindingInfo(FunctionBlock targetBlock, int tableNo, int bindingInfo)
        {
            ushort executeCmd = 0;
            switch (targetBlock)
            {
                case FunctionBlock.cac:
                    executeCmd = 0x2A84;
                    break;
                case FunctionBlock.mjh:
                    executeCmd = 0x2AA4;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetBlock));
            }

            var commandContent = new List<byte>();
            // Payload is 6 bytes: the binding value as a 4-byte int first, then the table number
            // truncated to a ushort. This is the reverse of SendSave3dLut, where the table number
            // comes first.
            commandContent.AddRange(BitConverter.GetBytes(bindingInfo));
            commandContent.AddRange(BitConverter.GetBytes((UInt16)tableNo));

            var res = SendFactoryCommand(executeCmd, commandContent.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return res.ResponseCode;
        }

        /// <summary>
        /// カラーバランスの連動情報設定
        /// </summary>
        /// <param name="tableNo">カラーバランスの領域情報</param>
        /// <param name="bindingInfo">バインディング情報</param>
        /// <returns></returns>
        public FactoryCommandResponseCode SendSaveScreenColorGainBindingInfo(int tableNo, int bindingInfo)
        {
            ushort executeCmd = 0x2AB4;

            var commandContent = new List<byte>();
            // Same 6-byte layout as SendSaveBindingInfo, on one fixed command with no block
            // choice.
            commandContent.AddRange(BitConverter.GetBytes(bindingInfo));
            commandContent.AddRange(BitConverter.GetBytes((UInt16)tableNo));

            var res = SendFactoryCommand(executeCmd, commandContent.ToArray());
            if (!res.IsOk)
                throw new FactoryCommandException(_socketCommunication.IpaddressOfProjector, LanguageResource.Instance.ProjectorMessage_CommunicationErrorMessage);

            return res.ResponseCode;
        }
        #endregion
        #endregion
        #endregion
    }
}
