/*
 * Meshes a sphere, or a trimmed piece of one, through the MeshBuilder base, with U as longitude
 * phi and V as latitude theta from -π/2 at the south pole to π/2 at the north; every constructor
 * sets LengthV to π. ConvertFromUV and ConvertToUV translate between that parameter space and
 * positions around m_center at m_radius, with the poles always on the world Z axis through
 * m_center. GetNormal gives the radial direction, negated when normals face inward. Boundary edges
 * are filled from sampled latitude circles (constant V) or half meridians (constant U). Interior
 * points come from one sampled meridian passed through the base Filter. The poles, where a whole U
 * range collapses to one point, get extra handling in FillEdge_AlongU, VertexIsOnCollapsedEdge and
 * the degenerate-segment hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using System.Diagnostics;
using Mirilix.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.Meshing.ParameterizedLoops.TrimCurves;
using Mirilix.NORTEVEX.PRC.Types.Context;
using Mirilix.NORTEVEX.PRC.Writer;

namespace Mirilix.NORTEVEX.Meshing
{
    public class SphereBuilder : MeshBuilder
    {
        public static Stopwatch timer = new Stopwatch();
        public static int BuildCount = 0;

        #region Members

        private double m_radius;
        /// <summary>
        /// Only a translation: every circle and pole below is built on the world axes shifted to
        /// this point, with no rotation applied.
        /// </summary>
        private BBVector3 m_center;

        #endregion
        #region Properties

        /// <summary>
        /// V never goes below the south pole latitude -π/2, and with LengthV = π it reaches the
        /// north pole at π/2.
        /// </summary>
        public override double UnperiodicMinV
        {
            get { return -Math.PI / 2.0; }
        }

        #endregion
        #region Constructor

        public SphereBuilder(BBVector3 pCenter, double pRadius, double pTolerance,
            bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, false, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pTolerance)
        {
            m_center = pCenter;
            m_radius = pRadius;
            LengthV = Math.PI;
        }

        /// <summary>
        /// The center is the zero vector passed through the sphere surface's Transform, while the
        /// radius comes from pRadius rather than from the surface; the tolerance given to the base
        /// is a tenth of the face tolerance, e.g. 0.01 becomes 0.001.
        /// </summary>
        public SphereBuilder(double pRadius, PRCTopoFace pTrimmingFace,
            bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pTrimmingFace.Tolerance / 10.0d)
        {
            var surface = pTrimmingFace.Surface as PRCSurfaceSphere;

            m_radius = pRadius;
            m_center = surface.Transform.TransformVector(BBVector3.Zero);
            LengthV = Math.PI;
        }

        /// <summary>
        /// Center, radius, normal orientation, loop order and tolerance are all read from the
        /// analytic sphere and its shell context.
        /// </summary>
        public SphereBuilder(PRCAnaSphere pSphere)
            : base(true, false, false, pSphere.Boundary.OrientationSurfaceWithShell, pSphere.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pSphere.Shell.CyrariaData.Context.Tolerance)
        {
            m_center = pSphere.Center.Position;
            m_radius = pSphere.Radius;
            LengthV = Math.PI;
        }

        #endregion
        #region Mandatory IBoundedMeshGenerator implementations

        /// <summary>
        /// Fills an edge at constant latitude, taken from the start point's V, by sampling the
        /// whole latitude circle and handing the samples, the edge's U range [minU, maxU] and that
        /// latitude to InsertPointList_AlongU.
        /// </summary>
        public override void FillEdge_AlongU(ParameterizedLoops.EdgeSegment pEdge, bool pIncreasingValues)
        {
            var start = m_oLoopSet.Points[pEdge.First.Value];
            var end = m_oLoopSet.Points[pEdge.Last.Value];
            double theta = start.UV.Y;

            // An edge at either pole has collapsed to a single point, so no samples are added.
            // Both ends get the axis normal, +Z at the north pole and -Z at the south, negated
            // when normals face inward.
            if (FloatUtil.Equals(Math.Abs(theta), Math.PI / 2.0d))
            {
                start.Normal = new BBVector3(0d, 0d, (OutwardFacingNormals ? 1 : -1) * theta / Math.Abs(theta));
                end.Normal = new BBVector3(0d, 0d, (OutwardFacingNormals ? 1 : -1) * theta / Math.Abs(theta));
                return;
            }

            double minU = Math.Min(start.UV.X, end.UV.X);
            double maxU = Math.Max(start.UV.X, end.UV.X);

            BBVector3 normal = new BBVector3(0.0d, 0.0d, 1.0d);
            // The latitude circle for theta. Example: theta = 0 gives center m_center and radius
            // m_radius * cos(0) = m_radius.
            BBVector3 center = m_center + normal * m_radius * Math.Sin(theta);
            BBVector3 xDir = new BBVector3(1.0d, 0.0d, 0.0d) * (m_radius * Math.Cos(theta));

            // Flipping the axis reverses the circle's orientation for edges traversed with
            // decreasing U; it must come after center, which uses normal as +Z, or the circle
            // would move to latitude -theta.
            if (!pIncreasingValues)
                normal = -normal;

            PRCCompressedCircle circle = PRCCompressedCircle.CreateFullCircle(center, xDir, normal, m_fTolerance);
            List<BBVector3> points = circle.SamplePoints(m_fTolerance, false);
            List<PositionNormalUV> convertedPoints = m_oLoopSet.ConvertPoints(points, false, new BBVector2(minU, 0.0d));

            pEdge.InsertPointList_AlongU(convertedPoints, pIncreasingValues, minU, maxU, theta);
        }
        /// <summary>
        /// Fills an edge at constant longitude phi, taken from the start point's U, with a sampled
        /// half meridian from pole to pole in the plane through the Z axis and the direction at
        /// phi. Example: phi = 0 gives plane normal (0, 1, 0) and xDir = m_center + (m_radius, 0,
        /// 0).
        /// </summary>
        public override void FillEdge_AlongV(ParameterizedLoops.EdgeSegment pEdge, bool pIncreasingValues)
        {
            var start = m_oLoopSet.Points[pEdge.First.Value];
            var end = m_oLoopSet.Points[pEdge.Last.Value];

            double phi = start.UV.X;
            double minV = Math.Min(start.UV.Y, end.UV.Y);
            double maxV = Math.Max(start.UV.Y, end.UV.Y);

            BBVector3 normal = BBVector3.Rotate(new BBVector3(0d, 1d, 0d), new BBVector3(0d, 0d, 1d), phi);
            BBVector3 center = m_center;
            BBVector3 xDir = center + BBVector3.Rotate(new BBVector3(1d, 0d, 0d) * m_radius, new BBVector3(0d, 0d, 1d), phi);
            BBVector3 beginning = center + new BBVector3(0d, 0d, -m_radius);
            BBVector3 middle = center + new BBVector3(0d, 0d, m_radius);

            // For decreasing V the poles swap and the plane normal flips, so the half circle runs
            // from the north pole down to the south pole.
            if (!pIncreasingValues)
            {
                BBVector3 swap = beginning;
                beginning = middle;
                middle = swap;
                normal = -normal;
            }
            PRCCompressedCircle circle = PRCCompressedCircle.CreateHalfCircle(center, beginning, middle, normal, xDir, m_fTolerance);
            List<BBVector3> points = circle.SamplePoints(m_fTolerance, false);
            List<PositionNormalUV> convertedPoints = m_oLoopSet.ConvertPoints(points, false, BBVector2.Zero);

            pEdge.InsertPointList_AlongV(convertedPoints, pIncreasingValues, minV, maxV, phi);
        }
        /// <summary>
        /// Samples the half meridian from the north to the south pole through m_center + (0,
        /// m_radius, 0), converts the samples with the flag true (the edge samplers pass false),
        /// sorts them by increasing V and returns what Filter makes of them against the loops and
        /// existing points.
        /// </summary>
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            PRCCompressedCircle circle = PRCCompressedCircle.CreateHalfCircle(m_center, m_center + new BBVector3(0.0d, 0.0d, m_radius), m_center - new BBVector3(0.0d, 0.0d, m_radius), new BBVector3(1d, 0d, 0d), m_center + new BBVector3(0d, m_radius, 0d), m_fTolerance);
            List<BBVector3> points = circle.SamplePoints(m_fTolerance, false);
            List<PositionNormalUV> convertedPoints = m_oLoopSet.ConvertPoints(points, true, BBVector2.Zero);
            convertedPoints.Sort(new PNUVSorter_IncreasingV());

            return Filter(convertedPoints, pIndexLoops, pTotalPoints);
        }

        #endregion
        #region Private Methods

        private PositionNormalUV CreateIntPoint(BBVector2 pUV)
        {
            var point = new PositionNormalUV(MeshInfo);
            point.UV = pUV;
            point.Position = ConvertFromUV(pUV);
            var pointAdjust = point.Position - m_center;
            pointAdjust.Normalize();
            point.Normal = OutwardFacingNormals ? pointAdjust : -pointAdjust;
            return point;
        }

        #endregion
        #region Public Coordinate Methods

        /// <summary>
        /// U is brought into [0, 2π) by adding 2π before the modulo, which holds for any U from -2π
        /// upward, e.g. U = -π/2 gives 3π/2. Example: UV (0, 0) gives m_center + (m_radius, 0, 0).
        /// </summary>
        public override BBVector3 ConvertFromUV(BBVector2 pPoint)
        {
            double theta = pPoint.Y;
            double phi = (pPoint.X + MeshBuilder.TwoPI) % MeshBuilder.TwoPI;

            BBVector3 retval = m_center +
                new BBVector3(m_radius * Math.Cos(theta) * Math.Cos(phi),
                    m_radius * Math.Cos(theta) * Math.Sin(phi),
                    m_radius * Math.Sin(theta));

            return retval;
        }
        /// <summary>
        /// Inverts ConvertFromUV: the normal is the unit radial vector, negated for inward normals,
        /// and U comes from atan(Y/X) shifted by π when X is negative, so U lies in (-π/2, 3π/2];
        /// e.g. vector (1, -1, 0) gives -π/4 while (-1, -1, 0) gives 5π/4.
        /// </summary>
        public override PositionNormalUV ConvertToUV(BBVector3 pPosition)
        {
            PositionNormalUV retval = new PositionNormalUV(MeshInfo);
            retval.Position = pPosition;
            BBVector3 vector = retval.Position - m_center;
            BBVector3 normal = OutwardFacingNormals ? vector : -vector;
            normal.Normalize();
            retval.Normal = normal;

            double phi;

            if (FloatUtil.Equals(vector.X, 0d))
            {
                // A point on the Z axis has no defined longitude, so it is placed at a pole with U
                // = 0, north unless Z is negative; m_center itself also lands on the north pole.
                if (FloatUtil.Equals(vector.Y, 0d))
                {
                    retval.UV = new BBVector2(0d, Math.PI / 2.0d);
                    if (vector.Z < 0d)
                        retval.UV.Y = -retval.UV.Y;

                    return retval;
                }
                else if (vector.Y > 0d)
                {
                    phi = Math.PI / 2.0d;
                }
                else
                {
                    phi = 3.0d * Math.PI / 2.0d;
                }
            }
            else
            {
                phi = Math.Atan(vector.Y / vector.X);

                if (vector.X < 0d)
                    phi += Math.PI;
            }

            // Asin returns NaN when |Z| exceeds m_radius, for instance by rounding at a pole, so
            // theta is then clamped to the pole on the side of Z.
            double theta = Math.Asin(vector.Z / m_radius);

            if (double.IsNaN(theta))
            {
                theta = vector.Z > 0d ? Math.PI / 2.0d : -Math.PI / 2.0d;
            }

            retval.UV = new BBVector2(phi, theta);
            return retval;
        }

        #endregion
        #region Normal Calculation

        public override BBVector3 GetNormal(BBVector3 pPosition)
        {
            var normal = pPosition - m_center;
            normal.Normalize();

            if (!OutwardFacingNormals)
                return -normal;
            return normal;
        }
        /// <summary>
        /// Builds the normal by rotations instead of from ConvertFromUV: +Z is tilted about -Y by V
        /// - π/2, then turned about Z by U, so at V = π/2 the first rotation is zero and the result
        /// is +Z for every U.
        /// </summary>
        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            BBVector3 normal = new BBVector3(0d, 0d, 1d);

            normal = BBVector3.Rotate(normal, new BBVector3(0d, -1d, 0d), pUV.Y - Math.PI / 2d);
            normal = BBVector3.Rotate(normal, new BBVector3(0d, 0d, 1d), pUV.X);

            if (!OutwardFacingNormals)
            {
                return -normal;
            }
            return normal;
        }

        #endregion

        /// <summary>
        /// True only for vertices at latitude ±π/2, where every U value maps to the same pole
        /// point.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return FloatUtil.Equals(Math.Abs(pnuv.UV.Y), Math.PI / 2.0d);
        }

        /// <summary>
        /// Moves the U of the degenerate segment's last point to the middle of the loop set's U
        /// range, e.g. MinU 0 and MaxU 2π give π.
        /// </summary>
        internal override void PreProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            ParameterizedLoopSet loopSet = segmentNode.Value.Loop.LoopSet;
            loopSet.Points[segmentNode.Value.Last.Value].UV.X = (loopSet.MinU + loopSet.MaxU) / 2.0d;
        }
        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            //  Insert Extra Vertex to prevent significant use of lower-poled part of sphere.
            DegenerateSegment segment = segmentNode.Value as DegenerateSegment;
            // The pole vertex takes the previous point's U, and a vertex built from it takes the
            // next point's U and is added to the loop set and the segment. Example: neighbours at
            // U 1.0 and 2.5 give the pole U 1.0 and the added vertex U 2.5.
            ParameterizedLoop.LoopIterator iter = segment.GetIterator();

            m_oLoopSet.Points[iter.Value.Value].UV.X = m_oLoopSet.Points[iter.Previous.Value].UV.X;
            var extraVertex = new PositionNormalUV(m_oLoopSet.Points[iter.Value.Value]);
            extraVertex.UV.X = m_oLoopSet.Points[iter.Next.Value].UV.X;
            segment.AddVertex(m_oLoopSet.AddVertex(extraVertex), m_oLoopSet.Points);
        }

        /// <summary>
        /// Picks the pole on a's side of the equator as center (the south pole when a.Position.Z
        /// equals m_center.Z), with a normal along that pole's outward axis, negated for inward
        /// normals. It returns true when a and b, seen from that pole, are more than 90 degrees
        /// apart, meaning their offset vectors have a dot product below -1e-10. The hemisphere of b
        /// is not checked.
        /// </summary>
        internal bool CircularSegment(PositionNormalUV a, PositionNormalUV b, out BBVector3 center, out BBVector3 normal)
        {
            if (a.Position.Z > m_center.Z)
            {
                center = m_center + new BBVector3(0d, 0d, m_radius);
                normal = OutwardFacingNormals ? new BBVector3(0d, 0d, 1d) : new BBVector3(0d, 0d, -1d);
            }
            else
            {
                center = m_center - new BBVector3(0d, 0d, m_radius);
                normal = OutwardFacingNormals ? new BBVector3(0d, 0d, -1d) : new BBVector3(0d, 0d, 1d);
            }

            BBVector3 origin = a.Position - center;
            BBVector3 oppositePosition = b.Position - center;
            return BBVector3.Dot(origin, oppositePosition) < -0.0000000001;
        }
    }
}
