namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// Has the AbsoluteX, AbsoluteY, AbsoluteW, and AbsoluteH parameters.
  ///  
  public interface ICoordinates {
    /// <summary>
    /// Absolute position and size of the element, as opposed to X, Y, W and H, which are relative
    /// to its container.
    /// </summary>
    Measurement AbsoluteX { get; }
    Measurement AbsoluteY { get; }

    Measurement AbsoluteW { get; }
    Measurement AbsoluteH { get; }
  }
}
