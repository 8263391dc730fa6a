/*
 * Builds the set of projection controller objects from one dialog helper, rejecting a null helper.
 * The five managers all receive the same lock object created here, along with the same dialog
 * helper. The detector is the process-wide DetectProjector.Instance, not a new one. Every property
 * is assigned only in the constructor.
 */
using System;
using MultiProjectionAutoAlignment.ViewModelUtilities;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// ProjectionController必要なクラスのインスタンス取得
    /// </summary>
    public class ProjectionControllerContext
    {
        public ProjectionControllerContext(IDialogHelper dialogHelper)
        {
            if (dialogHelper == null)
            {
                throw new ArgumentNullException(nameof(dialogHelper));
            }

            // One lock object is created per context. Each manager built below gets this same
            // instance, so managers belonging to different contexts receive different lock
            // objects.
            _projectionControllerManagerMutex = new object();

            DetectProjector = DetectProjector.Instance;

            BasicControlManager = new ProjectionControllerBasicControlManager(_projectionControllerManagerMutex, dialogHelper);
            BlendingManager = new ProjectionControllerBlendingManager(_projectionControllerManagerMutex, dialogHelper);
            ColorSettingManager = new ProjectionControllerColorSettingManager(_projectionControllerManagerMutex, dialogHelper);
            KeystoneControlManager = new ProjectionControllerKeystoneControlManager(_projectionControllerManagerMutex, dialogHelper);
            OpticalControlManager = new ProjectionControllerOpticalControlManager(_projectionControllerManagerMutex, dialogHelper);
        }

        /// <summary>
        /// The private setters are used only by the constructor, so these references stay fixed for
        /// the context's lifetime.
        /// </summary>
        public DetectProjector DetectProjector { get; private set; }
        public ProjectionControllerBasicControlManager BasicControlManager { get; private set; }
        public ProjectionControllerBlendingManager BlendingManager { get; private set; }
        public ProjectionControllerColorSettingManager ColorSettingManager { get; private set; }
        public ProjectionControllerKeystoneControlManager KeystoneControlManager { get; private set; }
        public ProjectionControllerOpticalControlManager OpticalControlManager { get; private set; }

        private readonly object _projectionControllerManagerMutex;
    }
}
