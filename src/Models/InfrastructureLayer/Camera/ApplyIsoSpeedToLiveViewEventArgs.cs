/*
 * Carries an integer ISO value to live-view event handlers; only the constructor sets it, so
 * handlers can only read it.
 */
using System;
using EdsdkLib;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class ApplyIsoSpeedToLiveViewEventArgs : EventArgs
    {
        public int IsoValue { get; private set; }
        public ApplyIsoSpeedToLiveViewEventArgs(int isoValue)
        {
            IsoValue = isoValue;
        }
    }
}
