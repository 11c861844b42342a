namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The % line; element draws a line on the form from one 
  /// set of coordinates to another. Line is a draw or field 
  /// child element type.
  ///  
  public interface ILine {
    /// <summary>
    /// Line drawn by an edge; Hand sets which side of the path the thickness falls on, and Slope
    /// sets the direction.
    /// </summary>
    IEdge Edge { get; }
    Hand Hand { get; }
    Slope Slope { get; }
  }
}
