/*
 * Data contract for a request that draws filled rectangles. The constructor stores each rectangle
 * as four integers, the color as RGB and the flip flag, and ToJson serializes the object.
 * CopyRectangles and RectColor rebuild drawing values from those arrays on each call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
    [DataContract]
    public class RectangleRequestInformation : IJsonSerializable
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        /// <summary>
        /// Each inner array is [x, y, width, height].
        /// </summary>
        [DataMember(Name = "rects")]
        private IEnumerable<IEnumerable<int>> _rectangles;
        [DataMember(Name = "color")]
        private IEnumerable<int> _rectColor;
        [DataMember(Name = "flip")]
        private bool _flip;
        #endregion
        #region プロパティ
        /// <summary>
        /// New Rectangle values on every call; an inner array whose length is not four throws
        /// FormatException.
        /// </summary>
        public Rectangle[] CopyRectangles()
        {
            return _rectangles.Select(b => WebApiDataConverter.CollectionToRectangle(b)).ToArray();
        }
        public Color RectColor
        {
            get { return WebApiDataConverter.CollectionToColor(_rectColor); }
        }
        public bool Flip
        {
            get { return _flip; }
        }
        #endregion
        #region コンストラクタ
        public RectangleRequestInformation(IEnumerable<Rectangle> rectangles, Color color, bool flip)
        {
            // A null sequence makes Select throw ArgumentNullException, and ToArray fixes the
            // values at construction.
            _rectangles = rectangles.Select(b => WebApiDataConverter.RectangleToArray(b)).ToArray();
            _rectColor = WebApiDataConverter.ColorToArray(color);
            _flip = flip;
        }
        #endregion
        #region メソッド
        public string ToJson(bool format)
        {
            return JsonSerializer.SerializeToString(this, format);
        }
        public void ToJson(Stream stream, bool format)
        {
            if (stream == null) { throw new ArgumentNullException(nameof(stream)); }
            JsonSerializer.SerializeToStream(this, stream, format);
        }
        #endregion
    }
}
