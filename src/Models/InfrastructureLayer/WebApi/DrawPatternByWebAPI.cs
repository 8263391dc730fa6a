using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
	/// <summary>
	/// The Web API implementation of DrawPatternByWebApi.
	/// </summary>
	public class DrawPatternByWebApi : IDrawPattern
	{
		/// <summary>
		/// IP address of the device to connect.
		/// </summary>
		public IPAddress IPAddress
		{
			get;
			private set;
		}

		/// <summary>
		/// 描画エリア情報。
		/// </summary>
		public DrawingAreaInformation DrawingAreaInfo
		{
			get;
			private set;
		}

		private readonly ILogger _logger;
		/// <summary>
		/// Comes from the caller, so several instances that share it also share one request order.
		/// Every device call and every read of DrawingAreaInfo for rotation happens while holding
		/// it.
		/// </summary>
		private readonly object _mutex;

		// For testing.
		private readonly Func<CustomWebClient> _customWebClientCreator;

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawPatternByWebApi"/> class.
		/// </summary>
		/// <param name="ipaddress">
		/// IP address of the device to connect.
		/// </param>
		/// <param name="mutex">
		/// Mutex instance used for synchronization.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Either a parameter is Null.
		/// </exception>
		public DrawPatternByWebApi(IPAddress ipaddress, object mutex)
			: this(ipaddress, mutex, CustomWebClient.DefaultInstanceCreator, null)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawPatternByWebApi"/> class.
		/// </summary>
		/// <param name="ipaddress">
		/// IP address of the device to connect.
		/// </param>
		/// <param name="mutex">
		/// Mutex instance used for synchronization.
		/// </param>
		/// <param name="customWebClientCreator">
		/// A creator of the instance of <see cref="CustomWebClient"/>.
		/// </param>
		/// <param name="drawingAreaInfo">
		/// Drawing area information.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Either required parameter is Null.
		/// </exception>
		public DrawPatternByWebApi(IPAddress ipaddress, object mutex, Func<CustomWebClient> customWebClientCreator, DrawingAreaInformation drawingAreaInfo)
		{
			// DrawingAreaInfo may be null here; it must be set by FetchDrawingAreaInformation
			// before any draw call.
			IPAddress = ipaddress ?? throw new ArgumentNullException("ipaddress");
			DrawingAreaInfo = drawingAreaInfo;

			_mutex = mutex ?? throw new ArgumentNullException("mutex");

			// For testing.
			_customWebClientCreator = customWebClientCreator ?? throw new ArgumentNullException("customWebClientCreator");

			_logger = LoggerFactory.GetLoggerInstance();
		}

		private CustomWebClient CreateCustomWebClient()
		{
			return _customWebClientCreator.Invoke();
		}

		/// <summary>
		/// Builds a plain-HTTP URL on the default port from the current address. An IPv6 address is
		/// inserted without brackets, so the URL is only valid for IPv4.
		/// </summary>
		private Uri MakeWebApiUrl(string path)
		{
			return new Uri(string.Format(@"http://{0}{1}", IPAddress.ToString(), path));
		}

		/// <summary>
		/// Change IP address
		/// </summary>
		/// <param name="ipaddress">ipaddress</param>
		/// <exception cref="ArgumentNullException">
		/// IP address of the device to connect.
		/// </exception>
		public void SetProjectorIPAddress(IPAddress ipaddress)
		{
			// The new address is read the next time a URL is built, so calls after this go to the
			// new device. This method does not take the lock.
			IPAddress = ipaddress ?? throw new ArgumentNullException("ipaddress");
		}

		/// <summary>
		/// Gets a drawing area information from device.
		/// </summary>
		/// <returns>
		/// A drawing area information.
		/// </returns>
		public DrawingAreaInformation FetchDrawingAreaInformation()
		{
			// Holds the shared lock so that no draw call reads DrawingAreaInfo while it is being
			// replaced.
			lock (_mutex)
			{
				// The fetched value replaces the cached DrawingAreaInfo that all later rotations
				// use, so call this again after the panel orientation changes.
				DrawingAreaInfo = DownloadString<DrawingAreaInformation>(MakeWebApiUrl("/v1/drawing-area"), t => DrawingAreaInformation.FromJson(t));
				return DrawingAreaInfo;
			}
		}

		/// <summary>
		/// Gets a movable area of four corner keystone value.
		/// </summary>
		/// <returns>
		/// The area of 4 corner keystone.
		/// </returns>
		public FourCornerKeystoneMovableArea FetchFourCornerKeystoneMovableArea()
		{
			lock (_mutex)
			{
				return DownloadString<FourCornerKeystoneMovableArea>(MakeWebApiUrl("/v1/4corner-movable-area"), t => FourCornerKeystoneMovableAreaInformation.FromJson(t));
			}
		}

		/// <summary>
		/// Flip current pattern.
		/// ３次元測定用。
		/// </summary>
		public void Flip()
		{
			lock (_mutex)
			{
				// Flip sends an empty JSON array because the endpoint takes no arguments but the
				// POST path always needs a body.
				Draw(MakeWebApiUrl("/v1/flip"), @"[]");
			}
		}

		/// <summary>
		/// Draw frames of ellipses.
		/// </summary>
		/// <param name="ellipses">
		/// ２次元パターンの場合はCollection of tuple of width and height.
		/// ３次元パターンの場合はCollection of tuple of x, y, width, and height.
		/// </param>
		/// <param name="lineColor">Line color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// ellipse is Null.
		/// </exception>
		public void StrokeEllipse(IEnumerable<Rectangle> ellipses, Color lineColor, bool flip)
		{
			if (ellipses == null)
			{
				throw new ArgumentNullException("ellipses");
			}
			lock (_mutex)
			{
				// Every draw call rotates its coordinates with the panel orientation and size from
				// DrawingAreaInfo. FetchDrawingAreaInformation must be run first, or the info must
				// be passed to the constructor, or else DrawingAreaInfo is null here.
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
                var data = new RectangleRequestInformation(rotate.RectangleListRotate(ellipses), lineColor, flip);
				Draw(MakeWebApiUrl("/v1/stroke-ellipse"), data);
			}
		}
		/// <summary>
		/// Draw area of ellipses.
		/// </summary>
		/// <param name="ellipses">
		/// Collection of tuple of width and height.
		/// </param>
		/// <param name="fillColor">Fill color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// ellipse is Null.
		/// </exception>
		public void FillEllipse(IEnumerable<Rectangle> ellipses, Color fillColor, bool flip)
		{
			if (ellipses == null)
			{
				throw new ArgumentNullException("ellipses");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new RectangleRequestInformation(rotate.RectangleListRotate(ellipses), fillColor, flip);
				Draw(MakeWebApiUrl("/v1/fill-ellipse"), data);
			}
		}

		/// <summary>
		/// Draw frames of ellipses in specified size.
		/// </summary>
		/// <param name="ellipseSize">Size of square of ellipse</param>
		/// <param name="topLeftPoints">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="lineColor">Line color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// topLeftPoints is Null.
		/// </exception>
		public void StrokeFixedSizeEllipse(Size ellipseSize, IEnumerable<Point> topLeftPoints, Color lineColor, bool flip)
		{
			if (topLeftPoints == null)
			{
				throw new ArgumentNullException("topLeftPoints");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				// As with the fixed-size rectangles, each ellipse's bounding rectangle is rotated, so
				// width and height are swapped and the top-left corner moves for 90 and 270 panels.
				var rectsRotatedWithSize = rotate.RectangleListRotate(topLeftPoints.Select(p => new Rectangle(p, ellipseSize)));
				var data = new FixedSizeRectangleRequestInformation(rectsRotatedWithSize.First().Size, rectsRotatedWithSize.Select(r => new Point(r.X, r.Y)), lineColor, flip);
				Draw(MakeWebApiUrl("/v1/stroke-ellipse"), data);
			}
		}

		/// <summary>
		/// Draw areas of ellipses in specified size.
		/// </summary>
		/// <param name="ellipseSize">Size of ellipse</param>
		/// <param name="topLeftPoints">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="fillColor">Fill color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// topLeftPoints is Null.
		/// </exception>
		public void FillFixedSizeEllipse(Size ellipseSize, IEnumerable<Point> topLeftPoints, Color fillColor, bool flip)
		{
			if (topLeftPoints == null)
			{
				throw new ArgumentNullException("topLeftPoints");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				// As in StrokeFixedSizeEllipse, the bounding rectangles are rotated.
				var rectsRotatedWithSize = rotate.RectangleListRotate(topLeftPoints.Select(p => new Rectangle(p, ellipseSize)));
				var data = new FixedSizeRectangleRequestInformation(rectsRotatedWithSize.First().Size, rectsRotatedWithSize.Select(r => new Point(r.X, r.Y)), fillColor, flip);
				Draw(MakeWebApiUrl("/v1/fill-ellipse"), data);
			}
		}

		/// <summary>
		/// Draw lines.
		/// </summary>
		/// <param name="lines">
		/// ２次元パターンの場合はCollection of start point and end point.
		/// ３次元パターンの場合はCollection of start point and end point.（start_x, start_y, end_x, end_y）
		/// </param>
		/// <param name="lineColor">Line color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// lines is Null.
		/// </exception>
		public void StrokeLine(IEnumerable<LinePoint> lines, Color lineColor, bool flip)
		{
			if (lines == null)
			{
				throw new ArgumentNullException("lines");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new LineRequestInformation(rotate.LinePointListRotate(lines), lineColor, flip);
				Draw(MakeWebApiUrl("/v1/line"), data);
			}
		}

		/// <summary>
		/// Draw marker.
		/// </summary>
		/// <param name="markerPosition">X-coordonate of left top corner.</param>
		/// <param name="length">Length of marker's long side.</param>
		/// <param name="thickness">Thickness of marker's varid side.</param>
		/// <param name="markerColor">Drawing color of marker.</param>
		/// <param name="selectMarkerColor">Drawing color of selected marker.</param>
		/// <param name="lineColor">Drawing color of line between markers.</param>
		/// <param name="selectPosition">Selected marker position.</param>
		public void Marker(FourPoints<Point> markerPosition, int length, int thickness, Color markerColor, Color selectMarkerColor, Color lineColor, AdjustDrawingValue.SelectedMarkerPosition selectPosition)
		{
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);

				FourPoints<Point> data = rotate.PointRotate(markerPosition);
				// Orientation 90 and 270 need extra work beyond the point rotation. The rotated
				// corners are shifted one place so that each named corner again holds the point
				// that appears at that position on the panel. The selected marker is remapped the
				// same way so it still refers to the same physical marker. At 90 the order is
				// TL→TR→BR→BL→TL.
				if (DrawingAreaInfo.Detail.Orientation == 90)
				{
					// The copy is read while a new FourPoints is built, so the source corners are
					// not overwritten as they are reassigned.
					FourPoints<Point> dataCopy = data.Copy();
					data = new FourPoints<Point>(dataCopy.BottomLeft, dataCopy.TopLeft, dataCopy.TopRight, dataCopy.BottomRight);

					switch (selectPosition)
					{
						case AdjustDrawingValue.SelectedMarkerPosition.TopLeft:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.TopRight;
							break;
						case AdjustDrawingValue.SelectedMarkerPosition.TopRight:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.BottomRight;
							break;
						case AdjustDrawingValue.SelectedMarkerPosition.BottomRight:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.BottomLeft;
							break;
						case AdjustDrawingValue.SelectedMarkerPosition.BottomLeft:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.TopLeft;
							break;
					}
				}
				else if (DrawingAreaInfo.Detail.Orientation == 270)
				{
					FourPoints<Point> dataCopy = data.Copy();
					data = new FourPoints<Point>(dataCopy.TopRight, dataCopy.BottomRight, dataCopy.BottomLeft, dataCopy.TopLeft);

					switch (selectPosition)
					{
						case AdjustDrawingValue.SelectedMarkerPosition.TopLeft:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.BottomLeft;
							break;
						case AdjustDrawingValue.SelectedMarkerPosition.TopRight:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.TopLeft;
							break;
						case AdjustDrawingValue.SelectedMarkerPosition.BottomRight:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.TopRight;
							break;
						case AdjustDrawingValue.SelectedMarkerPosition.BottomLeft:
							selectPosition = AdjustDrawingValue.SelectedMarkerPosition.BottomRight;
							break;
					}
				}
				var request = new MarkerRequestInformation(data, length, thickness, markerColor, selectMarkerColor, lineColor, selectPosition);
				Draw(MakeWebApiUrl("/v1/stroke-rect-with-marker"), request);
			}
		}

		/// <summary>
		/// Draw a text message.
		/// </summary>
		/// <param name="message">Text to draw.</param>
		/// <param name="topLeftPoint">Upper left corner of the text.</param>
		/// <param name="textColor">Text color.</param>
		/// <param name="flip">Whether drawing text is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// message is Null.
		/// </exception>
		public void DrawText([Localizable(false)] string message, Point topLeftPoint, Color textColor, bool flip)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new DrawTextRequestInformation(message, rotate.PointRotate(topLeftPoint), textColor, flip);
				Draw(MakeWebApiUrl("/v1/message"), data);
			}
		}

		/// <summary>
		/// Gets the area that a text message occupies when drawn.
		/// </summary>
		/// <param name="message">Text to measure.</param>
		/// <param name="topLeftPoint">Upper left corner of the text.</param>
		/// <returns>The area of the text.</returns>
		/// <exception cref="ArgumentNullException">
		/// message is Null.
		/// </exception>
		public Rectangle CalcTextSize([Localizable(false)] string message, Point topLeftPoint)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var request = new CalcTextSizeRequestInformation(message, rotate.PointRotate(topLeftPoint));
				// The measuring request goes through the same POST path as drawing, and its
				// response body is parsed as the text rectangle. The rectangle is returned in the
				// device's coordinates; it is not rotated back.
				var response = CalcTextSizeResponseInformation.FromJson(Draw(MakeWebApiUrl("/v1/message_rect"), request));
				return response.Rectangle;
			}
		}

		/// <summary>
		/// Draw a polyline.
		/// </summary>
		/// <param name="points">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合はCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="lineColor">Line color.</param>
		/// <param name="flip">Whether drawing polyline is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// points is Null.
		/// </exception>
		/// <exception cref="FormatException">
		/// points count less than 3.
		/// </exception>
		public void StrokePolyline(IEnumerable<Point> points, Color lineColor, bool flip)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points");
			}
			// Fewer than 3 points cannot form a polygon, so the call is refused before the lock
			// and before any request. Count() enumerates the input once here and again when it is
			// rotated, so the sequence must give the same items both times.
			if (points.Count() < 3)
			{
				throw new FormatException("points");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new PolygonRequestInformation(rotate.PointListRotate(points), lineColor, flip);
				Draw(MakeWebApiUrl("/v1/stroke-polygon"), data);
			}
		}

		/// <summary>
		/// Draw a polyline.
		/// </summary>
		/// <param name="points">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合はCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="fillColor">Filling color.</param>
		/// <param name="flip">Whether drawing polyline is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// points is Null.
		/// </exception>
		/// <exception cref="FormatException">
		/// points count less than 3.
		/// </exception>
		public void FillPolyline(IEnumerable<Point> points, Color fillColor, bool flip)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points");
			}
			// Same 3-point minimum as StrokePolyline, checked before taking the lock.
			if (points.Count() < 3)
			{
				throw new FormatException("points");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new PolygonRequestInformation(rotate.PointListRotate(points), fillColor, flip);
				Draw(MakeWebApiUrl("/v1/fill-polygon"), data);
			}
		}

		/// <summary>
		/// Draw frames of rectangles.
		/// </summary>
		/// <param name="rectangles">
		/// Collection of rectangle.
		/// </param>
		/// <param name="lineColor">Line color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// rectangle is Null.
		/// </exception>
		public void StrokeRectangle(IEnumerable<Rectangle> rectangles, Color lineColor, bool flip)
		{
			if (rectangles == null)
			{
				throw new ArgumentNullException("rectangles");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new RectangleRequestInformation(rotate.RectangleListRotate(rectangles), lineColor, flip);
				Draw(MakeWebApiUrl("/v1/stroke-rect"), data);
			}
		}

		/// <summary>
		/// Draw areas of rectangles.
		/// </summary>
		/// <param name="rectangles">
		/// ２次元パターンの場合はCollection of rectangle.
		/// ３次元パターンの場合はCollection of rectangle(x, y, width, height).
		/// </param>
		/// <param name="fillColor">Fill color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// rectangle is Null.
		/// </exception>
		public void FillRectangle(IEnumerable<Rectangle> rectangles, Color fillColor, bool flip)
		{
			if (rectangles == null)
			{
				throw new ArgumentNullException("rectangles");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new RectangleRequestInformation(rotate.RectangleListRotate(rectangles), fillColor, flip);
				Draw(MakeWebApiUrl("/v1/fill-rect"), data);
			}
		}

		/// <summary>
		/// 枠描画付きの箱を描画
		/// ２次元パターンの場合はCollection of rectangle.
		/// ３次元パターンの場合はCollection of rectangle(x, y, width, height).
		/// </summary>
		/// <param name="rectangles"></param>
		/// <param name="fillColor"></param>
		/// <param name="borderThickness"></param>
		/// <param name="borderColor"></param>
		/// <param name="flip"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public void FillRectangleWithBorder(IEnumerable<Rectangle> rectangles, Color fillColor, int borderThickness, Color borderColor, bool flip)
		{
			if (rectangles == null)
			{
				throw new ArgumentNullException("rectangles");
			}
			lock (_mutex)
			{
				// 入力データを取得
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				var data = new RectangleWithBorderRequestInformation(rotate.RectangleListRotate(rectangles), fillColor, borderThickness, borderColor, flip);
				// This uses the same endpoint as FillRectangle. The border fields in the request
				// body are what make the device draw a border.
				Draw(MakeWebApiUrl("/v1/fill-rect"), data);
			}
		}

		/// <summary>
		/// Draw frames of rectangles in specified size.
		/// </summary>
		/// <param name="rectangleSize">Size of square.</param>
		/// <param name="topLeftPoints">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="lineColor">Line color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// topLeftPoints is Null.
		/// </exception>
		public void StrokeFixedSizeRectangle(Size rectangleSize, IEnumerable<Point> topLeftPoints, Color lineColor, bool flip)
		{
			if (topLeftPoints == null)
			{
				throw new ArgumentNullException("topLeftPoints");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				// Each point is turned into a full rectangle before rotating, because rotation by
				// 90 or 270 swaps width and height and moves the top-left corner to a different
				// original corner. Rotating only the points would place them wrongly.
				var rects = topLeftPoints.Select(p => new Rectangle(p, rectangleSize));
				var rectsRotatedWithSize = rotate.RectangleListRotate(rects);
				// This and the preceding Select are lazy, so the rotated sequence is enumerated
				// again when the request object is built. If RectangleListRotate also returns a
				// lazy sequence, the rotation runs twice.
				var rectsRotated = rectsRotatedWithSize.Select(r => new Point(r.X, r.Y));
				// All rectangles share one size, so the rotated size of the first is used for all
				// of them. For example, a 40x20 size on a panel at 90 is sent as 20x40. An empty
				// topLeftPoints makes First() throw InvalidOperationException.
				var data = new FixedSizeRectangleRequestInformation(rectsRotatedWithSize.First().Size, rectsRotated, lineColor, flip);
				Draw(MakeWebApiUrl("/v1/stroke-rect"), data);
			}
		}

		/// <summary>
		/// Draw areas of rectangles in specified size.
		/// </summary>
		/// <param name="rectangleSize">Size of square.</param>
		/// <param name="topLeftPoints">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="fillColor">Fill color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// topLeftPoints is Null.
		/// </exception>
		public void FillFixedSizeRectangle(Size rectangleSize, IEnumerable<Point> topLeftPoints, Color fillColor, bool flip)
		{
			if (topLeftPoints == null)
			{
				throw new ArgumentNullException("topLeftPoints");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				// This uses the same rectangle-based rotation as StrokeFixedSizeRectangle so the
				// size is swapped for 90 and 270 panels. An empty input throws at First().
				var rects = topLeftPoints.Select(p => new Rectangle(p, rectangleSize));
				var rectsRotatedWithSize = rotate.RectangleListRotate(rects);
				var rectsRotated = rectsRotatedWithSize.Select(r => new Point(r.X, r.Y));
				var data = new FixedSizeRectangleRequestInformation(rectsRotatedWithSize.First().Size, rectsRotated, fillColor, flip);
				Draw(MakeWebApiUrl("/v1/fill-rect"), data);
			}
		}

		/// <summary>
		/// Draw areas of rectangles in specified size and border.
		/// </summary>
		/// <param name="rectangleSize">Size of square.</param>
		/// <param name="topLeftPoints">
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="fillColor">Fill color.</param>
		/// <param name="borderThickness">Border thickness.</param>
		/// <param name="borderColor">Border's color.</param>
		/// <param name="flip">Whether specified area is flipped or not.</param>
		/// <exception cref="ArgumentNullException">
		/// topLeftPoints is Null.
		/// </exception>
		public void FillFixedSizeRectangleWithBorder(Size rectangleSize, IEnumerable<Point> topLeftPoints, Color fillColor, int borderThickness, Color borderColor, bool flip)
		{
			if (topLeftPoints == null)
			{
				throw new ArgumentNullException("topLeftPoints");
			}
			lock (_mutex)
			{
				var rotate = new CoordinateRotate(DrawingAreaInfo.Detail.Orientation, DrawingAreaInfo.Detail.Panel.Size);
				// This uses the same rectangle-based rotation as StrokeFixedSizeRectangle. An
				// empty input throws at First().
				var rects = topLeftPoints.Select(p => new Rectangle(p, rectangleSize));
				var rectsRotatedWithSize = rotate.RectangleListRotate(rects);
				var rectsRotated = rectsRotatedWithSize.Select(r => new Point(r.X, r.Y));
				var data = new FixedSizeRectangleWithBorderRequestInformation(rectsRotatedWithSize.First().Size, rectsRotated, fillColor, borderThickness, borderColor, flip);
				Draw(MakeWebApiUrl("/v1/fill-rect"), data);
			}
		}

		private T DownloadString<T>(Uri uri, Func<string, T> func)
		{
			// A new client is created and disposed for each logical call, but all retries inside
			// that call share it.
			using (var webClient = CreateCustomWebClient())
			{
				return func.Invoke(DownloadString(webClient, IPAddress, uri, _logger));
			}
		}

		/// <summary>
		/// Reads with the same retry rule as the POST path: ProtocolError is thrown at once, and
		/// other WebExceptions are retried until the fifth failure. Exceptions that are not
		/// WebException pass straight through.
		/// </summary>
		private static string DownloadString(CustomWebClient webClient, IPAddress ipaddress, Uri uri, ILogger logger)
		{
			var count = 0;
			string result;
			while (true)
			{
				try
				{
					// The async download runs on a pool thread and is waited on synchronously, so
					// the caller blocks inside the lock. Blocking on the pool thread keeps the
					// continuation from needing the caller's synchronization context.
					result = Task.Run(() => webClient.DownloadStringTaskAsync(uri)).GetAwaiter().GetResult();
					break;
				}
				catch (WebException e)
				{
					if (e.Status == WebExceptionStatus.ProtocolError)
					{
						throw new DrawPatternException(ipaddress, e);
					}
					if (++count >= 5)
					{
						throw new DrawPatternException(ipaddress, e);
					}
					Thread.Sleep(TimeSpan.FromSeconds(1));
					// This message says UploadString even though this path downloads, so log
					// searches for that text match both read and draw retries.
					var msg = string.Format(CultureInfo.InvariantCulture, "[WEBAPI]:UploadString RetryCount[{0}]", count);
					logger.LogWarning(msg);
				}
			}
			return result;
		}

		private string Draw(Uri uri, IJsonSerializable instance)
		{
			return Draw(uri, instance.ToJson(false));
		}

		private string Draw(Uri uri, string data)
		{
			// One client serves all retries of this request and is disposed when the request
			// succeeds or fails.
			using (var webClient = CreateCustomWebClient())
			{
				return Draw(webClient, IPAddress, uri, data, _logger);
			}
		}

		/// <summary>
		/// Posts a JSON body with up to five attempts, one second apart. An HTTP error status
		/// (ProtocolError) is thrown at once without retrying, because the device answered and a
		/// repeat would get the same reply. Any other WebException, such as a timeout or refused
		/// connection, counts as an attempt; the fifth failure is wrapped in DrawPatternException
		/// carrying the device address.
		/// </summary>
		private static string Draw(CustomWebClient webClient, IPAddress ipaddress, Uri uri, string data, ILogger logger)
		{
			var count = 0;
			string result;
			while (true)
			{
				// Headers and encoding are set again on every pass so that each retry sends the
				// same Content-Type and UTF-8 body even if the client changed them after a failed
				// call.
				webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
				webClient.Encoding = Encoding.UTF8;

				try
				{
					result = webClient.UploadString(uri, data);
					break;
				}
				catch (WebException e)
				{
					if (e.Status == WebExceptionStatus.ProtocolError)
					{
						throw new DrawPatternException(ipaddress, e);
					}
					// The counter is increased before the comparison, so attempts 1 to 4 are
					// retried and attempt 5 throws. That gives at most 5 requests and about 4
					// seconds of sleeping.
					if (++count >= 5)
					{
						throw new DrawPatternException(ipaddress, e);
					}
					
					Thread.Sleep(TimeSpan.FromSeconds(1));
					// The warning is logged after the sleep and reports the number of failures so
					// far, from 1 to 4.
					var msg = string.Format(CultureInfo.InvariantCulture, "[WEBAPI]:UploadString RetryCount[{0}]", count);
					logger.LogWarning(msg);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Holding the information of the fixed sized rectangle. 
	/// </summary>
	[DataContract]
	public class FixedSizeRectangleRequestInformation : IJsonSerializable
	{
		/// <summary>
		/// Size of rectangle
		/// </summary>
		[DataMember(Name = "size")]
		private IEnumerable<int> _rectSize;

		/// <summary>
		/// X and Y coordinates of the upper left corners of rectangles.
		/// </summary>
		[DataMember(Name = "points")]
		private IEnumerable<IEnumerable<int>> _rectCoordinates;

		/// <summary>
		/// Color of rectangle.
		/// </summary>
		[DataMember(Name = "color")]
		private IEnumerable<int> _rectColor;

		/// <summary>
		/// Whether drawing fixedSizeRectangle should flip or not.
		/// </summary>
		[DataMember(Name = "flip")]
		private bool _flip;

		/// <summary>
		/// Gets the size of rectangle.
		/// </summary>
		/// <value>
		/// The size of rectangle.
		/// </value>
		public Size RectSize
		{
			get
			{
				return WebApiDataConverter.CollectionToSize(_rectSize);
			}
		}

		/// <summary>
		/// Copies the coordinates of the upper left corners of the rectangles.
		/// </summary>
		/// <returns>The coordinates of the upper left corners of the rectangles. </returns>
		public Point[] CopyRectCoordinates()
		{
			return _rectCoordinates.Select(t => WebApiDataConverter.CollectionToPoint(t)).ToArray();
		}

		/// <summary>
		/// Gets the color of rectangle.
		/// </summary>
		/// <value>
		/// The color of rectangle.
		/// </value>
		public Color RectColor
		{
			get
			{
				return WebApiDataConverter.CollectionToColor(_rectColor);
			}
		}

		/// <summary>
		/// Gets the a value indicating whether drawing fixedSizeRectangle is flipped or not.
		/// </summary>
		/// <value>
		/// A value indicating whether drawing fixedSizeRectangle is flipped or not.
		/// </value>
		public bool Flip
		{
			get
			{
				return _flip;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FixedSizeRectangleRequestInformation"/> class.
		/// </summary>
		/// <param name="size">
		/// The size of the rectangle.
		/// </param>
		/// <param name="coordinates">
		/// The coordinates of the upper left corners of the rectangles.
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="color">
		/// The color of the rectangle.
		/// </param>
		/// <param name="flip">
		/// A value indicating whether drawing fixedSizeRectangle is flipped or not.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// coordinates is Null.
		/// </exception>
		public FixedSizeRectangleRequestInformation(Size size, IEnumerable<Point> coordinates, Color color, bool flip)
		{
			if (coordinates == null)
			{
				throw new ArgumentNullException("coordinates");
			}
			// The values are converted to arrays when the object is built, so later changes to the
			// caller's sequence do not change the request.
			_rectSize = WebApiDataConverter.SizeToArray(size);
			_rectCoordinates = coordinates.Select(t => WebApiDataConverter.PointToArray(t)).ToArray();
			_rectColor = WebApiDataConverter.ColorToArray(color);
			_flip = flip;
		}

		/// <summary>
		/// Returns Json expression.
		/// </summary>
		/// <param name="format">
		/// A value indicating Json expression is formatted or not.
		/// </param>
		/// <returns>
		/// Json expression.
		/// </returns>
		public string ToJson(bool format)
		{
			return JsonSerializer.SerializeToString(this, format);
		}

		/// <summary>
		/// Returns Json expression put into specified stream.
		/// </summary>
		/// <param name="stream">
		/// Json expression is put into this stream.
		/// </param>
		/// <param name="format">
		/// A value indicating Json expression is formatted or not.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// stream is Null.
		/// </exception>
		public void ToJson(Stream stream, bool format)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			JsonSerializer.SerializeToStream(this, stream, format);
		}
	}

	/// <summary>
	/// Holding the information of the fixed sized rectangle with border.
	/// </summary>
	[DataContract]
	public class FixedSizeRectangleWithBorderRequestInformation : IJsonSerializable
	{
		/// <summary>
		/// Size of rectangle
		/// </summary>
		[DataMember(Name = "size")]
		private IEnumerable<int> _rectSize;

		/// <summary>
		/// X and Y coordinates of the upper left corners of rectangles.
		/// </summary>
		[DataMember(Name = "points")]
		private IEnumerable<IEnumerable<int>> _rectCoordinates;

		/// <summary>
		/// Inner color of rectangles.
		/// </summary>
		[DataMember(Name = "color")]
		private IEnumerable<int> _rectColor;

		/// <summary>
		/// Border thickness
		/// </summary>
		[DataMember(Name = "boarder_w")]
		private int _borderThickness;

		/// <summary>
		/// Border color
		/// </summary>
		[DataMember(Name = "boarder_color")]
		private IEnumerable<int> _borderColor;

		/// <summary>
		/// Whether drawing fixedSizeRectangle should flip or not.
		/// </summary>
		[DataMember(Name = "flip")]
		private bool _flip;

		/// <summary>
		/// Gets the size of rectangle.
		/// </summary>
		/// <value>
		/// A size.
		/// </value>
		public Size RectSize
		{
			get
			{
				return WebApiDataConverter.CollectionToSize(_rectSize);
			}
		}

		/// <summary>
		/// Copy a coordinates of the upper left corners of fixedSizeRectangle.
		/// </summary>
		/// <returns>
		/// 矩形描画データを返す
		/// </returns>
		public Point[] CopyRectCoordinates()
		{
			return _rectCoordinates.Select(t => WebApiDataConverter.CollectionToPoint(t)).ToArray();
		}

		/// <summary>
		/// Gets the color of inner rectangles.
		/// </summary>
		/// <value>
		/// A color of inner rectangles.
		/// </value>
		public Color RectColor
		{
			get
			{
				return WebApiDataConverter.CollectionToColor(_rectColor);
			}
		}

		/// <summary>
		/// Gets the thickness of border.
		/// </summary>
		/// <value>
		/// A thickness of border.
		/// </value>
		public int BorderThickness
		{
			get
			{
				return _borderThickness;
			}
		}

		/// <summary>
		/// Gets the color of border.
		/// </summary>
		/// <value>
		/// A color of border.
		/// </value>
		public Color BorderColor
		{
			get
			{
				return WebApiDataConverter.CollectionToColor(_borderColor);
			}
		}

		/// <summary>
		/// Gets a value indicating whether fixedSizeRectangle is flipped or not.
		/// </summary>
		/// <value>
		/// A value indicating whether fixedSizeRectangle is flipped or not.
		/// </value>
		public bool Flip
		{
			get
			{
				return _flip;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FixedSizeRectangleWithBorderRequestInformation"/> class.
		/// </summary>
		/// <param name="rectSize">
		/// Size of rectSize
		/// </param>
		/// <param name="rectCoordinates">
		/// X and Y coordinates of the upper left corners of rectSizes.
		/// ２次元パターンの場合はCollection of tuple of x and y.
		/// ３次元パターンの場合もCollection of tuple of x and y(z-value no used).
		/// </param>
		/// <param name="rectColor">
		/// Color of rectSize.
		/// </param>
		/// <param name="borderThickness">
		/// Thickness of border.
		/// </param>
		/// <param name="borderColor">
		/// Color of borderColor
		/// </param>
		/// <param name="flip">
		/// A value indicating whether fixedSizeRectangle should flip or not.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// rectCoordinates is Null.
		/// </exception>
		public FixedSizeRectangleWithBorderRequestInformation(Size rectSize, IEnumerable<Point> rectCoordinates, Color rectColor, int borderThickness, Color borderColor, bool flip)
		{
			if (rectCoordinates == null)
			{
				throw new ArgumentNullException("rectCoordinates");
			}
			_rectSize = WebApiDataConverter.SizeToArray(rectSize);
			// The coordinates are copied into an array now, so the caller's sequence is enumerated
			// once at construction.
			_rectCoordinates = rectCoordinates.Select(t => WebApiDataConverter.PointToArray(t)).ToArray();
			_rectColor = WebApiDataConverter.ColorToArray(rectColor);
			_borderThickness = borderThickness;
			_borderColor = WebApiDataConverter.ColorToArray(borderColor);
			_flip = flip;
		}

		/// <summary>
		/// Returns Json expression.
		/// </summary>
		/// <param name="format">
		/// A value indicating Json expression is formatted or not.
		/// </param>
		/// <returns>
		/// Json expression.
		/// </returns>
		public string ToJson(bool format)
		{
			return JsonSerializer.SerializeToString(this, format);
		}

		/// <summary>
		/// Returns Json expression put into specified stream.
		/// </summary>
		/// <param name="stream">
		/// Json expression is put into this stream.
		/// </param>
		/// <param name="format">
		/// A value indicating Json expression is formatted or not.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// stream is Null.
		/// </exception>
		public void ToJson(Stream stream, bool format)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			JsonSerializer.SerializeToStream(this, stream, format);
		}
	}
}
