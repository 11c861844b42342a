namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Definition of the IContentHolder interface. This is 
  /// an element that may hold content
  /// </summary>
  internal interface IContentHolder {

    /// <summary>
    /// Always returns the content of an IContent
    /// </summary>
    Content Content { get; }
  }
}
