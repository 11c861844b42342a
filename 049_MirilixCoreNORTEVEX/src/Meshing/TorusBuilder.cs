using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UVVector = Mirilix.Core.NORTEVEX.BBVector2;
using BBVector3 = Mirilix.Core.NORTEVEX.BBVector3;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
namespace Mirilix.Core.NORTEVEX.Meshing
{
    /// <summary>
    /// Meshes a torus whose u angle runs around the axis m_oNormal and whose v angle runs around
    /// the tube; both periods are 2*pi and the mesher runs in torus flip mode so both directions
    /// wrap.
    /// </summary>
    public class TorusBuilder : MeshBuilder
    {
        /// <summary>
        /// Shared by every instance and every thread; it adds up time over all builds and is never
        /// reset here.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        public static int BuildCount = 0;
        private BBVector3 m_oCenter;
        private BBVector3 m_oMajorRadius;
        private BBVector3 m_oMinorRadius;
        private double m_fMajorRadius;
        private double m_fMinorRadius;
        private BBVector3 m_oNormal;
        public List<BBVector3> interiorCircle;
        public List<BBVector3> closingCircle;
        public TorusBuilder(BBVector3 pCenter, BBVector3 pNormal, double pMajorRadius, double pMinorRadius, double pTolerance,
            bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, true, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE,
                  pTolerance)
        {
            m_oCenter = pCenter;
            m_oNormal = pNormal;
            m_oNormal.Normalize();
            m_fMajorRadius = pMajorRadius;
            m_fMinorRadius = pMinorRadius;
            // Any unit vector perpendicular to the axis will do as the u = 0 direction; crossing
            // with the x axis gives zero only when the normal lies along x, so y is tried next.
            m_oMajorRadius = BBVector3.Cross(m_oNormal, new BBVector3(1, 0, 0));
            if (m_oMajorRadius.LengthSquared() == 0)
                m_oMajorRadius = BBVector3.Cross(m_oNormal, new BBVector3(0, 1, 0));
            m_oMajorRadius.Normalize();
            // The minor reference direction is the axis itself, so v = 0 sits on the top of the
            // tube, where the offset is +normal * minor radius.
            m_oMinorRadius = m_oNormal;
        }
        public TorusBuilder(BBVector3 pCenter, BBVector3 pMajorRadius, BBVector3 pMinorRadius, double pTolerance,
            bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, true, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE,
                  pTolerance)
        {
            // The radii are compared by direction: a cosine above 1 - 1e-5 counts as colinear.
            if (Math.Abs(BBVector3.Dot(pMajorRadius.Normalized(), pMinorRadius.Normalized())) > 1 - 1e-5)
                throw new Exception("can't make torus because radii are colinear");
            m_oCenter = pCenter;
            m_oMajorRadius = pMajorRadius;
            m_oMinorRadius = pMinorRadius;
            m_fMajorRadius = pMajorRadius.Length();
            m_fMinorRadius = pMinorRadius.Length();
            m_oMajorRadius.Normalize();
            m_oMinorRadius.Normalize();
            // Crossing twice takes out whatever part of the minor direction lies along the major
            // one, so the normal comes out perpendicular to the major radius even if the inputs
            // are not orthogonal.
            BBVector3 odd = BBVector3.Cross(m_oMinorRadius, m_oMajorRadius);
            m_oNormal = BBVector3.Cross(m_oMajorRadius, odd);
            m_oNormal.Normalize();
        }
        public TorusBuilder(PRCAnaTorus pTorus) : base(true, true, false, pTorus.Boundary.OrientationSurfaceWithShell,
            pTorus.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE,
            pTorus.Shell.CyrariaData.Context.Tolerance)
        {
            m_oMajorRadius = pTorus.Xaxis;
            m_oMinorRadius = pTorus.Yaxis;
            m_fMajorRadius = m_oMajorRadius.Length();
            m_fMinorRadius = m_oMinorRadius.Length();
            m_oMajorRadius.Normalize();
            m_oMinorRadius.Normalize();
            m_oCenter = pTorus.Center.Position;
            // The order minor x major sets which way the axis points, and so the sense in which u
            // increases.
            m_oNormal = BBVector3.Cross(m_oMinorRadius, m_oMajorRadius);
            m_oNormal.Normalize();
        }
        public TorusBuilder(PRCIsoTorus pTorus) : base(true, true, 
            !pTorus.Boundary.OrientationLoopWithSurface,
            pTorus.Boundary.OrientationSurfaceWithShell,
            pTorus.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE,
            pTorus.Shell.CyrariaData.Context.Tolerance)
        {
            var boundary = pTorus.Boundary;
            var mainloop = boundary.FirstTrimCurve as PRCCompressedCircle;
            var sideloop = boundary.SecondTrimCurve as PRCCompressedCircle;
            // The trim circles are swapped when needed so that mainloop always holds the major
            // circle and sideloop the tube cross-section.
            if (!pTorus.FirstIsMajorRadius)
            {
                var tmp = sideloop;
                sideloop = mainloop;
                mainloop = tmp;
            }
            m_oNormal = mainloop.Normal;
            m_oNormal.Normalize();
            // Projects the side circle's center onto the main circle's axis line; the torus center
            // is the point on that line at the side circle's height.
            m_oCenter = mainloop.Center + mainloop.Normal * BBVector3.Dot(mainloop.Normal, sideloop.Center - mainloop.Center);
            // The major radius is the distance from the axis to the tube center; the minor radius
            // is the length of the side circle's radius vector.
            m_fMajorRadius = (sideloop.Center - m_oCenter).Length();
            m_fMinorRadius = sideloop.Radius.Length();
            m_oMajorRadius = BBVector3.Cross(m_oNormal, new BBVector3(1, 0, 0));
            if (m_oMajorRadius.LengthSquared() == 0)
                m_oMajorRadius = BBVector3.Cross(m_oNormal, new BBVector3(0, 1, 0));
            m_oMajorRadius.Normalize();
            m_oMinorRadius = m_oNormal;
        }
        /// <summary>
        /// This takes in the information needed to create a torus and also a list of trim loops so that we can
        /// calculate intersections instead of explicitly determining the extent of the trim loops.
        /// this is useful when a torus is a rim face or pill.  i.e. when it doesn't uniquely define its own domain
        /// </summary>
        /// <param name="pTrimmingFace"></param>
        /// <param name="pMajorRadius"></param>
        /// <param name="pMinorRadius"></param>
        /// <param name="pOutwardFacingNormals"></param>
        public TorusBuilder(PRCTopoFace pTrimmingFace, double pMajorRadius, double pMinorRadius,
            bool pOutwardFacingNormals = true) : base(true, true, true, pOutwardFacingNormals, false, true,
            MeshTriangulator.FlipMode.TORUS_MODE, pTrimmingFace.Tolerance / 10.0)
        {
            // A face with no shell keeps the OuterLoopFirst value passed to the base, which is
            // false.
            if (pTrimmingFace.Shell != null)
            {
                OuterLoopFirst = pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst;
            }
            PRCSurfaceTorus torus = pTrimmingFace.Surface as PRCSurfaceTorus;
            // The surface's local frame puts the center at the origin, the axis along local z and
            // u = 0 along local x.
            m_oCenter = torus.Transform.TransformVector(BBVector3.Zero);
            m_oNormal = torus.Transform.Transformation.RotateVector(new BBVector3(0, 0, 1));
            m_fMajorRadius = pMajorRadius;
            m_fMinorRadius = pMinorRadius;
            m_oMajorRadius = torus.Transform.Transformation.RotateVector(new BBVector3(1, 0, 0));
            m_oMinorRadius = m_oNormal;
        }

