using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 4点の値を保持します。座標値などを保持することを想定しています。
    /// </summary>
    /// <typeparam name="TType">4点の値の型。</typeparam>
    public class FourPoints<TType>
    {
        private readonly TType _topLeft;

        private readonly TType _topRight;

        private readonly TType _bottomRight;

        private readonly TType _bottomLeft;

        /// <summary>
        /// 左上の値を取得します。
        /// </summary>
        public TType TopLeft
        {
            get { return this._topLeft; }
        }

        /// <summary>
        /// 右上の値を取得します。
        /// </summary>
        public TType TopRight
        {
            get { return this._topRight; }
        }

        /// <summary>
        /// 右下の値を取得します。
        /// </summary>
        public TType BottomRight
        {
            get { return this._bottomRight; }
        }

        /// <summary>
        /// 左下の値を取得します。
        /// </summary>
        public TType BottomLeft
        {
            get { return this._bottomLeft; }
        }

        /// <summary>
        /// <see cref="FourPoints{TType}()"/> のインスタンスを初期化します。
        /// </summary>
        public FourPoints()
        {
            this._topLeft = default(TType);
            this._topRight = default(TType);
            this._bottomRight = default(TType);
            this._bottomLeft = default(TType);
        }

        /// <summary>
        /// <see cref="FourPoints{TType}(TType, TType, TType, TType)"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="topLeft">左上の値。</param>
        /// <param name="topRight">右上の値。</param>
        /// <param name="bottomRight">右下の値。</param>
        /// <param name="bottomLeft">左下の値。</param>
        public FourPoints(TType topLeft, TType topRight, TType bottomRight, TType bottomLeft)
        {
            this._topLeft = topLeft;
            this._topRight = topRight;
            this._bottomRight = bottomRight;
            this._bottomLeft = bottomLeft;
        }

        /// <summary>
        /// <see cref="FourPoints{TType}(IEnumerable{TType})"/> のインスタンスを初期化します。 <paramref name="points"/> の各要素は左上, 右上, 右下, 左下の順に並べられているものとします。
        /// </summary>
        /// <param name="points">複数の値。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="points"/> が <see langword="null"/> なら。</exception>
        /// <exception cref="System.FormatException"><paramref name="points"/> の要素数が4つでなければ。</exception>
        /// <seealso cref="FourPoints{TType}(TType, TType, TType, TType)"/>
        public FourPoints(IEnumerable<TType> points)
        {
            // Count and ElementAt may enumerate a lazy sequence several times, so a sequence that
            // changes between passes can give mixed values.
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            // Exactly four values are required, in the order top left, top right, bottom right,
            // bottom left; any other count throws FormatException rather than ArgumentException.
            if (points.Count() != 4)
            {
                throw new FormatException(nameof(points));
            }

            // The corners take the positions of the sequence in order, so the caller must supply
            // them clockwise from the top left.
            this._topLeft = points.ElementAt(0);
            this._topRight = points.ElementAt(1);
            this._bottomRight = points.ElementAt(2);
            this._bottomLeft = points.ElementAt(3);
        }

        /// <summary>
        /// <see cref="FourPoints{TType}(FourPoints{TType})"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="src">コピー元となる <see cref="FourPoints{TType}"/> のインスタンス。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="src"/> が <see langword="null"/> なら。</exception>
        public FourPoints(FourPoints<TType> src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            // Only the four values are copied; for reference types both instances share the same
            // objects.
            this._topLeft = src.TopLeft;
            this._topRight = src.TopRight;
            this._bottomRight = src.BottomRight;
            this._bottomLeft = src.BottomLeft;
        }

        /// <summary>
        /// 現在のインスタンスの文字列表現を返します。
        /// </summary>
        /// <returns>現在のインスタンスの文字列表現。</returns>
        public override string ToString()
        {
            return this.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 指定した書式情報を使用して、現在のインスタンスの文字列表現を返します。
        /// </summary>
        /// <param name="provider">文字列の書式指定に使用する書式情報。</param>
        /// <returns>現在のインスタンスの文字列表現。</returns>
        public string ToString(IFormatProvider provider)
        {
            // Each value is formatted through the given provider, so numbers inside the values
            // follow that culture.
            return string.Format(provider, "TopLeft={0} TopRight={1} BottomRight={2} BottomLeft={3}", TopLeft, TopRight, BottomRight, BottomLeft);
        }

        /// <summary>
        /// 現在インスタンスのコピーを生成します。
        /// </summary>
        /// <returns>現在インスタンスのコピー。</returns>
        public FourPoints<TType> Copy()
        {
            // Same sharing as the copy constructor: reference-type values are not cloned.
            return new FourPoints<TType>(this);
        }

        /// <summary>
        /// 各要素を配列化します。
        /// </summary>
        /// <returns>要素の順番が 左上, 右上, 右下, 左下 の4要素の配列。</returns>
        public TType[] ToArray()
        {
            // Clockwise order matching the sequence constructor, so ToArray output can be passed
            // straight back to it.
            return new[] { this.TopLeft, this.TopRight, this.BottomRight, this.BottomLeft };
        }
    }
}
