/*
 * Reads a compressed iso-plane face. The face stores its unit normal as the X and Y components
 * plus the sign of Z, followed by the shared iso-face boundary. AddToMesh meshes the boundary loop
 * with a plane builder created from the face.
 */
using Mirilix.Util;
using Mirilix.Util._3D;
using SlimDX;
using System;
using System.Collections.Generic;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCIsoPlane : APRCCompressedFace
    {        
        /// <summary>
        /// Shared sequence counter. Each Read assigns its value to the new face and then increments
        /// it.
        /// </summary>
        public static int m_iIsoPlaneCount = 0;
        private int __count;

        /// <summary>
        /// The raw stored components. Read derives the public Normal from them.
        /// </summary>
        private double normalX;

        private double normalY;

        private bool positiveNormalZ;

        public PRCVector3d Normal;

        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoPlane(PRCCompressedShell pShell)
            : base(PRCFaceType.IsoPlane, pShell)
        {
            this.normalX = 0.0;
            this.normalY = 0.0;
            this.positiveNormalZ = false;
            this.Boundary = null;
        }

        internal static PRCIsoPlane Read(PRCReader pReader, PRCCompressedShell pShell, bool bReadType = true)
        {
            if (bReadType == true)
            {
                if (pReader.ReadCompressedEntityType() != (uint)(PRCFaceType.IsoPlane))
                {
                    return null;
                }
            }

            pReader.Indent("IsoPlane");
            PRCIsoPlane newFace = new PRCIsoPlane(pShell);
            newFace.m_iCount = m_iIsoPlaneCount++;
            newFace.normalX = pReader.ReadDouble("NormalX");
            newFace.normalY = pReader.ReadDouble("NormalY");
            newFace.positiveNormalZ = pReader.ReadBoolean("PositiveNormalZ");
            // Z is rebuilt as sqrt(1 − x² − y²), clamped at zero so that x² + y² slightly above 1
            // gives 0 rather than NaN. For example, x = 0.6 and y = 0 give z = 0.8, which is
            // negated when PositiveNormalZ is false.
            newFace.Normal = new PRCVector3d(newFace.normalX, newFace.normalY, Math.Sqrt(Math.Max(0.0, 1.0 - (newFace.normalX * newFace.normalX) - (newFace.normalY * newFace.normalY))));
            if (!newFace.positiveNormalZ)
            {
                newFace.Normal.Z = -newFace.Normal.Z;
            }
            // Normalizing restores unit length when the clamp was applied or when x and y did not
            // lie exactly on the unit circle.
            newFace.Normal.Normalize();
            pReader.WriteString("Normal: " + newFace.Normal);
            newFace.Boundary = PRCContentCompressedIsoFace.Read(pReader, pShell.CyrariaData.BodyData, newFace, true);
            pReader.Dedent("IsoPlane");
            return newFace;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
            List<List<int>> llPoints = new List<List<int>>();           
            List<int> lPoints = this.Boundary.GetPoints(pMeshInfo);
            llPoints.Add(lPoints);


            PlaneBuilder PB = new PlaneBuilder(this);
            PB.AddToMesh(pMeshInfo, llPoints, pShaderIndex);
        }
    }
}
