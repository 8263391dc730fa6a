using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
    /// <summary>
    /// データとともにイベント通知するクラス
    /// </summary>
    /// <typeparam name="TData">データ</typeparam>
    public class DataEventArgs<TData> : EventArgs
    {
        /// <summary>
        /// データ
        /// </summary>
        public TData Value { get; }

        /// <summary>
        /// インスタンスの初期化を行う
        /// </summary>
        /// <param name="value">データ</param>
        public DataEventArgs(TData value)
        {
            // Set once at construction; null is accepted for reference types.
            this.Value = value;
        }
    }
}
