/*
 * Holds one projector's optical setting, whether marginal focus is enabled, as a nullable bindable
 * value; Import copies it from another tab, and Clear resets it to null by importing a new tab.
 */
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProjectionControllerOpticalControlTab : BindableBase
    {
        private bool? _marginalFocusEnabled;
        public bool? MarginalFocusEnabled
        {
            get { return _marginalFocusEnabled; }
            set { SetProperty(ref _marginalFocusEnabled, value); }
        }

        public void Import(ProjectionControllerOpticalControlTab src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            this.MarginalFocusEnabled = src.MarginalFocusEnabled;
        }

        public void Clear()
        {
            this.Import(new ProjectionControllerOpticalControlTab());
        }
    }
}
