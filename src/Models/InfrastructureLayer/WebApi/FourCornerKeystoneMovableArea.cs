using System;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
    /// <summary>
    /// 
    /// /// このクラスは Json definition-class  for four-corner-keystone-movable-area にマッピングされています。
    /// 
    /// /projector-center/remote/core/gui/four-corner-keystone-movable-area.json	
    /// !! Keystone calculation information as DATA
    /// /remote/core/gui/four-corner-keystone-movable-area.json
    /// !! Four corner keystone movable area
    /// 
    /// </summary>
    public class FourCornerKeystoneMovableArea
    {
        /// <summary>
        /// The four range properties are set only through InternalImport, so every constructor
        /// fills all of them together; no check is made that a minimum is below its maximum.
        /// </summary>
        public int MinimumVerticalRange { get; private set; }
        public int MaximumVerticalRange { get; private set; }
        public int MinimumHorizontalRange { get; private set; }
        public int MaximumHorizontalRange { get; private set; }

        /// <summary>
        /// 4-corner Keystone movable area を用意する
        /// </summary>
        public FourCornerKeystoneMovableArea() :
          this(0, 0, 0, 0)
        { }

        /// <summary>
        /// 4-corner Keystone movable area を用意する
        /// </summary>
        /// <param name="verticalRangeMin"></param>
        /// <param name="verticalRangeMax"></param>
        /// <param name="horizontalRangeMin"></param>
        /// <param name="horizontalRangeMax"></param>
        public FourCornerKeystoneMovableArea(int verticalRangeMin, int verticalRangeMax, int horizontalRangeMin, int horizontalRangeMax)
        {
            // Every constructor ends here, so a new way of filling the range needs only one more
            // InternalImport overload.
            this.InternalImport(verticalRangeMin, verticalRangeMax, horizontalRangeMin, horizontalRangeMax);
        }

        /// <summary>
        /// 4-corner Keystone movable area を用意する
        /// </summary>
        /// <param name="src"></param>
        public FourCornerKeystoneMovableArea(FourCornerKeystoneMovableAreaInformation src)
        {
            // Checked before InternalImport because the import reads the properties of src
            // straight away.
            if (src == null) { throw new ArgumentNullException(nameof(src)); }
            this.InternalImport(src);
        }

        /// <summary>
        /// 4-corner Keystone movable area を用意する
        /// </summary>
        /// <param name="src"></param>
        public FourCornerKeystoneMovableArea(FourCornerKeystoneMovableArea src)
        {
            // Copy constructor: the four values are plain ints, so the copy shares nothing with
            // src and later changes to either do not affect the other.
            if (src == null) { throw new ArgumentNullException(nameof(src)); }
            this.InternalImport(src);
        }

        /// <summary>
        /// 4-corner Keystone movable area データを取り込む
        /// </summary>
        /// <param name="minimumVerticalRange"></param>
        /// <param name="maximumVerticalRange"></param>
        /// <param name="minimumHorizontalRange"></param>
        /// <param name="maximumHorizontalRange"></param>
        private void InternalImport(int minimumVerticalRange, int maximumVerticalRange, int minimumHorizontalRange, int maximumHorizontalRange)
        {
            // Argument order is vertical min, vertical max, horizontal min, horizontal max; the
            // overloads below pass their values in the same order, and swapping two ints would
            // still compile.
            this.MinimumVerticalRange = minimumVerticalRange;
            this.MaximumVerticalRange = maximumVerticalRange;
            this.MinimumHorizontalRange = minimumHorizontalRange;
            this.MaximumHorizontalRange = maximumHorizontalRange;
        }

        /// <summary>
        /// 4-corner Keystone movable area データを取り込む
        /// </summary>
        /// <param name="src"></param>
        private void InternalImport(FourCornerKeystoneMovableAreaInformation src)
        {
            // Turns the JSON-mapped information class into this type field by field; if that class
            // gains a range, it has to be added here as well.
            this.InternalImport(
              src.MinimumVerticalRange,
              src.MaximumVerticalRange,
              src.MinimumHorizontalRange,
              src.MaximumHorizontalRange
              );
        }

        /// <summary>
        /// 4-corner Keystone movable area データを取り込む
        /// </summary>
        /// <param name="src"></param>
        private void InternalImport(FourCornerKeystoneMovableArea src)
        {
            this.InternalImport(
              src.MinimumVerticalRange,
              src.MaximumVerticalRange,
              src.MinimumHorizontalRange,
              src.MaximumHorizontalRange
              );
        }
    }
}