        #region Meshing
        #region Triangulating around the full torus from the parameterized loops

        /// <summary>
        /// This is the overload of the AddToMesh function called during the actual meshing process.
        /// It assumes that each loop in pTrimLoops is oriented correctly already, that is, all loops that form
        /// the outermost bounds of the surface must be in counter-clockwise order.
        ///  
        /// </summary>
        /// <param name="pMeshInfo"></param>
        /// <param name="pTrimLoops"></param>
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            // Start and Stop bracket only this call, so the timer holds the summed time of all
            // builds.
            timer.Start();

            MeshInfo = pMeshInfo;
            SetTrimLoops(pTrimLoops);

            AuxAddToMesh(pAttributeIndex);
            timer.Stop();

            BuildCount++;
        }

        /// <summary>
        /// This is used when the torus it full, i.e. inf domain should be triangulated.  In this case the trim loops and contained boundary
        /// points are never even constructed and we manually go through the process of creating a grid the uv domain and triangulating it
        /// </summary>
        /// <param name="pMeshInfo"></param>
        /// <param name="pDomain"></param>
        public override void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
        {
            timer.Start();

            MeshInfo = pMeshInfo;

            // A full tube cross-section at u = 0; each sample on it supplies one v value for a
            // ring of constant v taken around the whole major circle.
            List<BBVector3> BoundingCircle = PRCCompressedCircle.CreateFullCircle(m_oCenter + m_oMajorRadius * m_fMajorRadius,
                                                                m_oNormal * m_fMinorRadius,
                                                                BBVector3.Cross(m_oMajorRadius, m_oNormal), m_fTolerance).GetPointsAdaptive(m_fTolerance, false);

            List<PositionNormalUV> uv_space_circle = new List<PositionNormalUV>(BoundingCircle.Count);

            List<PositionNormalUV> totalPoints = new List<PositionNormalUV>();
            List<int> indices = new List<int>();
            for (int i = 0; i < BoundingCircle.Count; i++)
            {
                PositionNormalUV pnuv = ConvertToUV(BoundingCircle[i]);
                // The last sample closes the circle back onto the first, and ConvertToUV would
                // give it v = 0; forcing 2*pi makes it the far seam row instead of a second copy
                // of the first row.
                if (i == BoundingCircle.Count - 1)
                {
                    pnuv.UV.Y = MeshBuilder.TwoPI;
                }

                // Each row runs u from 0 to 2*pi at a fixed v, sampled adaptively to m_fTolerance,
                // so both seams at u = 0 and u = 2*pi get points.
                AdaptiveSurfaceEvaluator ase = new AdaptiveSurfaceEvaluator(ConvertFromUV,
                                                                            new UVVector(0, pnuv.UV.Y),
                                                                            new UVVector(MeshBuilder.TwoPI, pnuv.UV.Y),
                                                                            m_fTolerance);

                var nodes = ase.EvaluateToNodes();
                foreach (var node in nodes)
                {
                    PositionNormalUV p = new PositionNormalUV(pMeshInfo);
                    p.Position = node.OutValue;
                    p.UV = node.ParameterValue;
                    p.Normal = GetNormal(p.UV);
                    // Points are added in order, so each index is simply the point's position in
                    // totalPoints.
                    indices.Add(indices.Count);
                    totalPoints.Add(p);
                }
            }

            List<int> triangles = TriangulateDelaunay(totalPoints, MeshTriangulator.FlipMode.TORUS_MODE, indices);

            AddTrianglesToMeshInfo(pAttributeIndex, totalPoints, triangles);

            timer.Stop();

            BuildCount++;

        }

