/*
 * Content-stream passes used for OCR work on PDF pages and forms. PDFContentCleanseOCR edits a
 * command list that has already been parsed, in one of two modes. By default it puts every text
 * object into render mode 3 and drops painting, colour and inline-image operators, so text stays
 * in the stream but is not painted. With RemoveInvisibleText set, it instead drops text that is
 * already drawn in mode 3, following q/Q nesting and form XObjects. PDFContentCleanseOCRCheck
 * tokenizes a stream, tracks the transformation matrix through q, Q and cm, and stops with false
 * as soon as it meets path painting or text showing; each image it finds updates one shared
 * OCRCheckOptions with resolution, width and encoding. Form XObjects get child passes from
 * GetFormCleanse that share the resource pointer manager and, for the check, the same options
 * object.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Which of its two passes runs is decided in CleanseData by RemoveInvisibleText. DropText and
    /// the state stack are public so a parent pass can hand them to a child form pass and read them
    /// back afterwards.
    /// </summary>
    internal class PDFContentCleanseOCR : PDFContentCleanseBase
    {
        /// <summary>
        /// gs
        /// </summary>
        protected Stack<Boolean> m_oInvisibleTextStateStack = new Stack<Boolean>();

        /// <summary>
        /// gs
        /// </summary>
        public Stack<Boolean> InvisibleTextStateStack
        {
            get { return m_oInvisibleTextStateStack; }
            set { m_oInvisibleTextStateStack = value; }
        }

        #region OCR Members

        /// <summary>
        /// True while a 3 Tr is in force during the invisible-text pass, which makes each following
        /// text-showing command droppable. It is set or cleared by Tr, restored by Q, and copied
        /// into and back out of form children.
        /// </summary>
        protected bool m_bDropText = false;

        public bool DropText
        {
            get { return m_bDropText; }
            set { m_bDropText = value; }
        }

        /// <summary>
        /// Chooses the pass CleanseData runs. False, the default, hides all text and drops drawing;
        /// true drops only text already in render mode 3.
        /// </summary>
        protected bool m_bRemoveInvisibleText = false;

        public bool RemoveInvisibleText
        {
            get { return m_bRemoveInvisibleText; }
            set { m_bRemoveInvisibleText = value; }
        }

        #endregion OCR Members

        #region *** Constructors ***

        /// <summary>
        /// Both flags start false, so a new instance runs the hiding pass unless
        /// RemoveInvisibleText is set before it runs.
        /// </summary>
        internal PDFContentCleanseOCR(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, System.Drawing.RectangleF.Empty, pProgressID)
        {
        }

        #endregion *** Constructors ***

        /// <summary>
        /// This uses substituion not Droppable
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The child is the same class but starts with default flags; CleanseInvisibleText sets
            // RemoveInvisibleText, DropText and the stack on it before running it.
            PDFContentCleanseBase oFormCleanse = new PDFContentCleanseOCR(m_oDoc, formObject, formObject.GetPDFStreamList(), m_iProgressID);
            oFormCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return oFormCleanse;
        }

        /// <summary>
        /// Finds Invisible Only
        /// </summary>
        /// <returns></returns>
        protected bool CleanseInvisibleText()
        {
            // Becomes true once any command is marked droppable, which tells the caller that the
            // stream changed.
            bool bData = false;
            int iCount = m_oParseCmdItemList.Count;
            List<string> oStringList = new List<string>();
            for (int i = 0; i < iCount; i++)
            {
                // Each command has its own try, so an item that throws is skipped, DropText stays
                // as it was, and the walk goes on.
                try
                {
                    ParseCommandItem oCmd = m_oParseCmdItemList[i];
                    switch (oCmd.Command)
                    {
                        case PDFOpTokenCmds.CmdDo:
                            {
                                // The Do operand is the XObject name, which is looked up in the
                                // XObject resources of this page or form.
                                string strName = oCmd.GetParm(0).Resolve().ToString();
                                PDFName oXObjectName = new PDFName(strName, true);
                                PDFObject objPDF = m_oDocObject.GetResourceEntry("XObject", oXObjectName.Value);
                                if (objPDF is PDFStream)
                                {
                                    PDFStream oStream = (PDFStream)(objPDF as PDFStream);
                                    string strCmdSubType = ((PDFName)oStream[CMD_DO_SUBTYPE]).Value;
                                    switch (strCmdSubType)
                                    {
                                        case "Form":
                                            oStream.TrimToLength(m_oDoc, false);
                                            FormObject oForm = new FormObject(m_oDoc, m_oDocObject, oStream);
                                            PDFContentCleanseBase oFormCleanse = GetFormCleanse(oForm);
                                            // State is handed to the child before RunProcess and
                                            // read back after it. A 3 Tr inside the form therefore
                                            // stays in force for commands after this Do, and q/Q
                                            // inside the form act on the shared stack.
                                            if (oFormCleanse != null)
                                            {
                                                //Invisble Setup
                                                (oFormCleanse as PDFContentCleanseOCR).RemoveInvisibleText = true;
                                                (oFormCleanse as PDFContentCleanseOCR).DropText = DropText;
                                                (oFormCleanse as PDFContentCleanseOCR).InvisibleTextStateStack = InvisibleTextStateStack;

                                                m_oPDFContentCleanseSubForms.Add(oFormCleanse);
                                                oFormCleanse.RunProcess(true);

                                                //Invisble Recovery
                                                DropText = (oFormCleanse as PDFContentCleanseOCR).DropText;
                                                InvisibleTextStateStack = (oFormCleanse as PDFContentCleanseOCR).InvisibleTextStateStack;
                                            }
                                            break;
                                        // Image and other XObject subtypes are left untouched;
                                        // only their subtype is reported.
                                        default:
                                            PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + strCmdSubType);
                                            break;
                                    }
                                }
                                else
                                {
                                    PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                }
                                break;
                            }
                        case PDFOpTokenCmds.CmdTr:
                            {
                                // The mode is compared as text, so only an operand that prints as
                                // exactly 3 starts dropping, and that Tr is itself marked. Any
                                // other mode, such as 0 or 1, clears DropText and its Tr is kept.
                                string iTRRender = oCmd.GetParm(0).Resolve().ToString();
                                if (iTRRender == "3")
                                {
                                    DropText = true;
                                    oCmd.Droppable = true;
                                    bData = true;
                                }
                                else
                                    DropText = false;
                                break;
                            }
                        // Example: for BT 3 Tr (abc) Tj 0 Tr (def) Tj ET, the 3 Tr and (abc) Tj
                        // are marked droppable, while 0 Tr and (def) Tj stay.
                        case PDFOpTokenCmds.CmdTj_singlequote:
                        case PDFOpTokenCmds.CmdTj:
                        case PDFOpTokenCmds.CmdTJ:
                        case PDFOpTokenCmds.CmdTJ_doublequote:
                            {
                                // Showing operators are dropped only while a mode 3 span is
                                // active. Visible text, and the positioning and font operators
                                // that later visible text needs, are kept.
                                if (DropText)
                                {
                                    oCmd.Droppable = true;
                                    bData = true;
                                }
                                break;
                            }
                        // q saves DropText, so a 3 Tr set between q and Q ends at the Q.
                        case PDFOpTokenCmds.CmdqSingle:
                            InvisibleTextStateStack.Push(DropText);
                            break;
                        case PDFOpTokenCmds.CmdQ:
                            // A Q with nothing saved leaves DropText unchanged instead of
                            // throwing.
                            if (InvisibleTextStateStack.Count > 0)
                                DropText = InvisibleTextStateStack.Pop();
                            break;

                    }
                }
                catch (Exception)
                {
                    //It's possible this wasn't properly parsed in the first place.  
                    //Don't try and cleanse what we don't know about.
                }
            }
            return bData;
        }

        protected internal override bool CleanseData()
        {
            // With RemoveInvisibleText set, the hiding pass below is skipped entirely.
            if (RemoveInvisibleText)
                return CleanseInvisibleText();

            bool bData = false;
            int iCount = m_oParseCmdItemList.Count;
            List<string> oStringList = new List<string>();
            for (int i = 0; i < iCount; i++)
            {
                ParseCommandItem oCmd = m_oParseCmdItemList[i];
                switch (oCmd.Command)
                {
                    // Each BT item is replaced by an insert item that writes BT followed by a new
                    // 3 Tr, so every text object starts in invisible render mode. For example, BT
                    // /F1 12 Tf (abc) Tj ET becomes BT 3 Tr /F1 12 Tf (abc) Tj ET.
                    case PDFOpTokenCmds.CmdBT:
                        {
                            //Text that follows is rendered invisible
                            List<ParseCommandItem> oBTCmdList = new List<ParseCommandItem>();
                            oBTCmdList.Add(oCmd);
                            ParseCommandItem oTr = new ParseCommandItem(PDFOpTokenCmds.CmdTr, new PDFObject[] { new PDFNumber(3) });
                            oBTCmdList.Add(oTr);
                            ParseCommandItemInsertCmds oInsertCmds = new ParseCommandItemInsertCmds(oBTCmdList);

                            m_oParseCmdItemList[i] = oInsertCmds;
                            bData = true;
                        }
                        break;
                    // Marks path painting, colour and colour space, line style, flatness,
                    // rendering intent, shading, BI items and every existing Tr as droppable.
                    // Dropping Tr stops a later Tr from undoing the inserted 3 Tr. Text
                    // positioning, font and showing operators, q, Q, cm, gs, Do and path
                    // construction are not listed, so they stay.
                    case PDFOpTokenCmds.CmdB:
                    case PDFOpTokenCmds.CmdF:
                    case PDFOpTokenCmds.CmdG:
                    case PDFOpTokenCmds.CmdJ:
                    case PDFOpTokenCmds.CmdK:
                    case PDFOpTokenCmds.CmdM:
                    case PDFOpTokenCmds.CmdS:
                    case PDFOpTokenCmds.Cmdb:
                    case PDFOpTokenCmds.Cmdd:
                    case PDFOpTokenCmds.Cmdf:
                    case PDFOpTokenCmds.Cmdg:
                    case PDFOpTokenCmds.Cmdi:
                    case PDFOpTokenCmds.Cmdj:
                    case PDFOpTokenCmds.Cmdk:
                    case PDFOpTokenCmds.Cmds:
                    case PDFOpTokenCmds.Cmdw:
                    case PDFOpTokenCmds.CmdBStar:
                    case PDFOpTokenCmds.CmdBI:
                    case PDFOpTokenCmds.CmdCS:
                    case PDFOpTokenCmds.CmdRG:
                    case PDFOpTokenCmds.CmdSc:
                    case PDFOpTokenCmds.CmdTr:
                    case PDFOpTokenCmds.CmdbStar:
                    case PDFOpTokenCmds.CmdCs:
                    case PDFOpTokenCmds.CmdfStar:
                    case PDFOpTokenCmds.Cmdrg:
                    case PDFOpTokenCmds.Cmdri:
                    case PDFOpTokenCmds.Cmdsc:
                    case PDFOpTokenCmds.Cmdsh:
                    case PDFOpTokenCmds.CmdSCN:
                    case PDFOpTokenCmds.Cmdscn:

                        oCmd.Droppable = true;
                        bData = true;
                        break;
                }
            }
            return bData;
        }
    }

    /// <summary>
    /// Serves both as input and as the running result of PDFContentCleanseOCRCheck.
    /// GetOCRInfoEntries rewrites MaxDPI, MaxImageSize, ImageType and AllInline as each image is
    /// met, so a reused instance starts the next check from the values the last one left.
    /// </summary>
    public class OCRCheckOptions
    {
        #region Constructor
        /// <summary>
        /// MaxImageSize starts at -1, which is below both any width and width times 0.2. The first
        /// image checked therefore sets both MaxImageSize and MaxDPI. BitmapMono is the lowest
        /// image-type rank, so any JPEG, JPEG2000 or bitmap image replaces it.
        /// </summary>
        public OCRCheckOptions()
        {
            CanOCR = true;
            ImageType = ImageTypeEnum.BitmapMono;
            MaxDPI = 72;
            MaxImageSize = -1;            
            AllInline = true;
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Early Stop Key, user can say it cannot be OCRed further with the options
        ///  that have been provided
        /// </summary>
        private bool m_bCanOCR;
        public bool CanOCR
        {
            set
            {
                m_bCanOCR = value;
            }
            get
            {
                return m_bCanOCR;
            }
        }


        /// <summary>
        /// Max DPIs of any checked image
        /// </summary>
        private int m_iMaxDPI;
        /// <summary>
        /// Not a maximum over all images. It is set only when an image becomes the widest so far
        /// and either has a higher DPI than the stored value or is more than five times the
        /// previous width.
        /// </summary>
        public int MaxDPI
        {
            set
            {
                m_iMaxDPI = value;
            }
            get
            {
                return m_iMaxDPI;
            }
        }
        /// <summary>
        /// Max Size of any checked image in inches
        /// </summary>
        private int m_iMaxImageSize;
        /// <summary>
        /// Holds the width of the widest image, rounded by Math.Round, which rounds half to even,
        /// so 8.5 inches is stored as 8.
        /// </summary>
        public int MaxImageSize
        {
            set
            {
                m_iMaxImageSize = value;
            }
            get
            {
                return m_iMaxImageSize;
            }
        }


        /// <summary>
        /// Image Type Selector
        /// sorting order NONE, Bitmap, JPEG, JPEG2000, and Mono
        /// </summary>
        private ImageTypeEnum m_eImageType;
        /// <summary>
        /// GetOCRInfoEntries raises this by rank only, except that a Bitmap_PNG image overwrites
        /// any value.
        /// </summary>
        public ImageTypeEnum ImageType
        {
            set
            {
                m_eImageType = value;
            }
            get
            {
                return m_eImageType;
            }
        }

        private bool m_bAllInline;
        /// <summary>
        /// Stays true only while every image seen is inline. Once it is false, later inline images
        /// no longer change MaxDPI or MaxImageSize.
        /// </summary>
        public bool AllInline
        {
            set
            {
                m_bAllInline = value;
            }
            get
            {
                return m_bAllInline;
            }
        }
        #endregion
    }

    /// <summary>
    /// ParseCleanseData returns true only if the stream reaches its end without path painting, text
    /// showing or a form child whose run returns false. Image facts go into the options object
    /// given to the constructor.
    /// </summary>
    internal class PDFContentCleanseOCRCheck : PDFContentCleanseBase
    {
        /// <summary>
        /// Shared by reference with every form child made by GetFormCleanse, so images in nested
        /// forms update the same values.
        /// </summary>
        private OCRCheckOptions m_oOCRCheckOptions;

        #region *** Constructors ***

        internal PDFContentCleanseOCRCheck(Document pDoc, DocObject pDocObject, 
                                                List<PDFStream> pPDFStreamList, 
                                                OCRCheckOptions pCleanseOCROptions, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, System.Drawing.RectangleF.Empty, pProgressID)
        {
            m_oOCRCheckOptions = pCleanseOCROptions;
        }

        #endregion *** Constructors ***

        /// <summary>
        /// This uses substituion not Droppable
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            PDFContentCleanseBase oFormCleanse = new PDFContentCleanseOCRCheck(m_oDoc, formObject, 
                formObject.GetPDFStreamList(), m_oOCRCheckOptions, m_iProgressID);
            oFormCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return oFormCleanse;
        }


        #region *** Parse Optimizer ***

        /// <summary>
        /// Returns false before any parsing when there is no data stream or it fails to load.
        /// </summary>
        protected override bool ParseCleanseData(ColorSpace.AColorSpace pDefaultStrockCS, ColorSpace.AColorSpace pDefaultFillCS)
        {
            if (!HasDataStream() || !DataStreamLoad())
            {
                return false;
            }

            #region *** Setup ***

            int iCmd = 0;
            int iTokens = 0;
            {
                // Holds the operands read since the last operator, in stream order, and iTokens is
                // their count, so TokenBlockRev[iTokens - 1] is the last operand.
                PDFBlock[] TokenBlockRev = BuildBlockDataArray(64);
                PDFBlock oToken;
                // A parse that is already complete or cancelled releases the stream and returns
                // false.
                if (m_bParseComplete || m_bCancelParseUser)
                {
                    DataStreamRelease();
                    return false;
                }

                // Holds saved matrices for q and for each form call. A Q with an empty stack only
                // logs a mismatch.
                Stack<Matrix> oDXStackMatrix = new Stack<Matrix>(64);

                // The local starts as the same Matrix object as the field, so a cm before any q
                // multiplies into that object; the field reference itself is not reassigned here.
                Matrix m_oCurrentMatrix = this.m_oCurrentMatrix;
            #endregion *** Setup ***

                try
                {
                    PDFUtil.Report.TimerStart("Cleanse.ParseData");
                    
                    ProgressInitalize(m_iProgressID);
                    // The loop ends when m_bParseComplete is set, the user cancels, or a painting
                    // or text operator or a failed form child returns false; a null token just
                    // loops again.
                    while (true)
                    {
                        //Always Alive
                        if (iCmd % 100 == 0)
                            ProgressUpdateLoad(true);

                        if (m_bParseComplete)
                            break;
                        //Always Alive
                        if (m_bCancelParseUser)
                            return false;
                        //Always Alive
                        oToken = GetToken();
                        if (oToken != null)
                        {
                            int count = oToken.Count;
                            if (count == 0)
                            {
                                continue;
                            }

                            // Only a token with Count of three or less can be an operator ID
                            // packed by ToIntBin4; longer tokens go straight to the operand array.
                            // Short tokens that are not known operators, such as 12 or /F1, fall
                            // to the default case and are kept as operands, without counting as a
                            // command.
                            if (count <= 3)
                            {
                                try
                                {
                                    #region *** Commands ***

                                    int iCmdID = oToken.ToIntBin4();
                                    switch (iCmdID)
                                    {
                                        ///////////////////////////////////////////////////////////
                                        // Operators that consume their operands
                                        ///////////////////////////////////////////////////////////
                                        #region *** Ignore ***
                                        case PDFOpTokenCmds.CmdEMC:
                                        // These operators change nothing the check tracks, so
                                        // their operands are discarded when iTokens is reset after
                                        // the switch.
                                        case PDFOpTokenCmds.CmdBMC:
                                        case PDFOpTokenCmds.CmdBDC:
                                        case PDFOpTokenCmds.CmdDP:
                                        case PDFOpTokenCmds.CmdMP:
                                        case PDFOpTokenCmds.CmdBX:
                                        case PDFOpTokenCmds.CmdEX:
                                        
                                        case PDFOpTokenCmds.CmdG:
                                        case PDFOpTokenCmds.Cmdg:
                                        case PDFOpTokenCmds.CmdRG:
                                        case PDFOpTokenCmds.Cmdrg:
                                        
                                        case PDFOpTokenCmds.CmdCs:
                                        case PDFOpTokenCmds.CmdCS:
                                        case PDFOpTokenCmds.CmdK:
                                        case PDFOpTokenCmds.Cmdk:
                                        
                                        case PDFOpTokenCmds.CmdSc:
                                        case PDFOpTokenCmds.Cmdsc:
                                        case PDFOpTokenCmds.CmdSCN:
                                        case PDFOpTokenCmds.Cmdscn:

                                        case PDFOpTokenCmds.CmdJ:
                                        case PDFOpTokenCmds.Cmdj:
                                        case PDFOpTokenCmds.CmdM:
                                        case PDFOpTokenCmds.Cmdd:
                                        case PDFOpTokenCmds.Cmdi:
                                        case PDFOpTokenCmds.Cmdw:
                                        case PDFOpTokenCmds.Cmdri:
                                        case PDFOpTokenCmds.Cmdgs:
                                        case PDFOpTokenCmds.Cmdsh:

                                        case PDFOpTokenCmds.CmdW:
                                        case PDFOpTokenCmds.CmdWStar:
                                        case PDFOpTokenCmds.Cmdc:
                                        case PDFOpTokenCmds.Cmdh:
                                        case PDFOpTokenCmds.Cmdl:
                                        case PDFOpTokenCmds.Cmdm:
                                        case PDFOpTokenCmds.Cmdn:
                                        case PDFOpTokenCmds.Cmdv:
                                        case PDFOpTokenCmds.Cmdy:
                                        case PDFOpTokenCmds.Cmdre:

                                        case PDFOpTokenCmds.CmdBT:
                                        case PDFOpTokenCmds.CmdET:
                                        case PDFOpTokenCmds.CmdTStar:
                                        case PDFOpTokenCmds.CmdTD:
                                        case PDFOpTokenCmds.CmdTL:
                                        case PDFOpTokenCmds.CmdTc:
                                        case PDFOpTokenCmds.CmdTd:
                                        case PDFOpTokenCmds.CmdTf:
                                        case PDFOpTokenCmds.CmdTm:
                                        case PDFOpTokenCmds.CmdTr:
                                        case PDFOpTokenCmds.CmdTs:
                                        case PDFOpTokenCmds.CmdTw:
                                        case PDFOpTokenCmds.CmdTz:

                                        case PDFOpTokenCmds.CmdD0: //d0
                                        case PDFOpTokenCmds.CmdD1: //d1
                                            break;
                                        #endregion *** Ignore ***

                                        #region *** Convert ***
                                        case PDFOpTokenCmds.CmdqSingle:
                                            // q saves a clone, so later cm calls do not change the
                                            // saved matrix.
                                            oDXStackMatrix.Push(m_oCurrentMatrix.Clone());
                                            break;
                                        case PDFOpTokenCmds.CmdQ:
                                            if (oDXStackMatrix.Count > 0)
                                            {
                                                // The replaced matrix is disposed before the saved
                                                // clone takes its place.
                                                m_oCurrentMatrix.Dispose(); //memory
                                                m_oCurrentMatrix = oDXStackMatrix.Pop();
                                            }
                                            else
                                            {
                                                PDFUtil.Report.MsgSilent("ParseCleanseGraphicsStack", "Missmatch push pop");
                                            }
                                            break;
                                        #endregion *** Convert ***

                                        ///////////////////////////////////////////////////////////
                                        // Transform Ops cm
                                        ///////////////////////////////////////////////////////////
                                        case PDFOpTokenCmds.Cmdcm:
                                            {
                                                // Operands were pushed as a b c d e f, so with
                                                // iTokens at 6 the reads from the top give f, e, d,
                                                // then c, b, a under swapped local names. Matrix(c,
                                                // b, a, d, e, f) thus receives the operands in their
                                                // stream order.
                                                float f = TokenBlockRev[iTokens - 1].ToFloat();
                                                float e = TokenBlockRev[iTokens - 2].ToFloat();
                                                float d = TokenBlockRev[iTokens - 3].ToFloat();
                                                float a = TokenBlockRev[iTokens - 4].ToFloat();
                                                float b = TokenBlockRev[iTokens - 5].ToFloat();
                                                float c = TokenBlockRev[iTokens - 6].ToFloat();

                                                Matrix oCTM = new Matrix(c, b, a, d, e, f);
                                                // Matrix.Multiply prepends by default, so the result
                                                // is the cm matrix times the current one, the order
                                                // PDF uses to concatenate the CTM.
                                                m_oCurrentMatrix.Multiply(oCTM);
                                                oCTM.Dispose(); //memory
                                            }
                                            break;

                                        ///////////////////////////////////////////////////////////
                                        // Path painting ends the check
                                        ///////////////////////////////////////////////////////////
                                        case PDFOpTokenCmds.CmdB:
                                        // Any path painting means vector content, so the check
                                        // stops with false; the finally block still releases the
                                        // stream.
                                        case PDFOpTokenCmds.CmdF:
                                        case PDFOpTokenCmds.CmdS:
                                        case PDFOpTokenCmds.Cmdb:
                                        case PDFOpTokenCmds.Cmdf:
                                        case PDFOpTokenCmds.Cmds:
                                        case PDFOpTokenCmds.CmdBStar:
                                        case PDFOpTokenCmds.CmdbStar:
                                        case PDFOpTokenCmds.CmdfStar:
                                            return false;
                                        ///////////////////////////////////////////////////////////
                                        // Text showing ends the check
                                        ///////////////////////////////////////////////////////////
                                        case PDFOpTokenCmds.CmdTj_singlequote:
                                        // Text showing also ends the check with false.
                                        case PDFOpTokenCmds.CmdTJ_doublequote:
                                        case PDFOpTokenCmds.CmdTJ:
                                        case PDFOpTokenCmds.CmdTj:
                                            return false;
                                        ///////////////////////////////////////////////////////////
                                        // Image Ops InLine BI OCR/Metrics Info
                                        ///////////////////////////////////////////////////////////
                                        case PDFOpTokenCmds.CmdBI:
                                            {
                                                // GetInlineImage reads the inline image from the
                                                // stream, and its size and DPI are measured against
                                                // the current matrix.
                                                PDFInlineImage oInlineImage = GetInlineImage();
                                                GetOCRInfoEntries(m_oCurrentMatrix, oInlineImage);
                                            }
                                            break;
                                        case PDFOpTokenCmds.CmdDo:
                                            {
                                                // The single Do operand is the XObject resource
                                                // name.
                                                string strName = TokenBlockRev[iTokens - 1].ToString();
                                                PDFName oXObjectName = new PDFName(strName, true);
                                                PDFObject objPDF = m_oDocObject.GetResourceEntry("XObject", oXObjectName.Value);
                                                if (objPDF is PDFStream)
                                                {
                                                    PDFStream oStream = (PDFStream)(objPDF as PDFStream);
                                                    string strCmdSubType = ((PDFName)oStream[CMD_DO_SUBTYPE]).Value;
                                                    switch (strCmdSubType)
                                                    {
                                                        ///////////////////////////////////////////////////////////
                                                        // Image Ops Do with OCR/Metrics Info
                                                        ///////////////////////////////////////////////////////////
                                                        case "Image":
                                                            {
                                                                PDFImage oPDFImage = new PDFImage(m_oPage, m_oDocObject, oStream);
                                                                GetOCRInfoEntries(m_oCurrentMatrix, oPDFImage);
                                                                break;
                                                            }
                                                        case "Form":
                                                            // A clone is saved before the form runs and popped
                                                            // back after it, so the child cannot leave this
                                                            // stream's matrix changed.
                                                            oDXStackMatrix.Push(m_oCurrentMatrix.Clone()); //memory
                                                            oStream.TrimToLength(m_oDoc, false);

                                                            FormObject oForm = new FormObject(m_oDoc, m_oDocObject, oStream);
                                                            PDFContentCleanseBase oFormCleanse = GetFormCleanse(oForm);
                                                            if (oFormCleanse != null)
                                                            {
                                                                // The child is passed the current matrix; a false
                                                                // result from its run ends this check with false,
                                                                // and a null child skips the form.
                                                                if (!oFormCleanse.RunProcessBegin(m_oCurrentMatrix, false))
                                                                    return false;
                                                            }                                                            
                                                            if (oDXStackMatrix.Count > 0)
                                                            {
                                                                m_oCurrentMatrix.Dispose(); //memory
                                                                m_oCurrentMatrix = oDXStackMatrix.Pop();
                                                            }
                                                            break;
                                                        default: //PS, Metadata
                                                            PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + strCmdSubType);
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                // Any other short token is stored as an operand and
                                                // does not count as a command.
                                                TokenBlockRev[iTokens++] = oToken;
                                                continue;
                                            }
                                    }
                                    #endregion *** Commands ***

                                    // Reached only after an operator was handled, so each operator
                                    // starts with an empty operand list.
                                    iTokens = 0;
                                }
                                catch (Exception exc)
                                {
                                    //Something bad happened with the page build.  
                                    PDFUtil.Report.Err(exc);
                                    //Go onto the next command
                                }
                            }
                            else
                            {
                                // Long tokens are operands, such as numbers, names or strings.
                                TokenBlockRev[iTokens++] = oToken;
                                continue;
                            }
                            // Counts operators only; the progress update runs while this count is
                            // a multiple of 100.
                            iCmd++;
                        }
                    }
                }
                finally
                {
                    // Runs on every exit, including the early returns inside the loop.
                    DataStreamRelease();
                    TokenBlockRev = null;

                    PDFUtil.Report.TimerEnd("Cleanse.ParseData");
                }
                return true;
            }
        }

        /// <summary>
        /// Folds one image into the shared options: first the inline flag, then width and DPI, then
        /// the image-type rank.
        /// </summary>
        private void GetOCRInfoEntries(Matrix pMatrix, PDFImage pImage)
        {
            //Inline Image also set here
            m_oOCRCheckOptions.AllInline &= pImage is PDFInlineImage;
            ImageTypeEnum eFilterType;
            float fwidthinch = 0;
            // GetInfo returns the DPI and gives the width in inches and the encoding type through
            // out parameters, measured against the given matrix.
            float fDPIResolution = pImage.GetInfo(pMatrix, out fwidthinch, out eFilterType);
            // Example from the defaults: an 8.5 inch image at 300 DPI passes -1 < 8.5 and sets
            // MaxDPI to 300 and MaxImageSize to 8. A later 10 inch image at 150 DPI passes 8 < 10
            // but fails both 8 < 2 and 300 < 150, so only MaxImageSize becomes 10.
            if (m_oOCRCheckOptions.AllInline || !(pImage is PDFInlineImage))
            {
                //look for biggest image
                if (m_oOCRCheckOptions.MaxImageSize < fwidthinch)
                {
                    //investigate biggest image
                    if (m_oOCRCheckOptions.MaxDPI < fDPIResolution || m_oOCRCheckOptions.MaxImageSize < fwidthinch * .2f)
                        m_oOCRCheckOptions.MaxDPI = (int)Math.Round(fDPIResolution);
                    // Before this line MaxDPI may have been lowered: with a stored width of 1, a 6
                    // inch image at 100 DPI sets MaxDPI to 100 because 1 < 6 * 0.2.
                    m_oOCRCheckOptions.MaxImageSize = (int)Math.Round(fwidthinch);
                }
                else if (m_oOCRCheckOptions.MaxImageSize * .2f < fwidthinch * .2f)
                {
                    //investigate size threshold that has a low Max DPI 
                    m_oOCRCheckOptions.MaxDPI = (int)Math.Round(fDPIResolution);
                }
            }

            //Last Image Sorting Order Matters since we can exit early
            //We may choose a sorting order NONE, Bitmap, JPEG, and Mono
            switch (eFilterType)
            {
                // A JPEG image replaces None, JPEG2000 or BitmapMono but not Bitmap or JPEG.
                // Current values without a case, such as Bitmap_TIFF or Bitmap_PNG, also stay.
                case ImageTypeEnum.JPEG:
                    switch (m_oOCRCheckOptions.ImageType)
                    {
                        case ImageTypeEnum.Bitmap:
                        case ImageTypeEnum.JPEG:
                            break; //insistent to bitmap
                        case ImageTypeEnum.None:
                        case ImageTypeEnum.JPEG2000:
                        case ImageTypeEnum.BitmapMono:
                            m_oOCRCheckOptions.ImageType = eFilterType;
                            break;                            
                    }
                    break;
                // A JPEG2000 image only replaces None or BitmapMono. For example, a JPEG2000 image
                // after a JPEG leaves the type at JPEG.
                case ImageTypeEnum.JPEG2000:
                    switch (m_oOCRCheckOptions.ImageType)
                    {
                        case ImageTypeEnum.None:
                        case ImageTypeEnum.BitmapMono:
                            m_oOCRCheckOptions.ImageType = eFilterType;
                            break;                            
                    }
                    break;
                // A BitmapMono image only fills a None value.
                case ImageTypeEnum.BitmapMono:
                    if (m_oOCRCheckOptions.ImageType == ImageTypeEnum.None)
                    {
                        m_oOCRCheckOptions.ImageType = eFilterType;
                    }
                    break;
                // Bitmap and Bitmap_TIFF images replace every listed lower or equal rank. A
                // current Bitmap_TIFF or Bitmap_PNG is not listed and stays.
                case ImageTypeEnum.Bitmap:
                case ImageTypeEnum.Bitmap_TIFF:
                    switch (m_oOCRCheckOptions.ImageType)
                    {
                        case ImageTypeEnum.None:
                        case ImageTypeEnum.Bitmap:
                        case ImageTypeEnum.JPEG:
                        case ImageTypeEnum.JPEG2000:
                        case ImageTypeEnum.BitmapMono:
                            m_oOCRCheckOptions.ImageType = eFilterType;
                            break;                            
                    }
                    break;
                // A Bitmap_PNG image replaces any current type. Filter types with no case here
                // leave ImageType unchanged.
                case ImageTypeEnum.Bitmap_PNG:
                        m_oOCRCheckOptions.ImageType = eFilterType;                    
                    break;
            }
        }
        #endregion *** Parse Optimizer ***

    }
}
