/*
 * Asynchronously returns a homography Mat for one projector from camera measurements, reporting
 * progress and observing the cancellation token.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;
using OpenCvSharp;
using System.Threading;
using System.Threading.Tasks;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public interface ICalcHomographyAlgorithm
    {
        Task<Mat> Execute(Projector projector, ICamera camera, ProgressReport progressReport, CancellationToken ct);
    }
}
