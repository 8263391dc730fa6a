/*
 * Wraps a projector's text command protocol. Each public method builds a line ending in a carriage
 * return, sends it through a SocketCommunication on port 33336, and turns the reply into a
 * UserCommandResponseCode, either alone or together with a typed value in a UserCommandResponse.
 * Reads send GET=NAME through SendGetCommand and then pass the raw value to a typed parser: enum,
 * integer, ON/OFF, quoted string or fixed-length integer list. Writes send NAME=VALUE, or a bare
 * NAME, through SendSetCommandWorker, which accepts only an i:OK reply. Both paths share
 * SendUserCommand, which holds the caller-supplied mutex for the whole exchange and makes up to
 * three attempts, pausing WaitTimeBeforeRetry between them. The many named wrappers only fix the
 * command name and the value format.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// ユーザーコマンドを扱うクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このクラスはスレッドセーフではありません。</para>
    /// </remarks>
    public class UserCommand : IUserCommand
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// 内部的に使用する排他制御用オブジェクト
        /// </summary>
        private readonly object _mutex;

        /// <summary>
        /// ユーザーコマンドを扱うクラスを初期化します。
        /// </summary>
        /// <param name="ipaddress">投写デバイスのIPアドレス</param>
        /// <param name="mutex">投写デバイスに対する排他制御用オブジェクト</param>
        /// <exception cref="System.ArgumentNullException">
        /// mutexがnullです。
        /// </exception>
        public UserCommand(IPAddress ipaddress, object mutex)
        {
            // フィールドを初期化します。
            this._socketCommunication = new SocketCommunication(ipaddress, UserCommand.UserCommandPort);
            // The mutex reference is stored as given, so every UserCommand, or any other code,
            // holding the same object serialises its projector exchanges against this one inside
            // SendUserCommand.
            this._mutex = mutex ?? throw new ArgumentNullException("mutex");
            // The logger is used for a warning on each failed GET or SET and for one debug line
            // before the test-pattern sleep; successful replies are not logged.
            this._logger = Logger.LoggerFactory.GetLoggerInstance();
            // This is in milliseconds and is passed to Thread.Sleep before the second and third
            // attempts in SendUserCommand. With 1000, a command that fails all three tries spends
            // about 2000 ms asleep while still holding the mutex, on top of the socket time.
            this.WaitTimeBeforeRetry = 1000;
            // This is in milliseconds and is slept after a successful TPTN set when the caller
            // passes wait = true. With 5000, SendSetTestPatternCommand blocks its calling thread
            // for about five seconds.
            this.TestPatternWaitTime = 5000;
        }
        /// <summary>
        /// 単体テスト用のインスタンス生成メソッド
        /// </summary>
        /// <param name="socketCommunication">ソケット通信</param>
        /// <param name="mutex">投写デバイスに対する排他制御用オブジェクト</param>
        /// <returns>ユーザーコマンドのインスタンス</returns>
        /// <remarks>
        /// 関数内でインスタンス変数の初期化を行う。
        /// インスタンス変数の型と一言一句違っている場合は、
        /// 最初の引数でのオーバーロードが採用されることに注意する。
        /// </remarks>
        public static UserCommand DebugCreateInstance(SocketCommunication socketCommunication, object mutex)
        {
            // パラメータをチェックします。
            if (null == socketCommunication)
            {
                throw new ArgumentNullException("socketCommunication");
            }
            // Both null checks run here because the private constructor it calls checks nothing
            // itself. A null socketCommunication or mutex therefore never reaches the fields
            // through this path.
            if (null == mutex)
            {
                throw new ArgumentNullException("mutex");
            }

            // The private constructor sets both wait times to zero. An instance made here retries
            // back to back and skips the post-pattern sleep entirely, while the parsing and error
            // mapping stay identical to the public constructor's.
            return new UserCommand(socketCommunication, mutex);
        }
        /// <summary>
        /// ユーザーコマンドを扱うクラスを初期化します。
        /// </summary>
        /// <param name="socketCommunication">ソケット通信</param>
        /// <param name="mutex">投写デバイスに対する排他制御用オブジェクト</param>
        private UserCommand(SocketCommunication socketCommunication, object mutex)
        {
            // フィールドを初期化します。
            this._socketCommunication = socketCommunication;
            // No null check happens in this constructor. DebugCreateInstance, its only caller
            // here, checks both arguments before calling it.
            this._mutex = mutex;
            this._logger = Logger.LoggerFactory.GetLoggerInstance();
            // With zero, Thread.Sleep(0) in SendUserCommand adds no timed delay, so the three
            // attempts run one right after another.
            this.WaitTimeBeforeRetry = 0;
            // With zero, the post-pattern wait is skipped, because SendSetTestPatternCommand
            // sleeps only when this value is greater than zero.
            this.TestPatternWaitTime = 0;
        }

        #region ユーザーコマンドで使われる定数の宣言

        /// <summary>
        /// ユーザーコマンドを送受信するポート
        /// </summary>
        private const int UserCommandPort = 33336;

        /// <summary>
        /// ユーザーコマンドの区切り文字
        /// </summary>
        private const string userCommandDelimiter = "\r";

        /// <summary>
        /// 送受信を試行する回数
        /// </summary>
        private const int SendReceiveTryTimes = 3;

        /// <summary>
        /// 再試行前の待ち時間
        /// </summary>
        private int WaitTimeBeforeRetry
        {
            // This is a get-only auto property, so it can be assigned only in the two constructors
            // and stays fixed for the life of the instance.
            get;
        }

        /// <summary>
        /// テストパターン描画後の待ち時間
        /// </summary>
        private int TestPatternWaitTime
        {
            // This is likewise fixed at construction. No member changes it afterwards, so the wait
            // chosen by the constructor applies to every test-pattern call.
            get;
        }

        #endregion ユーザーコマンドで使われる定数の宣言

        #region ソケット通信

        /// <summary>
        /// ソケット通信オブジェクト
        /// </summary>
        private SocketCommunication _socketCommunication;

        #endregion ソケット通信

        #region メソッドの実装

        /// <summary>
        /// 接続先の投写デバイスのIPアドレスを設定します。
        /// </summary>
        /// <param name="ipaddress">投写デバイスのIPアドレス</param>
        /// <exception cref="System.ArgumentNullException">
        /// ipaddressがnullです。
        /// </exception>
        public void SetProjectorIPAddress(IPAddress ipaddress)
        {
            // パラメータをチェックします。
            if (null == ipaddress)
            {
                // Only the target address changes; the stored mutex stays the same. After
                // retargeting, exchanges with the new address still lock on the object given at
                // construction.
                throw new ArgumentNullException("ipaddress");
            }

            // 投写デバイスのIPアドレスを設定します。
            this._socketCommunication.SetProjectorIPAddress(ipaddress);
        }

        /// <summary>
        /// GET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        public UserCommandResponse<string> SendGetCommand(string commandName)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                // Null is rejected before anything is sent. An empty name is allowed:
                // String.Concat("GET=", "", "\r") produces the line GET=\r.
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送信します。
            string response = this.SendUserCommand(String.Concat("GET=", commandName, UserCommand.userCommandDelimiter));
            // SendUserCommand returns null only when its final attempt produced no reply, because
            // earlier null results are retried inside it.
            if (null == response)
            {
                // A missing reply is reported as MpaaCommunicationError with no content. Each
                // typed GET helper below passes that code through unchanged.
                var responeCode = UserCommandResponseCode.MpaaCommunicationError;
                this._logger.LogWarning(responeCode.ToString());
                // Every non-Ok result from this method carries null content, so callers must test
                // IsOk or ResponseCode before reading Content.
                return new UserCommandResponse<string>(responeCode, null);
            }

            // 応答を解析します。
            if (response.StartsWith("g:", StringComparison.OrdinalIgnoreCase))
            {
                // コマンドの処理に成功したとき
                string prefix = String.Concat("g:", commandName, "=");
                // The reply must echo the exact command name, compared case-insensitively. For
                // SendGetCommand("SHARP") the prefix is g:SHARP=, so a reply of g:sharp=10\r
                // passes, while g:CONT=10\r fails with MpaaInvalidPacket even though it starts
                // with g:.
                if (!response.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    // コマンドと応答の種類が一致しないとき
                    var responeCode = UserCommandResponseCode.MpaaInvalidPacket;
                    // The expected prefix and the raw reply are both written to the warning, so a
                    // mismatch can be diagnosed from the log. The caller sees only
                    // MpaaInvalidPacket.
                    this._logger.LogWarning(responeCode.ToString() + ", Expect Prefix: " + prefix + ", Response: " + response);
                    return new UserCommandResponse<string>(responeCode, null);
                }

                // The search for the carriage return starts after the prefix. The value therefore
                // runs from just after the equals sign to the first \r that follows it, and
                // anything after that \r is ignored.
                int index = response.IndexOf(UserCommand.userCommandDelimiter, prefix.Length, StringComparison.OrdinalIgnoreCase);
                // A reply with the right prefix but no carriage return after it is rejected,
                // rather than returning whatever text followed the prefix.
                if (index < 0)
                {
                    // 制御文字が見つからない
                    var responeCode = UserCommandResponseCode.MpaaInvalidPacket;
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }

                // Worked example: for the reply g:SHARP=10\r the prefix length is 8 and \r is at
                // index 10, so Substring(8, 2) yields "10". For g:SHARP=\r the index is 8 and the
                // result is an empty string with Ok, which the typed parsers then judge.
                string value = response.Substring(prefix.Length, index - prefix.Length);
                // Content is still raw text at this point. Stripping quotes, splitting on commas
                // and parsing numbers are left to the typed methods below.
                return new UserCommandResponse<string>(UserCommandResponseCode.Ok, value);
            }
            else
            {
                // エラー応答のとき
                if (response.StartsWith("i:BUSY", StringComparison.OrdinalIgnoreCase))
                {
                    // 指定されたコマンドは現在動作しています
                    var responeCode = UserCommandResponseCode.Busy;
                    // i:BUSY and e:F001 are retried inside SendUserCommand, so they arrive here
                    // only when the third attempt still returned them.
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else if (response.StartsWith("e:0002", StringComparison.OrdinalIgnoreCase))
                {
                    // 指定されたコマンドが間違っています
                    var responeCode = UserCommandResponseCode.InvalidCommand;
                    // Matching is by prefix only, so any text after the four-character code is
                    // ignored. e:0002 plus a description still maps to InvalidCommand.
                    this._logger.LogWarning(UserCommandResponseCode.InvalidCommand.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else if (response.StartsWith("e:0005", StringComparison.OrdinalIgnoreCase))
                {
                    // 本体電源が入っていないとき
                    var responeCode = UserCommandResponseCode.NotPowerSupplied;
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else if (response.StartsWith("e:000A", StringComparison.OrdinalIgnoreCase))
                {
                    // 設定値が間違っている場合（範囲外）
                    var responeCode = UserCommandResponseCode.InvalidParameter;
                    // The order of these StartsWith tests does not matter. The seven prefixes are
                    // distinct, of equal length, and none is a prefix of another.
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else if (response.StartsWith("e:1011", StringComparison.OrdinalIgnoreCase))
                {
                    // 現在の設定下では指定されたコマンドが無効
                    var responeCode = UserCommandResponseCode.FunctionNotAvailable;
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else if (response.StartsWith("e:201F", StringComparison.OrdinalIgnoreCase))
                {
                    // 入力されているシグナルフォーマットでは指定されたコマンドを実行できません
                    var responeCode = UserCommandResponseCode.InvalidSignal;
                    // The same seven prefixes and codes are repeated in SendSetCommandWorker. A
                    // new device code has to be added in both places for GET and SET to map it the
                    // same way.
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else if (response.StartsWith("e:F001", StringComparison.OrdinalIgnoreCase))
                {
                    // システムエラー
                    var responeCode = UserCommandResponseCode.SystemError;
                    // Like BUSY, this code reaches the mapping only after all three attempts
                    // returned it, because IsNecessaryToRetry treats it as retryable.
                    this._logger.LogWarning(responeCode.ToString());
                    return new UserCommandResponse<string>(responeCode, null);
                }
                else
                {
                    // 規定外のエラー
                    this._logger.LogWarning(UserCommandResponseCode.MpaaUnknown.ToString());
                    // Any other reply falls through to MpaaUnknown. This includes an i:OK sent in
                    // answer to a GET, an empty reply, and an e: code not listed above.
                    return new UserCommandResponse<string>(UserCommandResponseCode.MpaaUnknown, null);
                }
            }
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータをEnum型にして返します。
        /// </summary>
        /// <typeparam name="T">戻り値のEnum型</typeparam>
        /// <param name="commandName">コマンド名</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        /// <remarks>
        /// <para>タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。</para>
        /// <para>応答データがnullになりパラメータが未定義の場合はUserCommandResponseCode.MpaaUndefinedIdを返し
        /// 応答データがnullになります。</para>
        /// </remarks>
        public UserCommandResponse<T?> SendGetEnumCommand<T>(string commandName) where T : struct, Enum
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            UserCommandResponse<string> response = this.SendGetCommand(commandName);
            // Every failure from SendGetCommand, including MpaaCommunicationError and
            // MpaaInvalidPacket, is passed on with its original code and no value.
            if (!response.IsOk)
            {
                return new UserCommandResponse<T?>(response.ResponseCode, null);
            }

            // パラメータをEnumに変換します。
            T? enumValue = response.Content.TryParseUserCommandParameterId<T>();
            // When TryParseUserCommandParameterId yields no value, the reply is reported as
            // MpaaUndefinedId rather than MpaaInvalidPacket. A caller can therefore tell a
            // well-formed but unknown setting apart from a malformed or failed reply.
            if (!enumValue.HasValue)
            {
                return new UserCommandResponse<T?>(UserCommandResponseCode.MpaaUndefinedId, null);
            }

            // The enum value is wrapped as T? so that the failure results above can carry null in
            // the same response type.
            return new UserCommandResponse<T?>(UserCommandResponseCode.Ok, enumValue);
        }

        /// <summary>
        /// GET系のコマンドを送受信して文字列型の配列にして返します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="num">配列要素数</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">numが2未満です。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        public UserCommandResponse<int[]> SendGetFixedIntegerArrayCommand(string commandName, int num)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }
            // The callers here ask for 2 values (PDCA), 3 (WBRGB) and 8 (4CNR). Single integers go
            // through SendGetNumberCommand instead.
            if (num < 2)
            {
                throw new ArgumentOutOfRangeException("num");
            }

            // コマンドを送受信します。
            UserCommandResponse<string> response = this.SendGetCommand(commandName);
            if (!response.IsOk)
            {
                return new UserCommandResponse<int[]>(response.ResponseCode, null);
            }

            // 応答をカンマで分割します。
            string[] stringValues = response.Content.Split(new[] { ',' });
            // The element count must match exactly. With num = 3 for WBRGB, "100,95,90" splits
            // into three parts and passes, while "100,95" and "100,95,90,0" both fail. An empty
            // value splits into one empty string and also fails with MpaaInvalidPacket.
            if (stringValues.Length != num)
            {
                return new UserCommandResponse<int[]>(UserCommandResponseCode.MpaaInvalidPacket, null);
            }

            // 文字列型から整数型に変換します。
            int[] intValues = new int[num];
            for (int i = 0; i < num; i++)
            {
                int intValue;
                // NumberStyles.Integer with the invariant culture accepts surrounding spaces and a
                // leading sign, so " -5" parses to -5. An empty part, such as the one between two
                // adjacent commas, or text like "1.5" fails.
                if (!Int32.TryParse(stringValues[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                {
                    // One element that fails to parse discards the whole array; no partial result
                    // is returned.
                    return new UserCommandResponse<int[]>(UserCommandResponseCode.MpaaInvalidPacket, null);
                }

                intValues[i] = intValue;
            }

            // The array keeps reply order: index 0 is the first number after the equals sign.
            return new UserCommandResponse<int[]>(UserCommandResponseCode.Ok, intValues);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetNumberCommand(string commandName)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            UserCommandResponse<string> response = this.SendGetCommand(commandName);
            if (!response.IsOk)
            {
                return new UserCommandResponse<int?>(response.ResponseCode, null);
            }

            // パラメータを整数型に変換します。
            int intValue;
            // The same parsing rules as the array reader apply. A leading sign is accepted, so a
            // keystone reading of "-12" becomes -12. Decimals, empty text and values outside the
            // Int32 range give MpaaInvalidPacket.
            if (!Int32.TryParse(response.Content, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
            {
                return new UserCommandResponse<int?>(UserCommandResponseCode.MpaaInvalidPacket, null);
            }

            return new UserCommandResponse<int?>(UserCommandResponseCode.Ok, intValue);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータをbool型にして返します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        /// <remarks>
        /// タイムアウト時はResponseCode.MpaaCommunicationErrorを返し応答データがnullになります。
        /// 応答データがnullになりパラメータが未定義の場合はUserCommandResponseCode.MpaaUndefinedIdを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<bool?> SendGetOnOffCommand(string commandName)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送信します。
            UserCommandResponse<string> response = this.SendGetCommand(commandName);
            if (!response.IsOk)
            {
                return new UserCommandResponse<bool?>(response.ResponseCode, null);
            }

            // 応答を解析し '列挙型' を bool? に変換します。
            if (String.Compare(response.Content, "ON", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The comparison is ordinal and case-insensitive, so "on" and "On" both give true.
                // Padded text such as " ON" does not match either word.
                return new UserCommandResponse<bool?>(UserCommandResponseCode.Ok, true);
            }
            else if (String.Compare(response.Content, "OFF", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return new UserCommandResponse<bool?>(UserCommandResponseCode.Ok, false);
            }
            else
            {
                // Any other text, including an empty value, is MpaaUndefinedId rather than false.
                // An unexpected state is therefore never reported as OFF.
                return new UserCommandResponse<bool?>(UserCommandResponseCode.MpaaUndefinedId, null);
            }
        }

        /// <summary>
        /// GET系のコマンドを送受信し文字列型で返します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="allowEmptyResult">空の文字列を許可する場合はtrue</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        /// <remarks>
        /// 応答が正常だった場合でも、空の文字列が返ってくることがある。
        /// ソフトウェアは状況に応じて適切に処理しなければならない。
        /// タイムアウト時はCommunicationError.Timeoutを返し応答データがnullになる。
        /// </remarks>
        public UserCommandResponse<string> SendGetStringCommand(string commandName, bool allowEmptyResult)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送信します。
            UserCommandResponse<string> response = this.SendGetCommand(commandName);
            if (!response.IsOk)
            {
                // The failed response object from SendGetCommand is returned as it is, with its
                // code and null content.
                return response;
            }

            // 応答をチェックします。
            if (response.Content.Length < 2)
            {
                // 少なくとも '"' が2個以上含まれていないとおかしい。
                return new UserCommandResponse<string>(UserCommandResponseCode.MpaaInvalidPacket, null);
            }
            // A single quote character has length 1 and was already rejected by the length check,
            // so one quote cannot serve as both the opening and the closing quote.
            if (response.Content[0] != '"')
            {
                return new UserCommandResponse<string>(UserCommandResponseCode.MpaaInvalidPacket, null);
            }
            if (response.Content[response.Content.Length - 1] != '"')
            {
                return new UserCommandResponse<string>(UserCommandResponseCode.MpaaInvalidPacket, null);
            }
            // Substring(1, Length - 2) drops exactly the outer quotes: the 7-character reply
            // "PJ-01" in quotes becomes PJ-01, and a bare pair of quotes becomes an empty string.
            // Quote characters inside the value are kept without any unescaping.
            string value = response.Content.Substring(1, response.Content.Length - 2);
            // In this class only PJ_COMMENT passes allowEmptyResult = true. PJ_NAME, PRODCODE,
            // ROMVER and PRODSN treat an empty quoted value as MpaaInvalidPacket.
            if (!allowEmptyResult && string.IsNullOrEmpty(value))
            {
                return new UserCommandResponse<string>(UserCommandResponseCode.MpaaInvalidPacket, null);
            }

            return new UserCommandResponse<string>(UserCommandResponseCode.Ok, value);
        }

        /// <summary>
        /// パラメータが無いSET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicaitonError.Timeoutを返します。
        /// </remarks>
        public UserCommandResponseCode SendSetCommandWithoutParam(string commandName)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                // The line sent is only the name and a carriage return. For example, PDCRST
                // becomes PDCRST\r, with no equals sign and no GET= or other keyword.
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            return this.SendSetCommandWorker(String.Concat(commandName, UserCommand.userCommandDelimiter));
        }

        /// <summary>
        /// SET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="value">パラメータ</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetCommand(string commandName, string value)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }
            // An empty value is accepted and produces NAME=\r. SendSetCommandWithoutParam is the
            // form that leaves out the equals sign altogether.
            if (null == value)
            {
                throw new ArgumentNullException("value");
            }

            // コマンドを送受信します。
            StringBuilder command = new StringBuilder();
            // Unlike the GET= form in SendGetCommand, a SET line has no keyword before the name.
            // For example, SendSetCommand("EB_RST", "ALL") sends EB_RST=ALL\r. The value is
            // inserted without escaping and with no check beyond null.
            command.Append(commandName);
            command.Append("=");
            command.Append(value);
            command.Append(UserCommand.userCommandDelimiter);
            return this.SendSetCommandWorker(command.ToString());
        }

        /// <summary>
        /// SET系のコマンドを送受信します。
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>投射デバイスの応答</returns>
        private UserCommandResponseCode SendSetCommandWorker(string command)
        {
            // コマンドを送受信します。
            string response = this.SendUserCommand(command);
            // Null here is reported as MpaaCommunicationError with no further attempt, since the
            // retries already happened in SendUserCommand.
            if (null == response)
            {
                var responeCode = UserCommandResponseCode.MpaaCommunicationError;
                this._logger.LogWarning(responeCode.ToString());
                return responeCode;
            }

            // 応答を解析します。
            if (response.StartsWith("i:OK", StringComparison.OrdinalIgnoreCase))
            {
                // コマンドの処理に成功したとき
                return UserCommandResponseCode.Ok;
            }
            else
            {
                // エラー応答のとき
                if (response.StartsWith("i:BUSY", StringComparison.OrdinalIgnoreCase))
                {
                    // 指定されたコマンドは現在動作しています
                    var responeCode = UserCommandResponseCode.Busy;
                    // The mapping below matches SendGetCommand, but success is recognised by i:OK
                    // rather than by a g: echo. A SET reply is therefore accepted without checking
                    // that it refers to the command that was sent.
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else if (response.StartsWith("e:0002", StringComparison.OrdinalIgnoreCase))
                {
                    // 指定されたコマンドが間違っています
                    var responeCode = UserCommandResponseCode.InvalidCommand;
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else if (response.StartsWith("e:0005", StringComparison.OrdinalIgnoreCase))
                {
                    // 本体電源が入っていないとき
                    var responeCode = UserCommandResponseCode.NotPowerSupplied;
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else if (response.StartsWith("e:000A", StringComparison.OrdinalIgnoreCase))
                {
                    // 設定値が間違っている場合（範囲外）
                    var responeCode = UserCommandResponseCode.InvalidParameter;
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else if (response.StartsWith("e:1011", StringComparison.OrdinalIgnoreCase))
                {
                    // 現在の設定下では指定されたコマンドが無効
                    var responeCode = UserCommandResponseCode.FunctionNotAvailable;
                    // Each branch logs the code name as a warning and returns only the code. The
                    // raw reply text is not passed back to the caller.
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else if (response.StartsWith("e:201F", StringComparison.OrdinalIgnoreCase))
                {
                    // 入力されているシグナルフォーマットでは指定されたコマンドを実行できません
                    var responeCode = UserCommandResponseCode.InvalidSignal;
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else if (response.StartsWith("e:F001", StringComparison.OrdinalIgnoreCase))
                {
                    // システムエラー
                    var responeCode = UserCommandResponseCode.SystemError;
                    this._logger.LogWarning(responeCode.ToString());
                    return responeCode;
                }
                else
                {
                    // 規定外のエラー
                    this._logger.LogWarning(UserCommandResponseCode.MpaaUnknown.ToString());
                    // Anything not recognised becomes MpaaUnknown. This includes a g: reply and an
                    // empty string, which SendUserCommand returns at once because
                    // IsNecessaryToRetry does not retry it.
                    return UserCommandResponseCode.MpaaUnknown;
                }
            }
        }

        /// <summary>
        /// Enum値をパラメータにしてSET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="value">パラメータ</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        /// <remarks>
        /// valueがEnum文字列ではなく整数で返ってきたときはつじつまが合わず異常が発生する。
        /// タイムアウトはResponseCode.MpaaCommunicationErrorである。
        /// </remarks>
        public UserCommandResponseCode SendSetEnumCommand(string commandName, Enum value)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                // The enum's wire text comes from the ToUserCommandParameterIdString extension,
                // and the result is sent as NAME=TEXT through SendSetCommand with the same null
                // and delimiter handling.
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            return this.SendSetCommand(commandName, value.ToUserCommandParameterIdString());
        }

        /// <summary>
        /// 2個以上の整数を持つ配列をパラメータとしてSET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="value">パラメータ</param>
        /// <returns>応答</returns>
        /// <exception cref="ArgumentNullException">commandNameがnullです。</exception>
        /// <exception cref="ArgumentNullException">valueがnullです。</exception>
        /// <exception cref="ArgumentOutOfRangeException">valueの要素数が2未満です。</exception>
        public UserCommandResponseCode SendSetFixedIntegerArrayCommand(string commandName, params int[] value)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                throw new ArgumentNullException("commandName");
            }

            if (null == value)
            {
                throw new ArgumentNullException("value");
            }

            // The minimum of two matches SendGetFixedIntegerArrayCommand, and there is no upper
            // limit: 4CNR sends eight values and PDCA four.
            // SendSetFixedIntegerArrayCommand("WBRGB", 100, 95, 90) is joined with commas and sent
            // as WBRGB=100,95,90\r.
            if (value.Length < 2)
            {
                throw new ArgumentOutOfRangeException("value");
            }

            // コマンドを送受信します。
            return this.SendSetCommand(commandName, String.Join(",", value));
        }

        /// <summary>
        /// 整数値をパラメータにしてSET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="value">パラメータ</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetIntegerCommand(string commandName, int value)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                // Once the name is checked, the value is formatted with the invariant culture, so
                // -12 for VKS is sent as VKS=-12\r regardless of the machine's regional settings.
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            return this.SendSetCommand(commandName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// ON/OFFをパラメータにしてSET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="value">パラメータ</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetOnOffCommand(string commandName, bool value)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                // The flag becomes upper-case ON or OFF. For example, SendSetBlankCommand(true)
                // sends BLANK=ON\r, and success requires an i:OK reply.
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            return this.SendSetCommand(commandName, value ? "ON" : "OFF");
        }

        /// <summary>
        /// OPEN/CLOSEをパラメータにしてSET系のコマンドを送受信します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="value">パラメータ</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetOpenCloseCommand(string commandName, bool value)
        {
            // パラメータをチェックします。
            if (null == commandName)
            {
                // This uses the same pattern with OPEN or CLOSE. Only FCMD_PORT uses it here,
                // giving FCMD_PORT=OPEN\r or FCMD_PORT=CLOSE\r.
                throw new ArgumentNullException("commandName");
            }

            // コマンドを送受信します。
            return this.SendSetCommand(commandName, value ? "OPEN" : "CLOSE");
        }

        /// <summary>
        /// 4CNRは分かりづらいので、わかるメソッドを作ってみた。
        /// 4CNRは4点補正設定のこと。
        /// </summary>
        /// <returns>4点補正設定</returns>
        public UserCommandResponse<FourCornerKeystone> SendGetFourCornerKeystoneCommand()
        {
            // 4点補正設定を取得
            var result = this.SendGetFixedIntegerArrayCommand("4CNR", 8);

            // NGの場合は終了
            if (!result.IsOk) return new UserCommandResponse<FourCornerKeystone>(result.ResponseCode, null);

            // 4点補正設定を返却
            var keystone = new FourCornerKeystone(result.Content);
            // The eight parsed integers go to FourCornerKeystone in reply order.
            // SendSetFourCornerKeystoneCommand writes them as X then Y for top-left, top-right,
            // bottom-right and bottom-left, i.e. clockwise from the top-left corner. A wrong count
            // or any failure returns its code with no object.
            return new UserCommandResponse<FourCornerKeystone>(UserCommandResponseCode.Ok, keystone);
        }

        /// <summary>
        /// 4CNRは分かりづらいので、わかるメソッドを作ってみた。
        /// 4CNRは4点補正設定のこと。
        /// </summary>
        /// <param name="keystone">4点補正設定値</param>
        /// <returns>投写デバイスの応答</returns>
        public UserCommandResponseCode SendSetFourCornerKeystoneCommand(FourCornerKeystone keystone)
        {
            // 4点補正設定 nullは作ってないので例外
            if (null == keystone) throw new ArgumentNullException("keystone");

            // 4点補正設定を設定
            return this.SendSetFixedIntegerArrayCommand("4CNR",
                    keystone.TopLeftX,
                    keystone.TopLeftY,
                    keystone.TopRightX,
                    keystone.TopRightY,
                    keystone.BottomRightX,
                    keystone.BottomRightY,
                    keystone.BottomLeftX,
                    keystone.BottomLeftY
                );
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(消画)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<bool?> SendGetBlankCommand()
        {
            // Sends GET=BLANK\r and parses ON/OFF. Only an exact ON or OFF, ignoring case, gives a
            // value; other text is MpaaUndefinedId.
            return this.SendGetOnOffCommand("BLANK");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(消画)
        /// </summary>
        /// <param name="onoff">消画フラグ</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetBlankCommand(bool onoff)
        {
            // Sends BLANK=ON\r or BLANK=OFF\r. Busy and system-error replies have already been
            // retried before this returns.
            return this.SendSetOnOffCommand("BLANK", onoff);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<bool?> SendGetEdgeBlendingEnabledCommand()
        {
            // EB is read through the ON/OFF parser, unlike the numeric EB_* position and width
            // commands below.
            return this.SendGetOnOffCommand("EB");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング設定)
        /// </summary>
        /// <param name="onoff">エッジブレンディング設定</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingEnabledCommand(bool onoff)
        {
            // Sends EB=ON\r or EB=OFF\r; the result is the mapped reply code only.
            return this.SendSetOnOffCommand("EB", onoff);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング色調整設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<bool?> SendGetEdgeBlendingColorAdjustEnabledCommand()
        {
            // EB_CL is another ON/OFF read; a reply that is neither word yields MpaaUndefinedId.
            return this.SendGetOnOffCommand("EB_CL");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング色調整設定)
        /// </summary>
        /// <param name="onoff">エッジブレンディング色調整</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingColorAdjustmentEnabledCommand(bool onoff)
        {
            // The setter's name says Adjustment where the getter's says Adjust, but both use the
            // command EB_CL.
            return this.SendSetOnOffCommand("EB_CL", onoff);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング青色調整設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustBlueCommand()
        {
            // The four EB_CL* colour readers parse a plain signed integer. No range is enforced
            // here; only non-numeric text is rejected.
            return this.SendGetNumberCommand("EB_CLB");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング青色調整設定)
        /// </summary>
        /// <param name="value">青色設定値</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingColorAdjustBlueCommand(int value)
        {
            // No range check is made before sending. An e:000A reply from the device is mapped to
            // InvalidParameter in SendSetCommandWorker.
            return this.SendSetIntegerCommand("EB_CLB", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング緑色調整設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustGreenCommand()
        {
            // Sends GET=EB_CLG\r and expects a g:EB_CLG= reply carrying one integer.
            return this.SendGetNumberCommand("EB_CLG");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング緑色調整設定)
        /// </summary>
        /// <param name="value">緑色調設定値</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingColorAdjustGreenCommand(int value)
        {
            // For example, value 5 is sent as EB_CLG=5\r.
            return this.SendSetIntegerCommand("EB_CLG", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング赤色調整設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustRedCommand()
        {
            // Sends GET=EB_CLR\r; a timeout surfaces as MpaaCommunicationError with null content.
            return this.SendGetNumberCommand("EB_CLR");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング赤色調整設定)
        /// </summary>
        /// <param name="value">赤色調設定値</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingColorAdjustRedCommand(int value)
        {
            // For example, value -3 is sent as EB_CLR=-3\r, formatted with the invariant culture.
            return this.SendSetIntegerCommand("EB_CLR", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング白色調整設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingColorAdjustWhiteCommand()
        {
            // Sends GET=EB_CLW\r and returns the parsed integer or a failure code.
            return this.SendGetNumberCommand("EB_CLW");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング白色調整設定)
        /// </summary>
        /// <param name="value">白色調設定値</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingColorAdjustWhiteCommand(int value)
        {
            // Sends EB_CLW=VALUE\r; the integer is passed through without clamping.
            return this.SendSetIntegerCommand("EB_CLW", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング下開始位置設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingBottomStartPositionCommand()
        {
            // The start-position and width readers from here on all share SendGetNumberCommand's
            // parsing and error mapping.
            return this.SendGetNumberCommand("EB_D_STRT");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング下開始位置設定)
        /// </summary>
        /// <param name="value">下開始位置</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingBottomStartPositionCommand(int value)
        {
            // Sends EB_D_STRT=VALUE\r.
            return this.SendSetIntegerCommand("EB_D_STRT", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング下幅設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingBottomWidthCommand()
        {
            // Sends GET=EB_D_WD\r and parses one integer.
            return this.SendGetNumberCommand("EB_D_WD");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング下幅設定)
        /// </summary>
        /// <param name="value">下幅</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingBottomWidthCommand(int value)
        {
            // Sends EB_D_WD=VALUE\r.
            return this.SendSetIntegerCommand("EB_D_WD", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング左開始位置設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingLeftStartPositionCommand()
        {
            // Sends GET=EB_L_STRT\r and parses one integer.
            return this.SendGetNumberCommand("EB_L_STRT");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング左開始位置設定)
        /// </summary>
        /// <param name="value">左開始位置</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingLeftStartPositionCommand(int value)
        {
            // Sends EB_L_STRT=VALUE\r.
            return this.SendSetIntegerCommand("EB_L_STRT", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング左幅設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingLeftWidthCommand()
        {
            // Sends GET=EB_L_WD\r and parses one integer.
            return this.SendGetNumberCommand("EB_L_WD");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング左幅設定)
        /// </summary>
        /// <param name="value">左幅</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingLeftWidthCommand(int value)
        {
            // Sends EB_L_WD=VALUE\r.
            return this.SendSetIntegerCommand("EB_L_WD", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディングマーカー表示)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<bool?> SendGetEdgeBlendingMarkerEnabledCommand()
        {
            // The getter's name says Enabled and the setter's says Show, but both use EB_MKR with
            // ON/OFF text.
            return this.SendGetOnOffCommand("EB_MKR");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディングマーカー表示)
        /// </summary>
        /// <param name="onoff">エッジブレンディングマーカー表示</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingMarkerShowCommand(bool onoff)
        {
            // Sends EB_MKR=ON\r or EB_MKR=OFF\r.
            return this.SendSetOnOffCommand("EB_MKR", onoff);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング右開始位置設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingRightStartPositionCommand()
        {
            // Sends GET=EB_R_STRT\r and parses one integer.
            return this.SendGetNumberCommand("EB_R_STRT");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング右開始位置設定)
        /// </summary>
        /// <param name="value">右開始位置</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingRightStartPositionCommand(int value)
        {
            // Sends EB_R_STRT=VALUE\r.
            return this.SendSetIntegerCommand("EB_R_STRT", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング右幅設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingRightWidthCommand()
        {
            // Sends GET=EB_R_WD\r and parses one integer.
            return this.SendGetNumberCommand("EB_R_WD");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング右幅設定)
        /// </summary>
        /// <param name="value">右幅</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingRightWidthCommand(int value)
        {
            // Sends EB_R_WD=VALUE\r.
            return this.SendSetIntegerCommand("EB_R_WD", value);
        }


        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディングリセット)
        /// </summary>
        /// <returns>応答</returns>
        public UserCommandResponseCode SendResetEdgeBlendingCommand()
        {
            // The reset always sends the fixed value ALL, producing EB_RST=ALL\r. No reader for
            // EB_RST exists in this class.
            return this.SendSetCommand("EB_RST", "ALL");
        }


        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング上開始位置設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingTopStartPositionCommand()
        {
            // Sends GET=EB_U_STRT\r and parses one integer.
            return this.SendGetNumberCommand("EB_U_STRT");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング上開始位置設定)
        /// </summary>
        /// <param name="value">上開始位置</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingTopStartPositionCommand(int value)
        {
            // Sends EB_U_STRT=VALUE\r.
            return this.SendSetIntegerCommand("EB_U_STRT", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。(エッジブレンディング上幅設定)
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetEdgeBlendingTopWidthCommand()
        {
            // Sends GET=EB_U_WD\r and parses one integer.
            return this.SendGetNumberCommand("EB_U_WD");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。(エッジブレンディング上幅設定)
        /// </summary>
        /// <param name="value">上幅</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetEdgeBlendingTopWidthCommand(int value)
        {
            // Sends EB_U_WD=VALUE\r.
            return this.SendSetIntegerCommand("EB_U_WD", value);
        }

        /// <summary>
        /// FCMDポートの開放を行ないます。(FCMDポート開放)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        /// <remarks>
        /// タイムアウト時はResponseCode.MpaaCommunicationErrorを返します。
        /// </remarks>
        public UserCommandResponseCode SendSetFcmdPortOpenCommand()
        {
            // Sends FCMD_PORT=OPEN\r. The result is only the reply code; the port state is not
            // read back here.
            return this.SendSetOpenCloseCommand("FCMD_PORT", true);
        }

        /// <summary>
        /// FCMDポートの閉塞を行ないます。(FCMDポート閉塞)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        /// <remarks>
        /// タイムアウト時はResponseCode.MpaaCommunicationErrorを返します。
        /// </remarks>
        public UserCommandResponseCode SendSetFcmdPortCloseCommand()
        {
            // Sends FCMD_PORT=CLOSE\r.
            return this.SendSetOpenCloseCommand("FCMD_PORT", false);
        }

        /// <summary>
        /// FOCUSの連続駆動を行ないます。(FOCUS連続駆動)
        /// </summary>
        /// <param name="mode">駆動モード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetFocusContinuousDriveCommand(FocusDriveMode mode)
        {
            // Continuous drive forwards any FocusDriveMode, Stop included, unlike
            // SendSetFocusStepDriveCommand below.
            return this.SendSetEnumCommand("FCONTDRV", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、フリーズ情報を返します。(フリーズ情報)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<bool?> SendGetFreezeCommand()
        {
            // FREEZE is read as ON/OFF and returned as true or false.
            return this.SendGetOnOffCommand("FREEZE");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、フリーズ設定を行ないます。(フリーズ設定)
        /// </summary>
        /// <param name="onoff">フリーズ設定</param>
        /// <returns>応答</returns>
        /// <exception cref="System.ArgumentNullException">commandNameがnullです。</exception>
        public UserCommandResponseCode SendSetFreezeCommand(bool onoff)
        {
            // Sends FREEZE=ON\r or FREEZE=OFF\r.
            return this.SendSetOnOffCommand("FREEZE", onoff);
        }

        /// <summary>
        /// FOCUSの定ステップ量駆動を行います。(FOCUS定ステップ量駆動)
        /// </summary>
        /// <param name="mode">駆動モード</param>
        /// <returns>投射デバイスの応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返します。
        /// </remarks>
        public UserCommandResponseCode SendSetFocusStepDriveCommand(FocusDriveMode mode)
        {
            // In step drive, the Stop value is rejected before anything is sent. FormatException is
            // thrown instead of returning a response code.
            if (mode == FocusDriveMode.Stop)
            {
                throw new FormatException("mode");
            }

            // Any other mode is converted with the same extension as for FCONTDRV and sent as
            // FSTEPDRV=TEXT\r.
            return this.SendSetEnumCommand("FSTEPDRV", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、水平キーストーンを返します。(水平キーストーン測定値)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<int?> SendGetHorizontalKeystoneCommand()
        {
            // HKS is read with the signed integer parser, so negative keystone values come back as
            // negative ints.
            return this.SendGetNumberCommand("HKS");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、水平キーストーン値を設定します。(水平キーストーン測定値設定)
        /// </summary>
        /// <param name="value">設定値</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetHorizontalKeystoneCommand(int value)
        {
            // For example, -12 is sent as HKS=-12\r.
            return this.SendSetIntegerCommand("HKS", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、ダイナミックコントラストモードを返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<DynamicContrastMode?> SendGetDynamicContrastModeCommand()
        {
            // The DCONT text is parsed into DynamicContrastMode; text with no matching member
            // yields MpaaUndefinedId.
            return this.SendGetEnumCommand<DynamicContrastMode>("DCONT");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、ダイナミックコントラストモードを設定します。(ダイナミックコントラストモード設定)
        /// </summary>
        /// <param name="mode">設定するモード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetDynamicContrastModeCommand(DynamicContrastMode mode)
        {
            // The mode is written as DCONT=TEXT\r, using the enum's wire text.
            return this.SendSetEnumCommand("DCONT", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、画像モードを返します。(画像モード測定値)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<ImageMode?> SendGetImageModeCommand()
        {
            // IMAGE is read as an ImageMode through SendGetEnumCommand.
            return this.SendGetEnumCommand<ImageMode>("IMAGE");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、画像モードを設定します。(画像モードの設定)
        /// </summary>
        /// <param name="mode">画像モード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetImageModeCommand(ImageMode mode)
        {
            // Sends IMAGE=TEXT\r for the given ImageMode.
            return this.SendSetEnumCommand("IMAGE", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、入力ソースを返します。(入力ソース)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<InputSourceMode?> SendGetInputSourceCommand()
        {
            // INPUT is read as an InputSourceMode; an unknown source id becomes MpaaUndefinedId.
            return this.SendGetEnumCommand<InputSourceMode>("INPUT");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、入力ソースを設定します。(入力ソースの設定)
        /// </summary>
        /// <param name="mode">入力ソース値</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetInputSourceCommand(InputSourceMode mode)
        {
            // Sends INPUT=TEXT\r for the given InputSourceMode.
            return this.SendSetEnumCommand("INPUT", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、キーストーン機能状態を返します。(キーストーン機能状態)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<KeystoneMode?> SendGetKeystoneModeCommand()
        {
            // KSSW is read as a KeystoneMode, not as ON/OFF.
            return this.SendGetEnumCommand<KeystoneMode>("KSSW");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、キーストーン機能状態を設定します。(キーストーン機能状態の設定)
        /// </summary>
        /// <param name="mode">キーストーン機能状態</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetKeystoneModeCommand(KeystoneMode mode)
        {
            // Sends KSSW=TEXT\r for the given KeystoneMode.
            return this.SendSetEnumCommand("KSSW", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、PDCの有効状態を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<bool?> SendGetPdcCommand()
        {
            // PDC is read as ON/OFF.
            return this.SendGetOnOffCommand("PDC");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、PDCの有効状態を設定します。
        /// </summary>
        /// <param name="onoff">PDCの有効状態</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetPdcCommand(bool onoff)
        {
            // Sends PDC=ON\r or PDC=OFF\r.
            return this.SendSetOnOffCommand("PDC", onoff);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、PDCの補正値を返します。
        /// </summary>
        /// <param name="px">水平位置インデックス</param>
        /// <param name="py">垂直位置インデックス</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<PdcaPoint> SendGetPdcaCommand(int px, int py)
        {
            // For the read, the indices become part of the command name rather than a value. px =
            // 3 and py = 4 give PDCA,3,4, sent as GET=PDCA,3,4\r, and SendGetCommand then expects
            // a reply starting with g:PDCA,3,4= .
            string command = "PDCA," + px.ToString() + "," + py.ToString();
            // Exactly two integers must follow the equals sign; otherwise the result is
            // MpaaInvalidPacket.
            var response = this.SendGetFixedIntegerArrayCommand(command, 2);
            if (!response.IsOk) return new UserCommandResponse<PdcaPoint>(response.ResponseCode, null);

            // PdcaPoint receives the two-element array exactly as parsed.
            var pdcaPoint = new PdcaPoint(response.Content);
            return new UserCommandResponse<PdcaPoint>(UserCommandResponseCode.Ok, pdcaPoint);
        }

        /// <summary>
        /// SET系のコマンドを送受信し、PDCで補正する形状の補正値を指定します。
        /// </summary>
        /// <param name="px">水平位置インデックス</param>
        /// <param name="py">垂直位置インデックス</param>
        /// <param name="ah">水平方向アドレス</param>
        /// <param name="av">垂直方向アドレス</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetPdcaCommand(int px, int py, int ah, int av)
        {
            // The write puts all four numbers after the equals sign, so (3, 4, 10, -2) becomes
            // PDCA=3,4,10,-2\r.
            return SendSetFixedIntegerArrayCommand("PDCA", px, py, ah, av);
        }

        /// <summary>
        /// SET系のコマンドを送受信し、配置補正値を全ポイント0にクリアする処理を行います。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetPdcrstCommand()
        {
            // PDCRST takes no value, so the line is just PDCRST\r.
            return this.SendSetCommandWithoutParam("PDCRST");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、MARGINALFOCUSの連続駆動を行います。
        /// </summary>
        /// <param name="mode">フォーカスモード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetMarginalFocusContinuousDriveCommand(MarginalFocusDriveMode mode)
        {
            // Any MarginalFocusDriveMode is forwarded as PFCONTDRV=TEXT\r; there is no Stop check
            // here.
            return this.SendSetEnumCommand("PFCONTDRV", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、画像の歪み補正値を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<bool?> SendGetMarginalFocusEnabledCommand()
        {
            // PFEN is read as ON/OFF.
            return this.SendGetOnOffCommand("PFEN");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、画像の歪み補正値を設定します。
        /// </summary>
        /// <param name="onoff">画像の歪み補正値</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetMarginalFocusEnabledCommand(bool onoff)
        {
            // Sends PFEN=ON\r or PFEN=OFF\r.
            return this.SendSetOnOffCommand("PFEN", onoff);
        }

        /// <summary>
        /// SET系のコマンドを送受信し、配置補正値を全ポイント0にクリアする処理を行います。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendResetMarginalFocusCommand()
        {
            // PFRST takes no value, so the line is just PFRST\r.
            return this.SendSetCommandWithoutParam("PFRST");
        }

        /// <summary>
        /// GET系のコマンドを送受信し、プロジェクターのコメントを返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<string> SendGetProjectorCommentCommand()
        {
            // PJ_COMMENT is the one string read that accepts an empty quoted value, returning Ok
            // with an empty string.
            return this.SendGetStringCommand("PJ_COMMENT", true);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、プロジェクター名を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<string> SendGetProjectorNameCommand()
        {
            // An empty quoted name is MpaaInvalidPacket because allowEmptyResult is false.
            return this.SendGetStringCommand("PJ_NAME", false);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、製品コードを返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<string> SendGetProductCodeCommand()
        {
            // PRODCODE must be a non-empty quoted string.
            return this.SendGetStringCommand("PRODCODE", false);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、ROMバージョンを返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<string> SendGetRomVersionCommand()
        {
            // ROMVER must be a non-empty quoted string.
            return this.SendGetStringCommand("ROMVER", false);
        }


        /// <summary>
        /// GET系のコマンドを送受信し、電源状態を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<PowerStatus?> SendGetPowerCommand()
        {
            // POWER is read as a PowerStatus enum but written by SendSetPowerCommand as ON/OFF, so
            // the read and write formats differ.
            return this.SendGetEnumCommand<PowerStatus>("POWER");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、電源状態を設定します。
        /// </summary>
        /// <param name="onoff">電源状態</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetPowerCommand(bool onoff)
        {
            // Sends POWER=ON\r or POWER=OFF\r.
            return this.SendSetOnOffCommand("POWER", onoff);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、プロジェクターのシリアル番号を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<string> SendGetSerialNumberCommand()
        {
            // PRODSN must be a non-empty quoted string.
            return this.SendGetStringCommand("PRODSN", false);
        }

        /// <summary>
        /// SHIFTの連続駆動を行います。
        /// </summary>
        /// <param name="mode">駆動モード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetShiftContinuousDriveCommand(ShiftDriveMode mode)
        {
            // Any ShiftDriveMode, Stop included, is sent as SCONTDRV=TEXT\r.
            return this.SendSetEnumCommand("SCONTDRV", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信しパラメータを0以上の整数にして返します。
        /// </summary>
        /// <returns>応答</returns>
        /// <remarks>
        /// タイムアウト時はUserCommandResponseCode.MpaaCommunicationErrorを返し
        /// 応答データがnullになります。
        /// </remarks>
        public UserCommandResponse<int?> SendGetSharpnessCommand()
        {
            // SHARP is parsed as a signed integer.
            return this.SendGetNumberCommand("SHARP");
        }

        /// <summary>
        /// SET系のコマンドを送受信します。
        /// </summary>
        /// <param name="value">シャープネス値</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetSharpnessCommand(int value)
        {
            // For example, value 5 is sent as SHARP=5\r.
            return this.SendSetIntegerCommand("SHARP", value);
        }

        /// <summary>
        /// SHIFTの定ステップ量駆動を行います。
        /// </summary>
        /// <param name="mode">駆動モード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetShiftStepDriveCommand(ShiftDriveMode mode)
        {
            // Step drive refuses ShiftDriveMode.Stop with a FormatException before any lock is
            // taken or anything is sent. SendSetShiftContinuousDriveCommand, by contrast, forwards
            // Stop.
            if (mode == ShiftDriveMode.Stop)
            {
                throw new FormatException("mode");
            }

            return this.SendSetEnumCommand("SSTEPDRV", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、パターン描画設定を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<TestPatternMode?> SendGetTestPatternCommand()
        {
            // TPTN is read as a TestPatternMode; unknown text yields MpaaUndefinedId.
            return this.SendGetEnumCommand<TestPatternMode>("TPTN");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、テストパターンを投写させます。
        /// </summary>
        /// <param name="mode">テストパターンの形</param>
        /// <param name="wait">true:投写完了まで待機、false:待機しない</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetTestPatternCommand(TestPatternMode mode, bool wait)
        {
            // The sleep below happens only after an Ok reply. Any failure code is returned at
            // once, without waiting.
            var result = this.SendSetEnumCommand("TPTN", mode);
            if (result != UserCommandResponseCode.Ok) return result;

            // テストパターン画像が安定するのを待ちます。
            if (wait
                // テストパターン投写完了待ちを有効にしているか
                && (0 < this.TestPatternWaitTime)
                )
            {
                // The sleep runs outside SendUserCommand, so the mutex has already been released.
                // Other holders of the same mutex can talk to the projector during this wait,
                // while this caller's thread is blocked.
                this._logger.LogDebug("SLEEP (テストパターン描画後)");
                Thread.Sleep(this.TestPatternWaitTime);
            }

            // Ok is returned after the wait; the displayed pattern is not read back.
            return UserCommandResponseCode.Ok;
        }

        /// <summary>
        /// GET系のコマンドを送受信し、垂直キーストーンを返します。(垂直キーストーン測定値)
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<int?> SendGetVerticalKeystoneCommand()
        {
            // VKS is read with the signed integer parser.
            return this.SendGetNumberCommand("VKS");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、垂直キーストーン値を設定します。(垂直キーストーン測定値設定)
        /// </summary>
        /// <param name="value">設定値</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetVerticalKeystoneCommand(int value)
        {
            // For example, -5 is sent as VKS=-5\r.
            return this.SendSetIntegerCommand("VKS", value);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、スクリーンカラー調整状態を返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<ScreenColorAdjustMode?> SendGetScreenColorAdjustModeCommand()
        {
            // WB is read as a ScreenColorAdjustMode.
            return this.SendGetEnumCommand<ScreenColorAdjustMode>("WB");
        }

        /// <summary>
        /// SET系のコマンドを送受信し、スクリーンカラー調整状態を設定します。
        /// </summary>
        /// <param name="mode">スクリーンカラー調整状態</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetScreenColorAdjustModeCommand(ScreenColorAdjustMode mode)
        {
            // Sends WB=TEXT\r for the given mode.
            return this.SendSetEnumCommand("WB", mode);
        }

        /// <summary>
        /// GET系のコマンドを送受信し、スクリーンカラー調整ゲインを返します。
        /// </summary>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponse<ScreenColorAdjustGain> SendGetScreenColorAdjustGainCommand()
        {
            // Exactly three integers are required; any other count is MpaaInvalidPacket.
            var response = this.SendGetFixedIntegerArrayCommand("WBRGB", 3);
            if (!response.IsOk) return new UserCommandResponse<ScreenColorAdjustGain>(response.ResponseCode, null);

            // Positions 0, 1 and 2 of the reply go to the constructor in that order, matching the
            // red, green, blue order the setter writes.
            var content = new ScreenColorAdjustGain(response.Content[0], response.Content[1], response.Content[2]);
            return new UserCommandResponse<ScreenColorAdjustGain>(UserCommandResponseCode.Ok, content);
        }

        /// <summary>
        /// SET系のコマンドを送受信します。
        /// </summary>
        /// <param name="value">設定値</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetScreenColorAdjustGainCommand(ScreenColorAdjustGain value)
        {
            // For example, a gain with Red 100, Green 95 and Blue 90 is sent as WBRGB=100,95,90\r.
            if (null == value) throw new ArgumentNullException("value");

            //WBRGBには、赤(R),緑(G),青(B)の順でパラメータを渡す
            return this.SendSetFixedIntegerArrayCommand("WBRGB",
                value.Red,
                value.Green,
                value.Blue
            );
        }


        /// <summary>
        /// ZOOMの連続駆動を行います。
        /// </summary>
        /// <param name="mode">駆動モード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetZoomContinuousDriveCommand(ZoomDriveMode mode)
        {
            // Any ZoomDriveMode, Stop included, is sent as ZCONTDRV=TEXT\r.
            return this.SendSetEnumCommand("ZCONTDRV", mode);
        }

        /// <summary>
        /// ZOOMの定ステップ量駆動を行います。
        /// </summary>
        /// <param name="mode">駆動モード</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetZoomStepDriveCommand(ZoomDriveMode mode)
        {
            // As with focus and shift, step drive throws a FormatException for Stop before any
            // send.
            if (mode == ZoomDriveMode.Stop)
            {
                throw new FormatException("mode");
            }

            // Other modes are sent as ZSTEPDRV=TEXT\r.
            return this.SendSetEnumCommand("ZSTEPDRV", mode);
        }

        /// <summary>
        /// multi送受信モードの有効無効を設定します。
        /// </summary>
        /// <param name="onoff">true:有効 false:無効</param>
        /// <returns>投射デバイスの応答</returns>
        public UserCommandResponseCode SendSetMultiModeEnabledCommand(bool onoff)
        {
            // Sends IMMEN=ON\r or IMMEN=OFF\r; there is no reader for IMMEN in this class.
            return this.SendSetOnOffCommand("IMMEN", onoff);
        }

        /// <summary>
        /// ユーザーコマンドを送受信します。(排他制御付き)
        /// </summary>
        /// <param name="command">ユーザーコマンド</param>
        /// <returns>投射デバイスの応答</returns>
        /// <exception cref="System.FormatException">応答の形式が正しくありませんでした。</exception>
        private string SendUserCommand(string command)
        {
            // The lock spans every attempt and the pauses between them, so another caller sharing
            // this mutex waits for the whole sequence: up to three socket exchanges plus two
            // WaitTimeBeforeRetry sleeps. Monitor locks are re-entrant, so a thread that already
            // holds the same mutex can call in without blocking itself.
            lock (this._mutex)
            {
                // The loop runs SendReceiveTryTimes - 1 = 2 times, and the third attempt below
                // sits outside it so its reply is returned whatever it is. Trace with default
                // waits: try 1 gets i:BUSY, sleep 1000 ms, try 2 gets no reply, sleep 1000 ms, try
                // 3 gets i:OK, which is returned.
                for (int triedTimes = 0; triedTimes < UserCommand.SendReceiveTryTimes - 1; triedTimes++)
                {
                    // 前回処理からの幅を持たせるために待ち時間をおいてから処理を開始する、ただし、初回は待ち時間をとらない
                    if (0 < triedTimes)
                    {
                        // Only attempts that follow a retryable result are delayed; the first
                        // attempt starts at once.
                        Thread.Sleep(this.WaitTimeBeforeRetry);
                    }

                    // ユーザーコマンドを送受信する
                    string response = this._socketCommunication.SendRecieveUserCommand(command);
                    // A null reply is retried as well, so a missing reply and a BUSY or F001 code
                    // are handled alike. The null test comes first in the && so IsNecessaryToRetry
                    // never sees null.
                    if ((null != response)
                        // リトライ不要の応答だった場合
                        && (!UserCommand.IsNecessaryToRetry(response))
                        )
                    {
                        // Any non-null reply other than BUSY or F001 returns immediately,
                        // including other e: codes and an empty string.
                        return response;
                    }
                }

                // 最後の試行
                Thread.Sleep(this.WaitTimeBeforeRetry);
                // The final reply is returned unfiltered. It may be null, i:BUSY or e:F001, which
                // the callers map to MpaaCommunicationError, Busy or SystemError.
                return this._socketCommunication.SendRecieveUserCommand(command);
            }
        }

        /// <summary>
        /// リトライが必要な条件に当てはまるかどうかを確認する。
        /// </summary>
        /// <param name="response">投射デバイスの応答</param>
        /// <returns>リトライ必要:true、それ以外:false</returns>
        private static bool IsNecessaryToRetry(string response)
        {
            // Only these two prefixes, compared case-insensitively, count as retryable. An empty
            // reply or any other code returns false and ends the retries.
            if (response.StartsWith("i:BUSY", StringComparison.OrdinalIgnoreCase))
            {
                // ビジー中
                return true;
            }
            else if (response.StartsWith("e:F001", StringComparison.OrdinalIgnoreCase))
            {
                // システムエラー
                return true;
            }

            // リトライ不要のエラーコード
            return false;
        }

        #endregion メソッドの実装
    }
}
