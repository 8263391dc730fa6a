/*
 * Declares the enums the view models use for tweak targets, corner selection, direction, and
 * four-corner adjustment steps.
 */
namespace MultiProjectionAutoAlignment.ViewModels
{
    public enum TweakDirType
    {
        AdjustOutput,
        SetParams,
        LastSavedParams,
    }
    
    /// <summary>
    /// ４カ所補正用のカメラ画像上の選択済みの提示位置
    /// </summary>
    public enum SelectedCornerPosition
    {
        /// <summary>
        /// None is the zero value, so a default SelectedCornerPosition holds None.
        /// </summary>
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// ４カ所補正用の上下左右方向
    /// </summary>
    public enum FourDirectionType
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// ４カ所補正用の調整手段
    /// </summary>
    public enum FourCornerAlignmentType
    {
        /// <summary>
        /// Sixteen members, one for each corner and direction pair; the corners run TopLeft,
        /// TopRight, BottomRight, BottomLeft, unlike the order in SelectedCornerPosition, so the
        /// ordinals of the two enums do not line up.
        /// </summary>
        TopLeftLeft,
        TopLeftTop,
        TopLeftRight,
        TopLeftBottom,
        TopRightLeft,
        TopRightTop,
        TopRightRight,
        TopRightBottom,
        BottomRightLeft,
        BottomRightTop,
        BottomRightRight,
        BottomRightBottom,
        BottomLeftLeft,
        BottomLeftTop,
        BottomLeftRight,
        BottomLeftBottom
    }
}
