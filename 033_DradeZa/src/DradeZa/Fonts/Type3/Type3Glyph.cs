/*
 * Wraps one Type 3 character procedure as a drawable glyph. The constructor puts the glyph stream
 * into a PDFContent whose content matrix is extended by the font matrix, and Draw renders that
 * content with the glyph's draw parameters. A single static instance with no font or content
 * stands for a missing glyph, and drawing it renders nothing.
 */
using System;
using System.Collections.Generic;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.Fonts.Type3
{
	internal class Type3Glyph : DocObject, IGlyphDrawable, IGlyph
	{
		private Type3Font m_oType3Font;

		private PDFContent m_oContent;

		private DrawParams m_oDrawParms;

		public static Type3Glyph NULL_TYPE3;

		static Type3Glyph()
		{
			Type3Glyph.NULL_TYPE3 = new Type3Glyph();
		}

		private Type3Glyph() : base(null, null, null)
		{
			this.m_oDrawParms = new DrawParams(false);
			this.m_oType3Font = null;
			this.m_oContent = null;
		}

		public Type3Glyph(Type3Font pType3Font, Document pDoc, DocObject pDocObject, PDFStream pStream, Matrix pFontMatrix, bool pReleaseStream) : base(pDoc, pDocObject, pStream)
		{
			this.m_oDrawParms = new DrawParams(false);
			this.m_oType3Font = pType3Font;
			// The glyph's dictionary is switched from the glyph stream to the font dictionary
			// before PDFObj_Copied runs.
			this.m_oDict = this.m_oType3Font.FontDict;
			this.PDFObj_Copied();
			List<PDFStream> list = new List<PDFStream>(1);
			list.Add(pStream);
			this.m_oContent = new PDFContent(pDoc, this, list, RectangleF.Empty, false, false, pReleaseStream);
			// The font matrix maps the glyph-space units of the stream into text space, as the
			// Type 3 format defines.
			this.m_oContent.AppendContentMatrix(pFontMatrix);
		}

		public void Draw(APDFGraphics g, float pTMOffset, Matrix pTextMatrix, int pMode, bool pDim)
		{
			// Dimming is set on each draw, so it follows the request of the current call on this
			// cached glyph.
			this.m_oDrawParms.SetDim(pDim, PreferenceKeg.PageDimByte);
			if (this.m_oContent != null)
			{
				this.m_oContent.Draw(g, Rectangle.Empty, -1, this.m_oDrawParms);
			}
		}

		public RectangleF BBox
		{
			get
			{
				return this.m_oType3Font.BBox;
			}
		}

		public IGlyph Clone()
		{
			return null;
		}

		public new void Dispose()
		{
			this.m_oContent.Dispose();
		}

		/// <summary>
		/// These glyphs are never centered, and setting the flag throws NotSupportedException.
		/// </summary>
		public bool CenterGlyph
		{
			get
			{
				return false;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
	}
}
