namespace Mirilix.XFA.Interfaces {
  using System;

  ///  
  /// The % content; element is a container for the characters
  /// that are displayed by the form. This containers element 
  /// content is any valid string of Unicode characters.
  ///  
  public interface IContent {
    /// <summary> 
    /// Raw character data inside the given element
    /// </summary>
    String PCData { get; }

    /// <summary>
    /// Inner XML
    /// </summary>
    String PCDataInnerXML { get; }

    /// <summary>
    /// Converts the value of this instance to a System.String.
    /// </summary>
    String ToString();
  }
}
