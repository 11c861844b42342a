/*
 * Meshes a trimmed conical face by mapping points to U, the angle around the axis, and V, the
 * signed distance along the axis from the apex, and back again, while the MeshBuilder base does
 * the triangulation. Each constructor fixes the apex and unit axis from a different source.
 * AddToMesh then derives any missing zero-angle radius and semi-angle from the first trim point
 * off the apex. It hands cones whose semi-angle exceeds a fixed threshold to a PlaneBuilder and
 * sends all others through the inherited pipeline. In that pipeline VertexAdded records the
 * largest |V|, VertexAddedToFinalIndexLoop rescales V into -5..5 with it, and ConvertFromUV
 * reverses that scale. Trim segments that collapse onto the apex are rebuilt by
 * ProcessDegenerateSegment as runs of points at V = 0 that share the apex vertex's position.
 */
using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class ConeBuilder : MeshBuilder
    {
        /// <summary>
        /// Half-angle of the cone in radians, passed to Math.Tan, so the radius at axial distance V
        /// is V·tan of this angle. It stays zero until the trimming-face constructor supplies it or
        /// CalculateValues derives it.
        /// </summary>
        private double m_fSemiAngle;
        /// <summary>
        /// Largest |V| among the vertices added during the current AddToMesh, reset to
        /// double.MinValue there. It scales V to -5..5 and back, and it is also the height of the
        /// circles built for apex segments.
        /// </summary>
        private double m_fMaxHeight;
        /// <summary>
        /// Unit direction from the axis that has U = 0. The trimming-face constructor sets it; in
        /// all other cases CalculateValues fills it in when its squared length is zero.
        /// </summary>
        private BBVector3 m_oZeroRadius;

        /// <summary>
        /// Unit axis pointing away from the apex; V is a point's offset from the apex projected
        /// onto it.
        /// </summary>
        private BBVector3 m_oAxisDirection;
        /// <summary>
        /// Origin for V and for the radius formula V·tan(semi-angle).
        /// </summary>
        private BBVector3 m_oApexPoint;

        #region FACTORY

        /// <summary>
        /// Builds from a PRCSurfaceCone face. The axis is local +Z run through the surface
        /// transform, and the apex sits at local (0, 0, -BottomRadius / tan(SemiAngle)); for
        /// example, bottom radius 2 and semi-angle π/4 put the apex at local z = -2. The semi-angle
        /// kept is pSemiAngle, not the surface's own, and CalculateValues replaces it only if it is
        /// zero. If the surface is not a PRCSurfaceCone, the as cast gives null and the next line
        /// throws.
        /// </summary>
        public ConeBuilder(double pSemiAngle, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(
                true, false,
                true, //recalculate normals
                pOutwardFacingNormals,
                pOuterLoopFirst,
                false,
                MeshTriangulator.FlipMode.MOST_VERTICAL,
                pTrimmingFace.Tolerance)
        {
            PRCSurfaceCone oCone = pTrimmingFace.Surface as PRCSurfaceCone;
            m_oAxisDirection = oCone.Transform.Transformation.RotateVector(new BBVector3(0, 0, 1));
            m_oAxisDirection.Normalize();
            double fConeHeight = oCone.BottomRadius / (Math.Tan(oCone.SemiAngle));
            m_oApexPoint = oCone.Transform.Transformation.TransformVector(new BBVector3(0, 0, -fConeHeight));
            m_fSemiAngle = pSemiAngle;

            // U is measured from the surface's transformed local +X direction.
            m_oZeroRadius = oCone.Transform.Transformation.RotateVector(new BBVector3(1, 0, 0));
            m_oZeroRadius.Normalize();
        }
            

        /// <summary>
        /// Builds from an iso cone whose boundary holds a circle, a line and a circle in a row.
        /// Whether the first trim curve is a circle decides if that run starts at the first or the
        /// second curve, and the casts throw if the curves are of other types.
        /// </summary>
        public ConeBuilder(PRCIsoCone pIsoCone)
            : base(
                true, false,
                !pIsoCone.Boundary.OrientationLoopWithSurface, //recalculate normals
                pIsoCone.Boundary.OrientationSurfaceWithShell,
                pIsoCone.Shell.CyrariaData.Context.OuterLoopFirst,
                false,
                MeshTriangulator.FlipMode.MOST_VERTICAL,
                pIsoCone.Shell.CyrariaData.Context.Tolerance)
        {
            PRCCompressedCircle oTopCircle;
            PRCCompressedCircle oBottomCircle;

            if (pIsoCone.Boundary.FirstTrimCurve is PRCCompressedCircle)
            {
                oTopCircle = (PRCCompressedCircle) pIsoCone.Boundary.FirstTrimCurve;
                PRCCompressedLine oConeVector = (PRCCompressedLine) pIsoCone.Boundary.SecondTrimCurve;
                oBottomCircle = (PRCCompressedCircle) pIsoCone.Boundary.ThirdTrimCurve;
            }
            else
            {
                oTopCircle = (PRCCompressedCircle) pIsoCone.Boundary.SecondTrimCurve;
                PRCCompressedLine oConeVector = (PRCCompressedLine) pIsoCone.Boundary.ThirdTrimCurve;
                oBottomCircle = (PRCCompressedCircle) pIsoCone.Boundary.FourthTrimCurve;
            }

            //check arrangement

            if (oTopCircle.Radius.LengthSquared() < oBottomCircle.Radius.LengthSquared())
            {
                PRCCompressedCircle oTemp = oTopCircle;
                oTopCircle = oBottomCircle;
                oBottomCircle = oTemp;
            }

            BBVector3 oDistVector = oBottomCircle.Center - oTopCircle.Center;
            double fDist = oDistVector.Length();

            double fTopRad = oTopCircle.Radius.Length();
            double fBotRad = oBottomCircle.Radius.Length();

            // Similar triangles: the top radius shrinks to zero at fTopRad·fDist/(fTopRad −
            // fBotRad) from the top center. For example, radii 4 and 2 with centers 3 apart give
            // 6, which puts the apex 3 past the bottom center. Equal radii make the denominator
            // zero.
            double fDistTopApex = (fTopRad * fDist) / (fTopRad - fBotRad);

            // Normalized only after fDist was taken from it, so the apex offset below is a true
            // distance.
            oDistVector.Normalize();

            //apex
            m_oApexPoint = oTopCircle.Center + (oDistVector*fDistTopApex);

            //axis direction
            m_oAxisDirection = oTopCircle.Center - m_oApexPoint;
            m_oAxisDirection.Normalize();
        }

        /// <summary>
        /// Builds from an analytic cone whose axis runs from the apex position toward the Axis
        /// position. The semi-angle and the zero radius are left at their defaults for
        /// CalculateValues.
        /// </summary>
        public ConeBuilder(PRCAnaCone pAnaCone)
            : base(
                true, false,
                false, //recalculate normals
                pAnaCone.Boundary.OrientationSurfaceWithShell,
                pAnaCone.Shell.CyrariaData.Context.OuterLoopFirst,
                false,
                MeshTriangulator.FlipMode.MOST_VERTICAL,
                pAnaCone.Shell.CyrariaData.Context.Tolerance)
        {
            m_oAxisDirection = pAnaCone.Axis.Position - pAnaCone.Apex.Position;
            m_oAxisDirection.Normalize();
            m_oApexPoint = pAnaCone.Apex.Position;
        }

        /// <summary>
        /// Builds from explicit points, with the axis running from pApexPoint toward pAxisPoint.
        /// The semi-angle and the zero radius come later from CalculateValues.
        /// </summary>
        public ConeBuilder(BBVector3 pAxisPoint, BBVector3 pApexPoint, List<List<BBVector3>> pTrimLoops,
            double pTolerance = 0.0099999997764825821,
            bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false) : base(
            true, false,
            true, //recalculate normals
            pOutwardFacingNormals,
            pOuterLoopFirst,
            false,
            MeshTriangulator.FlipMode.MOST_VERTICAL,
            pTolerance)
        {
            m_oAxisDirection = pAxisPoint - pApexPoint;
            m_oAxisDirection.Normalize();
            m_oApexPoint = pApexPoint;
        }

        #endregion

        /// <summary>
        /// Scans the loops in order and returns the first point that does not coincide with the
        /// apex within m_fTolerance, so the apex never seeds the zero radius or the semi-angle. If
        /// every point is at the apex, the last one read is returned. The first loop must hold at
        /// least one point, and indices are resolved through MeshInfo.Points, so MeshInfo must be
        /// set first.
        /// </summary>
        private BBVector3 GetPointForValues(List<List<int>> pTrimLoops)
        {
            int nLoopIndex = 0;
            int nPointIndex = 0;
            BBVector3 oPoint = MeshInfo.Points[pTrimLoops[0][0]];
            while (BBVector3.Compare(oPoint, m_oApexPoint, m_fTolerance))
            {
                // At the end of a loop the scan moves to the next loop; after the last loop it
                // stops with the apex point.
                if (nPointIndex == pTrimLoops[nLoopIndex].Count)
                {
                    nLoopIndex++;
                    nPointIndex = 0;
                    if (nLoopIndex == pTrimLoops.Count)
                    {
                        break;
                    }
                }

                oPoint = MeshInfo.Points[pTrimLoops[nLoopIndex][nPointIndex++]];
            }
            return oPoint;
        }

        /// <summary>
        /// Same scan as the index overload, over positions given directly.
        /// </summary>
        private BBVector3 GetPointForValues(List<List<BBVector3>> pTrimLoops)
        {
            int nLoopIndex = 0;
            int nPointIndex = 0;
            BBVector3 oPoint = pTrimLoops[0][0];
            while (BBVector3.Compare(oPoint, m_oApexPoint, m_fTolerance))
            {
                if (nPointIndex == pTrimLoops[nLoopIndex].Count)
                {
                    nLoopIndex++;
                    nPointIndex = 0;
                    if (nLoopIndex == pTrimLoops.Count)
                    {
                        break;
                    }
                }

                oPoint = pTrimLoops[nLoopIndex][nPointIndex++];
            }
            return oPoint;
        }

        /// <summary>
        /// Same scan over parameterized points, comparing their Position.
        /// </summary>
        private BBVector3 GetPointForValues(List<List<PositionNormalUV>> pTrimLoops)
        {
            int nLoopIndex = 0;
            int nPointIndex = 0;
            BBVector3 oPoint = pTrimLoops[0][0].Position;
            while (BBVector3.Compare(oPoint, m_oApexPoint, m_fTolerance))
            {
                if (nPointIndex == pTrimLoops[nLoopIndex].Count)
                {
                    nLoopIndex++;
                    nPointIndex = 0;
                    if (nLoopIndex == pTrimLoops.Count)
                    {
                        break;
                    }
                }

                oPoint = pTrimLoops[nLoopIndex][nPointIndex++].Position;
            }
            return oPoint;
        }


        /// <summary>
        /// Fills in whatever the constructor left unset, using one surface point whose foot on the
        /// axis is oCenterPoint. The zero radius becomes the unit direction from that foot to the
        /// point. The semi-angle becomes the angle at the apex between the axis line and the point;
        /// for example, a point 2 along the axis and 2 off it gives acos(2/√8) = π/4. Values that
        /// are already set are kept.
        /// </summary>
        private void CalculateValues(BBVector3 pPoint)
        {
            BBVector3 oPoint = pPoint;
            BBVector3 oCenterPoint = m_oApexPoint + m_oAxisDirection*BBVector3.Dot(m_oAxisDirection, (oPoint - m_oApexPoint));

            if (m_oZeroRadius.LengthSquared() == 0)
            {
                m_oZeroRadius = oPoint - oCenterPoint;
                m_oZeroRadius.Normalize();
            }

            if (m_fSemiAngle == 0)
            {
                BBVector3 oVectorToCenter = oCenterPoint - m_oApexPoint;
                oVectorToCenter.Normalize();
                BBVector3 oVectorToPoint = oPoint - m_oApexPoint;
                oVectorToPoint.Normalize();
                m_fSemiAngle = Math.Acos(BBVector3.Dot(oVectorToCenter, oVectorToPoint));
                WriteLine("semiangle: " + m_fSemiAngle);
            }
        }

        /// <summary>
        /// Keeps the running maximum of |V| over the vertices passed in, which fixes the V scale
        /// for this face.
        /// </summary>
        internal override void VertexAdded(PositionNormalUV pnuv)
        {
            if (Math.Abs(pnuv.UV.Y) > m_fMaxHeight)
            {
                m_fMaxHeight = Math.Abs(pnuv.UV.Y);
            }
        }

        /// <summary>
        /// Scales V by 5 / m_fMaxHeight so the final V lies in -5..5; with a maximum of 20, V = 8
        /// becomes 2. ConvertFromUV multiplies it back.
        /// </summary>
        internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
            pnuv.UV.Y = pnuv.UV.Y / m_fMaxHeight * 5;
        }

        /// <summary>
        /// Per-face entry point. It resumes the shared timer, records the mesh and resets the V
        /// maximum, then seeds the zero radius and semi-angle from the first off-apex trim point.
        /// The seeding has to come before the branch because the branch test reads the semi-angle.
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            timer.Start();
            MeshInfo = pMeshInfo;

            m_fMaxHeight = double.MinValue;

            CalculateValues(GetPointForValues(pTrimLoops));

            // Above this semi-angle the face is meshed by a PlaneBuilder instead of through the
            // cone's UV mapping.
            if (m_fSemiAngle > 1.5550883635269477)
            {
                // The plane arguments are the unit vector from the first to the second point of
                // the first loop, the cone axis (negated when material lies to the left) and their
                // cross product. The first loop therefore needs at least two points.
                BBVector3 oPlaneNormal = MeshInfo.Points[pTrimLoops[0][1]] - MeshInfo.Points[pTrimLoops[0][0]];
                oPlaneNormal.Normalize();
                BBVector3 oPlaneXAxisPoint = m_oAxisDirection;
                if (m_bMaterialToLeft)
                {
                    oPlaneXAxisPoint = -1*oPlaneXAxisPoint;
                }
                PlaneBuilder oPlaneBuilder = new PlaneBuilder(
                    oPlaneXAxisPoint,
                    m_oApexPoint,
                    oPlaneNormal,
                    BBVector3.Cross(oPlaneXAxisPoint, oPlaneNormal),
                    m_fTolerance,
                    true,
                    false,
                    true);
                oPlaneBuilder.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
            }
            else
            {
                // Otherwise the loops go through the inherited trim-loop setup and meshing with
                // this builder's mappings.
                SetTrimLoops(pTrimLoops);
                AuxAddToMesh(pAttributeIndex);
            }
            timer.Stop();
            // Counts finished builds across all ConeBuilder instances, next to the accumulated
            // timer.
            BuildCount++;
        }

        /// <summary>
        /// Finds the normal at a surface point. With V as its axial distance from the apex and r as
        /// its distance from the axis, the normal line meets the axis at V + r·tan(semi-angle), and
        /// the normal points from there to the point. For example, semi-angle π/4, V = 3 and r = 3
        /// give axis point 6, so the normal is radial 3, axial −3, which is perpendicular to the
        /// slanted side.
        /// </summary>
        public override BBVector3 GetNormal(BBVector3 pPosition)
        {
            double fValOnAxis = BBVector3.Dot(pPosition - m_oApexPoint, m_oAxisDirection);
            BBVector3 oClosestPoint = m_oApexPoint + m_oAxisDirection*fValOnAxis;
            BBVector3 oRadDir = pPosition - oClosestPoint;
            double fRadius = oRadDir.Length();

            BBVector3 oNormal = pPosition - (m_oApexPoint + m_oAxisDirection*(fValOnAxis + (Math.Tan(m_fSemiAngle)*fRadius)));
            oNormal.Normalize();

            return OutwardFacingNormals ? oNormal : -oNormal;
        }

        /// <summary>
        /// Finds the normal from UV alone. For U = 0 it tilts the axis by π/2 − semi-angle about
        /// the line of zero radius × axis, starting from −axis when V &gt; 0 and from +axis
        /// otherwise, then spins that vector by U about the axis. Only the sign of V matters.
        /// </summary>
        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            BBVector3 oRad;
            if (pUV.Y > 0)
            {
                oRad = BBVector3.RotateAxisAngle(-m_oAxisDirection,
                                                 BBVector3.Cross(m_oZeroRadius, m_oAxisDirection),
                                                 (Math.PI / 2 - m_fSemiAngle));
            }
            else
            {
                oRad = BBVector3.RotateAxisAngle(m_oAxisDirection,
                                                 -BBVector3.Cross(m_oZeroRadius, m_oAxisDirection),
                                                 (Math.PI / 2 - m_fSemiAngle));
            }

            return BBVector3.RotateAxisAngle(OutwardFacingNormals ? oRad : -oRad, m_oAxisDirection, pUV.X);
        }

        /// <summary>
        /// Maps a 3D point to U, the angle of its radial direction from m_oZeroRadius in 0..2π, and
        /// V, its signed axial distance from the apex. The normal is found the same way as in
        /// GetNormal and stored with them.
        /// </summary>
        public override PositionNormalUV ConvertToUV(BBVector3 pPoint)
        {
            PositionNormalUV oUV = new PositionNormalUV(MeshInfo) {Position = pPoint};

            double fValOnAxis = BBVector3.Dot(oUV.Position - m_oApexPoint, m_oAxisDirection);

            BBVector3 oClosestPoint = m_oApexPoint + m_oAxisDirection*fValOnAxis;
            BBVector3 oRadiusDir = oUV.Position - oClosestPoint;
            double fRadius = oRadiusDir.Length();

            BBVector3 oNormal = oUV.Position - (m_oApexPoint + m_oAxisDirection*(fValOnAxis + (Math.Tan(m_fSemiAngle)*fRadius)));
            oNormal.Normalize();
            oUV.Normal = OutwardFacingNormals ? oNormal : -oNormal;

            oRadiusDir.Normalize();

            double fDot = BBVector3.Dot(oRadiusDir, m_oZeroRadius);
            double fAngle;
            // Dot products within rounding of ±1 are snapped to 0 or π, so Acos never receives a
            // value just outside −1..1 and seam points land exactly on U = 0.
            if (fDot >= 0.99999999)
            {
                fAngle = 0;
            }
            else if (fDot <= -0.99999999)
            {
                fAngle = System.Math.PI;
            }
            else
            {
                fAngle = Math.Acos(fDot);
            }
            // Acos only returns 0..π. When the cross product's component along the axis shows the
            // radial direction is on the other side of the zero radius, the angle is mirrored, so
            // π/3 becomes 5π/3.
            if (BBVector3.Dot(BBVector3.Cross(oRadiusDir, m_oZeroRadius), m_oAxisDirection) > 1e-7)
            {
                fAngle = (Math.PI*2) - fAngle;
            }

            // V is still the raw axial distance here; the 5 / m_fMaxHeight scale is applied only
            // in VertexAddedToFinalIndexLoop.
            oUV.UV = new BBVector2(fAngle, fValOnAxis);
            return oUV;
        }

        /// <summary>
        /// Reverses the scaled mapping: it recovers the axial distance as V·m_fMaxHeight/5, rotates
        /// the zero radius by U about the axis and steps out by that distance times
        /// tan(semi-angle). For example, a maximum of 20, V = 2 and semi-angle π/4 give distance 8
        /// and radius 8.
        /// </summary>
        public override BBVector3 ConvertFromUV(BBVector2 pUV)
        {
            //between 0 and m_fMaxHeight
            double fValOnAxis = pUV.Y*m_fMaxHeight/5;

            BBVector3 oCenterPoint = m_oApexPoint + (m_oAxisDirection*fValOnAxis);
            BBVector3 oRad = BBVector3.RotateAxisAngle(m_oZeroRadius, m_oAxisDirection, pUV.X);

            oRad.Normalize();
            return oCenterPoint + (oRad*(fValOnAxis*Math.Tan(m_fSemiAngle)));
        }

        /// <summary>
        /// Rebuilds a trim segment that collapses onto the apex so that in UV space it becomes a
        /// run along V = 0 covering its U span. A circle at height m_fMaxHeight with radius
        /// m_fMaxHeight·tan(semi-angle) is sampled at the builder's tolerance to supply U values.
        /// The points that are kept take the position of the apex vertex.
        /// </summary>
        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            // A single-segment loop is replaced whole: the sampled circle becomes a new loop whose
            // points all get the apex vertex's position and V = 0, and the old loop leaves the
            // set.
            if (segmentNode.List.Count == 1) //the segment is a circle at the apex
            {
                PositionNormalUV nuv = m_oLoopSet.Points[segmentNode.Value.First.Value];
                BBVector3 n = m_oAxisDirection;
                // The circle normal follows the material side: the axis when material is to the
                // left, its negation otherwise.
                if (!m_bMaterialToLeft)
                {
                    n = -n;
                }
                double r = Math.Tan(m_fSemiAngle)*m_fMaxHeight;
                PRCCompressedCircle oCircle = PRCCompressedCircle.CreateFullCircle(m_oApexPoint + m_oAxisDirection*m_fMaxHeight, m_oZeroRadius*r, n, m_fTolerance);
                List<BBVector3> clEdgePoints = oCircle.GetPointsAdaptive(m_fTolerance, false);
                // The sampled positions become the vertex indices the new loop is built from.
                List<int> llLoopIndices = MeshInfo.ProcessVertexList(clEdgePoints); //process points
                ParameterizedLoop newLoop = new ParameterizedLoop(m_oLoopSet, llLoopIndices, (PositionNormalUV) null);
                // Walks the new loop once from its first point back to that point, collapsing each
                // one. The first point is handled before the while loop so that the stop test does
                // not end the walk at once.
                ParameterizedLoop.LoopIterator it = new ParameterizedLoop.LoopIterator(newLoop.Segments.First, newLoop.Segments.First.Value.First);
                m_oLoopSet.Points[it.Value.Value].UV.Y = 0;
                m_oLoopSet.Points[it.Value.Value].Position = nuv.Position;
                it.Advance();
                while (it.Value != newLoop.Segments.First.Value.First)
                {
                    m_oLoopSet.Points[it.Value.Value].UV.Y = 0;
                    m_oLoopSet.Points[it.Value.Value].Position = nuv.Position;
                    it.Advance();
                }

                m_oLoopSet.Loops.Remove(segmentNode.Value.Loop);
                m_oLoopSet.Loops.AddLast(newLoop);
            }
            else
            {
                // For a segment inside a larger loop, u1 and u2 are the UVs of the points before
                // and after the collapsed vertex, and the apex run must cover U from u1.X to u2.X.
                // The circle starts at the zero radius turned by u1.X about n.
                ParameterizedLoop.LoopIterator it = new ParameterizedLoop.LoopIterator(segmentNode, segmentNode.Value.First);
                PositionNormalUV nuv = m_oLoopSet.Points[it.Value.Value];
                BBVector2 u1 = m_oLoopSet.Points[it.Previous.Value].UV;
                BBVector2 u2 = m_oLoopSet.Points[it.Next.Value].UV;
                BBVector3 n = m_oAxisDirection;
                if (!m_bMaterialToLeft)
                {
                    n = -n;
                }
                double r = Math.Tan(m_fSemiAngle)*m_fMaxHeight;
                PRCCompressedCircle oCircle = PRCCompressedCircle.CreateFullCircle(m_oApexPoint + m_oAxisDirection*m_fMaxHeight,
                    BBVector3.RotateAxisAngle(m_oZeroRadius*r, n, u1.X), n, m_fTolerance);
                List<PositionNormalUV> newPoints = m_oLoopSet.ConvertPoints(oCircle.GetPointsAdaptive(m_fTolerance, false), true, BBVector2.Zero);

                // When the order of u1 and u2 matches the material side, the run needs no seam
                // crossing. Samples with U between them are collapsed and appended to this
                // segment, and then the segment's original first vertex is removed. For example,
                // with material on the left, u1.X = 1 and u2.X = 2, samples at 1.2 and 1.8 are
                // kept and one at 2.5 is skipped.
                if ((m_bMaterialToLeft && u1.X < u2.X) || 
                    (!m_bMaterialToLeft && u1.X > u2.X)) //shouldn't need to mess with loop direction
                {
                    // The loop stops one short of the last sample.
                    for (int i = 0; i < newPoints.Count - 1; i++)
                    {
                        PositionNormalUV newPoint = newPoints[i];
                        if (m_bMaterialToLeft && (newPoint.UV.X < u1.X || newPoint.UV.X > u2.X)
                            || !m_bMaterialToLeft && (newPoint.UV.X > u1.X || newPoint.UV.X < u2.X))
                        {
                            continue;
                        }
                        else
                        {
                            newPoint.Position = nuv.Position;
                            newPoint.UV.Y = 0;
                            // Each collapsed point gets the next free index in the loop set's
                            // point list before it is appended.
                            int ind = m_oLoopSet.Points.Count;
                            m_oLoopSet.Points.Add(newPoint);
                            segmentNode.Value.AddVertex(ind, m_oLoopSet.Points);
                        }
                    }
                    segmentNode.Value.RemoveFirst();
                }
                else //loop direction needs to be changed
                {
                    // Otherwise the U range wraps through the seam. The circle becomes a new loop,
                    // and its first and last segments are trimmed to the U range on each side of
                    // the seam. Those two segments and the second segment are moved into the
                    // degenerate segment's loop right after it. Retreat steps back one point so
                    // that its segment names the loop being edited.
                    it.Retreat();
                    ParameterizedLoop workingLoop = it.CurrentSegment.Value.Loop;
                    ParameterizedLoop newLoop = new ParameterizedLoop(m_oLoopSet, newPoints, false);

                    LinkedListNode<ALoopSegment> workingLoopNode = segmentNode;
                    LinkedListNode<ALoopSegment> workingSegment = newLoop.Segments.First;
                    LinkedListNode<ALoopSegment> nextSegment = newLoop.Segments.First.Next;
                    LinkedListNode<ALoopSegment> lastSegment = newLoop.Segments.Last;

                    LinkedListNode<int> currentPoint = workingSegment.Value.First;
                    while (currentPoint != null)
                    {
                        PositionNormalUV newPoint = m_oLoopSet.Points[currentPoint.Value];
                        // C# binds > before ^, so leading points are dropped while their side of
                        // u1.X disagrees with the material side. With material on the left, points
                        // with U ≤ u1.X are dropped.
                        if (!(m_bMaterialToLeft ^ newPoint.UV.X > u1.X))
                            break;
                        workingSegment.Value.RemoveFirst();
                        currentPoint = workingSegment.Value.First;
                    }
                    // Any remaining points are collapsed, and the segment is relinked into the
                    // working loop after the insertion node, which then advances.
                    if (workingSegment.Value.Count > 0)
                    {
                        foreach (int index in workingSegment.Value.List)
                        {
                            PositionNormalUV newPoint = m_oLoopSet.Points[index];
                            newPoint.Position = nuv.Position;
                            newPoint.UV.Y = 0;
                        }
                        
                        workingSegment.Value.Loop = workingLoop;
                        newLoop.Segments.Remove(workingSegment);
                        workingLoop.Segments.AddAfter(workingLoopNode, workingSegment);
                        workingLoopNode = workingLoopNode.Next;
                    }

                    // Only the second segment's end points are collapsed; its interior points keep
                    // their sampled positions and V.
                    m_oLoopSet.Points[nextSegment.Value.First.Value].Position = nuv.Position;
                    m_oLoopSet.Points[nextSegment.Value.First.Value].UV.Y = 0;
                    m_oLoopSet.Points[nextSegment.Value.Last.Value].Position = nuv.Position;
                    m_oLoopSet.Points[nextSegment.Value.Last.Value].UV.Y = 0;
                    nextSegment.Value.Loop = workingLoop;
                    newLoop.Segments.Remove(nextSegment);
                    workingLoop.Segments.AddAfter(workingLoopNode, nextSegment);
                    workingLoopNode = workingLoopNode.Next;

                    currentPoint = lastSegment.Value.Last;
                    while (currentPoint != null)
                    {
                        PositionNormalUV newPoint = m_oLoopSet.Points[currentPoint.Value];
                        // Mirror of the first trim, working from the tail: with material on the
                        // left, trailing points with U ≥ u2.X are dropped.
                        if (!(m_bMaterialToLeft ^ newPoint.UV.X < u2.X))
                            break;
                        lastSegment.Value.RemoveLast();
                        currentPoint = lastSegment.Value.Last;
                    }
                    if (lastSegment.Value.Count > 0)
                    {
                        foreach (int index in lastSegment.Value.List)
                        {
                            PositionNormalUV newPoint = m_oLoopSet.Points[index];
                            newPoint.Position = nuv.Position;
                            newPoint.UV.Y = 0;
                        }

                        lastSegment.Value.Loop = workingLoop;
                        newLoop.Segments.Remove(lastSegment);
                        workingLoop.Segments.AddAfter(workingLoopNode, lastSegment);
                        workingLoopNode = workingLoopNode.Next;
                    }

                    // The original degenerate segment is removed last, after the new pieces are
                    // linked in behind it.
                    workingLoop.Segments.Remove(segmentNode);
                }
            }
        }

        /// <summary>
        /// Apex points are recognized by V equal to zero under FloatUtil.Equals, which is where
        /// ProcessDegenerateSegment puts them.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return FloatUtil.Equals(pnuv.UV.Y, 0d);
        }

        //INSTRUMENTATION
        public static Stopwatch timer = new Stopwatch();
        /// <summary>
        /// Static, so this count and the timer above cover all ConeBuilder instances.
        /// </summary>
        public static int BuildCount = 0;
    }
}
