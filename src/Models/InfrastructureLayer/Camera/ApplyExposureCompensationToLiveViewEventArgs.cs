/*
 * Carries an exposure compensation value, as a Rational, to live-view event handlers; only the
 * constructor sets it, so handlers can only read it.
 */
using System;
using EdsdkLib;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class ApplyExposureCompensationToLiveViewEventArgs : EventArgs
    {
        public Rational ExposureCompensation { get; private set; }
        public ApplyExposureCompensationToLiveViewEventArgs(Rational exposureCompensation)
        {
            ExposureCompensation = exposureCompensation;
        }
    }
}
