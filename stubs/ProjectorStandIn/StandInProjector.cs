// A plain stand-in for the networked projectors this machine lacks. It is not a projector and
// rebuilds none: it plays one on a loopback address so the program's own communication code can
// run against it. Each stand-in answers user commands (TCP 33336), factory commands (TCP 63336),
// the drawing Web API (HTTP, port 80) and the discovery query (UDP, on the /24 broadcast address
// of its own address), keeping what is set so that a later get returns it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace ProjectorStandIn
{
    /// <summary>
    /// One stand-in projector listening on its own loopback address.
    /// </summary>
    public sealed class StandInProjector : IDisposable
    {
        #region 定数

        public const int UserCommandPort = 33336;
        public const int FactoryCommandPort = 63336;
        public const int DefaultWebPort = 80;
        public const int DefaultDiscoveryPort = 33335;

        private const uint StatusOk = 0x20000000;
        private const uint StatusInvalidParameter = 0xE0000007;
        private const uint StatusInvalidCommand = 0xE0000008;
        private const int LutSize = 19652;

        #endregion

        #region フィールド

        private readonly TcpListener _userListener;
        private readonly TcpListener _factoryListener;
        private readonly TcpListener _webListener;
        private readonly DiscoveryResponder _discovery;
        private readonly Dictionary<string, string> _defaults;
        private readonly object _drawMutex = new object();
        private readonly Random _random = new Random();
        private List<Drawing> _drawings = new List<Drawing>();
        private List<Drawing> _shown = new List<Drawing>();
        private int? _passcode;
        private volatile bool _disposed;

        #endregion

        #region プロパティ

        /// <summary>The loopback address this stand-in plays on.</summary>
        public IPAddress Address { get; }

        /// <summary>User-command values by name, in their wire form (strings quoted, arrays comma-separated).
        /// PDCA points are kept under "PDCA,px,py".</summary>
        public ConcurrentDictionary<string, string> Values { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>Whether FCMD_PORT=OPEN was set; factory commands are answered only while it is open.</summary>
        public bool FactoryPortOpen => this.Values["FCMD_PORT"] == "OPEN";

        /// <summary>Web-function switches by their get command (0x7881 flash, 0x7883 image capture,
        /// 0x7885 log viewer, 0x7887 test pattern).</summary>
        public ConcurrentDictionary<ushort, bool> WebFunctions { get; } = new ConcurrentDictionary<ushort, bool>();

        /// <summary>Screen colour gains (red, green, blue) by target (0 MPSS, 1 CVLG).</summary>
        public ConcurrentDictionary<int, int[]> Gains { get; } = new ConcurrentDictionary<int, int[]>();

        /// <summary>Gains saved to a table, by table id.</summary>
        public ConcurrentDictionary<int, int[]> GainTables { get; } = new ConcurrentDictionary<int, int[]>();

        /// <summary>The current 3D LUT by function block (0x13 cac, 0x1E mjh).</summary>
        public ConcurrentDictionary<int, byte[]> Luts { get; } = new ConcurrentDictionary<int, byte[]>();

        /// <summary>3D LUTs saved to a table, by function block and table id.</summary>
        public ConcurrentDictionary<(int Block, int Table), byte[]> LutTables { get; } = new ConcurrentDictionary<(int Block, int Table), byte[]>();

        /// <summary>Table ids saved for a brightness binding, by function block and binding.</summary>
        public ConcurrentDictionary<(int Block, int Binding), int> Bindings { get; } = new ConcurrentDictionary<(int Block, int Binding), int>();

        /// <summary>The payload last set by the other factory commands, by command code.</summary>
        public ConcurrentDictionary<ushort, byte[]> FactoryValues { get; } = new ConcurrentDictionary<ushort, byte[]>();

        /// <summary>Physical panel size; the drawing area is this turned by <see cref="Orientation"/>.</summary>
        public Size PanelSize { get; set; } = new Size(1920, 1200);

        /// <summary>Panel orientation in degrees (0, 90, 180, 270).</summary>
        public int Orientation { get; set; }

        /// <summary>The drawing requests received since the last flip (the frame being drawn).</summary>
        public IReadOnlyList<Drawing> Drawings { get { lock (this._drawMutex) { return this._drawings.ToArray(); } } }

        /// <summary>The drawing requests the last flip put on the screen.</summary>
        public IReadOnlyList<Drawing> Shown { get { lock (this._drawMutex) { return this._shown.ToArray(); } } }

        #endregion

        #region 開始・終了

        private StandInProjector(IPAddress address, int webPort, int discoveryPort)
        {
            this.Address = address;
            byte[] bytes = address.GetAddressBytes();
            string id = string.Format(CultureInfo.InvariantCulture, "{0:D3}{1:D3}", bytes[2], bytes[3]);
            this._defaults = new Dictionary<string, string>
            {
                ["POWER"] = "ON", ["PRODSN"] = "\"SA" + id + "\"", ["PJ_NAME"] = "\"NAME" + id + "\"",
                ["PJ_COMMENT"] = "\"\"", ["PRODCODE"] = "\"ZA120\"", ["ROMVER"] = "\"01.020200\"",
                ["4CNR"] = "0,0,0,0,0,0,0,0", ["BLANK"] = "OFF", ["FREEZE"] = "OFF", ["DCONT"] = "OFF",
                ["EB"] = "OFF", ["EB_CL"] = "OFF", ["EB_MKR"] = "OFF", ["EB_CLR"] = "0", ["EB_CLG"] = "0",
                ["EB_CLB"] = "0", ["EB_CLW"] = "0", ["HKS"] = "0", ["VKS"] = "0", ["IMAGE"] = "STANDARD",
                ["INPUT"] = "HDMI", ["KSSW"] = "OFF", ["PDC"] = "OFF", ["PFEN"] = "OFF", ["SHARP"] = "8",
                ["TPTN"] = "OFF", ["WB"] = "NORMAL", ["WBRGB"] = "2048,2048,2048", ["IMMEN"] = "OFF",
                ["FCMD_PORT"] = "CLOSE", ["FCONTDRV"] = "STOP", ["FSTEPDRV"] = "STOP", ["PFCONTDRV"] = "STOP",
                ["SCONTDRV"] = "STOP", ["SSTEPDRV"] = "STOP", ["ZCONTDRV"] = "STOP", ["ZSTEPDRV"] = "STOP",
            };
            foreach (string side in new[] { "U", "D", "L", "R" })
            {
                this._defaults["EB_" + side + "_STRT"] = "0";
                this._defaults["EB_" + side + "_WD"] = "0";
            }
            foreach (var pair in this._defaults)
            {
                this.Values[pair.Key] = pair.Value;
            }
            foreach (ushort cmd in new ushort[] { 0x7881, 0x7883, 0x7885, 0x7887 })
            {
                this.WebFunctions[cmd] = false;
            }

            try
            {
                this._userListener = Listen(address, UserCommandPort, this.ServeUserCommands);
                this._factoryListener = Listen(address, FactoryCommandPort, this.ServeFactoryCommands);
                this._webListener = Listen(address, webPort, this.ServeWebApi);
                this._discovery = DiscoveryResponder.Register(this, discoveryPort);
            }
            catch
            {
                this.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Starts a stand-in projector on <paramref name="address"/>. It answers discovery queries sent to
        /// the /24 broadcast address of <paramref name="address"/> (e.g. 127.0.5.255) on <paramref name="discoveryPort"/>.
        /// </summary>
        public static StandInProjector Start(IPAddress address, int discoveryPort = DefaultDiscoveryPort, int webPort = DefaultWebPort)
        {
            if (address == null) { throw new ArgumentNullException(nameof(address)); }
            return new StandInProjector(address, webPort, discoveryPort);
        }

        /// <summary>Stops listening and releases every port.</summary>
        public void Dispose()
        {
            this._disposed = true;
            this._userListener?.Stop();
            this._factoryListener?.Stop();
            this._webListener?.Stop();
            this._discovery?.Unregister(this);
        }

        private static TcpListener Listen(IPAddress address, int port, Action<Stream> serve)
        {
            var listener = new TcpListener(address, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            var thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        using (client)
                        {
                            try
                            {
                                client.ReceiveTimeout = 10000;
                                serve(client.GetStream());
                            }
                            catch (Exception) { }
                        }
                    });
                }
            })
            { IsBackground = true, Name = "StandIn " + address + ":" + port };
            thread.Start();
            return listener;
        }

        #endregion

        #region ユーザーコマンド

        private void ServeUserCommands(Stream stream)
        {
            var line = new StringBuilder();
            int c;
            while (!this._disposed && (c = stream.ReadByte()) >= 0)
            {
                if (c != '\r')
                {
                    line.Append((char)c);
                    continue;
                }
                byte[] reply = Encoding.ASCII.GetBytes(this.HandleUserCommand(line.ToString()) + "\r");
                line.Clear();
                stream.Write(reply, 0, reply.Length);
            }
        }

        /// <summary>Answers one user command (without its trailing CR).</summary>
        public string HandleUserCommand(string command)
        {
            if (command.StartsWith("GET=", StringComparison.Ordinal))
            {
                string name = command.Substring(4);
                if (name.StartsWith("PDCA,", StringComparison.Ordinal) && IsIntegers(name.Substring(5), 2))
                {
                    return "g:" + name + "=" + this.Values.GetOrAdd(name, "0,0");
                }
                return this.Values.TryGetValue(name, out string value) ? "g:" + name + "=" + value : "e:0002";
            }

            int eq = command.IndexOf('=');
            if (eq < 0)
            {
                switch (command)
                {
                    case "PDCRST":
                        this.Reset(k => k.StartsWith("PDCA,", StringComparison.Ordinal));
                        return "i:OK";
                    case "PFRST":
                        this.Reset(k => k.StartsWith("PF", StringComparison.Ordinal));
                        return "i:OK";
                    default:
                        return "e:0002";
                }
            }

            string key = command.Substring(0, eq);
            string newValue = command.Substring(eq + 1);
            switch (key)
            {
                case "EB_RST":
                    if (newValue != "ALL") { return "e:000A"; }
                    this.Reset(k => k.StartsWith("EB", StringComparison.Ordinal));
                    return "i:OK";
                case "PDCA":
                    if (!IsIntegers(newValue, 4)) { return "e:000A"; }
                    string[] parts = newValue.Split(',');
                    this.Values["PDCA," + parts[0] + "," + parts[1]] = parts[2] + "," + parts[3];
                    return "i:OK";
                case "FCMD_PORT":
                    if (newValue != "OPEN" && newValue != "CLOSE") { return "e:000A"; }
                    break;
                case "4CNR":
                    if (!IsIntegers(newValue, 8) || !this.InMovableArea(newValue)) { return "e:000A"; }
                    break;
                case "EB_L_WD":
                case "EB_R_WD":
                case "EB_U_WD":
                case "EB_D_WD":
                    // An edge-blend width reaches at most half the drawing area across.
                    int half = (key == "EB_L_WD" || key == "EB_R_WD" ? this.DrawingAreaSize().Width : this.DrawingAreaSize().Height) / 2;
                    if (!int.TryParse(newValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int width) || width < 0 || width > half) { return "e:000A"; }
                    break;
            }

            if (!this.Values.TryGetValue(key, out string current))
            {
                return "e:0002";
            }
            if (!SameShape(current, newValue))
            {
                return "e:000A";
            }
            this.Values[key] = newValue;
            return "i:OK";
        }

        private void Reset(Func<string, bool> match)
        {
            foreach (string key in this.Values.Keys.Where(match).ToArray())
            {
                if (this._defaults.TryGetValue(key, out string value)) { this.Values[key] = value; }
                else { this.Values.TryRemove(key, out _); }
            }
        }

        private static bool IsIntegers(string text, int count)
        {
            string[] parts = text.Split(',');
            return parts.Length == count && parts.All(s => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out _));
        }

        /// <summary>A new value must have the form of the value it replaces: quoted text, integers, or a token.</summary>
        private static bool SameShape(string current, string value)
        {
            if (current.StartsWith("\"", StringComparison.Ordinal))
            {
                return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"';
            }
            int count = current.Split(',').Length;
            if (IsIntegers(current, count))
            {
                return IsIntegers(value, count);
            }
            return Regex.IsMatch(value, "^[A-Z0-9][A-Z0-9_-]*$");
        }

        private (int MinV, int MaxV, int MinH, int MaxH) MovableArea()
        {
            Size area = this.DrawingAreaSize();
            return (-area.Height / 2, area.Height / 2, -area.Width / 2, area.Width / 2);
        }

        private bool InMovableArea(string corners)
        {
            var range = this.MovableArea();
            int[] values = corners.Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            for (int i = 0; i < 8; i += 2)
            {
                if (values[i] < range.MinH || range.MaxH < values[i] || values[i + 1] < range.MinV || range.MaxV < values[i + 1])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region ファクトリーコマンド

        /// <summary>The packets' CRC-16 (polynomial 0x1021, initial 0xFFFF, not reflected, no final XOR).</summary>
        public static ushort Crc16(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        private void ServeFactoryCommands(Stream stream)
        {
            while (!this._disposed)
            {
                byte[] head = ReadExactly(stream, 4);
                if (head == null || head[0] != 0xCA || head[1] != 0x55)
                {
                    return;
                }
                int length = BitConverter.ToUInt16(head, 2);
                byte[] rest = ReadExactly(stream, length + 2);
                if (rest == null)
                {
                    return;
                }
                byte[] packet = head.Concat(rest).ToArray();
                // A packet whose CRC does not check out, or any packet while the port is closed, gets no reply.
                if (Crc16(packet, packet.Length) != 0 || length < 2 || !this.FactoryPortOpen)
                {
                    return;
                }
                ushort command = BitConverter.ToUInt16(packet, 4);
                byte[] payload = packet.Skip(6).Take(length - 2).ToArray();
                var reply = new List<byte> { 0x55, 0xCA };
                byte[] data;
                uint status;
                try
                {
                    status = this.HandleFactoryCommand(command, payload, out data);
                }
                catch (Exception)
                {
                    // A payload too short or malformed for its command.
                    status = StatusInvalidParameter;
                    data = new byte[0];
                }
                reply.AddRange(BitConverter.GetBytes((ushort)(8 + data.Length)));
                reply.AddRange(BitConverter.GetBytes(command));
                reply.AddRange(new byte[2]);
                reply.AddRange(BitConverter.GetBytes(status));
                reply.AddRange(data);
                ushort crc = Crc16(reply.ToArray(), reply.Count);
                reply.Add((byte)(crc >> 8));
                reply.Add((byte)crc);
                stream.Write(reply.ToArray(), 0, reply.Count);
            }
        }

        private uint HandleFactoryCommand(ushort command, byte[] payload, out byte[] data)
        {
            data = new byte[0];
            switch (command)
            {
                case 0x7880:
                    ushort multicast = (ushort)this._random.Next(0x10000);
                    ushort unicast = (ushort)this._random.Next(0x10000);
                    this._passcode = multicast ^ unicast;
                    data = BitConverter.GetBytes(multicast).Concat(BitConverter.GetBytes(unicast)).ToArray();
                    return StatusOk;
                case 0x7881: case 0x7883: case 0x7885: case 0x7887:
                    data = new[] { (byte)(this.WebFunctions[command] ? 1 : 0) };
                    return StatusOk;
                case 0x7882: case 0x7884: case 0x7886: case 0x7888:
                    // The passcode arrives as the XOR of the two halves, low byte first; it is good for one set.
                    int? expected = this._passcode;
                    this._passcode = null;
                    if (payload.Length != 3 || expected != (payload[0] | (payload[1] << 8)))
                    {
                        return StatusInvalidParameter;
                    }
                    this.WebFunctions[(ushort)(command - 1)] = payload[2] == 1;
                    return StatusOk;
                case 0x36E1:
                    int[] gain = this.Gains.GetOrAdd(payload[1], _ => new[] { 2048, 2048, 2048 });
                    data = new[] { payload[0], payload[1] }.Concat(gain.SelectMany(g => BitConverter.GetBytes((ushort)g))).ToArray();
                    return StatusOk;
                case 0x36E2:
                    this.Gains[payload[1]] = ReadGains(payload, 2);
                    return StatusOk;
                case 0x36E4:
                    this.GainTables[payload[2]] = ReadGains(payload, 3);
                    return StatusOk;
                case 0x2A31: case 0x2A51:
                    data = this.Luts.GetOrAdd(LutBlock(command), _ => new byte[LutSize]);
                    return StatusOk;
                case 0x2A32: case 0x2A52:
                    if (payload.Length != LutSize) { return StatusInvalidParameter; }
                    this.Luts[LutBlock(command)] = payload;
                    return StatusOk;
                case 0x2A33: case 0x2A53:
                    data = payload.Take(2).Concat(this.LutTables.GetOrAdd((LutBlock(command), BitConverter.ToUInt16(payload, 0)), _ => new byte[LutSize])).ToArray();
                    return StatusOk;
                case 0x2A34: case 0x2A54:
                    if (payload.Length != 2 + LutSize) { return StatusInvalidParameter; }
                    this.LutTables[(LutBlock(command), BitConverter.ToUInt16(payload, 0))] = payload.Skip(2).ToArray();
                    return StatusOk;
                case 0x2A83: case 0x2AA3:
                    int found = this.Bindings.TryGetValue((LutBlock(command), BitConverter.ToInt32(payload, 0)), out int table) ? table : -1;
                    data = payload.Take(4).Concat(BitConverter.GetBytes((short)found)).ToArray();
                    return StatusOk;
                case 0x2A84: case 0x2AA4:
                    this.Bindings[(LutBlock(command), BitConverter.ToInt32(payload, 0))] = BitConverter.ToUInt16(payload, 4);
                    return StatusOk;
                case 0x2AB4:
                    this.FactoryValues[command] = payload.Take(4).ToArray();
                    return StatusOk;
                case 0x2AB8:
                    data = this.FactoryValues.TryGetValue(0x2AB4, out byte[] binding) ? binding : BitConverter.GetBytes(-1);
                    return StatusOk;
                case 0x200A:
                    data = this.FactoryValues.TryGetValue(0x200B, out byte[] frequency) ? frequency : new byte[1];
                    return StatusOk;
                case 0x200B: case 0x206B: case 0x2052: case 0x20A2: case 0x30D2:
                    this.FactoryValues[command] = payload;
                    return StatusOk;
                default:
                    return StatusInvalidCommand;
            }
        }

        private static int LutBlock(ushort command)
        {
            // 0x2A3x / 0x2A8x work on cac, 0x2A5x / 0x2AAx on mjh.
            return (command & 0xF0) == 0x30 || (command & 0xF0) == 0x80 ? 0x13 : 0x1E;
        }

        private static int[] ReadGains(byte[] payload, int offset)
        {
            if (payload.Length != offset + 6) { throw new ArgumentException(nameof(payload)); }
            return new int[] { BitConverter.ToUInt16(payload, offset), BitConverter.ToUInt16(payload, offset + 2), BitConverter.ToUInt16(payload, offset + 4) };
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0) { return null; }
                done += read;
            }
            return buffer;
        }

        #endregion

        #region Web API

        /// <summary>The drawing area: the panel turned by the orientation.</summary>
        public Size DrawingAreaSize()
        {
            return this.Orientation == 90 || this.Orientation == 270 ? new Size(this.PanelSize.Height, this.PanelSize.Width) : this.PanelSize;
        }

        private void ServeWebApi(Stream stream)
        {
            string[] request = ReadLine(stream).Split(' ');
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) { headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim(); }
            }
            if (request.Length < 2)
            {
                return;
            }
            string body = "";
            if (headers.TryGetValue("Content-Length", out string lengthText))
            {
                if (headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(go, 0, go.Length);
                }
                body = Encoding.UTF8.GetString(ReadExactly(stream, int.Parse(lengthText, CultureInfo.InvariantCulture)) ?? new byte[0]);
            }

            int status = 200;
            string reply;
            try
            {
                reply = this.HandleWebApi(request[0], request[1], body);
                if (reply == null) { status = 404; reply = ""; }
            }
            catch (Exception)
            {
                // A body that is not the JSON the path takes.
                status = 400;
                reply = "";
            }
            byte[] content = Encoding.UTF8.GetBytes(reply);
            string head = string.Format(CultureInfo.InvariantCulture,
                "HTTP/1.1 {0} {1}\r\nContent-Type: application/json\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                status, status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request", content.Length);
            byte[] all = Encoding.ASCII.GetBytes(head).Concat(content).ToArray();
            stream.Write(all, 0, all.Length);
        }

        private string HandleWebApi(string method, string path, string body)
        {
            var json = new JavaScriptSerializer();
            Size area = this.DrawingAreaSize();
            if (method == "GET" && path == "/v1/drawing-area")
            {
                return json.Serialize(new Dictionary<string, object>
                {
                    ["w"] = area.Width, ["h"] = area.Height,
                    ["detail"] = new Dictionary<string, object>
                    {
                        ["panel"] = new Dictionary<string, object> { ["w"] = this.PanelSize.Width, ["h"] = this.PanelSize.Height },
                        ["orientation"] = this.Orientation,
                        ["layer"] = new Dictionary<string, object> { ["x"] = 0, ["y"] = 0, ["w"] = area.Width, ["h"] = area.Height },
                    },
                });
            }
            if (method == "GET" && path == "/v1/4corner-movable-area")
            {
                var range = this.MovableArea();
                return json.Serialize(new Dictionary<string, object>
                {
                    ["vertical_range"] = new[] { range.MinV, range.MaxV },
                    ["horizontal_range"] = new[] { range.MinH, range.MaxH },
                });
            }
            if (method != "POST" || !path.StartsWith("/v1/", StringComparison.Ordinal))
            {
                return null;
            }

            object data = json.DeserializeObject(body);
            if (path == "/v1/message_rect")
            {
                // The text is measured in a fixed 16 x 32 cell per character, lines split at '\n'.
                var request = (Dictionary<string, object>)data;
                string[] lines = ((string)request["message"]).Split('\n');
                object[] point = (object[])request["point"];
                return json.Serialize(new Dictionary<string, object>
                {
                    ["rect"] = new[] { (int)point[0], (int)point[1], 16 * lines.Max(l => l.Length), 32 * lines.Length },
                });
            }
            switch (path)
            {
                case "/v1/flip":
                    lock (this._drawMutex)
                    {
                        this._shown = this._drawings;
                        this._drawings = new List<Drawing>();
                    }
                    return "{}";
                case "/v1/stroke-rect": case "/v1/fill-rect": case "/v1/stroke-ellipse": case "/v1/fill-ellipse":
                case "/v1/line": case "/v1/stroke-polygon": case "/v1/fill-polygon":
                case "/v1/stroke-rect-with-marker": case "/v1/message":
                    lock (this._drawMutex)
                    {
                        this._drawings.Add(new Drawing(path, body, data as Dictionary<string, object>));
                    }
                    return "{}";
                default:
                    return null;
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) >= 0 && c != '\n')
            {
                if (c != '\r') { line.Append((char)c); }
            }
            return line.ToString();
        }

        #endregion
    }

    /// <summary>
    /// One drawing request as the stand-in received it.
    /// </summary>
    public sealed class Drawing
    {
        public Drawing(string path, string json, Dictionary<string, object> data)
        {
            this.Path = path;
            this.Json = json;
            this.Data = data;
        }

        /// <summary>The request path, e.g. "/v1/fill-rect".</summary>
        public string Path { get; }

        /// <summary>The JSON body as received.</summary>
        public string Json { get; }

        /// <summary>The JSON body parsed (numbers as int, arrays as object[]).</summary>
        public Dictionary<string, object> Data { get; }
    }

    /// <summary>
    /// Answers the discovery query for every stand-in whose /24 broadcast address it was sent to; each
    /// stand-in replies from its own address. One responder per broadcast address and port, shared.
    /// </summary>
    internal sealed class DiscoveryResponder
    {
        private static readonly Dictionary<IPEndPoint, DiscoveryResponder> s_responders = new Dictionary<IPEndPoint, DiscoveryResponder>();
        private readonly List<StandInProjector> _projectors = new List<StandInProjector>();
        private readonly UdpClient _client;
        private readonly IPEndPoint _endPoint;

        private DiscoveryResponder(IPEndPoint endPoint)
        {
            this._endPoint = endPoint;
            this._client = new UdpClient();
            this._client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this._client.Client.Bind(endPoint);
            new Thread(this.Receive) { IsBackground = true, Name = "StandIn discovery " + endPoint }.Start();
        }

        public static DiscoveryResponder Register(StandInProjector projector, int port)
        {
            byte[] bytes = projector.Address.GetAddressBytes();
            var endPoint = new IPEndPoint(new IPAddress(new byte[] { bytes[0], bytes[1], bytes[2], 255 }), port);
            lock (s_responders)
            {
                if (!s_responders.TryGetValue(endPoint, out DiscoveryResponder responder))
                {
                    responder = new DiscoveryResponder(endPoint);
                    s_responders[endPoint] = responder;
                }
                responder._projectors.Add(projector);
                return responder;
            }
        }

        public void Unregister(StandInProjector projector)
        {
            lock (s_responders)
            {
                this._projectors.Remove(projector);
                if (this._projectors.Count == 0)
                {
                    s_responders.Remove(this._endPoint);
                    this._client.Close();
                }
            }
        }

        private void Receive()
        {
            while (true)
            {
                var sender = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    this._client.Receive(ref sender);
                }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                StandInProjector[] projectors;
                lock (s_responders)
                {
                    projectors = this._projectors.ToArray();
                }
                foreach (StandInProjector projector in projectors)
                {
                    using (var reply = new UdpClient(new IPEndPoint(projector.Address, 0)))
                    {
                        byte[] serial = Encoding.ASCII.GetBytes(projector.Values["PRODSN"].Trim('"'));
                        reply.Send(serial, serial.Length, sender);
                    }
                }
            }
        }
    }
}
