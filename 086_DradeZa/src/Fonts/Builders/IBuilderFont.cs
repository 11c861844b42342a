/*
 * Declares a font that is being assembled for writing content. It records dependent objects and
 * hands back their resource names, collects used characters, and reports metrics and widths. It
 * also encodes strings for content streams and produces a PDFFont from Finalize.
 */
using System.Collections.Generic;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;

namespace DradeZa.Fonts.Builders
{
    public interface IBuilderFont
    {
        string AddDependency(DocObject pDependency);
        float Ascent { get; }
        float Descent { get; }
        string PostscriptName { get; }
        Mirilix.Fonts.AFont Font { get; }
        AFontItem FontItem { get; }
        string GetResourceName(DocObject pDependency);
        void AddToCharSet(HashSet<char> pChars);
        float GetWidth(int pCode);
        string EncodeStringForContentStream(string pContent);
        bool CanReuseForText(string pText);
        PDFFont Finalize();
    }
}
