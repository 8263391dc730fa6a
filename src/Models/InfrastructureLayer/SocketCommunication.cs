/*
 * Sends one request per TCP connection to the projector and reads the reply until a per-command
 * rule says it is complete. The two public methods differ only in that rule: user commands end at
 * a trailing carriage return, and factory packets end at a length read from their header.
 * SendReceive handles connecting, writing, the read loop and cleanup, and turns connect timeouts
 * and socket or stream errors into null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 投写デバイスとの TCP 通信を行います。1回の送受信ごとに接続し、応答を受け取ったら切断します。
    /// </summary>
    public class SocketCommunication
    {
        /// <summary>
        /// 接続・送信・受信のタイムアウト (ミリ秒)
        /// </summary>
        private const int TimeoutMilliseconds = 5000;

        /// <summary>
        /// 接続先のポート番号
        /// </summary>
        private readonly int _port;

        /// <summary>
        /// 接続先の投写デバイスの IP アドレスを取得します。
        /// </summary>
        public IPAddress IpaddressOfProjector { get; private set; }

        /// <param name="ipaddress">投写デバイスの IP アドレス</param>
        /// <param name="port">ポート番号</param>
        public SocketCommunication(IPAddress ipaddress, int port)
        {
            this.IpaddressOfProjector = ipaddress;
            this._port = port;
        }

        /// <summary>
        /// 接続先の投写デバイスの IP アドレスを設定します。
        /// </summary>
        public void SetProjectorIPAddress(IPAddress ipaddress)
        {
            this.IpaddressOfProjector = ipaddress ?? throw new ArgumentNullException(nameof(ipaddress));
        }

        /// <summary>
        /// ユーザーコマンドを送信し、区切り文字 '\r' までの応答 ('\r' を含む) を返します。
        /// </summary>
        /// <returns>応答。接続できない、または何も受信できなかった場合は null。</returns>
        public virtual string SendRecieveUserCommand(string command)
        {
            // The rule returns 1 until the last byte received is '\r', so the loop reads one byte
            // at a time and stops right after the delimiter; for example, "OK\r" takes three
            // reads.
            byte[] reply = this.SendReceive(Encoding.ASCII.GetBytes(command), received =>
                received.Count > 0 && received[received.Count - 1] == (byte)'\r' ? 0 : 1);
            // Decoded as ASCII.
            return reply == null ? null : Encoding.ASCII.GetString(reply);
        }

        /// <summary>
        /// 工場モードコマンドのパケットを送信し、応答パケット全体を返します。
        /// </summary>
        /// <returns>応答パケット。接続できない、または何も受信できなかった場合は null。</returns>
        public virtual byte[] SendRecieveFactoryCommand(byte[] packet)
        {
            // ヘッダ(2) と長さ(2) を読んでから、長さ分と CRC(2) を読む
            return this.SendReceive(packet, received =>
                received.Count < 4 ? 4 - received.Count : 4 + (received[2] | (received[3] << 8)) + 2 - received.Count);
        }

        /// <summary>
        /// 接続して送信し、<paramref name="remaining"/> が 0 以下を返すまで受信します。
        /// </summary>
        private byte[] SendReceive(byte[] request, Func<List<byte>, int> remaining)
        {
            try
            {
                // The client is created for the address's family, so IPv6 addresses work too.
                // Disposing it closes the connection after each exchange.
                using (var client = new TcpClient(this.IpaddressOfProjector.AddressFamily))
                {
                    // Wait gives up after the timeout and null is returned. A connect that fails
                    // outright surfaces as an AggregateException, which the catch turns into null.
                    if (!client.ConnectAsync(this.IpaddressOfProjector, this._port).Wait(TimeoutMilliseconds))
                    {
                        return null;
                    }
                    // Set after connecting. A Read that waits longer than this throws IOException,
                    // which yields null and discards any bytes already received.
                    client.SendTimeout = TimeoutMilliseconds;
                    client.ReceiveTimeout = TimeoutMilliseconds;
                    NetworkStream stream = client.GetStream();
                    stream.Write(request, 0, request.Length);

                    var received = new List<byte>();
                    var buffer = new byte[4096];
                    // The rule is evaluated again after each read and caps the next read, so
                    // nothing past the reply is consumed. For example, for a factory reply whose
                    // bytes 2 and 3 hold 10 (low byte first), the rule first asks for 4 bytes and
                    // then for 4 + 10 + 2 - 4 = 12 more.
                    for (int count = remaining(received); count > 0; count = remaining(received))
                    {
                        int read = stream.Read(buffer, 0, Math.Min(count, buffer.Length));
                        // A read of 0 means the device closed the connection; whatever has arrived
                        // is returned.
                        if (read <= 0)
                        {
                            break;
                        }
                        received.AddRange(new ArraySegment<byte>(buffer, 0, read));
                    }
                    // 途中で切断された応答もそのまま返し、形式の確認は呼び出し側に任せる
                    return received.Count == 0 ? null : received.ToArray();
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is AggregateException || e is ObjectDisposedException)
            {
                // Connection failures, timeouts and resets are all reported as null, the same as
                // an empty reply.
                return null;
            }
        }
    }
}
