using System;
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// double型の変数の比較を許容誤差を加味して行うComparerクラス
    /// </summary>
    public class DoubleEqualityComparer : EqualityComparer<double>
    {
        /// <summary>
        /// 許容誤差
        /// </summary>
        public double Tolerance { get { return _tolerance; } }
        private double _tolerance;

        /// <summary>
        /// インスタンスの初期化を行う
        /// </summary>
        /// <param name="tolerance">許容誤差</param>
        public DoubleEqualityComparer(double tolerance)
        {
            // A tolerance of zero means exact comparison.
            if (tolerance < 0) { throw new ArgumentOutOfRangeException(nameof(tolerance)); }

            this._tolerance = tolerance;
        }

        /// <summary>
        /// 2つの double 値が等しいかどうかを判断します
        /// </summary>
        /// <param name="x">第１の double 比較対象</param>
        /// <param name="y">第２の double 比較対象</param>
        /// <returns>x と y の絶対値の差が許容誤差の範囲内であれば true、それ以外は false</returns>
        public override bool Equals(double x, double y)
        {
            // The bound is inclusive: with tolerance 0.01, 1.0 and 1.005 compare equal. NaN never
            // equals anything, itself included, because every comparison with NaN is false.
            return Math.Abs(x - y) <= _tolerance;
        }

        /// <summary>
        /// double の等価比較の許容誤差を差し引いた現在のインスタンスのハッシュ コード
        /// </summary>
        /// <param name="obj">ハッシュコードを計算する対象の instance </param>
        /// <returns>指定したオブジェクトのハッシュコード</returns>
        public override int GetHashCode(double obj)
        {
            // Values within the tolerance of each other are equal, and such equality does not
            // carry over from one pair to the next, so every value gets the same hash code and
            // hashed collections decide by Equals.
            return 0;
        }
    }
}
