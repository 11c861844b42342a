/*
 * A font used while building PDF content. It records dependencies with resource names, collects
 * characters, measures widths and encodes text for content streams, and Finalize yields a PDFFont.
 */
using DradeZa.Fonts.Cache.FontItem;
using System.Collections.Generic;
using Mirilix.Fonts;

namespace DradeZa.Fonts.Builders
{
	public interface IBuilderFont
	{
		float Ascent { get; }
		float Descent { get; }
		AFont Font { get; }
		AFontItem FontItem { get; }
		string PostscriptName { get; }

		string AddDependency(DocObject pDependency);
		string GetResourceName(DocObject pDependency);

		void AddToCharSet(HashSet<char> pChars);

		float GetWidth(int pCode);
		string EncodeStringForContentStream(string pContent);
		bool CanReuseForText(string pText);
		PDFFont Finalize();
	}
}
