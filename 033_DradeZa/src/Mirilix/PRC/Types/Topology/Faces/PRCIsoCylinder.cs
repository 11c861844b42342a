/*
 * Reads a compressed iso-cylinder face and meshes it. AddToMesh looks at the boundary's trim
 * curves. When the first or the second trim curve is a circle, the loop goes to a cylinder
 * builder. Otherwise the face is meshed as flat by a plane builder, whose frame comes from the
 * first two trim curves and the loop's first two points.
 */
using Mirilix.Util._3D;
using System;
using System.Collections.Generic;
using Mirilix.Util;
using SlimDX;
using Mirilix.PRC;
using Mirilix.PRC.Types;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCIsoCylinder : APRCCompressedFace
    {
        /// <summary>
        /// Shared sequence counter. Each Read gives its current value to the new face and then
        /// increments it.
        /// </summary>
        public static int m_iIsoCylinderCount = 0;
        private int __count;

        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoCylinder(PRCCompressedShell pShell)
            : base(PRCFaceType.IsoCylinder, pShell)
        {
            this.Boundary = null;
        }

        internal static PRCIsoCylinder Read(PRCReader pReader, PRCCompressedShell pShell, bool bReadType = true)
        {
            if (bReadType == true)
            {
                if (pReader.ReadCompressedEntityType() != (uint)(PRCFaceType.IsoCylinder))
                {
                    return null;
                }
            }
            pReader.Indent("IsoCylinder");
            PRCIsoCylinder newFace = new PRCIsoCylinder(pShell);
            newFace.m_iCount = m_iIsoCylinderCount++;
            newFace.Boundary = PRCContentCompressedIsoFace.Read(pReader, pShell.CyrariaData.BodyData, newFace, true);                        
            pReader.Dedent("IsoCylinder");
            return newFace;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
            __count++;

            List<List<int>> llPoints2 = new List<List<int>>();
            List<int> lPoints = this.Boundary.GetPoints(pMeshInfo);
            llPoints2.Add(lPoints);

            APRCCompressedCurve firstTrimCurve = this.Boundary.FirstTrimCurve;
            // A circle as the first or second trim curve marks a curved face, and both of these
            // branches fall through to the cylinder builder below.
            if (firstTrimCurve is PRCCompressedCircle)
            {
                PRCCompressedCircle circle = (PRCCompressedCircle)firstTrimCurve;
                PRCCompressedLine line = (PRCCompressedLine)this.Boundary.SecondTrimCurve;
            }
            else if (this.Boundary.SecondTrimCurve is PRCCompressedCircle)
            {
                PRCCompressedCircle circle = (PRCCompressedCircle)this.Boundary.SecondTrimCurve;
                PRCCompressedLine line = (PRCCompressedLine)this.Boundary.ThirdTrimCurve;
            }
            else
            {
                // Neither of the first two curves is a circle, so the face is treated as planar.
                // The normal is the cross product of the first curve's reversed direction (Start −
                // End) and the second curve's direction. This gives a perpendicular to both only
                // if those two edges are not parallel.
                PRCVector3d normal = PRCVector3d.CrossProduct_Legacy(this.Boundary.FirstTrimCurve.Start - this.Boundary.FirstTrimCurve.End, this.Boundary.SecondTrimCurve.End - this.Boundary.SecondTrimCurve.Start);
                normal.Normalize();
                // The frame's origin is the loop's first point and its x axis points toward the
                // second point, so lPoints needs at least two entries. The y axis completes the
                // frame as normal × x.
                PRCVector3d origin = pMeshInfo.Points[lPoints[0]];
                PRCVector3d xAxis = pMeshInfo.Points[lPoints[1]] - origin;
                xAxis.Normalize();
                PRCVector3d yAxis = PRCVector3d.CrossProduct_Legacy(normal, xAxis);
                PlaneBuilder PB = new PlaneBuilder(normal, origin, xAxis, yAxis, Shell.CyrariaData.Context.Tolerance, true, false, true);
                PB.AddToMesh(pMeshInfo, llPoints2, pShaderIndex);
                // Returning here keeps the cylinder builder below from meshing the same loop a
                // second time.
                return;
            }

            CylinderBuilder CB = new CylinderBuilder(this);
            CB.AddToMesh(pMeshInfo, llPoints2, pShaderIndex);
        }
    }
}
