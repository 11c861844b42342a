/*
 * Reads an analytic sphere face: boundary loops, then a compressed center point. The radius is not
 * stored. It is derived from the geometry that was read.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaSphere : APRCCompressedFace
    {
        public static int m_iAnaSphereCount = 0;
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        // location
        public PRCCompressedPoint Center { get; private set; }
        // radius of the sphere
        public double Radius { get; private set; }
        public PRCAnaSphere(PRCCompressedShell pShell) : base(AnaSphere, pShell)
        {
            Boundary = null;
        }
        internal static new PRCAnaSphere Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if(pReadType)
            {
                if (AnaSphere != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaSphere");
            PRCAnaSphere face = new PRCAnaSphere(pShell);
            face.m_iCount = m_iAnaSphereCount++;
            face.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, false);
            face.Center = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance);
            // Radius is the distance from the center to the start of the first curve of the first
            // trim loop. For example, a center of (0,0,0) and a start of (0,3,4) give 5. A
            // boundary with no loops or no curves makes this line throw.
            face.Radius = (face.Boundary.TrimLoops[0].Curves[0].Start - face.Center.Position).Length();
            prcReader.Dedent("AnaSphere");
            return face;
        }
    }
}
