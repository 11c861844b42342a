namespace DradeZa.PDFGraphics.Line.Components
{
  /// <summary>
  /// Components of a custom line style
  /// </summary>
  public enum LineStyleCustomComponentEnu
  {
    /// <summary>
    /// Dash
    /// </summary>
    Dash = 0,

    /// <summary>
    /// Space
    /// </summary>
    Space = 1,

    /// <summary>
    /// Dot
    /// </summary>
    Dot = 2,

    /// <summary>
    /// Text
    /// </summary>
    Text = 3,

    /// <summary>
    /// Vector
    /// </summary>
    Vector = 4
  }
}
