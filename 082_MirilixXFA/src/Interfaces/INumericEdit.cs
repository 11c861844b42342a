namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// A numeric field used to enter a number.
  ///  
  public interface INumericEdit {
    /// <summary>
    /// Horizontal scroll policy of a numeric field's widget.
    /// </summary>
    ScrollPolicy HScrollPolicy { get; }
  }
}
