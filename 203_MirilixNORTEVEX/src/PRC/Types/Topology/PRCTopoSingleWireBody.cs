/*
 * Reads a single-wire body record. It checks the 153 type tag when asked, reads the shared body
 * fields, then reads one topology pointer whose resolved kind decides whether WireEdge or Edge is
 * set; the other stays null.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Topology {
    public class PRCTopoSingleWireBody : APRCTopoBody {
        public PRCTopoWireEdge WireEdge { get; private set; }
        public PRCTopoEdge Edge { get; private set; }
        public PRCTopoSingleWireBody()
            : base(153u) {
            WireEdge = null;
            Edge = null;
        }
        internal static PRCTopoSingleWireBody Read(PRCReader pReader, PRCTopoContext pContext, bool bReadType) {
            // A different tag returns null after the tag has already been consumed from the
            // reader.
            if (bReadType && pReader.ReadUnsignedInteger() != 153u)
                return null;

            pReader.Indent("TopoSingleWireBody");
            var pPTSWB = new PRCTopoSingleWireBody();
            pPTSWB.ReadBase(pReader, pContext);
            {
                var ptrTopo = PRCPtrTopology.Read(pReader, pContext);

                if (ptrTopo is PRCTopoWireEdge)
                    pPTSWB.WireEdge = ptrTopo as PRCTopoWireEdge;

                if (ptrTopo is PRCTopoEdge)
                    pPTSWB.Edge = ptrTopo as PRCTopoEdge;
            }
            
            pReader.Dedent("TopoSingleWireBody");

            return pPTSWB;
        }
    }
}
