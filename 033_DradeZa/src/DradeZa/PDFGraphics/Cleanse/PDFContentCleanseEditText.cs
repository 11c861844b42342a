/*
 * Parses a page or form content stream into an editable model of its text, then writes the edits
 * back. ParseForEdit resets the parse state and runs ParseCleanseData. That loop gathers operand
 * tokens in a buffer until an operator arrives, then records the operator as a ParseCommandItem
 * and, for state changes, a GCommand, while tracking graphics, text, matrix and colour state on
 * parallel stacks. Text-showing operators become ParseCommandItemTextEdit items bound to the
 * shared PDFTextData, and form XObjects are parsed by a nested instance of this same class.
 * RunProcess proceeds only after a successful ParseForEdit: CleanseData applies each text edit and
 * rewrites form bounding boxes, then SaveData writes the stream. ColorSpaceEdit and
 * ColorSpacePatternEdit record the fill and stroke colour in force for each text item.
 */
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Cleanse
{
    // internal class PDFContentCleanseEditText
    internal class PDFContentCleanseEditText : PDFContentCleanseBase
    {
        #region Private Members
        #region Private Variables


        /// <summary>
        /// Result of the last ParseForEdit. RunProcess does nothing and returns false until a parse
        /// has succeeded, so callers must run ParseForEdit first and RunProcess after it.
        /// </summary>
        private bool m_bCanUseRebuildPathForCrop;
        /// <summary>
        /// Copy of the CTM taken at the start of ParseCleanseData, before any cm in the stream
        /// changes it. It is null until a parse has run.
        /// </summary>
        private Matrix m_oInitialMatrix;

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Passes RectangleF.Empty to the base as the region and stores the text data that every
        /// text edit item of this stream will read and write. The instance starts in the not-parsed
        /// state, with no initial matrix.
        /// </summary>
        internal PDFContentCleanseEditText(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, PDFTextData pTextData, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, System.Drawing.RectangleF.Empty, pProgressID)
        {
            m_oTextData = pTextData;
            m_bCanUseRebuildPathForCrop = false;
            m_oInitialMatrix = null;
        }

        #endregion

        /// <summary>
        /// CTM in force when the last parse began. For a form instance this already combines the
        /// parent CTM with the form Matrix.
        /// </summary>
        internal Matrix InitialMatrix
        {
            get
            {
                return m_oInitialMatrix;
            }
        }

        /// <summary>
        /// Nested forms are parsed by this same edit-text class with the same PDFTextData and
        /// progress ID. They share this instance's resource pointer manager, so text inside forms
        /// is gathered into the same text data as the page.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            PDFContentCleanseBase formCleanse = new PDFContentCleanseEditText(m_oDoc, formObject, formObject.StreamList, m_oTextData, m_iProgressID);
            formCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return formCleanse;
        }

        /// <summary>
        /// CleanseData applies the edits recorded by the last parse, and SaveData writes the result
        /// only when that step succeeds. Exceptions are reported and yield false. The finally block
        /// releases the stream and nulls both item lists whether or not the run succeeded, so
        /// another run needs a fresh ParseForEdit before it.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            if (m_bCanUseRebuildPathForCrop)
            {
                try
                {
                    if (CleanseData())
                    {
                        return SaveData();
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
                finally
                {
                    DataStreamRelease();
                    ProgressReset();
                    m_oParseCmdItemList = null;
                    m_oParseCmdItemSubList = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets every piece of parse state to a fresh page-level start: empty lists, identity
        /// CTM, no include region and no cancel flag. It then parses with null default colour
        /// spaces, which ParseCleanseData turns into DeviceGray. Any exception, including the
        /// Edit-mode check, is reported and counts as failure. The stored result is also what later
        /// lets RunProcess proceed.
        /// </summary>
        internal bool ParseForEdit()
        {
            try
            {
                m_bCancelParseUser = false;
                m_bParseComplete = false;
                m_iStackCount = 0;
                m_bRequiresPageReload = false;
                m_oParseCmdItemList = new List<ParseCommandItem>();
                m_oParseCmdItemSubList = new List<ParseCommandItem>();
                // An identity matrix means the page-level parse starts in default user space.
                // Forms instead start from the parent CTM set in RunProcessBeginForm.
                m_oCurrentMatrix = new Matrix();
                m_oIncludeRegion = null;
                m_oCommandList = new List<GCommand>();
                m_bCanUseRebuildPathForCrop = this.ParseCleanseData(null, null);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_bCanUseRebuildPathForCrop = false;
            }
            return m_bCanUseRebuildPathForCrop;
        }
        
        /// <summary>
        /// Entry point for a nested form XObject, called from the Do handler of the parent parse.
        /// It opens the command list with a full graphics-state clone and the form Matrix. It sets
        /// the starting CTM to the parent CTM with the form Matrix prepended and derives a clip
        /// rectangle from the form BBox before parsing. EndForm is appended even when parsing
        /// fails, so the command list always closes the form it opened.
        /// </summary>
        internal override bool RunProcessBeginForm(FormObject pFormObject, Matrix pCTM, float pUserUnit)
        {
            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseDataForm");
                m_oCommandList = new List<GCommand>(32);
                m_oCommandList.Add(new GCommand(GCommandEnum.SetGSClone, GSCloneEnum.Full)); // Clone everything for form xobject
                m_oCommandList.Add(new GCommand(GCommandEnum.ConcatCTM, pFormObject.Matrix, true));
                m_oCurrentMatrix = pCTM.Clone();
                // System.Drawing's Matrix.Multiply prepends by default, so the form Matrix acts
                // before the parent CTM.
                m_oCurrentMatrix.Multiply(pFormObject.Matrix);
                // BBox is optional here. Without an array, m_rClippy keeps whatever value it
                // already had.
                PDFArray tempArray = m_oDoc.ResolveObject(pFormObject.Stream["BBox"]) as PDFArray;
                if (tempArray != null)
                {
                    RectangleF bboxRect = PDFRectangle.ArrayToRectangleF(tempArray);
                    // The four BBox corners are mapped through the form Matrix alone and boxed
                    // again, so a rotated form still gets an axis-aligned clip. For example, BBox
                    // [0 0 100 50] under a uniform scale of 2 gives a 200 by 100 box.
                    PointF[] points = PDFRectangle.RectangleFToPointFArray(bboxRect);
                    GraphicUtil.TransformPoints(pFormObject.Matrix, points);
                    this.m_rClippy = GraphicUtil.FindBoundingBoxPoints(points);
                }

                AColorSpace stCS = null;
                AColorSpace nsCS = null;
                // Any colour spaces InitializeFromGroup places in these refs become the parse
                // defaults; if they stay null, ParseCleanseData falls back to DeviceGray.
                InitializeFromGroup(pFormObject, ref stCS, ref nsCS);
                // Stack depth and both item lists start fresh for each form, so a form's items are
                // kept apart from the parent's.
                m_iStackCount = 0;
                m_oParseCmdItemList = new List<ParseCommandItem>();
                m_oParseCmdItemSubList = new List<ParseCommandItem>();
                bool bRtn = ParseCleanseData(stCS, nsCS);
                
                m_oCommandList.Add(new GCommand(GCommandEnum.EndForm));
                return bRtn;
            }
            finally
            {
                PDFUtil.Report.TimerEnd("Cleanse.ParseDataForm");
            }
        }


        /// <summary>
        /// Tokens longer than three bytes, and short tokens that match no operator, are kept in
        /// blockArray as operands. A recognised operator reads its operands backwards from
        /// tokenCount, after which tokenCount is reset to 0, so operands never carry over to the
        /// next operator. Dispatch uses the integer from ToIntBin4, with each case labelled by the
        /// comment above it. Returns false when there is no stream, loading fails, drawing is
        /// cancelled or the user cancels. Otherwise it returns true once m_bParseComplete is set.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            if (!HasDataStream())
            {
                return false;
            }
            if (!DataStreamLoad())
            {
                return false;
            }
            int iTokenDebugCount = 0;
            // These two stacks run in step with the graphics-state stack. q pushes the current
            // fill and stroke colour edits and Q pops them, so text items after Q record the
            // colour restored by it.
            Stack<ColorSpaceEdit> m_sStackCSFillColorStack = new Stack<ColorSpaceEdit>();
            Stack<ColorSpaceEdit> currentStackSSCE = new Stack<ColorSpaceEdit>();

            // Both colour space names start as DeviceGray. cs and CS replace them, and SC, SCN, sc
            // and scn use them to label the colours they record.
            string StateStrokeCSName = "DeviceGray";
            string StateFillCSName = "DeviceGray";
            ColorSpaceEdit CurrentColorSpaceFillEdit = new ColorSpaceEdit(StateFillCSName, new float[1], 0);
            ColorSpaceEdit CurrentColorSpaceStrokeEdit = new ColorSpaceEdit(StateFillCSName, new float[1], 0);


            // Null defaults, as in the page-level case from ParseForEdit, become 8-bit DeviceGray.
            BuildGraphicsStates m_CurrentGraphicState = new BuildGraphicsStates(m_oCommandList, (pDefaultStrockCS != null ? pDefaultStrockCS : new DeviceGray(8)), (pDefaultFillCS != null ? pDefaultFillCS : new DeviceGray(8)));
            Stack<BuildGraphicsStates> m_oGSStack = new Stack<BuildGraphicsStates>(32);
            Stack<PDFTextState> m_oTextStateStack = null;
            PDFTextState m_CurrentTextState = new PDFTextState();
            m_oTextStateStack = new Stack<PDFTextState>(64);
            // The initial text state is pushed as well. q pushes clones, so changes to the current
            // text state never reach the saved copies.
            m_oTextStateStack.Push(m_CurrentTextState);
     
            // Most recent text-show item. The next positioning operator (TD, Td, T*, Tm, ' or ")
            // becomes its next command and clears it. ET marks it with EndFirst, and a form Do
            // clears it, so a positioning operator after the form is not linked to text shown
            // before the form.
            ParseCommandItemTextEdit m_oTextEditCmd = null;

            // This check runs after the stream is loaded. The exception escapes this method, and
            // ParseForEdit reports it as a failed parse.
            if (m_oTextData.Mode != PDFTextData.TextDataModeEnum.Edit)
            {
                throw new Exception("TextData must be in Edit mode");
            }

            Stack<Matrix> m_oCurrentMatrixStack = new Stack<Matrix>(64);
            // currentMatrix starts as the same object as m_oCurrentMatrix, not a copy, so cm
            // changes it in place.
            Matrix currentMatrix = m_oCurrentMatrix;

            // Cloned before the loop, so InitialMatrix keeps the starting CTM even after cm
            // operators multiply currentMatrix.
            this.m_oInitialMatrix = m_oCurrentMatrix.Clone();

            Stack<ParseCommandItem> m_oCurrentStateStack = new Stack<ParseCommandItem>(64);
            int tokenCount = 0;
            // Operand buffer. EnsureBlockCapacity grows it whenever more operands arrive before
            // one operator than it can hold.
            PDFBlock[] blockArray = BuildBlockDataArray(64);
            if (CancelDraw) { return false; }
            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseData");
                ProgressInitalize(m_iProgressID);
                // Counts BT minus ET, so Q can tell RestoreState whether it falls inside an open
                // text object.
                int iTotalBTvsET = 0;
                while (true)
                {
                    // iTokenDebugCount advances only after an operator is dispatched, not on
                    // operand tokens, so progress is updated roughly every 100 operators. While
                    // the count sits on a multiple of 100, the update also runs once for each
                    // operand read.
                    if ((iTokenDebugCount % 100) == 0)
                    {
                        ProgressUpdateLoad(true);
                    }
                    if (m_bParseComplete)
                    {
                        break;
                    }
                    if (m_bCancelParseUser)
                    {
                        return false;
                    }
                    PDFBlock token = this.GetToken();
                    // Null or empty tokens are skipped without touching the operand buffer.
                    if (token == null || token.Count == 0)
                    {
                        continue;
                    }
                    int tokenSize = token.Count;
                    // No operator handled below is longer than three bytes, so a longer token can
                    // only be an operand.
                    if (tokenSize > 3)
                    {   
                        EnsureBlockCapacity(ref blockArray, tokenCount);
                        blockArray[tokenCount++] = token;
                        continue;
                    }
                    try
                    {
                        // An exception from any handler, such as a negative index when an operator
                        // has too few operands, is caught below and reported. The gathered
                        // operands are then discarded, so the next operator starts clean.
                        int iCmdInstr = token.ToIntBin4();
                        switch (iCmdInstr)
                        {
                            // w
                            case 119:
                                // Line width is tracked without emitting a GCommand. Text edit
                                // items read m_CurrentGraphicState.LineWidth when they are
                                // created, so the value has to be current.
                                m_CurrentGraphicState.SetLineWidthNoAdd(blockArray[tokenCount - 1].ToFloat());
                                AddCmdItem(119, tokenCount, 1, blockArray);
                                break;
                            // J, j, M, ri, i, gs, MP, sh, BMC
                            case 74:
                            case 106:
                            case 77:
                            case 29289:
                            case 105:
                            case 26483:
                            case 19792:
                            case 29544:
                            case 4345155:
                                // These operators are recorded with one operand and otherwise
                                // passed through; they do not change any tracked state.
                                AddCmdItem(iCmdInstr, tokenCount, 1, blockArray);
                                break;
                            // d, DP, BDC, d0
                            case 100:
                            case 17488:
                            case 4342851:
                            case 25648:
                                // Recorded with their last two operands.
                                AddCmdItem(iCmdInstr, tokenCount, 2, blockArray);
                                break;
                            // d1
                            case 25649:
                                // d1 carries six operands, and all of them are kept with the item.
                                AddCmdItem(25649, tokenCount, 6, blockArray);
                                break;
                            // BX, EX, EMC
                            case 16984:
                            case 17752:
                            case 4541763:
                                // These take no operands. Any stray operands gathered before them
                                // are dropped when tokenCount resets.
                                AddCmdItem(iCmdInstr);
                                break;
                            // q
                            case 113:
                                // q saves six things in step: the item, the graphics state, a text
                                // state clone, a CTM clone and both colour edits. Q pops all of
                                // them together, so any new tracked state needs a push here and a
                                // pop in Q. The graphics state is pushed as is and replaced by a
                                // clone, so later changes go only to the copy.
                                m_oCurrentStateStack.Push(AddCmdItem(113));
                                m_oGSStack.Push(m_CurrentGraphicState);
                                m_CurrentGraphicState = m_CurrentGraphicState.Clone();
                                m_oTextStateStack.Push(m_CurrentTextState.Clone());
                                m_oCurrentMatrixStack.Push(currentMatrix.Clone());
                                m_sStackCSFillColorStack.Push(CurrentColorSpaceFillEdit);
                                currentStackSSCE.Push(CurrentColorSpaceStrokeEdit);
                                m_iStackCount++;
                                break;
                            // Q
                            case 81:
                                // A Q with no matching q is reported silently and ignored, so the
                                // stacks are never popped while empty.
                                if (m_iStackCount > 0)
                                {
                                    m_iStackCount--;
                                    m_oCurrentStateStack.Pop();
                                    // RestoreState runs on the state being discarded, before the Q
                                    // item is added. It is told whether a text object is still
                                    // open.
                                    m_CurrentGraphicState.RestoreState(iTotalBTvsET > 0);
                                    AddCmdItem(81);
                                    m_CurrentGraphicState = m_oGSStack.Pop();
                                    m_CurrentTextState = m_oTextStateStack.Pop();
                                    CurrentColorSpaceFillEdit = m_sStackCSFillColorStack.Pop();
                                    // The colour space names are restored from the popped edits,
                                    // so later SC and sc label their colours with the space in
                                    // force after Q.
                                    StateFillCSName = CurrentColorSpaceFillEdit.Name;
                                    CurrentColorSpaceStrokeEdit = currentStackSSCE.Pop();
                                    StateStrokeCSName = CurrentColorSpaceStrokeEdit.Name;
                                    // The matrix being replaced is disposed and the clone saved at
                                    // q becomes current, so cm changes made inside the q/Q pair
                                    // are undone.
                                    currentMatrix.Dispose();
                                    currentMatrix = m_oCurrentMatrixStack.Pop();
                                    break;
                                }
                                PDFUtil.Report.MsgSilent("ParseCleanseGraphicsStack", "Missmatch push pop");
                                break;
                            // cm
                            case 25453:
                                m_CurrentGraphicState.GSCloneType = GSCloneEnum.Matrix;
                                // Operands are read backwards, so stream order a b c d e f lands
                                // in cmu, cmv, cmx, cmy, cmz, cmw and builds the Matrix in that
                                // order. For example, 2 0 0 2 10 20 cm scales by two and moves by
                                // (10, 20).
                                float cmw = blockArray[tokenCount - 1].ToFloat();
                                float cmz = blockArray[tokenCount - 2].ToFloat();
                                float cmy = blockArray[tokenCount - 3].ToFloat();
                                float cmx = blockArray[tokenCount - 4].ToFloat();
                                float cmv = blockArray[tokenCount - 5].ToFloat();
                                float cmu = blockArray[tokenCount - 6].ToFloat();
                                Matrix cmtm = new Matrix(cmu, cmv, cmx, cmy, cmz, cmw);
                                // Multiply prepends, so the new matrix acts before the existing
                                // CTM. Text items created later capture this product.
                                currentMatrix.Multiply(cmtm);
                                m_oCommandList.Add(new GCommand(GCommandEnum.ConcatCTM, cmtm, false));
                                AddCmdItem(25453, tokenCount, 6, blockArray);
                                break;
                            // m, l
                            case 109:
                            case 108:
                                // Path construction goes to the sub-list through AddSubCmdItem,
                                // not to the main item list. m and l take two operands, c takes
                                // six, v, y and re take four, and h takes none.
                                AddSubCmdItem(iCmdInstr, tokenCount, 2, blockArray);
                                break;
                            // c
                            case 99:
                                AddSubCmdItem(99, tokenCount, 6, blockArray);
                                break;
                            // v, y, re
                            case 118:
                            case 121:
                            case 29285:
                                AddSubCmdItem(iCmdInstr, tokenCount, 4, blockArray);
                                break;
                            // h
                            case 104:
                                AddSubCmdItem(104);
                                break;
                            // F
                            case 70:
                                // F is stored under the f opcode, so later stages handle both
                                // spellings as one operator.
                                AddCmdItem(102, true);
                                break;
                            // S, s, f, f*, B, B*, b, b*, n, W, W*
                            case 83:
                            case 115:
                            case 102:
                            case 26154:
                            case 66:
                            case 16938:
                            case 98:
                            case 25130:
                            case 110:
                            case 87:
                            case 22314:
                                // Painting and clipping operators take no operands and are added
                                // with the flag set to true.
                                AddCmdItem(iCmdInstr, true);
                                break;
                            // BT
                            case 16980:
                                // BT is mirrored into the command list and the text state. The BT
                                // count goes up so that a Q knows it lies inside a text object.
                                m_CurrentTextState.BeginText();
                                iTotalBTvsET++;
                                m_oCommandList.Add(new GCommand(GCommandEnum.BTBegin));
                                AddCmdItem(16980);
                                break;
                            // ET
                            case 17748:
                                if (m_oTextEditCmd != null)
                                {
                                    // The last text item before ET is flagged EndFirst. It stays
                                    // in m_oTextEditCmd, so a positioning operator in the next
                                    // text object still links to it.
                                    m_oTextEditCmd.EndFirst = true;
                                }
                                m_CurrentTextState.EndText();
                                iTotalBTvsET--;
                                m_oCommandList.Add(new GCommand(GCommandEnum.ETEnd));
                                AddCmdItem(17748);
                                break;
                            // Tc
                            case 21603:
                                // The item is recorded first. The value then goes both to the
                                // command list and to the text state that later text edit items
                                // copy.
                                AddCmdItem(21603, tokenCount, 1, blockArray);
                                float charSpace = blockArray[tokenCount - 1].ToFloat();
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextCharSpace, charSpace));
                                m_CurrentTextState.CharSpacing = charSpace;
                                break;
                            // Tw
                            case 21623:
                                AddCmdItem(21623, tokenCount, 1, blockArray);
                                float wordSpace = blockArray[tokenCount - 1].ToFloat();
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextWordSpace, wordSpace));
                                m_CurrentTextState.WordSpacing = wordSpace;
                                break;
                            // Tz
                            case 21626:
                                AddCmdItem(21626, tokenCount, 1, blockArray);
                                float hScale = blockArray[tokenCount - 1].ToFloat();
                                // Tz is a percentage: 100 is stored as 1.0 in both the command and
                                // the text state.
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextHScale, hScale / 100f));
                                m_CurrentTextState.HorizontalScaling = hScale / 100f;
                                break;
                            // TL
                            case 21580:
                                AddCmdItem(21580, tokenCount, 1, blockArray);
                                float TL = blockArray[tokenCount - 1].ToFloat();
                                // Leading is kept negated. TL 12 stores -12, so T* can pass
                                // Leading straight through as the vertical move and go down 12
                                // units.
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextLeading, TL * -1f));
                                m_CurrentTextState.Leading = TL * -1f;
                                break;
                            // Tf
                            case 21606:
                                // The item is added before the font lookup, so the Tf stays in the
                                // item list even if the lookup fails. The name is the second-last
                                // operand and the size is the last.
                                AddCmdItem(21606, tokenCount, 2, blockArray);
                                try
                                {
                                    float fontSize = blockArray[tokenCount - 1].ToFloat();
                                    PDFName fontName = new PDFName(blockArray[tokenCount - 2].ToString(), true);
                                    // If the lookup throws, the exception is reported and the text
                                    // state keeps its previous font and size.
                                    PDFFont font = m_oDoc.FontCatalog.GetFont(m_oDocObject, fontName.Value, false);
                                    m_CurrentTextState.Font = font;
                                    m_CurrentTextState.FontSize = fontSize;
                                    this.m_oCommandList.Add(new GCommand(GCommandEnum.TextFont, fontSize, fontName.Value));
                                    this.m_oCommandList.Add(new GCommand(GCommandEnum.TextFontSize, fontSize, fontName.Value));
                                }
                                catch (Exception fontEx)
                                {
                                    PDFUtil.Report.Err(fontEx);
                                }
                                break;
                            // Tr
                            case 21618:
                                AddCmdItem(21618, tokenCount, 1, blockArray);
                                m_CurrentGraphicState.GSCloneType = GSCloneEnum.Matrix;
                                int iTextRender = blockArray[tokenCount - 1].ToInt();
                                m_oCommandList.Add(new GCommand(GCommandEnum.TextRendering, iTextRender));
                                m_CurrentTextState.RenderMode = iTextRender;
                                break;
                            // Ts
                            case 21619:
                                AddCmdItem(21619, tokenCount, 1, blockArray);
                                float textRise = blockArray[tokenCount - 1].ToFloat();
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextRise, textRise));
                                m_CurrentTextState.Rise = textRise;
                                break;
                            // TD
                            case 21572:
                                float TD_workingTY = blockArray[tokenCount - 1].ToFloat();
                                float TD_workingTX = blockArray[tokenCount - 2].ToFloat();
                                // TD also sets the leading, so a TextLeading command is emitted
                                // before the move.
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextLeading, TD_workingTY));
                                // The newline item stores the offsets, the CTM object and the
                                // current text height. It also becomes the next command of the
                                // previous text item, if there is one.
                                ParseCommandItemTextNewline tmpPCITD = new ParseCommandItemTextNewline(21572, tokenCount, 2, blockArray, TD_workingTX, TD_workingTY, currentMatrix, m_CurrentTextState.TextHeight);
                                m_oParseCmdItemList.Add(tmpPCITD);
                                if (m_oTextEditCmd != null)
                                {
                                    m_oTextEditCmd.SetNextCommand(tmpPCITD);
                                    m_oTextEditCmd = null;
                                }
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextNewLine, tmpPCITD));
                                // TD's y operand goes straight into Leading, matching the negated
                                // form TL uses: 0 -14 TD gives Leading -14, the same value 14 TL
                                // would store.
                                m_CurrentTextState.Leading = TD_workingTY;
                                m_CurrentTextState.TextNewLine(TD_workingTX, TD_workingTY);
                                break;
                            // Td
                            case 21604:
                                float tdY = blockArray[tokenCount - 1].ToFloat();
                                float tdX = blockArray[tokenCount - 2].ToFloat();
                                ParseCommandItemTextNewline tmpPCITd = new ParseCommandItemTextNewline(21604, tokenCount, 2, blockArray, tdX, tdY, currentMatrix, m_CurrentTextState.TextHeight);
                                m_oParseCmdItemList.Add(tmpPCITd);
                                if (m_oTextEditCmd != null)
                                {
                                    m_oTextEditCmd.SetNextCommand(tmpPCITd);
                                    m_oTextEditCmd = null;
                                }
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextNewLine, tmpPCITd));
                                m_CurrentTextState.TextNewLine(tdX, tdY);
                                break;
                            // T*
                            case 21546:
                                // T* moves by (0, Leading). Since Leading is stored negated, this
                                // goes down one line. It is recorded with the T* opcode and no
                                // operands.
                                ParseCommandItemTextNewline tmpPCITAs = new ParseCommandItemTextNewline(21546, tokenCount, 0, blockArray, 0f, m_CurrentTextState.Leading, currentMatrix, m_CurrentTextState.TextHeight);
                                m_oParseCmdItemList.Add(tmpPCITAs);
                                if (m_oTextEditCmd != null)
                                {
                                    m_oTextEditCmd.SetNextCommand(tmpPCITAs);
                                    m_oTextEditCmd = null;
                                }
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextNewLine, tmpPCITAs));
                                m_CurrentTextState.TextNewLine(0f, m_CurrentTextState.Leading);
                                break;
                            // Tm
                            case 21613:
                                float workingTMF = blockArray[tokenCount - 1].ToFloat(); // Ty
                                float workingTME = blockArray[tokenCount - 2].ToFloat(); // Tx
                                float workingTMD = blockArray[tokenCount - 3].ToFloat();
                                float workingTMC = blockArray[tokenCount - 4].ToFloat();
                                float workingTMB = blockArray[tokenCount - 5].ToFloat();
                                float workingTMA = blockArray[tokenCount - 6].ToFloat();
                                // Entries near zero are snapped to exactly zero, with the pair
                                // chosen by which term dominates. When |a| < |b| the matrix is
                                // closer to a quarter turn, so tiny a and d are zeroed; otherwise
                                // tiny b and c are zeroed. For example, 1 0.00001 -0.00001 1 0 0
                                // Tm takes the else branch and becomes an exact identity if both
                                // entries are below TEXT_MATRIX_EPSILON.
                                float absA = Math.Abs(workingTMA);
                                float absB = Math.Abs(workingTMB);
                                if (absA < absB)
                                {
                                    float absD = Math.Abs(workingTMD);
                                    if (absA < TEXT_MATRIX_EPSILON)
                                    {
                                        workingTMA = 0f;
                                    }
                                    if (absD < TEXT_MATRIX_EPSILON)
                                    {
                                        workingTMD = 0f;
                                    }
                                }
                                else
                                {
                                    float absC = Math.Abs(workingTMC);
                                    if (absB < TEXT_MATRIX_EPSILON)
                                    {
                                        workingTMB = 0f;
                                    }
                                    if (absC < TEXT_MATRIX_EPSILON)
                                    {
                                        workingTMC = 0f;
                                    }
                                }
                                Matrix newTextMatrix = new Matrix(workingTMA, workingTMB, workingTMC, workingTMD, workingTME, workingTMF);
                                // The text matrix item keeps both the snapped matrix and the CTM
                                // in force at this point.
                                ParseCommandItemTextMatrix tmpPCITM = new ParseCommandItemTextMatrix(21613, tokenCount, 6, blockArray, newTextMatrix, currentMatrix);
                                m_oParseCmdItemList.Add(tmpPCITM);
                                if (m_oTextEditCmd != null)
                                {
                                    m_oTextEditCmd.SetNextCommand(tmpPCITM);
                                    m_oTextEditCmd = null;
                                }
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextMatrix, tmpPCITM));
                                m_CurrentTextState.TextMatrix(newTextMatrix);
                                break;
                            // "
                            case 34:
                                // " is recorded as a T*-coded newline plus a Tj-coded text edit,
                                // so later stages only see those two kinds of item. The newline
                                // uses the current Leading.
                                ParseCommandItemTextNewline tmpPCITQ = new ParseCommandItemTextNewline(21546, tokenCount, 0, blockArray, 0f, m_CurrentTextState.Leading, currentMatrix, m_CurrentTextState.TextHeight);
                                m_oParseCmdItemList.Add(tmpPCITQ);
                                if (m_oTextEditCmd != null)
                                {
                                    m_oTextEditCmd.SetNextCommand(tmpPCITQ);
                                    m_oTextEditCmd = null;
                                }
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextNewLine, tmpPCITQ));
                                m_CurrentTextState.TextNewLine(0f, m_CurrentTextState.Leading);

                                // The operands of " are word spacing, character spacing and the
                                // string. Read backwards, character spacing is second-last and
                                // word spacing third-last. Both are set before the edit item
                                // copies the text state.
                                float quoteCharSpace = blockArray[tokenCount - 2].ToFloat();
                                float quoteWordSpace = blockArray[tokenCount - 3].ToFloat();
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextCharSpace, quoteCharSpace));
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextWordSpace, quoteWordSpace));
                                m_CurrentTextState.CharSpacing = quoteCharSpace;
                                m_CurrentTextState.WordSpacing = quoteWordSpace;

                                // This edit item spans three operands, the two spacings and the
                                // string, even though it carries the Tj code.
                                m_oTextEditCmd = new ParseCommandItemTextEdit(this, m_oTextData, 21610, tokenCount, 3, blockArray, m_CurrentTextState, currentMatrix, CurrentColorSpaceFillEdit, m_CurrentGraphicState.LineWidth, CurrentColorSpaceStrokeEdit);
                                m_oParseCmdItemList.Add(m_oTextEditCmd);
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextEdit, m_oTextEditCmd));
                                break;
                            // '
                            case 39:
                                // ' follows the same pattern as ", a T*-coded newline followed by
                                // a Tj-coded edit, but it has no spacing operands.
                                ParseCommandItemTextNewline tmpPCITS = new ParseCommandItemTextNewline(21546, tokenCount, 0, blockArray, 0f, m_CurrentTextState.Leading, currentMatrix, m_CurrentTextState.TextHeight);
                                m_oParseCmdItemList.Add(tmpPCITS);
                                if (m_oTextEditCmd != null)
                                {
                                    m_oTextEditCmd.SetNextCommand(tmpPCITS);
                                    m_oTextEditCmd = null;
                                }
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextNewLine, tmpPCITS));
                                m_CurrentTextState.TextNewLine(0f, m_CurrentTextState.Leading);

                                // Here the edit item spans only the string operand.
                                m_oTextEditCmd = new ParseCommandItemTextEdit(this, m_oTextData, 21610, tokenCount, 1, blockArray, m_CurrentTextState, currentMatrix, CurrentColorSpaceFillEdit, m_CurrentGraphicState.LineWidth, CurrentColorSpaceStrokeEdit);
                                m_oParseCmdItemList.Add(m_oTextEditCmd);
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextEdit, m_oTextEditCmd));
                                break;
                            // Tj
                            case 21610:
                                // Each text edit item is built from the current text state, the
                                // CTM, the fill and stroke colour edits and the line width. It is
                                // added both to the item list and to the command list.
                                m_oTextEditCmd = new ParseCommandItemTextEdit(this, m_oTextData, 21610, tokenCount, 1, blockArray, m_CurrentTextState, currentMatrix, CurrentColorSpaceFillEdit, m_CurrentGraphicState.LineWidth, CurrentColorSpaceStrokeEdit);
                                m_oParseCmdItemList.Add(m_oTextEditCmd);
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextEdit, m_oTextEditCmd));
                                break;
                            // TJ
                            case 21578:
                                // TJ is skipped when no operand has been gathered or when the
                                // count exceeds the buffer; the break still resets tokenCount.
                                if (tokenCount < 1 || tokenCount > blockArray.Length) { break; }
                                // TJ keeps its own opcode, with its single array operand.
                                m_oTextEditCmd = new ParseCommandItemTextEdit(this, m_oTextData, 21578, tokenCount, 1, blockArray, m_CurrentTextState, currentMatrix, CurrentColorSpaceFillEdit, m_CurrentGraphicState.LineWidth, CurrentColorSpaceStrokeEdit);
                                m_oParseCmdItemList.Add(m_oTextEditCmd);
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.TextEdit, m_oTextEditCmd));
                                break;
                            // CS
                            case 17235:
                                AddCmdItem(17235, tokenCount, 1, blockArray);
                                // The name operand is resolved against this object's resources to
                                // give the current stroke colour space. The name itself labels
                                // later SC colours.
                                PDFName nameCS = new PDFName(blockArray[tokenCount - 1].ToString(), true);
                                m_CurrentGraphicState.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, nameCS);
                                StateStrokeCSName = nameCS.Value;
                                break;
                            // cs
                            case 25459:
                                AddCmdItem(25459, tokenCount, 1, blockArray);
                                PDFName nameCS_FILL = new PDFName(blockArray[tokenCount - 1].ToString(), true);
                                m_CurrentGraphicState.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, nameCS_FILL);
                                StateFillCSName = nameCS_FILL.Value;
                                break;
                            // SC, SCN
                            case 21315:
                            case 5456718:
                                // SC and SCN are recorded with every gathered operand, because
                                // their count depends on the colour space. The clone type is then
                                // raised to Full.
                                AddCmdItem(token.ToIntBin4(), tokenCount, tokenCount, blockArray);
                                m_CurrentGraphicState.GSCloneType = GSCloneEnum.Full;
                                AColorSpace cs_stv = this.m_CurrentGraphicState.CurrentStrokeColorSpace;
                                int size_stv = cs_stv.ComponentCount;
                                float[] sca_2stv = new float[size_stv];
                                // Components are taken from the last ComponentCount operands,
                                // oldest first. With an RGB space, 0.1 0.2 0.3 SC gives tokenCount
                                // 3 and reads indexes 0, 1 and 2. Negative indexes clamp to 0, so
                                // a CMYK space given three operands reads indexes 0, 0, 1 and 2.
                                for (int i = size_stv; i > 0; i--)
                                {
                                    int j = tokenCount - i;
                                    // StateStrokeCSName is only changed by CS and Q, so after G,
                                    // RG or K the label still comes from the last CS.
                                    if (j < 0) { j = 0; }
                                    sca_2stv[size_stv - i] = blockArray[j].ToFloat();
                                }
                                System.Drawing.Color color_stv = cs_stv.ParseColor(sca_2stv);
                                CurrentColorSpaceStrokeEdit = new ColorSpaceEdit(StateStrokeCSName, sca_2stv, color_stv.ToArgb());
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.StrokeColor, color_stv));
                                break;
                            // sc, scn
                            case 29539:
                            case 7562094:
                                AddCmdItem(token.ToIntBin4(), tokenCount, tokenCount, blockArray);
                                this.m_CurrentGraphicState.GSCloneType = GSCloneEnum.Full;
                                AColorSpace cs_scv = this.m_CurrentGraphicState.CurrentFillColorSpace;
                                // For a Pattern fill space, the last operand names the pattern,
                                // which is resolved and built. The fill edit then records only
                                // that name, and no FillColor command is emitted.
                                if ((cs_scv is CSPattern))
                                {
                                    CSPattern csp_scv = (cs_scv as CSPattern);
                                    PDFName patternName_scv = new PDFName(blockArray[tokenCount - 1].ToString(), true);
                                    csp_scv.SetPattern(m_oDocObject, patternName_scv, m_bReleaseStream);
                                    if ((csp_scv.Pattern is PatternTiling))
                                    {
                                        PatternTiling pt_scv = csp_scv.Pattern as PatternTiling;
                                        if (pt_scv.PaintType == 2) // uncolored
                                        {
                                            AColorSpace bsa_scv = csp_scv.BaseColorSpace;
                                            if (bsa_scv == null)
                                            {
                                                bsa_scv = cs_scv;
                                            }
                                            // Uncolored tiling patterns take their colour from the
                                            // operands before the name. The count comes from the
                                            // base space, or from the pattern space itself when it
                                            // has no base. For 0.5 0.2 0.1 /P1 scn with an RGB
                                            // base, tokenCount is 4 and indexes 0, 1 and 2 are
                                            // read.
                                            float[] fca_scv = new float[bsa_scv.ComponentCount];
                                            for (int i = fca_scv.Length; i > 0; i--)
                                            {
                                                fca_scv[fca_scv.Length - i] = blockArray[(tokenCount - i) - 1].ToFloat();
                                            }
                                            csp_scv.SetComponents(fca_scv, bsa_scv);
                                        }
                                    }
                                    csp_scv.Build();
                                    CurrentColorSpaceFillEdit = new ColorSpacePatternEdit(patternName_scv.Value);
                                }
                                else
                                {
                                    // A non-pattern fill uses the same backward read and the same
                                    // clamping as SC.
                                    int int_scv = cs_scv.ComponentCount;
                                    float[] array_scv = new float[int_scv];
                                    for (int i = int_scv; i > 0; i--)
                                    {
                                        int value_scv = tokenCount - i;
                                        if (value_scv < 0) { value_scv = 0; }
                                        array_scv[int_scv - i] = blockArray[value_scv].ToFloat();
                                    }
                                    System.Drawing.Color color_scv = cs_scv.ParseColor(array_scv);
                                    CurrentColorSpaceFillEdit = new ColorSpaceEdit(StateFillCSName, array_scv, color_scv.ToArgb());
                                    this.m_oCommandList.Add(new GCommand(GCommandEnum.FillColor, color_scv));
                                }
                                break;
                            // G
                            case 71:
                                AddCmdItem(71, tokenCount, 1, blockArray);
                                // G replaces the stroke space with DeviceGray and derives the ARGB
                                // value through it. The edit stores the fixed name, the single
                                // component and that ARGB.
                                AColorSpace stroke_75kv = new DeviceGray(8);
                                this.m_CurrentGraphicState.CurrentStrokeColorSpace = stroke_75kv;
                                float arg_75kv = blockArray[tokenCount - 1].ToFloat();
                                System.Drawing.Color stroke_75kv_color = this.m_CurrentGraphicState.CurrentStrokeColorSpace.ParseColor(new float[]{
                            arg_75kv
                        });
                                CurrentColorSpaceStrokeEdit = new ColorSpaceEdit("DeviceGray", new float[]{
                            arg_75kv
                        }, stroke_75kv_color.ToArgb());
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.StrokeColor, stroke_75kv_color));
                                break;
                            // g
                            case 103:
                                AddCmdItem(103, tokenCount, 1, blockArray);
                                // g does the same for the fill side. StateFillCSName is left
                                // unchanged, so a later sc without cs still uses the name from the
                                // last cs or Q.
                                AColorSpace fillColorSpace_75vk = new DeviceGray(8);
                                this.m_CurrentGraphicState.CurrentFillColorSpace = fillColorSpace_75vk;
                                float arg_75vk = blockArray[tokenCount - 1].ToFloat();
                                System.Drawing.Color fillColor_75kv = this.m_CurrentGraphicState.CurrentFillColorSpace.ParseColor(new float[]{
                            arg_75vk
                        });
                                CurrentColorSpaceFillEdit = new ColorSpaceEdit("DeviceGray", new float[]{
                            arg_75vk
                        }, fillColor_75kv.ToArgb());
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.FillColor, fillColor_75kv));
                                break;
                            // RG
                            case 21063:
                                AddCmdItem(21063, tokenCount, 3, blockArray);
                                // RG and rg read three components, oldest operand first.
                                AColorSpace stroke_rgb_75lk = new DeviceRGB();
                                this.m_CurrentGraphicState.CurrentStrokeColorSpace = stroke_rgb_75lk;
                                float u_75lk = blockArray[tokenCount - 3].ToFloat();
                                float v_75lk = blockArray[tokenCount - 2].ToFloat();
                                float g_75lk = blockArray[tokenCount - 1].ToFloat();
                                System.Drawing.Color stroke_rgb_75lk_color = this.m_CurrentGraphicState.CurrentStrokeColorSpace.ParseColor(new float[]{
                            u_75lk, v_75lk, g_75lk
                        });
                                CurrentColorSpaceStrokeEdit = new ColorSpaceEdit("DeviceRGB", new float[]{
                            u_75lk, v_75lk, g_75lk
                        }, stroke_rgb_75lk_color.ToArgb());
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.StrokeColor, stroke_rgb_75lk_color));
                                break;
                            // rg
                            case 29287:
                                AddCmdItem(29287, tokenCount, 3, blockArray);
                                AColorSpace fillColorSpace_75mk = new DeviceRGB();
                                m_CurrentGraphicState.CurrentFillColorSpace = fillColorSpace_75mk;
                                float u_75mk = blockArray[tokenCount - 3].ToFloat();
                                float v_75mk = blockArray[tokenCount - 2].ToFloat();
                                float g_75mk = blockArray[tokenCount - 1].ToFloat();
                                System.Drawing.Color fillColor_75mk = this.m_CurrentGraphicState.CurrentFillColorSpace.ParseColor(new float[]{
                            u_75mk, v_75mk, g_75mk
                        });
                                CurrentColorSpaceFillEdit = new ColorSpaceEdit("DeviceRGB", new float[]{
                            u_75mk, v_75mk, g_75mk
                        }, fillColor_75mk.ToArgb());
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.FillColor, fillColor_75mk));
                                break;
                            // K
                            case 75:
                                AddCmdItem(75, tokenCount, 4, blockArray);
                                // K and k read four components, in C, M, Y, K order.
                                AColorSpace stroke_75nk = new DeviceCMYK();
                                this.m_CurrentGraphicState.CurrentStrokeColorSpace = stroke_75nk;
                                float c_75ok = blockArray[tokenCount - 4].ToFloat();
                                float m_75ok = blockArray[tokenCount - 3].ToFloat();
                                float y_75ok = blockArray[tokenCount - 2].ToFloat();
                                float k_75ok = blockArray[tokenCount - 1].ToFloat();
                                System.Drawing.Color scolor_75nk = this.m_CurrentGraphicState.CurrentStrokeColorSpace.ParseColor(new float[]{
                            c_75ok, m_75ok, y_75ok, k_75ok
                        });
                                CurrentColorSpaceStrokeEdit = new ColorSpaceEdit("DeviceCMYK", new float[]{
                            c_75ok, m_75ok, y_75ok, k_75ok
                        }, scolor_75nk.ToArgb());
                                this.m_oCommandList.Add(new GCommand(GCommandEnum.StrokeColor, scolor_75nk));
                                break;
                            // k
                            case 107:
                                AddCmdItem(107, tokenCount, 4, blockArray);
                                AColorSpace fillColorSpace_75ol = new DeviceCMYK();
                                this.m_CurrentGraphicState.CurrentFillColorSpace = (fillColorSpace_75ol);
                                float c_75pl = blockArray[tokenCount - 4].ToFloat();
                                float m_75pl = blockArray[tokenCount - 3].ToFloat();
                                float y_75pl = blockArray[tokenCount - 2].ToFloat();
                                float k_75pl = blockArray[tokenCount - 1].ToFloat();
                                System.Drawing.Color fcolor75 = m_CurrentGraphicState.CurrentFillColorSpace.ParseColor(new float[]  {
                            c_75pl,m_75pl,y_75pl,k_75pl
                        });
                                CurrentColorSpaceFillEdit = new ColorSpaceEdit("DeviceCMYK", new float[]  {
                            c_75pl,m_75pl,y_75pl,k_75pl
                        }, fcolor75.ToArgb());
                                m_oCommandList.Add(new GCommand(GCommandEnum.FillColor, fcolor75));
                                break;
                            // BI
                            case 16969:
                                // The inline image item gets a new identity matrix rather than the
                                // current CTM, and no GCommand is added.
                                PDFInlineImage inLineIMG = GetInlineImage();
                                var editCommand = new ParseCommandItemInLine(inLineIMG, new Matrix(), null);
                                m_oParseCmdItemList.Add(editCommand);
                                break;
                            // Do
                            case 17519:
                                // Do looks the name up in this object's XObject resources. A
                                // result that is not a stream is reported silently and skipped.
                                PDFName DOname = new PDFName(blockArray[tokenCount - 1].ToString(), true);
                                PDFObject DOobject = this.m_oDocObject.GetResource("XObject", DOname.Value);
                                if (!(DOobject is PDFStream))
                                {
                                    PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                    break;
                                }
                                PDFStream DOpdfS = (DOobject as PDFStream);

                                // If the subtype is missing, this cast gives null and .Value
                                // throws. The catch below reports it and discards the operands.
                                string DOpdfName = (((DOpdfS[CMD_DO_SUBTYPE]) as PDFName).Value);
                                switch (DOpdfName)
                                {
                                    case "Image":
                                        // Image XObjects are only recorded; their data is not
                                        // parsed.
                                        AddCmdItem(17519, tokenCount, 1, blockArray);
                                        break;
                                    case "Form":
                                        // A form is parsed by a nested instance starting from the
                                        // current CTM. Graphics state, CTM and text state are
                                        // saved before it and restored after it, so the form
                                        // cannot alter the state seen by the rest of this stream.
                                        // The graphics state is pushed as the same object, so its
                                        // clone type stays Full after the restore.
                                        m_oTextEditCmd = null;
                                        m_oGSStack.Push(m_CurrentGraphicState);
                                        m_CurrentGraphicState.GSCloneType = GSCloneEnum.Full;
                                        m_oCurrentMatrixStack.Push(currentMatrix.Clone());
                                        m_oTextStateStack.Push(m_CurrentTextState.Clone());
                                        DOpdfS.TrimToLength(this.m_oDoc, false);
                                        FormObject formObject = new FormObject(this.m_oDoc, this.m_oDocObject, DOpdfS);
                                        // Both maps are keyed by the FormObject.
                                        // OriginalFormBBoxes keeps the BBox as first read, while
                                        // FormBBoxes is the copy CleanseData writes back into the
                                        // form stream.
                                        m_oTextData.OriginalFormBBoxes[formObject] = formObject.BBox;
                                        m_oTextData.FormBBoxes[formObject] = formObject.BBox;
                                        PDFContentCleanseBase formCleanse = GetFormCleanse(formObject);
                                        if (formCleanse != null)
                                        {
                                            // If the nested parse fails, its result is ignored,
                                            // and the form command and item are still added.
                                            formCleanse.RunProcessBeginForm(formObject, currentMatrix, 1f);
                                        }
                                        m_oCommandList.Add(new GCommand(GCommandEnum.FormObject, formCleanse));
                                        // The item keeps the name operand, the CTM and the nested
                                        // cleanse; CleanseData later calls back through it.
                                        ParseCommandItemFormObject parseCommandItemFormObj = new ParseCommandItemFormObject(blockArray[tokenCount - 1], currentMatrix, formCleanse, true);
                                        m_oParseCmdItemList.Add(parseCommandItemFormObj);
                                        if (m_oGSStack.Count > 0)
                                        {
                                            // Restores the graphics state, text state and CTM
                                            // saved before the form.
                                            m_CurrentGraphicState = m_oGSStack.Pop();
                                            m_CurrentTextState = m_oTextStateStack.Pop();
                                            currentMatrix.Dispose();
                                            currentMatrix = m_oCurrentMatrixStack.Pop();
                                        }
                                        break;
                                    default:
                                        // Other subtypes are reported silently and not recorded.
                                        PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + DOpdfName);
                                        break;
                                }
                                break;
                            default:
                                // An unmatched short token is treated as an operand, just like the
                                // long tokens above.
                                EnsureBlockCapacity(ref blockArray, tokenCount);
                                blockArray[tokenCount++] = token;
                                continue;
                        }
                        // Every handled operator ends here, dropping its operands.
                        tokenCount = 0;
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        tokenCount = 0;
                    }
                    iTokenDebugCount++;
                }
            }
            finally
            {
                
                if (m_oGSStack != null)
                {
                    // On every exit, including early returns, the number of q still open is stored
                    // as the count of saved graphics states. The stream is then released and the
                    // working state dropped.
                    this.m_iStackCount = m_oGSStack.Count;
                }

                DataStreamRelease();
                blockArray = null;
                m_CurrentGraphicState = null;
                m_oGSStack = null;
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            return true;
        }

        /// <summary>
        /// Grows the operand buffer before index pCount is written, to twice its length or to
        /// pCount + 1, whichever is larger. A 64-slot buffer at count 64 becomes 128 slots; when
        /// the count is below the length, nothing changes.
        /// </summary>
        private static void EnsureBlockCapacity(ref PDFBlock[] pBlockArray, int pCount)
        {
            if (pCount >= pBlockArray.Length)
            {
                Array.Resize(ref pBlockArray, Math.Max(pBlockArray.Length * 2, pCount + 1));
            }
        }

        /// <summary>
        /// Walks the items recorded by the last parse, in order. All text edit items share one font
        /// dictionary, so each AFontItem maps to a single PDFFontItem across the stream. Form items
        /// first cleanse their nested stream and then get the rectangle stored in FormBBoxes
        /// written back as their BBox. Graphics-state correction and optional content handling run
        /// after all items. This needs a prior parse, because the item list is read directly.
        /// </summary>
        protected internal override bool CleanseData()
        {
            Dictionary<AFontItem, PDFFontItem> tmpFontDict = new Dictionary<AFontItem, PDFFontItem>();
            int i = 0;
            int j = m_oParseCmdItemList.Count;
            while (i < j)
            {
                ParseCommandItem parseCommandItem = m_oParseCmdItemList[i];
                if (parseCommandItem is ParseCommandItemTextEdit)
                {
                    ParseCommandItemTextEdit parseCommandItemTextEdit = (ParseCommandItemTextEdit)parseCommandItem;
                    parseCommandItemTextEdit.ApplyEdit(tmpFontDict);
                }
                else
                {
                    if (parseCommandItem is ParseCommandItemFormObject)
                    {
                        ParseCommandItemFormObject item = (ParseCommandItemFormObject)parseCommandItem;
                        item.CleanseData();
                        FormObject formObject = item.FormObject;
                        RectangleF rectangleF;
                        // Parsing adds an entry for each form it meets, so one is normally found.
                        // A form without an entry keeps its existing BBox.
                        if (formObject != null && m_oTextData.FormBBoxes.TryGetValue(formObject, out rectangleF))
                        {
                            // The form stream is marked modified, and then its BBox is replaced
                            // with the array form of the stored rectangle.
                            this.m_oDoc.MarkModified(formObject.Stream.Reference);
                            formObject.Stream["BBox"] = PDFRectangle.RectangleFToArray(rectangleF);
                        }
                    }
                }
                i++;
            }
            CleanseDataGSCorrection();
            CleanseDataOptionalContent();
            return true;
        }

        /// <summary>
        /// Colour in force for a text item: the colour space name, the raw components and the ARGB
        /// value that ParseColor produced. Equality and hashing use only the name and the ARGB, so
        /// two edits in the same space whose components map to one ARGB compare equal. A plain edit
        /// never equals a pattern edit.
        /// </summary>
        internal class ColorSpaceEdit : ICloneable
        {
            protected string m_sName;

            protected float[] m_fComponents;

            private int m_iRGBColor;

            public ColorSpaceEdit(string pName, float[] pComponents, int pRGBColor)
            {
                this.m_sName = pName;
                this.m_fComponents = pComponents;
                this.m_iRGBColor = pRGBColor;
            }

            public string Name
            {
                get
                {
                    return this.m_sName;
                }
            }

            public float[] Components
            {
                get
                {
                    return this.m_fComponents;
                }
            }

            public int RGBColor
            {
                get
                {
                    return this.m_iRGBColor;
                }
            }

            public override int GetHashCode()
            {
                // A null name hashes as 0. The hash uses the same fields as Equals, so equal edits
                // always hash alike.
                return (this.m_sName != null ? this.m_sName.GetHashCode() : 0) ^ this.m_iRGBColor;
            }

            public override bool Equals(object obj)
            {
                ColorSpaceEdit colorSpaceEdit = obj as ColorSpaceEdit;
                // The pattern check makes a plain edit reject a pattern edit even when the pattern
                // edit's name and ARGB (Pattern and 0) would match.
                return colorSpaceEdit != null && !(colorSpaceEdit is ColorSpacePatternEdit) && this.m_sName == colorSpaceEdit.Name && this.m_iRGBColor == colorSpaceEdit.RGBColor;
            }

            public virtual object Clone()
            {
                // The components array is copied, so changing the clone's array leaves this one
                // untouched.
                return new ColorSpaceEdit(this.m_sName, (float[])this.m_fComponents.Clone(), this.m_iRGBColor);
            }
        }

        /// <summary>
        /// Fill colour for a Pattern space. The name is fixed to Pattern, the components are null
        /// and the ARGB is 0; the pattern resource name is held separately.
        /// </summary>
        internal class ColorSpacePatternEdit : ColorSpaceEdit, ICloneable
        {
            protected string m_sPattern;

            public ColorSpacePatternEdit(string pPattern) : base("Pattern", null, 0)
            {
                this.m_sPattern = pPattern;
            }

            public string Pattern
            {
                get
                {
                    return this.m_sPattern;
                }
            }

            public override int GetHashCode()
            {
                // Every pattern edit shares the base hash of Pattern and 0. That is consistent
                // with Equals, which compares only the pattern names.
                return base.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                ColorSpacePatternEdit colorSpacePatternEdit = obj as ColorSpacePatternEdit;
                // Equal only to another pattern edit with the same pattern name. A plain
                // ColorSpaceEdit never matches, in either direction.
                return colorSpacePatternEdit != null && this.m_sPattern == colorSpacePatternEdit.Pattern;
            }

            public override object Clone()
            {
                // Components are null for pattern edits, so a new instance is built from the
                // pattern name instead of copying an array.
                return new ColorSpacePatternEdit(this.m_sPattern);
            }
        }
    }
}
