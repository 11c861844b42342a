namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Definition of the INullContentTestable interface. This is a type 
  /// for elements that support validation rules after the fact based on 
  /// a non-null entry.
  /// </summary>
  internal interface INullContentTestable {
    /// <summary>
    /// Validation rule and error message used when a required value is empty.
    /// </summary>
    Validate ValidationRule { get; }
    string Message { get; }
  }
}
