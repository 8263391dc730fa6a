using System;
using System.IO;
using System.Linq;
using System.Net;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using ProjectorStandIn;

namespace MultiProjectionAutoAlignment.Tests.Support
{
    /// <summary>
    /// Test helper: stand-in projectors on the given addresses and a scratch folder, shared by the tests
    /// of a class (IClassFixture); Dispose stops the stand-ins and deletes the folder.
    /// </summary>
    public abstract class StandInFixture : IDisposable
    {
        protected StandInFixture(params string[] addresses)
        {
            StandIns = addresses.Select(b => StandInProjector.Start(IPAddress.Parse(b))).ToArray();
        }

        public StandInProjector[] StandIns { get; }

        public string Folder { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// The stand-ins as the program finds them, with their Web API started (panel size read).
        /// </summary>
        public Projector[] FindProjectors()
        {
            return StandIns.Select(b =>
            {
                Projector projector = DetectProjector.Instance.SearchProjectorByIPAddress(b.Address);
                projector.FetchStartupWebApiInfo();
                return projector;
            }).ToArray();
        }

        public void Dispose()
        {
            Array.ForEach(StandIns, b => b.Dispose());
            Directory.Delete(Folder, true);
        }
    }
}
