using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using MultiProjectionAutoAlignment.Utilities;


namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
  /// <summary>
  /// ペイント処理
  /// このクラスは Json definition-class for draw-mark, calc-text-size, draw-text にマッピングされています。
  /// 
  /// /projector-center/remote/core/gui/adjust_drawing.py	
  /// /remote/core/gui/adjust_drawing.py
  /// 
  /// </summary>
  public static class AdjustDrawingValue
  {
    /// <summary>
    /// マーカーの大きさ
    /// </summary>
    public const int MarkerLength = 40;
    /// <summary>
    /// Marker sizes are in pixels of the projector drawing area; a marker is 40 long and 5 thick.
    /// </summary>
    public const int MarkerThickness = 5;
    /// <summary>
    /// The selected corner is drawn in ActiveMarkerColor so it stands out from the other three,
    /// which use MarkerColor.
    /// </summary>
    public static readonly Color MarkerColor = Color.FromArgb(0, 255, 0);
    public static readonly Color ActiveMarkerColor = Color.FromArgb(255, 0, 0);
    public static readonly Color MarkerLineColor = Color.FromArgb(0, 128, 255);
    public static readonly Color OverlappingRegionColor = Color.FromArgb(200, 200, 200);

    /// <summary>
    /// The numbers go clockwise from the top left, so the next corner is (value + 1) % 4, e.g.
    /// BottomLeft (3) wraps to TopLeft (0).
    /// </summary>
    public enum SelectedMarkerPosition
    {
      TopLeft = 0,
      TopRight = 1,
      BottomRight = 2,
      BottomLeft = 3,
    }
  }

  /// <summary>
  /// 文字列サイズ計算情報 (HTTP POST 
  /// calc-text-size.json	
  /// </summary>

  [DataContract()]
  public class CalcTextSizeRequestInformation : IJsonSerializable
  {
    /// <summary>
    /// 文字列
    /// </summary>
    [DataMember(Name = "message")]
    private string _message;

    /// <summary>
    /// 文字列の位置
    /// </summary>
    [DataMember(Name = "point")]
    private IEnumerable<int> _point;

    /// <summary>
    /// 文字列サイズ計算情報 (HTTP POST 
    /// calc-text-size.json
    /// </summary>
    /// <param name="message"></param>
    /// <param name="point"></param>
    public CalcTextSizeRequestInformation(
      [Localizable(false)]string message, 
      Point point)
    {
      // A null message is rejected here so the JSON sent always holds a string for "message".
      this._message = message ?? throw new ArgumentNullException(nameof(message));
      // The point is stored in the array form written to "point"; the Point property turns it back
      // when read.
      this._point = WebApiDataConverter.PointToArray(point);
    }

    /// <summary>
    /// 文字列
    /// </summary>
    public string Message
    {
      get { return this._message;  }
    }

    /// <summary>
    /// 位置取得
    /// </summary>
    public Point Point
    {
      get
      {
        return WebApiDataConverter.CollectionToPoint(this._point);
      }
    }

    /// <summary>
    /// format is passed on to the serializer and selects indented or compact output.
    /// </summary>
    public string ToJson(bool format)
    {
      return JsonSerializer.SerializeToString(this, format);
    }

    public void ToJson(Stream stream, bool format)
    {
      if (stream == null) { throw new ArgumentNullException(nameof(stream)); }
      JsonSerializer.SerializeToStream(this, stream, format);
    }
  }

  /// <summary>
  /// 文字列サイズ計算結果 (HTTP POST 
  /// calc-text-size.json	
  /// </summary>

  [DataContract()]
  public class CalcTextSizeResponseInformation
  {
    /// <summary>
    /// サイズ
    /// </summary>
    [DataMember(Name = "rect")]
    private IEnumerable<int> _rectangle;
    /// <summary>
    /// Private so outside callers go through the Rectangle constructor or FromJson, which both
    /// supply the "rect" array.
    /// </summary>
    private CalcTextSizeResponseInformation(IEnumerable<int> list)
    {
      this._rectangle = list ?? throw new ArgumentNullException(nameof(list));
    }

    /// <summary>
    /// サイズ取得
    /// </summary>
    public Rectangle Rectangle
    {
      get
      {
        // The Rectangle is built again from the stored array on every read, so a changed array
        // shows up in the next read.
        return WebApiDataConverter.CollectionToRectangle(this._rectangle);
      }
    }

    /// <summary>
    /// 文字列の領域から作成する
    /// </summary>
    public CalcTextSizeResponseInformation(Rectangle rect) :
      this(WebApiDataConverter.RectangleToArray(rect))
    { }

    /// <summary>
    /// 文字列サイズ計算結果
    /// Json 定義から取り込まれたクラスを作る
    /// </summary>
    /// <param name="json"></param>
    public static CalcTextSizeResponseInformation FromJson(string json)
    {
      if (json == null) { throw new ArgumentNullException(nameof(json)); }
      // The deserializer fills _rectangle without running a constructor, so its null check is
      // skipped.
      var deserialized = JsonSerializer.DeserializeFromString<CalcTextSizeResponseInformation>(json);
      // Passing the result through the private constructor makes a response with no "rect" field
      // throw ArgumentNullException here instead of failing later in Rectangle.
      return new CalcTextSizeResponseInformation(deserialized._rectangle);
    }
  }

  /// <summary>
  /// 文字列描画情報 (HTTP POST 
  /// draw-text.json	
  /// </summary>

  [DataContract()]
  public class DrawTextRequestInformation : IJsonSerializable
  {
    /// <summary>
    /// 文字列
    /// </summary>
    [DataMember(Name = "message")]
    private string _message;

    /// <summary>
    /// 文字列の位置
    /// </summary>
    [DataMember(Name = "point")]
    private IEnumerable<int> _point;

    /// <summary>
    /// 文字列の色
    /// </summary>
    [DataMember(Name = "color")]
    private IEnumerable<int> _color;

    /// <summary>
    /// Flip
    /// </summary>
    [DataMember(Name = "flip")]
    private bool _flip;

    /// <summary>
    /// 文字列描画情報 (HTTP POST 
    /// draw-text.json
    /// </summary>
    /// <param name="message"></param>
    /// <param name="point"></param>
    /// <param name="color"></param>
    /// <param name="flip"></param>
    public DrawTextRequestInformation(
        [Localizable(false)]string message,
      Point point,
      Color color,
      bool flip)
    {
      this._message = message ?? throw new ArgumentNullException(nameof(message));
      // Point and colour are stored as int arrays because the JSON holds lists of numbers for
      // "point" and "color".
      this._point = WebApiDataConverter.PointToArray(point);
      this._color = WebApiDataConverter.ColorToArray(color);
      // flip is sent as given; this class does not transform the point or the message when it is
      // true.
      this._flip = flip;
    }

    /// <summary>
    /// 文字列
    /// </summary>
    public string Message { get { return this._message; } }

    /// <summary>
    /// 文字列の位置
    /// </summary>
    public Point Point
    {
      get
      {
        return WebApiDataConverter.CollectionToPoint(this._point);
      }
    }

    /// <summary>
    /// 文字列色
    /// </summary>
    public Color Color
    {
      get
      {
        return WebApiDataConverter.CollectionToColor(this._color);
      }
    }

    /// <summary>
    /// Flip
    /// </summary>
    public bool Flip
    {
      get
      {
        return this._flip;
      }
    }

    public string ToJson(bool format)
    {
      return JsonSerializer.SerializeToString(this, format);
    }

    public void ToJson(Stream stream, bool format)
    {
      if (stream == null) { throw new ArgumentNullException(nameof(stream)); }
      JsonSerializer.SerializeToStream(this, stream, format);
    }
  }
}