        #endregion

        #region Triangulating 2 of the constraints for order 1 surfaces
        public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
        {
            PositionNormalUV start = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV end = m_oLoopSet.Points[pEdge.Last.Value];

            double constant_U = start.UV.X;
            double startV = Math.Min(start.UV.Y, end.UV.Y);
            double endV = Math.Max(start.UV.Y, end.UV.Y);

            // This is the tube-plane direction at angle u, the tangent of the major circle there;
            // its sign sets which way the cross-section is walked.
            BBVector3 workingVector = BBVector3.RotateAxisAngle(BBVector3.Cross(m_oNormal, m_oMajorRadius),
                                                                m_oNormal, constant_U);
            workingVector.Normalize();

            // Flipping the direction reverses the walk so the points come in the order the edge
            // needs.
            if (pIncreasingValues)
                workingVector = -workingVector;

            // Center of the tube cross-section at angle u: the major radius vector turned u about
            // the axis.
            BBVector3 center = m_oCenter + BBVector3.RotateAxisAngle(m_oMajorRadius * m_fMajorRadius,
                                                                     m_oNormal, constant_U);

            BBVector3 rad0 = m_oNormal * m_fMinorRadius;

            List<BBVector3> points = PRCCompressedCircle.CreateFullCircle(center, rad0, workingVector, m_fTolerance).GetPointsAdaptive(m_fTolerance, false);

            // The offset (0, startV) is passed so the converted v values follow on from the edge's
            // start instead of wrapping at the seam.
            var pnuvs = m_oLoopSet.ConvertPoints(points, false, new UVVector(0, startV));

            pEdge.InsertPointList_AlongV(pnuvs, pIncreasingValues, startV, endV, constant_U);
        }

