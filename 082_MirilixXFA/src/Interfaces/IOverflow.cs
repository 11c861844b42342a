namespace Mirilix.XFA.Interfaces {

  ///  
  /// The % overflow; element specifies where any subform content of a 
  /// subformSet that does not fit on the current page is to be directed.
  ///  
  /// <remarks>
  /// The overflow element is always associated with the immediate
  /// containing subformset element opposed to the subformset
  /// to which it belongs. This has potentially strange
  /// ramifications for the Acroform execution.
  /// </remarks>
  public interface IOverflow {
    /// <summary>
    /// SOM references to the leader, target and trailer used when content overflows.
    /// </summary>
    string Leader { get; }
    string Target { get; }
    string Trailer { get; }
  }
}
