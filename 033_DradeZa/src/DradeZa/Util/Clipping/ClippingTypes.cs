namespace DradeZa.Util.Clipping
{
  /// <summary>
  /// Polygon clipping operations
  /// </summary>
  public enum PolygonClipModeEnu
  {
    /// <summary>
    /// Union
    /// </summary>
    Union = 0,

    /// <summary>
    /// Intersection
    /// </summary>
    Intersection = 1,

    /// <summary>
    /// A minus B
    /// </summary>
    AMinusB = 2,

    /// <summary>
    /// B minus A
    /// </summary>
    BMinusA = 3
  }

  /// <summary>
  /// Polyline clipping operations
  /// </summary>
  public enum PolylineClipModeEnu
  {
    /// <summary>
    /// Intersection
    /// </summary>
    Intersection = 0,

    /// <summary>
    /// Subtraction
    /// </summary>
    Subtraction = 1
  }

  /// <summary>
  /// Vertex kinds in a path
  /// </summary>
  public enum VertexPathType : byte
  {
    /// <summary>
    /// Start of a figure
    /// </summary>
    Start = 0,

    /// <summary>
    /// Line
    /// </summary>
    Line = 1,

    /// <summary>
    /// Bezier spline
    /// </summary>
    BezierSpline = 3,

    /// <summary>
    /// Close of a figure
    /// </summary>
    Close = 0x81
  }
}
