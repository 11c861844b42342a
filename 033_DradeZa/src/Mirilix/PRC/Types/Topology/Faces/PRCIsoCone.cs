/*
 * Reads a compressed iso-cone face from a PRC stream and turns it into mesh geometry. Read checks
 * the optional type tag and then parses the shared iso-face boundary, and AddToMesh passes that
 * boundary's point loop to a cone builder.
 */
using Mirilix.Util._3D;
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
    public class PRCIsoCone : APRCCompressedFace
    {
        /// <summary>
        /// Shared by every cone face. Each Read assigns the current value as the new face's
        /// sequence number and then increments it, so numbering continues across all shells read in
        /// the process.
        /// </summary>
        public static int m_iIsoConeCount = 0;

        private int __count;
        
        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoCone(PRCCompressedShell pShell)
            : base(PRCFaceType.IsoCone, pShell)
        {
            this.Boundary = null;
        }

        /// <summary>
        /// When bReadType is false the caller has already dealt with the type tag. When it is true,
        /// a tag that is not IsoCone makes the method return null without reading anything further.
        /// </summary>
        internal static PRCIsoCone Read(PRCReader pReader, PRCCompressedShell pShell, bool bReadType = true)
        {
            if (bReadType == true)
            {
                if (pReader.ReadCompressedEntityType() != (uint)(PRCFaceType.IsoCone))
                {
                    return null;
                }
            }
            pReader.Indent("IsoCone");
            PRCIsoCone newFace = new PRCIsoCone(pShell);
            newFace.m_iCount = m_iIsoConeCount++;
            newFace.Shell = pShell;
            newFace.Boundary = PRCContentCompressedIsoFace.Read(pReader, pShell.CyrariaData.BodyData, newFace, true);
            pReader.Dedent("IsoCone " + newFace.m_iCount);
            return newFace;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
           
            // The boundary yields one closed loop of point indices into pMeshInfo. It is wrapped
            // as the only loop in the list the builder takes.
            List<int> lPoints = this.Boundary.GetPoints(pMeshInfo);

            List<List<int>> llPoints = new List<List<int>>(1);
            llPoints.Add(lPoints);

            ConeBuilder CB = new ConeBuilder(this);
            CB.AddToMesh(pMeshInfo, llPoints, pShaderIndex);
        }        
    }
}
