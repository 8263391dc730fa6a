/*
 * Data contract for a request that draws a filled polygon. The constructor flattens each vertex
 * into an [x, y] pair and the color into RGB, and ToJson serializes the object. CopyPoints and
 * Color rebuild drawing values from the stored arrays.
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
    public class PolygonRequestInformation : IJsonSerializable
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        /// <summary>
        /// Vertex [x, y] pairs in the order the caller supplied them.
        /// </summary>
        [DataMember(Name = "points")]
        private IEnumerable<IEnumerable<int>> _points;
        [DataMember(Name = "color")]
        private IEnumerable<int> _color;
        [DataMember(Name = "flip")]
        private bool _flip;
        #endregion
        #region プロパティ
        /// <summary>
        /// Returns a new array of new points on each call; a pair whose length is not two throws
        /// FormatException.
        /// </summary>
        public Point[] CopyPoints()
        {
            return _points.Select(b => WebApiDataConverter.CollectionToPoint(b)).ToArray();
        }
        public Color Color
        {
            get { return WebApiDataConverter.CollectionToColor(_color); }
        }
        public bool Flip
        {
            get { return _flip; }
        }
        #endregion
        #region コンストラクタ
        public PolygonRequestInformation(IEnumerable<Point> points, Color color, bool flip)
        {
            if (points == null) { throw new ArgumentNullException(nameof(points)); }
            // ToArray copies the values now, so later changes to the caller's sequence are not
            // sent.
            _points = points.Select(b => WebApiDataConverter.PointToArray(b)).ToArray();
            _color = WebApiDataConverter.ColorToArray(color);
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
