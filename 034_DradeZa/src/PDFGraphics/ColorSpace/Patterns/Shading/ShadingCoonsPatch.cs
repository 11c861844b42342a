using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading.LowLevel;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Functions;
using DradeZa.PDFTypes.Matrices;
using DradeZa.Util;
namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Type 6 shading: each patch has four cubic Bezier edges and four corner colours, and is split
    /// into triangles for drawing.
    /// </summary>
    internal class ShadingCoonsPatch : AShadingStream
    {
        /// <summary>
        /// A single Bezier curve represented by four arbitrary points in 2d space
        /// </summary>
        internal struct BezierCurve
        {
            public BBVector2 A, B, C, D;

            /// <summary>
            /// Perform a cubic bezier interpolation on the bezier curve
            /// </summary>
            /// <param name="pT">A number from 0 to 1 representing the 
            /// relative location on the curve</param>
            /// <returns>The interpolated point onthe curve</returns>
            public BBVector2 Interpolate(float pT)
            {
                // These are the Bernstein weights; they always add up to 1, so t = 0 gives A and t
                // = 1 gives D.
                float t1 = 1f - pT;
                float w1 = t1 * t1 * t1;
                float w2 = 3 * t1 * t1 * pT;
                float w3 = 3 * t1 * pT * pT;
                float w4 = pT * pT * pT;

                double x = w1 * A.X + w2 * B.X + w3 * C.X + w4 * D.X;
                double y = w1 * A.Y + w2 * B.Y + w3 * C.Y + w4 * D.Y;

                return new BBVector2(x, y);
            }
        }

        /// <summary>
        /// A single Coons patch containing four bezier curves and their
        /// associated shading information
        /// </summary>
        internal class CoonsPatch : AdaptiveSurfaceEvaluator.ISurface
        {
            public List<float[]> Components;
            public BezierCurve C1, C2, D1, D2;

            public CoonsPatch()
            {
                Components = new List<float[]>(4);
            }

            public void Interpolate(float pU, float pV, out BBVector2 pPosition, out float[] pComponents)
            {
                pPosition = InterpolatePosition(pU, pV);
                // Components are stored in stream order around the patch; corners 0 and 3 are
                // paired along u, then 1 and 2, and the two results are blended along v.
                var interp1 = InterpolateComponents(Components[0], Components[3], pU);
                var interp2 = InterpolateComponents(Components[1], Components[2], pU);
                pComponents = InterpolateComponents(interp1, interp2, pV);
            }
            /// <summary>
            /// Perform a bilinear interpolation on the position coordinate of a Coons patch,
            /// without faster calculation
            /// </summary>
            /// <param name="pU">Relative number from 0 to 1 corresponding to position on the curve</param>
            /// <param name="pV">Relative number from 0 to 1 corresponding to position across the patch</param>
            /// <returns>The interpolated position</returns>
            private BBVector2 InterpolatePosition(float pU, float pV)
            {
                float T1 = 1 - pU;
                float T2 = 1 - pV;

                var interpC1 = C1.Interpolate(pU);
                var interpC2 = C2.Interpolate(pU);
                var interpD1 = D1.Interpolate(pV);
                var interpD2 = D2.Interpolate(pV);

                // Coons surface: the ruled surface between C1 and C2 plus the ruled surface
                // between D1 and D2, minus the bilinear blend of the four corners so they are not
                // counted twice.
                double C1C2x = T2 * interpC1.X + pV * interpC2.X;
                double C1C2y = T2 * interpC1.Y + pV * interpC2.Y;
                double D1D2x = T1 * interpD1.X + pU * interpD2.X;
                double D1D2y = T1 * interpD1.Y + pU * interpD2.Y;

                double pointsX = T2 * (T1 * C1.A.X + pU * C1.D.X) + pV * (T1 * C2.A.X + pU * C2.D.X);
                double pointsY = T2 * (T1 * C1.A.Y + pU * C1.D.Y) + pV * (T1 * C2.A.Y + pU * C2.D.Y);

                return new BBVector2(C1C2x + D1D2x - pointsX, C1C2y + D1D2y - pointsY);
            }

            /// <summary>
            /// Bilinearly interpolate between the four components to find one component
            /// at a position between them
            /// </summary>
            /// <param name="pA">One of the two connected components</param>
            /// <param name="pB">The other one of the two connected components</param>
            /// <param name="pT">The relative position to interpolate</param>
            private float[] InterpolateComponents(float[] pA, float[] pB, float pT)
            {
                float T = 1 - pT;
                var ret = new float[pA.Length];
                for (int i = 0; i < pA.Length; i++)
                {
                    // A plain linear blend: pT = 0 gives pA and pT = 1 gives pB. pB must be at
                    // least as long as pA.
                    ret[i] = pA[i] * T + pT * pB[i];
                }
                return ret;
            }
        }
        private TriangleRenderer m_oRenderer;

        /// <summary>
        /// List of Coons' Patches derived from the encoded shading stream
        /// </summary>
        private List<CoonsPatch> m_oPatches;

        /// <summary>
        /// Cached last known zoom level while drawing.  We don't want to re-calculate the
        /// cache for every single filled element
        /// </summary>
        float m_fCachedScaler;

        public ShadingCoonsPatch(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream) : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
            // -1 can never match a real scale, so the first fill always builds the triangles.
            m_fCachedScaler = -1;
            m_oRenderer = new TriangleRenderer(Calculate, m_rBBox);
        }

        protected override void ParseStream()
        {
            var reader = new BitStreamReader(m_oStream.DeCompress(m_oPtrResolver));
            m_oPatches = new List<CoonsPatch>();

            CoonsPatch lastPatch = null;
            BezierCurve curve = new BezierCurve();
            float[] components = null;
            while (!reader.EndOfStream)
            {
                var patch = new CoonsPatch();
                var edgeFlag = ReadEdgeFlag(reader);
                //Patches other than new ones share edges with the previous patch, so one must exist
                if (edgeFlag != 0 && lastPatch == null)
                    break;
                switch (edgeFlag)
                {
                    //Create a completely new curve
                    case 0:
                        curve = new BezierCurve();
                        curve.A = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.C = ReadCoordinate(reader);
                        curve.D = ReadCoordinate(reader);
                        patch.D1 = curve;

                        curve = new BezierCurve();
                        curve.A = patch.D1.D;
                        curve.B = ReadCoordinate(reader);
                        curve.C = ReadCoordinate(reader);
                        curve.D = ReadCoordinate(reader);
                        patch.C2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.C2.D;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = ReadCoordinate(reader);
                        patch.D2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.D2.A;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = patch.D1.A;
                        patch.C1 = curve;

                        for (int i = 0; i < 4; i++)
                        {
                            components = new float[m_oComponentDomains.Length];
                            for (int j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                components[j] = ReadComponent(reader, j);
                            }
                            patch.Components.Add(components);
                        }
                        break;
                    // Flag 1 takes the previous patch's C2 as this patch's D1; the previous corner
                    // colours 1 and 2 come first, then two new ones.
                    case 1:
                        //Inherit 4 points and two components
                        patch.D1 = lastPatch.C2;

                        curve = new BezierCurve();
                        curve.A = patch.D1.D;
                        curve.B = ReadCoordinate(reader);
                        curve.C = ReadCoordinate(reader);
                        curve.D = ReadCoordinate(reader);
                        patch.C2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.C2.D;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = ReadCoordinate(reader);
                        patch.D2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.D2.A;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = patch.D1.A;
                        patch.C1 = curve;

                        patch.Components.Add(lastPatch.Components[1]);
                        patch.Components.Add(lastPatch.Components[2]);
                        for (int i = 0; i < 2; i++)
                        {
                            components = new float[m_oComponentDomains.Length];
                            for (int j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                components[j] = ReadComponent(reader, j);
                            }
                            patch.Components.Add(components);
                        }
                        break;
                    // Flag 2 takes the previous patch's D2 as this patch's D1; the previous
                    // colours 3 and 2 come first, then two new ones.
                    case 2:
                        curve = lastPatch.D2;
                        patch.D1 = curve;

                        curve = new BezierCurve();
                        curve.A = patch.D1.D;
                        curve.B = ReadCoordinate(reader);
                        curve.C = ReadCoordinate(reader);
                        curve.D = ReadCoordinate(reader);
                        patch.C2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.C2.D;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = ReadCoordinate(reader);
                        patch.D2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.D2.A;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = patch.D1.A;
                        patch.C1 = curve;

                        patch.Components.Add(lastPatch.Components[3]);
                        patch.Components.Add(lastPatch.Components[2]);
                        for (int i = 0; i < 2; i++)
                        {
                            components = new float[m_oComponentDomains.Length];
                            for (int j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                components[j] = ReadComponent(reader, j);
                            }
                            patch.Components.Add(components);
                        }
                        break;
                    // Flag 3 takes the previous patch's C1 as this patch's C2; the new D1 ends at
                    // that curve's start point.
                    case 3:
                        curve = new BezierCurve();
                        curve.A = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.C = ReadCoordinate(reader);
                        curve.D = lastPatch.C1.A;
                        patch.D1 = curve;

                        patch.C2 = lastPatch.C1;

                        curve = new BezierCurve();
                        curve.D = patch.C2.D;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = ReadCoordinate(reader);
                        patch.D2 = curve;

                        curve = new BezierCurve();
                        curve.D = patch.D2.A;
                        curve.C = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.A = patch.D1.A;
                        patch.C1 = curve;

                        components = new float[m_oComponentDomains.Length];
                        for (int j = 0; j < m_oComponentDomains.Length; j++)
                        {
                            components[j] = ReadComponent(reader, j);
                        }
                        patch.Components.Add(components);

                        patch.Components.Add(lastPatch.Components[0]);
                        patch.Components.Add(lastPatch.Components[3]);
                        components = new float[m_oComponentDomains.Length];
                        for (int j = 0; j < m_oComponentDomains.Length; j++)
                        {
                            components[j] = ReadComponent(reader, j);
                        }
                        patch.Components.Add(components);
                        break;
                }

                // A patch whose read reaches the end of the stream counts as incomplete and is
                // dropped.
                if (!reader.EndOfStream)
                {
                    m_oPatches.Add(patch);
                    lastPatch = patch;
                    OnValidStream();
                }
                else
                {
                    OnEndOfStream();
                }
            }
            reader.Close();
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            FillCoons(g, pBaseMatrix, pGraphicsPath.GetBounds(), pDim, pDimValue);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            FillCoons(g, pBaseMatrix, pBounds, pDim, pDimValue);
        }

        private void FillCoons(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            int scaledWidth, scaledHeight;
            float denormalizedScaler;

            if (!InitFill(g, ref pBounds, out scaledWidth, out scaledHeight, out denormalizedScaler))
                return;

            //Only recalculate the adaptive curve division if the scale has changed substantially.  This will still properly calculate
            //it, but not as frequently
            if (Math.Abs(denormalizedScaler - m_fCachedScaler) > 0.004f)
            {
                m_fCachedScaler = denormalizedScaler;
                InitAdaptive(pBounds, scaledWidth, scaledHeight, denormalizedScaler);
            }
            m_oRenderer.Draw(g, pBounds, scaledWidth, scaledHeight, denormalizedScaler, pDim, pDimValue);
        }

        /// <summary>
        /// Prepare the triangle renderer to use a curve-divided set of triangles that correctly plots a set of bezier patches
        /// onto a cartesian plane
        /// </summary>
        /// <param name="pBounds">The bounds of the area over which the coons shading has to cover</param>
        /// <param name="pScaledWidth">The scaled width of the resulting image</param>
        /// <param name="pScaledHeight">The scaled height of the resulting image</param>
        /// <param name="pScaler">The scaling factor between raw and output coordinate system</param>
        private void InitAdaptive(BBRectangleF pBounds, int pScaledWidth, int pScaledHeight, float pScaler)
        {
            m_oRenderer.Vertices = new List<TriangleVertex>();
            m_oRenderer.Indices = new List<int>();

            foreach(var patch in m_oPatches)
            {
                var eval = new AdaptiveSurfaceEvaluator(patch, pBounds, pScaler);
                List<PatchPoint> insidePoints, outsidePoints;
                eval.Evaluate(new BBVector2(0, 0),
                    new BBVector2(1, 0),
                    new BBVector2(0, 1),
                    new BBVector2(1, 1),
                    out outsidePoints,
                    out insidePoints);
                // The outside points come first and are listed by their own index, so the
                // triangulator can tell the boundary points from the inside points added after
                // them.
                var inMap = outsidePoints.Select((v, index) => index).ToList();
                outsidePoints.AddRange(insidePoints);
                //These are the indices mapping points to triangles
                var indices = GouraudTriangulator.Triangulate(outsidePoints, inMap);

                // Indices are offset by the number of vertices already stored, so each patch's
                // triangles point at its own vertices in the shared list.
                var baseIndex = m_oRenderer.Vertices.Count;
                m_oRenderer.Vertices.AddRange(outsidePoints.Select(p => p.Vertex));
                m_oRenderer.Indices.AddRange(indices.Select(i => baseIndex + i));
            }
        }
    }
}
