/*
 * Holds a fixed pair of start and end points for a line and compares two instances by value, so
 * lines that hold the same coordinates count as equal.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
  /// <summary>
  /// 線 start/end 位置情報
  /// </summary>
  public class LinePoint
  {
    /// <summary>
    /// Builds the two points from raw coordinates, then passes them to the point-based constructor.
    /// </summary>
    public LinePoint(
      int sx, int sy, int ex, int ey) :
      this(
        new Point(sx, sy),
        new Point(ex, ey))
    { }

    public LinePoint(
        Point start, Point end)
    {
      this.Start = start;
      this.End = end;
    }

    public Point Start { get; }
    public Point End { get; }

    public override string ToString()
    {
      return String.Format(
        CultureInfo.CurrentCulture,
        "Start={0},End={1}",
        this.Start, this.End);
    }

    public override bool Equals(object obj)
    {
      if (obj is LinePoint linePoint)
      {
        if (this.Start != linePoint.Start) { return false; }
        if (this.End != linePoint.End) { return false; }
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// XORs the four coordinates, so equal lines always get equal hashes. For example, (1,2)-(3,4)
    /// gives 1^2^3^4 = 4, and any other order of the same four numbers gives the same hash.
    /// </summary>
    public override int GetHashCode()
    {
      return 0
              ^ this.Start.X
              ^ this.Start.Y
              ^ this.End.X
              ^ this.End.Y;
    }
  }
}
