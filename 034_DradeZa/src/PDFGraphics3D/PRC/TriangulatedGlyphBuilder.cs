/*
 * Collects a glyph outline as closed 2D loops, flattening Bezier curves into points, and hands the
 * loops to TriangulatedGlyph in Build. Initialize must run first, since it creates the lists the
 * other methods write to. CloseFigure ends each loop and starts the next, and Empty reports
 * whether any loop has been closed.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics3D.PRC
{
    public class TriangulatedGlyphBuilder : IGlyphBuilder
    {
        private List<List<BBPointF>> _loops;
        private List<BBPointF> _currentLoop;

        public bool Validate(IGlyph pGlyph)
        {
            return pGlyph as TriangulatedGlyph != null;
        }

        public void Initialize()
        {
            _loops = new List<List<BBPointF>>();
            _currentLoop = new List<BBPointF>();
        }

        public void SetFillMode(GlyphFillMode pMode)
        {
        }

        public void Transform(float pM1, float pM2, float pM3, float pM4, float pM5, float pM6)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the first segment of a loop adds its start point; later segments add just their
        /// end, so segments must join end to start.
        /// </summary>
        public void AddLine(float pX1, float pY1, float pX2, float pY2)
        {
            if (_currentLoop.Count == 0)
            {
                _currentLoop.Add(new BBPointF(pX1, pY1));
            }
            _currentLoop.Add(new BBPointF(pX2, pY2));
        }

        public void AddBezier(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3, float pX4, float pY4)
        {
            var p0 = new BBPointF(pX1, pY1);
            var p1 = new BBPointF(pX2, pY2);
            var p2 = new BBPointF(pX3, pY3);
            var p3 = new BBPointF(pX4, pY4);
            // The flattened points include the curve's start, which is skipped unless it opens the
            // loop, so joins are not duplicated.
            List<BBPointF> pPts = GraphicUtil.FlattenCurve(p0, p1, p2, p3, CurveToleranceQuality.High, true);

            if (_currentLoop.Count == 0)
            {
                _currentLoop.Add(pPts.First());
            }
            _currentLoop.AddRange(pPts.Skip(1));
        }

        /// <summary>
        /// Needs at least one point in the current loop, since First throws on an empty list.
        /// </summary>
        public void CloseFigure()
        {
            var firstPoint = _currentLoop.First();
            var lastPoint = _currentLoop.Last();
            // Adds the first point again only when the loop is not already closed.
            if (!BBPointF.Equals(firstPoint, lastPoint))
            {
                _currentLoop.Add(firstPoint);
            }

            _loops.Add(_currentLoop);
            _currentLoop = new List<BBPointF>();
        }

        public IGlyph Build()
        {
            return new TriangulatedGlyph(_loops);
        }

        public IGlyph Build(float pItalicAngle)
        {
            // Ignores the angle and returns a glyph with no loops, the same as EmptyGlyph.
            return new TriangulatedGlyph(null);
        }

        public void Add(IGlyph pGlyph)
        {
            throw new NotSupportedException();
        }

        public IGlyphBuilder NewBuilder()
        {
            return new TriangulatedGlyphBuilder();
        }

        public bool Empty
        {
            // Stays true until a loop has been closed; points in a loop still open don't count.
            get { return !_loops.Any(); }
        }

        public IGlyph EmptyGlyph
        {
            get { return new TriangulatedGlyph(null); }
        }
    }
}
