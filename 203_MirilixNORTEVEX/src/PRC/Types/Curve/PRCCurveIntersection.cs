using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
    /// <summary>
    /// A structure to hold information of cross sections.
    /// </summary>
    public class PRCCrossingPoint
    {
        /// <summary>
        /// Its 3D coordinates.
        /// </summary>
        public BBVector3 Position { get; private set; }

        /// <summary>
        /// Its 2D coordinates on the first surface.
        /// </summary>
        public BBVector2 UVSurface1 { get; private set; }

        /// <summary>
        /// Its 2D coordinates on the second surface.
        /// </summary>
        public BBVector2 UVSurface2 { get; private set; }

        /// <summary>
        /// Defines the tangent of the curve at this point.
        /// </summary>
        public BBVector3 Tangent { get; private set; }

        /// <summary>
        /// The parameter of the original curve.
        /// </summary>
        public double Parameter { get; private set; }

        /// <summary>
        /// The partial derivative of a parametric form of the surface.
        /// </summary>
        public double Scale { get; private set; }

        /// <summary>
        /// Contains flags indicating properties of the intersection point:
        /// Bit 0: true if on a singularity;
        /// Bit 1: true if on a surface boundary.
        /// </summary>
        public byte Flags { get; private set; }

        /// <summary>
        /// Statically deserializes a CrossingPoint from the PRC writer to a new data structure.
        /// </summary>
        /// <param name="pReader">The reader object through which the data structure will be read.</param>
        /// <returns>The deserialized data structure.</returns>
        internal static PRCCrossingPoint Read(PRCReader pReader)
        {
            // Fields are read in stream order: position, two UV pairs, tangent, parameter, scale,
            // then one flags byte.
            pReader.Indent("CrossingPoint");

            var crv = new PRCCrossingPoint();
            crv.Position = pReader.ReadPoint3D("Position");

            var slice1x = pReader.ReadDouble("UVSurface1.X");
            var slice1y = pReader.ReadDouble("UVSurface1.Y");
            crv.UVSurface1 = new BBVector2(slice1x, slice1y);

            var slice2x = pReader.ReadDouble("UVSurface2.X");
            var slice2y = pReader.ReadDouble("UVSurface2.Y");
            crv.UVSurface2 = new BBVector2(slice2x, slice2y);

            crv.Tangent = pReader.ReadPoint3D("Tangent");

            crv.Parameter = pReader.ReadDouble("Parameter");
            crv.Scale = pReader.ReadDouble("Scale");
            // Flags is one byte; bit 0 marks a singularity and bit 1 a surface boundary.
            crv.Flags = pReader.ReadCharacter("Flags");

            pReader.Dedent("CrossingPoint");
            return crv;
        }
    }

    /// <summary>
    /// Defines a curve that is the intersection of two surfaces.
    /// </summary>
    public class PRCCurveIntersection : APRCCurve
    {
        private PRCTopoContext _context;
        private List<BBVector3> _debug = new List<BBVector3>();

        /// <summary>
        /// Local transformation of the curve.
        /// </summary>
        public PRCTransformation Transform { get; private set; }

        /// <summary>
        /// Defines the parameterization of this curve.
        /// </summary>
        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// Defines the first intersection surface.
        /// </summary>
        public APRCSurface Surface1 { get; private set; }

        /// <summary>
        /// Defines the second intersection surface.
        /// </summary>
        public APRCSurface Surface2 { get; private set; }

        /// <summary>
        /// Indicates the orientation of the first surface.
        /// </summary>
        public bool Sense1 { get; private set; }

        /// <summary>
        /// Indicates the orientation of the second surface.
        /// </summary>
        public bool Sense2 { get; private set; }

        /// <summary>
        /// Indicates the orientation of the intersection curve.
        /// </summary>
        public bool SenseCross { get; private set; }

        /// <summary>
        /// The number of discrete single intersection three-dimensional points used to specify the intersection curve.
        /// </summary>
        public uint CrossingsCount { get; private set; }

        /// <summary>
        /// The discrete intersection points.
        /// </summary>
        public PRCCrossingPoint[] Crossings { get; private set; }

        /// <summary>
        /// A starting point of the curve derived as the intersection of the two surfaces with a possible delimitation.
        /// </summary>
        public BBVector3 StartLimit { get; private set; }

        /// <summary>
        /// Indicates how the curve is delimited:
        /// 0: not delimited
        /// 1: by the first surface
        /// 2: by the second surface
        /// </summary>
        public uint StartLimitType { get; private set; }

        /// <summary>
        /// An ending point of the curve derived as the intersection of the two surfaces with a possible delimitation.
        /// </summary>
        public BBVector3 EndLimit { get; private set; }

        /// <summary>
        /// Indicates how the curve is delimited:
        /// 0: not delimited
        /// 1: by the first surface
        /// 2: by the second surface
        /// </summary>
        public uint EndLimitType { get; private set; }

        /// <summary>
        /// The tolerance used for the chord deviation in evaluating this curve.
        /// </summary>
        public double ChordError { get; private set; }

        /// <summary>
        /// The tolerance used for the angular error from90 degrees of the normals from the two surfaces.
        /// </summary>
        public double AngleError { get; private set; }

        /// <summary>
        /// Indicates that the crossing points correspond to the discretization of the parameterization given in the 
        /// curve.
        /// </summary>
        public bool ParamRespected { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PRCCurveIntersection() : base(PRCConstants.TYPE_CRV_INTERSECTION)
        {
        }

        /// <summary>
        /// Statically deserializes a CurveIntersection from the PRC writer to a new data structure.
        /// </summary>
        /// <param name="pReader">The reader object through which the data structure will be read.</param>
        /// <param name="pContext">The topology context to use for topology object resolution.</param>
        /// <param name="pBlockType">Indicates if this call must read the type of the PRC structure in the reader.</param>
        /// <returns>The deserialized data structure.</returns>
        internal static APRCCurve Read(PRCReader pReader, PRCTopoContext pContext, bool pBlockType = true)
        {
            // A mismatched type tag returns null before Indent, so no Dedent is owed.
            if (pBlockType && PRCConstants.TYPE_CRV_INTERSECTION != pReader.ReadUnsignedInteger())
                return null;

            pReader.Indent("CurveIntersection");

            var crv = new PRCCurveIntersection();
            // The context is kept because GetPoint uses its Tolerance as the convergence
            // threshold.
            crv._context = pContext;
            crv.ReadBase(pReader);

            // When the flag is false, Transform stays null and no transformation data is read.
            if (pReader.ReadBoolean("Hastransformation"))
                crv.Transform = PRCTransformation.Read(pReader, pBlockType: false);

            crv.Parameterization = PRCParameterization.Read(pReader);

            // Both surface pointers are resolved immediately, so the referenced surfaces must
            // already be available in the context when this curve is read.
            crv.Surface1 = PRCPtrSurface.Read(pReader, pContext).Resolve(pContext);
            crv.Surface2 = PRCPtrSurface.Read(pReader, pContext).Resolve(pContext);

            crv.Sense1 = pReader.ReadBoolean("Sense1");
            crv.Sense2 = pReader.ReadBoolean("Sense2");
            crv.SenseCross = pReader.ReadBoolean("SenseCross");

            // The crossings are stored in parameter order; GetPoint's linear scan and bracketing
            // assume that order.
            crv.CrossingsCount = pReader.ReadUnsignedInteger("CrossingsCount");
            var crossings = new List<PRCCrossingPoint>();
            for (int i = 0; i < crv.CrossingsCount; i++)
            {
                crossings.Add(PRCCrossingPoint.Read(pReader));
            }
            crv.Crossings = crossings.ToArray();

            crv.StartLimit = pReader.ReadPoint3D("StartLimit");
            crv.StartLimitType = pReader.ReadUnsignedInteger("StartLimitType");

            crv.EndLimit = pReader.ReadPoint3D("EndLimit");
            crv.EndLimitType = pReader.ReadUnsignedInteger("EndLimitType");

            crv.ChordError = pReader.ReadDouble("ChordError");
            crv.AngleError = pReader.ReadDouble("AngleError");

            crv.ParamRespected = pReader.ReadBoolean("ParamRespected");

            pReader.Dedent("CurveIntersection");

            return crv;
        }

        /// <summary>
        /// The parameter is located between two stored crossings, a chord estimate is made, and
        /// then up to eight projection steps are taken onto both surfaces, alternating between
        /// them, until the points agree within tolerance.
        /// </summary>
        internal override BBVector3 GetPoint(double pParam)
        {
            double paramInCRV = Parameterization.InverseInterval(pParam);
            _debug.Clear();

            DoubleComparer comparer = new DoubleComparer();
            int j = 0;
            // The scan returns an exact match directly, or stops at the first crossing past the
            // parameter, leaving j as the index of the upper neighbour.
            for (int i = 0; i < CrossingsCount; i++)
            {
                var crossing = Crossings[i];
                if (comparer.Equals(crossing.Parameter, paramInCRV))
                {
                    return crossing.Position;
                }
                else if (paramInCRV < crossing.Parameter)
                {
                    break;
                }
                j++;
            }

            // With fewer than two crossings there is no segment to interpolate; a single crossing
            // is returned as is, and with none the start limit is used.
            if (Crossings.Length < 2)
            {
                return Crossings.Length == 1 ? Crossings[0].Position : StartLimit;
            }
            // j is clamped to 1..Length-1 so that parameters outside the stored range extrapolate
            // from the first or last segment.
            j = Math.Max(1, Math.Min(j, Crossings.Length - 1));

            var point0 = Crossings[j - 1];
            var point1 = Crossings[j];
            var chordCurveTan = point1.Position - point0.Position;
            // The chord point is linear interpolation; for example, crossing parameters 0 and 2
            // with a requested parameter of 0.5 give a point a quarter of the way along the chord.
            var chordPoint = point0.Position
                + (chordCurveTan * (paramInCRV - point0.Parameter) / (point1.Parameter - point0.Parameter));

            var currTan = point0.Tangent;
            var currPoint = point0.Position;
            _debug.Add(currPoint);
            _debug.Add(currPoint);
            _debug.Add(currPoint + currTan * 0.00001);
            _debug.Add(currPoint);

            // Numerical Integration
            double altTangDotn2 = _context.Tolerance * _context.Tolerance;
            int i2 = 0;
            // The iteration is capped at eight; if it does not converge, the last point reached on
            // the second surface is returned.
            while (i2++ < 8)
            {
                // This measures how far along the current tangent the chord point lies, relative
                // to the chord direction; a tangent perpendicular to the chord makes the
                // denominator zero.
                double alt = BBVector3.Dot(chordPoint - currPoint, chordCurveTan) / BBVector3.Dot(currTan, chordCurveTan);

                // The step is capped at ChordError, which bounds how far one step can move.
                alt = System.Math.Max(System.Math.Min(alt, ChordError), -ChordError);

                BBVector3 ptOnCurve = currPoint + alt * currTan;
                _debug.Add(ptOnCurve);

                BBVector3 ptSurf1, ptSurf2, normSurf1, normSurf2;

                BBVector2 uvSurf1 = Surface1.Parameterize(ptOnCurve);
                ptSurf1 = Surface1.GetPoint(uvSurf1.X, uvSurf1.Y);
                _debug.Add(ptSurf1);
                normSurf1 = Surface1.GetNormal(uvSurf1.X, uvSurf1.Y);
                if (!Sense1) normSurf1 = -normSurf1;
                _debug.Add(ptSurf1 + normSurf1 * 0.00001);
                _debug.Add(ptSurf1);

                // The second surface is projected from the point found on the first, not from
                // ptOnCurve, so the two projections chain together.
                BBVector2 uvSurf2 = Surface2.Parameterize(ptSurf1);
                ptSurf2 = Surface2.GetPoint(uvSurf2.X, uvSurf2.Y);
                _debug.Add(ptSurf2);
                normSurf2 = Surface2.GetNormal(uvSurf2.X, uvSurf2.Y);
                if (!Sense2) normSurf2 = -normSurf2;
                _debug.Add(ptSurf2 + normSurf2 * 0.00001);
                _debug.Add(ptSurf2);

                // Convergence requires all three points to lie pairwise within the squared
                // tolerance.
                if (CompareTangents(ptOnCurve, ptSurf1, ptSurf2, altTangDotn2))
                {
                    return ptOnCurve;
                }

                /* Add path to chain the points together */
                currPoint = ptSurf2;

                // The cross product of the two surface normals lies along their intersection; the
                // Sense flags above fix its direction.
                currTan = BBVector3.Cross(normSurf1, normSurf2);
                currTan.Normalize();

                _debug.Add(currPoint + (currTan * 0.00001));
                _debug.Add(currPoint);
            }
            _debug.Add(currPoint);
            return currPoint;
        }

        private bool CompareTangents(BBVector3 a, BBVector3 b, BBVector3 c, double tol)
        {
            // The checks are nested so the later distances are computed only after the earlier
            // ones pass.
            var dist = a - b;
            if (dist.LengthSquared() < tol)
            {
                dist = b - c;
                if (dist.LengthSquared() < tol)
                {
                    dist = a - c;
                    if (dist.LengthSquared() < tol)
                        return true;
                }
            }
            return false;
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return base.GetPointsAdaptive(pTolerance, pMinimumEdgeLength, Parameterization.MinValue, Parameterization.MaxValue);
        }
    }
}
