namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using Mirilix.XFA.DOMTemplate;


  ///  
  /// Contains the traverse object, which defines the tab order
  /// of the elements in a form.
  ///  
  public interface ITraversal {
    /// <summary>
    /// Extras, and the traverse entries that set the tab order out of this element.
    /// </summary>
    IExtras Extras { get; }
    IEnumerable<ITraverse> Traverses { get; }
  }
}
