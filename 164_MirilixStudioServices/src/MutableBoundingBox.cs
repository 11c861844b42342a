namespace Mirilix.Studio.Services
{
  /// <summary>
  /// Box stored as origin plus size; MarkupDtoConverter only builds boxes with non-negative width
  /// and height.
  /// </summary>
  public class MutableBoundingBox : IBoundingBox
  {
    /// <summary>
    /// Gets or sets the x.
    /// </summary>
    /// <value>
    /// The x.
    /// </value>
    public double X { get; set; }

    /// <summary>
    /// Gets or sets the y.
    /// </summary>
    /// <value>
    /// The y.
    /// </value>
    public double Y { get; set; }

    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    /// <value>
    /// The width.
    /// </value>
    public double Width { get; set; }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    /// <value>
    /// The height.
    /// </value>
    public double Height { get; set; }
  }
}
