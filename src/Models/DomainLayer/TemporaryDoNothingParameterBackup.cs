/*
 * Implements ITemporaryParameterBackup by storing and restoring nothing; its only effect is
 * reporting the exit restore as complete.
 */
using System.Collections.Generic;
using System.Threading;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public class TemporaryDoNothingParameterBackup : ITemporaryParameterBackup
    {
        public void RestoreParameterAtExit(ProgressReport progressReport, CancellationToken ct)
        {
            if (progressReport == null) { throw new System.ArgumentNullException(nameof(progressReport)); }
            // Jumps straight to 100 so progress tracking still finishes.
            progressReport.Update(100, "RestoreParameter完了");
            return;
        }

        public void RestoreParameterAtFinishRulerDecode()
        {
            return;
        }

        public void StoreParameter(IEnumerable<Projector> projectors)
        {
            return;
        }
    }
}
