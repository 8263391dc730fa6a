/*
 * Runs projector discovery as a process-wide singleton on top of a FirmupProtocolServer.
 * StartService starts the server and subscribes OnReceivedData to its Received event, and
 * StopService undoes both. Each response is turned into a temporary Projector by the creator
 * delegate. ReceiveWorker reads its serial number and either updates the IP address of the entry
 * already in ProjectorList or adds the new one, after which ProjectorDetected is raised separately
 * for each subscriber. Server calls, response handling and lookups all serialise on
 * _operationMutex.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 投写機の探索に関する処理を行います。
    /// </summary>
    public class DetectProjector : IDiscovery, IDisposable
    {
        /// <summary>
        /// _operationMutex serialises start, stop, discovery, response handling and lookups;
        /// _projectors holds each projector found so far, matched by serial number.
        /// </summary>
        private readonly MultiProjectionAutoAlignment.Logger.ILogger _logger;
        private readonly object _operationMutex;
        private FirmupProtocolServer _server;
        private ProjectorList _projectors;

        /// <summary>
        /// Guards only the lazy creation in Instance, and is separate from the per-instance
        /// operation lock.
        /// </summary>
        private static readonly object s_getInstanceMutex = new object();

        /// <summary>
        /// Discovery 応答があったときに発生します。
        /// </summary>
        public event EventHandler<DetectProjectorEventArgs> ProjectorDetected;

        /// <summary>
        /// ローカルのエンドポイントを取得します。
        /// このプロパティはデバッグ用です。
        /// </summary>
        public System.Net.IPEndPoint DebugLocalEndPoint
        {
            get
            {
                lock (_operationMutex)
                {
                    return this._server.LocalEndPoint;
                }
            }
        }

        /// <summary>
        /// Turns a responder's IP address into a Projector; it is called once for each response and
        /// once for each SearchProjectorByIPAddress call.
        /// </summary>
        private readonly Func<IPAddress, Projector> _projectorCreator;

        /// <summary>
        /// <see cref="DetectProjector"/>クラスのインスタンスを取得します。
        /// </summary>
        public static DetectProjector Instance
        {
            get
            {
                // The lock makes sure the first call creates exactly one instance, even across
                // threads. Dispose does not clear s_instance, so Instance keeps returning the same
                // object after it has been disposed.
                lock (DetectProjector.s_getInstanceMutex)
                {
                    if (s_instance != null)
                    {
                        return s_instance;
                    }

                    s_instance = new DetectProjector();
                    return s_instance;
                }
            }
        }

        private static DetectProjector s_instance;

        /// <summary>
        /// <see cref="DetectProjector"/>クラスのコンストラクタです。
        /// </summary>
        protected DetectProjector()
        {
            // The server is created first and held in a local variable. If anything after it
            // throws, the finally block disposes it; setting the local to null on success keeps
            // the server alive for the field.
            FirmupProtocolServer server = null;
            try
            {
                server = new FirmupProtocolServer();

                this._logger = LoggerFactory.GetLoggerInstance();
                this._operationMutex = new object();
                this._server = server;
                this._projectors = new ProjectorList();
                this._projectorCreator = Projector.DefaultInstanceCreator;

                server = null;
            }
            finally
            {
                if (server != null)
                {
                    server.Dispose();
                }
            }
        }

        // Unit Test 用

        /// <summary>
        /// Discovery応答を受け取るクラスのコンストラクタ
        /// </summary>
        public DetectProjector(FirmupProtocolServer server, ProjectorList projectors, Func<IPAddress, Projector> projectorCreator)
        {
            // The dependencies are injected; server and projectors must not be null, while
            // projectorCreator is stored as given.
            this._logger = LoggerFactory.GetLoggerInstance();
            this._operationMutex = new object();
            this._server = server ?? throw new ArgumentNullException(nameof(server));
            this._projectors = projectors ?? throw new ArgumentNullException(nameof(projectors));
            this._projectorCreator = projectorCreator;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DetectProjector()
        {
            // The finalizer passes false, so only the disposed flag is set; the server is left
            // alone.
            this.Dispose(false);
        }

        /// <summary>
        /// 使用されているすべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private bool _disposed;

        /// <summary>
        /// このオブジェクトによって使用されているリソースを解放します。
        /// </summary>
        /// <param name="disposing">
        /// マネージリソース、アンマネージリソースの両方を解放する場合は true。
        /// アンマネージリソースだけを解放する場合は false。
        /// つまり、デストラクタ,ファイナライザでは false
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The flag is set before any work, so a second call returns at once even if the first
            // one's StopService threw.
            _disposed = true;

            if (disposing)
            {
                // The server is stopped and disposed only on explicit Dispose, not during
                // finalization, where it may already have been finalized or, after a failed
                // constructor, never have been set.
                StopService();
                // StopService unsubscribes under the lock first, so no response handler can run
                // against the server once it has been disposed.
                _server.Dispose();
            }
        }

        private Projector CreateProjector(IPAddress ipaddress)
        {
            return this._projectorCreator.Invoke(ipaddress);
        }

        /// <summary>
        /// 投写機の探索を開始します。
        /// </summary>
        /// <returns>投影機の探索が開始された場合は true、開始に失敗したら false。</returns>
        public bool StartService()
        {
            lock (_operationMutex)
            {
                _logger.LogDebug("DetectProjector start...");

                // If the server fails to start, nothing is subscribed and false is returned. Each
                // successful call adds another subscription of OnReceivedData.
                if (!_server.StartService())
                {
                    return false;
                }

                _server.Received += OnReceivedData;

                _logger.LogDebug("DetectProjector started.");

                return true;
            }
        }

        /// <summary>
        /// 投写機の探索を終了します。
        /// </summary>
        public void StopService()
        {
            lock (_operationMutex)
            {
                _logger.LogDebug("DetectProjector stop...");

                // Unsubscribing comes before stopping, and both happen under the lock, so a
                // handler already running finishes before the server stops.
                _server.Received -= OnReceivedData;
                _server.StopService();

                _logger.LogDebug("DetectProjector stopped.");
            }
        }

        /// <summary>
        /// 投写機を検索します。
        /// </summary>
        public void SendDiscovery()
        {
            // This only sends the request; projectors that answer are reported later through
            // OnReceivedData and ProjectorDetected, not through a return value.
            lock (_operationMutex)
            {
                _logger.LogDebug("Send discovery...");

                ((IDiscovery)_server).SendDiscovery();

                _logger.LogDebug("Send discovery done.");
            }
        }


        private void OnReceivedData(object sender, ReceivedDataEventArgs e)
        {
            lock (this._operationMutex)
            {
                // サービス停止後に受信した場合は処理しない
                if (this._server.LocalEndPoint == null)
                {
                    return;
                }

                // The responder's IP address gives a temporary Projector, which is resolved
                // against the list; null means its serial number could not be read.
                Projector projector = ReceiveWorker(CreateProjector(e.IPAddress));

                if (projector == null)
                {
                    return;
                }

                _logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "(DetectProjector) {0}", projector.ToString()));

                // The event is raised while the lock is still held, but the handlers run
                // asynchronously, so they do not block the next response.
                InternalRaiseProjectorDetected(projector);
            }
        }

        private void InternalRaiseProjectorDetected(Projector projector)
        {
            DetectProjectorEventArgs e = new DetectProjectorEventArgs(projector);
            // BeginInvoke raises the event asynchronously, so handlers do not run under
            // _operationMutex. It takes a single-subscriber delegate, so each subscriber is raised
            // on its own, and EndInvoke observes a handler's exception.
            foreach (EventHandler<DetectProjectorEventArgs> handler in ProjectorDetected?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                handler.BeginInvoke(this, e, result =>
                {
                    try
                    {
                        handler.EndInvoke(result);
                    }
                    catch (Exception ex)
                    {
                        // An exception from a handler is logged and swallowed here, so one failing
                        // subscriber does not affect the others.
                        _logger.LogError(ex.ToString());
                    }
                }, null);
            }
        }

        /// <summary>
        /// 各結果から受信した情報の整理処理を行います。
        /// </summary>
        /// <param name="tempProjector">一時的に生成した投影機。</param>
        private Projector ReceiveWorker(Projector tempProjector)
        {
            // If the serial number cannot be read, the failure is logged and the response is
            // dropped; nothing is added to the list.
            if (!tempProjector.UpdateProjectorSerialNumber())
            {
                _logger.LogError(string.Format(CultureInfo.InvariantCulture, "{0} Get serial number failure.", tempProjector));
                return null;
            }

            // Projectors are matched by serial number. A known projector that answers from a new
            // address keeps its existing object and only its IP is updated, so subscribers receive
            // the same Projector instance for repeated responses.
            Projector found = this._projectors.FindBySerialNumber(tempProjector.ProjectorSerialNumber);

            if (found != null)
            {
                found.SetProjectorIPAddress(tempProjector.ProjectorIPAddress);
                return found;
            }

            // 情報記録
            return this._projectors.Add(tempProjector);
        }

        /// <summary>
        /// 投写機の IPアドレスを指定して、それに対応する投影機情報を取得します。
        /// </summary>
        /// <param name="ipaddress">投影機の IPアドレス。</param>
        /// <returns><paramref name="ipaddress"/> に関する投影機情報。</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="ipaddress"/> が null の場合。</exception>
        public Projector SearchProjectorByIPAddress(IPAddress ipaddress)
        {
            if (ipaddress == null)
            {
                throw new ArgumentNullException(nameof(ipaddress));
            }

            lock (this._operationMutex)
            {
                // This takes the same path as a discovery response, so the projector may be added
                // to the list or have its address updated, but no event is raised; null means the
                // serial number could not be read.
                return ReceiveWorker(CreateProjector(ipaddress));
            }
        }

        /// <summary>
        /// 検出済の投影機のシリアル番号から投影機情報を取得します。
        /// </summary>
        /// <param name="serialNumber">投影機のシリアル番号。</param>
        public Projector SearchDetectedProjectorBySerialNumber(string serialNumber)
        {
            if (serialNumber == null)
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }

            lock (this._operationMutex)
            {
                // Looks only at projectors already detected; nothing is sent to the network.
                return this._projectors.FindBySerialNumber(serialNumber);
            }
        }
    }

    /// <summary>
    /// DetectProjector クラスで定義した ProjectorDetected イベントの引数。
    /// </summary>
    public class DetectProjectorEventArgs : EventArgs
    {
        /// <summary>
        /// 探索応答した投写機を取得します
        /// </summary>
        public Projector Projector { get; }

        /// <summary>
        /// 探索応答した投写機で<see cref="DetectProjectorEventArgs"/>
        /// クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="projector">探索応答した投写機。</param>
        /// <exception cref="ArgumentNullException"><paramref name="projector"/> が null の場合。</exception>
        public DetectProjectorEventArgs(Projector projector)
        {
            this.Projector = projector ?? throw new ArgumentNullException(nameof(projector));
        }
    }
}
