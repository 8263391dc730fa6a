/*
 * Lists the five solid raster colours RasterProjectionByCmtx can project.
 */
namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching
{
    public enum RasterProjectionType
    {
        White = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Black = 4,
    }
}
