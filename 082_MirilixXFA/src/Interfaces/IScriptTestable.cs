namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Definition of the IScriptTestable interface. This is a type for 
  /// elements that support validation rules after the fact based on 
  /// a script entry only
  /// </summary>
  internal interface IScriptTestable {

    /// <summary>
    /// Always returns the Validate instance
    /// </summary>
    Validate ValidationRule { get; }

    /// <summary>
    /// Returns the message for the error pop-up that should appear
    /// when the value entered in the form corresponding to this
    /// element violates a validation test of ValidationRule
    /// </summary>
    string Message { get; }
  }
}
