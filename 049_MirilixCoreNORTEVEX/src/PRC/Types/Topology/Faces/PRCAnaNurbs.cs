/*
 * Reads an analytic face with a compressed NURBS surface. The boundary loops come first, then the
 * surface from PRCCompressedNurbs.Read using the shell's shared data. Each instance gets the next
 * value of the static nurbscount as its CountID.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    /** Compressed analytic parameteric surface */
    public class PRCAnaNurbs : APRCCompressedFace
    {
        /// <summary>
        /// Shared by all instances and never reset here. Numbering continues across shells and
        /// across files read in the same process.
        /// </summary>
        public static int nurbscount = 0;
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        public PRCCompressedNurbs Surface { get; private set; }
        public PRCAnaNurbs(PRCCompressedShell pShell) : base(AnaNurbs, pShell)
        {
        }

        internal static new PRCAnaNurbs Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if(pReadType)
            {
                if (AnaNurbs != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaNurbs");
            PRCAnaNurbs face = new PRCAnaNurbs(pShell);
            face.m_iCount = nurbscount++;
            face.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, false);
            // The finally block makes sure the Dedent runs even if the surface read throws. A
            // failure while reading the boundary above happens before this block, so it leaves the
            // indent open.
            try
            {
                face.Surface = PRCCompressedNurbs.Read(prcReader, pShell.CyrariaData, false);
            }
            finally
            {
                prcReader.Dedent("AnaNurbs " + face.m_iCount);
            }
            return face;
        }
    }
}
