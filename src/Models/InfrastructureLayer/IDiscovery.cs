/*
 * Sends a discovery message; the void method returns no results.
 */
namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    public interface IDiscovery
    {
        void SendDiscovery();
    }
}
