namespace Mirilix.XFA.Interfaces {

  ///  
  /// The %radial; element is used to fill in an underlying rectangle
  /// with a radial color transition.
  ///  
  public interface IRadial {

    /// <summary>
    /// Specifies the radial direction for the fill method.
    /// </summary>
    DOMTemplate.RadialElementType RadialElementType { get; }
  }
}
