/*
 * Computes one integer point array of adjustable area from several float-point projection
 * outlines.
 */
using OpenCvSharp;
using System.Collections.Generic;
using System.Drawing;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public interface IAdustableArea
    {
        Point[] GetAdjustableArea(IEnumerable<IEnumerable<Point2f>> projectionAreas);
    }
}
