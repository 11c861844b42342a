namespace Mirilix.XFA.Interfaces {

  ///  
  /// The %stipple; element is the child element used to determine if
  /// a stipple fill method is to be used instead of a solid fill .
  ///  
  public interface IStipple {

    /// <summary>
    /// Defines the percentage of opaque color present in a stipple fill method.
    /// </summary>
    IInteger Rate { get; }
  }
}
