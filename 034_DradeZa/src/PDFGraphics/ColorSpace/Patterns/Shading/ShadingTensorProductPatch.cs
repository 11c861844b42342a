/*
 * Reads a stream of tensor-product patches, each sixteen Bézier control points with colour
 * components at its four corners, and paints them by turning them into triangles for a
 * TriangleRenderer. ParseStream decodes the bit stream patch by patch. An edge flag tells whether
 * a patch is complete or takes one edge and two corner colours from the patch kept before it. On
 * each fill, FillTensor sizes the target through InitFill, rebuilds the triangle mesh with
 * InitAdaptive only when the scale has changed noticeably, and hands drawing to the renderer.
 * InitAdaptive samples each patch adaptively, triangulates the samples and merges them into one
 * shared vertex and index list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Shading type 7.
    /// </summary>
    internal class ShadingTensorProductPatch : AShadingStream
    {
		/// <summary>
		/// Built once with Calculate as the colour callback and m_rBBox as the clip box;
		/// InitAdaptive swaps in a new mesh whenever the scale changes.
		/// </summary>
		private TriangleRenderer m_oRenderer;
        private List<TensorProductPatch> m_oPatches;
        /// <summary>
        /// Starts at -1 to mark that no mesh exists yet, so the first fill at any non-negative
        /// scale differs from it by more than the tolerance and builds one.
        /// </summary>
        private float m_fCachedScaler;

        public ShadingTensorProductPatch(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
            : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
            m_fCachedScaler = -1;
            m_oRenderer = new TriangleRenderer(Calculate, m_rBBox);
        }

        #region AShadingStream

        /// <summary>
        /// Each patch begins with an edge flag, then its control points, then its corner
        /// components. A nonzero flag takes one edge's four points and two corner component sets
        /// from the previously kept patch, so only 12 points and 2 sets are read for it.
        /// </summary>
        protected override void ParseStream()
        {
            var reader = new BitStreamReader(m_oStream.DeCompress(m_oPtrResolver));
            m_oPatches = new List<TensorProductPatch>();

            TensorProductPatch last = null; // The last added patch.

            while (!reader.EndOfStream)
            {

                var patch = new TensorProductPatch();

                var edgeFlag = ReadEdgeFlag(reader);
                float[] c;

                if (edgeFlag != 0 && last == null)
                {
                    continue; // A shared edge needs a preceding patch.
                }

                switch (edgeFlag)
                {
                    // Full patch: 16 points in stream order, running around the boundary from
                    // (0,0) along row 0, down column 3, back along row 3 and up column 0, then the
                    // four inner points. The corner component sets follow in the order (0,0),
                    // (0,3), (3,3), (3,0).
                    case 00:
                        patch.SetTensor(0, 0, ReadCoordinate(reader));
                        patch.SetTensor(0, 1, ReadCoordinate(reader));
                        patch.SetTensor(0, 2, ReadCoordinate(reader));
                        patch.SetTensor(0, 3, ReadCoordinate(reader));

                        patch.SetTensor(1, 3, ReadCoordinate(reader));
                        patch.SetTensor(2, 3, ReadCoordinate(reader));
                        patch.SetTensor(3, 3, ReadCoordinate(reader));

                        patch.SetTensor(3, 2, ReadCoordinate(reader));
                        patch.SetTensor(3, 1, ReadCoordinate(reader));
                        patch.SetTensor(3, 0, ReadCoordinate(reader));

                        patch.SetTensor(2, 0, ReadCoordinate(reader));
                        patch.SetTensor(1, 0, ReadCoordinate(reader));

                        patch.SetTensor(1, 1, ReadCoordinate(reader));
                        patch.SetTensor(1, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 1, ReadCoordinate(reader));

                        for (var i = 0; i < 4; i++)
                        {
                            c = new float[m_oComponentDomains.Length];

                            for (var j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                c[j] = ReadComponent(reader, j);
                            }

                            patch.Components.Add(c);
                        }
                        break;

                    case 01:
                        // Flag 1: the previous patch's j = 3 edge becomes this patch's j = 0 edge,
                        // and its corner components 1 and 2 become this patch's 0 and 3.
                        patch.SetTensor(0, 0, last.GetTensor(0, 3));
                        patch.SetTensor(0, 1, ReadCoordinate(reader));
                        patch.SetTensor(0, 2, ReadCoordinate(reader));
                        patch.SetTensor(0, 3, ReadCoordinate(reader));

                        patch.SetTensor(1, 3, ReadCoordinate(reader));
                        patch.SetTensor(2, 3, ReadCoordinate(reader));
                        patch.SetTensor(3, 3, ReadCoordinate(reader));

                        patch.SetTensor(3, 2, ReadCoordinate(reader));
                        patch.SetTensor(3, 1, ReadCoordinate(reader));
                        patch.SetTensor(3, 0, last.GetTensor(3, 3));

                        patch.SetTensor(2, 0, last.GetTensor(2, 3));
                        patch.SetTensor(1, 0, last.GetTensor(1, 3));

                        patch.SetTensor(1, 1, ReadCoordinate(reader));
                        patch.SetTensor(1, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 1, ReadCoordinate(reader));

                        patch.Components.Add(last.Components[1]);
                        for (var i = 0; i < 2; i++)
                        {
                            c = new float[m_oComponentDomains.Length];

                            for (var j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                c[j] = ReadComponent(reader, j);
                            }

                            patch.Components.Add(c);
                        }
                        patch.Components.Add(last.Components[2]);

                        break;

                    case 02:
                        // Flag 2: the previous patch's i = 3 row becomes this patch's i = 0 row,
                        // so its components 3 and 2 become this patch's 0 and 1.
                        patch.SetTensor(0, 0, last.GetTensor(3, 0));
                        patch.SetTensor(0, 1, last.GetTensor(3, 1));
                        patch.SetTensor(0, 2, last.GetTensor(3, 2));
                        patch.SetTensor(0, 3, last.GetTensor(3, 3));
                        patch.SetTensor(1, 3, ReadCoordinate(reader));
                        patch.SetTensor(2, 3, ReadCoordinate(reader));
                        patch.SetTensor(3, 3, ReadCoordinate(reader));
                        patch.SetTensor(3, 2, ReadCoordinate(reader));
                        patch.SetTensor(3, 1, ReadCoordinate(reader));
                        patch.SetTensor(3, 0, ReadCoordinate(reader));
                        patch.SetTensor(2, 0, ReadCoordinate(reader));
                        patch.SetTensor(1, 0, ReadCoordinate(reader));
                        patch.SetTensor(1, 1, ReadCoordinate(reader));
                        patch.SetTensor(1, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 1, ReadCoordinate(reader));

                        patch.Components.Add(last.Components[3]);
                        patch.Components.Add(last.Components[2]);

                        for (var i = 0; i < 2; i++)
                        {
                            c = new float[m_oComponentDomains.Length];

                            for (var j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                c[j] = ReadComponent(reader, j);
                            }

                            patch.Components.Add(c);
                        }

                        break;

                    case 03:
                        // Flag 3: the previous patch's j = 0 edge becomes this patch's j = 3 edge;
                        // its components 0 and 3 fill slots 1 and 2, between the two sets that are
                        // read.
                        patch.SetTensor(0, 0, ReadCoordinate(reader));
                        patch.SetTensor(0, 1, ReadCoordinate(reader));
                        patch.SetTensor(0, 2, ReadCoordinate(reader));
                        patch.SetTensor(0, 3, last.GetTensor(0, 0));
                        patch.SetTensor(1, 3, last.GetTensor(1, 0));
                        patch.SetTensor(2, 3, last.GetTensor(2, 0));
                        patch.SetTensor(3, 3, last.GetTensor(3, 0));
                        patch.SetTensor(3, 2, ReadCoordinate(reader));
                        patch.SetTensor(3, 1, ReadCoordinate(reader));
                        patch.SetTensor(3, 0, ReadCoordinate(reader));
                        patch.SetTensor(2, 0, ReadCoordinate(reader));
                        patch.SetTensor(1, 0, ReadCoordinate(reader));
                        patch.SetTensor(1, 1, ReadCoordinate(reader));
                        patch.SetTensor(1, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 2, ReadCoordinate(reader));
                        patch.SetTensor(2, 1, ReadCoordinate(reader));

                        c = new float[m_oComponentDomains.Length];

                        for (var j = 0; j < m_oComponentDomains.Length; j++)
                        {
                            c[j] = ReadComponent(reader, j);
                        }

                        patch.Components.Add(c);
                        patch.Components.Add(last.Components[0]);
                        patch.Components.Add(last.Components[3]);

                        c = new float[m_oComponentDomains.Length];

                        for (var j = 0; j < m_oComponentDomains.Length; j++)
                        {
                            c[j] = ReadComponent(reader, j);
                        }
                        patch.Components.Add(c);

                        break;

                    // Flag values outside 0 to 3 add no patch; the loop moves on to read the next
                    // flag.
                    default:
                        continue;
                }

                // A patch is kept only if data remains after it; when its reading reaches the
                // stream end, OnEndOfStream is called instead and the patch is not added.
                if (!reader.EndOfStream)
                {
                    m_oPatches.Add(patch);
                    // The kept patch becomes the source of shared edges for the next one.
                    last = patch;

                    OnValidStream();
                }
                else
                {
                    OnEndOfStream();
                }
            }

            reader.Close();
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            // Only the path's bounding rectangle is passed on.
            FillTensor(g, pBaseMatrix, pGraphicsPath.GetBounds(), pDim, pDimValue);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            FillTensor(g, pBaseMatrix, pBounds, pDim, pDimValue);
        }

        #endregion

        private void FillTensor(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            int scaledWidth, scaledHeight;
            float scaler;
            // InitFill may adjust pBounds and yields the bitmap size and the scale; false stops
            // the fill.
            if (!InitFill(g, ref pBounds, out scaledWidth, out scaledHeight, out scaler))
                return; // Nothing to paint.

            // The mesh depends on the scale, so it is rebuilt only when the scale moves by more
            // than 0.004: going from 1.000 to 1.003 reuses it, while 1.000 to 1.005 rebuilds it. A
            // change of bounds at the same scale reuses the mesh built for the earlier bounds.
            if (Math.Abs(scaler - m_fCachedScaler) > 0.004f)
            {
                m_fCachedScaler = scaler;
                InitAdaptive(pBounds, scaledWidth, scaledHeight, scaler);
            }

            m_oRenderer.Draw(g, pBounds, scaledWidth, scaledHeight, scaler, pDim, pDimValue);
        }

        /// <summary>
        /// Replaces the renderer's mesh with one built from every patch. The evaluator samples the
        /// patch over the unit (u, v) square at the given scale, GouraudTriangulator connects the
        /// samples, and the resulting indices are shifted into the shared vertex list.
        /// </summary>
        private void InitAdaptive(BBRectangleF pBounds, int pScaledWidth, int pScaledHeight, float pScaler)
        {
            m_oRenderer.Vertices = new List<TriangleVertex>();
            m_oRenderer.Indices = new List<int>();

            foreach (var patch in m_oPatches)
            {
                List<PatchPoint> vertices, points;

                var evaluator = new AdaptiveSurfaceEvaluator(patch, pBounds, pScaler);
                evaluator.Evaluate(new BBVector2(0f, 0f), new BBVector2(1, 0), new BBVector2(0, 1), new BBVector2(1, 1), out points, out vertices);

                // These indices are taken before the AddRange, so they name only the entries of
                // points, not those appended from vertices.
                var concaveVertices = points.Select((v, index) => index).ToList();
                points.AddRange(vertices);
                var indices = GouraudTriangulator.Triangulate(points, concaveVertices);
                
                // Offsets this patch's local indices into the shared list. Example: if earlier
                // patches added 10 vertices, local index 0 becomes 10.
                var baseIndex = m_oRenderer.Vertices.Count;

                m_oRenderer.Vertices.AddRange(points.Select(p => p.Vertex));
                m_oRenderer.Indices.AddRange(indices.Select(i => baseIndex + i));
            }
        }

        #region Internal

        /// <summary>
        /// One patch: a 4 by 4 grid of control points stored row-major at i * 4 + j, plus the
        /// corner component sets. ParseStream gives every kept patch exactly four, for the corners
        /// (0,0), (0,3), (3,3) and (3,0) in that order.
        /// </summary>
        internal class TensorProductPatch : AdaptiveSurfaceEvaluator.ISurface
        {
            public List<float[]> Components;
            public BBVector2[] TensorProduct;

            /// <summary>
            /// Scratch arrays overwritten by each InterpolatePosition call instead of being
            /// allocated per call.
            /// </summary>
            private float[] m_oBernsteinU = new float[4];
            private float[] m_oBernsteinV = new float[4];

            public TensorProductPatch()
            {
                Components = new List<float[]>(4);
                TensorProduct = new BBVector2[16];
            }

            public BBVector2 GetTensor(int i, int j)
            {
                return TensorProduct[i * 4 + j];
            }

            public void SetTensor(int i, int j, BBVector2 value)
            {
                TensorProduct[i * 4 + j] = value;
            }

            /// <summary>
            /// Position follows the bicubic surface, but components are blended bilinearly between
            /// the four corners. Example: u 0.5 with v 0 gives the mean of components 0 and 3, and
            /// u 0 with v 1 gives component 1, matching control point (0,3).
            /// </summary>
            public void Interpolate(float pU, float pV, out BBVector2 pPosition, out float[] pComponents)
            {
                pPosition = InterpolatePosition(pU, pV);

                var c0 = InterpolateComponents(Components[0], Components[3], pU);
                var c1 = InterpolateComponents(Components[1], Components[2], pU);

                pComponents = InterpolateComponents(c0, c1, pV);
            }

            /// <summary>
            /// (3.61)
            /// </summary>
            private BBVector2 InterpolatePosition(float pU, float pV)
            {
                // Sums the 16 control points weighted by B_i(u) times B_j(v), accumulating in
                // double; at u = v = 0 only B_0 is nonzero for both, which yields control point
                // (0,0).
                var rX = 0.0;
                var rY = 0.0;
                var t = 0.0;

                for (var i = 0; i < 4; i++)
                {
                    m_oBernsteinU[i] = m_sBernsteinPolynomials[i](pU);
                    m_oBernsteinV[i] = m_sBernsteinPolynomials[i](pV);
                }

                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        t = m_oBernsteinU[i] * m_oBernsteinV[j];
                        rX += GetTensor(i, j).X * t;
                        rY += GetTensor(i, j).Y * t;
                    }
                }

                return new BBVector2(rX, rY);
            }

            /// <summary>
            /// Cubic Bernstein basis; the four values add up to 1 for any t, so for t from 0 to 1
            /// each position is a weighted average of control points. Example: t 0.5 gives 0.125,
            /// 0.375, 0.375 and 0.125.
            /// </summary>
            private static Func<float, float>[] m_sBernsteinPolynomials =
            {
                t => (1 - t) * (1 - t) * (1 - t),
                t => 3 * t * (1 - t) * (1 - t),
                t => 3 * t * t * (1 - t),
                t => t * t * t
            };

            private float[] InterpolateComponents(float[] pA, float[] pB, float pT)
            {
                // Linear blend per component: pT 0 gives pA and pT 1 gives pB; the result takes
                // pA's length.
                var ap = 1.0f - pT;
                float[] rResult = new float[pA.Length];

                for (int i = 0; i < pA.Length; i++)
                {
                    rResult[i] = pA[i] * ap + pT * pB[i];
                }

                return rResult;
            }
        }

        #endregion
    }
}
