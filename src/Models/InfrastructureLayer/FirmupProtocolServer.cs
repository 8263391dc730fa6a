/*
 * Sends a fixed ASCII discovery query over UDP and reports the sender address of each reply
 * through Received. StartService binds a broadcast-enabled socket to a free local port and starts
 * a background thread that blocks in Receive. StopService closes that socket, which ends the
 * thread. _mutex guards the client and LocalEndPoint across start, stop and send. The receive
 * thread reads the client field without the lock, only to tell a stopped service from a transient
 * socket error.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MultiProjectionAutoAlignment.Properties;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 投写機の探索要求を UDP で送信し、応答を受信します。
    /// 送信先のアドレスとポートは設定 (DiscoveryAddress、DiscoveryPort) で指定します。
    /// </summary>
    public class FirmupProtocolServer : IDiscovery, IDisposable
    {
        /// <summary>
        /// 探索要求の内容
        /// </summary>
        private static readonly byte[] s_discoveryQuery = Encoding.ASCII.GetBytes("DISCOVERY");

        /// <summary>
        /// Serializes start, stop and send, so none of them sees a half-set client.
        /// </summary>
        private readonly object _mutex = new object();
        /// <summary>
        /// Null while stopped; the receive thread compares it with its own client to learn that the
        /// service has stopped.
        /// </summary>
        private UdpClient _client;

        /// <summary>
        /// 応答を受信したときに発生します。受信スレッドで呼ばれます。
        /// </summary>
        public event EventHandler<ReceivedDataEventArgs> Received;

        /// <summary>
        /// 受信しているローカルのエンドポイントを取得します。停止中は null です。
        /// </summary>
        public IPEndPoint LocalEndPoint { get; private set; }

        /// <summary>
        /// 受信を開始します。開始済みの場合は何もしません。
        /// </summary>
        /// <returns>受信している場合は true、ソケットを開けなかった場合は false。</returns>
        public bool StartService()
        {
            lock (_mutex)
            {
                if (_client != null)
                {
                    return true;
                }
                try
                {
                    // Port 0 lets the OS choose a free port; the chosen endpoint is read back into
                    // LocalEndPoint.
                    var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                    // Allows the configured destination to be a broadcast address.
                    client.EnableBroadcast = true;
                    _client = client;
                    LocalEndPoint = (IPEndPoint)client.Client.LocalEndPoint;
                    // A background thread does not keep the process alive. It is given the local
                    // client rather than the field, so a later restart does not change which
                    // socket it reads.
                    new Thread(() => ReceiveLoop(client)) { IsBackground = true, Name = "FirmupProtocolServer" }.Start();
                    return true;
                }
                catch (SocketException)
                {
                    // A failed bind leaves the client null, so a later call tries again.
                    return false;
                }
            }
        }

        /// <summary>
        /// 受信を終了します。
        /// </summary>
        public void StopService()
        {
            lock (_mutex)
            {
                LocalEndPoint = null;
                // Closing makes the blocked Receive throw, which ends the thread's loop.
                _client?.Close();
                _client = null;
            }
        }

        /// <summary>
        /// 探索要求を設定の送信先へ送信します。停止中は何もしません。
        /// </summary>
        void IDiscovery.SendDiscovery()
        {
            lock (_mutex)
            {
                if (_client == null)
                {
                    return;
                }
                // Settings are read on each send, so a changed setting takes effect on the next
                // query; a malformed address makes Parse throw.
                var destination = new IPEndPoint(IPAddress.Parse(Settings.Default.DiscoveryAddress), Settings.Default.DiscoveryPort);
                _client.Send(s_discoveryQuery, s_discoveryQuery.Length, destination);
            }
        }

        private void ReceiveLoop(UdpClient client)
        {
            while (true)
            {
                var sender = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    // The reply's bytes are discarded; only the sender's address is passed on.
                    client.Receive(ref sender);
                }
                catch (SocketException)
                {
                    // Windows reports an ICMP port-unreachable on the next receive; only a stopped service ends the loop.
                    if (!ReferenceEquals(_client, client))
                    {
                        return;
                    }
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    // The socket was closed by StopService.
                    return;
                }
                // Raised on the receive thread once per datagram, so repeated replies from one
                // device produce separate events.
                Received?.Invoke(this, new ReceivedDataEventArgs(sender.Address));
            }
        }

        public void Dispose()
        {
            // Same as StopService, so calling it more than once is harmless.
            StopService();
        }
    }

    /// <summary>
    /// <see cref="FirmupProtocolServer.Received"/> イベントの引数。
    /// </summary>
    public class ReceivedDataEventArgs : EventArgs
    {
        /// <summary>
        /// 応答の送信元 IP アドレスを取得します。
        /// </summary>
        public IPAddress IPAddress { get; }

        public ReceivedDataEventArgs(IPAddress ipaddress)
        {
            this.IPAddress = ipaddress;
        }
    }
}
