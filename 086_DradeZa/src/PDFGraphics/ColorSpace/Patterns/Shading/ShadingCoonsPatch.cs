/*
 * Reads a Coons patch mesh from the shading's decompressed bit stream into patches. Each patch has
 * four cubic Bézier edges and four corner colours. Edge flags 1 to 3 reuse one edge and two
 * colours of the previous patch. When filling, InitFill supplies the device scaler. If the scaler
 * moved by more than 0.004 since the last triangulation, each patch is adaptively subdivided and
 * triangulated into the shared TriangleRenderer's vertex and index lists. The renderer then draws
 * those triangles, taking colours from Calculate. ParseStream fills m_oPatches, which InitAdaptive
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    internal class ShadingCoonsPatch : AShadingStream
    {
        #region Structure

        /// <summary>
        /// Cubic Bézier curve with A and D as end points and B and C as inner control points.
        /// </summary>
        internal struct BezierCurve
        {
            #region Fields
            public BBVector2 A;
            public BBVector2 B;
            public BBVector2 C;
            public BBVector2 D;
            #endregion
            #region Public Methods

            /// <summary>
            /// Uses the Bernstein form, so pT = 0 returns A and pT = 1 returns D. At pT = 0.5 the
            /// weights are 0.125, 0.375, 0.375 and 0.125.
            /// </summary>
            public BBVector2 Interpolate(float pT)
            {
                // t2 is 1 - pT, not pT squared.
                float t2 = 1 - pT;
                float a = t2 * t2 * t2;
                float b = 3 * t2 * t2 * pT;
                float c = 3 * t2 * pT * pT;
                float d = pT * pT * pT;
                double x = a * A.X + b * B.X + c * C.X + d * D.X;
                double y = a * A.Y + b * B.Y + c * C.Y + d * D.Y;

                return new BBVector2(x, y);
            }
            #endregion
        }

        /// <summary>
        /// A patch over the unit square: C1 is the v = 0 edge and C2 the v = 1 edge, both running
        /// in u. D1 is the u = 0 edge and D2 the u = 1 edge, both running in v.
        /// </summary>
        internal class CoonsPatch : AdaptiveSurfaceEvaluator.ISurface
        {
            /// <summary>
            /// Corner colours by index: 0 at (0,0), 1 at (0,1), 2 at (1,1), 3 at (1,0). Interpolate
            /// depends on this order.
            /// </summary>
            public List<float[]> Components;
            public BezierCurve C1;
            public BezierCurve C2;
            public BezierCurve D1;
            public BezierCurve D2;

            public CoonsPatch()
            {
                Components = new List<float[]>(4);
            }

            /// <summary>
            /// Colours are blended bilinearly. Indexes 0 and 3 are mixed along u on the v = 0 side,
            /// 1 and 2 on the v = 1 side, then the two results are mixed by v.
            /// </summary>
            public void Interpolate(float pU, float pV, out BBVector2 pPosition, out float[] pComponents)
            {
                pPosition = InterpolatePosition(pU, pV);
                float[] componentsU1 = InterpolateComponents(Components[0], Components[3], pU);
                float[] componentsU2 = InterpolateComponents(Components[1], Components[2], pU);
                pComponents = InterpolateComponents(componentsU1, componentsU2, pV);
            }

            /// <summary>
            /// Coons blend: the curve-interpolated surfaces along v (C curves) and along u (D
            /// curves) are summed, minus the bilinear blend of the four corners. At u = 0 this
            /// reduces exactly to D1(v), so each boundary reproduces its curve.
            /// </summary>
            private BBVector2 InterpolatePosition(float pU, float pV)
            {
                float t2 = 1 - pU;
                float s2 = 1 - pV;

                BBVector2 C1_point = C1.Interpolate(pU);
                BBVector2 C2_point = C2.Interpolate(pU);
                BBVector2 D1_point = D1.Interpolate(pV);
                BBVector2 D2_point = D2.Interpolate(pV);

                double v2 = s2 * C1_point.X + pV * C2_point.X;
                double v4 = s2 * C1_point.Y + pV * C2_point.Y;
                double u2 = t2 * D1_point.X + pU * D2_point.X;
                double u4 = t2 * D1_point.Y + pU * D2_point.Y;

                // The corner term uses C1 and C2 end points only, so these must coincide with the
                // D curves' end points, as ParseStream builds them.
                double p2 = s2 * (t2 * C1.A.X + pU * C1.D.X) + pV * (t2 * C2.A.X + pU * C2.D.X);
                double p4 = s2 * (t2 * C1.A.Y + pU * C1.D.Y) + pV * (t2 * C2.A.Y + pU * C2.D.Y);

                return new BBVector2(v2 + u2 - p2, v4 + u4 - p4);
            }

            /// <summary>
            /// Linear mix over pA's length, e.g. pA = [0,1], pB = [1,0], pT = 0.25 gives
            /// [0.25,0.75]. pB needs at least as many entries as pA. A new array is returned, so
            /// shared inputs stay unchanged.
            /// </summary>
            private float[] InterpolateComponents(float[] pA, float[] pB, float pT)
            {
                float one_minus_t = 1 - pT;
                float[] ret = new float[pA.Length];

                for (int i = 0; i < pA.Length; i++)
                {
                    ret[i] = pA[i] * one_minus_t + pT * pB[i];
                }
                return ret;
            }
        }

        #endregion

        #region Private Variables
        /// <summary>
        /// Owns the triangle lists rebuilt by InitAdaptive and drawn by FillCoons.
        /// </summary>
        private TriangleRenderer m_oRenderer;
        private List<CoonsPatch> m_oPatches;
        /// <summary>
        /// The scaler the current triangulation was built for.
        /// </summary>
        private float m_fCachedScaler;
        #endregion
        #region Constructor
        public ShadingCoonsPatch(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream) : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
            // -1 marks that no triangulation has been built yet. FillCoons compares each new
            // scaler against it.
            m_fCachedScaler = -1;
            // Calculate is the renderer's colour callback, and the bounding box passed is m_rBBox
            // as it stands at construction.
            m_oRenderer = new TriangleRenderer(Calculate, m_rBBox);
        }
        #endregion

        #region AShadingStream Overrides
        protected override void ParseStream()
        {
            // The reader is closed at the end of parsing.
            var reader = new BitStreamReader(m_oStream.DeCompress(m_oPtrResolver));
            m_oPatches = new List<CoonsPatch>();
            CoonsPatch previous = null;
            // Scratch curve: BezierCurve is a struct, so assigning it to a patch copies the
            // values, and each new BezierCurve() clears it before the next edge.
            BezierCurve curve = new BezierCurve();
            float[] color = null;
            while (!reader.EndOfStream)
            {
                CoonsPatch patch = new CoonsPatch();
                byte flag = ReadEdgeFlag(reader);
                // A continuation flag needs a previous patch to take its shared edge and colours
                // from.
                if (previous == null && flag >= 1 && flag <= 3)
                {
                    //flags 1-3 continue an earlier patch, so the mesh data ends here without one.
                    break;
                }
                switch (flag)
                {
                    case 0:
                        // Flag 0 reads twelve points (4 for D1, 3 for C2, 3 for D2 in reverse, 2
                        // for C1), each curve starting where the last ended. D2 ends at C2.D, C1
                        // ends at D2.A and starts at D1.A, closing the loop.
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
                        // Four colours come in corner order (0,0), (0,1), (1,1), (1,0), each with
                        // one value per component domain.
                        for (int i = 0; i < 4; i++)
                        {
                            color = new float[m_oComponentDomains.Length];
                            for (int j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                color[j] = ReadComponent(reader, j);
                            }
                            patch.Components.Add(color);
                        }
                        break;
                    case 1:
                        // The previous patch's v = 1 edge becomes this patch's u = 0 edge, in the
                        // same direction. Its colours at (0,1) and (1,1) become the new (0,0) and
                        // (0,1).
                        patch.D1 = previous.C2;
                        // Continuation patches read eight new points and two colours instead of
                        // twelve and four.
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
                        // These arrays are shared by reference with the previous patch; nothing
                        // here writes into them.
                        patch.Components.Add(previous.Components[1]);
                        patch.Components.Add(previous.Components[2]);
                        for (int i = 0; i < 2; i++)
                        {
                            color = new float[m_oComponentDomains.Length];
                            for (int j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                color[j] = ReadComponent(reader, j);
                            }
                            patch.Components.Add(color);
                        }
                        break;
                    case 2:
                        // Flag 2 takes the previous u = 1 edge as the new u = 0 edge. Previous
                        // colours at (1,0) and (1,1) become the new (0,0) and (0,1).
                        patch.D1 = previous.D2;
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
                        patch.Components.Add(previous.Components[3]);
                        patch.Components.Add(previous.Components[2]);
                        for (int i = 0; i < 2; i++)
                        {
                            color = new float[m_oComponentDomains.Length];
                            for (int j = 0; j < m_oComponentDomains.Length; j++)
                            {
                                color[j] = ReadComponent(reader, j);
                            }
                            patch.Components.Add(color);
                        }
                        break;
                    case 3:
                        // Flag 3 takes the previous v = 0 edge as the new v = 1 edge, so D1's end
                        // point is that edge's start. Here the shared edge is placed after D1's
                        // three points are read, not before them as in flags 1 and 2.
                        curve = new BezierCurve();
                        curve.A = ReadCoordinate(reader);
                        curve.B = ReadCoordinate(reader);
                        curve.C = ReadCoordinate(reader);
                        curve.D = previous.C1.A;
                        patch.D1 = curve;
                        patch.C2 = previous.C1;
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
                        color = new float[m_oComponentDomains.Length];
                        for (int j = 0; j < m_oComponentDomains.Length; j++)
                        {
                            color[j] = ReadComponent(reader, j);
                        }
                        // Colour order: new (0,0) is read, previous (0,0) and (1,0) become new
                        // (0,1) and (1,1), then new (1,0) is read.
                        patch.Components.Add(color);
                        patch.Components.Add(previous.Components[0]);
                        patch.Components.Add(previous.Components[3]);
                        color = new float[m_oComponentDomains.Length];
                        for (int j = 0; j < m_oComponentDomains.Length; j++)
                        {
                            color[j] = ReadComponent(reader, j);
                        }
                        patch.Components.Add(color);
                        break;
                }
                if (!reader.EndOfStream)//This patten terminates when the data runs out but despite the
                {//final state being unspecified, our reader will continue reading up to 7 bits into garbage
                    //until we check here that the data contained a complete mesh information.
                    m_oPatches.Add(patch);
                    // previous advances only for kept patches, so continuation flags always refer
                    // to the last stored patch.
                    previous = patch;
                    OnValidStream();
                }
                else
                {
                    OnEndOfStream();
                }
            }
            reader.Close();
        }

        #endregion

        #region AShading Overrides
        /// <summary>
        /// Only the path's bounds are used; clipping to the path shape is left to the caller's
        /// graphics state.
        /// </summary>
        public override void FillPath(Rendering.APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, DimParams pDimParams)
        {
            FillCoons(g, pBaseMatrix, pGraphicsPath.GetBounds(), pDimParams);
        }

        public override void FillPath(Rendering.APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, DimParams pDimParams)
        {
            FillCoons(g, pBaseMatrix, pBounds, pDimParams);
        }

        /// <summary>
        /// InitFill may adjust pBounds and reports the bitmap size and scaler. When it returns
        /// false nothing is drawn.
        /// </summary>
        private void FillCoons(Rendering.APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, DimParams pDimParams)
        {
            if (InitFill(g, ref pBounds, out var scaledWidth, out var scaledHeight, out var scaler))
            {
                // Scalers within 0.004 of the cached one reuse the existing triangles. For
                // example, a cache of 1.000 is kept for 1.003 but rebuilt for 1.005.
                if (Math.Abs(scaler - m_fCachedScaler) > 0.004f)
                { //This minimum error is somewhat arbitrary, a value tuned for being low enough to not perceive change
                  //and high enough to maintain simplicity in geometry (where a small change in scale doesn't necessarily change the triangles
                  //for a lot of areas in a mesh (and thus, save a triangulation process)
                    m_fCachedScaler = scaler;
                    InitAdaptive(pBounds, scaledWidth, scaledHeight, scaler);
                }
                // The dimming flag and value are passed through, so dimming does not force a new
                // triangulation.
                m_oRenderer.Draw(g, pBounds, scaledWidth, scaledHeight, scaler, !pDimParams.IsNone, pDimParams.Value);
            }
        }

        /// <summary>
        /// Replaces the renderer's lists and rebuilds them from every patch, so old triangles from
        /// another scale do not remain.
        /// </summary>
        private void InitAdaptive(BBRectangleF pBounds, int pScaledWidth, int pScaledHeight, float pScaler)
        {
            m_oRenderer.Vertices = new List<TriangleVertex>();
            m_oRenderer.Indices = new List<int>();
            foreach (CoonsPatch p in m_oPatches)
            {
                List<PatchPoint> surface_vertices;
                List<PatchPoint> border_vertices;
                var subdivider = new AdaptiveSurfaceEvaluator(p, pBounds, pScaler);//The subdivider controls level of vertices based on visual error
                // Subdivision starts from the patch's four corners in parameter space.
                subdivider.Evaluate(new BBVector2(0, 0), new BBVector2(1, 0), new BBVector2(0, 1), new BBVector2(1, 1), out surface_vertices, out border_vertices);
                // Computed before the border vertices are appended, so it holds 0..n-1, the
                // positions of the n surface vertices only. With 5 surface and 3 border vertices
                // it is 0..4 out of 8.
                List<int> border_indeces = surface_vertices.Select((v, index) => index).ToList();
                surface_vertices.AddRange(border_vertices);
                List<int> inds = GouraudTriangulator.Triangulate(surface_vertices, border_indeces);
                // Patch-local indices are offset by the vertices already stored. If the first
                // patch added 8 vertices, the second patch's index 0 becomes 8.
                int baseIndex = m_oRenderer.Vertices.Count;
                m_oRenderer.Vertices.AddRange(surface_vertices.Select(p => p.Vertex));
                m_oRenderer.Indices.AddRange(inds.Select(i => baseIndex + i));
            }
        }
        #endregion
    }
}
