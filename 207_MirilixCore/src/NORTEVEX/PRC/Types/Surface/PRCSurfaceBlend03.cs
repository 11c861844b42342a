/*
 * Reads a PRC blend surface of type 79 from the stream and evaluates points on it. Read consumes
 * the fields in a fixed order. BuildCurves then turns the sampled points, tangents and
 * multiplicities into four NURBS curves: a center curve, two rails and a scalar angle curve.
 * GetPoint evaluates all four curves at the u parameter and sweeps a circular arc around the
 * center point, starting toward rail 1 and turning toward rail 2, with the swept angle scaled by
 * v. Only BuildCurves sets the curve fields, so GetPoint relies on Read having called it.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    using Mirilix.Core.NORTEVEX.Meshing;
    using Mirilix.Core.NORTEVEX.PRC;
    using Mirilix.Core.NORTEVEX.PRC.Content.Data;
    using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
    using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
    using Mirilix.Core.NORTEVEX.PRC.Types.Tree;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The private curve fields are filled by BuildCurves, while the public arrays keep the values
    /// exactly as read, indexed by element.
    /// </summary>
    public class PRCSurfaceBlend03 : APRCSurface
    {
        #region Fields

        private PRCCurveNURBS m_oCenterCurve;

        private PRCCurveNURBS m_oRail_1;

        private PRCCurveNURBS m_oRail_2;

        private PRCCurveNURBS m_oAnglesVCurve;

        private PRCTopoContext m_oContext;

        /// <summary>
        /// Sum of all Multiplicities, gathered in Read; BuildCurves uses it only as the starting
        /// capacity of each knot list, and each of those lists ends up with exactly this many
        /// entries.
        /// </summary>
        private int KnotCount;
        #endregion Fields

        #region Properties

        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public int ElementCount { get; private set; }

        public double[] Parameters { get; private set; }

        public int[] Multiplicities { get; private set; }

        public BBVector3[] CenterPoints { get; private set; }

        public BBVector3[] Rail1Points { get; private set; }

        public BBVector3[] Rail2Points { get; private set; }

        public BBVector3[] CenterTangents { get; private set; }

        public BBVector3[] Rail1Tangents { get; private set; }

        public BBVector3[] Rail2Tangents { get; private set; }

        public BBVector3[] CenterSecondDerivatives { get; private set; }

        public BBVector3[] Rail1SecondDerivatives { get; private set; }

        public BBVector3[] Rail2SecondDerivatives { get; private set; }

        public double[] Rail2AnglesV { get; private set; }

        public double[] Rail2DerivativesV { get; private set; }

        public double[] Rail2SecondDerivativesV { get; private set; }

        /// <summary>
        /// GetPoint divides the angle-curve value by this, so at v equal to this value the sweep
        /// reaches the angle stored in the curve; a zero here gives an infinite or NaN angle.
        /// </summary>
        public double Rail2ParameterV { get; private set; }

        public double TrimVMin { get; private set; }

        public double TrimVMax { get; private set; }

        public int[] ReservedInt { get; private set; }

        public byte ReservedChar0 { get; private set; }

        public byte ReservedChar1 { get; private set; }

        public byte ReservedChar2 { get; private set; }

        public int NumberOfSupplimentalDoubles { get; private set; }

        public double[] SupplimentalDoubles { get; private set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Passes the type ID 79 that Read checks for.
        /// </summary>
        public PRCSurfaceBlend03() : base(79)
        {
        }
        #endregion Constructors


        #region Methods
        /// <summary>
        /// When pReadType is true the type ID is read first, and any value other than 79 returns
        /// null with that integer already consumed; when false, the caller has already read the ID.
        /// The reader is sequential, so the reads below must stay in this order, since moving one
        /// shifts every field after it.
        /// </summary>
        internal static APRCSurface Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType)
        {
            if (pReadType)
            {
                uint uiTypeID = prcReader.ReadUnsignedInteger("Blend03Type( " + 79.ToString() + ")");
                if (uiTypeID != 79)
                {
                    return null;
                }
            }
            var oSurface = new PRCSurfaceBlend03();
            prcReader.Indent("SurfaceBlend03");
            oSurface.m_oContext = pContext;
            oSurface.ReadBase(prcReader);
            oSurface.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            oSurface.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader);

            // A negative count makes the array allocations below throw; a zero count gives empty
            // arrays, and BuildCurves then fails on CenterPoints[0] and leaves every curve null.
            oSurface.ElementCount = prcReader.ReadInteger("ElementCount");
            var oParameters = new List<double>();
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oParameters.Add(prcReader.ReadDouble("Parameters[" + i.ToString() + "]"));
            }
            oSurface.Parameters = oParameters.ToArray();
            oSurface.Multiplicities = new int[oSurface.ElementCount];

            oSurface.CenterPoints = new BBVector3[oSurface.ElementCount];
            oSurface.CenterTangents = new BBVector3[oSurface.ElementCount];
            oSurface.CenterSecondDerivatives = new BBVector3[oSurface.ElementCount];

            oSurface.Rail1Points = new BBVector3[oSurface.ElementCount];
            oSurface.Rail1Tangents = new BBVector3[oSurface.ElementCount];
            oSurface.Rail1SecondDerivatives = new BBVector3[oSurface.ElementCount];

            oSurface.Rail2Points = new BBVector3[oSurface.ElementCount];
            oSurface.Rail2Tangents = new BBVector3[oSurface.ElementCount];
            oSurface.Rail2SecondDerivatives = new BBVector3[oSurface.ElementCount];

            oSurface.Rail2AnglesV = new double[oSurface.ElementCount];
            oSurface.Rail2DerivativesV = new double[oSurface.ElementCount];
            oSurface.Rail2SecondDerivativesV = new double[oSurface.ElementCount];

            oSurface.KnotCount = 0;
            // Each multiplicity says how many times the matching parameter is repeated in the knot
            // vectors; their total is kept in KnotCount.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Multiplicities[i] = prcReader.ReadInteger("Multiplicities[" + i.ToString() + "]");
                oSurface.KnotCount += oSurface.Multiplicities[i];
            }

            // Points are interleaved per element as rail 1, rail 2, center rather than grouped by
            // curve; the tangent and second-derivative blocks below follow the same order, and
            // each block is followed by its block of Rail2 V scalars.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail1Points[i] = prcReader.ReadPoint3D("Rail1Points[" + i.ToString() + "]");
                oSurface.Rail2Points[i] = prcReader.ReadPoint3D("Rail2Points[" + i.ToString() + "]");
                oSurface.CenterPoints[i] = prcReader.ReadPoint3D("CenterPoints[" + i.ToString() + "]");
            }
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail2AnglesV[i] = prcReader.ReadDouble("Rail2AnglesV[" + i.ToString() + "]");
            }
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail1Tangents[i] = prcReader.ReadPoint3D("Rail1Tangents[" + i.ToString() + "]");
                oSurface.Rail2Tangents[i] = prcReader.ReadPoint3D("Rail2Tangents[" + i.ToString() + "]");
                oSurface.CenterTangents[i] = prcReader.ReadPoint3D("CenterTangents[" + i.ToString() + "]");
            }
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail2DerivativesV[i] = prcReader.ReadDouble("Rail2DerivativesV[" + i.ToString() + "]");
            }
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail1SecondDerivatives[i] = prcReader.ReadPoint3D("Rail1SecondDerivatives[" + i.ToString() + "]");
                oSurface.Rail2SecondDerivatives[i] = prcReader.ReadPoint3D("Rail2SecondDerivatives[" + i.ToString() + "]");
                oSurface.CenterSecondDerivatives[i] = prcReader.ReadPoint3D("CenterSecondDerivatives[" + i.ToString() + "]");
            }
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail2SecondDerivativesV[i] = prcReader.ReadDouble("Rail2SecondDerivativesV[" + i.ToString() + "]");
            }
            oSurface.Rail2ParameterV = prcReader.ReadDouble("Rail2ParameterV");

            oSurface.TrimVMin = prcReader.ReadDouble("TrimVMin");
            oSurface.TrimVMax = prcReader.ReadDouble("TrimVMax");
            // An inverted range is replaced by 0 to 1 instead of being swapped, e.g. min 2 and max
            // 1 become 0 and 1; equal values are kept.
            if (oSurface.TrimVMax < oSurface.TrimVMin)
            {
                oSurface.TrimVMin = 0.0;
                oSurface.TrimVMax = 1.0;
            }

            // Six reserved integers and three reserved bytes are read so the stream position stays
            // correct, and are stored as read.
            oSurface.ReservedInt = new int[6];
            for (int i = 0; i < 6; i++)
            {
                oSurface.ReservedInt[i] = prcReader.ReadInteger("ReservedInt[" + i.ToString() + "]");
            }

            oSurface.ReservedChar0 = prcReader.ReadCharacter("ReservedChar0");
            oSurface.ReservedChar1 = prcReader.ReadCharacter("ReservedChar1");
            oSurface.ReservedChar2 = prcReader.ReadCharacter("ReservedChar2");

            oSurface.NumberOfSupplimentalDoubles = prcReader.ReadInteger("NumberOfSupplimentalDoubles");
            // With a count of zero or less nothing more is read and SupplimentalDoubles stays
            // null, not an empty array.
            if (oSurface.NumberOfSupplimentalDoubles > 0)
            {
                var oSupplimentalDoubles = new List<double>();
                for (int i = 0; i < oSurface.NumberOfSupplimentalDoubles; i++)
                {
                    oSupplimentalDoubles.Add(prcReader.ReadDouble("SupplimentalDouble[" + i.ToString() + "]"));
                }
                oSurface.SupplimentalDoubles = oSupplimentalDoubles.ToArray();
            }

            // Must run after all the reads above, because it uses Multiplicities, Parameters and
            // the point, tangent and angle arrays.
            oSurface.BuildCurves();

            prcReader.Dedent("SurfaceBlend03");
            return oSurface;
        }

        /// <summary>
        /// Builds the four curves with one pattern that turns each span between elements i-1 and i
        /// into Bezier-style handles. For point curves, the chord length L between the two points
        /// is measured, and each end tangent is normalized and scaled to L/3. A handle goes after
        /// element i-1 only when that element's multiplicity exceeds 1, and before element i only
        /// when its multiplicity exceeds 1. Any exception, such as from an empty array, is
        /// swallowed, and any curve not yet assigned stays null.
        /// </summary>
        private void BuildCurves()
        {
            try
            {
                // need to construct multiplicity control points prior to constructing NURBS

                // PRCCurveNURBS Center Curve -----------------------------------------------
                var oCenterControlPoints = new List<PRCControlPointNURBS>(ElementCount);
                var oCenterKnots = new List<double>(KnotCount);
                // Example with two elements and multiplicities 4 and 4: the list starts as [P0].
                // For i=1 the loop adds A=P0+h0, duplicates A because i is 1, adds B=P1−h1,
                // duplicates B because i is the last index, and then adds P1, giving
                // P0,A,A,B,B,P1. With one element the loop does not run and only P0 is kept.
                oCenterControlPoints.Add(new PRCControlPointNURBS(CenterPoints[0]));
                for (int i = 1; i < ElementCount; i++)
                {
                    double rail1Length = (this.CenterPoints[i] - this.CenterPoints[i - 1]).Length();
                    BBVector3 nextTangent = (CenterTangents[i - 1].Normalized() * rail1Length) / 3;
                    BBVector3 prevTangent = (CenterTangents[i].Normalized() * rail1Length) / 3;
                    if (this.Multiplicities[i - 1] > 1)
                    {
                        oCenterControlPoints.Add(new PRCControlPointNURBS(this.CenterPoints[i - 1] + nextTangent));
                    }
                    // Duplicates whatever entry is last at this point, which is P0 itself when
                    // Multiplicities[0] is 1.
                    if (i == 1)
                    {
                        oCenterControlPoints.Add(oCenterControlPoints[oCenterControlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        oCenterControlPoints.Add(new PRCControlPointNURBS(CenterPoints[i] - prevTangent));
                    }
                    // On the final span the last entry is doubled. That is the handle before the
                    // end point when Multiplicities[i] exceeds 1, and otherwise whichever entry
                    // was added before it; with two elements, both this branch and the i == 1
                    // branch run in the same pass.
                    if (i == ElementCount - 1)
                    {
                        oCenterControlPoints.Add(oCenterControlPoints[oCenterControlPoints.Count - 1]);
                    }
                    oCenterControlPoints.Add(new PRCControlPointNURBS(CenterPoints[i]));
                }
                // Knot vector: each parameter is repeated by its multiplicity, e.g. Parameters
                // [0,1] with multiplicities [4,4] give 0,0,0,0,1,1,1,1.
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        oCenterKnots.Add(this.Parameters[i]);
                    }
                }
                m_oCenterCurve = new PRCCurveNURBS(5, oCenterControlPoints, oCenterKnots.ToArray(), false);

                // PRCCurveNURBS Rail 1 Curve -----------------------------------------------
                var oRail1ControlPoints = new List<PRCControlPointNURBS>(ElementCount);
                // Same construction as the center curve, applied to the rail 1 samples.
                var oRail1Control = new List<double>(KnotCount);
                oRail1ControlPoints.Add(new PRCControlPointNURBS(Rail1Points[0]));
                for (int i = 1; i < ElementCount; i++)
                {
                    double rail1Length = (this.Rail1Points[i] - this.Rail1Points[i - 1]).Length();
                    BBVector3 nextTangent = (Rail1Tangents[i - 1].Normalized() * rail1Length) / 3;
                    BBVector3 prevTangent = (Rail1Tangents[i].Normalized() * rail1Length) / 3;
                    if (this.Multiplicities[i - 1] > 1)
                    {
                        oRail1ControlPoints.Add(new PRCControlPointNURBS(this.Rail1Points[i - 1] + nextTangent));
                    }
                    if (i == 1)
                    {
                        oRail1ControlPoints.Add(oRail1ControlPoints[oRail1ControlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        oRail1ControlPoints.Add(new PRCControlPointNURBS(Rail1Points[i] - prevTangent));
                    }
                    if (i == ElementCount - 1)
                    {
                        oRail1ControlPoints.Add(oRail1ControlPoints[oRail1ControlPoints.Count - 1]);
                    }
                    oRail1ControlPoints.Add(new PRCControlPointNURBS(Rail1Points[i]));
                }
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        oRail1Control.Add(this.Parameters[i]);
                    }
                }
                m_oRail_1 = new PRCCurveNURBS(5, oRail1ControlPoints, oRail1Control.ToArray(), false);

                // PRCCurveNURBS Rail 2 Curve -----------------------------------------------
                var oRail2ControlPoints = new List<PRCControlPointNURBS>(ElementCount);
                // Same construction again, applied to the rail 2 samples.
                var oRail2Control = new List<double>(KnotCount);
                oRail2ControlPoints.Add(new PRCControlPointNURBS(Rail2Points[0]));
                for (int i = 1; i < ElementCount; i++)
                {
                    double rail2Length = (this.Rail2Points[i] - this.Rail2Points[i - 1]).Length();
                    BBVector3 nextTangent = (Rail2Tangents[i - 1].Normalized() * rail2Length) / 3;
                    BBVector3 prevTangent = (Rail2Tangents[i].Normalized() * rail2Length) / 3;
                    if (this.Multiplicities[i - 1] > 1)
                    {
                        oRail2ControlPoints.Add(new PRCControlPointNURBS(this.Rail2Points[i - 1] + nextTangent));
                    }
                    if (i == 1)
                    {
                        oRail2ControlPoints.Add(oRail2ControlPoints[oRail2ControlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        oRail2ControlPoints.Add(new PRCControlPointNURBS(Rail2Points[i] - prevTangent));
                    }
                    if (i == ElementCount - 1)
                    {
                        oRail2ControlPoints.Add(oRail2ControlPoints[oRail2ControlPoints.Count - 1]);
                    }
                    oRail2ControlPoints.Add(new PRCControlPointNURBS(Rail2Points[i]));
                }
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        oRail2Control.Add(this.Parameters[i]);
                    }
                }
                m_oRail_2 = new PRCCurveNURBS(5, oRail2ControlPoints, oRail2Control.ToArray(), false);

                // PRCCurveNURBS Angles V Curve -----------------------------------------------
                var oAnglesVControlPoints = new List<PRCControlPointNURBS>(ElementCount);
                // Scalar curve: each angle is stored in the X coordinate with Y and Z zero, and
                // GetPoint reads back only X.
                var oAnglesControl = new List<double>(KnotCount);
                oAnglesVControlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[0], 0.0, 0.0));
                for (int i = 1; i < ElementCount; i++)
                {
                    // Unlike the point curves, the span size here is the signed angle difference
                    // and the derivatives are not normalized, so a handle is derivative ×
                    // difference / 3. For example, angles 0 and 1.5 with a start derivative of 2
                    // put the first handle at 0 + 2×1.5/3 = 1.
                    double rail2Length = (Rail2AnglesV[i] - Rail2AnglesV[i - 1]);
                    double nextTangent = (Rail2DerivativesV[i - 1] * rail2Length) / 3;
                    double prevTangent = (Rail2DerivativesV[i] * rail2Length) / 3;
                    if (this.Multiplicities[i - 1] > 1)
                    {
                        oAnglesVControlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i - 1] + nextTangent, 0.0, 0.0));
                    }
                    if (i == 1)
                    {
                        oAnglesVControlPoints.Add(oAnglesVControlPoints[oAnglesVControlPoints.Count - 1]);
                    }
                    if (Multiplicities[i] > 1)
                    {
                        oAnglesVControlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i] - prevTangent, 0.0, 0.0));
                    }
                    if (i == ElementCount - 1)
                    {
                        oAnglesVControlPoints.Add(oAnglesVControlPoints[oAnglesVControlPoints.Count - 1]);
                    }
                    oAnglesVControlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i], 0.0, 0.0));
                }
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        oAnglesControl.Add(this.Parameters[i]);
                    }
                }
                m_oAnglesVCurve = new PRCCurveNURBS(5, oAnglesVControlPoints, oAnglesControl.ToArray(), false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds this surface to the given Mesh.
        /// </summary>
        /// <param name="pMeshInfo">The Mesh to add this Surface to.</param>
        /// <param name="pShaderIndex">The shader index.</param>
        /// <param name="pOutwardFacingNormals"></param>
        /// <param name="pTrimmingFace"></param>
        internal override void AddToMesh(MeshInformation pMeshInfo,
                                         int pShaderIndex,
                                         bool pOutwardFacingNormals,
                                         PRCTopoFace pTrimmingFace)
        {
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // m_oAnglesVCurve is built last, so it is null when curve construction failed.
            if (m_oAnglesVCurve == null)
            {
                return BBVector3.Zero;
            }
            // The curves are evaluated only at the implicit u; the implicit v sets how far the arc
            // sweeps.
            var uvs = UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 rail1 = m_oRail_1.GetPoint(uvs.X);
            BBVector3 rail2 = m_oRail_2.GetPoint(uvs.X);
            BBVector3 center = m_oCenterCurve.GetPoint(uvs.X);
            // dir1 is the unit direction from the center to rail 1 and marks the start of the arc.
            BBVector3 dir1 = rail1 - center;
            dir1.Normalize();
            // dir2 is left unnormalized because its length, the distance from the center to rail
            // 2, is the arc's radius.
            BBVector3 dir2 = rail2 - center;
            // (dir1 × dir2) × dir1 points along the part of dir2 perpendicular to dir1, so after
            // normalizing, dir1 and dir3 form an orthonormal pair in the plane of the three curve
            // points.
            BBVector3 dir3 = BBVector3.Cross(BBVector3.Cross(dir1, dir2), dir1);
            dir3.Normalize();

            // This is the angle per unit of v; multiplying by v gives the swept angle, so v =
            // Rail2ParameterV reaches exactly the angle-curve value.
            double angleV = m_oAnglesVCurve.GetPoint(uvs.X).X / Rail2ParameterV;
            double radius2 = dir2.Length();

            // At v = 0 the point lies toward rail 1 at radius |rail2 − center|. For example, with
            // the center at the origin, rail 1 at (1,0,0), rail 2 at (0,2,0) and a swept angle of
            // π/2, dir3 is (0,1,0) and the result is (0,2,0).
            BBVector3 finalPoint = center + radius2 * (Math.Cos(angleV * uvs.Y) * dir1 + Math.Sin(angleV * uvs.Y) * dir3);
            // Applied last, so the curves and the arc are all built in local coordinates.
            finalPoint = Transform.TransformVector(finalPoint);

            return finalPoint;
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            return BBVector3.Zero;
        }
        #endregion Methods

    }
}
