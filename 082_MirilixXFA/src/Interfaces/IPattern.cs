namespace Mirilix.XFA.Interfaces {

  ///  
  /// The %pattern; element is used to fill in an underlying rectangle
  /// with a pattern.
  ///  
  public interface IPattern {

    /// <summary>
    /// An element of the enumerated PatternElementType 
    /// which represents the pattern used in the fill method of 
    /// of a fill element.
    /// </summary>
    DOMTemplate.PatternElementType PatternElementType { get; }
  }
}
