/*
 * Converts System.Drawing values to and from the plain integer arrays used in the web API's JSON,
 * with one pair of methods per type. The to-array methods write fields in a fixed order. Each
 * reverse method checks the element count before reading by the same indices, throwing
 * ArgumentNullException on null and FormatException on a wrong count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
    public static class WebApiDataConverter
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        #endregion
        #region プロパティ
        #endregion
        #region コンストラクタ
        #endregion
        #region メソッド
        /// <summary>
        /// Alpha is dropped: Color.FromArgb(128, 10, 20, 30) becomes [10, 20, 30] and comes back
        /// from CollectionToColor as opaque.
        /// </summary>
        public static int[] ColorToArray(Color value)
        {
            return new int[]
            {
                value.R,
                value.G,
                value.B,
            };
        }
        public static Color CollectionToColor(IEnumerable<int> list)
        {
            if (list == null) { throw new ArgumentNullException(nameof(list)); }
            if (list.Count() != 3) { throw new FormatException(nameof(list)); }
            // Color.FromArgb throws ArgumentException if a component lies outside 0 to 255.
            return Color.FromArgb(list.ElementAt(0), list.ElementAt(1), list.ElementAt(2));
        }
        public static int[] SizeToArray(Size value)
        {
            return new[]
            {
                value.Width,
                value.Height,
            };
        }
        public static Size CollectionToSize(IEnumerable<int> list)
        {
            if (list == null) { throw new ArgumentNullException(nameof(list)); }
            if (list.Count() != 2) { throw new FormatException(nameof(list)); }
            // Index 0 is the width and index 1 the height, matching SizeToArray.
            return new Size(list.ElementAt(0), list.ElementAt(1));
        }
        public static int[] PointToArray(Point value)
        {
            return new[]
            {
                value.X,
                value.Y,
            };
        }
        public static Point CollectionToPoint(IEnumerable<int> list)
        {
            if (list == null) { throw new ArgumentNullException(nameof(list)); }
            if (list.Count() != 2) { throw new FormatException(nameof(list)); }
            return new Point(list.ElementAt(0), list.ElementAt(1));
        }
        /// <summary>
        /// The order is X, Y, Width, Height, so Rectangle(10, 20, 300, 200) gives [10, 20, 300,
        /// 200].
        /// </summary>
        public static int[] RectangleToArray(Rectangle value)
        {
            return new[]
            {
                value.X,
                value.Y,
                value.Width,
                value.Height,
            };
        }
        public static Rectangle CollectionToRectangle(IEnumerable<int> list)
        {
            if (list == null) { throw new ArgumentNullException(nameof(list)); }
            if (list.Count() != 4) { throw new FormatException(nameof(list)); }
            return new Rectangle(list.ElementAt(0), list.ElementAt(1), list.ElementAt(2), list.ElementAt(3));
        }
        /// <summary>
        /// The order is start X, start Y, end X, end Y; a null LinePoint throws
        /// ArgumentNullException.
        /// </summary>
        public static int[] LinePointToArray(LinePoint value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            return new[]
            {
                value.Start.X,
                value.Start.Y,
                value.End.X,
                value.End.Y,
            };
        }
        public static LinePoint CollectionToLinePoint(IEnumerable<int> list)
        {
            if (list == null) { throw new ArgumentNullException(nameof(list)); }
            if (list.Count() != 4) { throw new FormatException(nameof(list)); }
            // Passes the four values in stored order to LinePoint's four-integer constructor.
            return new LinePoint(list.ElementAt(0), list.ElementAt(1), list.ElementAt(2), list.ElementAt(3));
        }
        #endregion
    }
}
