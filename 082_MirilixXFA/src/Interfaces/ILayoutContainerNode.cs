namespace Mirilix.XFA.Interfaces {

  /// <summary>
  /// Layout node for a container, as opposed to ILayoutContentNode, which carries split content.
  /// </summary>
  public interface ILayoutContainerNode : ILayoutElement {

    /// <summary>
    /// Returns the index of the XFA container relative to 
    /// the parent container.
    /// </summary>
    int ContainerIndex { get; }
  }
}
