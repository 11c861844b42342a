/*
 * Base for topology entities, with a reader that consumes a topology type code and dispatches to
 * the matching concrete reader. Each concrete reader is called with its type-reading flag false
 * because the code has already been consumed here. The codes for base, item, single wire and
 * context entries, code 0 and unknown codes log a message and return null, so callers must handle
 * a null result. The four body codes also log a message, but they still read a body.
 */
using Mirilix.Core.NORTEVEX.PRC;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public abstract class APRCTopo : PRCDataType
    {
        public APRCTopo(uint pType, bool pIsReferenceable) : base(pType, pIsReferenceable) { }

        /// <summary>
        /// Returns the entity built by the concrete reader, or null. The vertex readers take no
        /// context, while the edge, loop, face, shell and connex readers get pContext passed
        /// through.
        /// </summary>
        internal static APRCTopo Read(PRCReader prcReader, PRCTopoContext pContext)
        {
            uint eType = prcReader.ReadUnsignedInteger("TopoType");
            switch (eType)
            {
                case 141: // PRC_TYPE_TOPO_Base
                    prcReader.WriteString("I don't think this should be happening");
                    return null;

                case 142: // PRC_TYPE_TOPO_Item
                    prcReader.WriteString("I don't think this should be happening");
                    return null;
                    
                case 143: // PRC_TYPE_TOPO_MultipleVertex
                    return PRCTopoMultipleVertex.Read(prcReader, false);
                   
                case 144: // PRC_TYPE_TOPO_UniqueVertex
                    return PRCTopoUniqueVertex.Read(prcReader, false);
                    
                case 145: // PRC_TYPE_TOPO_WireEdge
                    return PRCTopoWireEdge.Read(prcReader, pContext, false);
                    
                case 146: // PRC_TYPE_TOPO_Edge
                    return PRCTopoEdge.Read(prcReader, pContext, false);
                    
                case 147: // PRC_TYPE_TOPO_CoEdge
                    return PRCTopoCoEdge.Read(prcReader, pContext, false);
                
                case 148: // PRC_TYPE_TOPO_Loop
                    return PRCTopoLoop.Read(prcReader, pContext, false);
                    
                case 149: // PRC_TYPE_TOPO_Face
                    return PRCTopoFace.Read(prcReader, pContext, false);
                    
                case 150: // PRC_TYPE_TOPO_Shell
                    return PRCTopoShell.Read(prcReader, pContext, false);
                    
                case 151: // PRC_TYPE_TOPO_Connex
                    return PRCTopoConnex.Read(prcReader, pContext, false);

                case 152: // PRC_TYPE_TOPO_SingleWire
                    prcReader.WriteString("I don't think this should be happening");
                    return null;

                // Body types read here are given a null context rather than pContext, unlike
                // APRCTopoBody.Read, which passes the caller's context.
                case 153: //PRC_TYPE_TOPO_SingleWireBodyCyrariaData
                    prcReader.WriteString("I don't think this should be happening");
                    return PRCTopoSingleWireBody.Read(prcReader, null, false);

                case 154: //PRC_TYPE_TOPO_CyrariaData
                    prcReader.WriteString("I don't think this should be happening");
                    return PRCTopoCyrariaData.Read(prcReader, null, false);

                case 155: //PRC_TYPE_TOPO_SingleWireBodyCyrariaDataCompress
                    prcReader.WriteString("I don't think this should be happening");
                    return PRCTopoSingleWireBodyCompress.Read(prcReader, null, false);

                case 156: //PRC_TYPE_TOPO_CyrariaDataCompress
                    prcReader.WriteString("I don't think this should be happening");
                    return PRCTopoCyrariaDataCompress.Read(prcReader, null, false);

                case 157: //PRC_TYPE_TOPO_Context
                    prcReader.WriteString("I don't think this should be happening");
                    return null;

                // A code of 0 marks an empty pointer; nothing beyond the code is read.
                case 0:
                    prcReader.WriteString("NULL ptr");
                    return null;

                // An unknown code returns null without reading further, so any data belonging to
                // that entity stays unread in the stream.
                default:
                    prcReader.WriteString("topo type: " + eType + " not found");
                    return null;
            }
        }

    }
}
