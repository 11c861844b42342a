/*
 * Provides shared fields for topology bodies and a reader that picks the body kind from its type
 * tag. Subclass readers call ReadBase, which reads the base topology, then a one-byte bounding box
 * behaviour, and attaches the context.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Topology {
	/// <summary>
	/// APRCTopoBody serves as a base to all compressed and uncompressed bodies 
	/// </summary>
	public abstract class APRCTopoBody : APRCTopo {
		public Mirilix.NORTEVEX.PRC.Content.Data.PRCBaseTopology BaseTopology { get; private set; }
		public byte BBBehavior { get; private set; }
		public PRCTopoContext Context { get; protected set; }

		/// <summary>
		/// Single-bit flags tested against BBBehavior, so several can be set at once; for example,
		/// 0x5 sets Evaluation and CADData.
		/// </summary>
		public const int PRC_BODY_BBOX_Evaluation = 0x1; // 0001
		public const int PRC_BODY_BBOX_Precise = 0x2; // 0010
		public const int PRC_BODY_BBOX_CADData = 0x4; // 0100

		public APRCTopoBody(uint pType)
			: base(pType, false) {
			BaseTopology = null;
			BBBehavior = 0;
		}

		protected void ReadBase(PRCReader prcReader, PRCTopoContext pContext) {
			BaseTopology = Mirilix.NORTEVEX.PRC.Content.Data.PRCBaseTopology.Read(prcReader);
			BBBehavior = prcReader.ReadCharacter("BoundingBoxBehavior");
			Context = pContext;
		}

		internal static APRCTopoBody Read(PRCReader prcReader, PRCTopoContext pContext) {
			APRCTopoBody retVal = null;
			uint type = prcReader.ReadUnsignedInteger(null);
			// Unlike APRCTopo.Read, every body kind here receives pContext. Unknown tags return
			// null without a message and without setting FileStructure.
			switch ((PRCType)type) {
				case PRCType.PRC_TYPE_TOPO_SingleWireBody:
					Logging.MsgSilent("single wire body");
					retVal = (APRCTopoBody)PRCTopoSingleWireBody.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_CyrariaData:
					Logging.MsgSilent("cyraria body");
					retVal = (APRCTopoBody)PRCTopoCyrariaData.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_SingleWireBodyCompress:
					Logging.MsgSilent("single wire body compress");
					retVal = (APRCTopoBody)PRCTopoSingleWireBodyCompress.Read(prcReader, pContext, false);
					break;
				case PRCType.PRC_TYPE_TOPO_CyrariaDataCompress:
					Logging.MsgSilent("cyraria body compress");
					retVal = (APRCTopoBody)PRCTopoCyrariaDataCompress.Read(prcReader, pContext, false);
					break;
				default:
					return null;
			}

			// Ties the body to the file structure the reader is in, set after the subtype has
			// finished reading.
			retVal.FileStructure = prcReader.CurrentFileStructure;
			return retVal;
		}
	}
}
