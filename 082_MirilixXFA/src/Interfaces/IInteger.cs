namespace Mirilix.XFA.Interfaces {

  ///  
  /// An XML element that holds always valid integer data.
  ///  
  public interface IInteger {

    /// <summary>
    /// The interger value
    /// </summary>
    int Value { get; }
  }
}
