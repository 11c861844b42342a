namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;
  using Mirilix.XFA.DOMConfig;

  ///  
  /// The % speak; element is used to dynamically set the speech string
  /// of a user interface element.  The speak element type is a 
  /// TTS element.
  ///  
  public interface ISpeak {
    /// <summary>
    /// Spoken text, its switch, its priority among the text-to-speech sources, and its resource id.
    /// </summary>
    string Content { get; }
    BinaryValue Disable { get; }
    Priority Priority { get; }
    string RID { get; }
  }
}
