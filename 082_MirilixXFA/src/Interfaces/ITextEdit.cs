namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;
  using Mirilix.XFA.DOMConfig;

  ///  
  /// A text field used to enter text.
  ///  
  public interface ITextEdit {
    /// <summary>
    /// Rich text, multi-line, and horizontal and vertical scroll switches of a text field widget.
    /// </summary>
    BinaryValue AllowRichText { get; }
    ScrollPolicy HScrollPolicy { get; }
    BinaryValue MultiLine { get; }
    ScrollPolicy VScrollPolicy { get; }
  }
}
