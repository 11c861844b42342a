namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using Mirilix.XFA.SOM;
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// One node of the layout tree; ChildNodes lets a walk go down from a layout area to the elements
  /// placed within it.
  /// </summary>
  public interface ILayoutElement {
    /// <summary>
    /// Absolute size and position of the node.
    /// </summary>
    Measurement AbsoluteH { get; }
    Measurement AbsoluteW { get; }
    Measurement AbsoluteX { get; }
    Measurement AbsoluteY { get; }
    IEnumerable<ILayoutElement> ChildNodes { get; }
    string Name { get; }

    /// <summary>
    /// SOM expression for the root container that SOMAddress is relative to.
    /// </summary>
    SOMExpression RootSOMExpression { get; }

    /// <summary>
    /// Returns the SOMAddress of the node relative to the root container
    /// </summary>
    SOMExpression SOMAddress { get; }

    /// <summary>
    /// Returns the layout area for which information is being encapsulated
    /// by this node. The presumption here is that we are destructing into 
    /// layout areas and that one layout tree node represents one layout area.
    /// This in turn links layout elements, since one can move from layout area
    /// to contained elements to layout elements rooted in these layout areas.
    /// </summary>
    ILayoutArea LayoutArea { get; }
    /// <summary>
    /// XFA element name of the node, apart from Name.
    /// </summary>
    string XFAName { get; }
  }
}
