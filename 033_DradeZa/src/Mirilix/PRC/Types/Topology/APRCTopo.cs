/*
 * Provides the base type for PRC topology items and a factory that reads a topology type token and
 * hands the rest of the read to the matching extractor. Several tokens only log a message and
 * return null. Some body tokens log a message but are still extracted, with no context. Callers
 * must therefore accept null for the null marker, for unsupported types and for unknown tokens.
 */
using Mirilix.PRC.Types.Base;

using DradeZa.Util;

namespace Mirilix.PRC.Types.Topology
{
    public abstract class APRCTopo : PRCDataType
    {
        #region constructor / destructor

        public APRCTopo(uint pType, bool pIsReferenceable) : base(pType, pIsReferenceable) { }

        #endregion constructor / destructor

        #region methods

        #region static
        #region extract

        /// <summary>
        /// Consumes one type token in every case. For the vertex types pPRCTopoContext is not
        /// passed on, and for the body types null is passed instead.
        /// </summary>
        internal static APRCTopo ExtractAPRCTopo(PRCReader pPRCReader, PRCTopoContext pPRCTopoContext)
        {
            uint r_Type = pPRCReader.ReadUnsignedInteger("TopoType");

            switch (r_Type)
            {
                case PRCObjType.PRC_TYPE_TOPO_Context: { pPRCReader.WriteString("I don't think this should be happening"); return null; }
                case PRCObjType.PRC_TYPE_TOPO_ExternalData: { pPRCReader.WriteString("I don't think this should be happening"); return null; }
                // Every extractor here is called with false as its last argument.
                case PRCObjType.PRC_TYPE_TOPO_MultipleVertex: { return PRCTopoMultipleVertex.ExtractPRCTopoMultipleVertex(pPRCReader, false); }
                case PRCObjType.PRC_TYPE_TOPO_UniqueVertex: { return PRCTopoUniqueVertex.ExtractPRCTopoUniqueVertex(pPRCReader, false); }
                case PRCObjType.PRC_TYPE_TOPO_WireEdge: { return PRCTopoWireEdge.ExtractPRCTopoWireEdge(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_Edge: { return PRCTopoEdge.ExtractPRCTopoEdge(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_CoEdge: { return PRCTopoCoEdge.ExtractPRCTopoCoEdge(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_Loop: { return PRCTopoLoop.ExtractPRCTopoLoop(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_Face: { return PRCTopoFace.ExtractPRCTopoFace(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_Shell: { return PRCTopoShell.ExtractPRCTopoShell(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_Connex: { return PRCTopoConnex.ExtractPRCTopoConnex(pPRCReader, pPRCTopoContext, false); }
                case PRCObjType.PRC_TYPE_TOPO_Body: { pPRCReader.WriteString("I don't think this should be happening"); return null; }
                // Logs the message and still extracts the body, passing null instead of
                // pPRCTopoContext.
                case PRCObjType.PRC_TYPE_TOPO_SingleWireBody: { pPRCReader.WriteString("I don't think this should be happening"); return PRCTopoSingleWireBody.ExtractPRCTopoSingleWireBody(pPRCReader, null, false); }
                case PRCObjType.PRC_TYPE_TOPO_CyrariaData: { pPRCReader.WriteString("I don't think this should be happening"); return PRCTopoCyrariaData.ExtractPRCTopoCyrariaData(pPRCReader, null, false); }
                case PRCObjType.PRC_TYPE_TOPO_SingleWireBodyCompress: { pPRCReader.WriteString("I don't think this should be happening"); return PRCTopoSingleWireBodyCompress.ExtractPRCTopoSingleWireBodyCompress(pPRCReader, null, false); }
                case PRCObjType.PRC_TYPE_TOPO_CyrariaDataCompress: { pPRCReader.WriteString("I don't think this should be happening"); return PRCTopoCyrariaDataCompress.ExtractPRCTopoCyrariaDataCompress(pPRCReader, null, false); }
                case PRCObjType.PRC_TYPE_TOPO_ContextAndBody: { pPRCReader.WriteString("I don't think this should be happening"); return null; }
                case PRCObjType.PRC_TYPE_MISC_NULL: { pPRCReader.WriteString("NULL ptr"); return null; }
                // An unknown token is logged with its value. Because the token has already been
                // consumed, the caller sees only null.
                default: { pPRCReader.WriteString("topo type: " + r_Type + " not found"); return null; }
            }
        }

        #endregion extract

        #endregion static
        #endregion methods
    }
}
