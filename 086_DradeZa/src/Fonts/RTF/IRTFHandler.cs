namespace DradeZa.Fonts.RTF
{
    /// <summary>
    /// Interface for any rtf handler.
    /// </summary>
    public interface IRTFHandler
    {
        /// <summary>
        /// Processes a section of rtf text.
        /// </summary>
        /// <param name="pString">The string to process</param>
        void ProcessString(string pString);

        /// <summary>
        /// Push the current rtf settings onto the stack.
        /// </summary>
        void Push();

        /// <summary>
        /// Pop the most recently added set of rtf settings off the stace.
        /// </summary>
        void Pop();

        /// <summary>
        /// Set the current rtf font.
        /// </summary>
        /// <param name="pFont">The font name to set to.</param>
        void SetFont(string pFont);

        /// <summary>
        /// Set the current rtf font size.
        /// </summary>
        /// <param name="pFontSize">The font size to set to.</param>
        void SetFontSize(float pFontSize);

        /// <summary>
        /// Set the current rtf color.
        /// </summary>
        /// <param name="pColor">The color in rtf notation to set to.</param>
        void SetColor(string pColor);

        /// <summary>
        /// Set the current rtf bold value.
        /// </summary>
        /// <param name="pVal">The bold value to set to.</param>
        void SetBold(bool pVal);

        /// <summary>
        /// Set the current rtf italic value.
        /// </summary>
        /// <param name="pVal">The italic value to set to.</param>
        void SetItalic(bool pVal);

        /// <summary>
        /// Set the current rtf underline value.
        /// </summary>
        /// <param name="pVal">The underline value to set to.</param>
        void SetUnderline(bool pVal);

        /// <summary>
        /// Set the current rtf strikethrough value.
        /// </summary>
        /// <param name="pVal">Thestrikethrough to set to.</param>
        void SetStrikeThrough(bool pVal);

        /// <summary>
        /// Processes a new paragraph via rtf.
        /// </summary>
        void NewParagraph();

        /// <summary>
        /// Set the text alignment.
        /// </summary>
        void SetTextAlign(string pAlignment);

        /// <summary>
        /// Set the vertical align.
        /// </summary>
        void SetVerticalAlign(string pAlignment);
    }
}
