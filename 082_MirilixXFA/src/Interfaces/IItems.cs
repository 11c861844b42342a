namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The items element is the parent for a group of 
  /// similar child elements and provides access to them.
  ///  
  public interface IItems {

    /// <summary>
    /// Gets the number of children items.
    /// </summary>
    int ChildrenCount { get; }

    /// <summary>
    /// Gets the child items.
    /// </summary>
    IReadOnlyList<string> Children { get; }

    /// <summary>
    /// Gets the child items.
    /// </summary>
    IReadOnlyList<IInteger> Integers { get; }

    /// <summary>
    /// Gets the save element, which determines if the <items> element 
    /// saves with the form or not.
    /// </summary>
    Save Save { get; }

    /// <summary>
    /// Gets the child items.
    /// </summary>
    IReadOnlyList<IText> Texts { get; }
  }
}
