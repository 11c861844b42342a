namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The draw elevent is for adding text to an XFA form.
  ///  
  public interface IDraw : IFixedContentContainer, IContainer {
    /// <summary>
    /// Formatting, accessibility and layout parts of a draw; the value comes from
    /// IFixedContentContainer.
    /// </summary>
    IFont Font { get; }
    IAssist Assist { get; }
    IDesc Desc { get; }
    IExtras Extras { get; }
    IKeep Keep { get; }
    IMargin Margin { get; }
    IPara Para { get; }
    string Relevant { get; }
    Angle Rotate { get; }
    ITraversal Traversal { get; }
  }
}
