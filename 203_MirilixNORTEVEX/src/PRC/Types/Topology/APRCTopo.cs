/*
 * Dispatches a topology record by its leading type tag to the matching subtype reader and returns
 * the result as an APRCTopo. The tag is consumed here, so each branch calls its reader with false
 * as the last argument. Edges, co-edges, loops, faces, shells, connexes and wire edges receive the
 * caller's PRCTopoContext, while the four body kinds get null. Context, item, body, wire body,
 * root and unknown tags only write a message to the reader and return null.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Topology {
	/// <summary>
	/// APRCTopo serves as base for PRC topology objects.
	/// </summary>
	public abstract class APRCTopo : PRCDataType {
		public APRCTopo(uint pType, bool pIsReferenceable)
			: base(pType, pIsReferenceable) {
		}

		internal static APRCTopo Read(PRCReader prcReader, PRCTopoContext pContext) {
			uint type = prcReader.ReadUnsignedInteger("TopoType");
			APRCTopo retVal = null;
			switch ((PRCType)type) {
				case PRCType.PRC_TYPE_TOPO_Context:
					// Messages go through the reader's WriteString and do not stop reading; the
					// stream is left just after the tag.
					prcReader.WriteString("I don't think this should be happening");
					return null;
				case PRCType.PRC_TYPE_TOPO_Item:
					prcReader.WriteString("I don't think this should be happening");
					return null;
				case PRCType.PRC_TYPE_TOPO_MultipleVertex:
					retVal = (APRCTopo)PRCTopoMultipleVertex.Read(prcReader, false);
					break;
				case PRCType.PRC_TYPE_TOPO_UniqueVertex:
					retVal = (APRCTopo)PRCTopoUniqueVertex.Read(prcReader, false);
					break;
				case PRCType.PRC_TYPE_TOPO_WireEdge:
					retVal = (APRCTopo)PRCTopoWireEdge.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_Edge:
					retVal = (APRCTopo)PRCTopoEdge.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_CoEdge:
					retVal = (APRCTopo)PRCTopoCoEdge.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_Loop:
					retVal = (APRCTopo)PRCTopoLoop.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_Face:
					retVal = (APRCTopo)PRCTopoFace.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_Shell:
					retVal = (APRCTopo)PRCTopoShell.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_Connex:
					retVal = (APRCTopo)PRCTopoConnex.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_Body:
					prcReader.WriteString("I don't think this should be happening");
					return null;
				case PRCType.PRC_TYPE_TOPO_SingleWireBody:
					prcReader.WriteString("I don't think this should be happening");
					// Body variants are still parsed after the message, with null in place of
					// pContext; APRCTopoBody.Read is the path that passes a context.
					retVal = (APRCTopo)PRCTopoSingleWireBody.Read(prcReader, null, false);
					break;
				case PRCType.PRC_TYPE_TOPO_CyrariaData:
					prcReader.WriteString("I don't think this should be happening");
					retVal = (APRCTopo)PRCTopoCyrariaData.Read(prcReader, null, false);
					break;
				case PRCType.PRC_TYPE_TOPO_SingleWireBodyCompress:
					prcReader.WriteString("I don't think this should be happening");
					retVal = (APRCTopo)PRCTopoSingleWireBodyCompress.Read(prcReader, null, false);
					break;
				case PRCType.PRC_TYPE_TOPO_CyrariaDataCompress:
					prcReader.WriteString("I don't think this should be happening");
					retVal = (APRCTopo)PRCTopoCyrariaDataCompress.Read(prcReader, null, false);
					break;
				case PRCType.PRC_TYPE_TOPO_WireBody:
					prcReader.WriteString("I don't think this should be happening");
					return null;
				case PRCType.PRC_TYPE_ROOT:
					prcReader.WriteString("NULL ptr");
					return null;
				default:
					// An unknown tag produces a message with its numeric value and null; the
					// record's payload is not skipped.
					prcReader.WriteString("topo type: " + type + " not found");
					return null;
			}
			return retVal;
		}
	}
}