        public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
        {
            //its a u iso curve
            PositionNormalUV start = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV end = m_oLoopSet.Points[pEdge.Last.Value];
            double startU = Math.Min(start.UV.X, end.UV.X);
            double endU = Math.Max(start.UV.X, end.UV.X);
            double constant_V = start.UV.Y;

            // A circle of constant v lies in a plane perpendicular to the axis; this axis
            // direction is the second radius direction passed to CreateFullCircle, and its sign
            // sets which way around the circle the points run.
            BBVector3 rad1working = m_oNormal;

            if (!pIncreasingValues)
                rad1working = -rad1working;

            // The circle's height comes from cos v and its radius from R - r*sin v; for example R
            // = 5, r = 1, v = pi/2 gives height 0 and radius 4, which is the inner equator.
            BBVector3 center = m_oCenter + m_oNormal * m_fMinorRadius * Math.Cos(constant_V);

            BBVector3 rad0 = m_oMajorRadius * (m_fMajorRadius - m_fMinorRadius * Math.Sin(constant_V));

            List<BBVector3> points = PRCCompressedCircle.CreateFullCircle(center, rad0, rad1working, m_fTolerance).GetPointsAdaptive(m_fTolerance, false);

            var pnuvs = m_oLoopSet.ConvertPoints(points, false, new UVVector(startU, 0));

            pEdge.InsertPointList_AlongU(pnuvs, pIncreasingValues, startU, endU, constant_V);
        }
        #endregion

        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            var segment = segmentNode.Value as DegenerateSegment;
            ParameterizedLoopSet loopset = segment.Loop.LoopSet;
            var previousSegment = ParameterizedLoopSet.retreatNode(segmentNode).Value;
            var nextSegment = ParameterizedLoopSet.advanceNode(segmentNode).Value;

            var p1 = loopset.Points[previousSegment.Last.Value];
            var p2 = loopset.Points[nextSegment.First.Value];

            var d = loopset.Points[segment.First.Value];
            //this is crazy because it assumes that two degenerate edges in a row will never occur.
            //we have geometry which is really hard to triangulate so we make this dumb assumption.
            //we should really do some more investigation into better ways of solving this problem,
            //but right now it seems to work so we'll leave it.
            if (Math.Abs(p1.UV.X - p2.UV.X) > LengthU / 2)
            {
                // The result can go past one period (for example 6.24 above); it is not wrapped
                // back here.
                d.UV.X = (p1.UV.X + p2.UV.X + LengthU) / 2;
            }
            else
            {
                d.UV.X = (p1.UV.X + p2.UV.X) / 2;
            }

            if (Math.Abs(p1.UV.Y - p2.UV.Y) > LengthV / 2)
            {
                d.UV.Y = (p1.UV.Y + p2.UV.Y + LengthV) / 2;
            }
            else
            {
                d.UV.Y = (p1.UV.Y + p2.UV.Y) / 2;
            }

