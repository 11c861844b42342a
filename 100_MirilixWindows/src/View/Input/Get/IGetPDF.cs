namespace Mirilix.Windows.View.Input.Get {
  /// <summary>
  /// Marks a get operation as being about a PDF document.
  /// </summary>
  public interface IGetPDF {
    /// <summary>
    /// A value indicating whether or not the user can switch their PDF document
    /// context in the middle of a "get" operation.
    /// </summary>
    bool AllowDocumentSwitching { get; }
  }
}
