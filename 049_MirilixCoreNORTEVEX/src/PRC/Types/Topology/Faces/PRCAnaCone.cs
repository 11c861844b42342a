namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    /** Description of the data necessary to described the normal form of a cone
    (the axis of the cone is the z axis, the parameterisation is
    x = origin.x + param.x*cos(param.y)
    y = origin.y + param.x*sin(param.y)
    z = origin.z + param.x/tan(sangle/2)*param.z */
    public class PRCAnaCone : APRCCompressedFace
    {
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        public PRCCompressedPoint Axis { get; private set; }
        public PRCCompressedPoint Apex { get; private set; }
        public static int m_iAnaConeCount = 0;
        public PRCAnaCone(PRCCompressedShell pShell) : base(AnaCone, pShell)
        {
            Boundary = null;
            Axis = null;
            Apex = null;
        }

        internal static new PRCAnaCone Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if(pReadType)
            {
                if (AnaCone != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaCone");
            PRCAnaCone face = new PRCAnaCone(pShell);
            face.m_iCount = m_iAnaConeCount++;
            face.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, false);
            face.Axis = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance);
            face.Apex = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance);

            prcReader.Dedent("AnaCone");
            return face;
        }
    }
}