            // The normal is worked out from the moved uv and not from the position, since a
            // collapsed point has no single position-based normal.
            d.Normal = GetNormal(d.UV);
        }
        #endregion
        #region Helper methods

        public override BBVector3 GetNormal(BBVector3 pPoint)
        {
            // Removing the axis component leaves the direction from the center toward the point,
            // in the torus plane.
            BBVector3 toPoint = pPoint - m_oCenter;
            BBVector3 projectVector = m_oNormal * BBVector3.Dot(m_oNormal, toPoint);
            BBVector3 toRadius = pPoint - projectVector - m_oCenter;
            toRadius.Normalize();

            // The nearest tube center; the normal runs from it to the point.
            BBVector3 center = m_oCenter + toRadius * m_fMajorRadius;
            BBVector3 final = pPoint - center;


            //we check if the minorradius < majorradius just-- note this should be an invariant
            //in order for both the parameterization and the normal calculation not to break
            //down. this is disclosed in the documentation.
            if (m_fMinorRadius > m_fMajorRadius)
            {
                double diff1 = Math.Abs(final.LengthSquared() - m_fMinorRadius * m_fMinorRadius);
                double diff2 = Math.Abs((pPoint - (m_oCenter - toRadius * m_fMajorRadius)).LengthSquared() - m_fMinorRadius * m_fMinorRadius);
                //both final and point - center [2] are perpendicular to the tangent space of the surface.
                //the tangent space is uniquely determined by toPoint - projectVector.  we project away the
                //nontangential component of the normal directions so we are able to determine which of
                //both normals lies along that span.  we pick whichever has closer to r^2 length as the
                //projection normal
                //[2]: point - (m_oCenter + toRadius * m_fMajorRadius).  this is as the normal is calculated
                //with the center geometrically outside of the torus, as uv is calculated at a point geometrically
                //outside of the torus.  this is neccesary as otherwise evaluate/converttaking seams on the matching
                //outer limits of the torus will produce two different uv results.
                if (diff1 > diff2)
                {

                    toRadius = -toRadius;
                    center = m_oCenter + toRadius * m_fMajorRadius;
                    final = pPoint - center;
                }
            }

            BBVector3 trueNormal = final;
            trueNormal.Normalize();

            // With inward normals requested, the same vector is returned flipped.
            return OutwardFacingNormals ? trueNormal : -trueNormal;
        }

        public override BBVector3 GetNormal(UVVector pUV)
        {
            // The normal depends only on the angles: the axis turned v about the tube tangent,
            // then u about the axis, with no radii involved.
            BBVector3 ret = m_oNormal;

            //y determines the magnitude of the rotation
            ret = BBVector3.RotateAxisAngle(ret, BBVector3.Cross(m_oMajorRadius, m_oNormal), pUV.Y);

            //x determines the direction of the rotation
            return BBVector3.RotateAxisAngle((OutwardFacingNormals ? ret : -ret), m_oNormal, pUV.X);
        }

        /// <summary>
        /// Takes uv coordinates = (angle 0, angle 1) where the torus is parameterized
        /// with feet of length 2pi in each direction, and the first direction is the 
        /// subangle of the major circle, and the second direction is the subangle
        /// of the minor "rectangles"
        /// </summary>
        /// <param name="pUV"></param>
        /// <returns></returns>
        public override BBVector3 ConvertFromUV(UVVector pUV)
        {
            // Matches GetNormal(UVVector): the offset r*normal is turned v about the tangent, R
            // along the major direction is added, and the sum is turned u about the axis. At uv
            // (0,0) the result is center + R*major + r*normal.
            BBVector3 rad1 = m_oNormal * m_fMinorRadius;
            BBVector3 axis = BBVector3.Cross(m_oMajorRadius, m_oNormal);
            axis.Normalize();

            rad1 = BBVector3.RotateAxisAngle(rad1, axis, pUV.Y);
            rad1 = rad1 + m_oMajorRadius * m_fMajorRadius;
            rad1 = BBVector3.RotateAxisAngle(rad1, m_oNormal, pUV.X);

            return m_oCenter + rad1;
        }
        /// <summary>
        /// returns as x: angles between center of torus and point, projected on the plane with span (majorradius, normal)
        /// and y: the angle between this vector and the major radius.
        /// 
        /// However, for vertices which are outside of the torus whose position is very close to 
        /// the border of the torus, we need to solve for the edge closest to the vertex.
        /// this is because it is generally the edge that gives the best chance of creating a bijection between R3 and R2.
        /// note that these edges are already included in the meshing, because triangles can still be 
        /// assigned to those edges and bisected by the edge!
        /// 
        /// inside of the torus and normal outside the torus point OUTWARD for triangulation.
        /// 
        /// </summary>
        /// <param name="pPoint">Point in 3d space</param>
        /// <returns></returns>
        public override PositionNormalUV ConvertToUV(BBVector3 pPoint)
        {
            PositionNormalUV ret = new PositionNormalUV(MeshInfo);
            ret.Position = pPoint;

            BBVector3 toPoint = pPoint - m_oCenter;
            BBVector3 projectVector = m_oNormal * BBVector3.Dot(m_oNormal, toPoint);
            BBVector3 toRadius = pPoint - projectVector - m_oCenter;
            BBVector3 nonNormalizedToRadius = toRadius;
            toRadius.Normalize();

            BBVector3 center = m_oCenter + toRadius * m_fMajorRadius;
            BBVector3 final = pPoint - center;
            double cos = BBVector3.Dot(toRadius, m_oMajorRadius);

            double angle0;

            // Cosines within 1e-8 of plus or minus 1 are snapped so that rounding just past 1
            // never reaches Acos, which would give NaN.
            if (cos >= 0.99999999)
            {
                angle0 = 0;
            }
            else if (cos <= -0.99999999)
            {
                angle0 = Math.PI;
            }
            else
            {
                angle0 = Math.Acos(cos);
            }

            bool rad0Rotated = false;

            //if minor > major, we solve x and y analytically instead.
            if (m_fMinorRadius > m_fMajorRadius)
            {
                // Same choice of centers as in GetNormal, for a minor radius larger than the major
                // one; picking the opposite center mirrors u by pi.
                double diff1 = Math.Abs(final.LengthSquared() - m_fMinorRadius * m_fMinorRadius);
                double diff2 = Math.Abs((pPoint - (m_oCenter - toRadius * m_fMajorRadius)).LengthSquared() - m_fMinorRadius * m_fMinorRadius);
                if (diff1 > diff2)
                {
                    rad0Rotated = true;
                    angle0 = Math.PI - angle0;
                    if (angle0 < 0)
                    {
                        angle0 += MeshBuilder.TwoPI;
                    }
                    toRadius = -toRadius;
                    center = m_oCenter + toRadius * m_fMajorRadius;
                    final = pPoint - center;
                }
            }

            // Acos only covers 0 to pi; the sign of the cross product with the axis says which
            // half-turn the point is in, and that half is mapped onto pi to 2*pi.
            if (BBVector3.Dot(BBVector3.Cross(toRadius, m_oMajorRadius), m_oNormal) > .0000001)
            {
                angle0 = MeshBuilder.TwoPI - angle0;
            }

            BBVector3 trueNormal = OutwardFacingNormals ? final : -final;
            trueNormal.Normalize();
            ret.Normal = trueNormal;

            cos = BBVector3.Dot(final.Normalized(), m_oNormal);
            double angle1;

            if (cos >= 0.99999999)
            {
                angle1 = 0;
            }
            else if (cos <= -0.99999999)
            {
                angle1 = Math.PI;
            }
            else
            {
                angle1 = Math.Acos(cos);
            }

            // v is measured from the axis direction; points farther out than the tube center are
            // on the outer half, so v goes into pi to 2*pi. The 1e-8 relative margin keeps points
            // on the tube-center ring at v less than or equal to pi.
            if (!rad0Rotated)
            {
                if (nonNormalizedToRadius.Length() > m_fMajorRadius * 1.00000001)
                {
                    angle1 = MeshBuilder.TwoPI - angle1;
                }
            }
            ret.UV = new UVVector(angle0, angle1);

            return ret;
        }
        #endregion

        #region Interior Creation : Use Ray Intersecting Algorithm
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, 
            List<PositionNormalUV> pTotalPoints)
        {
            // The same v = 0 to 2*pi cross-section at u = 0 as the full-torus path, used here as
            // the seam along which interior rays are cast.
            List<BBVector3> BoundingCircle = PRCCompressedCircle.CreateFullCircle(m_oCenter + m_oMajorRadius * m_fMajorRadius,
                                m_oNormal * m_fMinorRadius,
                                BBVector3.Cross(m_oMajorRadius, m_oNormal), m_fTolerance).GetPointsAdaptive(m_fTolerance, false);

            List<PositionNormalUV> closingCircle = m_oLoopSet.ConvertPoints(BoundingCircle, true, BBVector2.Zero);
            // The closing sample repeats the first point, so it is dropped to avoid a duplicate in
            // the sorted set.
            closingCircle.RemoveAt(closingCircle.Count - 1);
            // The ray bucket method expects the seam points sorted by increasing v.
            closingCircle.Sort(new PNUVSorter_IncreasingV());

            return CreateInteriorPoints_RayBucketMethod(closingCircle, pIndexLoops, pTotalPoints);
        }
        #endregion

        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return pnuv.HasInvalidParameterization();
        }
    }
}
