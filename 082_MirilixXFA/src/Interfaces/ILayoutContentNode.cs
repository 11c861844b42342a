namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Layout node for content that may be split across areas, using a character range and a split
  /// type.
  /// </summary>
  public interface ILayoutContentNode : ILayoutElement {

    /// <summary>
    /// Gets the absolute X of the node
    /// </summary>
    Measurement XOffset { get; }

    /// <summary>
    /// Gets the absolute Y of the node
    /// </summary>
    Measurement YOffset { get; }

    /// <summary>
    /// The interval of the content that we want this 
    /// node to be partitioned into
    /// </summary>
    int SplitCharStart { get; }

    /// <summary>
    /// The interval of the content that we want this 
    /// node to be partitioned into
    /// </summary>
    int SplitCharStop { get; }

    /// <summary>
    /// Specifies the type of split that we are going to tell the native
    /// component to perform on the content of this node. 
    /// This is not just the 'expand' or 'wrap' cases. We actually might specify a 
    /// new layoutarea or padding. The native component has the ability to specifically 
    /// tell us whether to use layout orientation or twisted orientation when we need 
    /// East-Asian phrasing. We don't worry about that, just do the things the component 
    /// looks for here and it will take care of the rest (by querying the EA element)
    /// </summary>
    LayoutContentSplitType SplitType { get; }
  }
}
