namespace Mirilix.XFA.Interfaces {
  ///  
  /// The % value; element is either a Draw or Field instance.
  ///  
  public interface IFixedContentContainer {
    /// <summary>
    /// Retrieves the values in a draw or field element.
    /// </summary>
    IValue Value { get; }
  }
}
