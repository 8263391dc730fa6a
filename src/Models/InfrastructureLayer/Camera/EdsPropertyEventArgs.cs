/*
 * Holds a property ID, a numeric parameter and a native context handle for a property event, each
 * fixed once the constructor has stored it.
 */
using System;

using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class EdsPropertyEventArgs : EventArgs
    {
        public PropId PropertyId { get; private set; }
        /// <summary>
        /// Kept as the raw unsigned value; nothing here interprets it.
        /// </summary>
        public uint Param { get; private set; }
        public nint Context { get; private set; }

        public EdsPropertyEventArgs(PropId inPropertyId, uint inParam, nint inContext)
        {
            PropertyId = inPropertyId;
            Param = inParam;
            Context = inContext;
        }
    }
}
