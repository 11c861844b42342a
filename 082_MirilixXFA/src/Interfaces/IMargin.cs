namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// Reserves space within the boundary of the user interface element
  /// for specified elements by defining the width of the margins.
  ///  
  public interface IMargin {
    /// <summary>
    /// Four insets, each taken off its side of the element's box.
    /// </summary>
    Measurement BottomInset { get; }
    Measurement LeftInset { get; }
    Measurement RightInset { get; }
    Measurement TopInset { get; }
  }
}
