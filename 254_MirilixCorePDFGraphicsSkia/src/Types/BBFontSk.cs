using SkiaSharp;
using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities;
using DradeZa.Util;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
	/// <summary>
	/// Font descriptor.  Retains the properties necessary to draw text with, together with the typeface
	/// it draws with, which is destroyed by Dispose.
	/// </summary>
	internal class BBFontSk : IBBFont
	{
		#region Fields&Properties
		private SKTypeface _skTypeface;

		private bool _bold;
		private string _fontFamilyName;
		private bool _italic;

		/// <summary> 
		/// Should be called BEFORE IPDFPen.Typeface is called, since Font will dispose of an existing
		/// Pen's Typeface.
		/// </summary>
		public BBFontSk(string pFontFamilyName, float pFontSize)
		{
			_fontFamilyName = pFontFamilyName;
			Size = pFontSize;
			// pFontFamilyName should be a System.FontFamily.Name
			_skTypeface = SKTypeface.FromFamilyName(pFontFamilyName);
		}

		public BBFontSk(BBFontSk copy, float pFontSize)
		{
			_fontFamilyName = copy._fontFamilyName;
			Size = pFontSize;

			_bold = copy.Bold;
			_italic = copy.Italic;
			Strikethrough = copy.Strikethrough;
			Underline = copy.Underline;

			// The copy builds its typeface from the source's typeface and flags, so the source may
			// be disposed afterwards.
			_skTypeface = SKTypeface.FromTypeface(copy._skTypeface, TypefaceStyle);
		}

		/// <summary>
		/// The typeface style that the Bold and Italic settings give together.
		/// </summary>
		private SKTypefaceStyle TypefaceStyle
		{
			get
			{
				if (_bold && _italic)
					return SKTypefaceStyle.BoldItalic;
				if (_bold)
					return SKTypefaceStyle.Bold;
				if (_italic)
					return SKTypefaceStyle.Italic;
				return SKTypefaceStyle.Normal;
			}
		}

		public bool Bold
		{
			get { return _bold; }
			set
			{
				_bold = value;
				var oldTypeface = _skTypeface;
				// The new face is derived from the current one with the style given by both the
				// Bold and Italic settings.
				_skTypeface = SKTypeface.FromTypeface(oldTypeface, TypefaceStyle);
				oldTypeface?.Dispose();
			}
		}

		public bool Italic
		{
			get { return _italic; }
			set
			{
				_italic = value;
				var oldTypeface = _skTypeface;
				_skTypeface = SKTypeface.FromTypeface(oldTypeface, TypefaceStyle);
				oldTypeface?.Dispose();
			}
		}

		public string Name
		{
			get { return _fontFamilyName; }
			set
			{
				_fontFamilyName = value;
				// Dispose only frees the typeface, so the font stays usable once a new typeface is
				// made on the next line.
				Dispose();
				_skTypeface = SKTypeface.FromFamilyName(_fontFamilyName, TypefaceStyle);
			}
		}

		public float Size { get; set; }

		public bool Strikethrough { get; set; }

		public bool Underline { get; set; }
		#endregion

		public IBBFont Clone(float pSize)
		{
			return new BBFontSk(this, pSize);
		}

		public void SetPaintProperties(SKPaint pPaint)
		{
			// The paint's existing typeface is disposed before it is replaced; a typeface shared
			// with another paint or font must not be left on pPaint.
			pPaint.Typeface?.Dispose();
			// The paint receives its own typeface copy, so disposing this font later leaves the
			// paint usable.
			pPaint.Typeface = SKTypeface.FromTypeface(_skTypeface, _skTypeface.Style);
			if (Strikethrough || Underline)
				PDFUtil.Report.Debug("Strikethrough and Underline text is not supported in Skia's Paint API.");

			pPaint.TextSize = Size;
		}

		public BBSizeF MeasureText(string pText)
		{
			SKRect bounds = new SKRect();
			using(var p = new SKPaint {Typeface = _skTypeface, TextSize = Size})
			{
				if (Strikethrough || Underline)
					PDFUtil.Report.Debug("Strikethrough and Underline text is not supported in Skia's Paint API.");

				p.MeasureText(pText, ref bounds);
				// Width and height come from the glyph bounds of the text, not its advance, so
				// leading and trailing spaces add nothing.
				return new BBSizeF(bounds.Width, bounds.Height);
			}
		}
		
		public void Dispose()
		{
			// Lets not allow GC to do this work, and just do it immediately.
			_skTypeface?.Dispose();
		}
	}
}
