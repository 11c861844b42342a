/*
 * Parses one PDF content stream (a page or a form XObject) into a list of command items, then
 * marks items to drop or rewrites them and reports whether anything changed. ParseCleanseData
 * reads tokens and buffers operands until a known operator arrives. It records an item for most
 * operators, follows graphics, text and matrix state through q/Q and cm, and counts colour,
 * shading, marked-content and inline-image findings. For a Form XObject it creates a nested
 * cleanser from GetFormCleanse, parses it at once and adds its counts to this one. CleanseData
 * first finishes those nested cleansers, then walks the item list to drop colour-space,
 * marked-content and hidden optional-content items before running the shared cleanup passes.
 * RunProcess and RunProcessBegin/End switch a static task state on the image, form and font item
 * types around the work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Transparency;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using System.IO;
using DradeZa.OptionalContent;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Overrides the parse and cleanse steps of PDFContentCleanseBase with PDF/A-oriented handling.
    /// The counters below are filled during parsing and read through the public properties.
    /// </summary>
    class PDFContentCleansePDFA : PDFContentCleanseBase
    {
        #region Members
        /// <summary>
        /// The same dictionary instance is handed to every nested form cleanser and to each parse's
        /// PDFTextData, so character tracking from a page and its forms ends up in one shared
        /// structure.
        /// </summary>
        Dictionary<int, Dictionary<int, PDFTextData.CharTrackItem>> m_oCharTracker;
        /// <summary>
        /// Raised by every SC/SCN, by K and k, by CS/cs whose space is not a pattern, and by sc/scn
        /// with a non-pattern colour space. G, g, RG and rg never raise it. Nested form totals are
        /// added after each form parses.
        /// </summary>
        private int m_iColorCleanseCount;
        /// <summary>
        /// Counts shadings that have a shading object whose colour space fails
        /// AColorSpace.SupportsComponent1. This applies to both scn with a shading pattern and sh.
        /// </summary>
        private int m_iShadingCount;
        /// <summary>
        /// Counts shading patterns, from scn or sh, whose Shading resolved to null.
        /// </summary>
        private int m_iUnsupportedShadingCount;
        /// <summary>
        /// Raised by every BMC and BDC, including marked content that has no /OC tag.
        /// </summary>
        private int m_iOptionalContentCount;
        /// <summary>
        /// Counts inline images whose colour space fails AColorSpace.SupportsComponent1;
        /// CleanseData later switches those images to DeviceRGB.
        /// </summary>
        private int m_iInLineImageSCCount;
        /// <summary>
        /// Counts inline images with Interpolate set; CleanseData later clears the flag on them.
        /// </summary>
        private int m_iInLineImageIntepolationCount;
        
        #endregion

        #region Pulic Members
        /// <summary>
        /// These properties only read the counters, which stay at zero until ParseCleanseData has
        /// run and include the totals of nested forms.
        /// </summary>
        public int ColorCleanseCount { get { return m_iColorCleanseCount; } }
        public int ShadingCount { get { return m_iShadingCount; } }
        public int UnsupportedShadingCount { get { return m_iUnsupportedShadingCount; } }
        public int OptionalContentCount { get { return m_iOptionalContentCount; } }
        public int InLineImageSCCount { get { return m_iInLineImageSCCount; } }
        public int InLineImageIntepolationCount { get { return m_iInLineImageIntepolationCount; } }
        #endregion
        #region Constructor/Destructor
        /// <summary>
        /// Passes RectangleF.Empty as the region to the base, so this cleanser is not built with a
        /// clipping region of its own.
        /// </summary>
        internal PDFContentCleansePDFA(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, Dictionary<int, Dictionary<int, PDFTextData.CharTrackItem>> pCharTracker, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, RectangleF.Empty, pProgressID)
        {
            // The caller's dictionary is kept by reference, not copied, so entries added during
            // parsing are visible to the caller.
            m_oCharTracker = pCharTracker;
        }
        #endregion

        #region GetFormCleanse
        /// <summary>
        /// Builds the cleanser for a Form XObject using the form's own data streams with the same
        /// document, character tracker and progress ID. The new cleanser is given this cleanser's
        /// resource pointer manager instead of a separate one.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            PDFContentCleanseBase oCleanseBase = new PDFContentCleansePDFA(m_oDoc, formObject, formObject.DataStreamList, m_oCharTracker, m_iProgressID);
            oCleanseBase.SetResourcePtrManager(m_oResourcePtrManager);
            return oCleanseBase;
        }
        #endregion

        #region Methods

        #region RunProcess

        
        /// <summary>
        /// The static task state is turned on only when pResourceCount is true. Nested forms are
        /// started from ParseCleanseData with false, so they leave the flags as the outer run set
        /// them. The base result is returned unchanged.
        /// </summary>
        public override bool RunProcessBegin(System.Drawing.Drawing2D.Matrix pCurrentMatrix, bool pResourceCount)
        {
            if (pResourceCount)
            {
                ParseCommandItemImage.setTaskState(true);
                ParseCommandItemFormObject.setTaskState(true);
                ParseCommandItemTextFont.setTaskState(true);
            }

            return base.RunProcessBegin(pCurrentMatrix, pResourceCount);
        }

        /// <summary>
        /// The base end step runs first and the flags are cleared afterwards, so they stay set
        /// while the base finishes. They are cleared only when pResourceCount is true, which
        /// mirrors RunProcessBegin.
        /// </summary>
        public override bool RunProcessEnd(bool pResourceCount, bool pDoUnload = true)
        {
            bool bDropped = base.RunProcessEnd(pResourceCount, pDoUnload);
            if (pResourceCount)
            {
                ParseCommandItemImage.setTaskState(false);
                ParseCommandItemFormObject.setTaskState(false);
                ParseCommandItemTextFont.setTaskState(false);
            }
            return bDropped;
        }
        
        /// <summary>
        /// Unlike RunProcessBegin, this sets the three flags unconditionally and clears them after
        /// the base run and any open-action rerun.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            ParseCommandItemImage.setTaskState(true);
            ParseCommandItemFormObject.setTaskState(true);
            ParseCommandItemTextFont.setTaskState(true);

            bool bDropped = base.RunProcess(pDoUnload);

            // m_bRequiresPageReload is ORed with each nested form's RunProcessBegin result during
            // parsing. If any nested form asked for a reload, the document's open action is run
            // again.
            if (m_bRequiresPageReload)
            {
                m_oDoc.RunOpenAction(true);
            }

            ParseCommandItemImage.setTaskState(false);
            ParseCommandItemFormObject.setTaskState(false);
            ParseCommandItemTextFont.setTaskState(false);
            return bDropped;
        }
        #endregion

        #region ParseCheckData
    
        /// <summary>
        /// Parses the data in PDFPage, breaks it into command sets in the token array
        /// </summary>
        /// <returns>Bool if Parse was successfull</returns>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            // Runs CheckRebuildLength before the stream is loaded, then returns false without
            // parsing when there is no stream or it fails to load.
            CheckRebuildLength(m_oDoc);

            if (!HasDataStream() || !DataStreamLoad())
            {
                return false;
            }

            // Counts completed operators only; tokens stored as operands skip the increment
            // through continue. The progress bar is updated whenever this count is a multiple of
            // 100.
            int iIterationCount = 0;
            // The starting graphics state uses the caller's default stroke and fill colour spaces
            // and falls back to 8-bit DeviceGray for either one that is null.
            BuildGraphicsStates oGSStates = new BuildGraphicsStates(null, pDefaultStrockCS == null ? new DeviceGray(8) : pDefaultStrockCS, pDefaultFillCS == null ? new DeviceGray(8) : pDefaultFillCS );
            // oGSStack, oTextStack and oMatrixStack are pushed together by q and by the Form
            // branch of Do, and popped together by Q and after the form has been handled.
            Stack<BuildGraphicsStates> oGSStack = new Stack<BuildGraphicsStates>(32);
            Stack<PDFTextState> oTextStack = new Stack<PDFTextState>(64);
            PDFTextState oCurrentTextState = new PDFTextState();
            // The initial text state is pushed once before any q, so the text stack always holds
            // one more entry than the graphics-state stack.
            oTextStack.Push(oCurrentTextState);
            // A fresh PDFTextData in generic mode is made for each parse and shares the character
            // tracker. The finally block sets it back to null.
            m_oTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);
            m_oTextData.SetCharTracker(m_oCharTracker);
            //staging for formObjects
            Stack<Matrix> oMatrixStack = new Stack<Matrix>(64);
            // Holds the accumulated transformation from cm, starting at identity. Clones of it are
            // saved by q, and it is passed to text, image, inline-image and form items so each
            // item knows the transform in effect when it was drawn.
            Matrix oFormMatrix = new Matrix();

            // new code for cmd stream wiht droppable
            Stack<ParseCommandItem> oBTETNest = new Stack<ParseCommandItem>(64);
            ParseCommandItem oParseTest;
            // Depth of BT nesting: BT raises it and ET lowers it. Q passes whether it is above
            // zero to NeedResetClippingRDgroup.
            int iNestFlag = 0;

            #region local vars
            int iOperandCount = 0;
            // Operand buffer with 64 slots. iOperandCount is the next free slot, so the last
            // operand of an operator is always at iOperandCount - 1, and it is reset to 0 after
            // each recognised operator.
            PDFBlock[] Operands = BuildBlockDataArray(64);
            PDFBlock oToken;

            int iCommand;
            // A parse that has already finished or been cancelled releases the stream and returns
            // false at once.
            if (m_bParseComplete || m_bCancelParseUser)
            {
                DataStreamRelease();
                return false;
            }

            // The matching TimerEnd is in the finally block, so the timer is stopped on every exit
            // path, including cancel and exceptions.
            PDFUtil.Report.TimerStart("Cleanse.ParseData");

            try
            {

                ProgressInitalize(m_iProgressID);

                // The loop ends by break only when m_bParseComplete becomes true; cancellation and
                // exceptions leave through return false.
                while (true)
                {
                    //Check for update to the progress bar
                    if (iIterationCount % 100 == 0)
                    {
                        ProgressUpdateLoad(true);
                    }

                    //Check to either exit the loop or break out of the loop
                    if (m_bParseComplete)
                        break;

                    // Cancelling returns false partway; the finally block still releases the
                    // stream and records the stack count.
                    if (m_bCancelParseUser)
                    {
                        return false;
                    }

                    // Get the next token from the page data (it will be found on each subsequent call in the proper sequence)
                    oToken = GetToken();
                    // Null and empty tokens are skipped without changing the operand buffer.
                    if (oToken == null)
                        continue;

                    // Parse off the main params
                    int iTokenCount = oToken.Count;
                    if (iTokenCount == 0)
                        continue;
                    // Tokens longer than three bytes are never treated as operators and go
                    // straight into the operand buffer. For example, "612.0" or "/Image12" is
                    // stored as an operand without reaching the switch.
                    if (iTokenCount > 3)
                    {
                        Operands[iOperandCount++] = oToken;
                        continue;
                    }

                    // Convert token into int32 for parsing
                    try
                    {
                        // The token is turned into an integer that the switch matches against the
                        // operator constants. Any short token that matches none of them, such as
                        // "1" or "/F1", falls to the default case and is kept as an operand.
                        iCommand = oToken.ToIntBin4();

                        switch (iCommand)
                        {
                            #region General Graphics State

                            // J - line cap
                            case PDFContentCommandHash.LINECAP:
                                // Operators with a fixed operand count pass that count to
                                // AddCmdItem and read their value from the last buffered operand.
                                // For "2 J", Operands[0] is "2", iOperandCount is 1, and the line
                                // cap is read from index 0.
                                AddCmdItem(PDFContentCommandHash.LINECAP, iOperandCount, 1, Operands);
                                oGSStates.SetLineCap(Operands[iOperandCount - 1].ToInt());
                                break;
                            // j - line join
                            case PDFContentCommandHash.LINEJOIN:
                                AddCmdItem(PDFContentCommandHash.LINEJOIN, iOperandCount, 1, Operands);
                                oGSStates.SetLineJoin(Operands[iOperandCount - 1].ToInt());
                                break;
                            // M - miterlimit
                            case PDFContentCommandHash.MITERLIMIT:
                                AddCmdItem(PDFContentCommandHash.MITERLIMIT, iOperandCount, 1, Operands);
                                oGSStates.SetMiterLimit(Operands[iOperandCount - 1].ToFloat());
                                break;

                            // d - dash pattern
                            case PDFContentCommandHash.DASH:
                                // The dash pattern and rendering intent operators record no
                                // command item; they only mark the current graphics state for a
                                // full clone.
                                oGSStates.GSCloneType = GSCloneEnum.Full;
                                break;
                            // ri - rendering intent
                            case 0x7269:
                                oGSStates.GSCloneType = GSCloneEnum.Full;
                                break;
                            // i - flatness            
                            case PDFContentCommandHash.FLATNESS:
                                // Flatness is recorded but changes no tracked state.
                                AddCmdItem(PDFContentCommandHash.FLATNESS, iOperandCount, 1, Operands);
                                break;

                            // w - line width
                            case PDFContentCommandHash.LINEWIDTH:
                                AddCmdItem(PDFContentCommandHash.LINEWIDTH, iOperandCount, 1, Operands);
                                oGSStates.SetLineWidth(Operands[iOperandCount - 1].ToFloat());
                                break;

                            // gs - ExGSState

                            case PDFContentCommandHash.EXGSTATE:
                                // gs is recorded with its resource-name operand and marks the
                                // graphics state for a full clone.
                                AddCmdItem(PDFContentCommandHash.EXGSTATE, iOperandCount, 1, Operands);
                                oGSStates.GSCloneType = GSCloneEnum.Full;
                                break;

                            #endregion

                            #region GSState
                            // q - GSSSave
                            case PDFContentCommandHash.SAVE:
                                // The SAVE item is created with a copy of the current matrix and
                                // pushed on oBTETNest. The current graphics state object is
                                // stacked and replaced by a clone, so later changes affect only
                                // the new copy. Text state and matrix are stacked as clones for
                                // the same reason.
                                oBTETNest.Push(AddCmdItemMatrix(PDFContentCommandHash.SAVE, oFormMatrix.Clone()));
                                oGSStack.Push(oGSStates);
                                oGSStates = oGSStates.Clone();
                                oTextStack.Push(oCurrentTextState.Clone());
                                oMatrixStack.Push(oFormMatrix.Clone());
                                break;

                            // Q - GSSRestore
                            case PDFContentCommandHash.RESTORE:
                                // A restore with no matching save records nothing and leaves all
                                // stacks as they are.
                                if (oGSStack.Count <= 0)
                                    break;	// Dud Marker

                                // Make sure restore has a matching save.
                                oParseTest = oBTETNest.Pop();
                                // When NeedResetClippingRDgroup reports true, the matching q item
                                // is marked droppable and no Q item is added, so the pair vanishes
                                // from the output together. Otherwise a normal Q item is recorded.
                                if (oGSStates.NeedResetClippingRDgroup(iNestFlag > 0))
                                {
                                    oParseTest.Droppable = true;
                                }
                                else
                                {
                                    AddCmdItem(PDFContentCommandHash.RESTORE);
                                }

                                //Restore Origial state for Clip carry-over
                                oGSStates = oGSStack.Pop();

                                // restore goes here.
                                oCurrentTextState = oTextStack.Pop();
                                // The current matrix is disposed before being replaced by the
                                // saved clone, because each pushed matrix is a separate copy.
                                oFormMatrix.Dispose();
                                oFormMatrix = oMatrixStack.Pop();
                                break;

                            // cm - concat
                            case PDFContentCommandHash.CONCAT:
                                oGSStates.GSCloneType = GSCloneEnum.Matrix;
                                // Despite the variable names, the matrix is built from the six
                                // operands in stream order. For "1 0 0 1 50 100 cm", fE=1, fF=0,
                                // fA=0, fB=1, fC=50 and fD=100, giving Matrix(1, 0, 0, 1, 50,
                                // 100), a translation by 50, 100.
                                var fD = Operands[iOperandCount - 1].ToFloat();
                                var fC = Operands[iOperandCount - 2].ToFloat();
                                var fB = Operands[iOperandCount - 3].ToFloat();
                                var fA = Operands[iOperandCount - 4].ToFloat();
                                var fF = Operands[iOperandCount - 5].ToFloat();
                                var fE = Operands[iOperandCount - 6].ToFloat();
                                var oMatrix = new Matrix(fE, fF, fA, fB, fC, fD);

                                //UpdatedMatrix
                                oFormMatrix.Multiply(oMatrix);

                                // The cm item keeps both the built matrix and its six original
                                // operands.
                                AddCmdItemMatrix(PDFContentCommandHash.CONCAT, oMatrix, iOperandCount, 6, Operands);
                                break;
                            #endregion

                            #region Path commands
                            // m - moveto	
                            case PDFContentCommandHash.MOVETO:
                                // Path construction operators go through AddSubCmdItem rather than
                                // AddCmdItem, each with its fixed operand count: 2 for m and l, 6
                                // for c, 4 for v, y and re, and none for h.
                                AddSubCmdItem(PDFContentCommandHash.MOVETO, iOperandCount, 2, Operands);
                                break;

                            // l - lineto	
                            case PDFContentCommandHash.LINETO:
                                AddSubCmdItem(PDFContentCommandHash.LINETO, iOperandCount, 2, Operands);
                                break;

                            // c - curve bezier
                            case PDFContentCommandHash.CBEZIER:
                                AddSubCmdItem(PDFContentCommandHash.CBEZIER, iOperandCount, 6, Operands);
                                break;

                            // v - curve bezier with first point matching current point
                            case PDFContentCommandHash.CBEZIER_V1:
                                AddSubCmdItem(PDFContentCommandHash.CBEZIER_V1, iOperandCount, 4, Operands);
                                break;

                            // y - curve bezier with last point matching p2	
                            case PDFContentCommandHash.CBEZIER_Y1:
                                AddSubCmdItem(PDFContentCommandHash.CBEZIER_Y1, iOperandCount, 4, Operands);
                                break;

                            // h - close subpath
                            case PDFContentCommandHash.CLOSE:
                                AddSubCmdItem(PDFContentCommandHash.CLOSE);
                                break;

                            // re - rect
                            case PDFContentCommandHash.RECT:
                                AddSubCmdItem(PDFContentCommandHash.RECT, iOperandCount, 4, Operands);
                                break;

                            // S - stroke path
                            case PDFContentCommandHash.STROKE_PATH:
                                // Painting operators are recorded with the boolean flag set and no
                                // operands. CleanseData later sets their Droppable flag to whether
                                // they lie inside a hidden optional-content section.
                                AddCmdItem(PDFContentCommandHash.STROKE_PATH, true);
                                break;

                            // s - close & stroke path
                            case PDFContentCommandHash.CLOSE_AND_STROKE_PATH:
                                AddCmdItem(PDFContentCommandHash.CLOSE_AND_STROKE_PATH, true);
                                break;

                            // f - fill path (purposely the same as F in that the even/odd rule is not enforced
                            case PDFContentCommandHash.FILL_PATH:
                                AddCmdItem(PDFContentCommandHash.FILL_PATH, true);
                                break;

                            // f* - fill with non-zero rule
                            case PDFContentCommandHash.FILL_PATH_ZERO:
                                AddCmdItem(PDFContentCommandHash.FILL_PATH_ZERO, true);
                                break;

                            // F - fill path (written as f)
                            case PDFContentCommandHash.FILL_PATH_OLD:
                                // The older F operator is stored with the same command as f, so
                                // later passes and the output see a single fill operator.
                                AddCmdItem(PDFContentCommandHash.FILL_PATH, true);
                                break;

                            // b - close, fill, stroke path
                            case PDFContentCommandHash.CLOSE_AND_FILL_AND_STROKE_PATH:
                                AddCmdItem(PDFContentCommandHash.CLOSE_AND_FILL_AND_STROKE_PATH, true);
                                break;

                            // B - fill & stroke path with non-zero rule
                            case PDFContentCommandHash.FILL_AND_STROKE_PATH:
                                AddCmdItem(PDFContentCommandHash.FILL_AND_STROKE_PATH, true);
                                break;

                            // B* - fill & stroke path with non-zero rule
                            case PDFContentCommandHash.FILL_AND_STROKE_PATH_ZERO:
                                AddCmdItem(PDFContentCommandHash.FILL_AND_STROKE_PATH_ZERO, true);
                                break;

                            // b* - close, fill & stroke path with non zero rule
                            case PDFContentCommandHash.CLOSE_AND_FILL_AND_STROKE_PATH_ZERO:
                                AddCmdItem(PDFContentCommandHash.CLOSE_AND_FILL_AND_STROKE_PATH_ZERO, true);
                                break;

                            // n - end path without match
                            case PDFContentCommandHash.NO_PAINT_CLOSE_PATH:
                                AddCmdItem(PDFContentCommandHash.NO_PAINT_CLOSE_PATH, true);
                                break;

                            // W - clip
                            case 0x57:
                                // The clip operators are recorded like painting operators and mark
                                // the graphics state for a matrix clone.
                                AddCmdItem(0x57, true);
                                oGSStates.GSCloneType = GSCloneEnum.Matrix;
                                break;

                            // W* - clip even/odd
                            case 0x572A:
                                AddCmdItem(0x572A, true);
                                oGSStates.GSCloneType = GSCloneEnum.Matrix;
                                break;
                            #endregion

                            #region Text
                            // BT - BeginText
                            case PDFContentCommandHash.TEXT_BEGIN:
                                // BT and ET change the text state and the BT depth counter and are
                                // recorded without operands.
                                oCurrentTextState.BeginText();
                                iNestFlag++;

                                AddCmdItem(PDFContentCommandHash.TEXT_BEGIN);
                                break;
                            // ET - EndText
                            case PDFContentCommandHash.TEXT_END:
                                oCurrentTextState.EndText();
                                iNestFlag--;

                                AddCmdItem(PDFContentCommandHash.TEXT_END);
                                break;

                            // Tc - CharacterSpacing
                            case PDFContentCommandHash.TEXT_CHARSPACE:
                                // Tc, Tw, Tz, TL and Tr are each recorded with one operand and
                                // then copied into the current text state, which text items read
                                // when they are built.
                                AddCmdItem(PDFContentCommandHash.TEXT_CHARSPACE, iOperandCount, 1, Operands);
                                var fChar = Operands[iOperandCount - 1].ToFloat();
                                oCurrentTextState.CharacterSpacing = fChar;
                                break;

                            // Tw - TextWord
                            case PDFContentCommandHash.TEXT_WORDSPACING:
                                AddCmdItem(PDFContentCommandHash.TEXT_WORDSPACING, iOperandCount, 1, Operands);
                                var fWord = Operands[iOperandCount - 1].ToFloat();
                                oCurrentTextState.WordSpacing = fWord;
                                break;

                            // Tz - TextSize
                            case PDFContentCommandHash.TEXT_HORZSCALING:
                                AddCmdItem(PDFContentCommandHash.TEXT_HORZSCALING, iOperandCount, 1, Operands);
                                var fSize = Operands[iOperandCount - 1].ToFloat();
                                // The operand is a percentage and is stored as a fraction: "50 Tz"
                                // sets HorizontalScaling to 0.5, and "100 Tz" sets it to 1.
                                oCurrentTextState.HorizontalScaling = fSize / 100;
                                break;

                            // TL - TextLeading
                            case PDFContentCommandHash.TEXT_LEADING:
                                AddCmdItem(PDFContentCommandHash.TEXT_LEADING, iOperandCount, 1, Operands);
                                var fLead = Operands[iOperandCount - 1].ToFloat();
                                // Leading is stored negated: "12 TL" stores -12, so T*
                                // (TextNewLine with TextLeading) moves the line by -12 in y.
                                oCurrentTextState.TextLeading = fLead * -1;
                                break;

                            // Tf - FontSet
                            case PDFContentCommandHash.TEXT_FONTSET:
                                // Tf builds its item directly from the second-last operand (font
                                // resource name) and the last (size) instead of going through
                                // AddCmdItem. A failed font lookup is only logged. The text state
                                // then keeps its previous font, and parsing continues.
                                ParseCommandItemTextFont oParseCmdItemFont = new ParseCommandItemTextFont(Operands[iOperandCount - 2], Operands[iOperandCount - 1], this);
                                m_oParseCmdItemList.Add(oParseCmdItemFont);
                                try
                                {
                                    PDFFont oFont = m_oDoc.FontCatalog.GetFont(m_oDocObject, oParseCmdItemFont.ResourceName.Value, false);
                                    oCurrentTextState.FontObject = oFont;
                                    oCurrentTextState.FontSize = oParseCmdItemFont.FontSize;
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                }
                                break;

                            // Tr - TextRender
                            case PDFContentCommandHash.TEXT_RENDER:
                                AddCmdItem(PDFContentCommandHash.TEXT_RENDER, iOperandCount, 1, Operands);
                                oGSStates.GSCloneType = GSCloneEnum.Matrix;
                                var iRender = Operands[iOperandCount - 1].ToInt();
                                oCurrentTextState.RenderingMode = iRender;
                                break;

                            // Ts - TextRise
                            case 0x5473:
                                AddCmdItem(0x5473, iOperandCount, 1, Operands);
                                var fRise = Operands[iOperandCount - 1].ToFloat();
                                oCurrentTextState.Rise = fRise;
                                break;

                            // TD - MoveTextandSetLeading
                            case PDFContentCommandHash.MOVETO_TEXT_SETLEAD:
                                {
                                    // TD is recorded as two items: a TL with the negated y
                                    // operand, followed by a Td with the original operands. For "0
                                    // -14 TD" this gives "14 TL" and "0 -14 Td". Storing fLeadY
                                    // directly gives -14, which matches what "14 TL" would store.
                                    var fLeadY = Operands[iOperandCount - 1].ToFloat();
                                    var fLeadX = Operands[iOperandCount - 2].ToFloat();

                                    AddCmdItem(PDFContentCommandHash.TEXT_LEADING, new string[] { new PDFNumber(-fLeadY).ToPDFString() });
                                    AddCmdItem(0x5464, iOperandCount, 2, Operands);
                                    oCurrentTextState.TextLeading = fLeadY;
                                    oCurrentTextState.TextNewLine(fLeadX, fLeadY);
                                }
                                break;

                            // Td - MoveText
                            case 0x5464:
                                {
                                    // Td is recorded unchanged and moves the text line by its x
                                    // and y operands.
                                    AddCmdItem(0x5464, iOperandCount, 2, Operands);
                                    var fTdY = Operands[iOperandCount - 1].ToFloat();
                                    var fTdX = Operands[iOperandCount - 2].ToFloat();

                                    oCurrentTextState.TextNewLine(fTdX, fTdY);
                                }
                                break;

                            // TStar - MoveToNextLine
                            case PDFContentCommandHash.TEXT_NEXTLINE:
                                {
                                    // T* has no operands and moves down by the stored (already
                                    // negated) leading.
                                    AddCmdItem(PDFContentCommandHash.TEXT_NEXTLINE);
                                    oCurrentTextState.TextNewLine(0, oCurrentTextState.TextLeading);
                                }
                                break;

                            // Tm - Text 
                            case PDFContentCommandHash.TEXT_SET:
                                {
                                    // The item keeps the raw six operands. Only the text state
                                    // receives the copy with near-zero entries snapped, with
                                    // fLeadA read from the first operand and fLeadF from the last.
                                    AddCmdItem(PDFContentCommandHash.TEXT_SET, iOperandCount, 6, Operands);

                                    var fLeadF = Operands[iOperandCount - 1].ToFloat();
                                    var fLeadE = Operands[iOperandCount - 2].ToFloat();
                                    var fLeadD = Operands[iOperandCount - 3].ToFloat();
                                    var fLeadC = Operands[iOperandCount - 4].ToFloat();
                                    var fLeadB = Operands[iOperandCount - 5].ToFloat();
                                    var fLeadA = Operands[iOperandCount - 6].ToFloat();

                                    var precisionParamA = Math.Abs(fLeadA);
                                    var precisionParamB = Math.Abs(fLeadB);

                                    // Check if there is a rotation since it is more likely that 90 degree rotation
                                    // is not set as a 0 value due to the decimal places floting point being really small.

                                    if (precisionParamA < precisionParamB)
                                    {
                                        var precisionParamD = Math.Abs(fLeadD);

                                        // Force any decimal places in the matrix to 0 if zero. This so that 90 degree rotation can always be detected.
                                        if (precisionParamA < TEXT_MATRIX_EPSILON)
                                        {
                                            fLeadA = 0;
                                        }

                                        if (precisionParamD < TEXT_MATRIX_EPSILON)
                                        {
                                            fLeadD = 0;
                                        }
                                    }
                                    else
                                    {
                                        var precisionParamC = Math.Abs(fLeadC);
                                        if (precisionParamB < TEXT_MATRIX_EPSILON)
                                        {
                                            fLeadB = 0;
                                        }

                                        if (precisionParamC < TEXT_MATRIX_EPSILON)
                                        {
                                            fLeadC = 0;
                                        }
                                    }

                                    // The snapped matrix replaces the text matrix in the current
                                    // text state.
                                    var oMatrix1 = new Matrix(fLeadA, fLeadB, fLeadC, fLeadD, fLeadE, fLeadF);
                                    oCurrentTextState.TextMatrix(oMatrix1);
                                }
                                break;

                            // " - set word and character spacing, move to next line and show text
                            case PDFContentCommandHash.JUMP_NEXTLINE_OUT_PDF_STRING2:
                                // travel
                                oCurrentTextState.TextNewLine(0, oCurrentTextState.TextLeading);

                                // Set word spacing
                                var fFeed2 = Operands[iOperandCount - 2].ToFloat();
                                var fFeed3 = Operands[iOperandCount - 3].ToFloat();
                                oCurrentTextState.CharacterSpacing = fFeed2;
                                oCurrentTextState.WordSpacing = fFeed3;
                                m_oParseCmdItemList.Add(new ParseCommandItem(PDFContentCommandHash.TEXT_WORDSPACING, iOperandCount - 2, 1, Operands));
                                m_oParseCmdItemList.Add(new ParseCommandItem(PDFContentCommandHash.TEXT_CHARSPACE, iOperandCount - 1, 1, Operands));

                                m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 39, iOperandCount, 1, Operands, oCurrentTextState, oFormMatrix, m_oIncludeRegion));
                                break;

                            // ' - move to next line and show text
                            case PDFContentCommandHash.JUMP_NEXTLINE_OUT_PDF_STRING:
                                // The ' operator moves one line by the stored leading and records
                                // a show-text item with its string operand, the current text state
                                // and the current matrix.
                                oCurrentTextState.TextNewLine(0, oCurrentTextState.TextLeading);
                                m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 39, iOperandCount, 1, Operands, oCurrentTextState, oFormMatrix, m_oIncludeRegion));
                                break;

                            // Tj - show text
                            case 0x546A:
                                // Show-text items take the current text state, the current matrix
                                // and the include region, and feed the shared PDFTextData.
                                m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 0x546A, iOperandCount, 1, Operands, oCurrentTextState, oFormMatrix, m_oIncludeRegion));
                                break;

                            // TJ - show text array
                            case 0x544A:
                                // TJ records nothing when no operand is buffered or the counter is
                                // beyond the buffer size.
                                if (iOperandCount < 1 || iOperandCount > Operands.Length)
                                    break;																//check for nulls on error return.

                                m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 0x544A, iOperandCount, 1, Operands, oCurrentTextState, oFormMatrix, m_oIncludeRegion));
                                break;

                            // d0 - set char metrics
                            case PDFContentCommandHash.SET_METRICS:
                                // d0 and d1 are recorded with two and six operands and change no
                                // tracked state.
                                AddCmdItem(PDFContentCommandHash.SET_METRICS, iOperandCount, 2, Operands);
                                break;
                            // d1 - set char metrics with glyphs
                            case PDFContentCommandHash.SET_METRICS_GLYPHS:
                                AddCmdItem(PDFContentCommandHash.SET_METRICS_GLYPHS, iOperandCount, 6, Operands);
                                break;
                            #endregion

                            #region Resource Color
                            // CS - ColorSpace Stroke
                            case PDFContentCommandHash.STROKE_SPACE_OBJECT:
                                AddCmdItem(PDFContentCommandHash.STROKE_SPACE_OBJECT, iOperandCount, 1, Operands);
                                // The colour space name comes from the last operand and is
                                // resolved through the resources of this page or form. The result
                                // becomes the current stroke space, which later SC/SCN use to
                                // learn how many components to read.
                                var oCSObjStroke = new PDFName((Operands[iOperandCount - 1]).ToString(), true);
                                oGSStates.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, oCSObjStroke);

                                // Pattern colour spaces do not raise the colour counter; any other
                                // resolved space does.
                                if (oGSStates.CurrentStrokeColorSpace is CSPattern)
                                    break;

                                m_iColorCleanseCount++;
                                break;

                            // cs - ColorSpace fill
                            case PDFContentCommandHash.FILL_SPACE_OBJECT:
                                // Same as CS but for the fill side. The resolved space decides
                                // whether a later sc/scn takes the pattern branch.
                                AddCmdItem(PDFContentCommandHash.FILL_SPACE_OBJECT, iOperandCount, 1, Operands);
                                var oCSObjFill = new PDFName((Operands[iOperandCount - 1]).ToString(), true);
                                oGSStates.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, oCSObjFill);

                                if (oGSStates.CurrentFillColorSpace is CSPattern)
                                    break;

                                m_iColorCleanseCount++;
                                break;


                            // SC / SCN - stroke color
                            case 0x5343:
                            case 0x53434E:
                                // SC and SCN always raise the counter, even when no stroke colour
                                // space is known.
                                m_iColorCleanseCount++;

                                oGSStates.GSCloneType = GSCloneEnum.Full;

                                var oCSStroke = oGSStates.CurrentStrokeColorSpace;
                                if (oCSStroke != null)
                                {
                                    var iCnt1 = oCSStroke.ComponentCount;
                                    var fTemp1 = new float[iCnt1];
                                    // Reads ComponentCount values ending at the last operand, and
                                    // clamps negative indexes to 0 when too few operands are
                                    // buffered. For CMYK with only two operands, indexes -2, -1, 0
                                    // and 1 become 0, 0, 0 and 1, so the colour is [op0, op0, op0,
                                    // op1].
                                    for (int iCounter = iCnt1; iCounter > 0; iCounter--)
                                    {
                                        var iIndex = iOperandCount - iCounter;
                                        if (iIndex < 0)
                                            iIndex = 0;

                                        fTemp1[iCnt1 - iCounter] = Operands[iIndex].ToFloat();
                                    }

                                    // iOperandCount is passed as both position and count, so every
                                    // buffered operand stays with the item together with the
                                    // parsed colour.
                                    AddCmdItemColor(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands, oCSStroke.ParseColor(fTemp1));
                                }
                                break;

                            // sc / scn - fill color
                            case 0x7363:
                            case 0x73636E:
                                oGSStates.GSCloneType = GSCloneEnum.Full;

                                var oCSFill = oGSStates.CurrentFillColorSpace;
                                // In a pattern fill, the last operand is the pattern name, and
                                // SetPattern resolves it through this object's resources.
                                if (oCSFill is CSPattern)
                                {
                                    var oPattern = (CSPattern)(oCSFill);
                                    var iPosition = 0;

                                    var oPDFName = PDFName.ParseData(Operands[iOperandCount - 1], ref iPosition);
                                    oPattern.SetPattern(m_oDocObject, oPDFName, m_bReleaseStream);

                                    if (oPattern.Pattern is PatternTiling)
                                    {
                                        var patternBase = oPattern.Pattern as PatternTiling;
                                        // An uncoloured tiling pattern (PaintType 2) takes its
                                        // colour components from the operands before the name.
                                        // With an RGB base and "0.1 0.2 0.3 /P1 scn",
                                        // iOperandCount is 4 and indexes 0, 1 and 2 give [0.1,
                                        // 0.2, 0.3]. When the pattern has no base space, the
                                        // pattern colour space itself supplies the component
                                        // count.
                                        if (patternBase.PaintType == 2)
                                        {
                                            var oColorSpace = oPattern.BaseColorSpace;
                                            if (oColorSpace == null)
                                            {
                                                oColorSpace = oCSFill;
                                            }

                                            var fTemp2 = new float[oColorSpace.ComponentCount];
                                            for (int iCounter = fTemp2.Length; iCounter > 0; iCounter--)
                                            {
                                                fTemp2[fTemp2.Length - iCounter] = Operands[iOperandCount - iCounter - 1].ToFloat();
                                            }

                                            oPattern.SetBaseColor(fTemp2, oColorSpace);
                                        }
                                    }

                                    // Build runs after the pattern and any base colour have been
                                    // set.
                                    oPattern.Build();

                                    if (oPattern.Pattern is PatternShading)
                                    {
                                        var nullshading = ((PatternShading)oPattern.Pattern).Shading == null;
                                        if (nullshading)
                                        {
                                            m_iUnsupportedShadingCount++;
                                        }
                                        // A shading that exists but whose colour space fails
                                        // SupportsComponent1 raises the shading counter; a missing
                                        // shading has already been counted as unsupported.
                                        if (!nullshading && !AColorSpace.SupportsComponent1((((PatternShading)oPattern.Pattern).Shading).ColorSpace))
                                        {
                                            m_iShadingCount++;
                                        }

                                        // When at least two shading colours are available, the
                                        // first two are stored with the item. Otherwise a plain
                                        // command item is added, so the operator is never lost.
                                        var GetColors = nullshading ? null : ((PatternShading)oPattern.Pattern).GetColors();
                                        if (GetColors != null && GetColors.Count > 1)
                                        {
                                            AddCmdItemShadingColor(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands, GetColors[0], GetColors[1], oPattern);
                                        }
                                        else
                                        {
                                            AddCmdItem(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands);
                                        }
                                    }
                                    else
                                    {
                                        // Patterns that are not shading patterns are recorded as
                                        // plain items with all buffered operands.
                                        AddCmdItem(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands);
                                    }
                                    break;
                                }
                                else if (oCSFill != null)
                                {
                                    // A non-pattern fill space raises the counter and reads its
                                    // components with the same clamped indexing as the stroke
                                    // case.
                                    m_iColorCleanseCount++;

                                    var iCnt2 = oCSFill.ComponentCount;
                                    var fTemp2 = new float[iCnt2];
                                    for (int iCounter = iCnt2; iCounter > 0; iCounter--)
                                    {
                                        var iIndex = iOperandCount - iCounter;
                                        if (iIndex < 0)
                                            iIndex = 0;

                                        fTemp2[iCnt2 - iCounter] = Operands[iIndex].ToFloat();
                                    }

                                    var color = oCSFill.ParseColor(fTemp2);
                                    AddCmdItemColor(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands, color);
                                }
                                break;


                            // G - DeviceGray stroke
                            case PDFContentCommandHash.STROKE_COLOR_DEVICEGRAY:
                                // G, g, RG and rg replace the current colour space with a new
                                // device space and store the parsed colour with 1 or 3 operands.
                                // Unlike K and k, they do not raise the colour counter.
                                oGSStates.CurrentStrokeColorSpace = new DeviceGray(8);
                                AddCmdItemColor(
                                    PDFContentCommandHash.STROKE_COLOR_DEVICEGRAY,
                                    iOperandCount,
                                    1,
                                    Operands,
                                    oGSStates.CurrentStrokeColorSpace.ParseColor(new float[] { Operands[iOperandCount - 1].ToFloat() }));
                                break;

                            // g - DeviceGray fill
                            case PDFContentCommandHash.FILL_COLOR_DEVICEGRAY:
                                oGSStates.CurrentFillColorSpace = new DeviceGray(8);
                                AddCmdItemColor(
                                    PDFContentCommandHash.FILL_COLOR_DEVICEGRAY,
                                    iOperandCount,
                                    1,
                                    Operands,
                                    oGSStates.CurrentFillColorSpace.ParseColor(new float[] { Operands[iOperandCount - 1].ToFloat() }));
                                break;

                            // RG - DeviceRGB stroke
                            case PDFContentCommandHash.STROKE_COLOR_DEVICERGB:
                                oGSStates.CurrentStrokeColorSpace = new DeviceRGB();
                                AddCmdItemColor(
                                    PDFContentCommandHash.STROKE_COLOR_DEVICERGB,
                                    iOperandCount,
                                    3,
                                    Operands,
                                    oGSStates.CurrentStrokeColorSpace.ParseColor(new float[] { Operands[iOperandCount - 3].ToFloat(), Operands[iOperandCount - 2].ToFloat(), Operands[iOperandCount - 1].ToFloat() }));
                                break;

                            // rg - DeviceRGB fill
                            case PDFContentCommandHash.FILL_COLOR_DEVICERGB:

                                
                                oGSStates.CurrentFillColorSpace = new DeviceRGB();
                                AddCmdItemColor(
                                    PDFContentCommandHash.FILL_COLOR_DEVICERGB,
                                    iOperandCount,
                                    3,
                                    Operands,
                                    oGSStates.CurrentFillColorSpace.ParseColor(new float[] { Operands[iOperandCount - 3].ToFloat(), Operands[iOperandCount - 2].ToFloat(), Operands[iOperandCount - 1].ToFloat() }));
                                break;

                            // K - DeviceCMYK stroke
                            case PDFContentCommandHash.STROKE_COLOR_DEVICECMYK:
                                // K and k raise the colour counter and store the parsed CMYK
                                // colour with four operands.
                                m_iColorCleanseCount++;

                                oGSStates.CurrentStrokeColorSpace = new DeviceCMYK();
                                AddCmdItemColor(
                                    PDFContentCommandHash.STROKE_COLOR_DEVICECMYK,
                                    iOperandCount,
                                    4,
                                    Operands,
                                    oGSStates.CurrentStrokeColorSpace.ParseColor(new float[] { Operands[iOperandCount - 4].ToFloat(), Operands[iOperandCount - 3].ToFloat(), Operands[iOperandCount - 2].ToFloat(), Operands[iOperandCount - 1].ToFloat() }));
                                break;

                            // k - DeviceCMYK fill	
                            case PDFContentCommandHash.FILL_COLOR_DEVICECMYK:
                                m_iColorCleanseCount++;

                                oGSStates.CurrentFillColorSpace = new DeviceCMYK();
                                AddCmdItemColor(
                                    PDFContentCommandHash.FILL_COLOR_DEVICECMYK,
                                    iOperandCount,
                                    4,
                                    Operands,
                                    oGSStates.CurrentFillColorSpace.ParseColor(new float[] { Operands[iOperandCount - 4].ToFloat(), Operands[iOperandCount - 3].ToFloat(), Operands[iOperandCount - 2].ToFloat(), Operands[iOperandCount - 1].ToFloat() }));
                                break;

                            // sh - draws shading patten
                            case 0x7368:
                                {
                                    // sh builds a CSPattern with no pattern colour space, passes
                                    // it the current stroke and fill spaces, and attaches the
                                    // shading named by the last operand. The counters and item
                                    // choice then follow the same rules as a shading pattern in
                                    // scn.
                                    oGSStates.GSCloneType = GSCloneEnum.Full;

                                    var iShadingPosition = 0;
                                    var oShadingName = PDFName.ParseData(Operands[iOperandCount - 1], ref iShadingPosition);
                                    var oShadingPattern = new CSPattern(m_oDoc, m_oDocObject, null);
                                    oShadingPattern.SetPatternColors(oGSStates.CurrentStrokeColorSpace, oGSStates.CurrentFillColorSpace);
                                    oShadingPattern.SetShading(m_oDocObject, oShadingName);
                                    oShadingPattern.Build();

                                    if (oShadingPattern.Pattern is PatternShading)
                                    {
                                        var bNullShading = ((PatternShading)oShadingPattern.Pattern).Shading == null;
                                        if (bNullShading)
                                        {
                                            m_iUnsupportedShadingCount++;
                                        }
                                        if (!bNullShading && !AColorSpace.SupportsComponent1((((PatternShading)oShadingPattern.Pattern).Shading).ColorSpace))
                                        {
                                            m_iShadingCount++;
                                        }

                                        var oShadingColors = bNullShading ? null : ((PatternShading)oShadingPattern.Pattern).GetColors();
                                        if (oShadingColors != null && oShadingColors.Count > 1)
                                        {
                                            AddCmdItemShadingColor(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands, oShadingColors[0], oShadingColors[1], oShadingPattern);
                                        }
                                        else
                                        {
                                            AddCmdItem(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands);
                                        }
                                    }
                                    else
                                    {
                                        AddCmdItem(oToken.ToIntBin4(), iOperandCount, iOperandCount, Operands);
                                    }
                                }
                                break;
                            #endregion

                            #region XObjects

                            // BI - Inline Image Data
                            case 0x4249:
                                // The inline image is read by GetInlineImage. Its colour space is
                                // resolved with 8 bits per component only to decide the counter,
                                // and the item stores the image with the current matrix.
                                PDFInlineImage oInlineImage = GetInlineImage();

                                if (!AColorSpace.SupportsComponent1(AColorSpace.FromPDFObject(m_oDoc, m_oDocObject, oInlineImage.GetColorSpace(), null, 8)))
                                {
                                    m_iInLineImageSCCount++;
                                }
                                if (oInlineImage.Interpolate)
                                {
                                    m_iInLineImageIntepolationCount++;
                                }

                                var oInLinePDF = new ParseCommandItemInLine(oInlineImage, oFormMatrix, null);
                                m_oParseCmdItemList.Add(oInLinePDF);

                                break;

                            // Do - Draw XObject (Image, Form or PS)
                            case PDFContentCommandHash.DO_OBJECT:
                                // The XObject name comes from the last operand and is looked up in
                                // this object's XObject resources. Non-stream entries and subtypes
                                // other than Image or Form are only logged silently and add no
                                // item.
                                PDFName oDOXObject = new PDFName((Operands[iOperandCount - 1]).ToString(), true);

                                PDFObject oRef = m_oDocObject.GetResourceValue("XObject", oDOXObject.Value);
                                if (oRef is PDFStream)
                                {
                                    PDFStream oStream = (PDFStream)oRef;
                                    string strRes = ((PDFName)(oStream[CMD_DO_SUBTYPE])).Value;
                                    switch (strRes)	// Subtype in Attr stream dict
                                    {
                                        case "Image":
                                            // An image item holds a PDFImage built from the
                                            // stream, the name operand, the current matrix and the
                                            // include region.
                                            ParseCommandItemImage imageCommand = new ParseCommandItemImage(new PDFImage(m_oPage, m_oDocObject, oStream), Operands[iOperandCount - 1], oFormMatrix, m_oIncludeRegion, false);

                                            m_oParseCmdItemList.Add(imageCommand);
                                            break;

                                        case "Form":
                                            {
                                                // The current state is saved as a q would, but the
                                                // object pushed is the current graphics state
                                                // itself, not a clone. Setting GSCloneType to Full
                                                // therefore also changes the state that is popped
                                                // back after the form.
                                                oGSStack.Push(oGSStates);
                                                oGSStates.GSCloneType = GSCloneEnum.Full;
                                                oMatrixStack.Push(oFormMatrix.Clone());
                                                oTextStack.Push(oCurrentTextState.Clone());

                                                // TrimToLength runs on the form stream before the
                                                // FormObject and its cleanser are built.
                                                oStream.TrimToLength(m_oDoc, false);

                                                FormObject oFormObject = new FormObject(m_oDoc, m_oDocObject, oStream);
                                                PDFContentCleansePDFA oSubForm = GetFormCleanse(oFormObject) as PDFContentCleansePDFA;
                                                if (oSubForm != null)
                                                {
                                                    m_oPDFContentCleanseSubForms.Add(oSubForm);


                                                    // The nested form is parsed at once with the
                                                    // parent's current matrix and false for resource
                                                    // counting. Its counters are then added to this
                                                    // cleanser's, and it is kept in
                                                    // m_oPDFContentCleanseSubForms so CleanseData can
                                                    // finish it later.
                                                    m_bRequiresPageReload |= oSubForm.RunProcessBegin(oFormMatrix, false);
                                                    m_iInLineImageSCCount += oSubForm.m_iInLineImageSCCount;
                                                    m_iInLineImageIntepolationCount += oSubForm.m_iInLineImageIntepolationCount;
                                                    m_iOptionalContentCount += oSubForm.m_iOptionalContentCount;
                                                    m_iColorCleanseCount += oSubForm.m_iColorCleanseCount;
                                                    m_iShadingCount += oSubForm.m_iShadingCount;
                                                    m_iUnsupportedShadingCount += oSubForm.m_iUnsupportedShadingCount;
                                                }

                                                // The form item is added even when no nested
                                                // cleanser was created, and it holds the name
                                                // operand, the current matrix and the nested
                                                // cleanser.
                                                ParseCommandItemFormObject oFormCommand = new ParseCommandItemFormObject(Operands[iOperandCount - 1], oFormMatrix, oSubForm, false);
                                                m_oParseCmdItemList.Add(oFormCommand);

                                                // The pushes made above have not been popped yet, so
                                                // the stack is never empty here. State, matrix and
                                                // text state always return to their values before
                                                // the form.
                                                if (oGSStack.Count > 0)
                                                {
                                                    oGSStates = oGSStack.Pop();
                                                    oFormMatrix.Dispose();
                                                    oFormMatrix = oMatrixStack.Pop();
                                                    oCurrentTextState = oTextStack.Pop();
                                                }
                                            }
                                            break;
                                        default:
                                            // Debug/Error - bad Subtype
                                            PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + strRes);
                                            break;
                                    }
                                }
                                else
                                {
                                    // Debug/Error - No Stream for Do object
                                    PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                }
                                break;

                            #endregion

                            #region Marked Content
                            // MP - marked content point
                            case 0x4D50:
                                // MP and DP are recorded with one and two operands; CleanseData
                                // drops them.
                                AddCmdItem(0x4D50, iOperandCount, 1, Operands);
                                break;
                            // DP - marked content point with properties
                            case 0x4450:
                                AddCmdItem(0x4450, iOperandCount, 2, Operands);
                                break;
                            // BMC - BeginMarkedContent
                            case 0x424D43:
                                // BMC and BDC are counted whether or not they mark optional
                                // content. CleanseData later drops them and their EMC.
                                m_iOptionalContentCount++;
                                AddCmdItem(0x424D43, iOperandCount, 1, Operands);
                                break;
                            // BDC - BeginMarkedContent with properties
                            case 0x424443:
                                m_iOptionalContentCount++;
                                AddCmdItem(0x424443, iOperandCount, 2, Operands);
                                break;
                            // EMC - EndMarkedContent
                            case 0x454D43:
                                AddCmdItem(0x454D43);
                                break;
                            #endregion

                            #region Compatibility
                            // BX - BeginCompat
                            case PDFContentCommandHash.COMPAT_START:
                                AddCmdItem(PDFContentCommandHash.COMPAT_START);
                                break;
                            // EX - EndCompat
                            case PDFContentCommandHash.COMPAT_END:
                                AddCmdItem(PDFContentCommandHash.COMPAT_END);
                                break;
                            #endregion

                            #region Others
                            default:
                                // An unrecognised token becomes an operand. continue skips the
                                // operand reset and the iteration counter.
                                Operands[iOperandCount++] = oToken;
                                continue;
                            #endregion
                        }
                        // Every recognised operator clears the operand buffer, so operands never
                        // carry over to the next operator.
                        iOperandCount = 0;
                    }
                    catch (Exception ex)
                    {
                        // Any exception while handling an operator is logged and ends the whole
                        // parse with false; the finally block still runs.
                        PDFUtil.Report.Err(ex);
                        return false;
                    }

                    iIterationCount++;
                }
            }
            finally
            {
                if (oGSStack != null)
                {
                    // Records how many graphics states are still pushed when parsing stops. For
                    // example, a stream with two q and one Q leaves 1.
                    m_iStackCount = oGSStack.Count;
                }

                // The stream is released and the parse-local state is dropped on every exit path,
                // so a later call cannot reuse them.
                DataStreamRelease();	// free stream if open
                Operands = null;
                oGSStates = null;
                oGSStack = null;
                m_oTextData = null;

                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            #endregion
            // Reached only when the loop ended because m_bParseComplete became true.
            return true;
        }
        #endregion

        #region ParseCleanseData

        /// <summary>
        /// Cleanses the array of marked token commands
        /// </summary>
        /// <returns></returns>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");

            bool DidCleanse = false;
            // Each nested form cleanser is finished first, with no resource counting and with
            // unloading. A change reported by any of them counts as a change for this stream.
            foreach (var oCleanseSubForm in m_oPDFContentCleanseSubForms)
            {
                DidCleanse |= oCleanseSubForm.RunProcessEnd(false, true);
            }


            // bCleanOCGroups is true while inside marked content tied to an optional-content group
            // that is switched off. oOcStacked saves the previous value at each BMC/BDC, and EMC
            // restores it.
            bool bCleanOCGroups = false;
            Stack<bool> oOcStacked = new Stack<bool>();                     

            ParseCommandItem oParseCmdTest;
            ParseCommandItemColor oParseCmdTestColor;

            int iParseCount = m_oParseCmdItemList.Count;
            int i;

            // Progress here is measured against the number of recorded items and is updated every
            // 100 items.
            ProgressInitalize(iParseCount, m_iProgressID);

            for (i = 0; i < iParseCount; i++)
            {
                // Update progress every NN reps of output
                if (i % 100 == 0)
                    m_oDoc.Documents.ProgressUpdate(m_oDoc, (float)i / (float)iParseCount, m_iProgressID);

                if (m_bCancelParseUser)
                {
                    return false;
                }

                // Cleanse commands until only minimalistic final set remains that we would check against for the final productized PDF
                oParseCmdTest = m_oParseCmdItemList[i];
                // Items already droppable, such as a q paired with a removed Q, are skipped
                // entirely, including the optional-content checks below.
                if (oParseCmdTest.Droppable)
                    continue;

                switch (oParseCmdTest.Command)
                {
                    // S - stroke path
                    case PDFContentCommandHash.STROKE_PATH:
                    // s - close & stroke path
                    case PDFContentCommandHash.CLOSE_AND_STROKE_PATH:
                    // f - fill path
                    case PDFContentCommandHash.FILL_PATH:
                    // F - fill path 
                    case PDFContentCommandHash.FILL_PATH_OLD:
                    // f* - fill with non-zero rule
                    case PDFContentCommandHash.FILL_PATH_ZERO:
                    // b - close, fill, stroke path
                    case PDFContentCommandHash.CLOSE_AND_FILL_AND_STROKE_PATH:
                    // B - fill & stroke path with non-zero rule
                    case PDFContentCommandHash.FILL_AND_STROKE_PATH:
                    // B* - fill & stroke path with non-zero rule
                    case PDFContentCommandHash.FILL_AND_STROKE_PATH_ZERO:
                    // b* - close, fill & stroke path with non zero rule
                    case PDFContentCommandHash.CLOSE_AND_FILL_AND_STROKE_PATH_ZERO:
                    // W - clip
                    case 0x57:
                    // W* - clip even/odd
                    case 0x572A:
                        // Painting and clip items are dropped exactly when they lie in a hidden
                        // section and kept otherwise. Because a hidden painting item sets
                        // DidCleanse only through the Q, EMC or other steps, this line alone does
                        // not set DidCleanse.
                        oParseCmdTest.Droppable = bCleanOCGroups;
                        break;

                    // cs - ColorSpace fill
                    case PDFContentCommandHash.FILL_SPACE_OBJECT:
                    // CS - ColorSpace stroke
                    case PDFContentCommandHash.STROKE_SPACE_OBJECT:
                        // A colour-space operator is dropped unless its name resolves to a pattern
                        // colour space. The colour operators that follow it still carry their own
                        // parsed colour.
                        var oCSObjFill = new PDFName((oParseCmdTest.GetOperand(0)).ToString(), true);
                        if (!(AColorSpace.IsPattern(m_oDoc, m_oDocObject, oCSObjFill)))
                        {
                            oParseCmdTest.Droppable = true;
                            DidCleanse = true;
                        }
                        break;

                    // G - DeviceGray stroke
                    case PDFContentCommandHash.STROKE_COLOR_DEVICEGRAY:
                    // K - DeviceCMYK stroke
                    case PDFContentCommandHash.STROKE_COLOR_DEVICECMYK:
                    // RG - DeviceRGB stroke
                    case PDFContentCommandHash.STROKE_COLOR_DEVICERGB:
                    // SC / SCN - stroke color
                    case 0x5343:
                    case 0x53434E:
                    // g - DeviceGray fill
                    case PDFContentCommandHash.FILL_COLOR_DEVICEGRAY:
                    // k - DeviceCMYK fill	
                    case PDFContentCommandHash.FILL_COLOR_DEVICECMYK:
                    // rg - DeviceRGB fill
                    case PDFContentCommandHash.FILL_COLOR_DEVICERGB:
                    // sc / scn - fill color
                    case 0x7363:
                    case 0x73636E:
                        // Only items recorded as ParseCommandItemColor take part in the repeat
                        // check. Operators recorded as plain items, such as a pattern scn without
                        // two shading colours, are skipped here.
                        if ((oParseCmdTestColor = oParseCmdTest as ParseCommandItemColor) != null)
                        {
                            DidCleanse |= oParseCmdTestColor.CheckRepeat();
                        }
                        break;

                    // MP / DP - marked content points
                    case 0x4D50:
                    case 0x4450:
                        // MP and DP are always dropped but do not by themselves mark the stream as
                        // changed.
                        oParseCmdTest.Droppable = true;
                        break;

                    // BDC / BMC - BeginMarkedContent
                    case 0x424443:
                    case 0x424D43:
                        // The current flag is saved, then a BDC whose first operand is /OC has its
                        // property name resolved through Properties to an optional-content group.
                        // BMC has one operand, so it never matches. An inner group's state
                        // replaces the flag, so a visible inner group can clear a hidden outer one
                        // until its EMC.
                        oOcStacked.Push(bCleanOCGroups);
                        if (oParseCmdTest.GetOperandCount() > 1 && oParseCmdTest.GetOperand(0).ToString() == "/OC")
                        {
                            int offset = 0;
                            var oPName = PDFName.ParseData(oParseCmdTest.GetOperand(1), ref offset);
                            var oPObjectXref = m_oDocObject.GetObjectFromKnownRef("Properties", oPName.Value);
                            var groupTest = m_oDoc.DocCatalog.GetOCGroupFromRef(oPObjectXref);
                            if (groupTest != null)
                            {
                                bCleanOCGroups = !groupTest.On;
                            }
                        }
                        // Every BMC and BDC is dropped and marks the stream as changed, whether or
                        // not a group was found.
                        oParseCmdTest.Droppable = true;
                        DidCleanse = true;
                        break;

                    // EMC - EndMarkedContent
                    case 0x454D43:
                        DidCleanse = true;
                        oParseCmdTest.Droppable = true;
                        if (oOcStacked.Count > 0)
                        {
                            // An EMC without a matching BMC/BDC is still dropped but leaves the
                            // flag as it is.
                            bCleanOCGroups = oOcStacked.Pop();
                        }
                        break;
                }

                if (bCleanOCGroups)
                {
                    // Inside a hidden section, image items and text items are dropped and the
                    // stream is marked as changed.
                    if (oParseCmdTest is ParseCommandItemImageBase)
                    {
                        DidCleanse = true;
                        oParseCmdTest.Droppable = bCleanOCGroups;
                    }

                    if (oParseCmdTest is ParseCommandItemText && !oParseCmdTest.Droppable)
                    {
                        DidCleanse = true;
                        oParseCmdTest.Droppable = bCleanOCGroups;
                    }
                }
                //Inline Image RGB change correction (acrobat and viewers seems to have an issue when the color space of the inline image has changed, drop the command if unsupported)
                else if ((oParseCmdTest as ParseCommandItemInLine) != null)
                {
                    if (!AColorSpace.SupportsComponent1(AColorSpace.FromPDFObject(m_oDoc, m_oDocObject, (oParseCmdTest as ParseCommandItemInLine).PDFInlineImage.GetColorSpace(), null, 8)))
                    {
                        (oParseCmdTest as ParseCommandItemInLine).SetColorSpaceDeviceRGB();
                        DidCleanse = true;
                    }

                    if ((oParseCmdTest as ParseCommandItemInLine).PDFInlineImage.Interpolate)
                    {
                        (oParseCmdTest as ParseCommandItemInLine).PDFInlineImage.Interpolate = false;
                        DidCleanse = true;
                    }
                }

                // droppable Form Objects due to OC           
                if (oParseCmdTest is ParseCommandItemFormObject)
                {
                    // A form object inside a hidden section is dropped outright. Otherwise its own
                    // OC entry is checked: if that entry is a reference to a group that is off,
                    // the form is dropped and the stream is marked as changed.
                    if (bCleanOCGroups)
                    {
                        DidCleanse = true;                            
                        oParseCmdTest.Droppable = bCleanOCGroups;
                    }
                    else
                    {
                        ParseCommandItemFormObject currentCodeofFO = (ParseCommandItemFormObject)oParseCmdTest;
                        // The as cast yields null when the OC entry is missing or is not an
                        // indirect reference, and in that case the form is kept.
                        var oOCXRef = ((DocObject)currentCodeofFO.FormObject).GetEntries()[CMD_DO_OC] as PDFXRefPtr;
                        if(oOCXRef != null)
                        {
                            var oOC = m_oDoc.DocCatalog.GetOCGroupFromRef(oOCXRef);
                            if(oOC != null)
                            {
                                oParseCmdTest.Droppable = !oOC.On;
                                DidCleanse |= oParseCmdTest.Droppable;
                            }
                        }                            
                    }
                }
            }

            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");

            // The text and general state cleanup passes run after the loop without affecting the
            // return value; only the GS correction pass's result is added.
            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();
            DidCleanse |= CleanseDataGSCorrection();

            if (!DidCleanse)
            {
                // CheckDroppedCmds is consulted only when no other step reported a change, so it
                // can still turn the result to true.
                DidCleanse |= CheckDroppedCmds(m_oParseCmdItemList);
            }

            // True when any nested form, drop, rewrite or cleanup pass reported a change to the
            // command list.
            return DidCleanse;
        }
        #endregion

        #endregion
    }
}
