/*
 * Maps rectangles, points, four-corner shapes and line segments by a quarter turn, chosen by the
 * Orientation value given at construction. Only 90 and 270 change coordinates; any other value,
 * 180 included, hands the input back unchanged. Every point-based method funnels into
 * PointRotate(Point), and the rectangle list goes through RectangleRotate, so these two switches
 * hold all the arithmetic. Orientation and PanelSize are fixed once set, so one instance applies
 * the same mapping to everything it is given.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;
using System.Collections.Generic;
using System.Linq;
using Point = System.Drawing.Point;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// 点座標の回転クラス
    /// </summary>
    public class CoordinateRotate
    {
        /// <summary>
        /// プロジェクターの向き
        /// </summary>
        public int Orientation
        {
            // Compared against exactly 90 and 270 in both switches; values such as -90 or 450 are
            // not normalised and fall through to the identity case.
            get;
        }

        /// <summary>
        /// 使用するパネルのサイズ
        /// </summary>
        public System.Drawing.Size PanelSize
        {
            // Its Width bounds the output X in the 90 case, and its Height bounds the output Y in
            // the 270 case.
            get;
        }

        /// <summary>
        /// 点座標の回転クラスのコンストラクタ
        /// </summary>
        /// <param name="orientation">プロジェクターの向き</param>
        /// <param name="panelSize">使用するパネルのサイズ</param>
        public CoordinateRotate(int orientation, System.Drawing.Size panelSize)
        {
            this.Orientation = orientation;
            this.PanelSize = panelSize;
        }

        /// <summary>
        /// 矩形を回転させる
        /// </summary>
        /// <param name="src">回転する矩形</param>
        /// <returns>回転された矩形</returns>
        public System.Drawing.Rectangle RectangleRotate(System.Drawing.Rectangle src)
        {
            var dst = new System.Drawing.Rectangle();
            switch (this.Orientation)
            {
                case 90:
                    // The far edge src.Y + src.Height sets the new left edge, which matches
                    // PointRotate on the last pixel row: with PanelSize 1920x1080 and src
                    // (10,20,100,50), dst is (1850,10,50,100), and row 69 maps to X = 1920 - 69 -
                    // 1 = 1850.
                    dst.X = this.PanelSize.Width - src.Y - src.Height;
                    dst.Y = src.X;
                    dst.Width = src.Height;
                    dst.Height = src.Width;
                    break;
                case 270:
                    dst.X = src.Y;
                    // Mirror of the 90 case on the other axis: with PanelSize 1920x1080, src
                    // (10,20,100,50) gives dst (20, 1080 - 10 - 100 = 970, 50, 100).
                    dst.Y = this.PanelSize.Height - src.X - src.Width;
                    dst.Width = src.Height;
                    dst.Height = src.Width;
                    break;
                default:
                    dst = src;
                    break;
            }

            return dst;
        }

        /// <summary>
        /// 矩形を回転させる
        /// </summary>
        /// <param name="src">回転する矩形</param>
        /// <returns>回転された矩形</returns>
        public System.Drawing.Rectangle[] RectangleListRotate(IEnumerable<System.Drawing.Rectangle> src)
        {
            if (src == null) { throw new System.ArgumentNullException(nameof(src)); }

            // ToArray runs the lazy Select at once, so later changes to src do not affect the
            // result; an empty sequence gives an empty array.
            return src.Select(r => this.RectangleRotate(r))
                      .ToArray();
        }

        /// <summary>
        /// 点を回転させる
        /// </summary>
        /// <param name="src">回転する点</param>
        /// <returns>回転された点</returns>
        public Point PointRotate(Point src)
        {
            Point result = new Point();
            switch (this.Orientation)
            {
                case 90:
                    // Subtracting 1 treats coordinates as pixel indices, so row 0 lands on the
                    // last column, Width - 1; with PanelSize 1920x1080, (10,20) becomes (1899,10),
                    // and in the 270 case it becomes (20,1069).
                    result.X = this.PanelSize.Width - src.Y - 1;
                    result.Y = src.X;
                    break;
                case 270:
                    result.X = src.Y;
                    result.Y = this.PanelSize.Height - src.X - 1;
                    break;
                default:
                    result = src;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 四角形の四点を回転させる
        /// </summary>
        /// <param name="src">回転する四角形の四点</param>
        /// <returns>回転された四角形の四点</returns>
        public FourPoints<Point> PointRotate(FourPoints<Point> src)
        {
            if (src == null) { throw new System.ArgumentNullException(nameof(src)); }

            // Each corner is rotated on its own and keeps its label, so after a 90 turn the point
            // stored as TopLeft sits at the right edge of the panel.
            return new FourPoints<Point>
            (
                this.PointRotate(src.TopLeft),
                this.PointRotate(src.TopRight),
                this.PointRotate(src.BottomRight),
                this.PointRotate(src.BottomLeft)
            );
        }

        /// <summary>
        /// 点配列を回転させる
        /// </summary>
        /// <param name="src">回転する点配列</param>
        /// <returns>回転された点配列</returns>
        public Point[] PointListRotate(IEnumerable<Point> src)
        {
            if (src == null) { throw new System.ArgumentNullException(nameof(src)); }

            return src.Select(p => this.PointRotate(p))
                      .ToArray();
        }

        /// <summary>
        /// 始点と終点で構成される線を回転させる
        /// </summary>
        /// <param name="src">回転する線分</param>
        /// <returns>回転された線分</returns>
        public LinePoint LinePointRotate(LinePoint src)
        {
            if (src == null) { throw new System.ArgumentNullException(nameof(src)); }

            Point start = PointRotate(src.Start);
            Point end = PointRotate(src.End);

            return new LinePoint(start, end);
        }


        /// <summary>
        /// 複数の線を回転させる
        /// </summary>
        /// <param name="src">回転する線分の配列</param>
        /// <returns>回転された線分の配列</returns>
        public LinePoint[] LinePointListRotate(IEnumerable<LinePoint> src)
        {
            if (src == null) { throw new System.ArgumentNullException(nameof(src)); }

            return src.Select(p => this.LinePointRotate(p))
                      .ToArray();
        }
    }
}
