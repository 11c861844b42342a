/*
 * Holds a NURBS surface that is read from a PRC stream or rebuilt from compressed data, and
 * evaluates points, partial derivatives, normals and isoparametric curves on it for meshing. Read
 * and both data-carrying constructors fill the control-point grid and the knot vectors, then call
 * PreEvaluateCArrays. That step turns the basis functions of each nonzero knot span into
 * power-series coefficients, which GetdU and GetdV later differentiate. Point evaluation uses
 * FindSpan to locate the knot span and a triangular recurrence to get the degree+1 nonzero basis
 * values, collapsing U first and then V. Control points are kept in Cartesian form with their
 * weight in W, so evaluation multiplies by W and divides by the summed weighted basis.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Content;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.AtomicTypes;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using System.Collections.Generic;

using BBMatrix3 = Mirilix.Core.NORTEVEX.BBMatrix3;
using BBVector2 = Mirilix.Core.NORTEVEX.BBVector2;
using BBVector3 = Mirilix.Core.NORTEVEX.BBVector3;
using MeshInformation = Mirilix.Core.NORTEVEX.Meshing.MeshInformation;
using NurbsBuilder = Mirilix.Core.NORTEVEX.Meshing.NurbsBuilder;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    /// <summary>
    /// Surface entity of PRC type SurfaceNURBS; it overrides the point, normal and meshing entry
    /// points of APRCSurface.
    /// </summary>
    public class PRCSurfaceNURBS : APRCSurface
    {
        public bool IsRational { get; private set; }
        public uint DegreeU { get; private set; }
        public uint DegreeV { get; private set; }
        public uint ControlPointCountU { get; private set; }
        public uint ControlPointCountV { get; private set; }
        /// <summary>
        /// Knot counts match the knot array lengths; Read checks them against control point count +
        /// degree + 1.
        /// </summary>
        public uint KnotCountU { get; private set; }
        public uint KnotCountV { get; private set; }
        /// <summary>
        /// Indexed [u, v] with ControlPointCountU rows and ControlPointCountV columns; X, Y and Z
        /// are Cartesian and W holds the weight that evaluation multiplies back in.
        /// </summary>
        public PRCControlPointNURBS[,] ControlPoints { get; private set; } = null;
        public double[] KnotsU { get; private set; } = null;
        public double[] KnotsV { get; private set; } = null;
        public PRCEKnotType KnotType { get; private set; }
        public PRCEBSplineSurfaceForm SurfaceForm { get; private set; }

        /// <summary>
        /// Per-axis bounds of the control points, set by CalculateMinMax.
        /// </summary>
        public BBVector3 ControlPointMin { get; private set; }
        public BBVector3 ControlPointMax { get; private set; }
        /// <summary>
        /// Maps each knot value to its number of occurrences; filled by CalculateMultiplicities.
        /// </summary>
        private Dictionary<double, uint> m_dMultiplicitiesU = new Dictionary<double, uint>();
        private Dictionary<double, uint> m_dMultiplicitiesV = new Dictionary<double, uint>();
        /// <summary>
        /// Compressed source, kept by the constructor that decodes it.
        /// </summary>
        private PRCCompressedNurbs m_oCNURBS = null;
        /// <summary>
        /// Derivative tables from PreEvaluateCArrays, indexed [basis offset within span, power - 1,
        /// span column].
        /// </summary>
        private double[,,] m_oC_U = null;
        private double[,,] m_oC_V = null;
        /// <summary>
        /// Maps the starting knot index of a span to its column in m_oC_U or m_oC_V.
        /// </summary>
        private Dictionary<int, int> m_oKnotSpanTranslatorU;
        private Dictionary<int, int> m_oKnotSpanTranslatorV;

        /// <summary>
        /// For each nonzero-length knot span whose start index is at least the degree, builds the
        /// power-series coefficients of the degree+1 basis functions that are nonzero on that span,
        /// so that derivatives become polynomial sums. temp_C[j, a, b, k] holds the coefficient of
        /// param^b in basis function i-d+j of degree a on span k. It is filled by expanding the
        /// Cox-de Boor recurrence term by term. The U and V halves do the same work on their own
        /// knot vector and degree.
        /// </summary>
        private void PreEvaluateCArrays()
        {
            FindSpan(KnotsU[0], (int)DegreeU, (int)ControlPointCountU, KnotsU);
            FindSpan(KnotsU[KnotsU.Length - 1], (int)DegreeU, (int)ControlPointCountU, KnotsU);
            // uSpanCount ends as the number of distinct spans; each span start index maps to its
            // column k through m_oKnotSpanTranslatorU.
            int uSpanCount = 0;
            m_oKnotSpanTranslatorU = new Dictionary<int, int>();
            {
                // Determine which Ui blend to which C arrays, (dependent only on degree)
                List<int> startIndexesU = new List<int>(KnotsU.Length);
                for (int i = 1; i < KnotsU.Length; i++)
                {
                    // A span starts at i-1 when its two knots differ (nonzero length) and it lies
                    // at or past the degree index. Example: degree 1 with knots [0,0,1,1] gives
                    // one span starting at index 1, so uSpanCount is 1.
                    if (KnotsU[i] != KnotsU[i - 1] && i - 1 >= (int)DegreeU)
                    {
                        startIndexesU.Add(i - 1);
                        m_oKnotSpanTranslatorU[i - 1] = uSpanCount;
                        uSpanCount++;
                    }
                }
                int d = (int)DegreeU;
                double[,,,] temp_C = new double[KnotsU.Length - 1, d + 1, d + 1, uSpanCount];
                for (int k = 0; k < uSpanCount; k++)
                {
                    int i = startIndexesU[k];
                    // Degree 0: on span i only basis function i is 1. Since index = i - d + j, j =
                    // d is that function and every other j gets 0.
                    for (int j = 0; j < KnotsU.Length - i + d - 1; j++)
                    {
                        int index = i - d + j;
                        temp_C[j, 0, 0, k] = i == index ? 1 : 0;
                    }
                    // Constant terms for degree a: from (param - t_index)/denom2 * N(j) +
                    // (t_{index+a+1} - param)/denom * N(j+1), only the knot-times-constant parts
                    // survive. A zero denominator drops its term, treating 0/0 as 0 for repeated
                    // knots. Example with knots [0,0,1,1] and j = 0: 1 * 1 / 1 = 1, the constant
                    // of 1 - param.
                    for (int a = 1; a <= d; a++)
                    {
                        for (int j = 0; j < KnotsU.Length - a - i + d - 1; j++)
                        {
                            int index = i - d + j;
                            double new_value = 0.0;
                            double denom = (KnotsU[index + a + 1] - KnotsU[index + 1]);
                            double denom2 = (KnotsU[index + a] - KnotsU[index]);
                            if (denom != 0)
                                new_value = (KnotsU[index + a + 1] * temp_C[j + 1, a - 1, 0, k]) / denom;
                            if (denom2 != 0)
                                new_value -= ((KnotsU[index] * temp_C[j, a - 1, 0, k]) / denom2);
                            temp_C[j, a, 0, k] = new_value;
                        }
                    }
                    // Highest power a of degree a: only the param * param^(a-1) parts contribute.
                    // For knots [0,0,1,1] this gives -1 for j = 0 and 1 for j = 1, so the basis
                    // functions are 1 - param and param.
                    for (int a = 1; a <= d; a++)
                    {
                        for (int j = 0; j < KnotsU.Length - a - i + d - 1; j++)
                        {
                            int index = i - d + j;
                            double new_value = 0.0;
                            double denom = (KnotsU[index + a + 1] - KnotsU[index + 1]);
                            double denom2 = (KnotsU[index + a] - KnotsU[index]);
                            if (denom2 != 0)
                                new_value = temp_C[j, a - 1, a - 1, k] / denom2;
                            if (denom != 0)
                                new_value -= temp_C[j + 1, a - 1, a - 1, k] / denom;
                            temp_C[j, a, a, k] = new_value;
                        }
                    }
                    // Middle powers: power a of degree i1 combines power a-1 (raised by the param
                    // factor) and power a (scaled by a knot) from degree i1-1. Both sources are
                    // already filled, because power a-1 is finished in an earlier pass over a and
                    // degree i1-1 comes earlier in this pass.
                    for (int a = 1; a <= d; ++a)
                    {
                        for (int i1 = 1; i1 <= d; ++i1)
                        {
                            for (int i2 = 0; i2 < KnotsU.Length - (int)i1 - i + d - 1; ++i2)
                            {
                                // Power a at degree a was set by the previous loop, so that degree
                                // is skipped. For degrees below a the sources are still 0, so
                                // those entries come out 0.
                                if (i1 == a)
                                    break;
                                int index = i - d + i2;
                                double new_value = 0.0;
                                double denom = (KnotsU[index + i1 + 1] - KnotsU[index + 1]);
                                double denom2 = (KnotsU[index + i1] - KnotsU[index]);
                                if (denom2 != 0)
                                    new_value = (temp_C[i2, i1 - 1, a - 1, k] - KnotsU[index] * temp_C[i2, i1 - 1, a, k]) / denom2;
                                if (denom != 0)
                                    new_value -= (temp_C[i2 + 1, i1 - 1, a - 1, k] - KnotsU[index + i1 + 1] * temp_C[i2 + 1, i1 - 1, a, k]) / denom;
                                temp_C[i2, i1, a, k] = new_value;
                            }
                        }
                    }
                }
                // Keeps only the final degree d and drops the constant term: m_oC_U[offset,
                // power-1, spanColumn] is the coefficient of param^power, which is all a first
                // derivative needs. In the [0,0,1,1] example, m_oC_U[0,0,0] = -1 and m_oC_U[1,0,0]
                // = 1.
                m_oC_U = new double[d + 1, d, uSpanCount];
                for (int a1 = 0; a1 < d + 1; a1++)
                {
                    for (int i1 = 0; i1 < d; i1++)
                    {
                        for (int k = 0; k < uSpanCount; k++)
                        {
                            m_oC_U[a1, i1, k] = temp_C[a1, d, i1 + 1, k];
                        }
                    }
                }
            }
            // Same construction for the V direction, producing m_oC_V and m_oKnotSpanTranslatorV.
            FindSpan(KnotsV[0], (int)DegreeV, (int)ControlPointCountV, KnotsV);
            FindSpan(KnotsV[KnotsV.Length - 1], (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int vSpanCount = 0;
            m_oKnotSpanTranslatorV = new Dictionary<int, int>();
            {
                // Determine which Ui blend to which C arrays, (dependent only on degree)
                List<int> startIndexesV = new List<int>(KnotsV.Length);
                for (int i = 1; i < KnotsV.Length; i++)
                {
                    if (KnotsV[i] != KnotsV[i - 1] && i - 1 >= (int)DegreeV)
                    {
                        startIndexesV.Add(i - 1);
                        m_oKnotSpanTranslatorV[i - 1] = vSpanCount;
                        vSpanCount++;
                    }
                }
                int d = (int)DegreeV;
                double[,,,] temp_C = new double[KnotsV.Length - 1, d + 1, d + 1, vSpanCount];
                for (int k = 0; k < vSpanCount; k++)
                {
                    int i = startIndexesV[k];
                    for (int j = 0; j < KnotsV.Length - i + d - 1; j++)
                    {
                        int index = i - d + j;
                        temp_C[j, 0, 0, k] = i == index ? 1 : 0;
                    }
                    for (int a = 1; a <= d; a++)
                    {
                        for (int j = 0; j < KnotsV.Length - a - i + d - 1; j++)
                        {
                            int index = i - d + j;
                            double new_value = 0.0;
                            double denom = (KnotsV[index + a + 1] - KnotsV[index + 1]);
                            double denom2 = (KnotsV[index + a] - KnotsV[index]);
                            if (denom != 0)
                                new_value = (KnotsV[index + a + 1] * temp_C[j + 1, a - 1, 0, k]) / denom;
                            if (denom2 != 0)
                                new_value -= ((KnotsV[index] * temp_C[j, a - 1, 0, k]) / denom2);
                            temp_C[j, a, 0, k] = new_value;
                        }
                    }
                    for (int a = 1; a <= d; a++)
                    {
                        for (int j = 0; j < KnotsV.Length - a - i + d - 1; j++)
                        {
                            int index = i - d + j;
                            double new_value = 0.0;
                            double denom = (KnotsV[index + a + 1] - KnotsV[index + 1]);
                            double denom2 = (KnotsV[index + a] - KnotsV[index]);
                            if (denom2 != 0)
                                new_value = temp_C[j, a - 1, a - 1, k] / denom2;
                            if (denom != 0)
                                new_value -= temp_C[j + 1, a - 1, a - 1, k] / denom;
                            temp_C[j, a, a, k] = new_value;
                        }
                    }
                    for (int a = 1; a <= d; ++a)
                    {
                        for (int i1 = 1; i1 <= d; ++i1)
                        {
                            for (int i2 = 0; i2 < KnotsV.Length - (int)i1 - i + d - 1; ++i2)
                            {
                                if (i1 == a)
                                    continue;
                                int index = i - d + i2;
                                double new_value = 0.0;
                                double denom = (KnotsV[index + i1 + 1] - KnotsV[index + 1]);
                                double denom2 = (KnotsV[index + i1] - KnotsV[index]);
                                if (denom2 != 0)
                                    new_value = (temp_C[i2, i1 - 1, a - 1, k] - KnotsV[index] * temp_C[i2, i1 - 1, a, k]) / denom2;
                                if (denom != 0)
                                    new_value -= (temp_C[i2 + 1, i1 - 1, a - 1, k] - KnotsV[index + i1 + 1] * temp_C[i2 + 1, i1 - 1, a, k]) / denom;
                                temp_C[i2, i1, a, k] = new_value;
                            }
                        }
                    }
                }
                m_oC_V = new double[d + 1, d, vSpanCount];
                for (int a1 = 0; a1 < d + 1; a1++)
                {
                    for (int i1 = 0; i1 < d; i1++)
                    {
                        for (int k = 0; k < vSpanCount; k++)
                        {
                            m_oC_V[a1, i1, k] = temp_C[a1, d, i1 + 1, k];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts how often each knot value occurs in each direction; equal values share one key.
        /// Example: [0,0,0,0.5,1,1,1] gives 0 -&gt; 3, 0.5 -&gt; 1, 1 -&gt; 3. The dictionaries
        /// only accumulate, so a second call would double every count.
        /// </summary>
        private void CalculateMultiplicities()
        {
            for (int i = 0; i < this.KnotCountU; i++)
            {
                if (this.m_dMultiplicitiesU.ContainsKey(this.KnotsU[i]))
                {
                    this.m_dMultiplicitiesU[this.KnotsU[i]]++;
                }
                else
                {
                    this.m_dMultiplicitiesU.Add(this.KnotsU[i], 1);
                }
            }
            for (int i = 0; i < this.KnotCountV; i++)
            {
                if (this.m_dMultiplicitiesV.ContainsKey(this.KnotsV[i]))
                {
                    this.m_dMultiplicitiesV[this.KnotsV[i]]++;
                }
                else
                {
                    this.m_dMultiplicitiesV.Add(this.KnotsV[i], 1);
                }
            }
        }

        /// <summary>
        /// Finds the per-axis bounding box of the control points. The local vMax starts at the
        /// largest float and is lowered to the smallest coordinate seen, so it becomes
        /// ControlPointMin; vMin works the same way for ControlPointMax. With zero control points
        /// the two bounds keep those float extremes.
        /// </summary>
        private void CalculateMinMax()
        {
            BBVector3 vMin = new BBVector3(float.MinValue, float.MinValue, float.MinValue);
            BBVector3 vMax = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);
            for (int u = 0; u < this.ControlPointCountU; u++)
            {
                for (int v = 0; v < this.ControlPointCountV; v++)
                {
                    BBVector3 point = this.ControlPoints[u, v].To3D();
                    if (vMax.X > point.X)
                    {
                        vMax.X = (float)point.X;
                    }
                    if (vMax.Y > point.Y)
                    {
                        vMax.Y = (float)point.Y;
                    }
                    if (vMax.Z > point.Z)
                    {
                        vMax.Z = point.Z;
                    }
                    if (vMin.X < point.X)
                    {
                        vMin.X = point.X;
                    }
                    if (vMin.Y < point.Y)
                    {
                        vMin.Y = point.Y;
                    }
                    if (vMin.Z < point.Z)
                    {
                        vMin.Z = point.Z;
                    }
                }
            }
            this.ControlPointMin = vMax;
            this.ControlPointMax = vMin;
        }

        /// <summary>
        /// Empty instance for Read to fill; ControlPoints, the knots and the derivative tables stay
        /// null until then.
        /// </summary>
        public PRCSurfaceNURBS() : base((uint)PRCEType.SurfaceNURBS)
        {
        }

        public PRCSurfaceNURBS(uint degreeU, uint degreeV, PRCControlPointNURBS[,] controlPoints, uint controlPointCountU, uint controlPointCountV, double[] knotsU, double[] knotsV) :
            base((uint)PRCEType.SurfaceNURBS)
        {
            this.DegreeU = degreeU;
            this.DegreeV = degreeV;
            this.ControlPoints = controlPoints;
            this.ControlPointCountU = controlPointCountU;
            this.ControlPointCountV = controlPointCountV;
            this.KnotsU = knotsU;
            this.KnotsV = knotsV;
            this.KnotCountU = (uint)this.KnotsU.Length;
            this.KnotCountV = (uint)this.KnotsV.Length;
            // Only the derivative tables are built here; multiplicities and control-point bounds
            // are not computed, and IsRational stays false.
            PreEvaluateCArrays();
        }

        /// <summary>
        /// Rebuilds the full control points from a predictively compressed grid. The corner is
        /// absolute and the first row and column are running deltas. Each interior point is
        /// predicted from its three decoded neighbours, plus a correction whose form depends on
        /// ControlPointTypes.
        /// </summary>
        public PRCSurfaceNURBS(PRCCompressedNurbs pCompNurbs) : base((uint)PRCEType.SurfaceNURBS)
        {
            m_oCNURBS = pCompNurbs;
            this.IsRational = pCompNurbs.IsRational;
            this.DegreeU = pCompNurbs.DegreeInU;
            this.DegreeV = pCompNurbs.DegreeInV;
            this.ControlPointCountU = pCompNurbs.ControlPointCountU;
            this.ControlPointCountV = pCompNurbs.ControlPointCountV;
            this.KnotCountU = pCompNurbs.KnotCountInU;
            this.KnotCountV = pCompNurbs.KnotCountInV;
            // Decompress
            this.ControlPoints = new PRCControlPointNURBS[this.ControlPointCountU, this.ControlPointCountV];
            for (int u = 0; u < this.ControlPointCountU; u++)
            {
                for (int v = 0; v < this.ControlPointCountV; v++)
                {
                    BBVector3 p = pCompNurbs.CompressedControlPoints[u, v];
                    this.ControlPoints[u, v] = new PRCControlPointNURBS();
                    this.ControlPoints[u, v].X = p.X;
                    this.ControlPoints[u, v].Y = p.Y;
                    this.ControlPoints[u, v].Z = p.Z;
                }
            }
            // The first row along V, and then the first column along U, are prefix sums: each
            // point is the previous one plus its stored delta.
            for (int v = 1; v < this.ControlPointCountV; v++)
            {
                this.ControlPoints[0, v] = this.ControlPoints[0, v - 1] + pCompNurbs.CompressedControlPoints[0, v];
            }
            for (int u = 1; u < this.ControlPointCountU; u++)
            {
                this.ControlPoints[u, 0] = this.ControlPoints[u - 1, 0] + pCompNurbs.CompressedControlPoints[u, 0];
            }
            // Row-major order ensures that [u-1,v], [u,v-1] and [u-1,v-1] are decoded before
            // [u,v].
            for (int u = 1; u < this.ControlPointCountU; u++)
            {
                for (int v = 1; v < this.ControlPointCountV; v++)
                {
                    PRCControlPointNURBS p1 = this.ControlPoints[u - 1, v] - this.ControlPoints[u - 1, v - 1];
                    PRCControlPointNURBS p2 = this.ControlPoints[u, v - 1] - this.ControlPoints[u - 1, v - 1];
                    PRCControlPointNURBS p3 = p2 * p1;
                    PRCControlPointNURBS p2Norm = new PRCControlPointNURBS(p2);
                    p2Norm.PRCNormalize();
                    p3.PRCNormalize();
                    // T completes the parallelogram: P[u-1,v] + P[u,v-1] - P[u-1,v-1].
                    PRCControlPointNURBS T = this.ControlPoints[u - 1, v - 1] + p2 + p1;
                    // Type 0 uses T exactly. Type 1 offsets T by the stored Z along the normalized
                    // p3. Type 2 offsets T by X along the normalized p2 and by Y along p3 *
                    // p2Norm. Type 3 adds the full stored vector. Any other type keeps the raw
                    // value copied in the first pass.
                    switch (pCompNurbs.ControlPointTypes[u, v])
                    {
                        case 0:
                            this.ControlPoints[u, v] = T;
                            break;
                        case 1:
                            this.ControlPoints[u, v] = T + (p3 * (pCompNurbs.CompressedControlPoints[u, v].Z));
                            break;
                        case 2:
                            PRCControlPointNURBS temp = p3 * p2Norm;
                            this.ControlPoints[u, v] = T + p2Norm * pCompNurbs.CompressedControlPoints[u, v].X + temp * pCompNurbs.CompressedControlPoints[u, v].Y;
                            break;
                        case 3:
                            this.ControlPoints[u, v] = T + pCompNurbs.CompressedControlPoints[u, v];
                            break;
                        default:
                            break;
                    }
                }
            }
            // Weights are taken in the same u-outer, v-inner order as the grid.
            if (this.IsRational)
            {
                int weightIndex = 0;
                for (int u = 0; u < this.ControlPointCountU; u++)
                {
                    for (int v = 0; v < this.ControlPointCountV; v++)
                    {
                        this.ControlPoints[u, v].W = pCompNurbs.Weights[weightIndex++];
                    }
                }
            }
            // Knots are copied element by element into new arrays, so the surface does not share
            // the compressed object's arrays.
            this.KnotsU = new double[pCompNurbs.CompressedKnotsU.Length];
            for (int k = 0; k < pCompNurbs.CompressedKnotsU.Length; k++)
            {
                this.KnotsU[k] = pCompNurbs.CompressedKnotsU[k];
            }
            this.KnotsV = new double[pCompNurbs.CompressedKnotsV.Length];
            for (int k = 0; k < pCompNurbs.CompressedKnotsV.Length; k++)
            {
                this.KnotsV[k] = pCompNurbs.CompressedKnotsV[k];
            }
            this.KnotType = PRCEKnotType.Unspecified;
            this.SurfaceForm = PRCEBSplineSurfaceForm.Unspecified;
            // Same post-processing order as Read: multiplicities, then bounds, then derivative
            // tables.
            CalculateMultiplicities();
            CalculateMinMax();
            PreEvaluateCArrays();
        }

        /// <summary>
        /// When pReadType is true, the leading type tag is checked and null is returned on a
        /// mismatch; otherwise the caller has already consumed the tag.
        /// </summary>
        internal static PRCSurfaceNURBS Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadUnsignedInteger() != (uint)PRCEType.SurfaceNURBS)
                return null;
            prcReader.Indent("SurfaceNURBS");
            PRCSurfaceNURBS surface = new PRCSurfaceNURBS();
            surface.ReadBase(prcReader);
            surface.IsRational = prcReader.ReadBoolean("IsRational");
            surface.DegreeU = prcReader.ReadUnsignedInteger("DegreeU");
            surface.DegreeV = prcReader.ReadUnsignedInteger("DegreeV");
            // Counts are stored as value minus one. In unchecked arithmetic a stored uint.MaxValue
            // wraps to 0, which the zero-count test below rejects.
            surface.ControlPointCountU = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("ControlPointCountU: " + surface.ControlPointCountU);
            surface.ControlPointCountV = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("ControlPointCountV: " + surface.ControlPointCountV);
            surface.KnotCountU = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("KnotCountU: " + surface.KnotCountU);
            surface.KnotCountV = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("KnotCountV: " + surface.KnotCountV);
            // Rejects grids that cannot form a B-spline: each degree must be below its point
            // count, and each knot vector needs at least count + degree + 1 entries. The long
            // casts keep that sum from wrapping. Example: degree 2 with 4 points needs at least 7
            // knots.
            if (surface.ControlPointCountU == 0 || surface.ControlPointCountV == 0 ||
                surface.DegreeU >= surface.ControlPointCountU || surface.DegreeV >= surface.ControlPointCountV ||
                (long)surface.KnotCountU < (long)surface.ControlPointCountU + surface.DegreeU + 1 ||
                (long)surface.KnotCountV < (long)surface.ControlPointCountV + surface.DegreeV + 1)
                throw new Exception("invalid SurfaceNURBS definition");
            List<PRCControlPointNURBS> readPoints = new List<PRCControlPointNURBS>();
            for (int u = 0; u < surface.ControlPointCountU; u++)
            {
                for (int v = 0; v < surface.ControlPointCountV; v++)
                {
                    PRCControlPointNURBS point = new PRCControlPointNURBS();
                    point.X = prcReader.ReadDouble();
                    point.Y = prcReader.ReadDouble();
                    point.Z = prcReader.ReadDouble();
                    // Rational points arrive weighted, so X, Y and Z are divided by W to keep
                    // Cartesian coordinates; evaluation multiplies by W again. A zero weight gives
                    // infinities or NaN here.
                    if (surface.IsRational)
                    {
                        point.W = prcReader.ReadDouble();
                        point.X /= point.W;
                        point.Y /= point.W;
                        point.Z /= point.W;
                    }
                    prcReader.WriteString("ControlPoints[" + u + "," + v + "]: " + point?.ToString());
                    readPoints.Add(point);
                }
            }
            // The flat list is loaded into the [u, v] grid in the same u-outer order it was read.
            surface.ControlPoints = new PRCControlPointNURBS[surface.ControlPointCountU, surface.ControlPointCountV];
            int pointIndex = 0;
            for (int u = 0; u < surface.ControlPointCountU; u++)
            {
                for (int v = 0; v < surface.ControlPointCountV; v++)
                {
                    surface.ControlPoints[u, v] = readPoints[pointIndex++];
                }
            }
            List<double> readKnotsU = new List<double>();
            for (int u = 0; u < surface.KnotCountU; u++)
            {
                readKnotsU.Add(prcReader.ReadDouble("KnotsU[" + u + "]"));
            }
            surface.KnotsU = readKnotsU.ToArray();
            List<double> readKnotsV = new List<double>();
            for (int v = 0; v < surface.KnotCountV; v++)
            {
                readKnotsV.Add(prcReader.ReadDouble("KnotsV[" + v + "]"));
            }
            surface.KnotsV = readKnotsV.ToArray();
            // These need the knots and control points just read, so they run before the trailing
            // knot type and surface form fields, which they do not use.
            surface.CalculateMultiplicities();
            surface.CalculateMinMax();
            surface.PreEvaluateCArrays();
            // KnotType and SurfaceForm are cast straight from the stream without range checks.
            surface.KnotType = (PRCEKnotType)prcReader.ReadUnsignedInteger();
            prcReader.WriteString("KnotType: " + surface.KnotType);
            surface.SurfaceForm = (PRCEBSplineSurfaceForm)prcReader.ReadUnsignedInteger();
            prcReader.WriteString("SurfaceForm: " + surface.SurfaceForm);
            prcReader.Dedent("SurfaceNURBS");
            return surface;
        }

        #region "NURBS Algorithms"
        /// <summary>
        /// Returns the knot index i with pKnots[i] &lt;= pParam &lt; pKnots[i+1], found by
        /// bisection between pDegree and pControlPointCount + 1. The upper bound is compared with
        /// DoubleComparer.Equals, so a value on a boundary moves to the next span. Example: degree
        /// 2, knots [0,0,0,0.5,1,1,1], 4 points, pParam 0.25: midpoint 3 holds 0.5, so high becomes
        /// 3. The next midpoint is 2, and low + 1 == high ends the search with span 2.
        /// </summary>
        private static int FindSpan(double pParam, int pDegree, int pControlPointCount, double[] pKnots)
        {
            DoubleComparer comparer = new DoubleComparer();
            int low = pDegree, high = pControlPointCount + 1;
            int incrementCheck;
            // When the parameter equals the knot at pControlPointCount + 1, the search starts at
            // pControlPointCount - 1 and steps down over knots equal to pParam, so the end of the
            // domain maps onto the last nonzero span. Example: degree 1, knots [0,0,1,1], two
            // points: pKnots[3] = 1 matches and index 1 holds 0, so span 1 is returned.
            if (comparer.Equals(pParam, pKnots[high]))
            {
                // corresponds to U = 1
                int foundSpan = pControlPointCount - 1;
                while (comparer.Equals(pParam, pKnots[foundSpan]))
                    foundSpan--;
                return foundSpan;
            }
            incrementCheck = 0;
            int knotSpan = (low + high) / 2;
            while (pParam < pKnots[knotSpan] || (pParam > pKnots[knotSpan + 1] || comparer.Equals(pParam, pKnots[knotSpan + 1])))
            {
                if (pParam < pKnots[knotSpan])
                    high = knotSpan;
                else
                    low = knotSpan;
                knotSpan = (low + high) / 2;
                if (low + 1 == high)
                    break;
                // More than twice the knot count of iterations throws instead of looping forever.
                incrementCheck++;
                if (incrementCheck > pKnots.Length * 2)
                    throw new Exception("detected infinite loop: findspanu(" + pParam + ")");
            }
            return knotSpan;
        }

        /// <summary>
        /// Computes the DegreeU + 1 basis functions that are nonzero on span pSpan at pParam with a
        /// triangular recurrence over the distances (left, right) from pParam to the surrounding
        /// knots. The result covers functions span - p through span. Example: degree 1, knots
        /// [0,0,1,1], span 1, pParam 0.25 gives left 0.25, right 0.75 and bases [0.75, 0.25].
        /// </summary>
        private double[] CalculateBasisValues_ITS0_U(int pSpan, double pParam)
        {
            int i = pSpan, p = (int)this.DegreeU;
            double u = pParam;
            double[] bases = new double[p + 1];
            double[] left = new double[p + 1];
            double[] right = new double[p + 1];
            bases[0] = 1.0;

            for (int j = 1; j <= p; j++)
            {
                double saved = 0.0;
                left[j] = u - this.KnotsU[i + 1 - j];
                right[j] = this.KnotsU[i + j] - u;

                for (int r = 0; r < j; r++)
                {
                    double temp = bases[r] / (right[r + 1] + left[j - r]);
                    bases[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }
                bases[j] = saved;
            }
            return bases;
        }

        /// <summary>
        /// Same recurrence over KnotsV and DegreeV.
        /// </summary>
        private double[] CalculateBasisValues_ITS0_V(int pSpan, double pParam)
        {
            int i = pSpan, p = (int)this.DegreeV;
            double u = pParam;
            double[] bases = new double[p + 1];
            double[] left = new double[p + 1];
            double[] right = new double[p + 1];
            bases[0] = 1.0;

            for (int j = 1; j <= p; j++)
            {
                double saved = 0.0;
                left[j] = u - this.KnotsV[i + 1 - j];
                right[j] = this.KnotsV[i + j] - u;

                for (int r = 0; r < j; r++)
                {
                    double temp = bases[r] / (right[r + 1] + left[j - r]);
                    bases[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }
                bases[j] = saved;
            }
            return bases;
        }

        /// <summary>
        /// Performs A8.1 over V at a given U
        /// </summary>
        private PRCControlPointNURBS GetPoint_ITS0_U_atVindex(double pU, int pCol, out double pDenom)
        {
            // Returns, for column pCol, the sum of w * N * P over the U direction, with the sum of
            // w * N in pDenom. Neither is divided, so the caller can apply V basis values first
            // and divide once.
            int span = FindSpan(pU, (int)this.DegreeU, (int)this.ControlPointCountU, KnotsU);
            int p = (int)this.DegreeU;
            double[] basisValues = CalculateBasisValues_ITS0_U(span, pU);
            double denom = 0.0;

            PRCControlPointNURBS val = new PRCControlPointNURBS();
            for (int l = 0; l <= p; l++)
            {
                double factor = basisValues[l] * this.ControlPoints[span - p + l, pCol].W;
                denom += factor;
                val += this.ControlPoints[span - p + l, pCol] * factor;
            }
            pDenom = denom;
            return val;  
        }

        /// <summary>
        /// Performs A8.1 over U at a given V
        /// </summary>
        private PRCControlPointNURBS GetPoint_ITS0_V_atUindex(double pV, int pCol, out double pDenom)
        {
            int span = FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, KnotsV);
            int p = (int)this.DegreeV;
            double[] basisValues = CalculateBasisValues_ITS0_V(span, pV);
            double denom = 0.0;

            PRCControlPointNURBS val = new PRCControlPointNURBS();
            for (int l = 0; l <= p; l++)
            {
                double factor = basisValues[l] * this.ControlPoints[pCol, span - p + l].W;
                denom += factor;
                val += this.ControlPoints[pCol, span - p + l] * factor;
            }
            pDenom = denom;
            return val;   
        }

        /// <summary>
        /// Evaluates a rational curve over V from pPoints, indexed like one V column, dividing by
        /// the weighted basis sum; pPoints needs at least span + 1 entries.
        /// </summary>
        private PRCControlPointNURBS GetPoint_ITS0_V(double pV, List<PRCControlPointNURBS> pPoints)
        {
            int span = FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, KnotsV);
            int p = (int)this.DegreeV;
            double[] basisValues = CalculateBasisValues_ITS0_V(span, pV);
            double denom = 0.0;

            PRCControlPointNURBS val = new PRCControlPointNURBS();
            for (int l = 0; l <= p; l++)
            {
                double factor = basisValues[l] * pPoints[span - p + l].W;
                denom += factor;
                val += pPoints[span - p + l] * factor; ;
            }
            return val / denom;
        }

        /// <summary>
        /// Computes the surface point as a tensor product. For each of the DegreeV + 1 active V
        /// columns, U is collapsed to a weighted sum and a weight total, and both are scaled by the
        /// V basis value. One division by the total weight then gives the Cartesian point. Example:
        /// bilinear, all weights 1, at (0.5, 0.5) gives the average of the four corners.
        /// </summary>
        internal BBVector3 GetPoint_ITS0(double pU, double pV)
        {
            double denom; double denomSum = 0.0;
            PRCControlPointNURBS val3d = new PRCControlPointNURBS();
            int span = FindSpan(pV, (int)this.DegreeV, (int)this.ControlPointCountV, KnotsV);
            int p = (int)this.DegreeV;
            double[] basisValues = CalculateBasisValues_ITS0_V(span, pV);
            List<PRCControlPointNURBS> pCollapsedPoints = new List<PRCControlPointNURBS>();
            for (int l = 0; l <= p; l++)
            {
                val3d += GetPoint_ITS0_U_atVindex(pU, span - p + l, out denom) * basisValues[l];
                denomSum += denom * basisValues[l];
            }
            val3d /= denomSum;
            return new BBVector3(val3d.X, val3d.Y, val3d.Z);
        }

        /// <summary>
        /// Extracts the isoparametric curve at pU. Each V column is collapsed in U, divided back to
        /// a Cartesian point and given the collapsed weight as W, so the degree-DegreeV curve over
        /// KnotsV follows the surface along that line.
        /// </summary>
        internal PRCCurveNURBS GetCurveAtU(double pU)
        {
            List<PRCControlPointNURBS> newPoints = new List<PRCControlPointNURBS>((int)this.ControlPointCountV);
            List<double> newDenoms = new List<double>((int)this.ControlPointCountV);
            for (int i = 0; i < this.ControlPointCountV; i++)
            {
                double denom;
                PRCControlPointNURBS denominatorized = GetPoint_ITS0_U_atVindex(pU, i, out denom);
                denominatorized /= denom;
                denominatorized.W = denom;
                newPoints.Add(denominatorized);
            }
            return new PRCCurveNURBS(this.DegreeV, newPoints, this.KnotsV, true);
        }
        /// <summary>
        /// Same for a fixed pV: each U row is collapsed in V, and the curve uses DegreeU and
        /// KnotsU.
        /// </summary>
        internal PRCCurveNURBS GetCurveAtV(double pV)
        {
            List<PRCControlPointNURBS> newPoints = new List<PRCControlPointNURBS>((int)this.ControlPointCountV);
            List<double> newDenoms = new List<double>((int)this.ControlPointCountV);
            for (int i = 0; i < this.ControlPointCountU; i++)
            {
                double denom;
                PRCControlPointNURBS denominatorized = GetPoint_ITS0_V_atUindex(pV, i, out denom);
                denominatorized /= denom;
                denominatorized.W = denom;
                newPoints.Add(denominatorized);
            }
            return new PRCCurveNURBS(this.DegreeU, newPoints, this.KnotsU, true);
        }

        /// <summary>
        /// Partial derivative in U by the quotient rule on S / d, where S is the weighted point sum
        /// and d the weight sum. Basis derivatives come from the power coefficients: dN/du = sum of
        /// i * u^(i-1) * coefficient. uSpan must be a key of m_oKnotSpanTranslatorU, which holds
        /// only the spans found in PreEvaluateCArrays; any other span throws KeyNotFoundException.
        /// </summary>
        internal BBVector3 GetdU(double u, double v)
        {
            int uSpan = FindSpan(u, (int)this.DegreeU, (int)this.ControlPointCountU, KnotsU);
            int vSpan = FindSpan(v, (int)this.DegreeV, (int)this.ControlPointCountV, KnotsV);
            int p = (int)this.DegreeU;
            int q = (int)this.DegreeV;
            double[] basis_0_u = CalculateBasisValues_ITS0_U(uSpan, u);
            double[] basis_0_v = CalculateBasisValues_ITS0_V(vSpan, v);
            double[] basis_1_u = new double[basis_0_u.Length];
            // Example: degree 1 with knots [0,0,1,1] has coefficients -1 and 1, giving basis_1_u =
            // [-1, 1] for every u.
            for (int k = 0; k < basis_0_u.Length; k++)
            {
                double temp = 0.0;
                for (int i = 1; i <= p; i++)
                    temp += (i * System.Math.Pow(u, i - 1) * this.m_oC_U[k, i - 1, this.m_oKnotSpanTranslatorU[uSpan]]);
                basis_1_u[k] = temp;
            }
            PRCControlPointNURBS S = new PRCControlPointNURBS();
            PRCControlPointNURBS S_u = new PRCControlPointNURBS();
            double d = 0.0, d_u = 0.0;
            // The inner loop collapses V at a fixed U row. The row total then feeds the value sums
            // (S, d) with N and the derivative sums (S_u, d_u) with dN/du.
            for (int i = 0; i <= p; i++)
            {
                PRCControlPointNURBS temp_S = new PRCControlPointNURBS();
                double temp_d = 0.0;
                for (int j = 0; j <= q; j++)
                {
                    double w = ControlPoints[uSpan - p + i, vSpan - q + j].W;
                    temp_S += ControlPoints[uSpan - p + i, vSpan - q + j] * basis_0_v[j] * w;
                    temp_d += basis_0_v[j] * w;
                }
                S += temp_S * basis_0_u[i];
                S_u += temp_S * basis_1_u[i];
                d_u += temp_d * basis_1_u[i];
                d += temp_d * basis_0_u[i];
            }
            // A zero total weight returns a zero vector instead of dividing. Example: two points
            // with weight 1 on knots [0,0,1,1] give d = 1, d_u = 0 and dU = P1 - P0.
            if (d * d == 0)
                return new BBVector3(0, 0, 0);
            PRCControlPointNURBS dU = (S_u * d - S * d_u) / (d * d);
            return new BBVector3(dU.X, dU.Y, dU.Z);
        }

        /// <summary>
        /// Mirror of GetdU for V: the outer loop walks V rows, the inner loop collapses U, and
        /// basis derivatives come from m_oC_V through m_oKnotSpanTranslatorV.
        /// </summary>
        internal BBVector3 GetdV(double u, double v)
        {
            int uSpan = FindSpan(u, (int)this.DegreeU, (int)this.ControlPointCountU, KnotsU);
            int vSpan = FindSpan(v, (int)this.DegreeV, (int)this.ControlPointCountV, KnotsV);
            int p = (int)this.DegreeU;
            int q = (int)this.DegreeV;
            double[] basis_0_u = CalculateBasisValues_ITS0_U(uSpan, u);
            double[] basis_0_v = CalculateBasisValues_ITS0_V(vSpan, v);
            double[] basis_1_v = new double[basis_0_v.Length];
            for (int k = 0; k < basis_0_v.Length; k++)
            {
                double temp = 0.0;
                for (int i = 1; i <= q; i++)
                    temp += (i * System.Math.Pow(v, i - 1) * this.m_oC_V[k, i - 1, this.m_oKnotSpanTranslatorV[vSpan]]);
                basis_1_v[k] = temp;
            }
            PRCControlPointNURBS S = new PRCControlPointNURBS();
            PRCControlPointNURBS S_v = new PRCControlPointNURBS();
            double d = 0, d_v = 0;
            for (int i = 0; i <= q; i++)
            {
                PRCControlPointNURBS temp_S = new PRCControlPointNURBS();
                double temp_d = 0;
                for (int j = 0; j <= p; j++)
                {
                    double w = ControlPoints[uSpan - p + j, vSpan - q + i].W;
                    temp_S += ControlPoints[uSpan - p + j, vSpan - q + i] * basis_0_u[j] * w;
                    temp_d += basis_0_u[j] * w;
                }
                S += temp_S * basis_0_v[i];
                S_v += temp_S * basis_1_v[i];
                d_v += temp_d * basis_1_v[i];
                d += temp_d * basis_0_v[i];
            }
            if (d * d == 0)
                return new BBVector3(0, 0, 0);
            PRCControlPointNURBS dV = (S_v * d - S * d_v) / (d * d);
            return new BBVector3(dV.X, dV.Y, dV.Z);
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            return GetPoint_ITS0(pU, pV);
        }

        /// <summary>
        /// Normal as the normalized cross product dU x dV; that order sets which side it points to.
        /// When a partial vanishes, as at a collapsed edge, it is sampled again with the other
        /// parameter stepped by 0.1, 0.2, 0.4, 0.8 while the sum stays below 1. From pV = 0 the
        /// samples are 0.1, 0.2, 0.4 and 0.8. The stepping stops at 1 whatever the knot range.
        /// </summary>
        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector3 dU = GetdU(pU, pV);
            double offset = 0.1;
            while (dU.LengthSquared() == 0 && pV + offset < 1)
            {
                dU = GetdU(pU, pV + offset);
                offset *= 2;
            }
            BBVector3 dV = GetdV(pU, pV);
            offset = 0.1;
            while (dV.LengthSquared() == 0 && pU + offset < 1)
            {
                dV = GetdV(pU + offset, pV);
                offset *= 2;
            }
            BBVector3 normal = BBVector3.Cross(dU, dV);
            normal.Normalize();
            return normal;
        }
        #endregion
        #region "Meshing"
        /// <summary>
        /// Meshes the surface through NurbsBuilder with the trimming face's tolerance. A trimmed
        /// face passes its loop points; otherwise the whole rectangle between DomainMin and
        /// DomainMax is meshed.
        /// </summary>
        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            double tolerance = pTrimmingFace.Tolerance;
            if (tolerance == 0)
                tolerance = .00000000001;   //fix for NURBS domains not having valid tolerances
            NurbsBuilder nurbsBuilder = new NurbsBuilder(this, tolerance, pOutwardFacingNormals, false);
            if (pTrimmingFace.SurfaceIsTrimmed)
            {
                nurbsBuilder.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
                return;
            }
            nurbsBuilder.AddToMesh(pMeshInfo, new PRCDomain(pTrimmingFace.DomainMin, pTrimmingFace.DomainMax), pShaderIndex);
        }
        #endregion
    }
}
