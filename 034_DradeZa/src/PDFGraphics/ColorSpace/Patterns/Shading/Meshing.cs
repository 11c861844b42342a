/*
 * Rasterizes a mesh of colour-shaded triangles into a bitmap row by row and paints it through
 * APDFGraphics. The caller fills Vertices and Indices and then calls Draw. Draw clears the per-row
 * span lists and runs ProcessTriangle for each triangle, in parallel when TriangleRendererSettings
 * allows. ProcessTriangle uses FindSpan to cut the triangle at the top and bottom line of each
 * pixel row and stores the widest run in that row's list. Draw then writes every span into a
 * zeroed 32-bit buffer, blending the vertex components along it and turning them into colours
 * through the constructor's callback, optionally dimmed to gray. The image is clipped to the
 * constructor's box when that box is not empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Threading;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
using System.Runtime.InteropServices;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Mesh vertex pairing a position with its colour components; the Position property lets
    /// triangulation code read the coordinate through ITriangulationVertex.
    /// </summary>
    internal struct TriangleVertex : ITriangulationVertex
    {
        public BBVector2 Coordinate;
        public float[] Components;

        BBVector2 ITriangulationVertex.Position => Coordinate;

        public override string ToString()
        {
            // Prints each component multiplied by 255, so values in the 0 to 1 range read as
            // byte-like levels.
            return Coordinate + " [ " + Components.Aggregate("", (acc, v) => acc + (v * 255).ToString() + " ") + "]";
        }
    }

    public static class TriangleRendererSettings
    {
        /// <summary>
        /// Read at the start of every Draw on every renderer; false makes triangles be processed
        /// one after another on the calling thread.
        /// </summary>
        public static bool RunInParallel = true;
    }

    internal class TriangleRenderer
    {
        /// <summary>
        /// Binding to the C runtime memset, used only to zero the whole bitmap buffer before spans
        /// are written.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memset", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr MemSet(IntPtr dest, int c, int byteCount);

        public List<TriangleVertex> Vertices { get; set; }
        /// <summary>
        /// Consumed in triples, each naming three entries of Vertices; Draw processes Indices.Count
        /// / 3 triangles, so a trailing incomplete triple is ignored.
        /// </summary>
        public List<int> Indices { get; set; }

        /// <summary>
        /// One horizontal run of a bitmap row in user-space X, with the interpolated components at
        /// each end; spans built by FindSpan have StartX no greater than EndX.
        /// </summary>
        protected class ScanSpan
        {
            public float StartX;
            public float EndX;
            public float[] StartComponents;
            public float[] EndComponents;
            public override string ToString()
            {
                return $"{StartX} [ {StartComponents.Aggregate("", (acc, v) => acc + (v * 255).ToString() + " ")}] -> " + $"{EndX} [ {EndComponents.Aggregate("", (acc, v) => acc + (v * 255).ToString() + " ")}]";
            }
        }

        private BBRectangleF m_rBBox;
        private Func<float[], BBColor> m_oCalculate;
        /// <summary>
        /// One list per bitmap row, allocated once and reused by every Draw, so scaledHeight must
        /// not exceed MAX_IMAGE_LENGTH.
        /// </summary>
        private List<ScanSpan>[] m_oScanSpans;

        public TriangleRenderer(Func<float[], BBColor> pCalculate, BBRectangleF pBBox)
        {
            m_rBBox = pBBox;
            m_oCalculate = pCalculate;
            m_oScanSpans = new List<ScanSpan>[AShadingStream.MAX_IMAGE_LENGTH];
            for (int i = 0; i < AShadingStream.MAX_IMAGE_LENGTH; i++)
            {
                m_oScanSpans[i] = new List<ScanSpan>();
            }
        }

        internal unsafe void Draw(APDFGraphics g, BBRectangleF pBounds, int scaledWidth, int scaledHeight, float scaler, bool pDim, byte pDimValue)
        {
            // Only the first scaledHeight rows are cleared, as only they are filled and read
            // below.
            Parallel.ForEach(m_oScanSpans.Take(scaledHeight), x => x.Clear());

            // Triangles run in parallel can add to the same row, and List is not thread-safe, so
            // each Add is taken under this lock.
            var dataLock = new object();
            if (TriangleRendererSettings.RunInParallel)
            {
                Parallel.For(0, Indices.Count / 3, (i => ProcessTriangle(i, pBounds, scaledHeight, scaler, dataLock)));
            }
            else
            {
                for (int i = 0; i < Indices.Count / 3; i++)
                {
                    ProcessTriangle(i, pBounds, scaledHeight, scaler, dataLock);
                }
            }

            // The callback gets the pixel buffer, its stride in bytes and its height; pixels are
            // written as 32-bit ARGB ints, so one row is stride / 4 ints.
            var renderableBitmap = g.PDFGraphicsFactory.CreateRenderableBitmapNoInterpolation(scaledWidth, scaledHeight, (scan0Fixed, stride, height) =>
            {
                // Zeroing leaves every pixel that no span covers as ARGB 0, transparent black.
                MemSet(scan0Fixed, 0, stride * height);
                var bits = (int*)scan0Fixed;
                for (int j = 0; j < scaledHeight; j++)
                {
                    var scan = bits + j * (stride / 4);
                    foreach (var span in m_oScanSpans[j])
                    {
                        var x = (int)(Math.Floor((span.StartX - pBounds.X) * scaler));
                        // width is the last column index, inclusive. Example with pBounds.X 0 and
                        // scaler 1: a span from 2.3 to 5.6 gives x 2 and width 6, so columns 2 to
                        // 6 get t values 0, 0.25, 0.5, 0.75 and 1.
                        var width = (int)(Math.Ceiling((span.EndX - pBounds.X) * scaler));
                        for (int i = x; i <= width; i++)
                        {
                            // Columns outside the bitmap are skipped, but t still runs over the
                            // whole span, so clipping does not shift the colours.
                            if (i >= 0 && i < scaledWidth)
                            {
                                float t = 0;
                                // A one-column span would divide by zero, so it takes the start
                                // components.
                                if (x != width)
                                {
                                    t = (float)(i - x) / (width - x);
                                }

                                // Where spans overlap, the one later in the row's list wins.
                                var value = m_oCalculate(InterpolateComponents(span.StartComponents, span.EndComponents, t)).ToArgb();

                                if (pDim)
                                {
                                    var argb = value;

                                    // The gray level is scaled by pDimValue / 256 and then lifted
                                    // by 255 - pDimValue, pulling the pixel toward white. Example:
                                    // gray 100 with pDimValue 128 gives 50 + 127 = 177.
                                    byte dimmed = (byte)((DeviceGray.ToGrayScale(argb) * pDimValue >> 8) + (255 - pDimValue));
                                    // Writes the dimmed level into red, green and blue with full
                                    // alpha.
                                    value = (unchecked((int)0xFF000000) | ((int)(dimmed << 8 | dimmed) << 8 | dimmed));
                                }

                                scan[i] = value;
                            }
                        }
                    }
                }
            });
            // The pushed state is popped right after the image is drawn.
            if (!m_rBBox.IsEmpty)
            {
                g.PushGS(GSCloneEnum.Matrix);
                g.IntersectClip(m_rBBox);
            }
            g.DrawImage(renderableBitmap, pBounds, (Action)null, (CancellationToken?)null, PixelSnapMode.Grow);
            if (!m_rBBox.IsEmpty)
            {
                g.PopGS();
            }
        }

        /// <summary>
        /// Walks the rows of triangle i downward from the row holding its smallest Y, cutting the
        /// triangle at each row's top and bottom lines; the walk stops at the first row that yields
        /// no span, or at scaledHeight.
        /// </summary>
        private void ProcessTriangle(int i, BBRectangleF pBounds, int scaledHeight, float scaler, object dataLock)
        {
            TriangleVertex a = Vertices[Indices[i * 3]];
            TriangleVertex b = Vertices[Indices[i * 3 + 1]];
            TriangleVertex c = Vertices[Indices[i * 3 + 2]];

            var minY = (float)Math.Min(a.Coordinate.Y, Math.Min(b.Coordinate.Y, c.Coordinate.Y));
            var maxY = (float)Math.Max(a.Coordinate.Y, Math.Max(b.Coordinate.Y, c.Coordinate.Y));
            var midY = (minY + maxY) / 2;

            // Example: minY 10.5, pBounds.Y 10 and scaler 2 give row 1, whose band runs from 10.5
            // to 11; negative rows are clamped to 0.
            var y = (int)Math.Floor((minY - pBounds.Y) * scaler);
            y = y > 0 ? y : 0;
            for (; y < scaledHeight; y++)
            {
                var yTop = y / scaler + pBounds.Y;
                var yBottom = (y + 1) / scaler + pBounds.Y;
                // A row whose bottom line is still above minY adds nothing but does not end the
                // walk.
                if (yBottom >= minY)
                {
                    ScanSpan span1, span2;
                    ScanSpan span = null;

                    var spanned1 = FindSpan(a, b, c, yTop, out span1);
                    var spanned2 = FindSpan(a, b, c, yBottom, out span2);
                    // Widens the top-line span to the outer ends of both lines, taking the
                    // components from whichever line gives each end.
                    if (spanned1 && spanned2)
                    {
                        span = span1;
                        if (span2.StartX < span1.StartX)
                        {
                            span.StartX = span2.StartX;
                            span.StartComponents = span2.StartComponents;
                        }
                        if (span2.EndX > span1.EndX)
                        {
                            span.EndX = span2.EndX;
                            span.EndComponents = span2.EndComponents;
                        }
                    }
                    else if (spanned1)
                    {
                        span = span1;
                    }
                    else if (spanned2)
                    {
                        span = span2;
                    }
                    else if (midY >= yTop && midY < yBottom)
                    {
                        // The whole triangle lies inside this band, so it is cut through its middle.
                        FindSpan(a, b, c, midY, out span);
                    }

                    // No crossing at either line and no midpoint in the band means the walk has
                    // passed the triangle.
                    if (span == null)
                    {
                        break;
                    }

                    lock (dataLock)
                    {
                        m_oScanSpans[y].Add(span);
                    }
                }
            }
        }

        /// <summary>
        /// Under the half-open CrossesY test a horizontal line crosses a triangle's edges in either
        /// none or two places, so if AB is crossed the other crossing is BC or CA, and otherwise it
        /// is BC together with CA. The two ends are ordered by X; false with a null span means no
        /// crossing.
        /// </summary>
        protected bool FindSpan(TriangleVertex vA, TriangleVertex vB, TriangleVertex vC, float pY, out ScanSpan pSpan)
        {
            pSpan = null;
            float startX = 0, endX = 0;
            float[] startCs = null, endCs = null;
            if (CrossesY(vA, vB, pY))
            {
                pSpan = new ScanSpan();
                var t = GetT(vA, vB, pY);
                startX = InterpolateX(vA, vB, t);
                startCs = InterpolateComponents(vA.Components, vB.Components, t);
                if (CrossesY(vB, vC, pY))
                {
                    var t1 = GetT(vB, vC, pY);
                    endX = InterpolateX(vB, vC, t1);
                    endCs = InterpolateComponents(vB.Components, vC.Components, t1);
                }
                else
                {
                    var t1 = GetT(vC, vA, pY);
                    endX = InterpolateX(vC, vA, t1);
                    endCs = InterpolateComponents(vC.Components, vA.Components, t1);
                }
            }
            else if (CrossesY(vB, vC, pY))
            {
                pSpan = new ScanSpan();
                var t = GetT(vB, vC, pY);
                startX = InterpolateX(vB, vC, t);
                startCs = InterpolateComponents(vB.Components, vC.Components, t);
                var t1 = GetT(vC, vA, pY);
                endX = InterpolateX(vC, vA, t1);
                endCs = InterpolateComponents(vC.Components, vA.Components, t1);
            }

            if (pSpan != null)
            {
                if (startX < endX)
                {
                    pSpan.StartX = startX;
                    pSpan.StartComponents = startCs;
                    pSpan.EndX = endX;
                    pSpan.EndComponents = endCs;
                }
                else
                {
                    pSpan.StartX = endX;
                    pSpan.StartComponents = endCs;
                    pSpan.EndX = startX;
                    pSpan.EndComponents = startCs;
                }
                return true;
            }
            return false;
        }

        protected float InterpolateX(TriangleVertex vA, TriangleVertex vB, float pT)
        {
            return (float)(vA.Coordinate.X + (vB.Coordinate.X - vA.Coordinate.X) * pT);
        }

        /// <summary>
        /// Blends each component linearly, so pT 0 gives pA and pT 1 gives pB; the result has pA's
        /// length, and pB must be at least as long.
        /// </summary>
        protected float[] InterpolateComponents(float[] pA, float[] pB, float pT)
        {
            var ap = 1.0f - pT;
            float[] rResult = new float[pA.Length];

            for (int i = 0; i < pA.Length; i++)
            {
                rResult[i] = pA[i] * ap + pT * pB[i];
            }

            return rResult;
        }

        protected bool CrossesY(TriangleVertex pA, TriangleVertex pB, float pY)
        {
            // True when exactly one endpoint is at or below pY. Example: Y values 2 and 5 cross at
            // pY 2 but not at pY 5, so a vertex on the line counts as below it and never adds a
            // lone third crossing.
            return (pA.Coordinate.Y <= pY) ^ (pB.Coordinate.Y <= pY);
        }

        // Returns the interpolation parameter according to the y-value.
        protected float GetT(TriangleVertex pA, TriangleVertex pB, float pY)
        {
            // Only called after CrossesY holds, so the two Y values differ and the division is
            // defined. Example: Y 0 and 4 with pY 1 give 0.25.
            return (float)((pY - pA.Coordinate.Y) / (pB.Coordinate.Y - pA.Coordinate.Y));
        }

    }
}
