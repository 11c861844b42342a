namespace DradeZa.PDFTypes.Extended
{
  /// <summary>
  /// Adjacency directions
  /// </summary>
  public enum AdjacentType
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0,

    /// <summary>
    /// Horizontal, to the left
    /// </summary>
    HorizontalLeft = 1,

    /// <summary>
    /// Horizontal, to the right
    /// </summary>
    HorizontalRight = 2,

    /// <summary>
    /// Vertical, upwards
    /// </summary>
    VerticalUp = 3,

    /// <summary>
    /// Vertical, downwards
    /// </summary>
    VerticalDown = 4
  }

  /// <summary>
  /// Orthogonal corner directions
  /// </summary>
  public enum OrthogonalEnum
  {
    /// <summary>
    /// Top left
    /// </summary>
    TopLeft = 0,

    /// <summary>
    /// Top left, down
    /// </summary>
    TopLeftDown = 1,

    /// <summary>
    /// Top right
    /// </summary>
    TopRight = 2,

    /// <summary>
    /// Top right, down
    /// </summary>
    TopRightDown = 3,

    /// <summary>
    /// Bottom left
    /// </summary>
    BottomLeft = 4,

    /// <summary>
    /// Bottom left, up
    /// </summary>
    BottomLeftUp = 5,

    /// <summary>
    /// Bottom right
    /// </summary>
    BottomRight = 6,

    /// <summary>
    /// Bottom right, up
    /// </summary>
    BottomRightUp = 7,

    /// <summary>
    /// None
    /// </summary>
    None = 8
  }
}
