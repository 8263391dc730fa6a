/*
 * Data contract for the keystone range a web API returns as JSON, with each axis given as a
 * two-element [minimum, maximum] array. FromJson parses the text and wraps the result in a
 * FourCornerKeystoneMovableArea.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
    [DataContract]
    public class FourCornerKeystoneMovableAreaInformation
    {
        #region 列挙型
        #endregion
        #region 定数
        #endregion
        #region フィールド
        /// <summary>
        /// Index 0 holds the minimum and index 1 the maximum; the constructor writes them in that
        /// order and the getters read them the same way.
        /// </summary>
        [DataMember(Name = "vertical_range")]
        private IEnumerable<int> _verticalRange;
        [DataMember(Name = "horizontal_range")]
        private IEnumerable<int> _horizontalRange;
        #endregion
        #region プロパティ
        public int MinimumVerticalRange
        {
            // ElementAt throws ArgumentOutOfRangeException if the array is too short for the index
            // read, and the minimum is not checked against the maximum.
            get { return _verticalRange.ElementAt(0); }
        }
        public int MaximumVerticalRange
        {
            get { return _verticalRange.ElementAt(1); }
        }
        public int MinimumHorizontalRange
        {
            get { return _horizontalRange.ElementAt(0); }
        }
        public int MaximumHorizontalRange
        {
            get { return _horizontalRange.ElementAt(1); }
        }
        #endregion
        #region コンストラクタ
        public FourCornerKeystoneMovableAreaInformation(
            int minimumVerticalRange,
            int maximumVerticalRange,
            int minimumHorizontalRange,
            int maximumHorizontalRange)
        {
            // For example, (−10, 10, −20, 20) is stored as [−10, 10] vertically and [−20, 20]
            // horizontally.
            _verticalRange = new[] { minimumVerticalRange, maximumVerticalRange };
            _horizontalRange = new[] { minimumHorizontalRange, maximumHorizontalRange };
        }
        #endregion
        #region メソッド
        /// <summary>
        /// Returns the wrapping FourCornerKeystoneMovableArea, not this data type, and null text
        /// throws ArgumentNullException before any parsing.
        /// </summary>
        public static FourCornerKeystoneMovableArea FromJson(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException(nameof(json));
            }
            return new FourCornerKeystoneMovableArea(JsonSerializer.DeserializeFromString<FourCornerKeystoneMovableAreaInformation>(json));
        }
        #endregion
    }
}
