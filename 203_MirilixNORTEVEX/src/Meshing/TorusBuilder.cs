/*
 * Meshes a torus surface in a (U, V) parameter space, where U is the angle around the axis zDir
 * measured from majorDir and V is the angle around the tube measured from zDir. Each constructor
 * reduces its input to the same centre, axis, U=0 direction and two radii. The trim-loop AddToMesh
 * hands the work to the base pipeline, while the domain AddToMesh samples the whole surface in
 * rings and triangulates the samples itself. ConvertToUV, ConvertFromUV and the two GetNormal
 * overloads map between world space and (U, V), and the edge filling, degenerate-point and
 * interior-point steps all rely on them. The static timer and BuildCount are shared by every
 * instance and are never reset here.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.Meshing.ParameterizedLoops;
using System.Diagnostics;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.Meshing
{
    public class TorusBuilder : MeshBuilder
    {
        /// <summary>
        /// Started and stopped inside each AddToMesh call, so it adds up the meshing time of all
        /// torus builds in the process.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        /// <summary>
        /// Increased by one at the end of each AddToMesh call, for either overload.
        /// </summary>
        public static int BuildCount = 0;

        private BBVector3 center;
        /// <summary>
        /// Direction in which U is zero; every constructor builds it perpendicular to zDir.
        /// </summary>
        private BBVector3 majorDir;
        private BBVector3 minorDir;
        private double majorRadius;
        private double minorRadius;


        /// <summary>
        /// Torus axis; V is measured as the tube angle from this direction.
        /// </summary>
        BBVector3 zDir;

        /// <summary>
        /// Set by ConvertToUV when it flips the radial direction of a point; the trim-loop
        /// AddToMesh clears it before each run.
        /// </summary>
        bool hackFlag;

        public List<BBVector3> interiorCircle;
        public List<BBVector3> closingCircle;

        /// <summary>
        /// Axis and scalar radii are given directly; majorDir is any direction perpendicular to the
        /// normal.
        /// </summary>
        public TorusBuilder(BBVector3 pCenter, BBVector3 pNormal, double pMajorRadius, double pMinorRadius, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            :base(true, true, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE, pTolerance)
        {
            this.center = pCenter;
            this.zDir = pNormal;
            this.zDir.Normalize();
            this.majorRadius = pMajorRadius;
            this.minorRadius = pMinorRadius;
            // The cross product with the X axis is exactly zero only when the axis is parallel to
            // X, and then Y is used instead; for example, an axis of (1,0,0) gives majorDir
            // (0,0,1).
            this.majorDir = BBVector3.Cross(this.zDir , new BBVector3(1, 0, 0));
            if (this.majorDir.LengthSquared() == 0)
                this.majorDir = BBVector3.Cross(this.zDir , new BBVector3(0, 1, 0));
            this.majorDir.Normalize();
            this.minorDir = this.zDir;
        }
        /// <summary>
        /// The lengths of the two vectors are the radii; vectors within about 0.26 degrees of
        /// parallel (|cos| &gt; 0.99999) are rejected with an exception.
        /// </summary>
        public TorusBuilder(BBVector3 pCenter, BBVector3 pMajorRadius, BBVector3 pMinorRadius, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, true, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.TORUS_MODE, pTolerance)
        {
            if (Math.Abs(BBVector3.Dot(pMajorRadius.Normalized(), pMinorRadius.Normalized())) > .99999)
                throw new Exception("can't make torus because radii are colinear");
            this.center = pCenter;
            this.majorDir = pMajorRadius;
            this.minorDir = pMinorRadius;
            this.majorRadius = pMajorRadius.Length();
            this.minorRadius = pMinorRadius.Length();
            this.majorDir.Normalize();
            this.minorDir.Normalize();
            // major × (minor × major) equals minor − major·(major·minor) for a unit major, so the
            // axis is the part of the minor direction perpendicular to majorDir, lying in the
            // plane of the two radii.
            BBVector3 tempV = BBVector3.Cross(this.minorDir , this.majorDir);
            this.zDir = BBVector3.Cross(this.majorDir , tempV);
            this.zDir.Normalize();
        }
        /// <summary>
        /// The lengths of the X and Y axes of the analytic torus give the radii, and the axis is
        /// their normalized cross product.
        /// </summary>
        public TorusBuilder(PRCAnaTorus pTorus)
            : base(true, 
            true, 
            false, 
            pTorus.Boundary.OrientationSurfaceWithShell, 
            pTorus.Shell.CyrariaData.Context.OuterLoopFirst, 
            true, 
            MeshTriangulator.FlipMode.TORUS_MODE, 
            pTorus.Shell.CyrariaData.Context.Tolerance)
        {
            this.majorDir = pTorus.Xaxis;
            this.minorDir = pTorus.Yaxis;
            this.majorRadius = majorDir.Length();
            this.minorRadius = minorDir.Length();
            
            this.majorDir.Normalize();
            this.minorDir.Normalize();
            
            this.center = pTorus.Center.Position;
            this.zDir = BBVector3.Cross(this.minorDir , this.majorDir);
            this.zDir.Normalize();
        }
        /// <summary>
        /// Rebuilds the torus from the two circles that bound the iso face; FirstIsMajorRadius says
        /// which of the two is the major circle.
        /// </summary>
        public TorusBuilder(PRCIsoTorus pTorus)
            : base(true, 
            true, 
            !pTorus.Boundary.OrientationLoopWithSurface, 
            pTorus.Boundary.OrientationSurfaceWithShell, 
            pTorus.Shell.CyrariaData.Context.OuterLoopFirst,
            true,
            MeshTriangulator.FlipMode.TORUS_MODE,
            pTorus.Shell.CyrariaData.Context.Tolerance)
        {
            PRCContentCompressedIsoFace face = pTorus.Boundary;
            PRCCompressedCircle circleOne = (PRCCompressedCircle)face.FirstTrimCurve;
            PRCCompressedCircle circleTwo = (PRCCompressedCircle)face.SecondTrimCurve;
            PRCCompressedCircle majorCircle;
            PRCCompressedCircle minorCircle;
            if (pTorus.FirstIsMajorRadius)
            {
                majorCircle = circleOne;
                minorCircle = circleTwo;
            }
            else
            {
                minorCircle = circleOne;
                majorCircle = circleTwo;
            }
            zDir = majorCircle.Normal;
            zDir.Normalize();
            // Moves the major circle's centre along its normal to the height of the minor circle's
            // centre; for example, centre (0,0,0), normal (0,0,1) and minor centre (5,0,2) give
            // centre (0,0,2) and a major radius of 5.
            center = majorCircle.Center + majorCircle.Normal * BBVector3.Dot(majorCircle.Normal, minorCircle.Center - majorCircle.Center);
            majorRadius = (minorCircle.Center - center).Length();
            minorRadius = minorCircle.Radius.Length();
            majorDir = BBVector3.Cross(zDir , new BBVector3(1, 0, 0));
            if (majorDir.LengthSquared() == 0)
                majorDir = BBVector3.Cross(zDir , new BBVector3(0, 1, 0));
            majorDir.Normalize();
            minorDir = zDir;
        }
        /// <summary>
        /// The face's Surface must be a PRCSurfaceTorus, since the cast result is used without a
        /// check; the tolerance is a tenth of the face tolerance.
        /// </summary>
        public TorusBuilder(PRCTopoFace pTrimmingFace, double pMajorRadius, double pMinorRadius, bool pOutwardFacingNormals = true)
            : base(true,
            true, 
            true, 
            pOutwardFacingNormals, 
            false, 
            true, 
            MeshTriangulator.FlipMode.TORUS_MODE, 
            pTrimmingFace.Tolerance / 10)
        {
            // Without a shell, OuterLoopFirst keeps the false passed to the base constructor.
            if (pTrimmingFace.Shell != null)
                OuterLoopFirst = pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst;

            PRCSurfaceTorus torus = pTrimmingFace.Surface as PRCSurfaceTorus;
            this.center = torus.Transform.TransformVector(BBVector3.Zero);
            // The axis and the U=0 direction are the local Z and X axes rotated by the surface
            // transform.
            this.zDir = torus.Transform.Transformation.RotateVector(new BBVector3(0, 0, 1));
            this.majorRadius = pMajorRadius;
            this.minorRadius = pMinorRadius;
            this.majorDir = torus.Transform.Transformation.RotateVector(new BBVector3(1, 0, 0));
            this.minorDir = this.zDir;
        }

        /// <summary>
        /// MeshInfo is assigned before SetTrimLoops and AuxAddToMesh, because ConvertToUV creates
        /// its points from it during those steps.
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            timer.Start();
            hackFlag = false;
            this.MeshInfo = pMeshInfo;
            this.SetTrimLoops(pTrimLoops);
            this.AuxAddToMesh(pAttributeIndex);
            timer.Stop();
            BuildCount++;
        }

        /// <summary>
        /// Meshes the full, untrimmed surface and does not read pDomain: it picks the V values from
        /// the tessellation of the tube circle at U=0, samples a ring of constant V over U from 0
        /// to 2π at each one, and triangulates all samples in UV.
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
        {
            timer.Start();
            this.MeshInfo = pMeshInfo;
            // This circle is the tube cross-section at U=0: its centre is on the major circle, it
            // starts at the top of the tube (zDir·r) and it turns about majorDir × zDir.
            PRCCompressedCircle majorCircle = PRCCompressedCircle.CreateFullCircle(this.center + this.majorDir * this.majorRadius, this.zDir * this.minorRadius, BBVector3.Cross(this.majorDir, this.zDir), this.m_fTolerance);
            List<BBVector3> worldpoints = majorCircle.NonRecursiveTesselate(this.m_fTolerance, false);

            List<PositionNormalUV> norteVexPoints = new List<PositionNormalUV>();
            List<int> indices = new List<int>();

            for (int i = 0; i < worldpoints.Count; i++)
            {
                // Only the V of each converted point is used; the last sample is forced to V = 2π
                // so the closing ring lies on the upper edge of the parameter range rather than
                // back at 0.
                PositionNormalUV uvpoint = this.ConvertToUV(worldpoints[i]);

                //set last uv to be 2 * pi
                if (i == worldpoints.Count - 1)
                    uvpoint.UV.Y = TwoPI;
                // Adaptive sampling along U at a fixed V, refined against ConvertFromUV to within
                // the tolerance.
                AdaptiveSurfaceEvaluator eval = new AdaptiveSurfaceEvaluator(this.ConvertFromUV, new BBVector2(0f, uvpoint.UV.Y), new BBVector2(TwoPI, uvpoint.UV.Y), this.m_fTolerance);
                LinkedList<AAdaptiveEvaluator<BBVector2, BBVector3>.Node> points = eval.EvaluateToNodes();
                foreach (AAdaptiveEvaluator<BBVector2, BBVector3>.Node n in points)
                {
                    PositionNormalUV p = new PositionNormalUV(pMeshInfo);
                    p.Position = n.OutValue;
                    p.UV = n.ParameterValue;
                    p.Normal = this.GetNormal(p.UV);
                    // Each sample gets its own sequential index, so the triangulator sees the
                    // points in the order they were generated.
                    indices.Add(indices.Count);
                    norteVexPoints.Add(p);
                }
            }
            List<int> outTriangles = this.TriangulateDelaunay(norteVexPoints, MeshTriangulator.FlipMode.TORUS_MODE, indices);
            this.AddTrianglesToMeshInfo(pAttributeIndex, norteVexPoints, outTriangles);
            timer.Stop();
            BuildCount++;
        }

        #region FillEdge_Along_
        /// <summary>
        /// Fills an edge of constant U, using only the start point's U, with points on the tube
        /// circle at that angle; the full circle is tessellated and InsertPointList_AlongV keeps
        /// the part between minV and maxV.
        /// </summary>
        public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
        {
            PositionNormalUV startpoint = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV endpoint = m_oLoopSet.Points[pEdge.Last.Value];

            double minU = startpoint.UV.X;
            double minV = Math.Min(startpoint.UV.Y, endpoint.UV.Y);
            double maxV = Math.Max(startpoint.UV.Y, endpoint.UV.Y);

            // The circle's normal is the tangent of the major circle at U = minU, negated for
            // increasing V, so the tessellation runs in the requested direction.
            BBVector3 normal = BBVector3.Cross(this.zDir, this.majorDir);
            normal = BBVector3.Rotate(normal, this.zDir, minU);
            normal.Normalize();
            if (pIncreasingValues)
                normal = -normal;

            // Centre of the tube cross-section at U = minU, found by turning the U=0 centre about
            // the axis.
            BBVector3 cornerPoint = this.center + BBVector3.Rotate(this.majorDir * this.majorRadius, this.zDir, minU);
            BBVector3 zDir = this.zDir * this.minorRadius;
            PRCCompressedCircle majorCircle = PRCCompressedCircle.CreateFullCircle(cornerPoint, zDir, normal, this.m_fTolerance);
            List<BBVector3> worldpoints = majorCircle.NonRecursiveTesselate(this.m_fTolerance, false);
            List<PositionNormalUV> finalpoints = this.m_oLoopSet.ConvertPoints(worldpoints, false, new BBVector2(0, minV));
            pEdge.InsertPointList_AlongV(finalpoints, pIncreasingValues, minV, maxV, minU);
        }
        /// <summary>
        /// Fills an edge of constant V, using only the start point's V, with points on the circle
        /// around the axis at that tube angle, limited to [minU, maxU] by InsertPointList_AlongU.
        /// </summary>
        public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
        {
            PositionNormalUV startpoint = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV endpoint = m_oLoopSet.Points[pEdge.Last.Value];

            double minV = startpoint.UV.Y;
            double minU = Math.Min(startpoint.UV.X, endpoint.UV.X);
            double maxU = Math.Max(startpoint.UV.X, endpoint.UV.X);

            BBVector3 normal = this.zDir;
            if (!pIncreasingValues)
                normal = -normal;

            // A ring of constant V lies at height r·cos V along the axis and at distance R − r·sin
            // V from it; V = 0 gives height r and radius R, and V = π/2 gives height 0 and radius
            // R − r.
            BBVector3 cornerPoint = this.center + this.zDir * this.minorRadius * Math.Cos(minV);
            BBVector3 zDir = this.majorDir * (this.majorRadius - this.minorRadius * Math.Sin(minV));
            PRCCompressedCircle minorCircle = PRCCompressedCircle.CreateFullCircle(cornerPoint, zDir, normal, this.m_fTolerance);
            List<BBVector3> worldpoints = minorCircle.NonRecursiveTesselate(this.m_fTolerance, false);
            List<PositionNormalUV> finalpoints = this.m_oLoopSet.ConvertPoints(worldpoints, false, new BBVector2(minU, 0));
            pEdge.InsertPointList_AlongU(finalpoints, pIncreasingValues, minU, maxU, minV);
        }
        #endregion
        #region Processing degenerate loop segments
        /// <summary>
        /// Moves the single point of a degenerate segment to the UV midpoint of the neighbouring
        /// segments' adjacent ends and recomputes its normal; only seg.First is changed.
        /// </summary>
        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            DegenerateSegment seg = segmentNode.Value as DegenerateSegment;
            ParameterizedLoopSet loopSet = seg.Loop.LoopSet;

            ALoopSegment prevSeg = ParameterizedLoopSet.retreatNode(segmentNode).Value;
            ALoopSegment nextSeg = ParameterizedLoopSet.advanceNode(segmentNode).Value;

            PositionNormalUV prevPoint = loopSet.Points[prevSeg.Last.Value];
            PositionNormalUV nextPoint = loopSet.Points[nextSeg.First.Value];
            PositionNormalUV midPoint = loopSet.Points[seg.First.Value];
            // When the ends are more than half a period apart, they lie on opposite sides of the
            // seam, so a period is added before halving; U values of 0.2 and 6.0 give (0.2 + 6.0 +
            // 2π)/2 ≈ 6.24 rather than 3.1.
            if (Math.Abs(prevPoint.UV.X - nextPoint.UV.X) > LengthU / 2)
                midPoint.UV.X = (prevPoint.UV.X + nextPoint.UV.X + LengthU) / 2;
            else
                midPoint.UV.X = (prevPoint.UV.X + nextPoint.UV.X) / 2;
            if (Math.Abs(prevPoint.UV.Y - nextPoint.UV.Y) > LengthV / 2)
                midPoint.UV.Y = (prevPoint.UV.Y + nextPoint.UV.Y + LengthV) / 2;
            else
                midPoint.UV.Y =(prevPoint.UV.Y + nextPoint.UV.Y) / 2;
            midPoint.Normal = GetNormal(midPoint.UV);
        }
        #endregion 
        #region helper method
        /// <summary>
        /// Drops the point's axial component to get its radial direction, takes the nearest point
        /// on the major circle, and uses the offset from it as the normal.
        /// </summary>
        public override BBVector3 GetNormal(BBVector3 pPoint)
        {
            BBVector3 tempV = pPoint - this.center;
            BBVector3 tempV2 = this.zDir * BBVector3.Dot(this.zDir, tempV);

            BBVector3 onMinorPoint = pPoint - tempV2;
            BBVector3 centerMinorPoint = onMinorPoint - this.center;
            centerMinorPoint.Normalize();
            BBVector3 onMajorPoint = this.center + (centerMinorPoint * this.majorRadius);
            tempV = pPoint - onMajorPoint;
            //check for weird cases where centerminor got flipped
            if (this.minorRadius > this.majorRadius)
            {
                double lengthSq = tempV.LengthSquared();
                double diff = Math.Abs(lengthSq - (this.minorRadius * this.minorRadius));
                double lengthSq2 = (pPoint - (this.center - (centerMinorPoint * this.majorRadius))).LengthSquared();
                double diff2 = Math.Abs(lengthSq2 - (this.minorRadius * this.minorRadius));

                //flip the center if the diff is worse
                if (diff > diff2)
                {
                    centerMinorPoint = -centerMinorPoint;
                    onMajorPoint = this.center + (centerMinorPoint * this.majorRadius);
                    tempV = pPoint - onMajorPoint;
                }
            }
            tempV.Normalize();

            if (OutwardFacingNormals)
                return tempV;
            else
                return -tempV;
        }

        /// <summary>
        /// Turns zDir by V about majorDir × zDir and then by U about the axis, the same rotations
        /// ConvertFromUV applies to the tube offset, so the result is the unit surface normal at
        /// that UV.
        /// </summary>
        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            BBVector3 tempV = this.zDir;
            BBVector3 tempY = BBVector3.Cross(this.majorDir, this.zDir);
            //rotate around y then around z
            tempV = BBVector3.Rotate(tempV, tempY, pUV.Y);
            tempV = BBVector3.Rotate(OutwardFacingNormals ? tempV : -tempV, this.zDir, pUV.X);
            return tempV;
        }
        /// <summary>
        /// At V = 0 the point is the top of the tube at U = 0, centre + R·majorDir + r·zDir; U then
        /// turns the whole offset about the axis.
        /// </summary>
        public override BBVector3 ConvertFromUV(BBVector2 pUV)
        {
            //generate offset from origin
            //rotate to minorU
            //rotate to majorU
            BBVector3 tempV = this.zDir * this.minorRadius;
            BBVector3 zY = BBVector3.Cross(this.majorDir, this.zDir);
            zY.Normalize();
            tempV = BBVector3.Rotate(tempV, zY, pUV.Y);
            tempV += this.majorDir * this.majorRadius;
            tempV = BBVector3.Rotate(tempV, this.zDir, pUV.X);
            return this.center + tempV;
        }
        /// <summary>
        /// Splits the point into a radial direction in the equatorial plane and an offset from the
        /// major circle, then finds U and V as angles with acos and fixes each one's half-turn by a
        /// side test.
        /// </summary>
        public override PositionNormalUV ConvertToUV(BBVector3 pPoint)
        {
            PositionNormalUV retVal = new PositionNormalUV(this.MeshInfo);
            retVal.Position = pPoint;
            BBVector3 tempV = pPoint - this.center;
            BBVector3 tempV2 = this.zDir * BBVector3.Dot(this.zDir, tempV);

            BBVector3 onMinorPoint = pPoint - tempV2;
            BBVector3 centerMinorPoint = onMinorPoint - this.center;
            centerMinorPoint.Normalize();
            BBVector3 onMajorPoint = this.center + (centerMinorPoint * this.majorRadius);
            tempV = pPoint - onMajorPoint;
            //calculate u
            double cosu = BBVector3.Dot(centerMinorPoint, this.majorDir);
            double U;
            // Values clamped near ±1 keep acos from returning NaN when rounding pushes the dot
            // product just past 1.
            if (cosu >= .99999999)
                U = 0;
            else if (cosu <= -.99999999)
                U = Math.PI;
            else
                U = Math.Acos(cosu);

            //check for weird cases where centerminor got flipped
            bool wasFlipped = false;
            // When r > R, the same nearest-ring choice as GetNormal is made; when it flips the
            // radial direction, U becomes π − U before the side test below and V is kept out of
            // the outer-half adjustment.
            if (this.minorRadius > this.majorRadius)
            {
                double lengthSq = tempV.LengthSquared();
                double diff = Math.Abs(lengthSq - (this.minorRadius * this.minorRadius));
                double lengthSq2 = (pPoint - (this.center - (centerMinorPoint * this.majorRadius))).LengthSquared();
                double diff2 = Math.Abs(lengthSq2 - (this.minorRadius * this.minorRadius));

                //flip the center if the diff is worse
                if (diff > diff2)
                {
                    hackFlag = true;
                    wasFlipped = true;
                    U = Math.PI - U;
                    if (U < 0) U += TwoPI;
                    centerMinorPoint = -centerMinorPoint;
                    onMajorPoint = this.center + (centerMinorPoint * this.majorRadius);
                    tempV = pPoint - onMajorPoint;

                }
                
            }

            // acos gives U only in [0, π]; points where (radial × majorDir)·zDir is positive are
            // on the other half-turn and get 2π − U, while points within 1e-7 of the U=0 or U=π
            // line keep their value.
            if (BBVector3.Dot(BBVector3.Cross(centerMinorPoint, this.majorDir), this.zDir) > 1e-7)
            {
                U = TwoPI - U;
            }

            //calculate normal
            BBVector3 tempV3 = OutwardFacingNormals ? tempV : -tempV;
            tempV3.Normalize();
            retVal.Normal = tempV3;

            // Angle between the tube offset and the axis gives V in [0, π].
            cosu = BBVector3.Dot(tempV.Normalized(), this.zDir);
            //calculate v
            double V;
            if (cosu >= .99999999)
                V = 0;
            else if (cosu <= -.99999999)
                V = Math.PI;
            else
                V = Math.Acos(cosu);

            // Points farther from the axis than R are on the outer half of the tube (V between π
            // and 2π), so they get 2π − V; the outer equator at distance R + r turns V = π/2 into
            // 3π/2, which matches R − r·sin(3π/2) = R + r.
            if (!wasFlipped && (onMinorPoint - this.center).Length() > majorRadius * 1.00000001)
                V = TwoPI - V;

            retVal.UV = new BBVector2(U, V);
            return retVal;
        }

        /// <summary>
        /// Tessellates the tube circle at U = 0 to get the V values for the interior rows, and
        /// passes them to generateInteriorPoints sorted by increasing V.
        /// </summary>
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops,
            List<PositionNormalUV> pTotalPoints)
        {
            PRCCompressedCircle majorCircle = PRCCompressedCircle.CreateFullCircle(this.center + this.majorDir * this.majorRadius, this.zDir * this.minorRadius, BBVector3.Cross(this.majorDir, this.zDir), this.m_fTolerance);
            List<BBVector3> worldpoints = majorCircle.NonRecursiveTesselate(this.m_fTolerance, false);
            List<PositionNormalUV> finalpoints = this.m_oLoopSet.ConvertPoints(worldpoints, true, BBVector2.Zero);
            // Added in 15.5 because the first and last points are the same on one of the radians
            finalpoints.RemoveAt(finalpoints.Count - 1);
            finalpoints.Sort(new PNUVSorter_IncreasingV());

            return generateInteriorPoints(finalpoints, pIndexLoops, pTotalPoints);
        }
        /// <summary>
        /// A vertex counts as lying on a collapsed edge exactly when its parameterization is marked
        /// invalid.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return pnuv.HasInvalidParameterization();
        }
        #endregion
    }

}
