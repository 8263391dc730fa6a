/*
 * Groups one projector with its selection state and five settings tabs for the projection
 * controller view. The tabs are created once in the constructors and are read-only. Import
 * therefore copies another entry's tab values into these same instances, so bindings to them stay
 * attached. Projector and Checked are not copied. Changes to Checked are also announced through a
 * separate event.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProjectionControllerProjectorInfo : BindableBase
    {
        private Projector _projector;
        public Projector Projector
        {
            get { return _projector; }
            set { SetProperty(ref _projector, value); }
        }
                
        private bool _checked;

        /// <summary>
        /// Checkedプロパティが変更されたときに発生するイベント
        /// </summary>
        public event EventHandler<EventArgs> ProjectorIsCheckedPropertyChanged;

        /// <summary>
        /// IsChecked
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // The event depends on SetProperty's result, so assigning the value Checked
                // already has does not raise ProjectorIsCheckedPropertyChanged.
                if (!SetProperty(ref _checked, value))
                {
                    return;
                }

                ProjectorIsCheckedPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ProjectionControllerBasicControlTab BasicControl { get; }
        public ProjectionControllerOpticalControlTab OpticalControl { get; }
        public ProjectionControllerKeystoneControlTab KeystoneControl { get; }
        public ProjectionControllerBlendingTab Blending { get; }
        public ProjectionControllerColorSettingTab ColorSetting { get; }
        
        /// <summary>
        /// Leaves Projector null and only sets up the tabs.
        /// </summary>
        public ProjectionControllerProjectorInfo()
        {
            this.BasicControl = new ProjectionControllerBasicControlTab();
            this.OpticalControl = new ProjectionControllerOpticalControlTab();
            this.KeystoneControl = new ProjectionControllerKeystoneControlTab();
            this.Blending = new ProjectionControllerBlendingTab();
            this.ColorSetting = new ProjectionControllerColorSettingTab();
        }

        public ProjectionControllerProjectorInfo(Projector projector)
        {
            // Throws when projector is null, before any tab is created.
            this.Projector = projector ?? throw new ArgumentNullException(nameof(projector));
            this.BasicControl = new ProjectionControllerBasicControlTab();
            this.OpticalControl = new ProjectionControllerOpticalControlTab();
            this.KeystoneControl = new ProjectionControllerKeystoneControlTab();
            this.Blending = new ProjectionControllerBlendingTab();
            this.ColorSetting = new ProjectionControllerColorSettingTab();
        }

        public void Import(ProjectionControllerProjectorInfo src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            // The tabs are copied one after another, so if a later tab's Import throws, the
            // earlier tabs are already updated.
            this.BasicControl.Import(src.BasicControl);
            this.OpticalControl.Import(src.OpticalControl);
            this.KeystoneControl.Import(src.KeystoneControl);
            this.Blending.Import(src.Blending);
            this.ColorSetting.Import(src.ColorSetting);            
        }
    }
}
