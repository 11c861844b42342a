/*
 * Reads a compressed iso-sphere face. After the optional type check it parses only the shared
 * iso-face boundary, passing true as the boundary reader's last argument, and numbers the face
 * from a shared counter.
 */
using Mirilix.Util._3D;
using Mirilix.Util;
using SlimDX;
using Mirilix.PRC;
using Mirilix.PRC.Types;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCIsoSphere : APRCCompressedFace
    {
        /// <summary>
        /// Shared by all sphere faces. Each Read assigns its value as the face's sequence number
        /// and then increments it.
        /// </summary>
        public static int m_iIsoSphereCount = 0;
        
        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoSphere(PRCCompressedShell pShell)
            : base(PRCFaceType.IsoSphere, pShell)
        {
            this.Boundary = null;
        }

        internal static PRCIsoSphere Read(PRCReader pReader, PRCCompressedShell pShell, bool bReadType = true)
        {
            if (bReadType == true)
            {
                if (pReader.ReadCompressedEntityType() != (uint)(PRCFaceType.IsoSphere))
                {
                    return null;
                }
            }
            pReader.Indent("IsoShere");
            PRCIsoSphere newFace = new PRCIsoSphere(pShell);
            newFace.m_iCount = m_iIsoSphereCount++;
            newFace.Boundary = PRCContentCompressedIsoFace.Read(pReader, pShell.CyrariaData.BodyData, newFace, true);            
            pReader.Dedent("IsoSphere");
            return newFace;

        }
    }
}
