/*
 * Holds two native handle values for an object event, fixed at construction because both setters
 * are private.
 */
using System;

using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class EdsObjectEventArgs : EventArgs
    {
        public nint Ref { get; private set; }
        public nint Context  { get; private set; }

        public EdsObjectEventArgs(nint inRef, nint inContext)
        {
            Ref = inRef;
            Context = inContext;
        }
    }
}
