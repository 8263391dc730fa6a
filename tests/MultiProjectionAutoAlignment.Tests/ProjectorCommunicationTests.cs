/*
 * Tests the program's projector communication against StandInProjector instances on loopback
 * addresses, each test using its own address. Discovery broadcasts and waits for ProjectorDetected
 * events. Projector objects built from an address read startup data, send user commands, open the
 * factory port before sending factory commands, and draw through the Web API, whose requests the
 * StandInProjector records. The last test avoids the network entirely: a socket subclass returns a
 * fixed packet, so the test can check that factory replies with a bad CRC or a wrong length are
 * rejected.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Net;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Properties;
using MultiProjectionAutoAlignment.Tests.Support;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// The program's projector communication (user commands, factory commands, Web API, discovery)
    /// against the projector stand-ins on 127.0.3.x.
    /// </summary>
    public class ProjectorCommunicationTests
    {
        /// <summary>
        /// Builds a 127.0.3.x address from its last byte.
        /// </summary>
        private static IPAddress Ip(int last) => IPAddress.Parse("127.0.3." + last);

        [Fact]
        public void DiscoveryFindsStandInsAndReadsTheirSerialNumbers()
        {
            using var first = StandInProjector.Start(Ip(2));
            using var second = StandInProjector.Start(Ip(3));
            // Discovery must use the port the StandInProjector listens on. This changes the shared
            // Settings.Default for the rest of the run.
            Settings.Default.DiscoveryPort = StandInProjector.DefaultDiscoveryPort;
            // DetectProjector is one shared instance, so the handlers are removed in finally to
            // keep them from firing in later tests.
            var detector = DetectProjector.Instance;
            // Two windows listening at once: each is told of every reply.
            var heardByFirst = new ConcurrentDictionary<string, bool>();
            var heardBySecond = new ConcurrentDictionary<string, bool>();
            EventHandler<DetectProjectorEventArgs> firstWindow = (sender, e) => heardByFirst[e.Projector.ProjectorSerialNumber] = true;
            EventHandler<DetectProjectorEventArgs> secondWindow = (sender, e) => heardBySecond[e.Projector.ProjectorSerialNumber] = true;
            detector.ProjectorDetected += firstWindow;
            detector.ProjectorDetected += secondWindow;
            try
            {
                // The condition needs both handlers to have heard the second projector, which
                // shows that every subscriber gets each reply.
                Assert.True(TestDiscovery.Run("127.0.3.255", () => detector.SendDiscovery(), () => heardByFirst.ContainsKey("SA003003") && heardBySecond.ContainsKey("SA003003")));
            }
            finally
            {
                detector.ProjectorDetected -= firstWindow;
                detector.ProjectorDetected -= secondWindow;
            }

            // Detected projectors remain searchable after the handlers are gone, and each serial
            // number leads back to the address that answered.
            Assert.Equal(Ip(2), detector.SearchDetectedProjectorBySerialNumber("SA003002")?.ProjectorIPAddress);
            Assert.Equal(Ip(3), detector.SearchDetectedProjectorBySerialNumber("SA003003")?.ProjectorIPAddress);
        }

        [Fact]
        public void StartupInfoIsReadAndWebTestPatternTurnedOnThroughThePasscode()
        {
            using var pj = StandInProjector.Start(Ip(4));
            pj.PanelSize = new Size(2880, 1800);
            // Built straight from the address, without discovery.
            var projector = new Projector(pj.Address);

            projector.FetchStartupInfo();
            projector.FetchStartupWebApiInfo();

            Assert.Equal("NAME003004", projector.ProjectorName);
            Assert.Equal("ZA120", projector.ProductCode);
            Assert.Equal("01.020200", projector.RomVersion);
            // The panel size set on the StandInProjector is read back unchanged as 2880 × 1800.
            Assert.Equal(new Size(2880, 1800), projector.PanelSize);
            Assert.True(projector.WebApiSupport);
            // When the calls return, the web test pattern function (0x7887) is on and the factory
            // port reads closed.
            Assert.True(pj.WebFunctions[0x7887]);
            Assert.False(pj.FactoryPortOpen);
        }

        [Fact]
        public void UserCommandSetsRoundTripAndErrorRepliesKeepTheirCode()
        {
            using var pj = StandInProjector.Start(Ip(5));
            IUserCommand command = new Projector(pj.Address).UserCommand;

            // Each set is followed by its get, so a value only passes if the projector stored what
            // it accepted. Content holds the parsed reply value.
            Assert.Equal(UserCommandResponseCode.Ok, command.SendSetEdgeBlendingEnabledCommand(true));
            Assert.True(command.SendGetEdgeBlendingEnabledCommand().Content);
            Assert.Equal(UserCommandResponseCode.Ok, command.SendSetSharpnessCommand(12));
            Assert.Equal(12, command.SendGetSharpnessCommand().Content);
            Assert.Equal(UserCommandResponseCode.Ok, command.SendSetImageModeCommand(ImageMode.Dynamic));
            Assert.Equal(ImageMode.Dynamic, command.SendGetImageModeCommand().Content);
            // Negatives in mixed positions test both sign handling and the order of the eight
            // values.
            var keystone = new FourCornerKeystone(new[] { 1, -2, 3, 4, -5, 6, 7, 8 });
            Assert.Equal(UserCommandResponseCode.Ok, command.SendSetFourCornerKeystoneCommand(keystone));
            Assert.Equal(keystone, command.SendGetFourCornerKeystoneCommand().Content);
            // The first two arguments select the point, and the get reads the same point back. The
            // last two become its horizontal and vertical address.
            Assert.Equal(UserCommandResponseCode.Ok, command.SendSetPdcaCommand(2, 3, 40, -50));
            var point = command.SendGetPdcaCommand(2, 3).Content;
            Assert.Equal((40, -50), (point.HorizontalAddress, point.VerticalAddress));

            var outOfRange = new FourCornerKeystone(new[] { 5000, 0, 0, 0, 0, 0, 0, 0 });
            // 5000 is refused with InvalidParameter, and the next get still returns the earlier
            // keystone, so a refused set changes nothing.
            Assert.Equal(UserCommandResponseCode.InvalidParameter, command.SendSetFourCornerKeystoneCommand(outOfRange));
            Assert.Equal(keystone, command.SendGetFourCornerKeystoneCommand().Content);
        }

        [Fact]
        public void FactoryGainsSetThenGetReturnsThem()
        {
            using var pj = StandInProjector.Start(Ip(6));
            var projector = new Projector(pj.Address);
            // Factory commands are sent only after a user command has opened the factory port. The
            // port is closed again at the end.
            Assert.Equal(UserCommandResponseCode.Ok, projector.UserCommand.SendSetFcmdPortOpenCommand());

            // Red, green and blue gains in constructor order, read back through the MPSS target.
            Assert.Equal(FactoryCommandResponseCode.Ok, projector.FactoryCommand.SendSetScreenColorGain(new ScreenColorAdjustGain(100, 200, 300)));
            var gain = projector.FactoryCommand.SendGetScreenColorGain(TargetScreenGain.MPSS).Content;

            Assert.Equal((100, 200, 300), (gain.Red, gain.Green, gain.Blue));
            projector.UserCommand.SendSetFcmdPortCloseCommand();
        }

        [Fact]
        public void WebApiDrawingReachesTheProjectorAsJson()
        {
            using var pj = StandInProjector.Start(Ip(7));
            var drawPattern = new Projector(pj.Address).DrawPattern;
            // The drawing area is fetched before drawing. It is fetched again after the
            // orientation changes so that the drawings turn with the panel.
            drawPattern.FetchDrawingAreaInformation();

            drawPattern.FillRectangle(new[] { new Rectangle(10, 20, 30, 40) }, Color.Red, false);
            drawPattern.Flip();

            var drawing = Assert.Single(pj.Shown);
            Assert.Equal("/v1/fill-rect", drawing.Path);
            // The body holds the colour as RGB 255,0,0, the flip flag, and each rectangle as x, y,
            // width and height.
            Assert.Equal("{\"color\":[255,0,0],\"flip\":false,\"rects\":[[10,20,30,40]]}", drawing.Json);

            // On a panel turned by 90 degrees, fixed-size ellipses turn with it as rectangles do.
            pj.Orientation = 90;
            drawPattern.FetchDrawingAreaInformation();
            // On the turned panel the 40 × 20 size is sent as 20,40, as the check on the first
            // request shows.
            drawPattern.StrokeFixedSizeRectangle(new Size(40, 20), new[] { new Point(10, 30) }, Color.Red, false);
            drawPattern.StrokeFixedSizeEllipse(new Size(40, 20), new[] { new Point(10, 30) }, Color.Red, false);
            drawPattern.FillFixedSizeRectangle(new Size(40, 20), new[] { new Point(10, 30) }, Color.Red, false);
            drawPattern.FillFixedSizeEllipse(new Size(40, 20), new[] { new Point(10, 30) }, Color.Red, false);
            Drawing[] turned = pj.Drawings.ToArray();
            // Exactly four requests are recorded, in the order they were sent.
            Assert.Equal(new[] { "/v1/stroke-rect", "/v1/stroke-ellipse", "/v1/fill-rect", "/v1/fill-ellipse" }, turned.Select(b => b.Path));
            Assert.Contains("[20,40]", turned[0].Json);
            // Each ellipse sends the same body as the matching rectangle, so fixed-size ellipses
            // are turned just as rectangles are.
            Assert.Equal(turned[0].Json, turned[1].Json);
            Assert.Equal(turned[2].Json, turned[3].Json);
        }

        [Fact]
        public void FactoryRepliesWithABadCrcOrLengthAreRejected()
        {
            // A reply to the web test pattern get (0x7887): status Ok, data 01.
            byte[] body = { 0x55, 0xCA, 9, 0, 0x87, 0x78, 0, 0, 0, 0, 0, 0x20, 1 };
            // The CRC of the body is appended with its high byte first.
            ushort crc = FactoryCommandCrc.CalcCrc16(body);
            byte[] good = body.Concat(new[] { (byte)(crc >> 8), (byte)crc }).ToArray();
            byte[] corrupted = (byte[])good.Clone();
            // Changes the last body byte from 1 to 0 but keeps the old CRC, so the check must
            // fail.
            corrupted[12] = 0;

            // A CRC run over the data plus its own appended CRC gives 0, so the whole packet can
            // be checked in one pass.
            Assert.Equal(0, FactoryCommandCrc.CalcCrc16(good));
            Assert.Equal(FactoryCommandResponseCode.Ok, Reply(good).ResponseCode);
            Assert.Equal(FactoryCommandResponseCode.MpaaInvalidPacket, Reply(corrupted).ResponseCode);
            // Dropping the last byte makes the length wrong, which also gives MpaaInvalidPacket.
            Assert.Equal(FactoryCommandResponseCode.MpaaInvalidPacket, Reply(good.Take(good.Length - 1).ToArray()).ResponseCode);
        }

        /// <summary>
        /// Sends the web test pattern get through a FactoryCommand built on CannedSocket, so reply
        /// parsing runs without a network.
        /// </summary>
        private static FactoryCommandResponse<bool?> Reply(byte[] packet)
        {
            return FactoryCommand.DebugCreateInstance(new CannedSocket(packet), new object()).SendGetWebTestPatternState();
        }

        /// <summary>Answers every factory command with the same packet.</summary>
        private sealed class CannedSocket : SocketCommunication
        {
            private readonly byte[] _reply;

            /// <summary>
            /// The base constructor gets loopback and port 0. The override below ignores the
            /// request packet and returns the stored reply.
            /// </summary>
            public CannedSocket(byte[] reply) : base(IPAddress.Loopback, 0) => _reply = reply;

            public override byte[] SendRecieveFactoryCommand(byte[] packet) => _reply;
        }
    }
}
