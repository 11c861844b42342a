namespace Mirilix.XFA.Interfaces {

  ///  
  /// The % linear; element is  used to fill in an underlying rectangle
  /// with a linear color transition when using a rectangle element type.
  ///  
  public interface ILinear {

    /// <summary>
    /// Specifies the linear direction for the fill method.
    /// </summary>
    DOMTemplate.LinearElementType LinearElementType { get; }
  }
}
