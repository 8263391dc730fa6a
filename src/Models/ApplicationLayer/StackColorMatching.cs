namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// スタック配置の色補正: the stacked projectors light one shared picture area, so the colour engine
    /// matches them all over that one area. Otherwise it runs as the tile colour matching.
    /// </summary>
    public class StackColorMatching : TileColorMatching
    {
        /// <inheritdoc/>
        protected override bool IsSharedPictureArea => true;
    }
}
