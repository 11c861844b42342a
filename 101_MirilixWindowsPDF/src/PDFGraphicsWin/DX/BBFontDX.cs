using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	/// <summary>
	/// DirectWrite font wrapper. Size is always 1, and underline and strikeout are always false.
	/// </summary>
	public class BBFontDX : IBBFont
	{
		private SharpDX.DirectWrite.Font _pFont;
		
		public BBFontDX(SharpDX.DirectWrite.Font pFont)
		{
			_pFont = pFont;
		}

		public SharpDX.DirectWrite.Font Font
		{
			get
			{
				return _pFont;
			}
		}

		public string Name
		{
			get { return _pFont.FontFamily.FamilyNames.GetString(0); }
		}

		public float Size
		{
			get { return 1.0f; }
		}

		public bool Bold
		{
			get { return _pFont.Weight == SharpDX.DirectWrite.FontWeight.Bold; }
		}

		public bool Italic
		{
			get { return _pFont.Style == SharpDX.DirectWrite.FontStyle.Italic; }
		}

		public bool Underline
		{
			get { return false; }
		}

		public bool Strickout
		{
			get { return false; }
		}

		public bool Strikethrough
		{
			get { return Strickout; }
		}

		/// <summary>
		/// Lays the text out in this font at its size of 1 and gives the laid-out width and height.
		/// </summary>
		public BBSizeF MeasureText(string pText)
		{
			using (var lFactory = new SharpDX.DirectWrite.Factory())
			using (var lFormat = new SharpDX.DirectWrite.TextFormat(lFactory, Name, _pFont.Weight, _pFont.Style, Size))
			using (var lLayout = new SharpDX.DirectWrite.TextLayout(lFactory, pText, lFormat, float.MaxValue, float.MaxValue))
			{
				return new BBSizeF(lLayout.Metrics.WidthIncludingTrailingWhitespace, lLayout.Metrics.Height);
			}
		}

		/// <summary>
		/// The DirectWrite font is shared with this font's clones, so it is not released here.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// The size argument is ignored; the clone shares the same DirectWrite font.
		/// </summary>
		public IBBFont Clone(float pSize)
		{
			return new BBFontDX(_pFont);
		}
	}
}
