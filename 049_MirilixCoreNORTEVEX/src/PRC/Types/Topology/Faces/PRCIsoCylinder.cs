/*
 * Reads a cylinder-type compressed face with type code 3 the same way: an optional type-code check
 * that returns null on mismatch, a number from a static counter, then the boundary loop read with
 * the shell's body data.
 */
using System;
using Mirilix.Core.SharedUtilities;
using Newtonsoft.Json;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCIsoCylinder : APRCCompressedFace
    {
        public static int m_iIsoCylinderCount;

        public PRCContentCompressedIsoFace Boundary { get; private set; }

        public PRCIsoCylinder(PRCCompressedShell pShell)
            : base((UInt32)3u, pShell)
        {
            Boundary = null;
        }

        internal static PRCIsoCylinder Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadCompressedEntityType() != (UInt32)3u)
            {
                return null;
            }

            prcReader.Indent("IsoCylinder");
            var isoCylinder = new PRCIsoCylinder(pShell);
            // Post-increment, so the first cylinder read is numbered 0; the counter is static and
            // shared by all instances.
            isoCylinder.m_iCount = PRCIsoCylinder.m_iIsoCylinderCount++;
            isoCylinder.Boundary = PRCContentCompressedIsoFace.Read(prcReader, pShell.CyrariaData.BodyData, isoCylinder, true);
            prcReader.Dedent("IsoCylinder");
            return isoCylinder;
        }

    }
}
