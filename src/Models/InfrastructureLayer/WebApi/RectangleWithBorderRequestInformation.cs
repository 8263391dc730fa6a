/*
 * Data contract for a request that draws filled rectangles with a border. The constructor stores
 * each rectangle as [x, y, width, height], the fill and border colors as RGB arrays, the border
 * thickness and the flip flag, and ToJson serializes the object. The getters rebuild Rectangle and
 * Color values from the stored arrays on each call, so callers get fresh copies.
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
    public class RectangleWithBorderRequestInformation : IJsonSerializable
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        [DataMember(Name = "rects")]
        private IEnumerable<IEnumerable<int>> _rectangles;
        [DataMember(Name = "color")]
        private IEnumerable<int> _rectColor;
        /// <summary>
        /// The JSON key boarder_w carries the border thickness exactly as given, with no range
        /// check.
        /// </summary>
        [DataMember(Name = "boarder_w")]
        private int _borderThickness;
        /// <summary>
        /// The border color, kept apart from the fill color stored under color.
        /// </summary>
        [DataMember(Name = "boarder_color")]
        private IEnumerable<int> _borderColor;
        [DataMember(Name = "flip")]
        private bool _flip;
        #endregion
        #region プロパティ
        /// <summary>
        /// An inner array whose length is not four throws FormatException.
        /// </summary>
        public Rectangle[] CopyRectangles()
        {
            return _rectangles.Select(b => WebApiDataConverter.CollectionToRectangle(b)).ToArray();
        }
        public Color RectColor
        {
            get { return WebApiDataConverter.CollectionToColor(_rectColor); }
        }
        public int BorderThickness
        {
            get { return _borderThickness; }
        }
        public Color BorderColor
        {
            get { return WebApiDataConverter.CollectionToColor(_borderColor); }
        }
        public bool Flip
        {
            get { return _flip; }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// The argument order is fill color, thickness, border color; swapping the two colors still
        /// compiles but draws them the other way round.
        /// </summary>
        public RectangleWithBorderRequestInformation(IEnumerable<Rectangle> rectangles, Color color, int borderThickness, Color borderColor, bool flip)
        {
            if (rectangles == null) { throw new ArgumentNullException(nameof(rectangles)); }
            // ToArray fixes the values at construction, so later changes to the caller's sequence
            // are not sent.
            _rectangles = rectangles.Select(b => WebApiDataConverter.RectangleToArray(b)).ToArray();
            _rectColor = WebApiDataConverter.ColorToArray(color);
            _borderColor = WebApiDataConverter.ColorToArray(borderColor);
            _borderThickness = borderThickness;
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
