/*
 * Returns the available cameras as an array; disposable like each camera.
 */
using System;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public interface ICameraCollectionManager : IDisposable
    {
        ICamera[] FetchCameraCollection();
    }
}
