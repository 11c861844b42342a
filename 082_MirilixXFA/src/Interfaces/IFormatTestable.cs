namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Definition of the IFormatTestable interface. This is a type for 
  /// elements that support formmating rules after the fact based on 
  /// the datatype of the value that was entered
  /// </summary>
  internal interface IFormatTestable {
    /// <summary>
    /// Validation rule and error message used when an entered value fails the format test.
    /// </summary>
    Validate ValidationRule { get; }
    string Message { get; }
  }
}
