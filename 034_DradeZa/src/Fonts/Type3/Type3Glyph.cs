/*
 * Draws one Type 3 glyph by parsing its CharProcs content stream with the font matrix and running
 * it on the graphics object. Parsed content is cached per graphics factory type, so each backend
 * parses the stream once and later draws reuse it. Dim settings are written into a shared
 * DrawParams before each draw. The glyph cannot be filled with a pattern, cloned or centred, and
 * has no path to serialise.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using System.Collections.Generic;
using System.Threading;

namespace DradeZa.Fonts.Type3
{
    internal class Type3Glyph : DocObject, IGlyphDrawable
    {
        private Type3Font _type3Font;
        private Dictionary<string, PDFContent> _contentDict;
        private DrawParams _drawParams;
        private PDFStream _stream;
        private BBMatrix _fontMatrix;
        private bool _releaseStream;
        /// <summary>
        /// Shared result for codes with no usable glyph, built by the private constructor without a
        /// font, stream or matrix.
        /// </summary>
        public static Type3Glyph NULL_TYPE3;

        static Type3Glyph()
        {
            NULL_TYPE3 = new Type3Glyph();
        }

        private Type3Glyph()
        {
            _drawParams = new DrawParams(false);
            _type3Font = null;
            _contentDict = new Dictionary<string, PDFContent>();
        }

        public Type3Glyph(Type3Font pType3Font, DocObject pDocObject, PDFStream pStream, BBMatrix pFontMatrix, bool pReleaseStream)
            : base(pDocObject, pStream)
        {
            _drawParams = new DrawParams(false);
            _type3Font = pType3Font;
            // The font dictionary goes into m_oDict before LoadResources runs, so that call, made
            // next, sees the font's dictionary.
            m_oDict = _type3Font.FontDict;
            _stream = pStream;
            _fontMatrix = pFontMatrix;
            _releaseStream = pReleaseStream;
            LoadResources();
            _contentDict = new Dictionary<string, PDFContent>();
        }

        /// <summary>
        /// The newer drawing calls hand the dim over as DimParams, which the glyph's content takes whole (the flag
        /// form below dims with the page dim grey of the preferences).
        /// </summary>
        public void Draw(APDFGraphics g, float pTMOffset, BBMatrix pTextMatrix, int pMode, DimParams pDimParams, CancellationToken cancel, IImageCache imageCache)
        {
            // Dimming is set on each draw, so it follows the request of the current call on this
            // cached instance.
            _drawParams.DimParams = pDimParams;
            DrawContent(g, cancel, imageCache);
        }

        public void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, DimParams pDimParams, IImageCache imageCache)
            => DrawWithPattern(pPattern, g, cancel, pBaseMatrix, !pDimParams.IsNone, pDimParams.Value, imageCache);

        public void Draw(APDFGraphics g, float pTMOffset, BBMatrix pTextMatrix, int pMode, bool pDim, CancellationToken cancel, IImageCache imageCache)
        {
            // The flag form always uses the page dim grey from the preferences as the dim value.
            _drawParams.SetDim(pDim, APreferences.Keg.PageDimByte);
            DrawContent(g, cancel, imageCache);
        }

        private void DrawContent(APDFGraphics g, CancellationToken cancel, IImageCache imageCache)
        {
            PDFContent content;

            // Keyed by the full type name of the factory. A null result from ParseType3 is cached
            // as well, so that stream is not parsed again and draws nothing.
            var typekey = g.PDFGraphicsFactory.GetType().ToString();
            if (!_contentDict.TryGetValue(typekey, out content))
            {
                var streams = new List<PDFStream>(1);
                streams.Add(_stream);
                content = PDFContent.ParseType3(this, streams, _fontMatrix, cancel, _releaseStream, imageCache);
                _contentDict.Add(typekey, content);
            }

            if(content != null)
            {
                content.Draw(g, BBRectangle.Empty, cancel, null, _drawParams);
            }
        }

        public BBRectangleF BBox
        {
            get
            {
                return _type3Font.BBox;
            }
        }


        public IGlyph Clone()
        {
            return null;
        }

        public new void Dispose()
        {
            // Disposes the parsed content of every backend and empties the cache.
            foreach (var content in _contentDict.Values)
            {
                content.Dispose();
            }
            _contentDict.Clear();
        }

        public bool CenterGlyph
        {
            get { return false; }
            set { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// False tells callers to use Draw instead; both DrawWithPattern overloads end in
        /// NotSupportedException.
        /// </summary>
        public bool CanDrawWithPattern()
        {
            return false;
        }

        public void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, bool pDim, byte pDimValue, IImageCache imageCache)
        {
            throw new System.NotSupportedException();
        }

        public string SerializedPath
        {
            get { return string.Empty; }
        }
    }
}
