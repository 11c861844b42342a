/*
 * Reads a compressed shell: an optional face count, the faces themselves, then one iso-face flag
 * per face saying where each face goes in the final order. Faces are first sorted into iso and
 * normal lists by their IsIsoFace, and the flags then deal them back out in sequence. On a
 * too-large count or a failing face read, the shell is returned with FaceCount 0, so the connex
 * and body readers count no faces for it.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public class PRCCompressedShell
    {

        #region Properties

        public uint FaceCount { get; private set; }
        public APRCCompressedFace[] Faces { get; private set; }
        public bool[] FaceIsIsoFace { get; private set; }
        public PRCTopoCyrariaDataCompress CyrariaData { get; private set; }


        #endregion

        /// <summary>
        /// FaceCount starts at 1 because a shell flagged as having only one face stores no count.
        /// </summary>
        public PRCCompressedShell()
        {
            FaceCount = 1;
        }

        public PRCCompressedShell(PRCTopoCyrariaDataCompress pCyrariaData)
        {
            FaceCount = 1;
            CyrariaData = pCyrariaData;
        }

        internal static PRCCompressedShell Read(PRCReader prcReader, PRCTopoCyrariaDataCompress pCyrariaData)
        {
            prcReader.Indent("CompressedShell");
            PRCCompressedShell currentType = new PRCCompressedShell();
            currentType.CyrariaData = pCyrariaData;
                
            if (!prcReader.ReadBoolean("HasOnlyOneFace"))
            {
                currentType.FaceCount = prcReader.ReadNumberOfBitsThenUnsignedInteger("FaceCount");

                // A count above 100000 is treated as invalid: FaceCount becomes 0 and Faces stays
                // null.
                if (currentType.FaceCount > 100000)
                {
                    currentType.FaceCount = 0;
                    prcReader.Dedent("CompressedShell");
                    return currentType;
                }
            }

            // Captured after the Indent above, so the catch block can restore the log nesting
            // however deep the failing face reader left it.
            uint indentation = prcReader.GetIndentation();

            currentType.Faces = new APRCCompressedFace[currentType.FaceCount];

            List<APRCCompressedFace> listNormalFaces = new List<APRCCompressedFace>((int)currentType.FaceCount);
            List<APRCCompressedFace> listIsoFaces = new List<APRCCompressedFace>((int)currentType.FaceCount);

            for (int i = 0; i < currentType.FaceCount; i++)
            {
                try
                {
                    prcReader.WriteString("face " + i);
                    APRCCompressedFace oTemp = APRCCompressedFace.Read(prcReader, currentType);
                    // A null face is skipped without entering either list, so it takes no slot
                    // when the flags are matched below.
                    if (oTemp == null)
                        continue;
                    if (oTemp.IsIsoFace)
                    {
                        listIsoFaces.Add(oTemp);
                    }
                    else
                    {
                        listNormalFaces.Add(oTemp);
                    }
                }
                catch(Exception ex)
                {
                    prcReader.WriteString(ex.Message);
                    currentType.FaceCount = 0;
                    prcReader.ResetIndentation(indentation + 1);
                    prcReader.Dedent("CompressedShell");
                    return currentType;
                }
            }
            int nIso = 0;
            int nNonIso = 0;

            currentType.FaceIsIsoFace = new bool[currentType.FaceCount];

            // Example: faces read as N1, I1, N2 give the normal list [N1, N2] and the iso list
            // [I1]. Flags false, true, false then fill Faces as N1, I1, N2, with each list
            // consumed front to back.
            for (int i = 0; i < currentType.FaceCount; i++)
            {
                currentType.FaceIsIsoFace[i] = prcReader.ReadBoolean("FaceIsIsoFace[" + i + "]");

                if (currentType.FaceIsIsoFace[i])
                {
                    currentType.Faces[i] = listIsoFaces[nIso++];
                }
                else
                {
                    currentType.Faces[i] = listNormalFaces[nNonIso++];
                }
            }

            prcReader.Dedent("CompressedShell");
            return currentType;
        }

    }
}
