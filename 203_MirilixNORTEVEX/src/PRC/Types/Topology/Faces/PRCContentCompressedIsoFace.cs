/*
 * Reads one compressed four-sided face on an iso support surface (plane, cylinder, cone or torus)
 * from a PRC stream, and later returns its boundary as a closed point or index loop. psParseFrom
 * reads the first two trim curves and orients them into a chain. It takes a surface normal from
 * PSPlaneNormalFromOut to set the loop direction, and records the resulting layout in
 * pPISetReversed. The third and fourth curves are then either looked up by index in TopoBodyData
 * or built by psGetCurve and psGetCurveOther from the first two curves and
 * CommonThirdFourthVertex, and built ones are registered through AddIsoCurve. The builders depend
 * on mod_dLocalTolerance, the first two curves, pPISetReversed and the shared vertex, so those
 * must be set first. The GetPoints overloads walk the four curves in an order chosen by
 * pPISetReversed.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Logging;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Value type.
    /// </summary>
    public class PRCContentCompressedIsoFace : APRCContentCompressedFace
    {
        /// <summary>
        /// Orientation between the loop and the support surface. Must be false. Reference value.
        /// </summary>
        public bool OrientationLoopWithSurface { get; private set; }

        /// <summary>
        /// The curve with index 0
        /// </summary>
        public APRCCompressedCurve FirstTrimCurve { get; private set; }
        /// <summary>
        /// The curve with index 1
        /// </summary>
        public APRCCompressedCurve SecondTrimCurve { get; private set; }
        /// <summary>
        /// The curve with index 2
        /// </summary>
        public APRCCompressedCurve ThirdTrimCurve { get; private set; }
        /// <summary>
        /// The curve with index 3
        /// </summary>
        public APRCCompressedCurve FourthTrimCurve { get; private set; }
        /// <summary>
        /// The index of the curve referenced as ThirdTrimCurve
        /// </summary>
        public uint? ThirdTrimCurveIndex { get; private set; }
        /// <summary>
        /// The index of the curve referenced as FourthTrimCurve
        /// </summary>
        public uint? FourthTrimCurveIndex { get; private set; }

        /// <summary>
        /// Corner where the third and fourth trim curves meet. It is read from the stream when both
        /// curves are synthesized, or taken from an endpoint of the one curve that was read by
        /// index. It stays null when both curves come by index. psGetCurve and psGetCurveOther cast
        /// it to a non-null value in most branches, and psParseFrom assigns it before every call to
        /// them.
        /// </summary>
        public BBVector3? CommonThirdFourthVertex { get; private set; }

        /// <summary>
        /// Initializes an instance of the <see cref="PRCContentCompressedIsoFace"/> class
        /// with default values.
        /// </summary>
        public PRCContentCompressedIsoFace()
        {
            this.OrientationLoopWithSurface = false;
            this.FirstTrimCurve = null;
            this.SecondTrimCurve = null;
            this.ThirdTrimCurveIndex = null;
            this.FourthTrimCurveIndex = null;
            this.CommonThirdFourthVertex = null;
        }

        /// <summary>
        /// Copy of the body tolerance, set at the start of psParseFrom. The torus builders and the
        /// circle constructors in the helpers use it, so a face made only with the public
        /// constructor carries 0 here.
        /// </summary>
        private double mod_dLocalTolerance;

        /// <summary>
        /// Static counter shared by every instance. It is incremented once per parse and used only
        /// in the indentation label of the reader log.
        /// </summary>
        public static int m_iReadCount;
        /// <summary>
        /// Stream order: the two orientation booleans, the first curve, the second curve, the third
        /// flag and an optional third index, then the fourth flag. After that comes either a
        /// compressed vertex (both flags true), a fourth index (fourth flag false), or nothing
        /// (only the fourth flag true). sup is the support face, and its Type selects how normals
        /// and missing curves are computed. objectOrientation is forwarded to the curve builders,
        /// where on a torus it decides which of the first two circles is treated as the major one.
        /// </summary>
        internal static PRCContentCompressedIsoFace psParseFrom(
            PRCReader pReader, TopoBodyData pBodyData, APRCCompressedFace sup, bool objectOrientation = true)
        {
            pReader.Indent("ContentCompressedIsoFace " + (++m_iReadCount));
            PRCContentCompressedIsoFace t = new PRCContentCompressedIsoFace();
            // Must be set before psGetCurve and psGetCurveOther run below, because they build
            // circles and tori with this tolerance.
            t.mod_dLocalTolerance = pBodyData.Tolerance;
            t.OrientationSurfaceWithShell = pReader.ReadBoolean("OrientationSurfaceWithShell");
            t.OrientationLoopWithSurface = pReader.ReadBoolean("OrientationLoopWithSurface");

            // Every endpoint match below goes through this comparer, so points closer than the
            // body tolerance count as the same corner.
            BBVector3.BBVector3ToleranceComparer comparer = new BBVector3.BBVector3ToleranceComparer(pBodyData.Tolerance);

            bool surfaceFlip = t.OrientationLoopWithSurface;
            // The value handed to both curve parsers is false whatever OrientationLoopWithSurface
            // was read as.
            surfaceFlip = false;

            t.FirstTrimCurve = PRCRefOrCompressedCurve.ParseFrom(pReader, pBodyData, surfaceFlip).Curve;
            t.SecondTrimCurve = PRCRefOrCompressedCurve.ParseFrom(pReader, pBodyData, surfaceFlip).Curve;

            // Chains the first two curves so the first ends where the second starts. With first
            // A→B and second C→B, the second becomes B→C. With first B→A and second B→C, the first
            // becomes A→B. If neither pair of endpoints matches, both curves stay as read.
            if (comparer.Equals(t.FirstTrimCurve.End, t.SecondTrimCurve.End))
            {
                pReader.WriteString("reversed second");
                t.SecondTrimCurve = t.SecondTrimCurve.GetReversedClone();
            }
            else if (comparer.Equals(t.FirstTrimCurve.Start, t.SecondTrimCurve.Start))
            {
                // Diagnostic only: writes the squared gap between the two start points next to the
                // tolerance.
                pReader.WriteString((t.FirstTrimCurve.Start - t.SecondTrimCurve.Start).LengthSquared() + " < " + pBodyData.Tolerance);
                pReader.WriteString("reversed first");
                t.FirstTrimCurve = t.FirstTrimCurve.GetReversedClone();
            }

            // Normal of the support surface at the joint between the first and second curves, used
            // for the turn test below.
            BBVector3 normal = t.PSPlaneNormalFromOut(sup, t.FirstTrimCurve.End);
            pReader.WriteString("normal: " + normal);
            BBVector3 firsttangent = t.FirstTrimCurve.GetEndTangent();
            pReader.WriteString("firsttangent: " + firsttangent);
            BBVector3 secondtangent = t.SecondTrimCurve.GetStartTangent();
            pReader.WriteString("secondtangent: " + secondtangent);
            // (t1 × n) · t2 is positive when the second curve leaves the joint on one side of the
            // first and negative on the other, so its sign gives the winding relative to the
            // surface normal.
            double dot = BBVector3.Dot(BBVector3.Cross(firsttangent, normal), secondtangent);

            pReader.WriteString("dot: " + dot);
            // With the flag false, both curves are reversed only when dot exceeds 1e-7. A
            // near-zero dot, such as a straight continuation, keeps the read direction. With the
            // flag true the test is inverted. Reversing each curve turns first A→B, second B→C
            // into B→A and C→B, so the joint moves to first.Start meeting second.End.
            if (t.OrientationLoopWithSurface ^ dot > 1e-7)
            {
                pReader.WriteString("reversed first two");
                t.FirstTrimCurve = t.FirstTrimCurve.GetReversedClone();
                t.SecondTrimCurve = t.SecondTrimCurve.GetReversedClone();
            }

            // pPISetReversed records which joint the first two curves share after the steps above.
            // When true, the loop is walked first, fourth, third, second. When false, it is walked
            // first, second, third, fourth. Every later endpoint choice depends on it.
            t.pPISetReversed = false;
            if (comparer.Equals(t.FirstTrimCurve.Start, t.SecondTrimCurve.End))
            {
                t.pPISetReversed = true;
            }

            // True means the third curve is built here. False means it already exists in the body
            // and is read as an index of ReferenceBitCount bits.
            bool pointIsCommon = pReader.ReadBoolean("ThirdTrimCurveNotYetSaved");
            {
                if (!pointIsCommon)
                {
                    uint count = pBodyData.ReferenceBitCount;
                    t.ThirdTrimCurveIndex = pReader.ReadUnsignedIntegerWithVariableBitNumber(count, "ThirdTrimCurveIndex");
                    // The nullable index was just assigned, so the cast always has a value.
                    t.ThirdTrimCurve = pBodyData.GetCurve((uint)t.ThirdTrimCurveIndex);
                    // The third curve is flipped when it shares an endpoint in the same role as
                    // the second curve. That way it continues from the second curve's free end
                    // instead of running back into it.
                    if (comparer.Equals(t.ThirdTrimCurve.End, t.SecondTrimCurve.End) || comparer.Equals(t.ThirdTrimCurve.Start, t.SecondTrimCurve.Start))
                    {
                        pReader.WriteString("reversed third curve");
                        t.ThirdTrimCurve = t.ThirdTrimCurve.GetReversedClone();
                    }

                    pReader.WriteString("3 Curve[" + t.ThirdTrimCurveIndex + "]: " + t.ThirdTrimCurve);
                }
            }

            bool otherPointIsCommon = pReader.ReadBoolean("FourthTrimCurveNotYetSaved");
            // Four cases follow. Both flags: read the shared corner and build both curves. Third
            // flag only: read the fourth by index, take the corner from it and build the third.
            // Fourth flag only: take the corner from the third and build the fourth. Neither: read
            // the fourth by index and leave the corner null.
            if (pointIsCommon && otherPointIsCommon)
            {
                t.CommonThirdFourthVertex = PRCCompressedVertex.ParseFrom(pReader, pBodyData).Position;

                if (t.FirstTrimCurve != null && t.SecondTrimCurve != null)
                {
                    // The built curve is marked as oriented with the surface. The body list
                    // receives a reversed clone in the reversed layout, while the face keeps the
                    // curve as built, and the returned position becomes the index.
                    t.ThirdTrimCurve = t.psGetCurve(sup.Type, objectOrientation);
                    t.ThirdTrimCurve.OrientationWithSurface = true;
                    int posIndex = pBodyData.AddIsoCurve(t.pPISetReversed ? t.ThirdTrimCurve.GetReversedClone() : t.ThirdTrimCurve);
                    t.ThirdTrimCurveIndex = (uint)posIndex;
                    pReader.WriteString("3 New Curve[" + posIndex + "]: " + t.ThirdTrimCurve);
                    // Built after the third curve, but it does not read ThirdTrimCurve; it derives
                    // from the first two curves and the shared corner.
                    t.FourthTrimCurve = t.psGetCurveOther(sup.Type, objectOrientation);
                    t.FourthTrimCurve.OrientationWithSurface = true;

                    posIndex = pBodyData.AddIsoCurve(t.pPISetReversed ? t.FourthTrimCurve.GetReversedClone() : t.FourthTrimCurve);
                    t.FourthTrimCurveIndex = (uint)posIndex;
                    pReader.WriteString("4 New Curve[" + posIndex + "]: " + t.FourthTrimCurve);
                }
            }
            else if (pointIsCommon)
            {
                uint count = pBodyData.ReferenceBitCount;
                t.FourthTrimCurveIndex = pReader.ReadUnsignedIntegerWithVariableBitNumber(count, "FourthTrimCurveIndex");
                t.FourthTrimCurve = pBodyData.GetCurve((uint)t.FourthTrimCurveIndex);
                // The fourth curve closes the loop against the first curve, so it is flipped when
                // it shares an endpoint in the same role as the first curve.
                if (comparer.Equals(t.FourthTrimCurve.End, t.FirstTrimCurve.End) || comparer.Equals(t.FourthTrimCurve.Start, t.FirstTrimCurve.Start))
                {
                    pReader.WriteString("reversed fourth curve");
                    t.FourthTrimCurve = t.FourthTrimCurve.GetReversedClone();
                }

                pReader.WriteString("4 Curve[" + t.FourthTrimCurveIndex + "]: " + t.FourthTrimCurve);

                // In the reversed layout the fourth curve runs from first.End to the corner, so
                // the corner is its end. In the normal layout it runs from the corner to
                // first.Start, so the corner is its start.
                if (t.pPISetReversed)
                {
                    t.CommonThirdFourthVertex = t.FourthTrimCurve.End;
                }
                else
                {
                    t.CommonThirdFourthVertex = t.FourthTrimCurve.Start;
                }

                // Built only after CommonThirdFourthVertex is set above, which psGetCurve needs in
                // most branches.
                t.ThirdTrimCurve = t.psGetCurve(sup.Type, objectOrientation);
                t.ThirdTrimCurve.OrientationWithSurface = true;

                int posIndex = pBodyData.AddIsoCurve(t.pPISetReversed ? t.ThirdTrimCurve.GetReversedClone() : t.ThirdTrimCurve);
                t.ThirdTrimCurveIndex = (uint)posIndex;
                pReader.WriteString("3 New Curve[" + posIndex + "]: " + t.ThirdTrimCurve);
            }
            else if (otherPointIsCommon)
            {
                // In the reversed layout the third curve runs from the corner to second.Start, so
                // the corner is its start. In the normal layout it runs from second.End to the
                // corner, so the corner is its end.
                if (t.pPISetReversed)
                {
                    t.CommonThirdFourthVertex = t.ThirdTrimCurve.Start;
                }
                else
                {
                    t.CommonThirdFourthVertex = t.ThirdTrimCurve.End;
                }
                t.FourthTrimCurve = t.psGetCurveOther(sup.Type, objectOrientation);
                t.FourthTrimCurve.OrientationWithSurface = true;
                int posIndex = pBodyData.AddIsoCurve(t.pPISetReversed ? t.FourthTrimCurve.GetReversedClone() : t.FourthTrimCurve);
                t.FourthTrimCurveIndex = (uint)posIndex;
                pReader.WriteString("4 New Curve[" + posIndex + "]: " + t.FourthTrimCurve);
            }
            else
            {
                // Both curves come from the body. Nothing is synthesized and
                // CommonThirdFourthVertex stays null.
                uint count = pBodyData.ReferenceBitCount;
                t.FourthTrimCurveIndex = pReader.ReadUnsignedIntegerWithVariableBitNumber(count, "FourthTrimCurveIndex");
                t.FourthTrimCurve = pBodyData.GetCurve((uint)t.FourthTrimCurveIndex);

                if (comparer.Equals(t.FourthTrimCurve.End, t.FirstTrimCurve.End) || comparer.Equals(t.FourthTrimCurve.Start, t.FirstTrimCurve.Start))
                {
                    pReader.WriteString("reversed fourth curve");
                    t.FourthTrimCurve = t.FourthTrimCurve.GetReversedClone();
                }

                pReader.WriteString("4 Curve[" + t.FourthTrimCurveIndex + "]: " + t.FourthTrimCurve);
            }

            pReader.Dedent("ContentCompressedIsoFace");
            return t;
        }

        /// <summary>
        /// Returns a surface normal at pos, chosen by the support type. A plane gives its stored
        /// normal. A cylinder or cone builds a surface object from the first trim curves. A torus
        /// rebuilds its axis and radii from the two circles. Any other type writes a console line
        /// and returns the unit X vector.
        /// </summary>
        private BBVector3 PSPlaneNormalFromOut(APRCCompressedFace pSup, BBVector3 pos)
        {

            if (pSup.Type == ((uint)EGeometry.ESurface.ESurfaceIso))
            {
                PRCIsoPlane p = (PRCIsoPlane)pSup;
                return p.Normal;
            }
            else if (pSup.Type == ((uint)EGeometry.ESurface.ESurfaceIsoCylinder))
            {
                PRCIsoCylinder cyl = (PRCIsoCylinder)pSup;

                PRCCompressedCircle loop;
                PRCCompressedLine normalVectCurve;
                // On a cylinder face, one of the first two curves is expected to be the circle
                // around the axis and the other the straight line along it. The line gives the
                // axis direction and the circle's center gives a point on the axis.
                if (this.FirstTrimCurve is PRCCompressedCircle)
                {
                    loop = (PRCCompressedCircle)this.FirstTrimCurve;
                    normalVectCurve = (PRCCompressedLine)this.SecondTrimCurve;
                }
                else if (this.SecondTrimCurve is PRCCompressedCircle)
                {
                    loop = (PRCCompressedCircle)this.SecondTrimCurve;
                    normalVectCurve = (PRCCompressedLine)this.FirstTrimCurve;
                }
                else
                {
                    // Without a circle, the normal is the cross product of the two chords, which
                    // points at right angles to both. For example, a first chord from (1,0,0) to
                    // (0,0,0) and a second from (0,0,0) to (0,1,0) give (1,0,0) × (0,1,0) =
                    // (0,0,1).
                    BBVector3 normalVect = BBVector3.Cross(this.FirstTrimCurve.Start - this.FirstTrimCurve.End, this.SecondTrimCurve.End - this.SecondTrimCurve.Start);
                    normalVect.Normalize();
                    return normalVect;
                }

                BBVector3 lineVect = normalVectCurve.End - normalVectCurve.Start;
                BBVector3 center = loop.Center;
                lineVect.Normalize();
                // No radius is passed. The builder gets only the axis direction, a point on the
                // axis and a fixed tolerance of 0.0001, and the normal then depends on pos.
                var cylindBuilder = new CylinderBuilder(lineVect, center, 0.0001f);

                return cylindBuilder.GetNormal(pos);
            }
            else if (pSup.Type == ((uint)EGeometry.ESurface.ESurfaceIsoCone))
            {
                PRCCompressedCircle circle;
                PRCCompressedLine line;

                // If the first curve is not a circle, the second must be, and the line is taken
                // from the third trim curve.
                if (this.FirstTrimCurve is PRCCompressedCircle)
                {
                    circle = (PRCCompressedCircle)this.FirstTrimCurve;
                    line = (PRCCompressedLine)this.SecondTrimCurve;
                }
                else
                {
                    circle = (PRCCompressedCircle)this.SecondTrimCurve;
                    line = (PRCCompressedLine)this.ThirdTrimCurve;
                }

                // Testing for cone
                BBVector3 axis = circle.Normal;
                BBVector3 centerPoint = circle.Center;

                // Need to init the ConeBuilder code with a list of loops. For normal vec, only first trim curve points will be in mesh
                List<List<BBVector3>> pointLoops = new List<List<BBVector3>>(1);
                List<BBVector3> loop = new List<BBVector3>(1);
                loop.Add(pos);
                pointLoops.Add(loop);
                var cBuilder = new ConeBuilder(
                    axis,
                    centerPoint,
                    pointLoops,
                    0.01f);

                return cBuilder.GetNormal(pos);
            }
            else if (pSup.Type == (uint)EGeometry.ESurface.ESurfaceIsoTorus)
            {
                PRCIsoTorus tor = (PRCIsoTorus)pSup;

                PRCCompressedCircle circ1 = (PRCCompressedCircle)this.FirstTrimCurve;
                PRCCompressedCircle circ2 = (PRCCompressedCircle)this.SecondTrimCurve;
                PRCCompressedCircle majorRadCirc;
                PRCCompressedCircle minorRadCirc;
                // Here the support torus itself says which of the first two circles is the major
                // one. psGetCurve and psGetCurveOther make the same choice from their
                // objectWithSurface argument instead.
                if (tor.FirstIsMajorRadius)
                {
                    majorRadCirc = circ1;
                    minorRadCirc = circ2;
                }
                else
                {
                    minorRadCirc = circ1;
                    majorRadCirc = circ2;
                }

                // Projects the minor circle's center onto the axis through the major circle. For
                // example, a major center at (0,0,0) with normal (0,0,1) and a minor center at
                // (5,0,2) give a dot of 2, an axis point of (0,0,2) and a distance of 5. That
                // distance is passed as the torus's major radius, and the length of the minor
                // circle's radius vector as its minor radius.
                BBVector3 theOtherPointOnAxis = majorRadCirc.Center + (majorRadCirc.Normal * BBVector3.Dot(majorRadCirc.Normal, minorRadCirc.Center - majorRadCirc.Center));
                double length = (minorRadCirc.Center - theOtherPointOnAxis).Length();

                TorusBuilder tb = new TorusBuilder(
                    theOtherPointOnAxis,
                    majorRadCirc.Normal,
                    length,
                    minorRadCirc.Radius.Length(),
                    mod_dLocalTolerance
                    );
                return tb.GetNormal(pos);
            }

            Console.WriteLine("..uh");
            return new BBVector3(1, 0, 0);
        }

        /// <summary>
        /// Concatenates the sampled points of the four curves in loop order, dropping the last
        /// point of each curve so a shared corner appears once. The loop is left open, because the
        /// dropped last point of the final curve equals the first point. A curve that returns an
        /// empty list makes RemoveAt or GetRange throw. All four curves must be non-null.
        /// </summary>
        public List<BBVector3> GetPoints()
        {
            List<BBVector3> vertices = new List<BBVector3>();

            if (this.pPISetReversed)
            {
                List<BBVector3> part;

                // The first curve comes first in both layouts. Its list is trimmed in place with
                // RemoveAt, while the others are copied through GetRange.
                part = this.FirstTrimCurve.GetPoints(false);
                part.RemoveAt(part.Count - 1);
                vertices.AddRange(part);

                // Reversed layout: after the first curve comes the fourth, which starts at
                // first.End, then the third, then the second, which ends at first.Start.
                part = this.FourthTrimCurve.GetPoints(false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.ThirdTrimCurve.GetPoints(false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.SecondTrimCurve.GetPoints(false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));
            }
            else
            {
                List<BBVector3> part;

                part = this.FirstTrimCurve.GetPoints(false);
                part.RemoveAt(part.Count - 1);
                vertices.AddRange(part);

                // Normal layout: first, second, third, fourth, so each curve starts where the
                // previous one ended.
                part = this.SecondTrimCurve.GetPoints(false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.ThirdTrimCurve.GetPoints(false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.FourthTrimCurve.GetPoints(false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));
            }

            return vertices;
        }

        /// <summary>
        /// Same walk and trimming as the point overload, but it collects vertex indices from
        /// MeshInformation, so shared corners are emitted once here as well.
        /// </summary>
        public List<int> GetPoints(MeshInformation pMeshInfo)
        {
            List<int> vertices = new List<int>();

            if (this.pPISetReversed)
            {
                List<int> part;

                part = this.FirstTrimCurve.GetPoints(pMeshInfo, false);
                part.RemoveAt(part.Count - 1);
                vertices.AddRange(part);

                part = this.FourthTrimCurve.GetPoints(pMeshInfo, false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.ThirdTrimCurve.GetPoints(pMeshInfo, false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.SecondTrimCurve.GetPoints(pMeshInfo, false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));
            }
            else
            {
                List<int> part;

                part = this.FirstTrimCurve.GetPoints(pMeshInfo, false);
                part.RemoveAt(part.Count - 1);
                vertices.AddRange(part);

                part = this.SecondTrimCurve.GetPoints(pMeshInfo, false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.ThirdTrimCurve.GetPoints(pMeshInfo, false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));

                part = this.FourthTrimCurve.GetPoints(pMeshInfo, false);
                vertices.AddRange(part.GetRange(0, part.Count - 1));
            }

            return vertices;
        }


        /// <summary>
        /// True when, after orientation, the first curve starts where the second ends. It is set
        /// only by psParseFrom and read by GetPoints and the curve builders.
        /// </summary>
        bool pPISetReversed = false;

        /// <summary>
        /// Builds the third trim curve, which joins the free end of the second curve to the shared
        /// corner. On a torus or cone it is a copy of the first circle moved to the far side of the
        /// face. On a cone whose circle is the second curve it is a straight line. For other types
        /// it is a reshaped clone of the first curve. pPIType is the support's type code.
        /// </summary>
        private APRCCompressedCurve psGetCurve(uint pPIType, bool objectWithSurface = false)
        {
            switch (pPIType)
            {
                case (uint)EGeometry.ESurface.ESurfaceIsoTorus:
                    PRCCompressedCircle fcurve = (PRCCompressedCircle)this.FirstTrimCurve;
                    PRCCompressedCircle scurve = (PRCCompressedCircle)this.SecondTrimCurve;

                    PRCCompressedCircle maj;
                    PRCCompressedCircle min;
                    // When objectWithSurface is true the first circle is treated as the major one,
                    // otherwise the second is. The axis point and radii are then computed as in
                    // PSPlaneNormalFromOut.
                    if (objectWithSurface)
                    {
                        maj = fcurve;
                        min = scurve;
                    }
                    else
                    {
                        min = fcurve;
                        maj = scurve;
                    }

                    BBVector3 theOtherPointOnAxis = maj.Center + (maj.Normal * BBVector3.Dot(maj.Normal, min.Center - maj.Center));
                    double length = (min.Center - theOtherPointOnAxis).Length();

                    TorusBuilder tb = new TorusBuilder(
                        theOtherPointOnAxis,
                        maj.Normal,
                        length,
                        min.Radius.Length(),
                        mod_dLocalTolerance
                        );

                    // Endpoints are mapped into torus UV space, so the step the second circle
                    // makes across the surface can be reused to shift the first circle.
                    PositionNormalUV start1 = tb.ConvertToUV(fcurve.Start);
                    PositionNormalUV end1 = tb.ConvertToUV(fcurve.End);
                    PositionNormalUV start2 = tb.ConvertToUV(scurve.Start);
                    PositionNormalUV end2 = tb.ConvertToUV(scurve.End);

                    BBVector2 changeVector;
                    BBVector3 targetStart, targetEnd;
                    // changeVector is the UV displacement along the second curve in the direction
                    // of loop travel. Normal layout: the third curve runs from second.End to the
                    // corner. If the corner is null, the far end is instead the first curve's
                    // start moved by changeVector and mapped back to 3D. The reversed layout
                    // mirrors this with first.End and second.Start.
                    if (!this.pPISetReversed)
                    {
                        changeVector = end2.UV - start2.UV;
                        targetStart = end2.Position;
                        targetEnd = this.CommonThirdFourthVertex ?? tb.ConvertFromUV(start1.UV + changeVector);
                    }
                    else
                    {
                        changeVector = start2.UV - end2.UV;
                        targetStart = this.CommonThirdFourthVertex ?? tb.ConvertFromUV(end1.UV + changeVector);
                        targetEnd = start2.Position;
                    }

                    bool largeAngle = fcurve.LargeAngle;
                    BBVector3 normal = maj.Normal;

                    BBVector3 center;

                    BBVector3? oneMoreCenterMaybe = null;

                    // With the first circle as major, the third circle keeps the first circle's
                    // radius. Its center is moved along the axis by the axial part of the second
                    // curve's chord, and its normal is flipped in the normal layout.
                    if (objectWithSurface)
                    {
                        if (!this.pPISetReversed)
                        {
                            normal = -maj.Normal;
                        }

                        if (this.pPISetReversed)
                        {
                            center = fcurve.Center + maj.Normal * BBVector3.Dot(maj.Normal, start2.Position - end2.Position);
                        }
                        else
                        {
                            center = fcurve.Center + maj.Normal * BBVector3.Dot(maj.Normal, end2.Position - start2.Position);
                        }

                        // A partial circle that is flagged as particular gets an extra point on
                        // the middle direction at the target radius. CreateHalfCircle uses it to
                        // fix which way round the arc goes.
                        if (fcurve.IsParticularCircle && !fcurve.IsFullCircle)
                        {
                            BBVector3 smallMiddleDir = (BBVector3)fcurve.MiddlePoint - fcurve.Center;
                            smallMiddleDir.Normalize();
                            oneMoreCenterMaybe = center + (smallMiddleDir * (targetStart - center).Length());
                        }
                    }
                    else
                    {
                        // With the second circle as major, the first circle's center, normal and
                        // middle point are each passed through RotationBetween about the major
                        // normal, with the U step changeVector.X.
                        center = theOtherPointOnAxis + BBVector3.RotationBetween(fcurve.Center - theOtherPointOnAxis, maj.Normal, changeVector.X);
                        normal = BBVector3.RotationBetween(fcurve.Normal, maj.Normal, changeVector.X);
                        if (this.pPISetReversed)
                        {
                            normal = -normal;
                        }

                        if (fcurve.IsParticularCircle && !fcurve.IsFullCircle)
                        {
                            oneMoreCenterMaybe = fcurve.Center + BBVector3.RotationBetween(((BBVector3)fcurve.MiddlePoint - fcurve.Center), maj.Normal, changeVector.X);
                        }
                    }

                    if (oneMoreCenterMaybe != null)
                    {
                        return PRCCompressedCircle.CreateHalfCircle(center, targetStart, targetEnd, normal, (BBVector3)oneMoreCenterMaybe, mod_dLocalTolerance);
                    }
                    else
                    {
                        return new PRCCompressedCircle(center, targetStart, targetEnd, largeAngle, mod_dLocalTolerance);
                    }

                case (uint)EGeometry.ESurface.ESurfaceIsoCone:

                    // First curve a circle and second a line: the third curve is a parallel circle
                    // at the other end of the line. Its center is moved along the circle normal by
                    // the line's axial length, and its normal is negated.
                    if (this.FirstTrimCurve is PRCCompressedCircle)
                    {
                        PRCCompressedCircle circ = (this.FirstTrimCurve as PRCCompressedCircle);
                        PRCCompressedLine second = (this.SecondTrimCurve as PRCCompressedLine);
                        BBVector3 start;
                        BBVector3 startperp;
                        BBVector3 plainP;
                        if (this.pPISetReversed)
                        {
                            // CommonThirdFourthVertex is cast here and below. psParseFrom has
                            // always assigned it before calling this method.
                            start = (BBVector3)this.CommonThirdFourthVertex;
                            startperp = this.SecondTrimCurve.Start;
                            double distToAdd = BBVector3.Dot(circ.Normal, second.Start - second.End);
                            plainP = circ.Center + (circ.Normal * distToAdd);
                        }
                        else
                        {
                            start = this.SecondTrimCurve.End;
                            startperp = (BBVector3)this.CommonThirdFourthVertex;
                            double distToAdd = BBVector3.Dot(circ.Normal, second.End - second.Start);
                            plainP = circ.Center + (circ.Normal * distToAdd);
                        }
                        if (circ.IsParticularCircle && !circ.IsFullCircle)
                        {
                            BBVector3 middle = (BBVector3)circ.MiddlePoint;
                            return PRCCompressedCircle.CreateHalfCircle(plainP, start, startperp, -circ.Normal, middle, mod_dLocalTolerance);
                        }
                        else
                        {
                            return new PRCCompressedCircle(plainP, -circ.Normal, start, startperp, circ.LargeAngle, mod_dLocalTolerance);
                        }
                    }
                    else if (this.SecondTrimCurve is PRCCompressedCircle)
                    {
                        // Second curve a circle: the first curve is then the generator line, so
                        // the third curve is a straight line between the second curve's free end
                        // and the corner.
                        if (this.pPISetReversed)
                        {
                            return new PRCCompressedLine((BBVector3)this.CommonThirdFourthVertex, this.SecondTrimCurve.Start);
                        }
                        else
                        {
                            return new PRCCompressedLine(this.SecondTrimCurve.End, (BBVector3)this.CommonThirdFourthVertex);
                        }
                    }
                    else
                    {
                        // A cone face needs a circle among its first two curves; otherwise a plain
                        // Exception is thrown.
                        throw new Exception("no circle in first 2 curves in isocone");
                    }

                default:
                    APRCCompressedCurve curve;
                    if (!this.pPISetReversed)
                    {
                        // The clone of the first curve starts at second.End and its end is set to
                        // the corner, so it lies opposite the first curve. In the reversed layout
                        // it runs from the corner to second.Start.
                        curve = FirstTrimCurve.GetInvertedCloneWithNewStartPosition(SecondTrimCurve.End);
                        curve.End = (BBVector3)this.CommonThirdFourthVertex;
                    }
                    else
                    {
                        curve = FirstTrimCurve.GetInvertedCloneWithNewStartPosition((BBVector3)this.CommonThirdFourthVertex);
                        curve.End = SecondTrimCurve.Start;
                    }
                    return curve;
            }
        }

        /// <summary>
        /// Builds the fourth trim curve, which joins the shared corner to the first curve's free
        /// end and lies opposite the second curve. On a torus or cone it is a moved copy of the
        /// second circle. On a cone whose circle is the first curve it is a straight line. For
        /// other types it is a reshaped clone of the second curve.
        /// </summary>
        private APRCCompressedCurve psGetCurveOther(uint sup, bool objectWithSurface = false)
        {
            switch (sup)
            {
                case (uint)EGeometry.ESurface.ESurfaceIsoTorus:
                    #region Step 3 First curve
                    PRCCompressedCircle fcurve = (PRCCompressedCircle)this.FirstTrimCurve;
                    PRCCompressedCircle scurve = (PRCCompressedCircle)this.SecondTrimCurve;

                    PRCCompressedCircle maj;
                    PRCCompressedCircle min;
                    if (objectWithSurface)
                    {
                        maj = fcurve;
                        min = scurve;
                    }
                    else
                    {
                        min = fcurve;
                        maj = scurve;
                    }

                    BBVector3 theOtherPointOnAxis = maj.Center + (maj.Normal * BBVector3.Dot(maj.Normal, min.Center - maj.Center));
                    double length = (min.Center - theOtherPointOnAxis).Length();

                    TorusBuilder tb = new TorusBuilder(
                        theOtherPointOnAxis,
                        maj.Normal,
                        length,
                        min.Radius.Length(),
                        mod_dLocalTolerance
                        );
                    #endregion

                    // changeVector is the UV step along the first curve. The second circle is
                    // moved by this step to the opposite side of the face.
                    var p1 = tb.ConvertToUV(fcurve.Start);
                    var p2 = tb.ConvertToUV(fcurve.End);

                    BBVector2 changeVector;
                    BBVector3 targetScEnd, targetScStart;
                    // Reversed layout: the curve runs from first.End to the corner. Normal layout:
                    // from the corner to first.Start. The point named targetScEnd is always passed
                    // before targetScStart.
                    if (this.pPISetReversed)
                    {
                        changeVector = p1.UV - p2.UV;
                        targetScEnd = fcurve.End;
                        targetScStart = (BBVector3)this.CommonThirdFourthVertex;
                    }
                    else
                    {
                        changeVector = p2.UV - p1.UV;
                        targetScEnd = (BBVector3)this.CommonThirdFourthVertex;
                        targetScStart = fcurve.Start;
                    }

                    bool largeAngle = scurve.LargeAngle;
                    BBVector3 normal = maj.Normal;

                    BBVector3 center;

                    BBVector3? oneMoreCenterMaybe = null;
                    // With the first circle as major, the second circle is the minor one. Its
                    // center, normal and middle point are passed through RotationBetween about the
                    // major normal by the negated U step, and the normal is flipped in the
                    // reversed layout.
                    if (objectWithSurface)
                    {
                        center = theOtherPointOnAxis + BBVector3.RotationBetween(scurve.Center - theOtherPointOnAxis, maj.Normal, -changeVector.X);
                        normal = BBVector3.RotationBetween(scurve.Normal, maj.Normal, -changeVector.X);
                        if (this.pPISetReversed)
                        {
                            normal = -normal;
                        }
                        if (scurve.IsParticularCircle && !scurve.IsFullCircle)
                        {
                            oneMoreCenterMaybe = scurve.Center + BBVector3.RotationBetween(((BBVector3)scurve.MiddlePoint - scurve.Center), maj.Normal, -changeVector.X);
                        }
                    }
                    else
                    {
                        // With the second circle as major, its center is moved along the axis by
                        // the axial part of the first curve's chord. The direction of that chord
                        // and the sign of the normal depend on the layout.
                        if (this.pPISetReversed)
                        {
                            center = scurve.Center + maj.Normal * BBVector3.Dot(maj.Normal, p2.Position - p1.Position);
                        }
                        else
                        {
                            normal = -normal;
                            center = scurve.Center + maj.Normal * BBVector3.Dot(maj.Normal, p1.Position - p2.Position);
                        }

                        if (scurve.IsParticularCircle && !scurve.IsFullCircle)
                        {
                            // The extra point lies at the distance from the new center to the
                            // corner end, toward the circle's middle point, so CreateHalfCircle
                            // can tell which arc is meant.
                            BBVector3 smallMiddleDir = (BBVector3)scurve.MiddlePoint - scurve.Center;
                            smallMiddleDir.Normalize();
                            oneMoreCenterMaybe = center + (smallMiddleDir * (targetScEnd - center).Length());
                        }
                    }

                    if (oneMoreCenterMaybe != null)
                    {
                        return PRCCompressedCircle.CreateHalfCircle(center, targetScEnd, targetScStart, normal, (BBVector3)oneMoreCenterMaybe, mod_dLocalTolerance);
                    }
                    else
                    {
                        return new PRCCompressedCircle(center, targetScEnd, targetScStart, largeAngle, mod_dLocalTolerance);
                    }



                case (uint)EGeometry.ESurface.ESurfaceIsoCone:
                    // First curve a circle: the second is then the generator line, so the fourth
                    // curve is the straight line that closes the loop back to the first curve.
                    if (this.FirstTrimCurve is PRCCompressedCircle)
                    {
                        if (this.pPISetReversed)
                        {
                            return new PRCCompressedLine(this.FirstTrimCurve.End, (BBVector3)this.CommonThirdFourthVertex);
                        }
                        else
                        {
                            return new PRCCompressedLine((BBVector3)this.CommonThirdFourthVertex, this.FirstTrimCurve.Start);
                        }
                    }
                    else if (this.SecondTrimCurve is PRCCompressedCircle)
                    {
                        // Second curve a circle: the fourth curve is a parallel circle at the
                        // other end of the first line. Its center is moved by the line's length
                        // along the circle normal, and the circle normal is reversed.
                        PRCCompressedCircle circ = (this.SecondTrimCurve as PRCCompressedCircle);
                        PRCCompressedLine firstLine = (this.FirstTrimCurve as PRCCompressedLine);

                        BBVector3 start;
                        BBVector3 startperp;
                        BBVector3 plainP;
                        if (this.pPISetReversed)
                        {
                            start = this.FirstTrimCurve.End;
                            startperp = (BBVector3)this.CommonThirdFourthVertex;
                            double dot = BBVector3.Dot(circ.Normal, firstLine.End - firstLine.Start);
                            plainP = circ.Center + (circ.Normal * dot);
                        }
                        else
                        {
                            start = (BBVector3)this.CommonThirdFourthVertex;
                            startperp = this.FirstTrimCurve.Start;
                            double dot = BBVector3.Dot(circ.Normal, firstLine.Start - firstLine.End);
                            plainP = circ.Center + (circ.Normal * dot);
                        }

                        if (circ.IsParticularCircle && !circ.IsFullCircle)
                        {
                            BBVector3 middle = (BBVector3)circ.MiddlePoint;
                            return PRCCompressedCircle.CreateHalfCircle(plainP, start, startperp, -circ.Normal, middle, mod_dLocalTolerance);
                        }
                        else
                        {
                            return new PRCCompressedCircle(plainP, -circ.Normal, start, startperp, circ.LargeAngle, mod_dLocalTolerance);
                        }
                    }
                    else
                    {
                        throw new Exception("no circle in first 2 curves in isocone");
                    }

                default:
                    APRCCompressedCurve curve;
                    if (this.pPISetReversed)
                    {
                        // Reversed layout: a clone of the second curve starts at first.End and
                        // ends at the corner. Normal layout: it starts at the corner and ends at
                        // first.Start, which closes the loop.
                        curve = SecondTrimCurve.GetInvertedCloneWithNewStartPosition(FirstTrimCurve.End);
                        curve.End = (BBVector3)this.CommonThirdFourthVertex;
                    }
                    else
                    {
                        curve = SecondTrimCurve.GetInvertedCloneWithNewStartPosition((BBVector3)this.CommonThirdFourthVertex);
                        curve.End = FirstTrimCurve.Start;
                    }
                    return curve;
            }
        }
    }
}
