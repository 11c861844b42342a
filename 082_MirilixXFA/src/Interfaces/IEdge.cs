namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The % edge; element. The edge element defines a line that 
  /// can define an edge in a line or rectangle element type.  
  /// The edge element can contain the following part elements:  
  /// < color>  
  /// < extras> 
  /// < presence>  
  /// < stroke>  
  /// < thickness> 
  /// 
  /// Also the edge element can contain the additional part 
  /// element <cap>  
  ///  
  public interface IEdge : IFormatting {
    /// <summary>
    /// Line-end style, the one part an edge has beyond the shared IFormatting members; rectangle
    /// edges and line elements both use this interface.
    /// </summary>
    Cap Cap { get; }
  }
}
