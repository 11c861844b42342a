/*
 * Represents a Type 3 font, whose glyphs are content streams taken from the font's CharProcs
 * dictionary rather than from a font program. The constructor stores the dictionaries and calls
 * Load, which reads CharProcs, Resources, FontMatrix and the optional FontBBox. A glyph request
 * turns the code into a name through an encoding list, checks a cache for that name, and otherwise
 * builds and caches a Type3Glyph from the matching CharProcs stream. BuildEncoding creates the
 * Type3Encoding whose list and cache GetGlyf uses when it is given that encoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.Fonts.Type3
{
	internal class Type3Font : AFont, IDocObjectTrackable, IFontEncoding
	{
		private Document m_oDoc;

		private DocObject m_oDocObject;

		private PDFDictionary m_oFontDict;

		private PDFDictionary m_oFontDescriptor;

		private PDFDictionary m_oCharProcs;

		private PDFDictionary m_oResources;

		private Matrix m_oFontMatrix;

		private RectangleF m_oBBox;

		private List<string> m_oEncoding;

		private Dictionary<string, IGlyph> m_oGlyphHash;

		public Type3Font(Document pDoc, DocObject pDocObject, PDFDictionary pFontDict, PDFDictionary pFontDescriptor) : base(new FontServiceProvider())
		{
			this.m_oDoc = pDoc;
			this.m_oDocObject = pDocObject;
			this.m_oFontDict = pFontDict;
			this.m_oFontDescriptor = pFontDescriptor;
			this.m_oEncoding = new List<string>();
			this.m_oGlyphHash = new Dictionary<string, IGlyph>();
			this.Load();
		}

		public PDFDictionary FontDict
		{
			get
			{
				return this.m_oFontDict;
			}
		}

		public RectangleF BBox
		{
			get
			{
				return this.m_oBBox;
			}
		}

		public Matrix Matrix
		{
			get
			{
				return this.m_oFontMatrix;
			}
		}

		private void Load()
		{
			this.m_oCharProcs = (this.m_oDoc.Resolve(this.m_oFontDict["CharProcs"]) as PDFDictionary);
			this.m_oResources = (this.m_oDoc.Resolve(this.m_oFontDict["Resources"]) as PDFDictionary);
			// Load requires FontMatrix to be an array of at least six numbers. A missing entry or
			// a non-number element makes the reads below throw.
			PDFArray pDFArray = this.m_oFontDict["FontMatrix"] as PDFArray;
			float pM = (pDFArray[0] as PDFNumber).ValueFloat;
			float pM2 = (pDFArray[1] as PDFNumber).ValueFloat;
			float pM3 = (pDFArray[2] as PDFNumber).ValueFloat;
			float pM4 = (pDFArray[3] as PDFNumber).ValueFloat;
			float pM5 = (pDFArray[4] as PDFNumber).ValueFloat;
			float pM6 = (pDFArray[5] as PDFNumber).ValueFloat;
			this.m_oFontMatrix = new Matrix(pM, pM2, pM3, pM4, pM5, pM6);
			PDFArray pDFArray2 = this.m_oFontDict["FontBBox"] as PDFArray;
			// FontBBox is optional, and when it is missing the box stays RectangleF.Empty.
			if (pDFArray2 != null)
			{
				this.m_oBBox = PDFRectangle.ArrayToRectangleF(pDFArray2);
			}
		}

		public override void Close()
		{
		}

		public override IFontMatchItem GetFontMatchItem(string pFileName, DateTime pTimeStamp)
		{
			return null;
		}

		public override IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0f)
		{
			return this.GetGlyf(this.m_oEncoding, this.m_oGlyphHash, pCode);
		}

		public override IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = false, float pDesiredWidth = 0f)
		{
			// pEncoding must be a Type3Encoding, because its list and cache are read directly.
			Type3Encoding type3Encoding = pEncoding as Type3Encoding;
			return this.GetGlyf(type3Encoding.Encodings, type3Encoding.GlyphHash, pCode);
		}

		/// <summary>
		/// Codes outside the list return the shared NULL_TYPE3 placeholder, and so do names whose
		/// CharProcs entry does not resolve to a stream; the placeholder is never cached. Glyphs
		/// are cached by name, so two codes mapped to the same name share one Type3Glyph.
		/// </summary>
		private IGlyph GetGlyf(List<string> pEncoding, Dictionary<string, IGlyph> pGlyphHash, int pCode)
		{
			if (pCode >= 0 && pCode < pEncoding.Count)
			{
				string text = pEncoding[pCode];
				if (pGlyphHash.ContainsKey(text))
				{
					return pGlyphHash[text];
				}
				PDFXRefPtr pPtr = this.m_oCharProcs[text] as PDFXRefPtr;
				PDFObject pDFObject = this.m_oDoc.Resolve(pPtr);
				if (pDFObject != null && pDFObject is PDFStream)
				{
					PDFStream pStream = pDFObject as PDFStream;
					Type3Glyph type3Glyph = new Type3Glyph(this, this.m_oDoc, this.m_oDocObject, pStream, this.m_oFontMatrix, true);
					pGlyphHash.Add(text, type3Glyph);
					return type3Glyph;
				}
				return Type3Glyph.NULL_TYPE3;
			}
			return Type3Glyph.NULL_TYPE3;
		}

		public override float GetWidth(int pCode)
		{
			return 0f;
		}

		public override float GetWidth(IEncoding pEncoding, int pCode)
		{
			return 0f;
		}

		/// <summary>
		/// Scales a width by the first FontMatrix element. With the common [0.001 0 0 0.001 0 0], a
		/// width of 500 becomes 0.5.
		/// </summary>
		public override float AdjustWidth(float pWidth)
		{
			return pWidth * this.m_oFontMatrix.Elements[0];
		}

		/// <summary>
		/// Glyphs already cached keep the DocObject they were built with, and only glyphs created
		/// afterwards receive the new one.
		/// </summary>
		public void UpdateDocObject(DocObject pDocObject)
		{
			this.m_oDocObject = pDocObject;
		}

		public AEncoding BuildEncoding(Document pDoc, PDFFont pPDFFont)
		{
			return new Type3Encoding(pDoc, pPDFFont);
		}

		public override void Dispose()
		{
			this.m_oFontMatrix.Dispose();
			this.m_oFontMatrix = null;
		}
	}
}
