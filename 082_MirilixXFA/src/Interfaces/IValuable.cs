namespace Mirilix.XFA.Interfaces {
  /// <summary>
  /// Definition of the IValuable interface. This is an 
  /// element that may validate its value
  /// </summary>
  internal interface IValuable {

    /// <summary>
    /// Test to check that given candidate value is among the list 
    /// of legal values.
    /// </summary>
    /// For text, numeric and dateTime fields and content areas this just tests
    /// whether the candidate value is the legal value.
    bool IsAllowedValue(string value);
  }
}
