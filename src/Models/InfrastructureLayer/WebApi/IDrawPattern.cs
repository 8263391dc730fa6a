/*
 * Declares pattern-drawing operations for a device reached at the IP address given to
 * SetProjectorIPAddress, plus two fetch calls for its drawing area and its four-corner keystone
 * movable area. Most shape methods take a collection, so one call can draw many shapes in a single
 * color.
 */
using System.Net;
using System.Collections.Generic;
using System.Drawing;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
    public interface IDrawPattern
    {
        void SetProjectorIPAddress(IPAddress ipaddress);
        DrawingAreaInformation FetchDrawingAreaInformation();
        FourCornerKeystoneMovableArea FetchFourCornerKeystoneMovableArea();

        /// <summary>
        /// Flip takes no arguments, while every drawing method except Marker carries its own flip
        /// flag.
        /// </summary>
        void Flip();

        // 楕円
        void StrokeEllipse(IEnumerable<Rectangle> ellipses, Color lineColor, bool flip);
        void FillEllipse(IEnumerable<Rectangle> ellipses, Color fillColor, bool flip);
        /// <summary>
        /// FixedSize variants share one Size across all shapes and vary only the top-left corner;
        /// for example, size 10x10 with points (0,0) and (20,0) gives two circles 10 px wide with a
        /// 10 px gap between them.
        /// </summary>
        void StrokeFixedSizeEllipse(Size ellipseSize, IEnumerable<Point> topLeftPoints, Color lineColor, bool flip);
        void FillFixedSizeEllipse(Size ellipseSize, IEnumerable<Point> topLeftPoints, Color fillColor, bool flip);

        // ライン
        void StrokeLine(IEnumerable<LinePoint> lines, Color lineColor, bool flip);

        // マーカー等
        void Marker(FourPoints<Point> markerPosition, int length, int thickness, Color markerColor, Color selectMarkerColor, Color lineColor, AdjustDrawingValue.SelectedMarkerPosition selectPosition);
        void DrawText(string message, Point topLeftPoint, Color textColor, bool flip);
        /// <summary>
        /// Takes the same message and top-left point as DrawText, but returns a Rectangle instead
        /// of drawing, so text can be measured before it is placed.
        /// </summary>
        Rectangle CalcTextSize(string message, Point topLeftPoint);

        // ポリライン
        void StrokePolyline(IEnumerable<Point> points, Color lineColor, bool flip);
        void FillPolyline(IEnumerable<Point> points, Color fillColor, bool flip);

        // 四角
        void StrokeRectangle(IEnumerable<Rectangle> rectangles, Color lineColor, bool flip);
        void FillRectangle(IEnumerable<Rectangle> rectangles, Color fillColor, bool flip);
        void FillRectangleWithBorder(IEnumerable<Rectangle> rectangles, Color fillColor, int borderThickness, Color borderColor, bool flip);
        void StrokeFixedSizeRectangle(Size rectangleSize, IEnumerable<Point> topLeftPoints, Color lineColor, bool flip);
        void FillFixedSizeRectangle(Size rectangleSize, IEnumerable<Point> topLeftPoints, Color fillColor, bool flip);
        void FillFixedSizeRectangleWithBorder(Size rectangleSize, IEnumerable<Point> topLeftPoints, Color fillColor, int borderThickness, Color borderColor, bool flip);
    }
}
