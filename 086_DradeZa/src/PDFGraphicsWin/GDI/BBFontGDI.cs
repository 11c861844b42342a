/*
 * Adapts a System.Drawing font to the IBBFont interface. It reads style flags and size from the
 * wrapped GDI+ font, measures text through DrawingUtil, and disposes the font together with the
 * wrapper.
 */
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI;

internal class BBFontGDI : IBBFont
{
    public BBFontGDI(string pFamilyName, float pSize)
    {
        // Passes only family and size, so the font gets the default regular style and Bold,
        // Italic, Underline and Strikethrough start out false.
        Font = new Font(pFamilyName, pSize);
    }

    public Font Font
    {
        get;
    }

    public string Name => Font.Name;
    public float Size => Font.Size;
    public bool Bold => Font.Bold;
    public bool Italic => Font.Italic;
    public bool Underline => Font.Underline;
    public bool Strikethrough => Font.Strikeout;

    /// <summary>
    /// Rebuilds the font from its family name alone, so the clone keeps the family but takes the
    /// new size and the default style.
    /// </summary>
    public IBBFont Clone(float pSize) => new BBFontGDI(Font.FontFamily.Name, pSize);

    public BBSizeF MeasureText(string pText)
    {
        return (BBSizeF)DrawingUtil.MeasureText(Font, pText).ToBB();
    }

    public void Dispose() => Font?.Dispose();
}
