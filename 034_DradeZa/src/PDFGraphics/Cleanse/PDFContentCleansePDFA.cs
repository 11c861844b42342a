/*
 * Parses a page or form content stream into a list of command items while tracking graphics, text
 * and matrix state, then marks or rewrites those items for PDF/A output. ParseCleanseData runs
 * first: it buffers operand blocks, dispatches on each operator and recurses into form XObjects
 * through GetFormCleanse. The sub-cleansers share the char tracker, the resource pointer manager
 * and the set of forms being parsed. CleanseData then finishes every sub-form and walks the
 * collected items in order, dropping marked content and hidden optional content and passing
 * colours and inline images to their RGB conversion. Counters filled during parsing, nested forms
 * included, report what was found, and the shared resource counters of the image, form and font
 * items are reset with true before a root run and with false after it.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Parses and cleanses content streams for PDF/A output.
    /// </summary>
    internal class PDFContentCleansePDFA : PDFContentCleanseBase 
    {        
        /// <summary>
        /// Character tracking table handed to every PDFTextData built while parsing. It is passed
        /// unchanged to each nested form cleanser, so every nesting level records into the same
        /// dictionaries.
        /// </summary>
        private Dictionary<int, Dictionary<int, PDFTextData.CharTrackItem>> m_oCharTracker;  
        /// <summary>
        /// Counts colour operators met while parsing: CS and cs when the selected space is not a
        /// pattern, every SC and SCN, K and k, and sc or scn outside a pattern space. G, g, RG and
        /// rg are not counted. The totals of a nested form are added once that form has been
        /// parsed.
        /// </summary>
        private int m_iColorCleanseCount = 0;
        /// <summary>
        /// Incremented for sh operators and shading-pattern fills whose shading resolved and whose
        /// colour space is not RGB. A page whose shadings are all RGB therefore reports zero here.
        /// </summary>
        private int m_iShadingCount = 0;
        /// <summary>
        /// Incremented when an sh operator or a shading pattern resolves to a PatternShading that
        /// has no Shading object. Such shadings are not counted in m_iShadingCount.
        /// </summary>
        private int m_iUnsupportedShadingCount = 0;
        /// <summary>
        /// Counts every BMC and BDC operator, whether or not the marked content refers to an
        /// optional-content group.
        /// </summary>
        private int m_iOptionalContentCount = 0;
        /// <summary>
        /// Counts BI inline images whose colour space is not RGB.
        /// </summary>
        private int m_iInLineImageCSCount = 0;
        /// <summary>
        /// Counts BI inline images that have Interpolate set.
        /// </summary>
        private int m_iInLineImageIntepolationCount = 0;

        /// <summary>
        /// The base is always given an empty rectangle by this class. pParentFormPtrs is the set of
        /// form references currently being parsed along the nesting chain, and it is shared so that
        /// a form that draws itself can be detected.
        /// </summary>
        internal PDFContentCleansePDFA(DocObject pDocObject,
                                       List<PDFStream> pPDFStreamList,
                                       Dictionary<int, Dictionary<int, PDFTextData.CharTrackItem>> pCharTracker,
                                       int pProgressID,
                                       HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            m_oCharTracker = pCharTracker;
        }

        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The sub-cleanser receives the same char tracker, progress id and parent-form set, so
            // the loop check in the Do handler sees every ancestor and not only the direct caller.
            PDFContentCleansePDFA subCleanse = new PDFContentCleansePDFA(
                formObject, formObject.StreamList, m_oCharTracker, m_iProgressID, m_oParentFormPtrs);
            // Gives the sub-form the same resource pointer manager instance as this cleanser, so
            // both nesting levels work through one manager.
            subCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return subCleanse;
        }

        /// <summary>
        /// These counters are meant to be read after a run. Each one already includes the totals of
        /// the form XObjects parsed through Do, because those totals are added into these fields as
        /// each form finishes parsing.
        /// </summary>
        public int ColorCleanseCount
        {
            get
            {
                return m_iColorCleanseCount;
            }
        }

        /// <summary>
        /// Counts only shadings whose colour space is not RGB. It does not count every shading met.
        /// </summary>
        public int ShadingCount
        {
            get
            {
                return m_iShadingCount;
            }
        }

        /// <summary>
        /// If some shading types are unsupported, they
        /// won't be counted towards ShadingCount.
        /// </summary>
        public int UnsupportedShadingCount
        {
            get
            {
                return m_iUnsupportedShadingCount;
            }
        }

        public int OptionalContentCount
        {
            get
            {
                return m_iOptionalContentCount;
            }
        }

        /// <summary>
        /// Returns m_iInLineImageCSCount, the number of inline images whose colour space is not
        /// RGB.
        /// </summary>
        public int InLineImageSCCount
        {
            get
            {
                return m_iInLineImageCSCount;
            }
        }

        public int InLineImageIntepolationCount
        {
            get
            {
                return m_iInLineImageIntepolationCount;
            }
        }

        /// <summary>
        /// Trigger event for any sub forms before the main runprocess used for cleansing both forms and levels in the correct order.
        /// Only triggered on root objects calling the processes.
        /// </summary>
        /// <param name="pCurrentMatrix">Current convert matrix</param>
        public override bool RunProcessBegin(BBMatrix pCurrentMatrix, bool pResourceCount)
        {
            // With pResourceCount true, the three item types' resource counters are reset with
            // true before the base run; RunProcessEnd resets them with false. Nested forms are
            // started with false, so they leave the counters of a run already in progress alone.
            if (pResourceCount)
            {
                ParseCommandItemImage.ResetResourceCounter(true);
                ParseCommandItemFormObject.ResetResourceCounter(true);
                ParseCommandItemTextFont.ResetResourceCounter(true);
            }

            return base.RunProcessBegin(pCurrentMatrix, pResourceCount);
        }

        public override bool RunProcessEnd(bool pResourceCount, bool pDoUnload = true)
        {
            // The base end step runs before the counters are reset with false. This is the reverse
            // order of RunProcessBegin, so the whole run lies between the two resets.
            bool pRet = base.RunProcessEnd(pResourceCount, pDoUnload);

            if (pResourceCount)
            {
                ParseCommandItemImage.ResetResourceCounter(false);
                ParseCommandItemFormObject.ResetResourceCounter(false);
                ParseCommandItemTextFont.ResetResourceCounter(false);
            }

            return pRet;
        }

        /// <summary>
        /// This needs to be called first before doing any parsing.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            // Same true-then-false bracketing as RunProcessBegin and RunProcessEnd, but
            // unconditional: the base run always sits between the two resets.
            ParseCommandItemImage.ResetResourceCounter(true);
            ParseCommandItemFormObject.ResetResourceCounter(true);
            ParseCommandItemTextFont.ResetResourceCounter(true);

            var pRet = base.RunProcess(pDoUnload);
            // m_bRequiresPageReload is OR-ed with each nested form's RunProcessBegin result in
            // ParseCleanseData, so one reload-requiring form anywhere down the chain sets Redacted
            // on the document.
            if(m_bRequiresPageReload)
            {
                m_oDoc.Redacted = true; //plugins use this as a flag as to whether or not to reload the page, so it needs to be set here        
            }

            ParseCommandItemImage.ResetResourceCounter(false);
            ParseCommandItemFormObject.ResetResourceCounter(false);
            ParseCommandItemTextFont.ResetResourceCounter(false);

            return pRet;
        }
          
        /// <summary>
        /// The main content stream parser.  
        /// </summary>
        /// <returns>true if the content stream has command items to process.</returns>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            //have to check here before load data stream, because once we load it, it tell what is the real length
            m_oContentStream.CheckRebuildLength(m_oDoc);
            // If there is no data stream or loading fails, the method returns false before any
            // state is built, so nothing needs releasing.
            if (!m_oContentStream.HasDataStream() ||
                !m_oContentStream.DataStreamLoad(_cancellationToken))
            {
                return false;
            }

            // Counts recognised operators only. Progress updates are tied to multiples of 100 of
            // this value.
            int iCmdItemCnt = 0;
            IColorspaceFactory oCSFactory = PDFFactory.Internal.GetColorSpaceFactory();
            // The starting state uses the caller's default stroke and fill colour spaces and falls
            // back to DeviceGray for either one that is null. DeviceGray is the initial colour
            // space PDF defines for both.
            var oCurrentState = new BuildGraphicsStates(
                                    null,
                                    (pDefaultStrockCS != null) ? pDefaultStrockCS : oCSFactory.CreateDeviceGray(),
                                    (pDefaultFillCS  != null) ? pDefaultFillCS : oCSFactory.CreateDeviceGray());

            // Graphics, text and matrix states are kept on parallel stacks. q pushes onto all
            // three and Q pops all three. A form Do pushes and pops within its own case. The
            // initial text state is pushed too, so the text stack starts one level deeper than the
            // others.
            Stack<BuildGraphicsStates> oStatesStack = new Stack<BuildGraphicsStates>(32);
            Stack<PDFTextState> oPDFTextStateStack = new Stack<PDFTextState>(64);
            PDFTextState oPDFTextState = new PDFTextState();
            oPDFTextStateStack.Push(oPDFTextState);

            // The text data object works in Generic mode and receives the shared char tracker, so
            // every text item built below records into it.
            PDFTextData oPDFTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);
            oPDFTextData.SetCharTracker(m_oCharTracker);

            // oCurrentMatrix is the accumulated CTM for this stream. It starts at identity because
            // a nested form's placement is passed in separately through RunProcessBegin.
            Stack<BBMatrix> oMatrixStack = new Stack<BBMatrix>(64);
            BBMatrix oCurrentMatrix = BBMatrix.Identity;

            // Holds the q item of each open q, so the matching Q can mark it droppable when the
            // pair turns out to be removable.
            Stack<ParseCommandItem> oStackParseCommandItems = new Stack<ParseCommandItem>(64);

            // iTokCnt is the number of operand blocks buffered in oTokenArray since the last
            // handled operator. Handlers read their operands backwards from iTokCnt - 1, and
            // iTokCnt is reset to 0 after each handled operator.
            int iTokCnt = 0;
            int iTextLevel = 0;
            PDFBlockStream[] oTokenArray = PDFContentStream.BuildBlockDataArray();

            //check for cancel before starting
            if (m_bParseComplete || m_bCancelParseUser)
            {
                // This return comes before the try block, so the stream is released here directly
                // instead of by the finally.
                m_oContentStream.DataStreamRelease();
                return false;
            }

            PDFUtil.Report.TimerStart("Cleanse.ParseData");
            var pStart = DateTime.Now;
            try
            {                
                // This object's reference is added to the ancestor set for the length of the parse
                // and removed again in the finally. A nested Do that names it is then refused
                // instead of recursing forever.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);

                // Progress is measured in bytes of the content stream and updated with the stream
                // position.
                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

                while (true) //whileloop
                {
                    // iCmdItemCnt only changes after a handled operator, so the update fires on
                    // every pass while the count sits at a multiple of 100. For example, it fires
                    // on every operand block before the first operator.
                    if (iCmdItemCnt % 100 == 0)
                    {
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                    }

                    //if cancel detected during stream parsing, exit
                    if (m_bParseComplete)
                    {
                        // The loop has no condition of its own. It ends through m_bParseComplete
                        // (returning true after the finally), a user cancel or a full token buffer
                        // (false), or an exception in a handler (false). Every exit runs the
                        // finally.
                        break;
                    }

                    if (m_bCancelParseUser)
                    {
                        return false;
                    }

                    //Using the Block Tokenizer to separate the stream input into
                    //distinct text blocks PDFs are predominantly formatted in prefix notation, 
                    //which means almost all commands start with command followed by parameters, 
                    //the following tokens build up a "block" and ends with the the matching command at the end
                    //this tokenizer is to mimic that push / pop block approach

                    //Get the next token in the stream step 1 will identify a block of tokens as we need to see at least a few tokens
                    //enough to at least identify the command, move and if available the position of a possible command matrix
                    //we can discard block of tokens that do not include any of the clean or redact command items At this point 
                    //the rebuilt stream is the same as the original and contains all the original tokens.Once we identify a token
                    //that require the data will be to be parsed and rewritten the graphic state must be constantly maintained.

                    //Get the next block of data tokens, identify when we hit a command token and return a block of tokens
                    //it will be either during the text or graphics states the block will terminate as soon as we hit a command token.
                    PDFBlockStream oBlock = GetToken();

                    //no token returned, check the parse state again
                    if (oBlock == null)
                    {
                        // A null or empty block goes straight back to the state checks without
                        // touching the operand buffer.
                        continue;
                    }
                    int iBlockCount =oBlock.Count;
                    if (iBlockCount == 0)
                    {
                        continue;
                    }

                    // The buffer check runs before the block is stored or dispatched. A stream
                    // with more operand blocks between two operators than the buffer holds aborts
                    // the whole parse with false.
                    if (iTokCnt >= oTokenArray.Length)
                    {
                        PDFUtil.Report.Debug("PDFContentCleansePDFA.ParseCleanseData", "Operand count exceeds token buffer");
                        return false;
                    }

                    // No operator handled here is longer than three characters (BMC, BDC, SCN), so
                    // any longer block is buffered as an operand, such as a long number, a name, a
                    // string or an array.
                    if (iBlockCount > 3)
                    {
                        oTokenArray[iTokCnt++] = oBlock;
                        //cannot be a valid command, push the block into an ongoing loop of tokens until we hit a command
                        continue;
                    }
                    try
                    {
                        //Identify the command using an int32 number assuming all commands are only 1 or 2 characters
                        var iCommand = oBlock.ToIntBin4();

                        switch (iCommand)
                        {
                            case 0x77:              // 'w'
                                // AddCmdItem(code, end, count, tokens) records the operator with
                                // count operands ending just before index end. Here that is the
                                // single operand at iTokCnt - 1, which is read again below to
                                // update the state.
                                AddCmdItem(0x77, iTokCnt, 1, oTokenArray);
                                oCurrentState.SetLineWidth(oTokenArray[iTokCnt - 1].ToFloat());
                                break;
                            case 0x4A:              // 'J'
                                AddCmdItem(0x4A, iTokCnt, 1, oTokenArray);
                                oCurrentState.SetLineCap(oTokenArray[iTokCnt - 1].ToInt());
                                break;
                            case 0x6A:              // 'j'
                                AddCmdItem(0x6A, iTokCnt, 1, oTokenArray);
                                oCurrentState.SetLineJoin(oTokenArray[iTokCnt - 1].ToInt());
                                break;
                            case 0x4D:              // 'M'
                                AddCmdItem(0x4D, iTokCnt, 1, oTokenArray);
                                oCurrentState.SetMiterLimit(oTokenArray[iTokCnt - 1].ToFloat());
                                break;

                            case 0x64:              // 'd'
                                // For d and ri no command item is recorded; only the clone type
                                // changes. Their operands leave the buffer when iTokCnt is reset
                                // after the switch.
                                oCurrentState.GSCloneType = GSCloneEnum.Full;
                                break;
                            case 0x7269:            // 'ri'
                                oCurrentState.GSCloneType = GSCloneEnum.Full;
                                break;
                            case 0x69:              // 'i'
                                AddCmdItem(0x69, iTokCnt, 1, oTokenArray);
                                break;
                            case 0x6773:            // 'gs'
                                AddCmdItem(0x6773, iTokCnt, 1, oTokenArray);
                                oCurrentState.GSCloneType = GSCloneEnum.Full;
                                break;

                            case 0x71:              // 'q'
                                // The q item stores a copy of the current matrix and is remembered
                                // for the matching Q. The saved state object goes onto the stack
                                // and work continues on a clone, so later changes never reach the
                                // saved copy.
                                oStackParseCommandItems.Push(AddCmdItemMatrix(0x71, oCurrentMatrix.Clone()));
                                oStatesStack.Push(oCurrentState);
                                oCurrentState = oCurrentState.Clone();
                                oPDFTextStateStack.Push(oPDFTextState.Clone());
                                oMatrixStack.Push(oCurrentMatrix.Clone());
                                break;
                            case 0x51:              // 'Q'
                                // A Q with no open q is ignored completely: no item is recorded
                                // and no state changes.
                                if (oStatesStack.Count > 0)
                                {
                                    //mark the matching q/Q items as droppable.
                                    ParseCommandItem poBTCommand2 = oStackParseCommandItems.Pop();
                                    // PreparePOP is told whether parsing is inside BT. When it
                                    // returns true, the saved q item is marked droppable and no Q
                                    // item is added, so the pair disappears from the item list.
                                    // Otherwise a Q item is recorded and the q stays.
                                    if (oCurrentState.PreparePOP(iTextLevel > 0))
                                    {
                                        poBTCommand2.Droppable = true;
                                    }
                                    else
                                    {
                                        AddCmdItem(0x51);
                                    }

                                    oCurrentState = oStatesStack.Pop();
                                    oPDFTextState = oPDFTextStateStack.Pop();
                                    oCurrentMatrix = oMatrixStack.Pop();
                                }
                                break;
                            case 0x636D:        // 'cm'
                                //cm used to cause very bad issues when it set the current matrix in a down level (ex text block with the cm).
                                {
                                    oCurrentState.GSCloneType = GSCloneEnum.Matrix;
                                    // The cm operands a b c d e f sit at iTokCnt - 6 through
                                    // iTokCnt - 1, so ff6 is a and ff1 is f, and the matrix is
                                    // built in operand order. For example, "1 0 0 1 50 100 cm"
                                    // prepends a translation by (50, 100) to the CTM, as cm
                                    // concatenates before the current matrix.
                                    var ff1 = oTokenArray[iTokCnt - 1].ToFloat();
                                    var ff2 = oTokenArray[iTokCnt - 2].ToFloat();
                                    var ff3 = oTokenArray[iTokCnt - 3].ToFloat();
                                    var ff4 = oTokenArray[iTokCnt - 4].ToFloat();
                                    var ff5 = oTokenArray[iTokCnt - 5].ToFloat();
                                    var ff6 = oTokenArray[iTokCnt - 6].ToFloat();
                                    var oNewmatrix = new BBMatrix(ff6, ff5, ff4, ff3, ff2, ff1);
                                    //since cm use a bblock for clean.. but the clean uses graph state anyway and is droppable.
                                    //also its going to also setup matrix before the command.
                                    oCurrentMatrix.MultiplyPrepend(oNewmatrix);
                                    // The item records the new matrix from this cm alone, not the
                                    // accumulated CTM, together with its six operands.
                                    AddCmdItemMatrix(0x636D, oNewmatrix, iTokCnt, 6, oTokenArray);
                                }
                                break;
                            case 0x6D:          // 'm'
                                // Path construction operators go through AddSubCmdItem with their
                                // fixed operand counts: m and l take 2, c takes 6, v, y and re
                                // take 4, and h takes none.
                                AddSubCmdItem(0x6D, iTokCnt, 2, oTokenArray);
                                break;
                            case 0x6C:          // 'l'
                                AddSubCmdItem(0x6C, iTokCnt, 2, oTokenArray);
                                break;
                            case 0x63:          // 'c'
                                AddSubCmdItem(0x63, iTokCnt, 6, oTokenArray);
                                break;
                            case 0x76:          // 'v'
                                AddSubCmdItem(0x76, iTokCnt, 4, oTokenArray);
                                break;
                            case 0x79:          // 'y'
                                AddSubCmdItem(0x79, iTokCnt, 4, oTokenArray);
                                break;
                            case 0x68:          // 'h'
                                AddSubCmdItem(0x68);
                                break;
                            case 0x7265:        // 're'
                                AddSubCmdItem(0x7265, iTokCnt, 4, oTokenArray);
                                break;
                            case 0x53:          // 'S'
                                // Painting operators are recorded with the true flag and without
                                // operands. F is stored under the same code as f, so both take the
                                // f path in CleanseData.
                                AddCmdItem(0x53, true);
                                break;
                            case 0x73:          // 's'
                                AddCmdItem(0x73, true);
                                break;
                            case 0x66:          // 'f'
                            case 0x46:          // 'F'
                                AddCmdItem(0x66, true);
                                break;
                            case 0x662A:        // 'f*'
                                AddCmdItem(0x662A, true);
                                break;
                            case 0x42:          // 'B'
                                AddCmdItem(0x42, true);
                                break;
                            case 0x422A:        // 'B*'
                                AddCmdItem(0x422A, true);
                                break;
                            case 0x62:          // 'b'
                                AddCmdItem(0x62, true);
                                break;
                            case 0x622A:       // 'b*'
                                AddCmdItem(0x622A, true);
                                break;
                            case 0x6E:          // 'n'
                                AddCmdItem(0x6E, true);
                                break;
                            case 0x57:          // 'W'
                                // The clipping operators W and W* also switch the clone type to
                                // Matrix, in addition to being recorded like the painting
                                // operators.
                                AddCmdItem(0x57, true);
                                oCurrentState.GSCloneType = GSCloneEnum.Matrix;
                                break;
                            case 0x572A:       // 'W*'
                                AddCmdItem(0x572A, true);
                                oCurrentState.GSCloneType = GSCloneEnum.Matrix;
                                break;

                            case 0x4254:        // 'BT'
                                // BT and ET move the text state and iTextLevel, and Q passes
                                // iTextLevel to PreparePOP. An extra ET can drive the level below
                                // zero, which Q then treats as outside text because it only tests
                                // for a value above zero.
                                oPDFTextState.BeginText();
                                iTextLevel++;
                                AddCmdItem(0x4254);
                                break;
                            case 0x4554:            // 'ET'
                                oPDFTextState.EndText();
                                iTextLevel--;
                                AddCmdItem(0x4554);
                                break;
                            case 0x5463:         // 'Tc'
                                {
                                    AddCmdItem(0x5463, iTokCnt, 1, oTokenArray);
                                    float fff = oTokenArray[iTokCnt - 1].ToFloat();
                                    oPDFTextState.CharSpace = fff;
                                }
                                break;
                            case 0x5477:          // 'Tw'
                                {
                                    AddCmdItem(0x5477, iTokCnt, 1, oTokenArray);
                                    float fff =oTokenArray[iTokCnt - 1].ToFloat();
                                    oPDFTextState.WordSpace = fff;
                                }
                                break;
                            case 0x547A:          // 'Tz'
                                {
                                    AddCmdItem(0x547A, iTokCnt, 1, oTokenArray);
                                    float fff = oTokenArray[iTokCnt - 1].ToFloat();
                                    // The Tz operand is a percentage, so "50 Tz" stores a Scale of
                                    // 0.5.
                                    oPDFTextState.Scale = fff / 100.0f;
                                }
                                break;
                            case 0x544C:        // 'TL'
                                {
                                    AddCmdItem(0x544C, iTokCnt, 1, oTokenArray);
                                    float fff = oTokenArray[iTokCnt - 1].ToFloat();
                                    // Leading is stored negated: "14 TL" stores -14. T* passes
                                    // this value as the vertical offset, so the line start moves
                                    // down by 14, the same as "0 -14 Td".
                                    oPDFTextState.Leading = fff * -1.0f;
                                }
                                break;

                            case 0x5466:          // 'Tf'
                                {
                                    // The font name sits at iTokCnt - 2 and the size at iTokCnt -
                                    // 1. The item is added before the font is loaded, so it stays
                                    // in the list even if loading throws. On failure the error is
                                    // logged, the text state keeps its previous font and size, and
                                    // parsing goes on.
                                    var oTfParse = new ParseCommandItemTextFont(oTokenArray[iTokCnt - 2], oTokenArray[iTokCnt - 1], this);
                                    m_oParseCmdItemList.Add(oTfParse);
                                    try
                                    {
                                        PDFFont oFont = m_oDoc.FontCatalog.Load(m_oDocObject, oTfParse.ResourceName.Value, false, false);
                                        oPDFTextState.PDFFont = oFont;
                                        oPDFTextState.FontSize = oTfParse.FontSize;
                                    }
                                    catch (Exception ex)
                                    {
                                        PDFUtil.Report.Err(ex);
                                    }                                    
                                }
                                break;
                            case 0x5472:          // 'Tr'
                                AddCmdItem(0x5472, iTokCnt, 1, oTokenArray);
                                // Tr also switches the clone type to Matrix, besides storing the
                                // render mode in the text state.
                                oCurrentState.GSCloneType = GSCloneEnum.Matrix;
                                {
                                    int iRender = oTokenArray[iTokCnt - 1].ToInt();
                                    oPDFTextState.Render = iRender;
                                }
                                break;
                            case 0x5473:          // 'Ts'
                                AddCmdItem(0x5473, iTokCnt, 1, oTokenArray);
                                {
                                    float fff = oTokenArray[iTokCnt - 1].ToFloat();
                                    oPDFTextState.Rise = fff;
                                }
                                break;

                            case 0x5444:        // 'TD'
                                {
                                    // TD is rewritten as TL followed by Td. "2 -14 TD" emits "14
                                    // TL" and "2 -14 Td" and stores a Leading of -14, the same
                                    // value the TL case would store for the operand 14.
                                    var ff1 = oTokenArray[iTokCnt - 1].ToFloat();
                                    var ff2 = oTokenArray[iTokCnt - 2].ToFloat();
                                    AddCmdItem(0x544C, new string[] { new PDFNumberFloat(-ff1).ToPDFString() });
                                    AddCmdItem(0x5464, iTokCnt, 2, oTokenArray);
                                    oPDFTextState.Leading = ff1;
                                    oPDFTextState.TextNewLine(ff2, ff1);
                                }
                                break;
                            case 0x5464:       // 'Td'
                                {
                                    AddCmdItem(0x5464, iTokCnt, 2, oTokenArray);
                                    //Move to the start of the next line, offset from the start of the current line by (tx, ty). 
                                    var ff1 = oTokenArray[iTokCnt - 1].ToFloat();
                                    // Td takes tx from iTokCnt - 2 and ty from iTokCnt - 1 and
                                    // moves the line start by them. The item keeps both operands
                                    // as they are.
                                    var ff2 = oTokenArray[iTokCnt - 2].ToFloat();
                                    oPDFTextState.TextNewLine(ff2, ff1);
                                }
                                break;
                            case 0x542A:       // 'T*'
                                AddCmdItem(0x542A);
                                oPDFTextState.TextNewLine(0.0f, oPDFTextState.Leading);
                                break;
                            case 0x546D:    // 'Tm'
                                {
                                    AddCmdItem(0x546D, iTokCnt, 6, oTokenArray);
                                    // The operands a b c d e f map to ff6 down to ff1. The item
                                    // was added above from the raw tokens, so the zero trap below
                                    // only changes the tracked text matrix, not the command
                                    // written back.
                                    var ff1 = oTokenArray[iTokCnt - 1].ToFloat();
                                    var ff2 = oTokenArray[iTokCnt - 2].ToFloat();
                                    var ff3 = oTokenArray[iTokCnt - 3].ToFloat();
                                    var ff4 = oTokenArray[iTokCnt - 4].ToFloat();
                                    var ff5 = oTokenArray[iTokCnt - 5].ToFloat();
                                    var ff6 = oTokenArray[iTokCnt - 6].ToFloat();

                                    //magic number trap since it was causing -1/100 to be translated to something massive
                                    float fa6 = Math.Abs(ff6);
                                    float fa5 = Math.Abs(ff5);
                                    // The trap uses whichever of a and b is smaller in magnitude.
                                    // With "1 0.0001 -0.0002 1 72 700 Tm", |a| is not below |b|,
                                    // so b and c are each compared with 0.0005 and set to 0,
                                    // leaving 1 0 0 1 72 700. Rotated text with a near 0 instead
                                    // clears a and d.
                                    if (fa6 < fa5)
                                    {
                                        //fa6 is smaller so bring its twin down if they
                                        var fa3 = Math.Abs(ff3);
                                        if (fa6 < 5.0E-4) //trap for garbage negative zero
                                            ff6 = 0.0f;
                                        if (fa3 < 5.0E-4)//trap for magic negative zero
                                            ff3 = 0.0f;
                                    }
                                    else
                                    {
                                        //fa5 is smaller so bring its twin down if they
                                        var fa4 = Math.Abs(ff4);
                                        if (fa5 < 5.0E-4)//trap for magic negative zero
                                            ff5 = 0.0f;

                                        if (fa4 < 5.0E-4)//trap for magic negative zero
                                            ff4 = 0.0f;
                                    }

                                    var oNewTextMatrix = new BBMatrix(ff6, ff5, ff4, ff3, ff2, ff1);
                                    oPDFTextState.TextMatrix(oNewTextMatrix);
                                }
                                break;
                            case 0x22:  // '"'
                                // The " operator is rewritten as Tw, Tc and ' items. The state is
                                // updated first, with the word spacing aw at iTokCnt - 3 and the
                                // char spacing ac at iTokCnt - 2.
                                oPDFTextState.TextNewLine(0.0f, oPDFTextState.Leading);

                                {
                                    //move to next line then Set Char then string
                                    float ff1 = oTokenArray[iTokCnt - 2].ToFloat();
                                    float ff2 = oTokenArray[iTokCnt - 3].ToFloat();
                                    oPDFTextState.CharSpace = ff1;
                                    oPDFTextState.WordSpace = ff2;
                                }

                                //Set word spacing
                                m_oParseCmdItemList.Add(new ParseCommandItem(0x5477, iTokCnt - 2, 1, oTokenArray));
                                //Set char spacing
                                m_oParseCmdItemList.Add(new ParseCommandItem(0x5463, iTokCnt - 1, 1, oTokenArray));
                                //Show the string
                                m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, 0x27, iTokCnt, 1, oTokenArray, oPDFTextState, oCurrentMatrix, m_oHitTester));
                                break;
                            case 0x27: // '\''
                                // ' advances one line using the stored Leading before the string
                                // item is built, so the item sees the new line position.
                                oPDFTextState.TextNewLine(0.0f, oPDFTextState.Leading);

                                m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, 0x27, iTokCnt, 1, oTokenArray, oPDFTextState, oCurrentMatrix, m_oHitTester));
                                break;
                            case 0x546A:  // 'Tj'
                                // Text show items are built from the text data, the text state and
                                // the CTM as they stand at the show operator, together with the
                                // hit tester.
                                m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, 0x546A, iTokCnt, 1, oTokenArray, oPDFTextState, oCurrentMatrix, m_oHitTester));
                                break;

                            case 0x544A:          // 'TJ'
                                // A TJ with no buffered operand records nothing. The upper bound
                                // is already guaranteed by the buffer check above.
                                if ((iTokCnt >= 1) && (iTokCnt <= oTokenArray.Length))
                                {
                                    m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, 0x544A, iTokCnt, 1, oTokenArray, oPDFTextState, oCurrentMatrix, m_oHitTester));
                                }
                                break;

                            case 0x6430:          // 'd0'
                                // d0 and d1 are Type 3 glyph metric operators, recorded with 2 and
                                // 6 operands.
                                AddCmdItem(0x6430, iTokCnt, 2, oTokenArray);
                                break;
                            case 0x6431:          // 'd1'
                                AddCmdItem(0x6431, iTokCnt, 6, oTokenArray);
                                break;

                            case 0x4353:            // 'CS'
                                {
                                    // The colour space name is resolved against the resources and
                                    // becomes the current stroke space, so a later SC or SCN reads
                                    // the right number of components. Pattern spaces are not
                                    // counted here.
                                    AddCmdItem(0x4353, iTokCnt, 1, oTokenArray);
                                    var tttCs = new PDFName(oTokenArray[iTokCnt - 1].ToString(), true);
                                    oCurrentState.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, tttCs);
                                    if (!(oCurrentState.CurrentStrokeColorSpace is CSPattern))
                                    {
                                        m_iColorCleanseCount++;
                                    }
                                }
                                break;
                            case 0x6373:          // 'cs'
                                {
                                    AddCmdItem(0x6373, iTokCnt, 1, oTokenArray);
                                    var tttCs = new PDFName(oTokenArray[iTokCnt - 1].ToString(), true);
                                    oCurrentState.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, tttCs);
                                    if (!(oCurrentState.CurrentFillColorSpace is CSPattern))
                                    {
                                        m_iColorCleanseCount++;
                                    }
                                }
                                break;
                            case 0x5343:        // 'SC'
                            case 0x53434E:      // 'SCN'
                                {
                                    // SC and SCN are counted even when the current stroke space is
                                    // null, but in that case no item is recorded.
                                    m_iColorCleanseCount++;
                                    oCurrentState.GSCloneType = GSCloneEnum.Full;
                                    AColorSpace oWorkingCS = oCurrentState.CurrentStrokeColorSpace;
                                    if (oWorkingCS != null)
                                    {
                                        int iMax = oWorkingCS.ComponentCount;
                                        float[] ffArrary = new float[iMax];
                                        // Reads ComponentCount numbers ending at the last operand;
                                        // for RGB with iTokCnt at 3 it reads indices 0, 1 and 2.
                                        // With fewer tokens than components, negative indices
                                        // clamp to 0, so the first token is read more than once.
                                        // The item takes all iTokCnt buffered operands.
                                        for (int i = iMax; i > 0; i--)
                                        {
                                            int iPos = iTokCnt - i;
                                            if (iPos < 0) iPos = 0;
                                            ffArrary[iMax - i] = oTokenArray[iPos].ToFloat();
                                        }
                                        AddCmdItemColor(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray, oWorkingCS.ParseColor(ffArrary));
                                    }
                                }
                                break;
                            case 0x7363:        // 'sc'
                            case 0x73636E:      // 'scn'
                                {
                                    oCurrentState.GSCloneType = GSCloneEnum.Full;
                                    AColorSpace oWorkingCS = oCurrentState.CurrentFillColorSpace;
                                    // In a pattern fill space the last operand is the pattern
                                    // name, and SetPattern loads that pattern for the form or
                                    // page.
                                    if (oWorkingCS is CSPattern)
                                    {
                                        CSPattern oWorkingCSP = oWorkingCS as CSPattern;
                                        int iLen = 0;
                                        var oPatternName = PDFName.ParseData(oTokenArray[iTokCnt - 1], ref iLen);
                                        //CS Pattern say calling with /nameOfPattern n'
                                        oWorkingCSP.SetPattern(m_oDocObject, oPatternName, true, null);
                                        // A tiling pattern with PaintType 2 carries its colour as
                                        // components before the name. With an RGB base and "0.1
                                        // 0.2 0.3 /P1 scn", iTokCnt is 4 and the loop reads
                                        // indices 0, 1 and 2. Without a base space, the pattern
                                        // space itself supplies the component count.
                                        if (oWorkingCSP.Pattern is PatternTiling && (oWorkingCSP.Pattern as PatternTiling).PaintType == 2)
                                        {
                                            AColorSpace oPatFENRATRA = oWorkingCSP.BaseColorSpace;
                                            if (oPatFENRATRA == null)
                                            {
                                                oPatFENRATRA = oWorkingCS;
                                            }

                                            float[] ffArrary = new float[oPatFENRATRA.ComponentCount];
                                            for (int i = ffArrary.Length; i > 0; i--)
                                            {
                                                ffArrary[ffArrary.Length - i] = oTokenArray[iTokCnt - i - 1].ToFloat();
                                            }

                                            oWorkingCSP.SetFillColor(ffArrary, oPatFENRATRA);
                                        }

                                        oWorkingCSP.Build(null);

                                        // A shading pattern is counted the same way as sh. A null
                                        // shading counts as unsupported, and a resolved shading
                                        // whose space is not RGB counts toward m_iShadingCount.
                                        if (oWorkingCSP.Pattern is PatternShading)
                                        {
                                            bool bNullShading = (oWorkingCSP.Pattern as PatternShading).Shading == null;
                                            if (bNullShading)
                                            {
                                                m_iUnsupportedShadingCount++;
                                            }

                                            if (!bNullShading &&
                                               !AColorSpace.IsRGB((oWorkingCSP.Pattern as PatternShading).Shading.ColorSpace))
                                            {
                                                m_iShadingCount++;
                                            }

                                            List<BBColor> cc = bNullShading ? null : (oWorkingCSP.Pattern as PatternShading).GetColors();
                                            // A shading item is recorded only when GetColors
                                            // returns at least two colours, and it carries the
                                            // first two. Otherwise the operator is recorded as a
                                            // plain item with all its buffered operands.
                                            if ((cc != null) && (cc.Count > 1))
                                            {
                                                AddCmdItemShadingColor(oBlock.ToIntBin4(),
                                                    iTokCnt, iTokCnt, oTokenArray, cc[0], cc[1], oWorkingCSP);
                                            }
                                            else
                                            {
                                                AddCmdItem(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray);
                                            }
                                        }
                                        else
                                        {
                                            // Patterns other than shadings, such as tiling
                                            // patterns, are recorded unchanged with all their
                                            // buffered operands.
                                            AddCmdItem(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray);
                                        }
                                    }
                                    else if (oWorkingCS != null)
                                    {
                                        // A non-pattern sc or scn reads its components exactly
                                        // like SC, including the clamp to index 0.
                                        m_iColorCleanseCount++;
                                        int iMax = oWorkingCS.ComponentCount;
                                        float[] fArray = new float[iMax];
                                        for (int i = iMax; i > 0; i--)
                                        {
                                            int iPos = iTokCnt - i;
                                            if (iPos < 0) iPos = 0;
                                            fArray[iMax - i] = oTokenArray[iPos].ToFloat();
                                        }
                                        BBColor fillColor = oWorkingCS.ParseColor(fArray);
                                        AddCmdItemColor(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray, fillColor);
                                    }
                                }
                                break;
                            case 0x47:          // 'G'
                                // The device colour operators set their device space directly and
                                // parse a fixed number of operands: 1 for G and g, 3 for RG and
                                // rg, 4 for K and k. For example, "0.5 g" gives a DeviceGray fill
                                // of 0.5.
                                oCurrentState.CurrentStrokeColorSpace = oCSFactory.CreateDeviceGray();
                                {
                                    float fff = oTokenArray[iTokCnt - 1].ToFloat();
                                    AddCmdItemColor(0x47, iTokCnt, 1, oTokenArray, oCurrentState.CurrentStrokeColorSpace.ParseColor(new float[] { fff }));
                                }
                                break;
                            case 0x67:          // 'g'
                                oCurrentState.CurrentFillColorSpace = oCSFactory.CreateDeviceGray();
                                {
                                    float fff = oTokenArray[iTokCnt - 1].ToFloat();
                                    AddCmdItemColor(0x67, iTokCnt, 1, oTokenArray, oCurrentState.CurrentFillColorSpace.ParseColor(new float[] { fff }));
                                }
                                break;
                            case 0x5247:        // 'RG'
                                oCurrentState.CurrentStrokeColorSpace = oCSFactory.CreateDeviceRGB();
                                AddCmdItemColor(0x5247, iTokCnt, 3, oTokenArray, oCurrentState.CurrentStrokeColorSpace.ParseColor(
                                    new float[] { oTokenArray[iTokCnt - 3].ToFloat(), oTokenArray[iTokCnt - 2].ToFloat(), oTokenArray[iTokCnt - 1].ToFloat() }));
                                break;
                            case 0x7267:        // 'rg'
                                oCurrentState.CurrentFillColorSpace = oCSFactory.CreateDeviceRGB();
                                AddCmdItemColor(0x7267, iTokCnt, 3, oTokenArray, oCurrentState.CurrentFillColorSpace.ParseColor(
                                    new float[] { oTokenArray[iTokCnt - 3].ToFloat(), oTokenArray[iTokCnt - 2].ToFloat(), oTokenArray[iTokCnt - 1].ToFloat() }));
                                break;
                            case 0x4B:          // 'K'
                                m_iColorCleanseCount++;
                                oCurrentState.CurrentStrokeColorSpace = oCSFactory.CreateDeviceCMYK();
                                AddCmdItemColor(0x4B, iTokCnt, 4, oTokenArray, oCurrentState.CurrentStrokeColorSpace.ParseColor(
                                    new float[] { oTokenArray[iTokCnt - 4].ToFloat(), oTokenArray[iTokCnt - 3].ToFloat(), oTokenArray[iTokCnt - 2].ToFloat(), oTokenArray[iTokCnt - 1].ToFloat() }));
                                break;
                            case 0x6B:          // 'k'
                                m_iColorCleanseCount++;
                                oCurrentState.CurrentFillColorSpace = oCSFactory.CreateDeviceCMYK() ;
                                AddCmdItemColor(0x6B, iTokCnt, 4, oTokenArray, oCurrentState.CurrentFillColorSpace.ParseColor(
                                    new float[] { oTokenArray[iTokCnt - 4].ToFloat(), oTokenArray[iTokCnt - 3].ToFloat(), oTokenArray[iTokCnt - 2].ToFloat(), oTokenArray[iTokCnt - 1].ToFloat() }));
                                break;

                            case 0x7368:        // 'sh'
                                {
                                    oCurrentState.GSCloneType = GSCloneEnum.Full;
                                    int iLen = 0;
                                    // The shading name is the last operand. A temporary pattern
                                    // space receives the current stroke and fill spaces and that
                                    // shading, and after Build the sh is counted and recorded
                                    // exactly like a shading-pattern fill.
                                    var oShadingName = PDFName.ParseData(oTokenArray[iTokCnt - 1], ref iLen);

                                    CSPattern oWorkingCSP = new CSPattern(m_oDoc, m_oDocObject, null);
                                    if (oWorkingCSP != null)
                                    {
                                        oWorkingCSP.SetPatternColors(
                                            oCurrentState.CurrentStrokeColorSpace,
                                            oCurrentState.CurrentFillColorSpace);
                                        oWorkingCSP.SetShading(m_oDocObject, oShadingName);
                                        oWorkingCSP.Build(null);
                                    }
                                    if (oWorkingCSP.Pattern is PatternShading)
                                    {
                                        bool bNullShading = (oWorkingCSP.Pattern as PatternShading).Shading == null;
                                        if (bNullShading)
                                        {
                                            m_iUnsupportedShadingCount++;
                                        }

                                        if (!bNullShading &&
                                           !AColorSpace.IsRGB((oWorkingCSP.Pattern as PatternShading).Shading.ColorSpace))
                                        {
                                            m_iShadingCount++;
                                        }

                                        var cc = bNullShading ? null : (oWorkingCSP.Pattern as PatternShading).GetColors();
                                        if ((cc != null) && (cc.Count > 1))
                                        {
                                            AddCmdItemShadingColor(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray, cc[0], cc[1], oWorkingCSP);
                                        }
                                        else
                                        {
                                            AddCmdItem(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray);
                                        }
                                    }
                                    else
                                    {
                                        AddCmdItem(oBlock.ToIntBin4(), iTokCnt, iTokCnt, oTokenArray);
                                    }
                                }
                                break;

                            case 0x4249:      // 'BI'
                                {
                                    // The inline image is taken from the content stream at this
                                    // point. Its colour space and Interpolate flag are checked for
                                    // the counters, and the item keeps the current CTM.
                                    var pInlineImage = m_oContentStream.GetInlineImage();

                                    //I know GetInlineImage will return correctly formated Colorspace, it won't throw
                                    if (!AColorSpace.IsRGB(AColorSpace.FromPDFObject(m_oDoc, m_oDocObject, pInlineImage.ColorSpace)))
                                    {
                                        m_iInLineImageCSCount++;
                                    }

                                    if (pInlineImage.Interpolate)
                                    {
                                        m_iInLineImageIntepolationCount++;
                                    }

                                    var oPDFInLineImage = new ParseCommandItemInLine(pInlineImage, oCurrentMatrix, null);
                                    m_oParseCmdItemList.Add(oPDFInLineImage);
                                    break;
                                }
                            case 0x446F:      // 'Do'
                                {
                                    // The XObject name is looked up in the XObject resources.
                                    // Non-stream results and subtypes other than Image and Form
                                    // are only logged, and no item is recorded for them.
                                    var oXName = new PDFName(oTokenArray[iTokCnt - 1].ToString(), true);
                                    var pXobj = m_oDocObject.GetResource("XObject", oXName.Value);
                                    if (pXobj is PDFStream)
                                    {
                                        PDFStream pPDFStream = pXobj as PDFStream;
                                        // A missing or non-name Subtype throws here, and the catch
                                        // below turns that into a false return for the whole
                                        // parse.
                                        string oSubType = ((pPDFStream["Subtype"] as PDFName).Value);
                                        switch (oSubType)
                                        {
                                            case "Image":
                                                {
                                                    // The image item receives the name token and the
                                                    // current CTM, so CleanseData can drop it when it
                                                    // lies inside hidden optional content.
                                                    ParseCommandItemImage item = new ParseCommandItemImage(
                                                            new PDFImage(m_oDocObject, pPDFStream), oTokenArray[iTokCnt - 1],
                                                            oCurrentMatrix, m_oHitTester, false);
                                                    m_oParseCmdItemList.Add(item);
                                                }
                                                break;
                                            case "Form":
                                                {
                                                    //maintain the parents pointers, so no looping
                                                    if (m_oParentFormPtrs.Contains(pPDFStream.PDFXRefPtr))
                                                    {
                                                        PDFUtil.Report.Debug("PDFContentCleansePDFA.ParseCleanseData", "XObject reference loop found");
                                                        break;
                                                    }

                                                    // The object pushed is the current state itself, so
                                                    // the Full clone type set next applies to the object
                                                    // that the pop below brings back.
                                                    oStatesStack.Push(oCurrentState);
                                                    //setting the full clone will maintain the build source file index through the clones instead of having to use stacks
                                                    oCurrentState.GSCloneType = GSCloneEnum.Full;
                                                    oMatrixStack.Push(oCurrentMatrix.Clone());
                                                    oPDFTextStateStack.Push(oPDFTextState.Clone());

                                                    // The stream is trimmed to its length before it is
                                                    // wrapped in a FormObject for the sub-cleanser.
                                                    pPDFStream.TrimToLength(m_oDoc, false);

                                                    var oPRect = new FormObject(m_oDocObject, pPDFStream);

                                                    // The form is parsed immediately with the current
                                                    // CTM, and its reload flag and counters are folded
                                                    // into this cleanser. It is also kept in
                                                    // m_oPDFContentCleanseSubForms, so CleanseData can
                                                    // finish it with RunProcessEnd.
                                                    PDFContentCleansePDFA oForm = GetFormCleanse(oPRect) as PDFContentCleansePDFA;
                                                    if (oForm != null)
                                                    {
                                                        m_oPDFContentCleanseSubForms.Add(oForm);
                                                        m_bRequiresPageReload |= oForm.RunProcessBegin(oCurrentMatrix, false);
                                                        m_iInLineImageCSCount += oForm.m_iInLineImageCSCount;
                                                        m_iInLineImageIntepolationCount += oForm.m_iInLineImageIntepolationCount;
                                                        m_iOptionalContentCount += oForm.m_iOptionalContentCount;
                                                        m_iColorCleanseCount += oForm.m_iColorCleanseCount;
                                                        m_iShadingCount += oForm.m_iShadingCount;
                                                        m_iUnsupportedShadingCount += oForm.m_iUnsupportedShadingCount;
                                                    }

                                                    // The form item is created even when the cast gave
                                                    // null, so the Do stays in the item list either way.
                                                    ParseCommandItemFormObject item = new ParseCommandItemFormObject(
                                                        oTokenArray[iTokCnt - 1],
                                                        oCurrentMatrix,
                                                        oForm,
                                                        false);
                                                    m_oParseCmdItemList.Add(item);

                                                    // This count is never zero here, because the state
                                                    // was pushed above in the same case. The restore
                                                    // returns the graphics, text and matrix states to
                                                    // their values before the Do.
                                                    if (oStatesStack.Count > 0)
                                                    {
                                                        oCurrentState = oStatesStack.Pop();
                                                        oPDFTextState = oPDFTextStateStack.Pop();
                                                        oCurrentMatrix = oMatrixStack.Pop();
                                                    }
                                                }
                                                break;
                                            default:
                                                PDFUtil.Report.Msg("XObject//Found", "Found : " + oSubType);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                    }
                                }
                                break;
                            case 0x4D50:  // 'MP'
                                // Marked content operators are recorded with their operands: 1 for
                                // MP and BMC, 2 for DP and BDC, none for EMC. CleanseData later
                                // drops all of them.
                                AddCmdItem(0x4D50, iTokCnt, 1, oTokenArray);// one MP level for now, can extend if called for
                                break;
                            case 0x4450: // 'DP'
                                AddCmdItem(0x4450, iTokCnt, 2, oTokenArray);
                                break;
                            case 0x424D43: // 'BMC'
                                m_iOptionalContentCount++;
                                AddCmdItem(0x424D43, iTokCnt, 1, oTokenArray);
                                break;
                            case 0x424443:    // 'BDC'
                                m_iOptionalContentCount++;
                                AddCmdItem(0x424443, iTokCnt, 2, oTokenArray);
                                break;
                            case 0x454D43: // 'EMC'
                                AddCmdItem(0x454D43);
                                break;
                            case 0x4258:        // 'BX'
                                // BX and EX are recorded without operands.
                                AddCmdItem(0x4258);
                                break;
                            case 0x4558:        // 'EX'
                                AddCmdItem(0x4558);
                                break;
                            default:
                                // Unhandled short blocks, such as numbers, short names or
                                // operators this switch does not know, are buffered without
                                // resetting iTokCnt. An unknown operator's token therefore stays
                                // in the buffer as an operand of the next handled operator.
                                oTokenArray[iTokCnt++] = oBlock;
                                continue;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from a handler is logged and ends the parse with false.
                        // Items recorded so far stay in m_oParseCmdItemList.
                        PDFUtil.Report.Err(e);
                        return false;
                    }
                    // The buffer is reset after every handled operator, including those that
                    // recorded nothing, such as d, ri or a refused form.
                    iTokCnt = 0;
                    iCmdItemCnt++;
                }//end while

            } //end try
            finally
            {
                if (oStatesStack != null)
                {
                    // Records how many graphics states were still open when parsing stopped; a
                    // stream that ends with one unmatched q leaves 1.
                    m_iStackCount = oStatesStack.Count;
                }

                m_oContentStream.DataStreamRelease();
                oTokenArray = null;
                oCurrentState = null;
                oStatesStack = null;
                oPDFTextData = null;

                // Removing this form from the ancestor set lets a sibling Do draw the same form
                // again later without being treated as a loop.
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);

                var pEnd = DateTime.Now;
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            } //end finally

            // Only the m_bParseComplete break reaches this point; every other exit returns false
            // from inside the try.
            return true;
        }

        /// <summary>
        /// Cleanse the parsed content stream data by marking the command items to drop
        /// and converting the colors and inline images to RGB.
        /// </summary>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");

            bool bChanged = false;
            // Sub-forms are finished first, in the order they were met, before this stream's own
            // items. Their change flags are OR-ed into the result.
            foreach (PDFContentCleanseBase pForm in m_oPDFContentCleanseSubForms)
            {
                bChanged |= pForm.RunProcessEnd(false);                
            }

            // bAssumeOC is true while inside marked content tied to an optional-content group that
            // is off. oOCState saves the outer value at each BDC or BMC and gives it back at the
            // matching EMC.
            var bAssumeOC = false;
            var oOCState = new Stack<bool>();

            //loop over existing items
            int iCount = m_oParseCmdItemList.Count;
            m_oProgressUpdate.ProgressInitalize(iCount);

            for (int i = 0; i < iCount; i++)
            {
                //update our progress bar on every 100 increments
                if ((i % 100) == 0)
                {
                    // Progress is reported as a fraction on every hundredth item; with 1000 items,
                    // item 200 reports 0.2.
                    m_oDoc.Documents.DoProgressDoc(m_oDoc, (float)i / iCount, m_iProgressID);
                }

                //if click cancel was detected, exit
                if (m_bCancelParseUser)
                {
                    // A cancel returns false without the cleanup passes below and without ending
                    // the timer.
                    return false;
                }

                ParseCommandItem pItem = m_oParseCmdItemList[i];
                // Items already dropped during parsing, such as the q of a removable q/Q pair, are
                // skipped entirely, including the optional-content checks below.
                if (pItem.Droppable)
                {
                    continue;
                }

                switch (pItem.Command)
                {
                    case 0x71:           // 'q'
                    case 0x51:            // 'Q'
                        // Kept q and Q items are never dropped here, and continue skips the text,
                        // image and form checks.
                        continue;

                    case 0x4353:            // 'CS'
                    case 0x6373:            // 'cs'
                        {
                            // The first parameter is the colour space name. Selections of
                            // non-pattern spaces are dropped and count as a change, while pattern
                            // selections are kept.
                            var poName = new PDFName(pItem.GetParameter(0).ToString(), true);
                            if (!AColorSpace.IsPattern(m_oDoc, m_oDocObject, poName))
                            {
                                bChanged |= pItem.Droppable = true;
                            }
                        }
                        break;

                    case 0x47:          // 'G'
                    case 0x4B:          // 'K'
                    case 0x5247:        // 'RG'
                    case 0x5343:        // 'SC'
                    case 0x53434E:      // 'SCN'
                        {
                            // Colour items report through UpdateRGB whether they changed. Items
                            // that are not ParseCommandItemColor are left as they are, and
                            // continue skips the checks below.
                            var tmpCleanseItem = pItem as ParseCommandItemColor;
                            if (tmpCleanseItem == null)
                            {
                                continue;
                            }
                            bChanged |= tmpCleanseItem.UpdateRGB();
                            continue;
                        }
                    case 0x67:          // 'g'
                    case 0x6B:          // 'k'
                    case 0x7267:        // 'rg'
                    case 0x7363:        // 'sc'
                    case 0x73636E:      // 'scn'
                        {
                            var tmpCleanseItem = pItem as ParseCommandItemColor;
                            if (tmpCleanseItem == null)
                            {
                                continue;
                            }
                            bChanged |= tmpCleanseItem.UpdateRGB();
                            continue;
                        }

                    case 0x53:          // 'S'
                    case 0x73:          // 's'
                    case 0x66:          // 'f'
                    case 0x46:          // 'F'
                    case 0x662A:        // 'f*'
                    case 0x42:          // 'B'
                    case 0x422A:        // 'B*'
                    case 0x62:          // 'b'
                    case 0x622A:        // 'b*'
                        // Painting operators take the current hidden state: dropped inside hidden
                        // optional content, explicitly kept outside it. These changes do not set
                        // bChanged, and 'n' is not in this list, so end-path items stay.
                        pItem.Droppable = bAssumeOC;
                        continue;
                    case 0x57:          // 'W'
                    case 0x572A:        // 'W*'
                        // Clipping operators follow the same rule as painting, so a clip inside
                        // hidden content is dropped along with the paint it would apply to.
                        pItem.Droppable = bAssumeOC;
                        continue;

                    case 0x4D50:       // 'MP'
                        // MP and DP are always dropped, without setting bChanged.
                        pItem.Droppable = true;
                        break;

                    case 0x4450:        // 'DP'
                        pItem.Droppable = true;
                        break;

                    case 0x424443:        // 'BDC'
                    case 0x424D43:        // 'BMC'
                        {
                            // The outer state is saved first. Only a BDC whose first parameter is
                            // /OC and that has a second parameter is resolved: its name is looked
                            // up in the Properties resources and then in the catalog's
                            // optional-content groups.
                            oOCState.Push(bAssumeOC);

                            //mark name and BDC as Droppable
                            if (pItem.ParameterCount > 1 && pItem.GetParameter(0).ToString() == "/OC")
                            {
                                int k = 0;
                                var pn = PDFName.ParseData((pItem.GetParameter(1)), ref k);
                                var orphan1 = m_oDocObject.GetResourcePtr("Properties", pn.Value);
                                IOCGroup pPDFDictionary = m_oDoc.DocCatalog.OCPropertiesLookup(orphan1);

                                // When the group is found, hidden means not On; for example, /OC
                                // /oc1 BDC with that group off keeps bAssumeOC true until the
                                // matching EMC. When no group is found, the outer value carries
                                // on.
                                if (pPDFDictionary != null)
                                {
                                    bAssumeOC = !pPDFDictionary.On;
                                }
                            }
                        }
                        // The marker itself is always dropped and counted as a change, whether or
                        // not it refers to optional content.
                        pItem.Droppable = true;
                        bChanged = true;
                        break;
                    case 0x454D43:       // 'EMC'
                        bChanged = true;
                        pItem.Droppable = true;
                        // An extra EMC with nothing saved leaves the current hidden state as it
                        // is.
                        if (oOCState.Count > 0)
                        {
                            bAssumeOC = oOCState.Pop();
                        }
                        break;
                }
                //Drop Text to assumeOC
                if (bAssumeOC)
                {
                    if (pItem is ParseCommandItemImageBase)
                    {
                        bChanged |= pItem.Droppable = bAssumeOC;
                    }
                    if (pItem is ParseCommandItemText)
                    {
                        //already foced it above
                        if (!pItem.Droppable)
                        {
                            bChanged |= pItem.Droppable = bAssumeOC;
                        }
                    }
                }
                else if (pItem is ParseCommandItemInLine)
                {
                    // Outside hidden content, an inline image whose colour space is not RGB is
                    // converted, and an Interpolate flag is cleared. Either change counts.
                    if (!AColorSpace.IsRGB(AColorSpace.FromPDFObject(m_oDoc, m_oDocObject, (pItem as ParseCommandItemInLine).PDFInlineImage.ColorSpace)))
                        {
                            (pItem as ParseCommandItemInLine).ConvertToRGB();
                            bChanged = true;
                        }

                        if ((pItem as ParseCommandItemInLine).PDFInlineImage.Interpolate)
                        {
                            (pItem as ParseCommandItemInLine).PDFInlineImage.Interpolate = false;
                            bChanged = true;
                        }
                }

                // A form item is dropped when it sits in hidden content, or otherwise when the
                // form's own /OC entry is an indirect reference to a group that is off. An /OC
                // value that is not a reference is not checked.
                if (pItem is ParseCommandItemFormObject)
                {
                    if (bAssumeOC)
                    {
                        bChanged |= pItem.Droppable = bAssumeOC;
                    }
                    else
                    {
                        var orphan1 = (pItem as ParseCommandItemFormObject).FormObject.Dict["OC"] as PDFXRefPtr;

                        if (orphan1 != null)
                        {
                            IOCGroup pPDFDictionary = m_oDoc.DocCatalog.OCPropertiesLookup(orphan1);
                            if (pPDFDictionary != null)
                            {
                                bChanged |= pItem.Droppable = !pPDFDictionary.On;
                            }
                        }
                    }
                }
            }

            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
            // After the item loop come the text cleanup, the general graphics-state cleanup and
            // the graphics-state correction; only the last of these contributes to the result.
            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();
            bChanged |= CleanseDataGSCorrection();

            // CheckDroppedCmds is consulted only when nothing has reported a change so far, and
            // its answer becomes the result.
            if (!bChanged)
            {
                bChanged |= CheckDroppedCmds(m_oParseCmdItemList);
            }
            return bChanged;
        }
    }
}
