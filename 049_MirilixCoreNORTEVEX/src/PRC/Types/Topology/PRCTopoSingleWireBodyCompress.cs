namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
#endif

    public class PRCTopoSingleWireBodyCompress : APRCTopoBody
    {
        public double CurveTolerance
        {
            get;
            private set;
        }

        public APRCCompressedCurve Curve
        {
            get;
            private set;
        }

        public PRCTopoSingleWireBodyCompress()
            : base(0x9B)
        {

        }

        internal static PRCTopoSingleWireBodyCompress Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType)
            {
                if (prcReader.ReadUnsignedInteger() != 0x9B)
                {
                    return null; // not me...
                }
            }

            PRCTopoSingleWireBodyCompress oBody = new PRCTopoSingleWireBodyCompress();
            oBody.Context = pContext;
            prcReader.Indent("TopoSingleWireBodyCompress");

            oBody.ReadBase(prcReader, pContext);
            oBody.CurveTolerance = prcReader.ReadDouble("CurveTolerance");

            TopoBodyData oTopoData = new TopoBodyData(pContext, oBody.CurveTolerance);
            oBody.Curve = APRCCompressedCurve.Read(prcReader, oTopoData, false, false, false, true);

            prcReader.Dedent("TopoSingleWireBodyCompress");

            return oBody;
        }
    }
}
