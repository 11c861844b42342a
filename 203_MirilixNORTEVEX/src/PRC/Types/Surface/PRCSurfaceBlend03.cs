/*
 * Reads a blend surface record (type 79) from a PRC stream and builds from its samples the curves
 * that GetPoint sweeps into a surface. Create reads the fields in the fixed stream order:
 * parameters, multiplicities, points, angles, tangents and derivatives, then trim, reserved and
 * supplemental values. It ends by calling ConstructNURBSCurve. That method builds three space
 * curves (center, rail1, rail2) and a scalar angle curve stored in the X coordinate of its control
 * points, each with a knot vector made from Parameters and Multiplicities. GetPoint evaluates all
 * four at the projected u and returns zero until the last curve exists.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{

    /// <summary>
    /// Holds the raw blend samples in properties with private setters and keeps the derived curves
    /// in private fields; all of them are set during Create.
    /// </summary>
    public class PRCSurfaceBlend03 : APRCSurface
    {

        #region FIELDS

        //not serialized
        private PRCCurveNURBS centerCurve;

        //not serialized
        private PRCCurveNURBS rail1Curve;

        //not serialized
        private PRCCurveNURBS rail2Curve;

        //not serializer
        private PRCCurveNURBS rail2VParamCurve;

        //not serialized
        private PRCTopoContext ourContext;

        //not serialized
        private int elementsMultiplied;
        #endregion

        #region PROPERTIES

        //simple properties
        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        /// <summary>
        /// Number of sampled elements; every per-element array below has this length, and
        /// ConstructNURBSCurve reads index 0 of each sample array before its loops.
        /// </summary>
        public int ElementCount { get; private set; }

        public double[] Parameters { get; private set; }

        /// <summary>
        /// Number of times each parameter is repeated in the knot vector. A value greater than 1
        /// also makes ConstructNURBSCurve insert a tangent handle point next to that sample.
        /// </summary>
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

        /// <summary>
        /// Angle samples that ConstructNURBSCurve turns into the scalar curve read by GetPoint,
        /// with Rail2DerivativesV as slopes.
        /// </summary>
        public double[] Rail2AnglesV { get; private set; }

        public double[] Rail2DerivativesV { get; private set; }

        public double[] Rail2SecondDerivativesV { get; private set; }

        /// <summary>
        /// Divisor in GetPoint: when the projected v equals this value, the sweep angle equals the
        /// angle curve's value at that u.
        /// </summary>
        public double Rail2ParameterV { get; private set; }

        /// <summary>
        /// Kept as read only when it is not greater than TrimVMax; an inverted pair is replaced by
        /// the range 0 to 1 during reading.
        /// </summary>
        public double TrimVMin { get; private set; }

        public double TrimVMax { get; private set; }

        public int[] ReservedInt { get; private set; }

        public byte ReservedChar0 { get; private set; }

        public byte ReservedChar1 { get; private set; }

        public byte ReservedChar2 { get; private set; }

        public int NumberOfSupplimentalDoubles { get; private set; }

        /// <summary>
        /// Left null when NumberOfSupplimentalDoubles is zero or negative.
        /// </summary>
        public double[] SupplimentalDoubles { get; private set; }

        #endregion

        //Constructors
        public PRCSurfaceBlend03(): base(79u) { }

        #region READER
        //Internal Create from Reader
        internal static APRCSurface Create(PRCReader reader, PRCTopoContext context, bool read_type)
        {
            // With read_type true, the type tag is consumed and checked here, and a mismatch
            // returns null after the tag has been read. With false, the caller must already have
            // consumed the tag.
            if (read_type && reader.ReadUnsignedInteger("Blend03Type( " + 79 + ")") != 79u)
                return null;

            //create new object
            PRCSurfaceBlend03 surf = new PRCSurfaceBlend03();

            // Every read below, up to the matching Dedent call, falls under this label, so the two
            // calls must stay paired.
            reader.Indent("SurfaceBlend03");

            surf.ourContext = context;

            // The base fields, the transformation and the UV parameterization come first in the
            // stream; reordering these reads would shift every later value.
            surf.ReadBase(reader);

            surf.Transform = PRCSurfaceTransformation.Create(reader, false);

            surf.UVParameterization = PRCSurfaceUVParameterization.Create(reader, true);

            // A negative count makes the array allocations below throw an OverflowException,
            // because C# rejects negative array lengths.
            surf.ElementCount = reader.ReadInteger("ElementCount");

            //read the parameters first so the arrays below are sized by data actually present
            List<double> parameters = new List<double>();
            for (int i = 0; i < surf.ElementCount; i++)
            {
                parameters.Add(reader.ReadDouble("Parameters[" + i + "]"));
            }
            surf.Parameters = parameters.ToArray();

            surf.Multiplicities = new int[surf.ElementCount];
            surf.CenterPoints = new BBVector3[surf.ElementCount];
            surf.CenterTangents = new BBVector3[surf.ElementCount];
            surf.CenterSecondDerivatives = new BBVector3[surf.ElementCount];
            surf.Rail1Points = new BBVector3[surf.ElementCount];
            surf.Rail1Tangents = new BBVector3[surf.ElementCount];
            surf.Rail1SecondDerivatives = new BBVector3[surf.ElementCount];
            surf.Rail2Points = new BBVector3[surf.ElementCount];
            surf.Rail2Tangents = new BBVector3[surf.ElementCount];
            surf.Rail2SecondDerivatives = new BBVector3[surf.ElementCount];
            surf.Rail2AnglesV = new double[surf.ElementCount];
            surf.Rail2DerivativesV = new double[surf.ElementCount];
            surf.Rail2SecondDerivativesV = new double[surf.ElementCount];

            // Running total of the multiplicities, which equals the number of knots;
            // ConstructNURBSCurve uses it as the initial capacity of its knot lists.
            surf.elementsMultiplied = 0;
            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Multiplicities[i] = reader.ReadInteger("Multiplicities[" + i + "]");
                surf.elementsMultiplied += surf.Multiplicities[i];
            }

            // Points are interleaved per element as rail1, rail2, center, so each triple shares
            // one index.
            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Rail1Points[i] = reader.ReadPoint3D("Rail1Points[" + i + "]");
                surf.Rail2Points[i] = reader.ReadPoint3D("Rail2Points[" + i + "]");
                surf.CenterPoints[i] = reader.ReadPoint3D("CenterPoints[" + i + "]");
            }

            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Rail2AnglesV[i] = reader.ReadDouble("Rail2AnglesV[" + i + "]");
            }

            // Tangents follow the same per-element rail1, rail2, center order as the points.
            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Rail1Tangents[i] = reader.ReadPoint3D("Rail1Tangents[" + i + "]");
                surf.Rail2Tangents[i] = reader.ReadPoint3D("Rail2Tangents[" + i + "]");
                surf.CenterTangents[i] = reader.ReadPoint3D("CenterTangents[" + i + "]");
            }

            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Rail2DerivativesV[i] = reader.ReadDouble("Rail2DerivativesV[" + i + "]");
            }

            // Second derivatives are read in the same per-element triple order.
            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Rail1SecondDerivatives[i] = reader.ReadPoint3D("Rail1SecondDerivatives[" + i + "]");
                surf.Rail2SecondDerivatives[i] = reader.ReadPoint3D("Rail2SecondDerivatives[" + i + "]");
                surf.CenterSecondDerivatives[i] = reader.ReadPoint3D("CenterSecondDerivatives[" + i + "]");
            }

            for (int i = 0; i < surf.ElementCount; i++)
            {
                surf.Rail2SecondDerivativesV[i] = reader.ReadDouble("Rail2SecondDerivativesV[" + i + "]");
            }

            surf.Rail2ParameterV = reader.ReadDouble("Rail2ParameterV");

            surf.TrimVMin = reader.ReadDouble("TrimVMin");

            surf.TrimVMax = reader.ReadDouble("TrimVMax");

            // Only a strictly inverted pair is reset; equal values are kept.
            if (surf.TrimVMax < surf.TrimVMin)
            {
                surf.TrimVMin = 0.0D;
                surf.TrimVMax = 1.0D;
            }

            // The six reserved integers and three reserved characters are always consumed so that
            // the supplemental count is read from the right position.
            surf.ReservedInt = new int[6];
            for (int i = 0; i < 6; i++)
            {
                surf.ReservedInt[i] = reader.ReadInteger("ReservedInt[" + i + "]");
            }

            surf.ReservedChar0 = reader.ReadCharacter("ReservedChar0");
            surf.ReservedChar1 = reader.ReadCharacter("ReservedChar1");
            surf.ReservedChar2 = reader.ReadCharacter("ReservedChar2");

            surf.NumberOfSupplimentalDoubles = reader.ReadInteger("NumberOfSupplimentalDoubles");

            if (surf.NumberOfSupplimentalDoubles > 0)
            {
                List<double> supplimentalDoubles = new List<double>();

                for (int i = 0; i < surf.NumberOfSupplimentalDoubles; i++)
                {
                    supplimentalDoubles.Add(reader.ReadDouble("SupplimentalDouble[" + i + "]"));
                }

                surf.SupplimentalDoubles = supplimentalDoubles.ToArray();
            }

            // The curves are built only after every field is read, since they use all the sample
            // arrays. A failure inside is caught there, and the surface is still returned.
            surf.ConstructNURBSCurve();

            reader.Dedent("SurfaceBlend03");

            return surf;
        }
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Builds four curves by the same scheme: each span between samples i-1 and i gets handle
        /// points one third of the chord length along the normalized tangents. Example: samples
        /// (0,0,0) and (3,0,0) with both tangents along +x have chord 3, so the handles are (1,0,0)
        /// and (2,0,0). With ElementCount 2 and multiplicities 4 and 4, this yields six control
        /// points (start, first handle twice, second handle twice, end) and the knots
        /// p0,p0,p0,p0,p1,p1,p1,p1.
        /// </summary>
        private void ConstructNURBSCurve()
        {
            // Any exception while building, such as the index error when ElementCount is zero, is
            // written to the console and leaves the later curve fields null.
            try
            {
                List<PRCControlPointNURBS> controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                List<double> extendedParams = new List<double>(elementsMultiplied);

                controlPoints.Add(new PRCControlPointNURBS(CenterPoints[0]));
                //build center points
                for (int i = 1; i < ElementCount; i++)
                {
                    //get upodd
                    double upodd = (CenterPoints[i] - CenterPoints[i - 1]).Length();

                    //compute control points
                    BBVector3 inControlPoint = (CenterTangents[i - 1].Normalized() * upodd) / 3;
                    // The handle after sample i-1 moves forward along that sample's tangent, and
                    // the handle before sample i moves back along its own tangent; both use the
                    // chord length of this span.
                    BBVector3 outControlPoint = (CenterTangents[i].Normalized() * upodd) / 3;

                    //add the points we need
                    if (Multiplicities[i - 1] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(CenterPoints[i - 1] + inControlPoint));

                    // Duplicates whatever was added last, the first sample or its handle, so the
                    // start carries one extra control point.
                    if (i == 1)	//first point (we didn't need a outControlpoint before this one, but we do need two control points at the first knot due to our knot vector!)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    // The handle before sample i is added only when that sample's multiplicity
                    // exceeds 1.
                    if (Multiplicities[i] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(CenterPoints[i] - outControlPoint));

                    // Duplicates the most recently added point before the final sample, which is
                    // the last handle when the final multiplicity exceeds 1.
                    if (i == ElementCount - 1)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    controlPoints.Add(new PRCControlPointNURBS(CenterPoints[i]));
                }

                //repeat each parameter by its multiplicity to build the knot vector
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    // Each parameter appears Multiplicities[i] times, so a multiplicity of zero
                    // drops that parameter from the knots.
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        extendedParams.Add(Parameters[i]);
                    }
                }

                // Each of the four curves gets a knot vector rebuilt in the same way from
                // Parameters and Multiplicities.
                centerCurve = new PRCCurveNURBS(5u, controlPoints, extendedParams.ToArray(), false);

                controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                extendedParams = new List<double>(elementsMultiplied);

                //build rail1 curve
                controlPoints.Add(new PRCControlPointNURBS(Rail1Points[0]));

                //build rail1 points
                for (int i = 1; i < ElementCount; i++)
                {
                    //get upodd
                    double upodd = (Rail1Points[i] - Rail1Points[i - 1]).Length();

                    //compute control points
                    BBVector3 inControlPoint = (Rail1Tangents[i - 1].Normalized() * upodd) / 3;
                    // Same handle construction as the center curve, applied to the rail1 samples
                    // and tangents.
                    BBVector3 outControlPoint = (Rail1Tangents[i].Normalized() * upodd) / 3;

                    //add the points we need
                    if (Multiplicities[i - 1] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(Rail1Points[i - 1] + inControlPoint));

                    if (i == 1)	//first point (we didn't need a outControlpoint before this one, but we do need two control points at the first knot due to our knot vector!)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    if (Multiplicities[i] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(Rail1Points[i] - outControlPoint));

                    if (i == ElementCount - 1)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    controlPoints.Add(new PRCControlPointNURBS(Rail1Points[i]));
                }

                //repeat each parameter by its multiplicity to build the knot vector
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        extendedParams.Add(Parameters[i]);
                    }
                }

                rail1Curve = new PRCCurveNURBS(5u, controlPoints, extendedParams.ToArray(), false);

                controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                extendedParams = new List<double>(elementsMultiplied);

                //build rail2 curve
                controlPoints.Add(new PRCControlPointNURBS(Rail2Points[0]));

                //build rail2 points
                for (int i = 1; i < ElementCount; i++)
                {
                    //get upodd
                    double upodd = (Rail2Points[i] - Rail2Points[i - 1]).Length();

                    //compute control points
                    BBVector3 inControlPoint = (Rail2Tangents[i - 1].Normalized() * upodd) / 3;
                    // Same handle construction again, applied to the rail2 samples and tangents.
                    BBVector3 outControlPoint = (Rail2Tangents[i].Normalized() * upodd) / 3;

                    //add the points we need
                    if (Multiplicities[i - 1] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(Rail2Points[i - 1] + inControlPoint));

                    if (i == 1)	//first point (we didn't need a outControlpoint before this one, but we do need two control points at the first knot due to our knot vector!)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    if (Multiplicities[i] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(Rail2Points[i] - outControlPoint));

                    if (i == ElementCount - 1)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    controlPoints.Add(new PRCControlPointNURBS(Rail2Points[i]));
                }

                //repeat each parameter by its multiplicity to build the knot vector
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        extendedParams.Add(Parameters[i]);
                    }
                }

                rail2Curve = new PRCCurveNURBS(5u, controlPoints, extendedParams.ToArray(), false);

                controlPoints = new List<PRCControlPointNURBS>(ElementCount);
                extendedParams = new List<double>(elementsMultiplied);

                // The angle curve is one-dimensional: each value goes in X with Y and Z set to
                // zero, and GetPoint reads only X.
                controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[0], 0.0D, 0.0D));
                //build rail2 v-angle points
                for (int i = 1; i < ElementCount; i++)
                {
                    //get upodd
                    double upodd = (Rail2AnglesV[i] - Rail2AnglesV[i - 1]);

                    //compute control points
                    double inControlPoint = (Rail2DerivativesV[i - 1] * upodd) / 3;
                    // Unlike the point curves, the span uses the signed angle difference rather
                    // than a length. Example: angles 0 and 0.9 with derivatives 1 and 1 give a
                    // difference of 0.9 and handles at 0.3 and 0.6.
                    double outControlPoint = (Rail2DerivativesV[i] * upodd) / 3;

                    //add the points we need
                    if (Multiplicities[i - 1] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i - 1] + inControlPoint, 0.0D, 0.0D));

                    if (i == 1)	//first point (we didn't need a outControlpoint before this one, but we do need two control points at the first knot due to our knot vector!)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    if (Multiplicities[i] > 1)
                        controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i] - outControlPoint, 0.0D, 0.0D));

                    if (i == ElementCount - 1)
                        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

                    controlPoints.Add(new PRCControlPointNURBS(Rail2AnglesV[i], 0.0D, 0.0D));
                }

                //repeat each parameter by its multiplicity to build the knot vector
                for (int i = 0; i < Multiplicities.Length; i++)
                {
                    for (int j = 0; j < Multiplicities[i]; j++)
                    {
                        extendedParams.Add(Parameters[i]);
                    }
                }

                // Assigned last, so a non-null value means all four curves were built; GetPoint
                // relies on this.
                rail2VParamCurve = new PRCCurveNURBS(5u, controlPoints, extendedParams.ToArray(), false);

            }
            catch (Exception ex)
            {
                // Only the message is printed; the exception is not rethrown.
                Console.WriteLine(ex.Message);
            }			
		}
        #endregion

        // Mesh computation
        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
        }


        #region CLASS SPECIFIC FUNCTIONS

        /// <summary>
        /// The projected u selects a cross-section from the three curves, and the projected v turns
        /// around the center point from the rail1 direction toward the rail2 side.
        /// </summary>
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            //rail2VParamCurve is built last, so it is null when curve construction failed
            if (rail2VParamCurve == null)
                return BBVector3.Zero;

            // Only the projected u is used to evaluate the curves; the projected v only scales the
            // angle.
            BBVector2 uv = UVParameterization.Project(new BBVector2(pU, pV));

            BBVector3 Qv = rail2Curve.GetPoint(uv.X);
            BBVector3 Rv = rail1Curve.GetPoint(uv.X);
            BBVector3 Cv = centerCurve.GetPoint(uv.X);

            // x is the unit direction from the center point toward rail1.
            BBVector3 x = Rv - Cv;
            x.Normalize();

            // y points to rail2 and stays unnormalized; its length becomes the arc radius, so
            // every point of the section lies at rail2's distance from the center point.
            BBVector3 y = Qv - Cv;

            //get the direction perpendicular to x within the plane spanned by x and y
            BBVector3 z = BBVector3.Cross(BBVector3.Cross(x, y), x);
            // (x×y)×x equals y minus its component along x, so after normalizing, x and z form an
            // orthonormal frame in the plane of the three curve points.
            z.Normalize();

            // Example: with an angle curve value of π/2 and Rail2ParameterV of 1, projected v 0
            // gives Cv + radius·x, and projected v 1 gives Cv + radius·z.
            double v = rail2VParamCurve.GetPoint(uv.X).X / Rail2ParameterV;

            double radius = y.Length();

            BBVector3 result = Cv + radius * (Math.Cos(v * uv.Y) * x + Math.Sin(v * uv.Y) * z);


            // The point is computed in local coordinates and mapped through Transform only at the
            // end.
            result = Transform.TransformVector(result);

            return result;
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            return BBVector3.Zero;
        }
        #endregion
    }
}
