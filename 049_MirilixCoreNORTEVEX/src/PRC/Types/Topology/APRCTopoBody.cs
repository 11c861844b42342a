/*
 * Base for topology bodies, combining the shared fields read by ReadBase with a reader that
 * dispatches on a body type code. Concrete readers call ReadBase first, so the base topology and
 * the bounding box behaviour byte come before their own fields in the stream.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public abstract class APRCTopoBody : APRCTopo
    {
        /// <summary>
        /// Bit flags for BBBehavior, with values 1, 2 and 4. PRCTopoCyrariaData reads a bounding
        /// box whenever BBBehavior is nonzero, whichever bits are set.
        /// </summary>
        public const int PRC_BODY_BBOX_Evaluation = 1 << 0;
        public const int PRC_BODY_BBOX_Precise = 1 << 1;
        public const int PRC_BODY_BBOX_CADData = 1 << 2;
        
        public PRCBaseTopology BaseTopology { get; private set; }
        public byte BBBehavior { get; private set; }
        public PRCTopoContext Context { get; protected set; }

        public APRCTopoBody(uint pType) : base(pType, false)
        {
            BaseTopology = null;
            BBBehavior = 0;
        }

        /// <summary>
        /// Also stores pContext, so the body keeps the context it was read with.
        /// </summary>
        protected void ReadBase(PRCReader prcReader, PRCTopoContext pContext)
        {
            BaseTopology = PRCBaseTopology.Read(prcReader);
            BBBehavior = prcReader.ReadCharacter("BoundingBoxBehavior");
            Context = pContext;
        }

        /// <summary>
        /// Only codes 153 to 156 produce a body; any other code returns null after consuming just
        /// the code. The result's FileStructure is set from the reader's current file structure, so
        /// the body records which structure it was read from.
        /// </summary>
        internal static APRCTopoBody Read(PRCReader prcReader, PRCTopoContext pContext)
        {
            APRCTopoBody currentType = null;
            uint type = prcReader.ReadUnsignedInteger(null);
            switch (type)
            {
                case 153:
                    Logging.MsgSilent("single wire body");
                    currentType = PRCTopoSingleWireBody.Read(prcReader, pContext, false);
                    break;

                case 154:
                    Logging.MsgSilent("cyraria body");
                    currentType = PRCTopoCyrariaData.Read(prcReader, pContext, false); 
                    break;

                case 155:
                    Logging.MsgSilent("single wire body compress");
                    currentType = PRCTopoSingleWireBodyCompress.Read(prcReader, pContext, false);
                    break;

                case 156:
                    Logging.MsgSilent("cyraria body compress");
                    currentType = PRCTopoCyrariaDataCompress.Read(prcReader, pContext, false);
                    break;

                default:
                    return null;
            }
            currentType.FileStructure = prcReader.CurrentFileStructure;
            return currentType;
        }
    }
}
