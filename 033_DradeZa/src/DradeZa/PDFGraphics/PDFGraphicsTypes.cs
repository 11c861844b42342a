namespace DradeZa.PDFGraphics
{
  /// <summary>
  /// Clipping rules
  /// </summary>
  internal enum ClippingEnum
  {
    /// <summary>
    /// None is 0 so that a default-initialized value means no clipping; the two winding rules match
    /// the fill modes of the same names.
    /// </summary>
    None = 0,
    NonZeroWinding = 1,
    OddEven = 2
  }

  /// <summary>
  /// What is copied when a graphics state is cloned
  /// </summary>
  public enum GSCloneEnum
  {
    /// <summary>
    /// Nothing
    /// </summary>
    None = 0,

    /// <summary>
    /// Values
    /// </summary>
    Value = 1,

    /// <summary>
    /// Matrix
    /// </summary>
    Matrix = 2,

    /// <summary>
    /// Matrix and values
    /// </summary>
    MatrixValue = 3,

    /// <summary>
    /// Matrix with text
    /// </summary>
    MatrixwText = 4,

    /// <summary>
    /// Full
    /// </summary>
    Full = 5,

    /// <summary>
    /// Full with text
    /// </summary>
    FullwText = 6
  }

  /// <summary>
  /// A path segment given by two points
  /// </summary>
  public struct PDFPathStruct
  {
    /// <summary>
    /// X of the first point
    /// </summary>
    public float X1;

    /// <summary>
    /// Y of the first point
    /// </summary>
    public float Y1;

    /// <summary>
    /// X of the second point
    /// </summary>
    public float X2;

    /// <summary>
    /// Y of the second point
    /// </summary>
    public float Y2;
  }

  /// <summary>
  /// How a path is terminated
  /// </summary>
  internal enum PDFPathTerminatorTypeEnu : byte
  {
    /// <summary>
    /// Values run 0 to 10 in a byte; each Winding/Alternate pair differs only in fill rule, and
    /// Noop ends the path without painting it.
    /// </summary>
    Stroke = 0,
    StrokeClose = 1,
    StrokePattern = 2,
    StrokeClosePattern = 3,
    FillWinding = 4,
    FillAlternate = 5,
    FillStrokeWinding = 6,
    FillStrokeAlternate = 7,
    FillStrokeCloseWinding = 8,
    FillStrokeCloseAlternate = 9,
    Noop = 10
  }
}
