using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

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
			get { return _pFont.FaceNames.GetLocaleName(0); }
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

		/// <summary>
		/// The size argument is ignored; the clone shares the same DirectWrite font.
		/// </summary>
		public IBBFont Clone(float pSize)
		{
			return new BBFontDX(_pFont);
		}
	}
}
