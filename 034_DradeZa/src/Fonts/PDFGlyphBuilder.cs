/*
 * Collects outline segments into a path builder and turns them into a PDFGlyph with the chosen
 * fill rule. Initialize must run before any other call, because it is the only place the path
 * builder is created. Each figure starts with a move to the first point of its first line or
 * curve. Later segments continue from where the last one ended until CloseFigure starts a new
 * figure.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System;

namespace DradeZa.Fonts
{
    public class PDFGlyphBuilder : IGlyphBuilder
    {
        private PDFPathBuilder _pathBuilder ;
        private PDFFillMode _fillMode ;

        public Boolean Empty => _pathBuilder.PathCount == 0;

        public IGlyph EmptyGlyph => PDFGlyph.EmptyGlyph;

        /// <summary>
        /// True at the start of each figure; the first segment clears it and CloseFigure sets it
        /// again.
        /// </summary>
        private Boolean _shouldMoveToNextPoint = true;

        public Boolean Validate(IGlyph pGlyph)
        {
            return pGlyph is PDFGlyph;
        }

        public void Initialize()
        {
            _pathBuilder = new PDFPathBuilder();
        }

        public void SetFillMode(GlyphFillMode pMode)
        {
            switch (pMode)
            {
                // PDF 1.7 - 5.5.3 Glyph Descriptions
                // This addresses winding vs alternate
                case GlyphFillMode.Alternate:
                    _fillMode = PDFFillMode.Alternate;
                    break;
                case GlyphFillMode.Winding:
                    _fillMode = PDFFillMode.Winding;
                    break;
            }
        }

        public void Transform(Single pM1, Single pM2, Single pM3, Single pM4, Single pM5, Single pM6)
        {
            BBMatrix m = new BBMatrix(pM1, pM2, pM3, pM4, pM5, pM6);
            _pathBuilder.Transform(m);
        }

        /// <summary>
        /// Only the first segment of a figure reads pX1 and pY1; after that the line starts at the
        /// builder's current point.
        /// </summary>
        public void AddLine(Single pX1, Single pY1, Single pX2, Single pY2)
        {
            if (_shouldMoveToNextPoint)
            {
                _pathBuilder.MoveTo(pX1, pY1);
                _shouldMoveToNextPoint = false;
            }
            _pathBuilder.LineTo(pX2, pY2);
        }

        public void AddBezier(Single pX1, Single pY1, Single pX2, Single pY2, Single pX3, Single pY3, Single pX4, Single pY4)
        {
            if (_shouldMoveToNextPoint)
            {
                _pathBuilder.MoveTo(pX1, pY1);
                _shouldMoveToNextPoint = false;
            }
            _pathBuilder.CurveTo(pX2, pY2, pX3, pY3, pX4, pY4);
        }

        public void CloseFigure()
        {
            _pathBuilder.CloseFigure();
            _shouldMoveToNextPoint = true;
        }

        /// <summary>
        /// Alternate gives the even-odd fill; any other value of _fillMode gives the winding fill.
        /// </summary>
        public IGlyph Build()
        {
            return new PDFGlyph((_fillMode == PDFFillMode.Alternate) ? _pathBuilder.CreateFillAlternate() : _pathBuilder.CreateFillWinding());
        }

        /// <summary>
        /// Same as Build, except that the new glyph shears its outline by pItalicAngle.
        /// </summary>
        public IGlyph Build(Single pItalicAngle)
        {
            return new PDFGlyph((_fillMode == PDFFillMode.Alternate) ? _pathBuilder.CreateFillAlternate() : _pathBuilder.CreateFillWinding(), pItalicAngle);
        }

        /// <summary>
        /// The new builder has no path builder yet, so Initialize must be called on it first.
        /// </summary>
        public IGlyphBuilder NewBuilder()
        {
            return new PDFGlyphBuilder();
        }

        public void Add(IGlyph pGlyph)
        {
            // pGlyph must be a PDFGlyph (see Validate). Its path is appended with connect set to
            // false rather than joined to the current figure.
            _pathBuilder.AddPath((pGlyph as PDFGlyph).Path, false);
        }
    }
}
