/*
 * Reads an analytic face whose geometry is a general PRC surface rather than one of the fixed
 * primitives. The boundary loops come first, then the surface from APRCSurface.Read using the
 * shell's context. No counter is assigned, so CountID stays 0 for these faces.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaGenericFace : APRCCompressedFace
    {
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        public PRC.Types.Surface.APRCSurface Surface { get; private set; }
        public PRCAnaGenericFace(PRCCompressedShell pShell) : base(AnaGenericFace, pShell)
        {
            Boundary = null;
            Surface = null;
        }
        internal static new PRCAnaGenericFace Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if(pReadType)
            {
                if (AnaGenericFace != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaGenericFace");
            PRCAnaGenericFace face = new PRCAnaGenericFace(pShell);
            // Boundary data comes before the surface in the stream. Swapping these reads would
            // misalign every later field.
            face.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, false);
            face.Surface = PRC.Types.Surface.APRCSurface.Read(prcReader, pShell.CyrariaData.Context);
            prcReader.Dedent("AnaGenericFace");
            return face;
        }
    }
}
