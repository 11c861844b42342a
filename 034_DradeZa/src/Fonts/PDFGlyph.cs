/*
 * Wraps a glyph outline path and draws it onto a graphics backend. It can fill or stroke with a
 * brush or pen, fill through a pattern, or follow the PDF text rendering mode, where modes 4 to 7
 * also add the outline to the text state's working clip path. A backend-specific path is created
 * from Path on first use and cached per graphics type name, so several backends can draw one
 * glyph; the cache and each cached path are locked while in use. An optional italic angle shears
 * the outline once, in the constructor. Two shared placeholder glyphs stand for missing outlines,
 * and Dispose releases the cached backend paths.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace DradeZa.Fonts
{
    public class PDFGlyph : IGlyphDrawable
    {
        /// <summary>
        /// Placeholder for a glyph with no outline, built from the path builder before anything is
        /// added to it.
        /// </summary>
        public static readonly PDFGlyph EmptyGlyph;

        /// <summary>
        /// Placeholder drawn as a narrow box, built from the same builder after a rectangle at (0,
        /// 1) with width 0.5 and height 1 has been added.
        /// </summary>
        public static readonly PDFGlyph EmptyGlyphBox;

        public PDFPath Path { get; }

        public bool CenterGlyph { get; set; }

        private readonly float _italicAngle;

        static PDFGlyph()
        {
            var pathBuilder = new PDFPathBuilder();
            EmptyGlyph = new PDFGlyph(pathBuilder.Noop());
            pathBuilder.Rectangle(x: 0, y: 1, width: .5f, height: 1);
            EmptyGlyphBox = new PDFGlyph(pathBuilder.Noop());
        }

        /// <summary>
        /// Compares by reference: it returns true for null or for either shared placeholder, so
        /// another instance whose outline is empty still counts as non-empty.
        /// </summary>
        public static Boolean IsEmpty(IGlyph pGlyph)
        {
            if (pGlyph == null)
            {
                return true;
            }
            if (pGlyph == EmptyGlyph)
            {
                return true;
            }
            if (pGlyph == EmptyGlyphBox)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Backend paths keyed by the runtime type name of the graphics object; an entry is made on
        /// the first draw with that backend and stays until Dispose.
        /// </summary>
        private readonly Dictionary<string, IPDFGraphicsPath> _graphicsPathCache = new Dictionary<string, IPDFGraphicsPath>();

        public PDFGlyph(PDFPath pPath)
        {
            Path = pPath;
            _italicAngle = 0;
            CenterGlyph = false;
        }

        /// <summary>
        /// Shears the outline at once, so every backend path cached later already holds the slanted
        /// shape.
        /// </summary>
        public PDFGlyph(PDFPath pPath, float pItalicAngle)
        {
            Path = pPath;
            _italicAngle = pItalicAngle;

            ShearGlyph();
            CenterGlyph = false;
        }

        /// <summary>
        /// Creates the backend path from Path under the cache lock, so two threads drawing with a
        /// new backend type at the same time end up with only one entry.
        /// </summary>
        private IPDFGraphicsPath GetGraphicsPath(APDFGraphics pGraphics)
        {
            String graphicsType = pGraphics.GetType().Name;

            lock (_graphicsPathCache)
            {
                if (!_graphicsPathCache.TryGetValue(graphicsType, out var pdfGraphicsPath))
                {
                    pdfGraphicsPath = pGraphics.CreateGraphicsPath(Path);
                    _graphicsPathCache[graphicsType] = pdfGraphicsPath;
                }
                return pdfGraphicsPath;
            }
        }

        /// <summary>
        /// Builds a shear whose third element is tan(-angle in radians) and applies it to the Path
        /// object this glyph holds. For an angle of -12 degrees the factor is tan(12°), about
        /// 0.213; an angle of 0 leaves the outline as it is.
        /// </summary>
        private void ShearGlyph()
        {
            if (_italicAngle != 0)
            {
                float italicRadAngle = (float)(-_italicAngle * Math.PI / 180);
                BBMatrix m = new BBMatrix(1.0f, 0.0f, (float)Math.Tan(italicRadAngle), 1.0f, 0.0f, 0.0f);
                Path.Transform(m);
            }
        }

        public bool CanDrawWithPattern()
        {
            return true;
        }

        // The newer drawing calls hand the dim over as DimParams: a glyph path takes the flag and grey value.
        public void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, DimParams pDimParams, IImageCache imageCache)
            => DrawWithPattern(pPattern, g, cancel, pBaseMatrix, !pDimParams.IsNone, pDimParams.Value, imageCache);

        public void Draw(APDFGraphics pGraphics, float pTMOffset, BBMatrix pTextMatrix, int pMode, DimParams pDimParams, CancellationToken cancel, IImageCache imageCache)
            => Draw(pGraphics, pTMOffset, pTextMatrix, pMode, !pDimParams.IsNone, cancel, imageCache);

        /// <summary>
        /// Builds a new backend path on every call and disposes it afterwards instead of using the
        /// cache, then lets the pattern fill it.
        /// </summary>
        public void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, bool pDim, byte pDimValue, IImageCache imageCache)
        {
            using (var patternPath = g.CreateGraphicsPath(Path))
            {
                pPattern.FillPath(g, pBaseMatrix, patternPath, pDim, pDimValue, cancel);
            }
        }

        public void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            var pdfGraphicsPath = GetGraphicsPath(pGraphics);
            // Locks the shared cached path so another thread drawing this glyph with the same
            // backend type cannot use it at the same moment.
            lock (pdfGraphicsPath)
            {
                pGraphics.FillPath(pBrush, pdfGraphicsPath);
            }
        }

        public void Draw(APDFGraphics pGraphics, IPDFBrush pBrush, IPDFPen pPen)
        {
            var pdfGraphicsPath = GetGraphicsPath(pGraphics);
            lock (pdfGraphicsPath)
            {
                pGraphics.FillPath(pBrush, pdfGraphicsPath);
                pGraphics.DrawPath(pPen, pdfGraphicsPath);
            }
        }

        /// <summary>
        /// pMode follows the PDF text rendering modes: 0 fill, 1 stroke, 2 fill and stroke, 4 to 6
        /// the same three plus clipping, and 7 clip only. Mode 3 (invisible) and any other value
        /// match no case and draw nothing.
        /// </summary>
        public void Draw(APDFGraphics pGraphics, float pTMOffset, BBMatrix pTextMatrix, int pMode, bool pDim, CancellationToken cancel, IImageCache imageCache)
        {
            var current = pGraphics;

            var pdfGraphicsPath = GetGraphicsPath(current);
            lock (pdfGraphicsPath)
            {
                switch (pMode)
                {
                    case 0:
                        current.FillPath(pdfGraphicsPath);
                        break;

                    case 1:
                        // Stroking modes scale line widths to the text matrix before stroking and
                        // restore normal widths afterwards; every DrawPath here sits between such
                        // a pair.
                        current.NormalizeFontLineWidths(pTextMatrix);
                        current.DrawPath(pdfGraphicsPath);
                        current.NormalizeLineWidths();
                        break;

                    case 2:
                        current.NormalizeFontLineWidths(pTextMatrix);
                        current.FillPath(pdfGraphicsPath);
                        current.DrawPath(pdfGraphicsPath);
                        current.NormalizeLineWidths();
                        break;

                    case 4:
                        current.FillPath(pdfGraphicsPath);
                        DoTheClip(current, pTMOffset, pTextMatrix);
                        break;

                    case 5:
                        current.NormalizeFontLineWidths(pTextMatrix);
                        current.DrawPath(pdfGraphicsPath);
                        current.NormalizeLineWidths();
                        DoTheClip(current, pTMOffset, pTextMatrix);
                        break;

                    case 6:
                        current.NormalizeFontLineWidths(pTextMatrix);
                        current.FillPath(pdfGraphicsPath);
                        current.DrawPath(pdfGraphicsPath);
                        current.NormalizeLineWidths();
                        DoTheClip(current, pTMOffset, pTextMatrix);
                        break;

                    case 7:
                        DoTheClip(current, pTMOffset, pTextMatrix);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends this glyph's outline, placed by the text matrices, to the text state's working
        /// clip path and creates that path on first use. An outline with no commands adds nothing,
        /// but the clip path is still created.
        /// </summary>
        private void DoTheClip(APDFGraphics pPDFGraphics, float pTMOffset, BBMatrix pTextMatrix)
        {
            if (pPDFGraphics.CurrentTextState.WorkingClipPath == null)
            {
                pPDFGraphics.CurrentTextState.WorkingClipPath = pPDFGraphics.CreateGraphicsPath();
            }
            if (Path.CommandCount > 0)
            {
                // Works on a clone, so the two transforms below are applied to it and not to the
                // glyph's own Path.
                PDFPath path = Path.Clone();
                BBMatrix transform = pPDFGraphics.CurrentTextState.TM.Clone();
                // The text state's matrix is copied and shifted by the glyph offset along x. The
                // path goes through the text matrix first and then through this shifted matrix.
                transform.Translate(pTMOffset, 0f);
                path.Transform(pTextMatrix);
                path.Transform(transform);
                using (var glyphPath = pPDFGraphics.CreateGraphicsPath(path))
                {
                    // connect: false keeps each glyph a separate figure within the accumulated
                    // clip.
                    pPDFGraphics.CurrentTextState.WorkingClipPath.AddPath(glyphPath, connect: false);
                }
            }
        }

        public IGlyph Clone()
        {
            // Uses the one-argument constructor, so no shear is applied a second time and
            // CenterGlyph starts false.
            return new PDFGlyph(Path.Clone());
        }

        public void Dispose()
        {
            // Disposes every cached backend path and empties the cache; a later draw would create
            // new entries.
            lock (_graphicsPathCache)
            {
                foreach (var cachedPath in _graphicsPathCache)
                {
                    cachedPath.Value.Dispose();
                }
                _graphicsPathCache.Clear();
            }
        }

        public string SerializedPath
        {
            get
            {
                StringBuilder str = new StringBuilder();

                if (Path?.PathPoints != null && Path.PathTypes != null)
                {
                    // Writes one "x y type" line per index and stops at the end of the shorter
                    // array. With points (0,0) and (1,2) and types 0 and 1, the result is the two
                    // lines "0 0 0" and "1 2 1".
                    for (int i = 0; i < Path.PathPoints.Length && i < Path.PathTypes.Length; i++)
                    {
                        //Note: We're intentionally writing a line for every point,
                        //even if it doesn't have a corresponding "type",
                        //because it's helpful to see the points of a curve spread out

                        var point = Path.PathPoints[i];
                        var type = Path.PathTypes[i];
                        //Serialize every point + type
                        str.Append(point.X);
                        str.Append(" ");
                        str.Append(point.Y);
                        str.Append(" ");
                        str.Append(type);
                        str.AppendLine();
                    }
                }
                return str.ToString();
            }
        }
    }
}
