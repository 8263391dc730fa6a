/*
 * Mutable fraction of two ints, kept reduced with a positive denominator. The constructor and
 * every Add and Subtract end in Reduce, which divides both parts by their greatest common divisor.
 * Equal values therefore always hold equal fields, which GetHashCode relies on. Equality and
 * ordering cross-multiply in TryCompareTo. The + and - operators work on a copy, while Add,
 * Subtract and Clear change the instance and return it for chaining.
 */
using System;
using System.Globalization;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// 有理数を扱うクラス
    /// </summary>
    [Serializable]
    public class Rational : ICloneable, IComparable
    {
        /// <summary>
        /// 分子
        /// </summary>
        public int Numerator { get; private set; }

        /// <summary>
        /// 分母
        /// </summary>
        public int Denominator { get; private set; }

        /// <summary>
        /// 有理数の初期化を行う
        /// </summary>
        public Rational() : this(0, 1) { }

        /// <summary>
        /// 有理数の初期化を行う
        /// </summary>
        /// <param name="numerator">分子</param>
        /// <param name="denominator">分母</param>
        public Rational(int numerator, int denominator)
        {
            // Zero and negative denominators are refused, so only the numerator carries the sign;
            // minus one half must be passed as (-1, 2).
            if (denominator <= 0) { throw new ArgumentOutOfRangeException(nameof(denominator)); }

            this.Numerator = numerator;
            this.Denominator = denominator;
            // Reduce brings the pair to lowest terms, e.g. (6, 4) becomes 3/2 and (0, 5) becomes
            // 0/1.
            this.Reduce();
        }

        /// <summary>
        /// 有理数の初期化を行う
        /// </summary>
        /// <param name="rational">コピー元の有理数</param>
        public Rational(Rational rational)
        {
            if (rational == null) { throw new ArgumentNullException(nameof(rational)); }

            // Copies the fields without reducing, since the source already holds them in lowest
            // terms.
            this.Numerator = rational.Numerator;
            this.Denominator = rational.Denominator;
        }

        /// <summary>
        /// ==演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>等価比較結果</returns>
        public static bool operator ==(Rational v1, Rational v2)
        {
            // Two nulls are equal and null never equals a Rational; otherwise Equals decides by
            // value.
            if (v1 is null) { return v2 is null; }

            return v1.Equals(v2);
        }

        /// <summary>
        /// !=演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>非等価比較結果</returns>
        public static bool operator !=(Rational v1, Rational v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// &lt;演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>第１オペランドが第２オペランドが小さいかの比較</returns>
        public static bool operator <(Rational v1, Rational v2)
        {
            // Unlike ==, the ordering operators reject null operands.
            if (v1 is null) { throw new ArgumentNullException(nameof(v1)); }
            if (v2 is null) { throw new ArgumentNullException(nameof(v2)); }

            return v1.CompareTo(v2) < 0;
        }

        /// <summary>
        /// &lt;=演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>第１オペランドが第２オペランドが小さいor等しいかの比較</returns>
        public static bool operator <=(Rational v1, Rational v2)
        {
            if (v1 is null) { throw new ArgumentNullException(nameof(v1)); }
            if (v2 is null) { throw new ArgumentNullException(nameof(v2)); }

            return v1.CompareTo(v2) <= 0;

        }

        /// <summary>
        /// &gt;演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>第１オペランドが第２オペランドが大きいかの比較</returns>
        public static bool operator >(Rational v1, Rational v2)
        {
            if (v1 is null) { throw new ArgumentNullException(nameof(v1)); }
            if (v2 is null) { throw new ArgumentNullException(nameof(v2)); }

            return v1.CompareTo(v2) > 0;
        }

        /// <summary>
        /// &gt;=演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>第１オペランドが第２オペランドが大きいor等しいかの比較</returns>
        public static bool operator >=(Rational v1, Rational v2)
        {
            if (v1 is null) { throw new ArgumentNullException(nameof(v1)); }
            if (v2 is null) { throw new ArgumentNullException(nameof(v2)); }

            return v1.CompareTo(v2) >= 0;
        }

        /// <summary>
        /// +演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>加算された有理数</returns>
        public static Rational operator +(Rational v1, Rational v2)
        {
            if (v1 is null) { throw new ArgumentNullException(nameof(v1)); }
            if (v2 is null) { throw new ArgumentNullException(nameof(v2)); }

            // Working on a copy leaves both operands unchanged, whereas calling Add on v1 itself
            // would modify it.
            var result = new Rational(v1);
            result.Add(v2);

            return result;
        }

        /// <summary>
        /// -演算子
        /// </summary>
        /// <param name="v1">第１オペランド</param>
        /// <param name="v2">第２オペランド</param>
        /// <returns>減算された有理数</returns>
        public static Rational operator -(Rational v1, Rational v2)
        {
            if (v1 is null) { throw new ArgumentNullException(nameof(v1)); }
            if (v2 is null) { throw new ArgumentNullException(nameof(v2)); }

            var result = new Rational(v1);
            result.Subtract(v2);

            return result;
        }

        /// <summary>
        /// 有理数を浮動小数点数に変換して返す
        /// </summary>
        /// <returns>変換された浮動小数点数</returns>
        public double ToDouble()
        {
            // The cast makes this a floating-point division, so 1/3 gives 0.333… instead of
            // integer 0.
            return (double)this.Numerator / this.Denominator;
        }

        /// <summary>
        /// この有理数のストリング表現を返す
        /// </summary>
        /// <returns>有理数を表すストリング</returns>
        public override string ToString()
        {
            // Produces Numerator/Denominator, e.g. -3/2 for minus one and a half.
            return string.Format(CultureInfo.CurrentCulture,
                "{0}/{1}", this.Numerator, this.Denominator);
        }

        /// <summary>
        /// この有理数の分母、分子、浮動小数点数を0にクリアする
        /// </summary>
        /// <returns>有理数</returns>
        public Rational Clear()
        {
            this.Numerator = 0;
            // 0/1 is the reduced form of zero, the same pair Reduce produces for any zero
            // numerator.
            this.Denominator = 1;
            return this;
        }

        /// <summary>
        /// このインスタンスと同じ値を持つインスタンスを複製する
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Returns a separate instance, so later Add or Subtract on the clone does not touch
            // this one.
            return new Rational(this);
        }

        /// <summary>
        /// この有理数の等価比較を行う
        /// </summary>
        /// <param name="obj">比較対象</param>
        /// <returns>等価比較結果</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a Rational, including null, counts as not equal rather than as
            // an error.
            if (!TryCompareTo(obj, out int cmp))
            {
                return false;
            }

            return cmp == 0;
        }

        /// <summary>
        /// この有理数のハッシュ コードを返す
        /// </summary>
        /// <returns>この有理数のハッシュ コード</returns>
        public override int GetHashCode()
        {
            // Because values are always reduced, equal fractions have identical fields and so the
            // same hash; 2/4 and 1/2 are both stored as 1/2.
            return this.Numerator ^ this.Denominator;
        }

        /// <summary>
        /// この有理数と指定したオブジェクトを比較し、
        /// この有理数の並べ替え順序指定したオブジェクトが前に来るか、
        /// 後に来るか、あるいは同じ位置にあるかを示す整数を返す
        /// </summary>
        /// <param name="obj">比較対象</param>
        /// <param name="cmp">オブジェクトを比較した結果</param>
        /// <returns>正常なら真</returns>
        private bool TryCompareTo(object obj, out int cmp)
        {
            if (obj is Rational rational)
            {
                // With the same denominator the numerators alone decide, which skips the
                // multiplications.
                if (this.Denominator == rational.Denominator)
                {
                    cmp = this.Numerator.CompareTo(rational.Numerator);
                }
                else
                {
                    // Cross-multiplying keeps the order because both denominators are positive:
                    // 1/3 against 1/2 compares 1×2 = 2 with 1×3 = 3, giving a negative result.
                    // Both products must fit in an int for the result to mean anything.
                    int v1 = this.Numerator * rational.Denominator;
                    int v2 = rational.Numerator * this.Denominator;
                    cmp = v1.CompareTo(v2);
                }

                return true;
            }

            cmp = 0;
            return false;
        }

        /// <summary>
        /// この有理数と指定したオブジェクトを比較し、
        /// この有理数の並べ替え順序指定したオブジェクトが前に来るか、
        /// 後に来るか、あるいは同じ位置にあるかを示す整数を返す
        /// </summary>
        /// <param name="obj">比較対象</param>
        /// <returns>オブジェクトを比較した結果</returns>
        public int CompareTo(object obj)
        {
            if (!TryCompareTo(obj, out int cmp))
            {
                // CompareTo, unlike Equals, throws for null or any non-Rational.
                throw new ArgumentOutOfRangeException(nameof(obj));
            }

            return cmp;
        }

        /// <summary>
        /// 有理数が既約分数となるように約分する
        /// </summary>
        private void Reduce()
        {
            // Gcd ignores the numerator's sign and the denominator is positive, so the divisor is
            // at least 1 and the denominator stays above zero after dividing.
            int gcd = Rational.Gcd(this.Numerator, this.Denominator);

            // 約分
            this.Numerator /= gcd;
            this.Denominator /= gcd;
        }

        /// <summary>
        /// 最大公約数を求める
        /// </summary>
        /// <param name="v1">計算に用いる値</param>
        /// <param name="v2">計算に用いる値</param>
        /// <returns>最大公約数</returns>
        private static int Gcd(int v1, int v2)
        {
            // Only v1 needs its sign removed, because v2 is always a positive denominator in this
            // class.
            if (v1 < 0) { v1 *= -1; }

            // With a zero numerator the swap moves the denominator into v1, so Gcd(0, 5) returns 5
            // and 0/5 reduces to 0/1.
            if (v1 < v2)
            {
                int temp = v1;
                v1 = v2;
                v2 = temp;
            }

            // Euclid's algorithm: Gcd(6, 4) steps 6 % 4 = 2, then 4 % 2 = 0, and returns 2.
            while (v2 != 0)
            {
                int temp = v1 % v2;
                v1 = v2;
                v2 = temp;
            }

            return v1;
        }

        /// <summary>
        /// この有理数を加算する
        /// </summary>
        /// <param name="rational">加算する有理数</param>
        /// <returns>加算された有理数</returns>
        public Rational Add(Rational rational)
        {
            if (rational == null) { throw new ArgumentNullException(nameof(rational)); }

            // The argument's denominator needs no check, because every Rational already keeps it
            // positive.
            this.InternalAdd(rational.Numerator, rational.Denominator);
            return this;
        }

        /// <summary>
        /// この有理数を加算する
        /// </summary>
        /// <param name="numerator">加算する有理数の分子</param>
        /// <param name="denominator">加算する有理数の分母</param>
        /// <returns>加算された有理数</returns>
        public Rational Add(int numerator, int denominator)
        {
            // Raw denominators are checked so a zero or negative value cannot break the
            // positive-denominator rule.
            if (denominator <= 0) { throw new ArgumentOutOfRangeException(nameof(denominator)); }

            this.InternalAdd(numerator, denominator);
            return this;
        }

        /// <summary>
        /// この有理数を減算する
        /// </summary>
        /// <param name="rational">減算する有理数</param>
        /// <returns>減算された有理数</returns>
        public Rational Subtract(Rational rational)
        {
            if (rational == null) { throw new ArgumentNullException(nameof(rational)); }

            this.InternalSubtract(rational.Numerator, rational.Denominator);
            return this;
        }

        /// <summary>
        /// この有理数を減算する
        /// </summary>
        /// <param name="numerator">減算する有理数の分子</param>
        /// <param name="denominator">減算する有理数の分母</param>
        /// <returns></returns>
        public Rational Subtract(int numerator, int denominator)
        {
            if (denominator <= 0) { throw new ArgumentOutOfRangeException(nameof(denominator)); }

            this.InternalSubtract(numerator, denominator);
            return this;
        }

        /// <summary>
        /// この有理数を内部的に加算する
        /// </summary>
        /// <param name="numerator">加算する有理数の分子</param>
        /// <param name="denominator">加算する有理数の分母</param>
        private void InternalAdd(int numerator, int denominator)
        {
            if (this.Denominator == denominator)
            {
                // With equal denominators only the numerators add: 1/4 + 1/4 gives 2/4, which
                // Reduce makes 1/2.
                this.Numerator += numerator;
            }
            else
            {
                // Denominator is multiplied last because the next line still needs its old value:
                // 1/2 + 1/3 becomes (1×3 + 1×2)/(2×3) = 5/6. These products must fit in an int.
                this.Numerator *= denominator;
                this.Numerator += numerator * this.Denominator;
                this.Denominator *= denominator;
            }

            this.Reduce();
        }

        /// <summary>
        /// この有理数を内部的に減算する
        /// </summary>
        /// <param name="numerator">減算する有理数の分子</param>
        /// <param name="denominator">減算する有理数の分母</param>
        private void InternalSubtract(int numerator, int denominator)
        {
            // Equal denominators subtract numerators directly: 3/4 - 1/4 gives 2/4, reduced to
            // 1/2.
            if (this.Denominator == denominator)
            {
                this.Numerator -= numerator;
            }
            else
            {
                // Same order as addition: 1/2 - 3/4 becomes (1×4 - 3×2)/(2×4) = -2/8, which Reduce
                // turns into -1/4.
                this.Numerator *= denominator;
                this.Numerator -= numerator * this.Denominator;
                this.Denominator *= denominator;
            }

            this.Reduce();
        }
    }
}
