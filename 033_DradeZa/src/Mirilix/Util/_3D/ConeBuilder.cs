/*
 * Meshes a cone surface described by an apex and a unit axis, mapping each point to U, its angle
 * about the axis measured from a reference direction, and V, its signed distance from the apex
 * along the axis. The constructors take the apex and axis from a transformed PRC cone, from two
 * boundary circles, from an analytic apex and axis point, or from two given points. Each BuildMesh
 * or AddToMesh call first picks a trim point away from the apex, which fills in a missing
 * reference direction or semi-angle. It then hands a nearly flat cone to PlaneBuilder, or passes
 * the loops to base meshing through SetTrimLoops; the overrides here supply the UV mapping, the
 * normals and the vertex hooks. V is rescaled by the largest |V| seen, and loop segments collapsed
 * onto the apex are widened into an edge at V = 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.FaceBase;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.Surface;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Exceptions;
using Direct3D = SlimDX.Direct3D9;
using System.Diagnostics;
using Mirilix.Util._3D.ParameterizedLoops;

namespace Mirilix.Util._3D
{
    public class ConeBuilder : MeshBuilder
    {
        /// <summary>
        /// Static, so the elapsed time adds up over every build of every instance; each BuildMesh
        /// and AddToMesh call starts and stops it once.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        /// <summary>
        /// Static count of finished builds across all instances; it is incremented once per
        /// BuildMesh or AddToMesh call.
        /// </summary>
        public static int BuildCount = 0;


        /// <summary>
        /// Half-angle of the cone in radians; the value 0 means it is still unknown and is worked
        /// out in _Cone_AdjustAngles from a trim point.
        /// </summary>
        private double m_fSemiAngle;
        /// <summary>
        /// Largest |V| seen so far, reset to Double.MinValue at the start of each build; it is the
        /// scale that maps V to and from the range ±5.
        /// </summary>
        private double m_fLargestVCoordinate;
        /// <summary>
        /// Direction of U = 0 about the axis; a zero length means unset, and _Cone_AdjustAngles
        /// then derives it from a trim point.
        /// </summary>
        private PRCVector3d m_xAxis;
        /// <summary>
        /// Unit direction of the cone axis, pointing from the apex into the cone.
        /// </summary>
        private PRCVector3d m_vAxis;
        /// <summary>
        /// Apex of the cone, the origin for both V and the normal computations.
        /// </summary>
        private PRCVector3d m_vLocation;

        #region Constructors

        /// <summary>
        /// Builds from a face whose surface is expected to be a PRCSurfaceCone. The cone's local
        /// frame has its axis along z, and its bottom circle of radius BottomRadius lies at z = 0.
        /// </summary>
        public ConeBuilder(double pSemiAngle, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTrimmingFace.Tolerance)
        {
            PRCSurfaceCone csc = pTrimmingFace.Surface as PRCSurfaceCone;
            m_vAxis = csc.Transform.Transformation.RotateVector(new PRCVector3d(0.0, 0.0, 1.0));
            m_vAxis.Colinearize();
            // The apex lies where the radius shrinks to zero: z = −r / tan(semi-angle). For
            // example, r = 1 and a semi-angle of π/4 give z = −1.
            double z = -csc.BottomRadius / Math.Tan(csc.SemiAngle);
            m_vLocation = csc.Transform.Transformation.TransformVector(new PRCVector3d(0.0, 0.0, z));
            m_fSemiAngle = pSemiAngle;
            m_xAxis = csc.Transform.Transformation.RotateVector(new PRCVector3d(1.0, 0.0, 0.0));
            m_xAxis.Colinearize();
        }

        /// <summary>
        /// Builds from a compressed iso-cone, deriving the apex and axis from the two circular trim
        /// curves of its boundary. The reference direction and the semi-angle stay unset and are
        /// filled in later from a trim point.
        /// </summary>
        public ConeBuilder(PRCIsoCone pIsoCone)
            : base(true, false, !pIsoCone.Boundary.OrientationLoopWithSurface, pIsoCone.Boundary.OrientationSurfaceWithShell, pIsoCone.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pIsoCone.Shell.CyrariaData.Context.Tolerance)
        {
            PRCCompressedCircle firstCircle, secondCircle;
            // The boundary is read as circle, line, circle, starting either at the first or at the
            // second trim curve.
            if (pIsoCone.Boundary.FirstTrimCurve is PRCCompressedCircle)
            {
                firstCircle = (PRCCompressedCircle)pIsoCone.Boundary.FirstTrimCurve;
                PRCCompressedLine line = (PRCCompressedLine)pIsoCone.Boundary.SecondTrimCurve;
                secondCircle = (PRCCompressedCircle)pIsoCone.Boundary.ThirdTrimCurve;
            }
            else
            {
                firstCircle = (PRCCompressedCircle)pIsoCone.Boundary.SecondTrimCurve;
                PRCCompressedLine line = (PRCCompressedLine)pIsoCone.Boundary.ThirdTrimCurve;

                secondCircle = (PRCCompressedCircle)pIsoCone.Boundary.FourthTrimCurve;
            }

            PRCCompressedCircle tmp;
            // Swaps the circles so that firstCircle is always the larger one, which the apex
            // formula below depends on.
            if (firstCircle.Radius.LengthSquared() < secondCircle.Radius.LengthSquared())
            {
                tmp = firstCircle;
                firstCircle = secondCircle;
                secondCircle = tmp;
            }

            PRCVector3d centerVector = secondCircle.Center - firstCircle.Center;
            double dDistanceBetweenCircles = centerVector.Length();

            double dLargestRadiusLength = firstCircle.Radius.Length();
            double dSmallestRadiusLength = secondCircle.Radius.Length();

            // By similar triangles, the apex lies at distance R·d/(R − r) from the larger circle's
            // center, towards the smaller one. For example, R = 2, r = 1 and d = 3 give dZ = 6,
            // which is 3 beyond the smaller circle. The two radii must differ, or the denominator
            // is zero.
            double dZ = (dLargestRadiusLength * dDistanceBetweenCircles) / (dLargestRadiusLength - dSmallestRadiusLength);

            centerVector.Colinearize();
            m_vLocation = firstCircle.Center + centerVector * dZ;


            // The axis points from the apex back towards the larger circle.
            m_vAxis = firstCircle.Center - m_vLocation;
            m_vAxis.Colinearize();
        }

        /// <summary>
        /// Builds from an analytic cone's apex and axis point; the semi-angle and the reference
        /// direction are derived later.
        /// </summary>
        public ConeBuilder(PRCAnaCone pAnaCone)
            : base(true, false, false, pAnaCone.Boundary.OrientationSurfaceWithShell, pAnaCone.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pAnaCone.Shell.CyrariaData.Context.Tolerance)
        {
            m_vAxis = pAnaCone.Axis.Position - pAnaCone.Apex.Position;
            m_vAxis.Colinearize();

            m_vLocation = pAnaCone.Apex.Position;
        }

        /// <summary>
        /// Builds from an axis point and an apex point; the semi-angle and the reference direction
        /// are derived later from the trim loops given at build time.
        /// </summary>
        public ConeBuilder(PRCVector3d pAxisPoint, PRCVector3d pApexPoint, List<List<PRCVector3d>> pTrimLoops, double pTolerance = 0.01f, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTolerance)
        {
            m_vAxis = pAxisPoint - pApexPoint;
            m_vAxis.Colinearize();

            m_vLocation = pApexPoint;
        }

        #endregion

        /// <summary>
        /// Walks the loops in order and returns the first point that is not within tolerance of the
        /// apex. If every point coincides with it, the last point checked is returned. The first
        /// loop must be non-empty, and the points are looked up through MeshInfo, so MeshInfo has
        /// to be set first.
        /// </summary>
        private PRCVector3d _Cone_DetermineAndAdjustConeLocation(List<List<int>> pTrimLoops)
        {
            int c1, c2;
            c1 = c2 = 0;
            PRCVector3d pPoint = MeshInfo.Points[pTrimLoops[0][0]];

            while (Vector3PRCComparer.VectorCompare(pPoint, m_vLocation, m_fTolerance))
            {
                if (c2 == pTrimLoops[c1].Count)
                {
                    c1++;
                    c2 = 0;
                    if (c1 == pTrimLoops.Count)
                        break;
                }

                pPoint = MeshInfo.Points[pTrimLoops[c1][c2++]];
            }

            return pPoint;
        }

        /// <summary>
        /// Same search as the index overload, but over the point lists themselves.
        /// </summary>
        private PRCVector3d _Cone_DetermineAndAdjustConeLocation(List<List<PRCVector3d>> pTrimLoops)
        {
            int c1, c2;
            c1 = c2 = 0;
            PRCVector3d pPoint = pTrimLoops[0][0];

            while (Vector3PRCComparer.VectorCompare(pPoint, m_vLocation, m_fTolerance))
            {
                if (c2 == pTrimLoops[c1].Count)
                {
                    c1++;
                    c2 = 0;
                    if (c1 == pTrimLoops.Count)
                        break;
                }

                pPoint = pTrimLoops[c1][c2++];
            }

            return pPoint;
        }

        /// <summary>
        /// Same search as the index overload, but over the positions of the PositionNormalUV
        /// entries.
        /// </summary>
        private PRCVector3d _Cone_DetermineAndAdjustConeLocation(List<List<PositionNormalUV>> pTrimLoops)
        {
            int c1, c2;
            c1 = c2 = 0;
            PRCVector3d pPoint = pTrimLoops[0][0].Position;

            while (Vector3PRCComparer.VectorCompare(pPoint, m_vLocation, m_fTolerance))
            {
                if (c2 == pTrimLoops[c1].Count)
                {
                    c1++;
                    c2 = 0;
                    if (c1 == pTrimLoops.Count)
                        break;
                }

                pPoint = pTrimLoops[c1][c2++].Position;
            }

            return pPoint;
        }

        /// <summary>
        /// Projects the point onto the axis to find the center of its circle. That point then gives
        /// the reference direction (center → point) and the semi-angle, the angle between the axis
        /// and the apex-to-point line. For example, apex at the origin, axis z and point (1,0,1)
        /// give the center (0,0,1), xAxis = (1,0,0) and a semi-angle of acos(1/√2) = π/4.
        /// </summary>
        private void _Cone_AdjustAngles(PRCVector3d pPoint)
        {
            PRCVector3d vPoint = pPoint;

            PRCVector3d center = m_vLocation + m_vAxis * PRCVector3d.DotProduct(m_vAxis, vPoint - m_vLocation); ;

            if (m_xAxis.LengthSquared() == 0.0)
            {
                m_xAxis = vPoint - center;
                m_xAxis.Colinearize();
            }

            if (m_fSemiAngle == 0.0)
            {
                PRCVector3d a = center - m_vLocation;
                a.Colinearize();
                PRCVector3d b = vPoint - m_vLocation;
                b.Colinearize();
                m_fSemiAngle = Math.Acos(PRCVector3d.DotProduct(a, b));
                MeshBuilder.WriteLine("semiangle: " + m_fSemiAngle);
            }
        }

        /// <summary>
        /// Keeps the running maximum of |V|, which later scales V.
        /// </summary>
        internal override void VertexAdded(PositionNormalUV pnuv)
        {
            if (Math.Abs(pnuv.UV.V) > m_fLargestVCoordinate)
                m_fLargestVCoordinate = Math.Abs(pnuv.UV.V);
        }

        /// <summary>
        /// Rescales V so that the largest |V| becomes 5. For example, with a largest |V| of 20, a V
        /// of 10 becomes 2.5; ConvertFromUV reverses this.
        /// </summary>
        internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
            pnuv.UV.V = pnuv.UV.V / m_fLargestVCoordinate * 5.0;
        }

        public override APart3D BuildMesh(List<List<PRCVector3d>> pTrimLoops, Direct3D.Device pDevice, Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform, Shader3D pShader, String pName, Boolean pOutwardFacingNormals)
        {
            timer.Start();
            // The reset comes before any vertex is seen, so that VertexAdded collects the maximum
            // for this build only.
            m_fLargestVCoordinate = Double.MinValue;

            // A trim point away from the apex is needed here, because a point at the apex gives no
            // direction for the reference axis or the semi-angle.
            this._Cone_AdjustAngles(this._Cone_DetermineAndAdjustConeLocation(pTrimLoops));

            // A semi-angle above this threshold, just under π/2, means the cone is nearly flat. It
            // is then meshed as a plane normal to the axis, taking an in-plane direction from the
            // first two trim points. This branch stops the timer and counts the build before
            // returning.
            if (m_fSemiAngle > 1.55508836352694787496573083113692)
            {
                timer.Stop();
                BuildCount++;
                // The in-plane direction runs from the first to the second point of the first
                // loop, so that loop needs at least two distinct points.
                PRCVector3d axis = pTrimLoops[0][1] - pTrimLoops[0][0];
                axis.Colinearize();

                PRCVector3d normal = m_vAxis;
                // The plane normal is the cone axis, reversed when the material lies to the left,
                // so the facing agrees with the loop orientation.
                if (m_bMaterialToLeft)
                {
                    normal = -normal;
                }
                PlaneBuilder pb = new PlaneBuilder(normal, m_vLocation, axis, PRCVector3d.CrossProduct(normal, axis), m_fTolerance, true, false, true);
                
                return pb.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            }

            SetTrimLoops(pTrimLoops);
            APart3D part = AuxBuildMesh(pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return part;
        }

        /// <summary>
        /// Same sequence as the overload above, reading positions from the PositionNormalUV
        /// entries.
        /// </summary>
        public override APart3D BuildMesh(List<List<PositionNormalUV>> pTrimLoops, Direct3D.Device pDevice, Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform, Shader3D pShader, String pName, Boolean pOutwardFacingNormals)
        {
            timer.Start();
            m_fLargestVCoordinate = Double.MinValue;

            this._Cone_AdjustAngles(this._Cone_DetermineAndAdjustConeLocation(pTrimLoops));

            if (m_fSemiAngle > 1.55508836352694787496573083113692)
            {
                timer.Stop();
                BuildCount++;
                PRCVector3d axis = pTrimLoops[0][1].Position - pTrimLoops[0][0].Position;
                axis.Colinearize();

                PRCVector3d normal = m_vAxis;
                if (m_bMaterialToLeft)
                {
                    normal = -normal;
                }
                PlaneBuilder pb = new PlaneBuilder(normal, m_vLocation, axis, PRCVector3d.CrossProduct(normal, axis), m_fTolerance, true, false, true);

                return pb.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            }

            SetTrimLoops(pTrimLoops);
            APart3D part = AuxBuildMesh(pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return part;
        }

        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            timer.Start();
            // MeshInfo must be assigned before the apex search, because the index overload looks
            // the points up in MeshInfo.Points.
            MeshInfo = pMeshInfo;
            m_fLargestVCoordinate = Double.MinValue;

            this._Cone_AdjustAngles(this._Cone_DetermineAndAdjustConeLocation(pTrimLoops));

            if (m_fSemiAngle > 1.55508836352694787496573083113692)
            {
                PRCVector3d axis = MeshInfo.Points[pTrimLoops[0][1]] - MeshInfo.Points[pTrimLoops[0][0]];
                axis.Colinearize();

                PRCVector3d normal = m_vAxis;
                if (m_bMaterialToLeft)
                {
                    normal = -normal;
                }
                PlaneBuilder pb = new PlaneBuilder(normal, m_vLocation, axis, PRCVector3d.CrossProduct(normal, axis), m_fTolerance, true, false, true);
                pb.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
            }
            else
            {
                SetTrimLoops(pTrimLoops);
                AuxAddToMesh(pAttributeIndex);
               
            }
            // Both branches are timed and counted here, as in the BuildMesh overloads.
            timer.Stop();
            BuildCount++;
        }

        /// <summary>
        /// Projects the position onto the axis at height h with radial distance ρ. It then
        /// subtracts the axis point at h + ρ·tan(semi-angle), which leaves a vector perpendicular
        /// to the cone's generating line. For example, with a semi-angle of π/4, h = 1 and ρ = 1,
        /// the vector is (radial 1, axial −1), normalized.
        /// </summary>
        public override PRCVector3d GetNormal(PRCVector3d pPosition)
        {
            PRCVector3d Axis = pPosition - m_vLocation;
            double AxisLength = PRCVector3d.DotProduct(Axis, m_vAxis);
            PRCVector3d pAxisPos = m_vLocation + m_vAxis * AxisLength;
            PRCVector3d yAxisVec = pPosition - pAxisPos;

            double yAxisLength = yAxisVec.Length();
            PRCVector3d Normal = pPosition - (m_vLocation + m_vAxis * (AxisLength + Math.Tan(m_fSemiAngle) * yAxisLength));
            Normal.Colinearize();
            if (!OutwardFacingNormals)
                return -Normal;
            return Normal;            
        }

        /// <summary>
        /// Builds the normal at U = 0 by tilting the axis by π/2 − semi-angle about the direction
        /// perpendicular to both xAxis and the axis. The sign of V picks which nappe of the double
        /// cone is meant. The result is then turned about the axis by U.
        /// </summary>
        public override PRCVector3d GetNormal(UVPair pUV)
        {
            PRCVector3d binormal;

            if (pUV.V > 0.0)
            {
                binormal = PRCVector3d.Rotate(-m_vAxis, PRCVector3d.CrossProduct(m_xAxis, m_vAxis), Math.PI / 2 - m_fSemiAngle);
            }
            else
            {
                binormal = PRCVector3d.Rotate(m_vAxis, -PRCVector3d.CrossProduct(m_xAxis, m_vAxis), Math.PI / 2 - m_fSemiAngle);
            }

            return PRCVector3d.Rotate(OutwardFacingNormals ? binormal : -binormal, m_vAxis, pUV.U);
        }

        /// <summary>
        /// U is the angle of the point about the axis from xAxis, in [0, 2π). V is its signed
        /// distance from the apex along the axis, left unscaled here; VertexAddedToFinalIndexLoop
        /// rescales it later.
        /// </summary>
        public override PositionNormalUV ConvertToUV(PRCVector3d pPoint)
        {
            PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
            pnuv.Position = pPoint;

            PRCVector3d Axis = pnuv.Position - m_vLocation;
            double AxisLength = PRCVector3d.DotProduct(Axis, m_vAxis);
            PRCVector3d pAxisPos = m_vLocation + m_vAxis * AxisLength;
            PRCVector3d yAxisVec = pnuv.Position - pAxisPos;

            //normal
            double yAxisLength = yAxisVec.Length();
            PRCVector3d Normal = pnuv.Position - (m_vLocation + m_vAxis * (AxisLength + Math.Tan(m_fSemiAngle) * yAxisLength));
            Normal.Colinearize();
            pnuv.Normal = OutwardFacingNormals ? Normal : -Normal;

            //uv point

            yAxisVec.Colinearize();
            double angleDot = PRCVector3d.DotProduct(yAxisVec, m_xAxis);
            double angle;

            // Dot products within 1e-8 of ±1 are snapped to exactly 0 or π, which keeps Math.Acos
            // from receiving values just outside [−1, 1] and returning NaN.
            if (angleDot >= 0.99999999)
                angle = 0.0;
            else if (angleDot <= -0.99999999)
                angle = Math.PI;
            else
                angle = Math.Acos(angleDot);

            // Acos alone covers only [0, π]. When the cross product points along the axis, the
            // point lies on the other side of xAxis, so the angle is mirrored to 2π − angle.
            if (PRCVector3d.DotProduct(PRCVector3d.CrossProduct(yAxisVec, m_xAxis), m_vAxis) > 0.0000001)
                angle = 2 * Math.PI - angle;

            pnuv.UV = new UVPair(angle, AxisLength);

            return pnuv;
        }
 
        /// <summary>
        /// Reverses the V scaling to get the axial distance, then steps out radially by
        /// distance·tan(semi-angle) in the direction xAxis turned by U. For example, with a largest
        /// |V| of 20, V = 2.5 and a semi-angle of π/4, the point lies 10 along the axis and 10 out
        /// from it.
        /// </summary>
        public override PRCVector3d ConvertFromUV(UVPair pUV)
        {
            double yLength = pUV.V * m_fLargestVCoordinate / 5.0;
            PRCVector3d axisPoint = m_vLocation + m_vAxis * yLength;

            PRCVector3d xPoint = PRCVector3d.Rotate(m_xAxis, m_vAxis, pUV.U);
            xPoint.Colinearize();

            return axisPoint + xPoint * (yLength * Math.Tan(m_fSemiAngle));
        }

        /// <summary>
        /// Replaces a loop segment that has collapsed onto the apex with a run of vertices that all
        /// sit at the apex, but carry V = 0 and a spread of U values. This turns the single apex
        /// point into an edge in UV space. The run is sampled from a full circle of radius
        /// tan(semi-angle)·largest V, and its orientation follows the material side.
        /// </summary>
        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            // When the loop has only this one segment, the whole loop becomes a full ring of apex
            // copies spanning every U, and it replaces the original loop in the set.
            if (segmentNode.List.Count == 1)
            {
                PositionNormalUV pnuv = m_oLoopSet.Points[segmentNode.Value.First.Value];
                PRCVector3d axis = m_vAxis;

                if (!m_bMaterialToLeft)
                    axis = -axis;

                double yAxisLength = Math.Tan(m_fSemiAngle) * m_fLargestVCoordinate;

                PRCCompressedCircle outerCircle = PRCCompressedCircle.CreateFullCircle(m_vLocation + m_vAxis * m_fLargestVCoordinate, m_xAxis * yAxisLength, axis, m_fTolerance);
                ParameterizedLoop newLoop = new ParameterizedLoop(m_oLoopSet, MeshInfo.ProcessVertexList(outerCircle.CoordinateVector(m_fTolerance)), null);

                ParameterizedLoop.LoopIterator loopIt = new ParameterizedLoop.LoopIterator(newLoop.Segments.First, newLoop.Segments.First.Value.First);

                m_oLoopSet.Points[loopIt.Value.Value].UV.V = 0;
                m_oLoopSet.Points[loopIt.Value.Value].Position = pnuv.Position;
                loopIt.Advance();

                while (loopIt.Value != newLoop.Segments.First.Value.First)
                {
                    m_oLoopSet.Points[loopIt.Value.Value].UV.V = 0;
                    m_oLoopSet.Points[loopIt.Value.Value].Position = pnuv.Position;
                    loopIt.Advance();
                }

                m_oLoopSet.Loops.Remove(segmentNode.Value.Loop);
                m_oLoopSet.Loops.AddLast(newLoop);
            }
            else
            {
                // Otherwise, the neighbors before and after the degenerate vertex set the U range
                // to fill, and the sampled circle starts at the previous neighbor's U.
                ParameterizedLoop.LoopIterator loopIt = new ParameterizedLoop.LoopIterator(segmentNode, segmentNode.Value.First);

                PositionNormalUV pnuv = m_oLoopSet.Points[loopIt.Value.Value];
                UVPair previous = m_oLoopSet.Points[loopIt.Previous.Value].UV;
                UVPair next = m_oLoopSet.Points[loopIt.Next.Value].UV;

                PRCVector3d axis = m_vAxis;

                if (!m_bMaterialToLeft)
                    axis = -axis;

                double yAxisLength = Math.Tan(m_fSemiAngle) * m_fLargestVCoordinate;

                PRCCompressedCircle outerCircle = PRCCompressedCircle.CreateFullCircle(m_vLocation + m_vAxis * m_fLargestVCoordinate, PRCVector3d.Rotate(m_xAxis * yAxisLength, axis, previous.U), axis, m_fTolerance);

                List<PositionNormalUV> outerCircleVertices = m_oLoopSet.ConvertPoints(outerCircle.CoordinateVector(m_fTolerance), true, UVPair.Zero);

                // The U range runs in the direction of the loop without crossing the seam, so the
                // circle samples inside [previous.U, next.U] are appended, collapsed to the apex.
                // The original degenerate vertex is removed afterwards.
                if ((m_bMaterialToLeft && previous.U < next.U) || (!m_bMaterialToLeft && previous.U > next.U))
                {
                    // The last circle sample is skipped.
                    for (int j = 0; j < outerCircleVertices.Count - 1; j++)
                    {
                        PositionNormalUV newVertex = outerCircleVertices[j];

                        if (m_bMaterialToLeft && (newVertex.UV.U < previous.U || newVertex.UV.U > next.U))
                            continue;

                        if (!m_bMaterialToLeft && (newVertex.UV.U > previous.U || newVertex.UV.U < next.U))
                            continue;

                        newVertex.Position = pnuv.Position;
                        newVertex.UV.V = 0;

                        int index = m_oLoopSet.Points.Count;
                        m_oLoopSet.Points.Add(newVertex);

                        segmentNode.Value.AddVertex(index, m_oLoopSet.Points);
                    }

                    segmentNode.Value.RemoveFirst();
                }
                else
                {
                    // The U range wraps across the seam at U = 0, so the circle is built as its
                    // own loop and its segments are spliced into the loop that owns the previous
                    // segment.
                    loopIt.Retreat();
                    ParameterizedLoop originalLoop = loopIt.CurrentSegment.Value.Loop;

                    ParameterizedLoop newLoop = new ParameterizedLoop(m_oLoopSet, outerCircleVertices, false);
                    LinkedListNode<ALoopSegment> insert = segmentNode;

                    LinkedListNode<ALoopSegment> newFirst = newLoop.Segments.First;
                    LinkedListNode<ALoopSegment> newMiddle = newLoop.Segments.First.Next;

                    LinkedListNode<ALoopSegment> newLast = newLoop.Segments.Last;

                    LinkedListNode<int> node = newFirst.Value.First;
                    while (node != null)
                    {
                        PositionNormalUV temp = m_oLoopSet.Points[node.Value];
                        // With material to the left, this drops the leading samples whose U is at
                        // most previous.U. With material to the right, it drops those whose U is
                        // above it. The loop stops at the first sample that lies inside the range.
                        if (!(m_bMaterialToLeft ^ (temp.UV.U > previous.U)))
                            break;
                        newFirst.Value.RemoveFirst();
                        node = newFirst.Value.First;
                    }

                    if (newFirst.Value.Count > 0)
                    {
                        foreach (int i in newFirst.Value.List)
                        {
                            PositionNormalUV tmp = m_oLoopSet.Points[i];
                            tmp.Position = pnuv.Position;
                            tmp.UV.V = 0;
                        }

                        newFirst.Value.Loop = originalLoop;
                        newLoop.Segments.Remove(newFirst);
                        originalLoop.Segments.AddAfter(insert, newFirst);
                        insert = insert.Next;
                    }

                    // Only the endpoints of the middle segment are moved to the apex.
                    m_oLoopSet.Points[newMiddle.Value.First.Value].Position = pnuv.Position;
                    m_oLoopSet.Points[newMiddle.Value.First.Value].UV.V = 0;
                    m_oLoopSet.Points[newMiddle.Value.Last.Value].Position = pnuv.Position;
                    m_oLoopSet.Points[newMiddle.Value.Last.Value].UV.V = 0;

                    newMiddle.Value.Loop = originalLoop;
                    newLoop.Segments.Remove(newMiddle);
                    originalLoop.Segments.AddAfter(insert, newMiddle);
                    insert = insert.Next;

                    for (node = newLast.Value.Last; node != null; )
                    {
                        PositionNormalUV temp = m_oLoopSet.Points[node.Value];
                        // This trims the trailing samples beyond next.U from the end, using the
                        // mirrored test.
                        if (!(m_bMaterialToLeft ^ (temp.UV.U < next.U)))
                            break;

                        newLast.Value.RemoveLast();
                        node = newLast.Value.Last;
                    }

                    if (newLast.Value.Count > 0)
                    {
                        foreach (int i in newLast.Value.List)
                        {
                            PositionNormalUV tmp = m_oLoopSet.Points[i];
                            tmp.Position = pnuv.Position;
                            tmp.UV.V = 0;
                        }

                        newLast.Value.Loop = originalLoop;
                        newLoop.Segments.Remove(newLast);
                        originalLoop.Segments.AddAfter(insert, newLast);
                        insert = insert.Next;
                    }
                    // The spliced segments now replace the original degenerate segment.
                    originalLoop.Segments.Remove(segmentNode);
                }
            }
        }

        /// <summary>
        /// Points collapsed onto the apex are given V = 0 above, and a point at the apex itself has
        /// zero axial distance, so V ≈ 0 marks them.
        /// </summary>
        public override Boolean VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return MeshBuilder.m_oDC.Equals(pnuv.UV.V, 0.0);
        }
    }
}
