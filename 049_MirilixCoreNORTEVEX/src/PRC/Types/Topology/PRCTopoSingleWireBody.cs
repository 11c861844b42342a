namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
#endif

    public class PRCTopoSingleWireBody : APRCTopoBody
    {
        public PRCTopoWireEdge WireEdge { get; private set; }

        public PRCTopoEdge Edge { get; private set; }

        public PRCTopoSingleWireBody()
            : base(0x99)
        {
            this.WireEdge = null;
            this.Edge = null;
        }

        internal static PRCTopoSingleWireBody Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger();
                if (0x99 != type)
                {
                    return null;
                }
            }

            prcReader.Indent("TopoSingleWireBody");
            PRCTopoSingleWireBody oBody = new PRCTopoSingleWireBody();
            oBody.ReadBase(prcReader, pContext);

            APRCTopo oWireEdge = PRCPtrTopology.Read(prcReader, pContext);
            if (oWireEdge is PRCTopoWireEdge)
            {
                oBody.WireEdge = oWireEdge as PRCTopoWireEdge;
            }
            if (oWireEdge is PRCTopoEdge)
            {
                oBody.Edge = oWireEdge as PRCTopoEdge;
            }
            prcReader.Dedent("TopoSingleWireBody");

            return oBody;
        }
    }
}
