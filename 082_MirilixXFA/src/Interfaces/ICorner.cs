namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary> 
  /// Represents the % corner; element type. The corner brackets
  /// closed by the corner > element.
  /// </summary>
  public interface ICorner {
    /// <summary>
    /// Reverses the corner's outside and inner radii.
    /// </summary>
    Inverted Inverted { get; }

    /// <summary>
    /// Specifies how adjacent edges are to be joined.
    /// </summary>
    Join Join { get; }

    /// <summary>
    /// Represents the outside radius of the corner.
    /// </summary>
    Measurement Radius { get; }
  }
}
