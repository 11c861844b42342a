namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// Defines the tab order for the element that contains the traverse element. 
  ///  
  public interface ITraverse {
    /// <summary>
    /// Operation, target reference and optional script of one tab-order step.
    /// </summary>
    IExtras Extras { get; }
    TraverseOperation Operation { get; }
    string Ref { get; }
    IScript Script { get; }
  }
}
