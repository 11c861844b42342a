/*
 * Reads a blend surface record from a PRC stream and evaluates points on it by sweeping a circular
 * arc around a centre curve. The record holds, per element, a parameter, a knot multiplicity, and
 * points, tangents and second derivatives for a centre curve and two rails, plus an angle value
 * with its first and second V derivatives. Read fills those arrays in stream order and then calls
 * BuildCurves. BuildCurves turns the centre, rail and angle samples into four NURBS curves that
 * share one knot vector. GetPoint evaluates all four at the mapped U, so Read must have completed
 * before GetPoint is used. Meshing adds nothing and the normal is always zero.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceBlend03 : APRCSurface
    {
        /// <summary>
        /// Built by BuildCurves from CenterPoints and CenterTangents; stays null if curve building
        /// throws before reaching it.
        /// </summary>
        private PRCCurveNURBS m_oCenterCurve;

        private PRCCurveNURBS m_oRail_1;

        private PRCCurveNURBS m_oRail_2;

        /// <summary>
        /// Holds the angle samples as control points whose X carries the angle and whose Y and Z
        /// are zero, so GetPoint reads only X from it.
        /// </summary>
        private PRCCurveNURBS m_oAnglesVCurve;

        private PRCTopoContext m_oContext;

        /// <summary>
        /// Sum of all Multiplicities, used only as the starting capacity of the knot lists; for
        /// example, multiplicities {6, 6} give 12.
        /// </summary>
        private int KnotCount;

        public PRCSurfaceTransformation Transform
        {
            get;
            private set;
        }

        public PRCSurfaceUVParameterization UVParameterization
        {
            get;
            private set;
        }

        /// <summary>
        /// Length of every per-element array read below.
        /// </summary>
        public int ElementCount
        {
            get;
            private set;
        }

        public double[] Parameters
        {
            get;
            private set;
        }

        public int[] Multiplicities
        {
            get;
            private set;
        }

        public BBVector3[] CenterPoints
        {
            get;
            private set;
        }

        public BBVector3[] Rail1Points
        {
            get;
            private set;
        }

        public BBVector3[] Rail2Points
        {
            get;
            private set;
        }

        public BBVector3[] CenterTangents
        {
            get;
            private set;
        }

        public BBVector3[] Rail1Tangents
        {
            get;
            private set;
        }

        public BBVector3[] Rail2Tangents
        {
            get;
            private set;
        }

        public BBVector3[] CenterSecondDerivatives
        {
            get;
            private set;
        }

        public BBVector3[] Rail1SecondDerivatives
        {
            get;
            private set;
        }

        public BBVector3[] Rail2SecondDerivatives
        {
            get;
            private set;
        }

        public double[] Rail2AnglesV
        {
            get;
            private set;
        }

        public double[] Rail2DerivativesV
        {
            get;
            private set;
        }

        public double[] Rail2SecondDerivativesV
        {
            get;
            private set;
        }

        /// <summary>
        /// Divisor for the angle curve's value in GetPoint; when the mapped V equals this value,
        /// the swept angle equals the angle curve's value at that U.
        /// </summary>
        public double Rail2ParameterV
        {
            get;
            private set;
        }

        /// <summary>
        /// Reset together with TrimVMax to the range 0 to 1 when the stream gives a maximum below
        /// the minimum.
        /// </summary>
        public double TrimVMin
        {
            get;
            private set;
        }

        public double TrimVMax
        {
            get;
            private set;
        }

        public int[] ReservedInt
        {
            get;
            private set;
        }

        public byte ReservedChar0
        {
            get;
            private set;
        }

        public byte ReservedChar1
        {
            get;
            private set;
        }

        public byte ReservedChar2
        {
            get;
            private set;
        }

        /// <summary>
        /// When this is zero or negative, SupplimentalDoubles is never allocated and stays null.
        /// </summary>
        public int NumberOfSupplimentalDoubles
        {
            get;
            private set;
        }

        public double[] SupplimentalDoubles
        {
            get;
            private set;
        }

        /// <summary>
        /// 79 is the type code that Read checks against.
        /// </summary>
        public PRCSurfaceBlend03() : base(79u)
        {
        }

        /// <summary>
        /// When pReadType is true, the type code is consumed from the stream first, and a code
        /// other than 79 returns null without reading the rest of the record.
        /// </summary>
        internal static APRCSurface Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger("Blend03Type( " + 79 + ")");
                if (type != 79u)
                {
                    return null;
                }
            }
            PRCSurfaceBlend03 blend = new PRCSurfaceBlend03();
            prcReader.Indent("SurfaceBlend03");
            blend.m_oContext = pContext;
            // The reads below must stay in this exact order because each one consumes the next
            // value in the stream.
            blend.ReadBase(prcReader);
            blend.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            blend.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
            // A negative count makes the array allocations below throw; a count of zero leaves
            // every array empty.
            blend.ElementCount = prcReader.ReadInteger("ElementCount");
            blend.Parameters = new double[blend.ElementCount];
            blend.Multiplicities = new int[blend.ElementCount];
            blend.CenterPoints = new BBVector3[blend.ElementCount];
            blend.CenterTangents = new BBVector3[blend.ElementCount];
            blend.CenterSecondDerivatives = new BBVector3[blend.ElementCount];
            blend.Rail1Points = new BBVector3[blend.ElementCount];
            blend.Rail1Tangents = new BBVector3[blend.ElementCount];
            blend.Rail1SecondDerivatives = new BBVector3[blend.ElementCount];
            blend.Rail2Points = new BBVector3[blend.ElementCount];
            blend.Rail2Tangents = new BBVector3[blend.ElementCount];
            blend.Rail2SecondDerivatives = new BBVector3[blend.ElementCount];
            blend.Rail2AnglesV = new double[blend.ElementCount];
            blend.Rail2DerivativesV = new double[blend.ElementCount];
            blend.Rail2SecondDerivativesV = new double[blend.ElementCount];
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Parameters[i] = prcReader.ReadDouble("Parameters[" + i + "]");
            }
            // The multiplicities are summed while reading, so the knot capacity is known before
            // BuildCurves runs.
            blend.KnotCount = 0;
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Multiplicities[i] = prcReader.ReadInteger("Multiplicities[" + i + "]");
                blend.KnotCount += blend.Multiplicities[i];
            }
            // Points are interleaved per element in the order rail 1, rail 2, centre, rather than
            // stored as three separate blocks.
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Rail1Points[i] = prcReader.ReadPoint3D("Rail1Points[" + i + "]");
                blend.Rail2Points[i] = prcReader.ReadPoint3D("Rail2Points[" + i + "]");
                blend.CenterPoints[i] = prcReader.ReadPoint3D("CenterPoints[" + i + "]");
            }
            // Angles come as one block between the points and the tangents; tangents and second
            // derivatives then follow the same interleaved order as the points.
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Rail2AnglesV[i] = prcReader.ReadDouble("Rail2AnglesV[" + i + "]");
            }
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Rail1Tangents[i] = prcReader.ReadPoint3D("Rail1Tangents[" + i + "]");
                blend.Rail2Tangents[i] = prcReader.ReadPoint3D("Rail2Tangents[" + i + "]");
                blend.CenterTangents[i] = prcReader.ReadPoint3D("CenterTangents[" + i + "]");
            }
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Rail2DerivativesV[i] = prcReader.ReadDouble("Rail2DerivativesV[" + i + "]");
            }
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Rail1SecondDerivatives[i] = prcReader.ReadPoint3D("Rail1SecondDerivatives[" + i + "]");
                blend.Rail2SecondDerivatives[i] = prcReader.ReadPoint3D("Rail2SecondDerivatives[" + i + "]");
                blend.CenterSecondDerivatives[i] = prcReader.ReadPoint3D("CenterSecondDerivatives[" + i + "]");
            }
            for (int i = 0; i < blend.ElementCount; i++)
            {
                blend.Rail2SecondDerivativesV[i] = prcReader.ReadDouble("Rail2SecondDerivativesV[" + i + "]");
            }
            blend.Rail2ParameterV = prcReader.ReadDouble("Rail2ParameterV");
            blend.TrimVMin = prcReader.ReadDouble("TrimVMin");
            blend.TrimVMax = prcReader.ReadDouble("TrimVMax");
            // An inverted range falls back to 0 to 1; equal minimum and maximum are kept as read.
            if (blend.TrimVMax < blend.TrimVMin)
            {
                blend.TrimVMin = 0.0;
                blend.TrimVMax = 1.0;
            }
            // Six reserved integers and three reserved characters are always present in the record
            // and are kept only as properties.
            blend.ReservedInt = new int[6];
            for (int i = 0; i < 6; i++)
            {
                blend.ReservedInt[i] = prcReader.ReadInteger("ReservedInt[" + i + "]");
            }
            blend.ReservedChar0 = prcReader.ReadCharacter("ReservedChar0");
            blend.ReservedChar1 = prcReader.ReadCharacter("ReservedChar1");
            blend.ReservedChar2 = prcReader.ReadCharacter("ReservedChar2");
            blend.NumberOfSupplimentalDoubles = prcReader.ReadInteger("NumberOfSupplimentalDoubles");
            if (blend.NumberOfSupplimentalDoubles > 0)
            {
                blend.SupplimentalDoubles = new double[blend.NumberOfSupplimentalDoubles];
                for (int i = 0; i < blend.NumberOfSupplimentalDoubles; i++)
                {
                    blend.SupplimentalDoubles[i] = prcReader.ReadDouble("SupplimentalDouble[" + i + "]");
                }
            }
            // Must run after every array is filled, since it reads all of them.
            blend.BuildCurves();
            prcReader.Dedent("SurfaceBlend03");
            return blend;
        }

        /// <summary>
        /// For each of the four sample sequences, BuildCurves places the samples as control points.
        /// It inserts a control point one third of the chord length along the tangent next to any
        /// sample whose multiplicity is above 1. The first and last interior control points are
        /// duplicated. Any exception is swallowed; curves not yet built then stay null, including
        /// all four when ElementCount is zero and CenterPoints[0] fails.
        /// </summary>
        private void BuildCurves()
        {
            try
            {
                List<PRCControlPointNURBS> controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                List<double> knots = new List<double>(KnotCount);
                controlPoints.Add(new PRCControlPointNURBS(CenterPoints[0]));
                for (int i = 1; i < ElementCount; i++)
                {
                    // Chord length sets how far the inner control points sit from the samples; for
                    // example, samples (0,0,0) and (3,0,0) with tangents along +X give offsets of
                    // (1,0,0).
                    double distance = (CenterPoints[i] - CenterPoints[i - 1]).Length();
                    BBVector3 startOffset = CenterTangents[i - 1].Normalized() * distance / 3.0;
                    BBVector3 endOffset = CenterTangents[i].Normalized() * distance / 3.0;
                    // An inner control point is added after a sample only when its multiplicity
                    // exceeds 1; with multiplicity 1 the interval goes straight to the next
                    // sample.
                    if (Multiplicities[i - 1] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(CenterPoints[i - 1] + startOffset));
                    }
                    // On the first interval, the most recently added control point is appended
                    // again. Two elements with multiplicities above 1 therefore give P0, P0+s,
                    // P0+s, P1−e, P1−e, P1, which is six points.
                    if (i == 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(CenterPoints[i] - endOffset));
                    }
                    // On the last interval, the control point just before the final sample is
                    // appended a second time.
                    if (i == ElementCount - 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    controlPoints.Add(new PRCControlPointNURBS(CenterPoints[i]));
                }
                // Each parameter is repeated by its multiplicity; for example, Parameters {0, 1}
                // with Multiplicities {6, 6} give six 0s followed by six 1s.
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        knots.Add(Parameters[i]);
                    }
                }
                m_oCenterCurve = new PRCCurveNURBS(5u, controlPoints, knots.ToArray(), false);
                // The rails repeat the centre construction exactly, with the same multiplicities
                // and knots, so all curves share one parameter range.
                controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                knots = new List<double>(KnotCount);
                controlPoints.Add(new PRCControlPointNURBS(Rail1Points[0]));
                for (int i = 1; i < ElementCount; i++)
                {
                    double distance = (Rail1Points[i] - Rail1Points[i - 1]).Length();
                    BBVector3 startOffset = Rail1Tangents[i - 1].Normalized() * distance / 3.0;
                    BBVector3 endOffset = Rail1Tangents[i].Normalized() * distance / 3.0;
                    if (Multiplicities[i - 1] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(Rail1Points[i - 1] + startOffset));
                    }
                    if (i == 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(Rail1Points[i] - endOffset));
                    }
                    if (i == ElementCount - 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    controlPoints.Add(new PRCControlPointNURBS(Rail1Points[i]));
                }
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        knots.Add(Parameters[i]);
                    }
                }
                m_oRail_1 = new PRCCurveNURBS(5u, controlPoints, knots.ToArray(), false);
                // Rail 2 uses the same construction with its own points and tangents.
                controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                knots = new List<double>(KnotCount);
                controlPoints.Add(new PRCControlPointNURBS(Rail2Points[0]));
                for (int i = 1; i < ElementCount; i++)
                {
                    double distance = (Rail2Points[i] - Rail2Points[i - 1]).Length();
                    BBVector3 startOffset = Rail2Tangents[i - 1].Normalized() * distance / 3.0;
                    BBVector3 endOffset = Rail2Tangents[i].Normalized() * distance / 3.0;
                    if (Multiplicities[i - 1] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(Rail2Points[i - 1] + startOffset));
                    }
                    if (i == 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(Rail2Points[i] - endOffset));
                    }
                    if (i == ElementCount - 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    controlPoints.Add(new PRCControlPointNURBS(Rail2Points[i]));
                }
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        knots.Add(Parameters[i]);
                    }
                }
                m_oRail_2 = new PRCCurveNURBS(5u, controlPoints, knots.ToArray(), false);
                // The angle curve is scalar, so its control points carry the value in X with zeros
                // in Y and Z.
                controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                knots = new List<double>(KnotCount);
                controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[0], 0.0, 0.0));
                for (int i = 1; i < ElementCount; i++)
                {
                    // Unlike the vector curves, the offset is the derivative times the angle
                    // change, without normalizing; for example, angles 0 and 0.6 with derivatives
                    // 1 give inner controls at 0.2 and 0.4.
                    double angleDelta = Rail2AnglesV[i] - Rail2AnglesV[i - 1];
                    double startOffset = Rail2DerivativesV[i - 1] * angleDelta / 3.0;
                    double endOffset = Rail2DerivativesV[i] * angleDelta / 3.0;
                    if (Multiplicities[i - 1] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i - 1] + startOffset, 0.0, 0.0));
                    }
                    if (i == 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i] - endOffset, 0.0, 0.0));
                    }
                    if (i == ElementCount - 1)
                    {
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
                    }
                    controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i], 0.0, 0.0));
                }
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        knots.Add(Parameters[i]);
                    }
                }
                m_oAnglesVCurve = new PRCCurveNURBS(5u, controlPoints, knots.ToArray(), false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds nothing to the mesh for this surface type.
        /// </summary>
        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // m_oAnglesVCurve is built last, so it is null when curve construction failed.
            if (m_oAnglesVCurve == null)
            {
                return BBVector3.Zero;
            }
            // The mapped X selects the position along all four curves, and the mapped Y drives the
            // sweep angle.
            BBVector2 uv = UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 rail1Point = m_oRail_1.GetPoint(uv.X);
            BBVector3 rail2Point = m_oRail_2.GetPoint(uv.X);
            BBVector3 centerPoint = m_oCenterCurve.GetPoint(uv.X);
            // X axis of the local arc frame is the unit direction from the centre point towards
            // the rail 1 point.
            BBVector3 xDirection = rail1Point - centerPoint;
            xDirection.Normalize();
            BBVector3 rail2Offset = rail2Point - centerPoint;
            // The double cross product keeps the part of the rail 2 offset that is perpendicular
            // to xDirection. For example, x = (1,0,0) and offset (1,1,0) give (0,0,1), then
            // (0,1,0), so both axes lie in the plane of the centre and the two rail points.
            BBVector3 yDirection = BBVector3.Cross(BBVector3.Cross(xDirection, rail2Offset), xDirection);
            yDirection.Normalize();
            // Example: an angle curve value of π/2 with Rail2ParameterV 1 gives a scale of π/2, so
            // the arc turns a quarter circle by mapped V = 1.
            double angleScale = m_oAnglesVCurve.GetPoint(uv.X).X / Rail2ParameterV;
            // Radius is taken from the centre to rail 2, not to rail 1.
            double radius = rail2Offset.Length();
            // At mapped V = 0, the point lies radius units along xDirection, and it rotates
            // towards yDirection as V grows.
            BBVector3 point = centerPoint + radius * (Math.Cos(angleScale * uv.Y) * xDirection + Math.Sin(angleScale * uv.Y) * yDirection);
            return Transform.TransformVector(point);
        }

        /// <summary>
        /// Periodicity queries and Parameterize throw for this surface, so callers must not use
        /// them on it.
        /// </summary>
        internal override bool UIsPeriodic()
        {
            throw new NotSupportedException();
        }

        internal override bool VIsPeriodic()
        {
            throw new NotSupportedException();
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            throw new NotSupportedException();
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            return BBVector3.Zero;
        }
    }
}
