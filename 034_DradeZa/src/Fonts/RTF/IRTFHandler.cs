namespace DradeZa.Fonts.RTF
{
	/// <summary>
	/// This is an interface for handling the output of an Rich Text Format, but it is not a complete implementation of the specification.
	/// Specification
	/// http://www.microsoft.com/en-us/download/details.aspx?id=10725
	/// </summary>
	public interface IRTFHandler
	{
		void ProcessString(string pString);

		/// <summary>
		/// Push and Pop save and restore the formatting state around an RTF group, so they must be
		/// balanced.
		/// </summary>
		void Push();
		void Pop();

		void SetFont(string pFont);
		void SetFontSize(float pFontSize);
		/// <summary>
		/// Colour, alignment and font arrive as the raw strings found in the RTF.
		/// </summary>
		void SetColor(string pColor);

		void SetBold(bool pVal);
		void SetItalic(bool pVal);
		void SetUnderline(bool pVal);
		void SetStrikeThrough(bool pVal);

		void NewParagraph();

		void SetTextAlign(string pAlignment);
		void SetVerticalAlign(string pAlignment);
	}
}
