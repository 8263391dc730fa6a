/*
 * Data contract for a request that draws four corner markers. The constructor stores the corners
 * as [x, y] pairs in top-left, top-right, bottom-right, bottom-left order, the three colors as RGB
 * arrays and the selected corner as an int, and ToJson serializes the object. The getters turn the
 * stored arrays back into a FourPoints<Point>, Color values and the SelectedMarkerPosition enum,
 * building new values on each read.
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
    public class MarkerRequestInformation : IJsonSerializable
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        /// <summary>
        /// Four [x, y] pairs in clockwise order from the top-left; MarkerPosition reads them back
        /// by the same indices.
        /// </summary>
        [DataMember(Name = "points")]
        private IEnumerable<IEnumerable<int>> _markerCoordinates;
        /// <summary>
        /// The JSON key marker_width carries the thickness argument, not the length.
        /// </summary>
        [DataMember(Name = "marker_width")]
        private readonly int _markerThickness;
        [DataMember(Name = "marker_length")]
        private readonly int _markerLength;
        [DataMember(Name = "marker_color")]
        private readonly IEnumerable<int> _markerColor;
        [DataMember(Name = "active_marker_color")]
        private readonly IEnumerable<int> _activeMarkerColor;
        /// <summary>
        /// The key color holds the border color, which comes from the constructor's lineColor
        /// argument.
        /// </summary>
        [DataMember(Name = "color")]
        private readonly IEnumerable<int> _borderColor;
        /// <summary>
        /// The enum is sent as its integer value.
        /// </summary>
        [DataMember(Name = "selected_marker")]
        private readonly int _selectPosition;
        #endregion
        #region プロパティ
        public FourPoints<Point> MarkerPosition
        {
            get
            {
                // Fewer than four pairs make ElementAt throw ArgumentOutOfRangeException, and a
                // pair whose length is not two makes CollectionToPoint throw FormatException.
                return new FourPoints<Point>(
                    WebApiDataConverter.CollectionToPoint(_markerCoordinates.ElementAt(0)),
                    WebApiDataConverter.CollectionToPoint(_markerCoordinates.ElementAt(1)),
                    WebApiDataConverter.CollectionToPoint(_markerCoordinates.ElementAt(2)),
                    WebApiDataConverter.CollectionToPoint(_markerCoordinates.ElementAt(3)));
            }
        }
        public int MarkerThickness
        {
            get { return _markerThickness; }
        }
        public int MarkerLength
        {
            get { return _markerLength; }
        }
        public Color MarkerColor
        {
            get { return WebApiDataConverter.CollectionToColor(_markerColor); }
        }
        public Color ActiveMarkerColor
        {
            get { return WebApiDataConverter.CollectionToColor(_activeMarkerColor); }
        }
        public Color BorderColor
        {
            get { return WebApiDataConverter.CollectionToColor(_borderColor); }
        }
        public AdjustDrawingValue.SelectedMarkerPosition SelectPosition
        {
            // An enum cast does not check its value, so an integer with no matching member still
            // converts.
            get { return (AdjustDrawingValue.SelectedMarkerPosition)_selectPosition; }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Here length comes before thickness, the reverse of the field order; selectMarkerColor
        /// goes to active_marker_color and lineColor goes to color.
        /// </summary>
        public MarkerRequestInformation(
            FourPoints<Point> markerPosition,
            int length,
            int thickness,
            Color markerColor,
            Color selectMarkerColor,
            Color lineColor,
            AdjustDrawingValue.SelectedMarkerPosition selectPosition)
        {
            if (markerPosition == null) { throw new ArgumentNullException(nameof(markerPosition)); }
            _markerCoordinates = new[]
            {
                WebApiDataConverter.PointToArray(markerPosition.TopLeft),
                WebApiDataConverter.PointToArray(markerPosition.TopRight),
                WebApiDataConverter.PointToArray(markerPosition.BottomRight),
                WebApiDataConverter.PointToArray(markerPosition.BottomLeft)
            };
            _markerLength = length;
            _markerThickness = thickness;
            _markerColor = WebApiDataConverter.ColorToArray(markerColor);
            _activeMarkerColor = WebApiDataConverter.ColorToArray(selectMarkerColor);
            _borderColor = WebApiDataConverter.ColorToArray(lineColor);
            _selectPosition = (int)selectPosition;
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
