/*
 * Reads an analytic torus face. The boundary loops come first, then the center and the x axis as
 * compressed points, and last the y axis as an uncompressed 3D point. The reads must stay in this
 * order to match the stream.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaTorus : APRCCompressedFace
    {
        public static int m_iAnaTorusCount = 0;
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        // location of the torus
        public PRCCompressedPoint Center { get; private set; }
        // two axis vector of the torus
        public BBVector3 Xaxis { get; private set; }
        public BBVector3 Yaxis { get; private set; }
        public PRCAnaTorus(PRCCompressedShell pShell) : base(AnaTorus, pShell)
        {
            Boundary = null;
            Center = null;
            Xaxis = BBVector3.Zero;
            Yaxis = BBVector3.Zero;
        }

        internal static new PRCAnaTorus Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if(pReadType)
            {
                if (AnaTorus != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaTorus");
            PRCAnaTorus face = new PRCAnaTorus(pShell);
            face.m_iCount = m_iAnaTorusCount++;
            // Unlike the other analytic faces here, this passes true as the third argument to the
            // boundary read.
            face.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, true);
            prcReader.WriteString("Center:");
            face.Center = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance);
            prcReader.WriteString("xAxis:");
            // Compressed with the shell's CompressedTolerance, so it is quantized. Yaxis below is
            // read at full precision.
            face.Xaxis = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance).Position;
            //uncompressed
            face.Yaxis = prcReader.ReadPoint3D("yAxis");
            prcReader.Dedent("AnaTorus");
            return face;
        }
    }
}
