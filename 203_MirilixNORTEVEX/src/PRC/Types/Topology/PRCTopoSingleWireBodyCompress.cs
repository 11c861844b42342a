/*
 * Reads a compressed single-wire body. After the optional 155 tag and the shared body fields, it
 * reads a curve tolerance and builds a TopoBodyData from the context and that tolerance, which the
 * compressed-curve reader then uses to read the single curve.
 */
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.PRC.Types.Topology {
    public class PRCTopoSingleWireBodyCompress : APRCTopoBody {
        public double CurveTolerance { get; private set; }
        public APRCCompressedCurve Curve { get; private set; }
        public PRCTopoSingleWireBodyCompress()
            : base(155u) {
        }
        internal static PRCTopoSingleWireBodyCompress Read(PRCReader pReader, PRCTopoContext pContext,
            bool bReadType = true) {
            if (bReadType &&
                pReader.ReadUnsignedInteger() != 155u)
                return null;

            PRCTopoSingleWireBodyCompress pPTSWBC = new PRCTopoSingleWireBodyCompress();
            pPTSWBC.Context = pContext;

            pReader.Indent("TopoSingleWireBodyCompress");
            pPTSWBC.ReadBase(pReader, pContext);
            pPTSWBC.CurveTolerance = pReader.ReadDouble("CurveTolerance");

            // This constructor leaves the vertex and curve tables empty with indices at -1, so
            // entries can go in only through AddAnaVertex and AddAnaCurve, which append.
            TopoBodyData pTBD = new TopoBodyData(pContext, pPTSWBC.CurveTolerance);
            pPTSWBC.Curve = APRCCompressedCurve.Read(pReader, pTBD, false, false, false, true);
            pReader.Dedent("TopoSingleWireBodyCompress");

            return pPTSWBC;
        }
    }
}
