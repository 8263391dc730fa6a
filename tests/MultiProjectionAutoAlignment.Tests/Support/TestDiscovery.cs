using System;
using System.Threading;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Properties;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests.Support
{
    /// <summary>
    /// Test helper: discovery through DetectProjector.Instance with the setting pointed at the loopback
    /// broadcast address of a test's stand-ins, restored afterwards.
    /// </summary>
    public static class TestDiscovery
    {
        /// <summary>
        /// Starts the discovery service, calls <paramref name="search"/> each second until <paramref name="found"/>
        /// holds (20 s at most), stops the service and returns whether it held.
        /// </summary>
        public static bool Run(string broadcastAddress, Action search, Func<bool> found)
        {
            string address = Settings.Default.DiscoveryAddress;
            Settings.Default.DiscoveryAddress = broadcastAddress;
            Assert.True(DetectProjector.Instance.StartService());
            try
            {
                for (int i = 0; i < 200; i++)
                {
                    if (found())
                    {
                        return true;
                    }
                    if (i % 10 == 0)
                    {
                        search();
                    }
                    Thread.Sleep(100);
                }
                return false;
            }
            finally
            {
                DetectProjector.Instance.StopService();
                Settings.Default.DiscoveryAddress = address;
            }
        }
    }
}
