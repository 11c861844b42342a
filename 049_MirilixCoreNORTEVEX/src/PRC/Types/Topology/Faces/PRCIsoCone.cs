/*
 * Reads a cone-type compressed face with type code 6. When pReadType is true, the code is read
 * first and a mismatch returns null without reading further. Otherwise the face is numbered from a
 * shared static counter, tied to its shell and given its boundary loop.
 */
using System;
using Mirilix.Core.SharedUtilities;
using Newtonsoft.Json;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCIsoCone : APRCCompressedFace
    {
        public static int m_iIsoConeCount;

        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoCone(PRCCompressedShell pShell) : base((UInt32)6u,pShell)
        {
            Boundary = null;
        }

        internal static PRCIsoCone Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadCompressedEntityType() != (UInt32)6u)
            {
                return null;
            }

            prcReader.Indent("IsoCone");
            var isoCone = new PRCIsoCone(pShell);
            isoCone.m_iCount = m_iIsoConeCount++;
            isoCone.Shell = pShell;
            // Passes true for the major-radius option, which only the torus branches of the
            // boundary builders use.
            isoCone.Boundary = PRCContentCompressedIsoFace.Read(prcReader, pShell.CyrariaData.BodyData, isoCone,true);
            prcReader.Dedent("IsoCone " + isoCone.m_iCount);
            return isoCone;
        }
    }
}
