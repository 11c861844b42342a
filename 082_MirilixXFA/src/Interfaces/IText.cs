namespace Mirilix.XFA.Interfaces {

  ///  
  /// Zero or one % is rendered directly. If it contains
  /// a valid string of Unicode characters, the text element 
  /// occurs zero or more times.
  ///  
  public interface IText {
    /// <summary>
    /// Raw string of content
    /// </summary>
    string Content { get; }

    /// <summary>
    /// Maximum length of the text string. A zero (default value)
    /// means that the length of the string is unbounded.
    /// </summary>
    IInteger MaxChars { get; }

    /// <summary>
    /// Resource id used to locate the text in a localized resource.
    /// </summary>
    string Rid { get; }
  }
}
