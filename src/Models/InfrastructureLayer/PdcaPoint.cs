using System;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// PDC で補正する 1 点の補正値 (水平方向アドレス、垂直方向アドレス) を表します。
    /// </summary>
    public class PdcaPoint
    {
        /// <summary>
        /// 水平方向アドレス
        /// </summary>
        public int HorizontalAddress { get; }

        /// <summary>
        /// 垂直方向アドレス
        /// </summary>
        public int VerticalAddress { get; }

        /// <param name="values">応答の 2 値 (水平方向アドレス、垂直方向アドレス)</param>
        public PdcaPoint(int[] values)
        {
            if (values == null) { throw new ArgumentNullException(nameof(values)); }
            this.HorizontalAddress = values[0];
            this.VerticalAddress = values[1];
        }
    }
}
