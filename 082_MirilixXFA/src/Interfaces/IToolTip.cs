namespace Mirilix.XFA.Interfaces {

  ///  
  /// The % ToolTip; element is used to set the tool tip in the PDF form
  /// for a given element, such as an image button in a form.  The 
  /// tool tip element type is a TTS element.
  ///  
  public interface IToolTip {
    /// <summary>
    /// Tool tip text and its resource id.
    /// </summary>
    string Content { get; }
    string RID { get; }
  }
}
