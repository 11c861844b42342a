namespace DradeZa.Fonts.RTF
{
  /// <summary>
  /// Receives the content and formatting read from rich text
  /// </summary>
  public interface IRTFHandler
  {
    /// <summary>
    /// Processes a run of text
    /// </summary>
    void ProcessString(string pString);

    /// <summary>
    /// Saves the current formatting state
    /// </summary>
    void Push();

    /// <summary>
    /// Restores the last saved formatting state
    /// </summary>
    void Pop();

    /// <summary>
    /// Sets the font
    /// </summary>
    void SetFont(string pFont);

    /// <summary>
    /// Sets the font size
    /// </summary>
    void SetFontSize(float pFontSize);

    /// <summary>
    /// Sets the color
    /// </summary>
    void SetColor(string pColor);

    /// <summary>
    /// Sets bold
    /// </summary>
    void SetBold(bool pVal);

    /// <summary>
    /// Sets italic
    /// </summary>
    void SetItalic(bool pVal);

    /// <summary>
    /// Sets underline
    /// </summary>
    void SetUnderline(bool pVal);

    /// <summary>
    /// Sets strike through
    /// </summary>
    void SetStrikeThrough(bool pVal);

    /// <summary>
    /// Starts a new paragraph
    /// </summary>
    void NewParagraph();

    /// <summary>
    /// Sets the horizontal text alignment
    /// </summary>
    void SetTextAlign(string pAlignment);

    /// <summary>
    /// Sets the vertical alignment
    /// </summary>
    void SetVerticalAlign(string pAlignment);
  }
}
