// A plain stand-in for the networked projectors this machine lacks: the console entry point.
// Usage: mono ProjectorStandIn.exe 127.0.0.2 127.0.0.3 ...   (the Web API on port 80 needs root)
using System;
using System.Linq;
using System.Net;

namespace ProjectorStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ProjectorStandIn.exe ADDRESS [ADDRESS ...]   e.g. 127.0.0.2 127.0.0.3");
                return 1;
            }
            var projectors = args.Select(a => StandInProjector.Start(IPAddress.Parse(a))).ToArray();
            foreach (var projector in projectors)
            {
                Console.WriteLine("Stand-in projector {0} serial {1}; discovery on {2}.255:{3}", projector.Address,
                    projector.Values["PRODSN"], string.Join(".", projector.Address.GetAddressBytes().Take(3)), StandInProjector.DefaultDiscoveryPort);
            }
            Console.WriteLine("Press Enter to stop.");
            if (Console.ReadLine() == null)
            {
                // No console input (run in the background): serve until killed.
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            foreach (var projector in projectors)
            {
                projector.Dispose();
            }
            return 0;
        }
    }
}
