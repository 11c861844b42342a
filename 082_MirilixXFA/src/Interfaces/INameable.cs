namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Definition of the INameable interface. This is an 
  /// element that supports a name attribute
  /// </summary>
  internal interface INameable {

    /// <summary>
    /// Always returns the name attribute of an element
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Determines if the object is transparent to SOM
    /// </summary>
    bool IsTransparent { get; }
  }
}
