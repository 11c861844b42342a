/*
 * Wraps a System.Drawing font behind IBBFont, forwarding name, size and style flags to it,
 * measuring text through it and disposing it with the wrapper.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;

namespace DradeZa.PDFGraphicsWin.GDI
{
	 internal class BBFontGDI : IBBFont
	 {
		 public BBFontGDI(string pFamilyName, float pSize)
		 {
			 Font = new Font(pFamilyName, pSize);
		 }

		 public Font Font { get; }

		 public string Name => Font.Name;
		 public float Size => Font.Size;
		 public bool Bold => Font.Bold;
		 public bool Italic => Font.Italic;
		 public bool Underline => Font.Underline;
		 public bool Strikethrough => Font.Strikeout;

		 /// <summary>
		 /// Builds the copy from the family name and the new size only, so, as with the
		 /// constructor, the result always has regular style.
		 /// </summary>
		 public IBBFont Clone(float pSize)
		 {
			 return new BBFontGDI(Font.FontFamily.Name, pSize);
		 }

		 public BBSizeF MeasureText(string pText)
		 {
			 return DrawingUtil.MeasureText(Font, pText).ToBB();
		 }

		 public void Dispose()
		 {
			 Font?.Dispose();
		 }
	 }
}
