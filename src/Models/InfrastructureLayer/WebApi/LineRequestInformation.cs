/*
 * Data contract for a request that draws line segments. The constructor flattens each LinePoint
 * into four integers and the color into RGB, and ToJson serializes the object. The accessors
 * rebuild LinePoint and Color values from the stored arrays.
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
    public class LineRequestInformation : IJsonSerializable
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        /// <summary>
        /// Each inner array is [startX, startY, endX, endY], as LinePointToArray writes it.
        /// </summary>
        [DataMember(Name = "lines")]
        private IEnumerable<IEnumerable<int>> _lineList;
        [DataMember(Name = "color")]
        private IEnumerable<int> _lineColor;
        [DataMember(Name = "flip")]
        private bool _flip;
        #endregion
        #region プロパティ
        /// <summary>
        /// Builds new LinePoint objects on every call; an inner array whose length is not four
        /// throws FormatException.
        /// </summary>
        public LinePoint[] CopyLineList()
        {
            return _lineList.Select(b => WebApiDataConverter.CollectionToLinePoint(b)).ToArray();
        }
        public Color LineColor
        {
            // Alpha is not stored, so the color read back is fully opaque.
            get { return WebApiDataConverter.CollectionToColor(_lineColor); }
        }
        public bool Flip
        {
            get { return _flip; }
        }
        #endregion
        #region コンストラクタ
        public LineRequestInformation(IEnumerable<LinePoint> lines, Color color, bool flip)
        {
            if (lines == null) { throw new ArgumentNullException(nameof(lines)); }
            // ToArray fixes the values now, so later changes to the caller's sequence are not
            // sent; a null element throws ArgumentNullException.
            _lineList = lines.Select(b => WebApiDataConverter.LinePointToArray(b)).ToArray();
            _lineColor = WebApiDataConverter.ColorToArray(color);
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
