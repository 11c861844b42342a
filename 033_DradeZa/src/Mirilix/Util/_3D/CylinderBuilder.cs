/*
 * Meshes a cylindrical surface by mapping points to and from a (U, V) parameter space, where U is
 * the angle around the axis measured from a reference direction and V is the signed distance along
 * the axis. Each constructor only fixes the axis direction and axis point. SetTrimLoops must run
 * before any UV conversion, because it derives the reference direction, radius and V range from
 * the first trim point. VertexAdded collects the largest absolute V, which
 * VertexAddedToFinalIndexLoop then uses to rescale V. The BuildMesh and AddToMesh overrides wrap
 * the base routines to accumulate shared timing and call counts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.Faces;
using Device = SlimDX.Direct3D9.Device;
using Vector3 = SlimDX.Vector3;
using Matrix = SlimDX.Matrix;

namespace Mirilix.Util._3D
{
    public class CylinderBuilder : MeshBuilder
    {
        /// <summary>
        /// Static, so time from every instance's BuildMesh and AddToMesh calls adds up in one
        /// stopwatch, and BuildCount counts those calls across all instances.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        public static int BuildCount = 0;

        PRCVector3d axisDir;
        PRCVector3d axisPoint;
        PRCVector3d refVect;
        double radius;
        double maxV;

        public CylinderBuilder(Vector3 pAxisDirection, Vector3 pAxisPoint, float pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, false, false, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTolerance)
        {
            axisDir = (PRCVector3d)pAxisDirection;
            axisPoint = (PRCVector3d)pAxisPoint;
        }

        public CylinderBuilder(PRCIsoCylinder pCylinder)
            : base(true, false, !pCylinder.Boundary.OrientationLoopWithSurface, pCylinder.Boundary.OrientationSurfaceWithShell, pCylinder.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pCylinder.Shell.CyrariaData.Context.Tolerance)
        {
            PRCCompressedCircle circle;
            PRCCompressedLine line;
            // The circle and line are read from the first and second trim curves, or from the
            // second and third when the first is not a circle. The line's normalized direction
            // becomes the axis, and the circle's center becomes the axis point.
            if (pCylinder.Boundary.FirstTrimCurve is PRCCompressedCircle)
            {
                circle = (PRCCompressedCircle)pCylinder.Boundary.FirstTrimCurve;
                line = (PRCCompressedLine)pCylinder.Boundary.SecondTrimCurve;
            }
            else
            {
                circle = (PRCCompressedCircle)pCylinder.Boundary.SecondTrimCurve;
                line = (PRCCompressedLine)pCylinder.Boundary.ThirdTrimCurve;
            }
            var direction = line.End - line.Start;
            var center = circle.Center;
            direction.Normalize();
            axisDir = direction;
            axisPoint = center;
        }

        public CylinderBuilder(PRCAnaCylinder pCylinder)
            : base(true, false, false, pCylinder.Boundary.OrientationSurfaceWithShell, pCylinder.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pCylinder.Shell.CyrariaData.Context.Tolerance)
        {
            axisDir = (PRCVector3d)pCylinder.AxisDirection;
            axisPoint = (PRCVector3d)pCylinder.AxisPoint;
        }

        public CylinderBuilder(Vector3 pAxisDirection, Vector3 pAxisPoint, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTrimmingFace.Tolerance)
        {
            axisDir = (PRCVector3d)pAxisDirection;
            axisPoint = (PRCVector3d)pAxisPoint;
        }

        /// <summary>
        /// Gets the radial direction by subtracting the point's projection onto the axis. For a z
        /// axis through the origin, point (3,0,7) projects to (0,0,7), giving a normal of (1,0,0),
        /// which is negated for inward normals.
        /// </summary>
        public override PRCVector3d GetNormal(PRCVector3d pPoint)
        {
            var vect = pPoint - axisPoint;
            var distanceAlongAxis = PRCVector3d.Dot(vect, axisDir);
            var projectedPoint = axisPoint + axisDir * distanceAlongAxis;

            var normal = pPoint - projectedPoint;
            normal.Normalize();

            if (!OutwardFacingNormals)
                return -normal;

            return normal;
        }

        /// <summary>
        /// Rotates the reference direction by angle U about the axis. This uses the same angle
        /// convention as ConvertFromUV.
        /// </summary>
        public override PRCVector3d GetNormal(UVPair pUV)
        {
            return PRCVector3d.Rotate(OutwardFacingNormals ? refVect : -refVect, axisDir, pUV.U);

        }

        public override PositionNormalUV ConvertToUV(PRCVector3d pPosition)
        {
            PositionNormalUV normal = new PositionNormalUV(this.MeshInfo);
            normal.PositionIndex = this.MeshInfo.AddVertex(pPosition);
            var vect = normal.Position - axisPoint;
            var distanceAlongAxis = PRCVector3d.Dot(vect, axisDir);
            var projectedPoint = axisPoint + axisDir * distanceAlongAxis;

            var normalVect = normal.Position - projectedPoint;
            normalVect.Normalize();
            normal.Normal = (OutwardFacingNormals ? normalVect : -normalVect);
            var dot = PRCVector3d.Dot(normalVect, refVect);

            // Clamping near ±1 keeps rounding error from pushing Acos outside its domain.
            double theta;
            if (dot >= 0.999999999999)
                theta = 0d;
            else if (dot <= -0.999999999999)
                theta = Math.PI;
            else
                theta = Math.Acos(dot);

            // Acos only returns values from 0 to π. Points on the other side of refVect, found
            // from the sign of the cross product along the axis, are reflected to 2π − theta, so U
            // covers a full turn from 0 to 2π.
            if (PRCVector3d.Dot(PRCVector3d.Cross(normalVect, refVect), axisDir) > 1e-05)
                theta = MeshBuilder.TwoPI - theta;

            normal.UV = new UVPair(theta, distanceAlongAxis);
            return normal;
        }

        /// <summary>
        /// Tracks the largest absolute V seen since the last SetTrimLoops reset.
        /// </summary>
        internal override void VertexAdded(PositionNormalUV pnuv)
        {
            if (Math.Abs(pnuv.UV.V) > maxV)
                maxV = Math.Abs(pnuv.UV.V);
        }

        /// <summary>
        /// Scales V so the largest |V| becomes 5. For example, with maxV = 4, V = 2 becomes 2.5.
        /// </summary>
        internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
            //Fix Texture Stretching
            pnuv.UV.V = pnuv.UV.V / maxV * 5d;
        }

        public override DradeZa.PDFGraphics3D.APart3D BuildMesh(List<List<PositionNormalUV>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
        {
            timer.Start();
            DradeZa.PDFGraphics3D.APart3D rv = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return rv;
        }

        public override DradeZa.PDFGraphics3D.APart3D BuildMesh(List<List<PRCVector3d>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
        {
            timer.Start();
            var rv = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return rv;
        }

        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            timer.Start();
            base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
            timer.Stop();
            BuildCount++;
        }

        /// <summary>
        /// The reference direction is the perpendicular from the axis to the first point of the
        /// first loop, and its length is the radius. Resetting maxV here makes each trim set
        /// compute its V range afresh. The base call comes last because the later UV work reads
        /// these fields.
        /// </summary>
        protected override void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            maxV = double.MinValue;
            var point = pParameterizedTrimLoops[0][0].Position;
            var vect = point - axisPoint;
            refVect = (point - (axisPoint + axisDir * PRCVector3d.Dot(axisDir, vect)));
            radius = refVect.Length();
            refVect.Normalize();
            base.SetTrimLoops(pParameterizedTrimLoops);
        }

        /// <summary>
        /// This overload works the same way for index loops, reading the first point from
        /// MeshInfo.Points.
        /// </summary>
        protected override void SetTrimLoops(List<List<int>> pTrimLoops)
        {
            maxV = double.MinValue;
            var point = MeshInfo.Points[pTrimLoops[0][0]];
            var vect = point - axisPoint;
            refVect = (point - (axisPoint + axisDir * PRCVector3d.Dot(axisDir, vect)));
            radius = refVect.Length();
            refVect.Normalize();
            base.SetTrimLoops(pTrimLoops);
        }

        public override PRCVector3d ConvertFromUV(UVPair pUV)
        {
            // Undoes the V scaling with maxV / 5 (e.g. V = 2.5, maxV = 4 gives height 2). The
            // unit refVect is scaled by the cylinder radius, so points lie on the cylinder.
            return axisPoint + PRCVector3d.Rotate(refVect, axisDir, pUV.U) * radius +pUV.V * maxV/5d* axisDir;
        }

        /// <summary>
        /// Always false, so no vertex of a cylinder is handled as lying on a collapsed edge.
        /// </summary>
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            return false;
        }
    }
}
