using Mirilix.Core.Utility;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Encoding;

namespace DradeZa.Fonts
{
	/// <summary>
	/// A shared interface for how to build a simple font encoding
	/// </summary>
	internal interface IFontEncoding
	{
		/// <summary>
		/// Builds the simple encoding for pFont using data held in pDoc.
		/// </summary>
		AEncoding BuildEncoding(Document pDoc, PDFFont pFont);
	}
}
