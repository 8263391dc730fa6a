/*
 * Finds the region where every projector's projection area overlaps by intersecting the vertex
 * lists one after another, then rounds the result to integer pixel points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 全ての投影エリア(凸四角形)が重なるエリア、つまり全プロジェクターの画像を移せるエリアを求めるクラス
    /// </summary>
    public class AdjustableArea : IAdustableArea
    {
        /// <summary>
        /// 投影エリアの共通部分(凸多角形)を求める
        /// </summary>
        /// <param name="projectionAreas">プロジェクター毎の投影エリアの頂点(同じ座標系)</param>
        /// <returns>共通部分の頂点。重ならなければ空</returns>
        public Point[] GetAdjustableArea(IEnumerable<IEnumerable<Point2f>> projectionAreas)
        {
            if (projectionAreas == null) { throw new ArgumentNullException(nameof(projectionAreas)); }

            // Holds the running intersection; it stays null until the first area is read, so an
            // empty input sequence leaves it null.
            Point2f[] area = null;
            foreach (IEnumerable<Point2f> projectionArea in projectionAreas)
            {
                if (area == null)
                {
                    // The first area is taken as is, so a single projector returns its own
                    // vertices unchanged apart from rounding.
                    area = projectionArea.ToArray();
                    continue;
                }
                // Each later area is clipped against the running result and replaces it, so once
                // the shapes stop overlapping the running region is empty for the rest of the
                // loop.
                Cv2.IntersectConvexConvex(area, projectionArea, out area);
            }
            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
            return (area ?? Array.Empty<Point2f>()).Select(b => new Point((int)Math.Round(b.X), (int)Math.Round(b.Y))).ToArray();
        }
    }
}
