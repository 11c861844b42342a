namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// Definition of the IScopeable interface. This is an 
  /// element that supports the scope attribute
  ///  
  internal interface IScopable {

    /// <summary>
    /// Always return the value of the scope attribute
    /// </summary>
    Scope Scope { get; }
  }
}
