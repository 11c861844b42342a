/*
 * Represents a Type 3 font, whose glyphs are content streams kept in the font's CharProcs
 * dictionary. The constructor reads CharProcs, Resources, the required six-number FontMatrix and
 * the optional FontBBox. A code maps through an encoding table to a glyph name, then to a
 * CharProcs stream. That stream is wrapped in a Type3Glyph and cached by name, so later requests
 * for the same name from any code get the same instance. Widths do not come from the font:
 * GetWidth returns 0, and AdjustWidth scales a given width by the first matrix element.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using System.Collections.Generic;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Fonts.Type3
{
    internal class Type3Font : AFont, IDocObjectTrackable, IFontEncoding
    {
        private const string KEY_CHARPROCS  = "CharProcs";
        private const string KEY_RESOURCES  = "Resources";
        private const string KEY_FONTMATRIX = "FontMatrix";
        private const string KEY_FONTBBOX   = "FontBBox";

        private Document _document;
        private DocObject _docObject;
        private PDFDictionary _fontDict;
        private PDFDictionary _fontDescriptor;
        private PDFDictionary _charProcs;
        private PDFDictionary _resources;
        private BBMatrix _fontMatrix;
        private BBRectangleF _fontBBox;
        private List<string> _encodings;
        private Dictionary<string, IGlyph> _glyphHash;

        public Type3Font(Document pDoc, DocObject pDocObject, PDFDictionary pFontDict, PDFDictionary pFontDescriptor)
            : base(PDFFactory.Worker.GetFontServiceProvider())
        {
            _document = pDoc;
            _docObject = pDocObject;
            _fontDict = pFontDict;
            _fontDescriptor = pFontDescriptor;
            _encodings = new List<string>();
            _glyphHash = new Dictionary<string, IGlyph>();
            Parse();
        }

        public PDFDictionary FontDict => _fontDict;

        public BBRectangleF BBox => _fontBBox;

        public BBMatrix Matrix => _fontMatrix;

        private void Parse()
        {
            _charProcs = _document.GetXRefItem(_fontDict[KEY_CHARPROCS]) as PDFDictionary;
            _resources = _document.GetXRefItem(_fontDict[KEY_RESOURCES]) as PDFDictionary;

            // FontMatrix is read without checks: a missing array or an entry that is not a number
            // throws here, and building the font fails.
            PDFArray ma = _fontDict[KEY_FONTMATRIX] as PDFArray;

            _fontMatrix = new BBMatrix(
                (ma[0] as PDFNumber).ValueFloat,
                (ma[1] as PDFNumber).ValueFloat,
                (ma[2] as PDFNumber).ValueFloat,
                (ma[3] as PDFNumber).ValueFloat,
                (ma[4] as PDFNumber).ValueFloat,
                (ma[5] as PDFNumber).ValueFloat
            );

            // Without a FontBBox entry, the field is left unassigned.
            PDFArray bba = _fontDict[KEY_FONTBBOX] as PDFArray;
            if(bba != null)
            {
                _fontBBox = PDFRectangle.ArrayToRectangleF(_document, bba);
            }
        }

        public override void Close(){}

        /// <summary>
        /// Every character and CID is reported as present; a missing CharProcs entry only shows up
        /// as the null glyph that GetGlyf returns.
        /// </summary>
        public override bool HasGlyf(char unicode)
        {
            return true;
        }

        public override bool CIDMapsToGlyf(int pCID)
        {
            return true;
        }

        public override IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0.0f, bool pIsVertical = false)
        {
            return GetGlyfHelper(_encodings, _glyphHash, pCode);
        }

        /// <summary>
        /// pEncoding must be a Type3Encoding; its name table and glyph cache are used instead of
        /// the font's own.
        /// </summary>
        public override IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = false, float pDesiredWidth = 0.0f)
        {
            var encoding = pEncoding as Type3Encoding;
            return GetGlyfHelper(encoding.Encodings, encoding.GlyphHash, pCode);
        }

        /// <summary>
        /// Codes outside the table return the shared NULL_TYPE3. When the resolved object is not a
        /// stream, NULL_TYPE3 is returned without being cached, so the same lookup runs again on
        /// the next request.
        /// </summary>
        private IGlyph GetGlyfHelper(List<string> pEncodings, Dictionary<string, IGlyph> pGlyphHash, int pCode)
        {
            if (pCode >= 0 && pCode < pEncodings.Count)
            {
                string encoding = pEncodings[pCode];
                if (pGlyphHash.ContainsKey(encoding))
                {
                    return pGlyphHash[encoding];
                }

                PDFXRefPtr xrefptr = _charProcs[encoding] as PDFXRefPtr;
                PDFObject obj = _document.GetXRefItem(xrefptr);

                if (obj != null && obj is PDFStream)
                {
                    PDFStream stream = obj as PDFStream;
                    Type3Glyph glyph = new Type3Glyph(this, _docObject, stream, _fontMatrix, true);
                    pGlyphHash.Add(encoding, glyph);
                    return glyph;
                }
                else
                {
                    return Type3Glyph.NULL_TYPE3;
                }
            }
            else
            {
                return Type3Glyph.NULL_TYPE3;
            }
        }

        public override float GetWidth(int pCode)
        {
            return 0;
        }

        public override float GetWidth(IEncoding pEncoding, int pCode)
        {
            return 0;
        }

        /// <summary>
        /// Elements[0] is the horizontal scale of FontMatrix. With the common [0.001 0 0 0.001 0
        /// 0], a width of 500 becomes 0.5.
        /// </summary>
        public override float AdjustWidth(float pWidth)
        {
            return pWidth * _fontMatrix.Elements[0];
        }

        /// <summary>
        /// Only glyphs created after this call get the new DocObject; glyphs already cached keep
        /// the one they were built with.
        /// </summary>
        public void UpdateDocObject(DocObject pDocObject)
        {
            _docObject = pDocObject;
        }

        public AEncoding BuildEncoding(Document pDoc, PDFFont pPDFFont)
        {
            return new Type3Encoding(pDoc, pPDFFont);
        }
    }
}
