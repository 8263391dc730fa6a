/*
 * Describes a drawing area as JSON data: a top-level width and height, plus a detail object that
 * holds the panel size, an integer orientation and the layer rectangle. Each class keeps raw
 * integers in private fields bound to short JSON keys. Its properties rebuild Size or Rectangle
 * values on every read, so callers never handle the wire format. Only the top-level class parses
 * JSON, and the nested objects are filled as part of it.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
  /// <summary>
  /// 描画領域情報
  /// </summary>

  [DataContract()]
  public class DrawingAreaInformation
  {
    /// <summary>
    /// 描画領域の幅
    /// </summary>
    [DataMember(Name = "w")]
    private int _width;

    /// <summary>
    /// Height goes under the key "h" next to width under "w", and together they form the Size
    /// property.
    /// </summary>
    [DataMember(Name = "h")]
    private int _height;

    /// <summary>
    /// 描画領域の詳細
    /// </summary>
    [DataMember(Name = "detail")]
    private DrawingAreaDetail _detail;

    /// <summary>
    /// 描画領域のサイズ
    /// </summary>
    public Size Size { get { return new Size(this._width, this._height); } }

    /// <summary>
    /// 描画領域の詳細
    /// </summary>
    public DrawingAreaDetail Detail { get { return this._detail; } }

    public DrawingAreaInformation(Size size, DrawingAreaDetail detail)
    {
      // Size is split into separate width and height fields so the JSON carries plain integers,
      // and detail must not be null here.
      this._width = size.Width;
      this._height = size.Height;
      this._detail = detail ?? throw new ArgumentNullException(nameof(detail));
    }

    // Json 形式の情報をオブジェクトにする
    public static DrawingAreaInformation FromJson(string json)
    {
      if (json == null) { throw new ArgumentNullException(nameof(json)); }
      // Parses the whole tree, including detail, panel and layer, from one JSON string, and null
      // input throws before any parsing.
      return JsonSerializer.DeserializeFromString<DrawingAreaInformation>(json);
    }
  }

  [DataContract()]
  public class DrawingAreaDetail
  {
    /// <summary>
    /// パネル情報
    /// </summary>
    [DataMember(Name = "panel")]
    private PanelInfo _panel;

    /// <summary>
    /// 回転情報
    /// </summary>
    [DataMember(Name = "orientation")]
    private int _orientation;

    /// <summary>
    /// レイヤー情報
    /// </summary>
    [DataMember(Name = "layer")]
    private LayerInfo _layer;

    public PanelInfo Panel { get { return this._panel; } }

    public int Orientation { get { return this._orientation; } }

    public LayerInfo Layer { get { return this._layer; } }
    /// <summary>
    /// Panel and layer are required, while orientation is stored as given with no range check.
    /// </summary>
    public DrawingAreaDetail(PanelInfo panel, int orientation, LayerInfo layer)
    {
      this._panel = panel ?? throw new ArgumentNullException(nameof(panel));
      this._orientation = orientation;
      this._layer = layer ?? throw new ArgumentNullException(nameof(layer));
    }
  }

  [DataContract()]
  public class PanelInfo
  {
    /// <summary>
    /// パネルの幅
    /// </summary>
    [DataMember(Name = "w")]
    private int _width;

    /// <summary>
    /// パネルの高さ
    /// </summary>
    [DataMember(Name = "h")]
    private int _height;

    /// <summary>
    /// パネルのサイズ
    /// </summary>
    public Size Size { get { return new Size(this._width, this._height); } }

    public PanelInfo(Size size)
    {
      // Panel size is kept as two integers under the same w/h keys that the drawing area uses.
      this._width = size.Width;
      this._height = size.Height;
    }
  }

  [DataContract()]
  public class LayerInfo
  {
    /// <summary>
    /// 左上位置
    /// </summary>
    [DataMember(Name = "x")]
    private int _x;

    /// <summary>
    /// 左上位置
    /// </summary>
    [DataMember(Name = "y")]
    private int _y;

    /// <summary>
    /// レイヤーの幅
    /// </summary>
    [DataMember(Name = "w")]
    private int _width;

    /// <summary>
    /// レイヤーの高さ
    /// </summary>
    [DataMember(Name = "h")]
    private int _height;

    /// <summary>
    /// レイヤーの領域
    /// </summary>
    public Rectangle Rectangle { get { return new Rectangle(this._x, this._y, this._width, this._height); } }
    public LayerInfo(Rectangle rectangle)
    {
      // Stores a rectangle as x, y, w, h, so for example (10, 20, 300, 200) reads back unchanged
      // through Rectangle.
      this._x = rectangle.X;
      this._y = rectangle.Y;
      this._width = rectangle.Width;
      this._height = rectangle.Height;
    }
  }
}
