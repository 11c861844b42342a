using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
    /// <summary>
    /// Defines a specialized curve that represents a boundary of a blend surface. The SurfaceBlend02 can be used to 
    /// build surfaces on n-sides in a way that they have first-order continuity. This curve is an edge-curve of those 
    /// surfaces. The first curve describes the boundary of the surface in 3D, this curve combines it with its 2D 
    /// representation on the surface and a cross-derivative along the blending boundary, which produces the curve 
    /// tangential to the surface along its boundary.
    /// </summary>
    public class PRCCurveBlend02Boundary : APRCCurve
    {
        /// <summary>
        /// Contains the transformation and parameterization of the base surface for the inner surface of the blending 
        /// boundary.
        /// </summary>
        public PRCSurfaceTransformation Transformation { get; private set; }

        /// <summary>
        /// Contains the parameterization and scale of the base surface for the inner surface of the blending boundary in 
        /// the respective u and v direction.
        /// </summary>
        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// Its base surface for the inner surface of the blending boundary.
        /// </summary>
        public PRCPtrSurface Blend02Surface { get; private set; }

        /// <summary>
        /// The bounding index of the blend surface (0-3).
        /// </summary>
        public int Bound { get; private set; }

        /// <summary>
        /// The number of crossing points of the blend surface with the bounding surface.
        /// </summary>
        public uint NumberOfCrossingPoints { get; private set; }

        /// <summary>
        /// The crossing points of the blend surface with the bounding surface.
        /// </summary>
        public BBVector3[] CrossingPoints { get; private set; }

        /// <summary>
        /// The maximum deviation from the computed blending surface.
        /// </summary>
        public double ChordError { get; private set; }

        /// <summary>
        /// The maximum angle from the specified orientation of the two surfaces along the 3D boundary curve. 
        /// </summary>
        public double AngleError { get; private set; }

        /// <summary>
        /// The bounding surface to compute the normals from.
        /// </summary>
        public PRCPtrSurface BoundSurface { get; private set; }

        /// <summary>
        /// Orientation of the surface used to compute the normals from.
        /// </summary>
        public bool BoundSurfaceSense { get; private set; }

        /// <summary>
        /// Orientation of the first and second base-curve for the derivative.
        /// </summary>
        public bool IntersectionOrder { get; private set; }

        /// <summary>
        /// Orientation of the intersection curve.
        /// </summary>
        public bool IntersectionCurveSense { get; private set; }

        /// <summary>
        /// The parameter of the 3D curve where the cross derivative is applied.
        /// </summary>
        public double BaseParameter { get; private set; }

        /// <summary>
        /// Scale of the derivative.
        /// </summary>
        public double BaseScale { get; private set; }

        /// <summary>
        /// The starting point of the curve.
        /// </summary>
        public BBVector3 StartingLimitPoint { get; private set; }

        /// <summary>
        /// Indicates how the curve is delimited:
        /// 0 - Not delimited;
        /// 1 - Blend surface;
        /// 2 - Bounding surface.
        /// </summary>
        public uint StartingLimitType { get; private set; }

        /// <summary>
        /// The ending point of the curve.
        /// </summary>
        public BBVector3 EndingLimitPoint { get; private set; }

        /// <summary>
        /// Indicates how the curve is delimited:
        /// 0 - Not delimited;
        /// 1 - Blend surface;
        /// 2 - Bounding surface.
        /// </summary>
        public uint EndingLimitType { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PRCCurveBlend02Boundary() : base(PRCConstants.TYPE_CRV_BLEND02BOUNDARY)
        {
        }

        /// <summary>
        /// Statically deserializes a CurveBlend02Boundary from the PRC writer to a new data structure.
        /// </summary>
        /// <param name="pReader">The reader object through which the data structure will be read.</param>
        /// <param name="pTopoContext">The topology context to use for topology object resolution.</param>
        /// <param name="pBlockType">Indicates if this call must read the type of the PRC structure in the reader.</param>
        /// <returns>The deserialized data structure.</returns>
        internal static PRCCurveBlend02Boundary Read(PRCReader pReader, PRCTopoContext pTopoContext, bool pBlockType = true)
        {
            // When the caller has already consumed the type tag, pBlockType is false and no check
            // is made; otherwise a mismatched tag returns null before anything else is read, so
            // the stream position is left just past the tag.
            if (pBlockType && PRCConstants.TYPE_CRV_BLEND02BOUNDARY != pReader.ReadUnsignedInteger())
                return null;

            // Every field below is read in a fixed stream order; reordering, adding or skipping
            // any read shifts all following values and corrupts the rest of the curve and whatever
            // follows it.
            var crv = new PRCCurveBlend02Boundary();
            pReader.Indent("CurveBlend02Boundary");
            // The base curve data sits in the stream ahead of the blend-specific fields, so it
            // must be read first.
            crv.ReadBase(pReader);

            // The surface transformation is stored here without its own type tag, hence pBlockType
            // is false.
            crv.Transformation = PRCSurfaceTransformation.Read(pReader, pBlockType: false);
            crv.Parameterization = PRCParameterization.Read(pReader);

            // Only the pointer is kept here; unlike the intersection curve, the surface is not
            // resolved against the topology context at read time.
            crv.Blend02Surface = PRCPtrSurface.Read(pReader, pTopoContext);
            crv.Bound = pReader.ReadInteger("Bound");

            // The count is stored separately from the array; a count of zero yields an empty array
            // rather than null.
            crv.NumberOfCrossingPoints = pReader.ReadUnsignedInteger("NumberOfCrossingPoints");
            var crossingPoints = new List<BBVector3>();
            // The loop is bounded by the stored count, so a corrupt count reads that many points
            // past the real data.
            for (int i = 0; i < crv.NumberOfCrossingPoints; i++)
            {
                crossingPoints.Add(pReader.ReadPoint3D());
            }
            crv.CrossingPoints = crossingPoints.ToArray();

            crv.ChordError = pReader.ReadDouble("ChordError");
            crv.AngleError = pReader.ReadDouble("AngleError");

            // The bounding surface pointer follows the two tolerances and comes before the three
            // orientation flags.
            crv.BoundSurface = PRCPtrSurface.Read(pReader, pTopoContext);
            crv.BoundSurfaceSense = pReader.ReadBoolean("BoundSurfaceSense");
            crv.IntersectionOrder = pReader.ReadBoolean("IntersectionOrder");
            crv.IntersectionCurveSense = pReader.ReadBoolean("IntersectionCurveSense");
            crv.BaseParameter = pReader.ReadDouble("BaseParameter");
            crv.BaseScale = pReader.ReadDouble("BaseScale");

            // Each limit is a point followed by its limit type, first for the start and then for
            // the end.
            crv.StartingLimitPoint = pReader.ReadPoint3D("StartingLimitPoint");
            crv.StartingLimitType = pReader.ReadUnsignedInteger("StartingLimitType");

            crv.EndingLimitPoint = pReader.ReadPoint3D("EndingLimitPoint");
            crv.EndingLimitType = pReader.ReadUnsignedInteger("EndingLimitType");

            // Dedent must pair with the Indent above; the early null return happens before Indent,
            // so no Dedent is needed there.
            pReader.Dedent("CurveBlend02Boundary");

            return crv;
        }
    }
}
