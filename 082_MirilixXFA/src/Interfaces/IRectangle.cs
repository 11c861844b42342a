namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using DOMTemplate;

  ///  
  /// The % rectangle; element draws a rectangle on the form. Rectangle
  /// is a drawn or field child element type.
  ///  
  public interface IRectangle {
    /// <summary>
    /// Corner and edge lists of a rectangle, plus its fill and the side each stroke is drawn on.
    /// </summary>
    IReadOnlyList<ICorner> Corners { get; }
    IReadOnlyList<IEdge> Edges { get; }
    IFill Fill { get; }
    Hand Hand { get; }
  }
}
