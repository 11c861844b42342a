namespace Mirilix.XFA.Interfaces {

  ///  
  /// A date field used to enter a date with the month, year, and day.
  ///  
  public interface IDateTimeEdit {
    /// <summary>
    /// Extras and margin of a date field's widget; the margin sets the inset inside the field's
    /// box.
    /// </summary>
    IExtras Extras { get; }
    IMargin Margin { get; }
  }
}
