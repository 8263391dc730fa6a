/*
 * Holds the unsigned parameter and native context handle of a camera state event, assigned once in
 * the constructor and read-only to other code through private setters.
 */
using System;

using EdsdkLib;

using static EdsdkLib.Edsdk;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// カメラ状態変更イベントの引数
    /// </summary>
    public class EdsStateEventArgs : EventArgs
    {

        /// <summary>
        /// イベントのパラメータ
        /// </summary>
        public uint Parameter { get; private set; }
        public nint Context { get; private set; }

        public EdsStateEventArgs(uint inParameter, nint inContext)
        {
            Parameter = inParameter;
            Context = inContext;
        }
    }
}
