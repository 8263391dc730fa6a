/*
 * Copies marshalable values to and from raw byte arrays with the interop marshaler. Serialize
 * sizes a buffer with Marshal.SizeOf for T. It pins the buffer so the garbage collector cannot
 * move it while the marshaler writes, and frees the pin in finally. Deserialize pins the incoming
 * array the same way and reads one T from its start.
 */
using System;
using System.Runtime.InteropServices;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// バイナリデータのシリアライズ/デシリアライズを行うUtilityクラス
    /// </summary>
    public static class DataSerializer
    {
        /// <summary>
        /// インスタンスをバイナリデータにシリアライズする
        /// </summary>
        /// <typeparam name="T">インスタンスの型</typeparam>
        /// <param name="data">シリアライズするインスタンス</param>
        /// <returns>シリアライズしたバイナリデータ</returns>
        public static byte[] Serialize<T>(T data)
        {
            if (data == null) { throw new ArgumentNullException(nameof(data)); }

            byte[] buffer = new byte[Marshal.SizeOf(typeof(T))];
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);

            try
            {
                Marshal.StructureToPtr(data, handle.AddrOfPinnedObject(), true);

                return buffer;
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// バイナリデータをインスタンスにデシリアライズする
        /// </summary>
        /// <typeparam name="T">デシリアライズ対象の型</typeparam>
        /// <param name="packet">シリアライズしたバイナリデータ</param>
        /// <returns>デシリアライズされたインスタンス</returns>
        public static T Deserialize<T>(byte[] packet)
        {
            if (packet == null) { throw new ArgumentNullException(nameof(packet)); }
            // A shorter packet would let the marshaler read past the array, so it is refused;
            // bytes after the first SizeOf(T) are ignored.
            if (packet.Length < Marshal.SizeOf(typeof(T))) { throw new ArgumentOutOfRangeException(nameof(packet)); }

            GCHandle handle = GCHandle.Alloc(packet, GCHandleType.Pinned);

            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
