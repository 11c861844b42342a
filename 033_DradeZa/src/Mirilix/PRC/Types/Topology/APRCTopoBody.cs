/*
 * Serves as the base for PRC topology bodies: it holds their shared header fields and picks the
 * concrete body type from the stream. Subclasses call ReadBase to read the base topology and the
 * bounding box behaviour byte, and to attach their topology context. ExtractAPRCTopoBody reads a
 * type token, dispatches to one of four body extractors and stamps the result with the reader's
 * current file structure. Each subclass turns itself into a 3D part through BuildPart.
 */
using System;

using Mirilix.PRC.Types.Base;
using Mirilix.PRC.Content.Data;

using DradeZa.Util;
using DradeZa.PDFGraphics3D;

using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Tess;
using Mirilix.PRC.Types.RI;

namespace Mirilix.PRC.Types.Topology
{
    public abstract class APRCTopoBody : APRCTopo
    {
        #region fields

        // Evaluation and non-evaluation based bounding box
        public const int PRC_BODY_BBOX_Evaluation = 1 << 0;
        /// <summary>
        /// Bit flags for BBBehavior that can be combined, so 3 means both evaluation and precise.
        /// </summary>
        public const int PRC_BODY_BBOX_Precise = 1 << 1;
        public const int PRC_BODY_BBOX_CADData = 1 << 2;

        #endregion fields

        #region properties

        public PRCBaseTopology BaseTopology { get; private set; }

        /// <summary>
        /// Holds the raw behaviour byte. Test it with the PRC_BODY_BBOX flags above.
        /// </summary>
        public byte BBBehavior { get; private set; }

        public PRCTopoContext Context { get; protected set; }

        #endregion properties

        #region constructor/destructor

        public APRCTopoBody(uint pType) : base(pType, false)
        {
            BaseTopology = null;

            BBBehavior = 0;
        }

        #endregion constructor/destructor

        #region methods

        /// <summary>
        /// Reads the base topology before the behaviour character. Subclasses must call this at the
        /// point where those fields sit in the stream.
        /// </summary>
        protected void ReadBase(PRCReader prcReader, PRCTopoContext pContext)
        {
            BaseTopology = PRCBaseTopology.ExtractPRCBaseTopology(prcReader);
            BBBehavior = prcReader.ReadCharacter("BoundingBoxBehavior");
            Context = pContext;
        }

        #region extract

        /// <summary>
        /// Builds the renderable part for this body from the shared part data and the parent
        /// representation item and product occurrence.
        /// </summary>
        internal abstract APart3D BuildPart(Part3DData pData, APRCRepresentationItem pParentRI, PRCProductOccurrence pParentPO);

        #endregion extract

        #region static
        /// <summary>
        /// Consumes the body type token without a label. An unrecognised token returns null
        /// straight away, without setting FileStructure.
        /// </summary>
        internal static APRCTopoBody ExtractAPRCTopoBody(PRCReader pPRCReader, PRCTopoContext pPRCTopoContext)
        {
            APRCTopoBody r_Return = null;
            uint r_Type = pPRCReader.ReadUnsignedInteger();
            switch (r_Type)
            {
                case PRCTopoSingleWireBody.Type:
                    {
                        PDFUtil.Report.MsgSilent("single wire body");
                        r_Return = PRCTopoSingleWireBody.ExtractPRCTopoSingleWireBody(pPRCReader, pPRCTopoContext);
                        break;
                    }

                case PRCTopoCyrariaData.Type:
                    {
                        PDFUtil.Report.MsgSilent("cyraria body");
                        r_Return = PRCTopoCyrariaData.ExtractPRCTopoCyrariaData(pPRCReader, pPRCTopoContext);
                        break;
                    }

                case PRCTopoSingleWireBodyCompress.Type:
                    {
                        PDFUtil.Report.MsgSilent("single wire body compress");
                        r_Return = PRCTopoSingleWireBodyCompress.ExtractPRCTopoSingleWireBodyCompress(pPRCReader, pPRCTopoContext);
                        break;
                    }

                case PRCTopoCyrariaDataCompress.Type:
                    {
                        PDFUtil.Report.MsgSilent("cyraria body compress");
                        r_Return = PRCTopoCyrariaDataCompress.ExtractPRCTopoCyrariaDataCompress(pPRCReader, pPRCTopoContext);
                        break;
                    }

                default: return null;
            }

            // Records which file structure the body was read from, taken from the reader at the
            // moment of extraction.
            r_Return.FileStructure = pPRCReader.CurrentFileStructure;
            return r_Return;
        }

        #endregion static
        #endregion methods
    }
}
