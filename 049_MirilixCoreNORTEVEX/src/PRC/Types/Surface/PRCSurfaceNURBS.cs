/*
 * Models a PRC NURBS surface (type code 80) and evaluates points, partial derivatives and normals
 * on it. It can be built three ways: Read parses it field by field from a PRC stream, a second
 * constructor rebuilds control points from a compressed record that stores them as predicted
 * offsets, and a third takes ready arrays. All three call PreEvaluateCArrays, which turns each
 * basis function on each distinct knot span into power-form coefficients; GetdU and GetdV depend
 * on those tables. Point evaluation instead uses FindSpan and the Cox–de Boor basis routines.
 * Rational weights live in each control point's W, and every evaluator multiplies by W and divides
 * by the summed weights.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    /// <summary>
    /// The value 80 passed to the base constructor is the same type code Read checks before
    /// parsing.
    /// </summary>
    public class PRCSurfaceNURBS : APRCSurface
    {
        /// <summary>
        /// When true, each control point's W holds a weight; Read divides X, Y and Z by it, so
        /// coordinates are kept in Cartesian form.
        /// </summary>
        public bool IsRational { get; private set; }

        public uint DegreeU { get; private set; }
        public uint DegreeV { get; private set; }

        /// <summary>
        /// Read gets these counts from the stream, where each is stored as one less than the real
        /// count.
        /// </summary>
        public uint ControlPointCountU { get; private set; }
        public uint ControlPointCountV { get; private set; }

        public uint KnotCountU { get; private set; }
        public uint KnotCountV { get; private set; }

        /// <summary>
        /// Indexed [U index, V index]; evaluators read the block from span−degree to span in each
        /// direction.
        /// </summary>
        public PRCControlPointNURBS[,] ControlPoints { get; private set; }

        public double[] KnotsU { get; private set; }
        public double[] KnotsV { get; private set; }

        public PRCEKnotType KnotType { get; private set; }
        public PRCEBSplineSurfaceForm SurfaceForm { get; private set; }

        /// <summary>
        /// Set by CalculateMinMax, so only Read and the compressed constructor fill these.
        /// </summary>
        public BBVector3 ControlPointMin { get; private set; }
        public BBVector3 ControlPointMax { get; private set; }
        /// <summary>
        /// Counts how many times each exact knot value occurs; keys use exact double equality, so
        /// nearly equal knots count separately.
        /// </summary>
        Dictionary<double, uint> m_dMultiplicitiesU = new Dictionary<double, uint>();
        Dictionary<double, uint> m_dMultiplicitiesV = new Dictionary<double, uint>();
        private PRCCompressedNurbs m_oCNURBS;
        /// <summary>
        /// Layout [basis index within the span (0..degree), power−1, compact span index]: the
        /// non-constant power-form coefficients that GetdU differentiates.
        /// </summary>
        private double[, ,] m_oC_U;
        private double[, ,] m_oC_V;
        /// <summary>
        /// Maps a knot-span index as FindSpan returns it to the compact span index used as the last
        /// dimension of m_oC_U and m_oC_V.
        /// </summary>
        Dictionary<int, int> m_oKnotSpanTranslatorU;
        Dictionary<int, int> m_oKnotSpanTranslatorV;
        /// <summary>
        /// Builds the power-form coefficient tables for both directions. Each basis function of
        /// degree p is a polynomial on one knot span. The Cox–de Boor recurrence is run on those
        /// coefficients, not on values, so a derivative later becomes a sum of l·c·u^(l−1). Needs
        /// the knots, degrees and control point counts already set.
        /// </summary>
        void PreEvaluateCArrays()
        {
            FindSpan(KnotsU[0], (int)DegreeU, (int)ControlPointCountU, KnotsU);
            FindSpan(KnotsU[KnotsU.Length - 1], (int)DegreeU, (int)ControlPointCountU, KnotsU);

            // Only spans with a nonzero width at or past index DegreeU are kept. Example: degree
            // 2, knots [0,0,0,0.5,1,1,1] gives spans 2 and 3, mapped to compact indices 0 and 1,
            // so l ends at 2.
            int l = 0;
            m_oKnotSpanTranslatorU = new Dictionary<int, int>();

            List<int> knotspans = new List<int>(KnotsU.Length);
            for (int i = 1; i < KnotsU.Length; i++)
            {
                if (KnotsU[i] != KnotsU[i - 1] && i - 1 >= (int)DegreeU)
                {
                    knotspans.Add(i-1);
                    m_oKnotSpanTranslatorU[i - 1] = l;
                    l++;
                }

            }

            int degreeU = (int)DegreeU;
            // spanata[j, degree q, power s, compact span]: the coefficient of u^s in basis N(k,q),
            // with k = index − degreeU + j. j = 0..degreeU are the functions that are nonzero on
            // the span, in the order CalculateBasisValues returns them.
            double[, ,,] spanata =
                new double[KnotsU.Length - 1, degreeU + 1, degreeU + 1, l];

            for (int knotspanprocessed = 0; knotspanprocessed < l; knotspanprocessed++)
            {
                int index = knotspans[knotspanprocessed];
                // Degree-0 start: only N(index,0) is 1 on its own span, which is j = degreeU;
                // every other entry is 0.
                for (int j = 0; j < KnotsU.Length - index + degreeU - 1; j++)
                {
                    int k = index - degreeU + j;
                    spanata[j, 0, 0, knotspanprocessed] = index == k ? 1 : 0;
                }
                // Constant terms, from N(k,q) = (u−u_k)/Δ0·N(k,q−1) + (u_{k+q+1}−u)/Δ1·N(k+1,q−1):
                // the constant part is u_{k+q+1}/Δ1·c0(N(k+1,q−1)) − u_k/Δ0·c0(N(k,q−1)).
                for (int q = 1; q <= degreeU; q++)
                {
                    for (int j = 0; j < KnotsU.Length - q - index + degreeU - 1; j++)
                    {
                        int k = index - degreeU + j;
                        double result = 0;
                        double u2minu1 = KnotsU[k + q + 1] - KnotsU[k + 1];
                        double uqminu0 = KnotsU[k + q] - KnotsU[k];
                        // A zero-width interval drops its term, which is the usual 0/0 = 0 rule
                        // for repeated knots.
                        if (u2minu1 != 0)
                        {
                            result = KnotsU[k + q + 1] * spanata[j + 1, q - 1, 0, knotspanprocessed] / u2minu1;
                        }

                        if (uqminu0 != 0)
                        {
                            result -= KnotsU[k] * spanata[j, q - 1, 0, knotspanprocessed] / uqminu0;
                        }
                        spanata[j, q, 0, knotspanprocessed] = result;
                    }
                }

                // Leading coefficients (power equals degree): only the u·N terms reach that power,
                // giving c(s−1) of N(k,s−1)/Δ0 − c(s−1) of N(k+1,s−1)/Δ1.
                for (int s = 1; s <= degreeU; s++)
                {
                    for (int j = 0; j < KnotsU.Length - s - index + degreeU - 1; j++)
                    {
                        int k = index - degreeU + j;
                        double result = 0;

                        double u2minu1 = KnotsU[k + s + 1] - KnotsU[k + 1];
                        double uqminu0 = KnotsU[k + s] - KnotsU[k];
                        if (uqminu0 != 0)
                        {
                            result =  spanata[j, s - 1, s - 1, knotspanprocessed] / uqminu0;
                        }

                        if (u2minu1 != 0)
                        {
                            result -= spanata[j + 1, s - 1, s - 1, knotspanprocessed] / u2minu1;
                        }

                        spanata[j, s, s, knotspanprocessed] = result;
                    }
                }


                // Here the loop variable q is the power and s is the degree. The remaining
                // coefficients for power q at degree s combine the power q−1 and power q
                // coefficients of degree s−1. Those were set in the earlier q pass, the diagonal
                // pass, or the earlier s pass of this q pass, so the loop order matters.
                for (int q = 1; q <= degreeU; q++)
                {
                    for (int s = 1; s <= degreeU; s++)
                    {
                        for (int j = 0; j < KnotsU.Length - s - index + degreeU - 1; j++)
                        {
                            // The diagonal s == q was already filled by the leading-coefficient
                            // loop, so that j loop is skipped. For s < q it yields zeros, because
                            // those inputs are zero.
                            if (s == q)
                            {
                                break;
                            }
                            int k = index - degreeU + j;
                            double result = 0;
                            double u2minu1 = KnotsU[k + s + 1] - KnotsU[k + 1];
                            double uqminu0 = KnotsU[k + s] - KnotsU[k];
                            if (uqminu0 != 0)
                            {
                                result = (spanata[j, s - 1, q - 1, knotspanprocessed] -
                                          KnotsU[k] * spanata[j, s - 1, q, knotspanprocessed]) / uqminu0;
                            }

                            if (u2minu1 != 0)
                            {
                                result -= (spanata[j + 1, s - 1, q - 1, knotspanprocessed] -
                                           KnotsU[k + s + 1] * spanata[j + 1, s - 1, q, knotspanprocessed]) /
                                          u2minu1;
                            }

                            spanata[j, s, q, knotspanprocessed] = result;
                        }
                    }
                }
            }



            // Keeps only the top degree's coefficients for powers 1..degreeU. Example: degree 1,
            // knots [0,0,1,1] gives N0 = 1−u and N1 = u, so m_oC_U[0,0,0] = −1 and m_oC_U[1,0,0] =
            // 1.
            m_oC_U = new double[degreeU + 1, degreeU, l];
            for (int index = 0; index < degreeU + 1; index++)
            {
                for (int s = 0; s < degreeU; s++)
                {
                    for (int q = 0; q < l; q++)
                    {
                        m_oC_U[index, s, q] = spanata[index, degreeU, s + 1, q];
                    }
                }
            }
            // The V direction repeats the same steps with KnotsV, DegreeV and ControlPointCountV.
            FindSpan(KnotsV[0], (int)DegreeV, (int)ControlPointCountV, KnotsV);
            FindSpan(KnotsV[KnotsV.Length - 1], (int)DegreeV, (int)ControlPointCountV, KnotsV);

            l = 0;
            m_oKnotSpanTranslatorV = new Dictionary<int, int>();
            knotspans = new List<int>(KnotsV.Length);
            for (int i = 1; i < KnotsV.Length; i++)
            {
                if (KnotsV[i] != KnotsV[i - 1] && i - 1 >= (int)DegreeV)
                {
                    knotspans.Add(i - 1);
                    m_oKnotSpanTranslatorV[i - 1] = l;
                    l++;
                }

            }

            int degreeV = (int)DegreeV;
            double[, , ,] spanota =
                new double[KnotsV.Length - 1, degreeV + 1, degreeV + 1, l];
            for (int q1 = 0; q1 < l; q1++)
            {
                int index = knotspans[q1];
                for (int j = 0; j < KnotsV.Length - index + degreeV - 1; j++)
                {
                    int k = index - degreeV + j;
                    spanota[j, 0, 0, q1] = index == k ? 1 : 0;
                }

                for (int q = 1; q <= degreeV; q++)
                {
                    for (int j = 0; j < KnotsV.Length - q - index + degreeV - 1; j++)
                    {
                        int k = index - degreeV + j;
                        double result = 0;
                        double u2minu1 = KnotsV[k + q + 1] - KnotsV[k + 1];
                        double uqminu0 = KnotsV[k + q] - KnotsV[k];
                        if (u2minu1 != 0)
                        {
                            result = KnotsV[k + q + 1] * spanota[j + 1, q - 1, 0, q1] / u2minu1;
                        }

                        if (uqminu0 != 0)
                        {
                            result -= KnotsV[k] * spanota[j, q - 1, 0, q1] / uqminu0;
                        }

                        spanota[j, q, 0, q1] = result;
                    }
                }

                for (int s = 1; s <= degreeV; s++)
                {
                    for (int j = 0; j < KnotsV.Length - s - index + degreeV - 1; j++)
                    {
                        int k = index - degreeV + j;
                        double result = 0;

                        double u2minu1 = KnotsV[k + s + 1] - KnotsV[k + 1];
                        double uqminu0 = KnotsV[k + s] - KnotsV[k];
                        if (uqminu0 != 0)
                        {
                            result = spanota[j, s - 1, s - 1, q1] / uqminu0;
                        }

                        if (u2minu1 != 0)
                        {
                            result -= spanota[j + 1, s - 1, s - 1, q1] / u2minu1;
                        }

                        spanota[j, s, s, q1] = result;
                    }
                }


                for (int q = 1; q <= degreeV; q++)
                {
                    for (int s = 1; s <= degreeV; s++)
                    {
                        for (int j = 0; j < KnotsV.Length - s - index + degreeV - 1; j++)
                        {
                            if (s == q)
                            {
                                break;
                            }

                            int k = index - degreeV + j;
                            double result = 0;
                            double u2minu1 = KnotsV[k + s + 1] - KnotsV[k + 1];
                            double uqminu0 = KnotsV[k + s] - KnotsV[k];
                            if (uqminu0 != 0)
                            {
                                result = (spanota[j, s - 1, q - 1, q1] -
                                          KnotsV[k] * spanota[j, s - 1, q, q1]) / uqminu0;
                            }

                            if (u2minu1 != 0)
                            {
                                result -= (spanota[j + 1, s - 1, q - 1, q1] -
                                           KnotsV[k + s + 1] * spanota[j + 1, s - 1, q, q1]) / u2minu1;
                            }

                            spanota[j, s, q, q1] = result;
                        }
                    }
                }
            }

            m_oC_V = new double[degreeV + 1, degreeV, l];
            for (int index = 0; index < degreeV + 1; index++)
            {
                for (int s = 0; s < degreeV; s++)
                {
                    for (int r = 0; r < l; r++)
                    {
                        m_oC_V[index, s, r] = spanota[index, degreeV, s + 1, r];
                    }
                }
            }
        }

        /// <summary>
        /// Leaves all data unset; Read fills the fields and then runs the precomputation itself.
        /// </summary>
        public PRCSurfaceNURBS()
            : base((uint) 80u)
        {
        }

        /// <summary>
        /// Takes the arrays as given, so knot counts come from the array lengths. Multiplicities
        /// and bounds are not computed here, and IsRational stays false.
        /// </summary>
        public PRCSurfaceNURBS(uint degreeU, uint degreeV, PRCControlPointNURBS[,] controlPoints, uint controlPointCountU, uint controlPointCountV, double[] knotsU, double[] knotsV)
            : base((uint)80u)
        {
            DegreeU = degreeU;
            DegreeV = degreeV;
            ControlPoints = controlPoints;
            ControlPointCountU = controlPointCountU;
            ControlPointCountV = controlPointCountV;
            KnotsU = knotsU;
            KnotsV = knotsV;
            KnotCountU = (uint) KnotsU.Length;
            KnotCountV = (uint) KnotsV.Length;
            PreEvaluateCArrays();
        }

        /// <summary>
        /// Decodes a compressed NURBS record. Each control point is rebuilt from neighbours already
        /// decoded, so the order of the passes below matters.
        /// </summary>
        public PRCSurfaceNURBS(PRCCompressedNurbs pCompNurbs) : base((uint)80u)
        {
            m_oCNURBS = pCompNurbs;

            IsRational = pCompNurbs.IsRational;
            DegreeU = pCompNurbs.DegreeInU;
            DegreeV = pCompNurbs.DegreeInV;

            ControlPointCountU = pCompNurbs.ControlPointCountU;
            ControlPointCountV = pCompNurbs.ControlPointCountV;
            KnotCountU = pCompNurbs.KnotCountInU;
            KnotCountV = pCompNurbs.KnotCountInV;

            // First pass copies the stored vectors as they are; corner [0,0] keeps this value as
            // the absolute starting point.
            ControlPoints = new PRCControlPointNURBS[ControlPointCountU, ControlPointCountV];
            for (int i = 0; i < ControlPointCountU; i++)
            {
                for (int j = 0; j < ControlPointCountV; j++)
                {
                    BBVector3 pt = pCompNurbs.CompressedControlPoints[i, j];
                    ControlPoints[i, j] = new PRCControlPointNURBS();
                    this.ControlPoints[i, j].X = pt.X;
                    this.ControlPoints[i, j].Y = pt.Y;
                    this.ControlPoints[i, j].Z = pt.Z;
                }
            }
            // The first row along V and the first column along U are running sums: each stored
            // vector is a delta from the previous point. Both must be done before the interior
            // pass, which reads them.
            for (int i = 1; i < ControlPointCountV; ++i)
                ControlPoints[0, i] = ControlPoints[0, i - 1] + pCompNurbs.CompressedControlPoints[0, i];
            for (int j = 1; j < ControlPointCountU; ++j)
                ControlPoints[j, 0] = ControlPoints[j - 1, 0] + pCompNurbs.CompressedControlPoints[j, 0];

            // Interior points are visited with U outer and V inner, so the three neighbours
            // [j−1,i−1], [j−1,i] and [j,i−1] are always decoded first.
            for (int j = 1; j < ControlPointCountU; ++j)
                for (int i = 1; i < ControlPointCountV; ++i)
                {
                    PRCControlPointNURBS UV = (ControlPoints[j-1, i] - ControlPoints[j-1, i - 1]);
                    PRCControlPointNURBS UW = (ControlPoints[j, i - 1] - ControlPoints[j-1, i - 1]);
                    PRCControlPointNURBS N12 = UV * UW;
                    PRCControlPointNURBS NU = new PRCControlPointNURBS(UW);
                    NU.PRCNormalize();
                    N12.PRCNormalize();
                    // Parallelogram prediction: P[j−1,i] + P[j,i−1] − P[j−1,i−1], written as the
                    // corner plus both edge vectors.
                    PRCControlPointNURBS _0 = ControlPoints[j-1, i - 1] + UW + UV;
                    uint type = pCompNurbs.ControlPointTypes[j, i];
                    switch (type)
                    {

                        // Type 0 means the point lies exactly on the prediction.
                        case 0:
                            {
                                ControlPoints[j, i] = _0;
                                break;
                            }
                        // Type 1 offsets the prediction along the normalized N12 by the stored Z
                        // value only.
                        case 1:
                            {
                                ControlPoints[j, i] = _0 + N12 * pCompNurbs.CompressedControlPoints[j, i].Z;
                                break;
                            }
                        // Type 2 offsets within the frame of NU and N12*NU, using the stored X and
                        // Y values.
                        case 2:
                            {
                                PRCControlPointNURBS cross12x1 = N12 * NU;
                                ControlPoints[j, i] = _0 + NU * pCompNurbs.CompressedControlPoints[j, i].X + cross12x1 * pCompNurbs.CompressedControlPoints[j, i].Y;

                                break;
                            }
                        // Type 3 adds the whole stored vector to the prediction.
                        case 3:
                            {
                                ControlPoints[j, i] = _0 + pCompNurbs.CompressedControlPoints[j, i];
                                break;
                            }
                    }
                }
            // Weights come from a flat array in the same U-major order as the control points; q
            // walks it once.
            if (IsRational)
            {
                int q = 0;
                for (int i = 0; i < ControlPointCountU; i++)
                {
                    for (int j = 0; j < ControlPointCountV; j++)
                    {
                        ControlPoints[i, j].W = pCompNurbs.Weights[q++];
                    }
                }
            }
            KnotsU = new double[pCompNurbs.CompressedKnotsU.Length];
            for (int i = 0; i < pCompNurbs.CompressedKnotsU.Length; i++)
            {
                KnotsU[i] = pCompNurbs.CompressedKnotsU[i];
            }
            KnotsV = new double[pCompNurbs.CompressedKnotsV.Length];
            for (int i = 0; i < pCompNurbs.CompressedKnotsV.Length; i++)
            {
                KnotsV[i] = pCompNurbs.CompressedKnotsV[i];
            }
            KnotType = PRCEKnotType.Unspecified;
            SurfaceForm = PRCEBSplineSurfaceForm.Unspecified;

            // Runs after control points and knots are in place, since each of these three reads
            // them.
            CalculateMultiplicities();
            CalculateMinMax();

            PreEvaluateCArrays();
        }



        /// <summary>
        /// Parses one NURBS surface from the stream in field order. With pReadType false the caller
        /// has already consumed the type code. Returns null when the code is not 80, leaving that
        /// value consumed.
        /// </summary>
        internal static PRCSurfaceNURBS Read(PRCReader prcReader, bool pReadType = true)
        {
            uint type;
            if (pReadType)
            {
                type = prcReader.ReadUnsignedInteger();
                if (type != (uint)80u)
                {
                    return null;
                }
            }
            prcReader.Indent("SurfaceNURBS");
            PRCSurfaceNURBS nurbs = new PRCSurfaceNURBS();
            nurbs.ReadBase(prcReader);

            nurbs.IsRational = prcReader.ReadBoolean("IsRational");
            nurbs.DegreeU = prcReader.ReadUnsignedInteger("DegreeU");
            nurbs.DegreeV = prcReader.ReadUnsignedInteger("DegreeV");

            // Each count is stored minus one. Example: a stored 3 means 4 control points.
            nurbs.ControlPointCountU = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("ControlPointCountU: " + nurbs.ControlPointCountU);
            nurbs.ControlPointCountV = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("ControlPointCountV: " + nurbs.ControlPointCountV);
            nurbs.KnotCountU = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("KnotCountU: " + nurbs.KnotCountU);
            nurbs.KnotCountV = prcReader.ReadUnsignedInteger() + 1;
            prcReader.WriteString("KnotCountV: " + nurbs.KnotCountV);

            nurbs.ControlPoints = new PRCControlPointNURBS[nurbs.ControlPointCountU, nurbs.ControlPointCountV];
            for (int i = 0; i < nurbs.ControlPointCountU; i++)
            {
                for (int j = 0; j < nurbs.ControlPointCountV; j++)
                {
                    nurbs.ControlPoints[i, j] = new PRCControlPointNURBS();
                    nurbs.ControlPoints[i, j].X = prcReader.ReadDouble();
                    nurbs.ControlPoints[i, j].Y = prcReader.ReadDouble();
                    nurbs.ControlPoints[i, j].Z = prcReader.ReadDouble();
                    // Rational points are stored in homogeneous form (wX, wY, wZ, w); dividing by
                    // W stores the Cartesian point and keeps the weight.
                    if (nurbs.IsRational)
                    {
                        nurbs.ControlPoints[i, j].W = prcReader.ReadDouble();
                        nurbs.ControlPoints[i, j].X /= nurbs.ControlPoints[i, j].W;
                        nurbs.ControlPoints[i, j].Y /= nurbs.ControlPoints[i, j].W;
                        nurbs.ControlPoints[i, j].Z /= nurbs.ControlPoints[i, j].W;
                    }
                    prcReader.WriteString("ControlPoints[" + i + "," + j + "]: " + nurbs.ControlPoints[i, j]);
                }
            }

            nurbs.KnotsU = new double[nurbs.KnotCountU];
            for (int i = 0; i < nurbs.KnotCountU; i++)
            {
                nurbs.KnotsU[i] = prcReader.ReadDouble("KnotsU[" + i + "]");
            }
            nurbs.KnotsV = new double[nurbs.KnotCountV];
            for (int i = 0; i < nurbs.KnotCountV; i++)
            {
                nurbs.KnotsV[i] = prcReader.ReadDouble("KnotsV[" + i + "]");
            }


            // Precomputation runs as soon as the knots are read. KnotType and SurfaceForm follow
            // in the stream and must be read last to stay in step with it.
            nurbs.CalculateMultiplicities();
            nurbs.CalculateMinMax();

            nurbs.PreEvaluateCArrays();

            nurbs.KnotType = (PRCEKnotType)prcReader.ReadUnsignedInteger();
            prcReader.WriteString("KnotType: " + nurbs.KnotType);
            nurbs.SurfaceForm = (PRCEBSplineSurfaceForm)prcReader.ReadUnsignedInteger();
            prcReader.WriteString("SurfaceForm: " + nurbs.SurfaceForm);

            prcReader.Dedent("SurfaceNURBS");
            return nurbs;
        }

        /// <summary>
        /// Adds to the existing dictionaries, so each instance should call it once. Example: knots
        /// [0,0,0,1,1,1] give {0:3, 1:3}.
        /// </summary>
        void CalculateMultiplicities()
        {
            for (int i = 0; i < KnotCountU; i++)
            {
                if (m_dMultiplicitiesU.ContainsKey(KnotsU[i]))
                {
                    m_dMultiplicitiesU[KnotsU[i]]++;
                }
                else
                {
                    m_dMultiplicitiesU.Add(KnotsU[i], 1);
                }
            }

            for (int i = 0; i < KnotCountV; i++)
            {
                if (m_dMultiplicitiesV.ContainsKey(KnotsV[i]))
                {
                    m_dMultiplicitiesV[KnotsV[i]]++;
                }
                else
                {
                    m_dMultiplicitiesV.Add(KnotsV[i], 1);
                }
            }
        }

        /// <summary>
        /// The names are reversed: min starts at float.MinValue and keeps rising to the largest
        /// coordinate, and max starts at float.MaxValue and keeps falling to the smallest. The
        /// swapped assignment at the end stores them correctly. With no control points, Min stays
        /// float.MaxValue and Max stays float.MinValue.
        /// </summary>
        void CalculateMinMax()
        {
            BBVector3 min = new BBVector3(float.MinValue, float.MinValue, float.MinValue);
            BBVector3 max = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);

            for (int i = 0; i < ControlPointCountU; i++)
            {
                for (int j = 0; j < ControlPointCountV; j++)
                {
                    BBVector3 cp = ControlPoints[i, j].To3D();
                    if (max.X > cp.X) max.X = (float)cp.X;
                    if (max.Y > cp.Y) max.Y = (float)cp.Y;
                    if (max.Z > cp.Z) max.Z = cp.Z;

                    if (min.X < cp.X) min.X = cp.X;
                    if (min.Y < cp.Y) min.Y = cp.Y;
                    if (min.Z < cp.Z) min.Z = cp.Z;
                }
            }

            ControlPointMin = max;
            ControlPointMax = min;
        }

        /// <summary>
        /// Adds the surface to the mesh.
        /// </summary>
        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex,
            bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // A zero face tolerance is replaced by 1e-11 before it is passed to NurbsBuilder.
            double toleranceFor3d = pTrimmingFace.Tolerance;
            if (toleranceFor3d == 0)
            {
                toleranceFor3d = 1e-11;
            }
            NurbsBuilder builder = new NurbsBuilder(this, toleranceFor3d, pOutwardFacingNormals, false);
            // A trimmed face is meshed inside its loop points; an untrimmed one uses the face's
            // rectangular parameter domain.
            if (pTrimmingFace.SurfaceIsTrimmed)
            {
                builder.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
                
            }
            else
            {
                builder.AddToMesh(pMeshInfo, new PRCDomain(pTrimmingFace.DomainMin, pTrimmingFace.DomainMax) , pShaderIndex);
            }
        }



        /// <summary>
        /// Binary search for the knot span whose half-open interval [K[mid], K[mid+1]) holds
        /// pParam, with equality judged by DoubleComparer.
        /// </summary>
        static int FindSpan(double pParam, int pDegree, int pControlPointCount, double[] pKnots)
        {
            DoubleComparer c = new DoubleComparer();
            int low = pDegree;
            int high = pControlPointCount + 1;
            // A parameter at K[count+1] is handled apart: start at count−1 and step back past
            // equal knots. Example: degree 2, knots [0,0,0,0.5,1,1,1], count 4, u = 1: K[5] = 1,
            // span 3 has K[3] = 0.5, so it returns 3.
            if (c.Equals(pParam, pKnots[pControlPointCount+1]))
            {
                int span = pControlPointCount - 1;
                while (c.Equals(pParam, pKnots[span]))
                    span--;
                return span;
            }


            // Example with the same knots and u = 0.25: low 2, high 5, mid 3; 0.25 < K[3] so high
            // becomes 3 and mid 2. Then low+1 == high ends the search and 2 is returned.
            int mid = 0;
            mid = (low + high) / 2;
            int iters = 0;
            while (pParam < pKnots[mid] || pParam > pKnots[mid + 1] || c.Equals(pParam, pKnots[mid + 1]))
            {
                if (pParam < pKnots[mid])
                    high = mid;
                else low = mid;
                mid = (low + high) / 2;

                if (low + 1 == high)
                    break;
                iters++;
                // Throws if the search goes past twice the knot count, for example with knots that
                // are not sorted.
                if (iters > pKnots.Length * 2)
                    throw new Exception("detected infinite loop: findspanu(" + pParam + ")");
            }

            return mid;
        }


        /// <summary>
        /// Cox–de Boor triangle: returns the degreeU+1 nonzero U basis values N(span−degree..span)
        /// at pParam. pSpan must come from FindSpan for the same parameter.
        /// </summary>
        double[] CalculateBasisValues_ITS0_U(int pSpan, double pParam)
        {
            
            int i = pSpan;
            int degree = (int)DegreeU;
            double u = pParam;
            double[] result = new double[degree + 1];
            double[] m_left = new double[degree + 1];
            double[] m_right = new double[degree + 1];
            // Example: degree 1, knots [0,0,1,1], span 1, u = 0.25: left[1] = 0.25, right[1] =
            // 0.75, temp = 1, giving [0.75, 0.25].
            result[0] = 1.0;
            for (int j = 1; j <= degree; j++)
            {
                double m_saved = 0.0;
                m_left[j] = u - KnotsU[i + 1 - j];
                m_right[j] = KnotsU[i + j] - u;
                for (int r = 0; r < j; r++)
                {
                    // Each step splits the lower-degree value between two neighbours. The sum
                    // right[r+1]+left[j−r] is the width of the knot interval.
                    double temp = result[(r)] / (m_right[r + 1] + m_left[j - r]);
                    result[(r)] = m_saved + m_right[r + 1] * temp;
                    m_saved = m_left[j - r] * temp;
                }
                result[(j)] = m_saved;
            }
            return result;
        }

        /// <summary>
        /// Same as the U version but on KnotsV and DegreeV.
        /// </summary>
        double[] CalculateBasisValues_ITS0_V(int pSpan, double pParam)
        {
            int i = pSpan;
            int degree = (int)DegreeV;
            double u = pParam;
            double[] result = new double[degree + 1];
            double[] m_left = new double[degree + 1];
            double[] m_right = new double[degree + 1];
            result[0] = 1.0;
            for (int j = 1; j <= degree; j++)
            {
                double m_saved = 0.0;
                m_left[j] = u - KnotsV[i + 1 - j];
                m_right[j] = KnotsV[i + j] - u;
                for (int r = 0; r < j; r++)
                {
                    double temp = result[(r)] / (m_right[r + 1] + m_left[j - r]);
                    result[(r)] = m_saved + m_right[r + 1] * temp;
                    m_saved = m_left[j - r] * temp;
                }
                result[(j)] = m_saved;
            }
            return result;
        }


        /// <summary>
        /// Evaluates at U, returns at col index col.  W IS NOT HOMOGENIZED YET
        /// </summary>
        PRCControlPointNURBS GetPoint_ITS0_U_atVindex(double pU, int pCol, out double pDenom)
        {
            // Combines the degreeU+1 control points of column pCol at pU. It returns Σ N·w·P and
            // puts Σ N·w in pDenom, so a caller can blend several columns before dividing once.
            int span = FindSpan(pU, (int)DegreeU, (int)ControlPointCountU, KnotsU);
            int degree = (int)DegreeU;
            double[] basisvalues = CalculateBasisValues_ITS0_U(span, pU);
            double denominator = 0.0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();

            for (int i = 0; i <= degree; i++)
            {
                double temp = basisvalues[i] * ControlPoints[span - degree + i, pCol].W;
                denominator = denominator + temp;
                result = result + (ControlPoints[span - degree + i, pCol] * (temp));
            }
            pDenom = denominator;
            return result;
        }

        /// <summary>
        /// The V-direction counterpart: combines row pCol (a fixed U index) at pV and returns the
        /// weighted sum and weight total the same way.
        /// </summary>
        PRCControlPointNURBS GetPoint_ITS0_V_atUindex(double pV, int pCol, out double pDenom)
        {
            int span = FindSpan(pV, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degree = (int)DegreeV;
            double[] basisvalues = CalculateBasisValues_ITS0_V(span, pV);
            double denominator = 0.0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();

            for (int i = 0; i <= degree; i++)
            {
                double temp = basisvalues[i]*ControlPoints[pCol, span - degree + i].W;
                denominator = denominator + temp;
                result = result + (ControlPoints[pCol, span - degree + i] * (temp));
            }
            pDenom = denominator;
            return result;
        }

        /// <summary>
        /// Evaluates a rational curve through pPoints on the V knots, dividing by the weight sum.
        /// pPoints must hold at least span+1 entries.
        /// </summary>
        PRCControlPointNURBS GetPoint_ITS0_V(double pV, List<PRCControlPointNURBS> pPoints)
        {
            int span = FindSpan(pV, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degree = (int)DegreeV;
            double[] basisvalues = CalculateBasisValues_ITS0_V(span, pV);
            double denominator = 0.0;
            PRCControlPointNURBS result = new PRCControlPointNURBS();
            for (int i = 0; i <= degree; i++)
            {
                double temp = basisvalues[i]*pPoints[span - degree + i].W;
                denominator = denominator + temp;
                result = result + (pPoints[span - degree + i] * (temp)  );
            }
            return result/denominator;
        }

        /// <summary>
        /// Tensor-product evaluation: for each of the degreeV+1 V columns active at pV, it blends
        /// the weighted U sums with the V basis values. One division by the total weight gives ΣΣ
        /// NuNv w P / ΣΣ NuNv w.
        /// </summary>
        internal BBVector3 GetPoint_ITS0(double pU, double pV)
        {
            //Get the right column, the one that intersects the row that intersects pU:
            double denominator;//out parameter        
            double TotalDenom = 0.0;
            PRCControlPointNURBS TotalPoint = new PRCControlPointNURBS();
            int span = FindSpan(pV, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int degree = (int) DegreeV;
            double[] basisValues = CalculateBasisValues_ITS0_V(span, pV);
            List<PRCControlPointNURBS> subpoints = new List<PRCControlPointNURBS>();

            for (int i = 0; i <= degree; i++)
            {
                //Evaluate each U knot at the column
                TotalPoint = TotalPoint + (GetPoint_ITS0_U_atVindex(pU, (int)span - degree + i, out denominator) * basisValues[i]);
                TotalDenom = TotalDenom + (denominator*basisValues[i]);
            }
           
            // A single division works because numerator and denominator are both linear in the
            // per-column sums.
            TotalPoint /= TotalDenom;
            return  new BBVector3(TotalPoint.X, TotalPoint.Y, TotalPoint.Z);
        }


        /// <summary>
        /// Builds the isocurve at fixed u. Each V index contributes the Cartesian blend of its U
        /// column, with the summed weight as the new point's W. The curve keeps DegreeV and KnotsV.
        /// </summary>
        internal PRCCurveNURBS GetCurveAtU(double pU)
        {
            List<PRCControlPointNURBS> UControlPoints = new List<PRCControlPointNURBS>((int) ControlPointCountV);
            List<double> list = new List<double>((int) ControlPointCountV);
            double denom;
            
            for (int j = 0; j < ControlPointCountV; j++)
            {
                // The point is divided by denom to make it Cartesian; W then keeps denom, so the
                // curve weighs it back in when evaluated.
                PRCControlPointNURBS result = GetPoint_ITS0_U_atVindex(pU, j, out denom);
                result /= denom;
                result.W = denom;
                UControlPoints.Add(result);
            }

            return new PRCCurveNURBS(DegreeV, UControlPoints, KnotsV, true);
        }


        /// <summary>
        /// The isocurve at fixed v: one point per U index, using DegreeU and KnotsU.
        /// </summary>
        internal PRCCurveNURBS GetCurveAtV(double pV)
        {
            List<PRCControlPointNURBS> VControlPoints = new List<PRCControlPointNURBS>((int)ControlPointCountV);
            List<double> list = new List<double>((int)ControlPointCountV);
            double denom;

            for (int j = 0; j < ControlPointCountU; j++)
            {
                PRCControlPointNURBS result = GetPoint_ITS0_V_atUindex(pV, j, out denom);
                result /= denom;
                result.W = denom;
                VControlPoints.Add(result);
            }

            return new PRCCurveNURBS(DegreeU, VControlPoints, KnotsU, true);
        }

        /// <summary>
        /// Partial derivative along u by the quotient rule. With A = ΣΣ NuNv w P and W = ΣΣ NuNv w,
        /// it returns (A'W − AW')/W², where only Nu is differentiated. PreEvaluateCArrays must
        /// already have run.
        /// </summary>
        internal BBVector3 GetdU(double u, double v)
        {
            
            int spanu = FindSpan(u, (int) DegreeU, (int)ControlPointCountU, KnotsU);
            int spanv = FindSpan(v, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int qu = (int) DegreeU;
            int qv = (int) DegreeV;
            var NU = CalculateBasisValues_ITS0_U(spanu, u);
            var NV = CalculateBasisValues_ITS0_V(spanv, v);


            // Derivative of each active U basis from its power form: Σ l·u^(l−1)·c_l. With degree
            // 1 and knots [0,0,1,1] this gives [−1, 1] for every u.
            double[] dNU = new double[NU.Length];
            for (int i = 0; i < NU.Length; i++)
            {
                double res = 0;
                for (int l = 1; l <= qu; l++)
                    res += l * Math.Pow(u, (l - 1)) * m_oC_U[i, l - 1, m_oKnotSpanTranslatorU[spanu]];
                
                dNU[i] = res;
            }

            PRCControlPointNURBS SUtilde = new PRCControlPointNURBS();
            PRCControlPointNURBS TUtilde = new PRCControlPointNURBS();

            double denomSdear = 0;
            double denomTdear = 0;
            // For each U basis, the inner loop builds its V-weighted sum once; that sum feeds both
            // the value totals and the derivative totals.
            for (int i = 0; i <= qu; i++)
            {
                PRCControlPointNURBS SUtildeIterate = new PRCControlPointNURBS();
                double denomSdearIterate = 0;
                for (int j = 0; j <= qv; j++)
                {
                    double weightCP = ControlPoints[spanu - qu + i, spanv - qv + j].W;
                    SUtildeIterate +=  ControlPoints[spanu - qu + i, spanv - qv + j]*NV[j]*ControlPoints[spanu - qu + i, spanv - qv + j].W;
                    denomSdearIterate += NV[j]*weightCP;
                }

                SUtilde += SUtildeIterate*NU[i];
                TUtilde += SUtildeIterate*dNU[i];
                denomSdear += denomSdearIterate*NU[i];
                denomTdear += denomSdearIterate*dNU[i];
                
            }
            // A zero weight total returns a zero vector instead of dividing; GetNormal treats that
            // as a derivative to step away from.
            double denomtodearsquare = denomSdear*denomSdear;
            if (denomtodearsquare == 0)
            {
                return new BBVector3(0, 0, 0);
            }

            // Example: all weights 1, degree 1 in both directions, v at a knot where Nv = [1,0]: W
            // = 1, W' = 0, so the result is P[1,0] − P[0,0].
            PRCControlPointNURBS result =
                (TUtilde*denomSdear - SUtilde*denomTdear)/denomtodearsquare;
            if (double.IsNaN(result.X))
            {
                result.X = result.X;
            }
            return new BBVector3(result.X, result.Y, result.Z);

        }

        /// <summary>
        /// Mirror of GetdU: differentiates only the V basis, and the outer loop now runs over the V
        /// basis functions.
        /// </summary>
        internal BBVector3 GetdV(double u, double v)
        {
            int spanu = FindSpan(u, (int)DegreeU, (int)ControlPointCountU, KnotsU);
            int spanv = FindSpan(v, (int)DegreeV, (int)ControlPointCountV, KnotsV);
            int qu = (int)DegreeU;
            int qv = (int)DegreeV;
            var NU = CalculateBasisValues_ITS0_U(spanu, u);
            var NV = CalculateBasisValues_ITS0_V(spanv, v);


            double[] dNV = new double[NV.Length];
            for (int i = 0; i < NV.Length; i++)
            {
                double res = 0;
                for (int l = 1; l <= qv; l++)
                    res += l * Math.Pow(v, (l - 1)) * m_oC_V[i, l - 1, m_oKnotSpanTranslatorV[spanv]];

                dNV[i] = res;
            }

            PRCControlPointNURBS SUtilde = new PRCControlPointNURBS();
            PRCControlPointNURBS TUtilde = new PRCControlPointNURBS();

            double denomSdear = 0;
            double denomTdear = 0;
            for (int i = 0; i <= qv; i++)
            {
                PRCControlPointNURBS SUtildeIterate = new PRCControlPointNURBS();
                double denomSdearIterate = 0;
                for (int j = 0; j <= qu; j++)
                {
                    double weightCP = ControlPoints[spanu - qu + j, spanv - qv + i].W;
                    SUtildeIterate += ControlPoints[spanu - qu + j, spanv - qv + i] * NU[j] * ControlPoints[spanu - qu + j, spanv - qv + i].W;
                    denomSdearIterate += NU[j] * weightCP;
                }

                SUtilde += SUtildeIterate * NV[i];
                TUtilde += SUtildeIterate * dNV[i];
                denomSdear += denomSdearIterate * NV[i];
                denomTdear += denomSdearIterate * dNV[i];

            }
            double denomtodearsquare = denomSdear * denomSdear;
            if (denomtodearsquare == 0)
            {
                return new BBVector3(0, 0, 0);
            }

            PRCControlPointNURBS result =
                (TUtilde * denomSdear - SUtilde * denomTdear) / denomtodearsquare;
            return new BBVector3(result.X, result.Y, result.Z);
        }


        /// <summary>
        /// Uses the tensor-product evaluator; no periodic wrapping is applied to the parameters.
        /// </summary>
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            return GetPoint_ITS0(pU, pV);
        }

        internal override bool UIsPeriodic()
        {
            throw new NotImplementedException();
        }

        internal override bool VIsPeriodic()
        {
            throw new NotImplementedException();
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The normal is the normalized cross product of the u and v partials, so its direction
        /// follows the order dU × dV.
        /// </summary>
        internal override BBVector3 GetNormal(double pU, double pV)
        {
            var dU = GetdU(pU, pV);
            double travelDistance = 0.1;
            // Where dU vanishes, it samples further along v at offsets 0.1, 0.2, 0.4, 0.8 while
            // the shifted value stays below 1. Example: at v = 0 it tries 0.1, 0.2, 0.4 and 0.8,
            // then stops.
            while (dU.LengthSquared() == 0 && pV + travelDistance < 1)
            {
                dU = GetdU(pU, pV+travelDistance);
                travelDistance *= 2;
            }
            var dV = GetdV(pU, pV);
            travelDistance = 0.1;

            while (dV.LengthSquared() == 0 && pU + travelDistance < 1)
            {
                dV = GetdV(pU + travelDistance, pV);
                travelDistance *= 2;
            }

            // If both partials stay zero, or are parallel, the cross product is zero before
            // Normalize is called.
            BBVector3 n = BBVector3.Cross(dU, dV);
            n.Normalize();
            return n;
        }
    }
}
