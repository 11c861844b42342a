/*
 * Reads a compressed iso-torus face. Its only own field is a flag saying whether the first radius
 * is the major one, and that flag is also handed to the boundary reader. AddToMesh passes the
 * boundary loop to a torus builder and reports builder failures on the console instead of passing
 * them on.
 */
using Mirilix.Util._3D;
using System;
using System.Collections.Generic;
using SlimDX;
using Mirilix.Util;
using Mirilix.PRC;
using Mirilix.PRC.Types;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCIsoTorus : APRCCompressedFace
    {
        /// <summary>
        /// Shared sequence counter. Each Read assigns its value to the new face and then increments
        /// it.
        /// </summary>
        public static int m_iIsoTorusCount = 0;

        private int __count;

        public bool FirstIsMajorRadius { get; private set; }

        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoTorus(PRCCompressedShell pShell)
            : base(PRCFaceType.IsoTorus, pShell)
        {
            this.FirstIsMajorRadius = false;
            this.Boundary = null;
        }

        internal static PRCIsoTorus Read(PRCReader pReader, PRCCompressedShell pShell, bool bReadType = true)
        {
            if (bReadType == true)
            {
                if (pReader.ReadCompressedEntityType() != (uint)(PRCFaceType.IsoTorus))
                {
                    return null;
                }
            }
            pReader.Indent("IsoTorus");
            PRCIsoTorus newFace = new PRCIsoTorus(pShell);
            newFace.m_iCount = m_iIsoTorusCount++;
            newFace.FirstIsMajorRadius = pReader.ReadBoolean("FirstIsMajorRadius");
            // The other iso faces here pass true as the boundary reader's last argument. The torus
            // passes its FirstIsMajorRadius flag instead.
            newFace.Boundary = PRCContentCompressedIsoFace.Read(pReader, pShell.CyrariaData.BodyData, newFace, newFace.FirstIsMajorRadius);            
            pReader.Dedent("IsoTorus");
            return newFace;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
            List<List<int>> llPoints = new List<List<int>>();
            List<int> lPoints = this.Boundary.GetPoints(pMeshInfo);
            llPoints.Add(lPoints); try
            {
                TorusBuilder TB = new TorusBuilder(this);
                TB.AddToMesh(pMeshInfo, llPoints, pShaderIndex);
            }
            catch (Exception ex)
            {
                // The message goes to standard output, and the method returns normally so the rest
                // of the mesh build continues.
                Console.WriteLine("isotorus: " + ex.Message);
            }
        }
    }
}
