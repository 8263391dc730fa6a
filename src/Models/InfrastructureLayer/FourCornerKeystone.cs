/*
 * Holds the eight corner offsets of a four-corner keystone setting as bindable properties that
 * notify through SetProperty. The array constructor and Import fill them in one fixed order:
 * top-left, top-right, bottom-right, bottom-left, with x before y. Equality compares all eight
 * values, and the hash is built from the same eight, so equal objects hash equally. Because the
 * properties are settable, changing one while the object is a dictionary key or is held in a hash
 * set makes it unfindable there. ToString gives a culture-independent summary.
 */
using System;
using System.Globalization;
using MultiProjectionAutoAlignment.MVVMUtilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 4点補正設定 (4CNR) の値を表します。左上、右上、右下、左下の順に x, y を持ちます。
    /// </summary>
    public class FourCornerKeystone : BindableBase, IEquatable<FourCornerKeystone>
    {
        #region プロパティ

        /// <summary>
        /// Each backing field is changed only through SetProperty, so bindings see every change.
        /// </summary>
        private int _topLeftX;
        public int TopLeftX { get { return _topLeftX; } set { SetProperty(ref _topLeftX, value); } }

        private int _topLeftY;
        public int TopLeftY { get { return _topLeftY; } set { SetProperty(ref _topLeftY, value); } }

        private int _topRightX;
        public int TopRightX { get { return _topRightX; } set { SetProperty(ref _topRightX, value); } }

        private int _topRightY;
        public int TopRightY { get { return _topRightY; } set { SetProperty(ref _topRightY, value); } }

        private int _bottomRightX;
        public int BottomRightX { get { return _bottomRightX; } set { SetProperty(ref _bottomRightX, value); } }

        private int _bottomRightY;
        public int BottomRightY { get { return _bottomRightY; } set { SetProperty(ref _bottomRightY, value); } }

        private int _bottomLeftX;
        public int BottomLeftX { get { return _bottomLeftX; } set { SetProperty(ref _bottomLeftX, value); } }

        private int _bottomLeftY;
        public int BottomLeftY { get { return _bottomLeftY; } set { SetProperty(ref _bottomLeftY, value); } }

        /// <summary>
        /// 補正なし (全て 0) の値を返します。呼び出すたびに新しいインスタンスです。
        /// </summary>
        public static FourCornerKeystone Origin
        {
            // A new instance on every call, so a caller can modify it without affecting anyone
            // else.
            get { return new FourCornerKeystone(); }
        }

        #endregion

        #region コンストラクター

        /// <summary>
        /// All eight values stay 0, as in Origin.
        /// </summary>
        public FourCornerKeystone()
        {
        }

        /// <param name="values">左上 x, y、右上 x, y、右下 x, y、左下 x, y の 8 値</param>
        public FourCornerKeystone(int[] values)
        {
            if (values == null) { throw new ArgumentNullException(nameof(values)); }
            // Exactly eight values are required; for example, 1 to 8 in order gives TL(1,2)
            // TR(3,4) BR(5,6) BL(7,8).
            if (values.Length != 8) { throw new ArgumentOutOfRangeException(nameof(values)); }
            this.TopLeftX = values[0];
            this.TopLeftY = values[1];
            this.TopRightX = values[2];
            this.TopRightY = values[3];
            this.BottomRightX = values[4];
            this.BottomRightY = values[5];
            this.BottomLeftX = values[6];
            this.BottomLeftY = values[7];
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 他のオブジェクトの値を取り込みます。変わった値ごとに変更通知します。
        /// </summary>
        public void Import(FourCornerKeystone src)
        {
            if (src == null) { throw new ArgumentNullException(nameof(src)); }
            // Values are assigned one by one, so a listener can observe a mix of old and new
            // values between notifications.
            this.TopLeftX = src.TopLeftX;
            this.TopLeftY = src.TopLeftY;
            this.TopRightX = src.TopRightX;
            this.TopRightY = src.TopRightY;
            this.BottomRightX = src.BottomRightX;
            this.BottomRightY = src.BottomRightY;
            this.BottomLeftX = src.BottomLeftX;
            this.BottomLeftY = src.BottomLeftY;
        }

        public bool Equals(FourCornerKeystone other)
        {
            // Returns false for null, and through the object overload for any object that is not a
            // FourCornerKeystone.
            return other != null
                && this.TopLeftX == other.TopLeftX && this.TopLeftY == other.TopLeftY
                && this.TopRightX == other.TopRightX && this.TopRightY == other.TopRightY
                && this.BottomRightX == other.BottomRightX && this.BottomRightY == other.BottomRightY
                && this.BottomLeftX == other.BottomLeftX && this.BottomLeftY == other.BottomLeftY;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as FourCornerKeystone);
        }

        public override int GetHashCode()
        {
            // The top corners are weighted 31^4 down to 31 and the bottom corners 31^3 down to 1,
            // and the two sums are added. For example, TopLeftY = 1 alone gives 29791, as does
            // BottomRightX = 1 alone.
            return (((this.TopLeftX * 31 + this.TopLeftY) * 31 + this.TopRightX) * 31 + this.TopRightY) * 31
                + ((this.BottomRightX * 31 + this.BottomRightY) * 31 + this.BottomLeftX) * 31 + this.BottomLeftY;
        }

        public override string ToString()
        {
            // Invariant culture keeps the text the same on every machine, for example TL(0,0)
            // TR(-5,3) BR(0,0) BL(2,-1).
            return string.Format(CultureInfo.InvariantCulture, "TL({0},{1}) TR({2},{3}) BR({4},{5}) BL({6},{7})",
                this.TopLeftX, this.TopLeftY, this.TopRightX, this.TopRightY,
                this.BottomRightX, this.BottomRightY, this.BottomLeftX, this.BottomLeftY);
        }

        #endregion
    }
}
