/*
 * Parses a PDF page or form content stream so its text can be edited. One pass reads operator
 * after operator, tracks graphics, text and color state, and records two things: parse items for
 * rewriting and drawing commands for preview. Each show-text operator becomes an edit item that
 * captures the current text state, transform, line width and fill and stroke colors, and it is
 * linked to a later positioning operator if one comes before the next show-text. Form XObjects are
 * parsed recursively by child instances that share the text data, the resource manager and the set
 * of forms on the current path. Callers run ParseCleanseData first, then RunProcess to gather
 * character sets, apply edits, rewrite form boxes and save, while Draw replays the recorded
 * commands.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

#endregion

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Holds the parse state for one content stream: a page, or a single form when created by
    /// GetFormCleanse. ParseCleanseData fills the inherited parse item lists and the command list
    /// in m_oContent, and RunProcess consumes the parse lists and then clears them.
    /// </summary>
    internal class PDFContentCleanseEditText : PDFContentCleanseBase
    {
        #region cstor

        /// <summary>
        /// Snapshot of a fill or stroke color as the content stream set it: the color space name,
        /// the raw operand components and the ARGB value that ParseColor produced. Each show-text
        /// item receives one for fill and one for stroke. q and Q save and restore these snapshots
        /// by reference, which works because the color operators replace the snapshot with a new
        /// one and never change it.
        /// </summary>
        internal class ColorSpaceEdit
        {
            /// <summary>
            /// Color space name used as a label, such as a cs/CS operand or a fixed device name for
            /// G, g, RG, rg, K and k.
            /// </summary>
            protected readonly string m_sName;
            /// <summary>
            /// Operand values in the order they appeared; null for pattern snapshots.
            /// </summary>
            protected readonly float[] m_fComponents;
            /// <summary>
            /// ARGB integer from ToArgb on the parsed color; equality and hashing use it in place
            /// of the components.
            /// </summary>
            private readonly int m_iRGBColor;

            public ColorSpaceEdit(string pName, float[] pComponents, int pRGBColor)
            {
                m_sName = pName;
                m_fComponents = pComponents;
                m_iRGBColor = pRGBColor;
            }

            public string Name
            {
                get { return m_sName; }
            }

            public float[] Components
            {
                get { return m_fComponents; }
            }

            public int RGBColor
            {
                get { return m_iRGBColor; }
            }

            #region Overrides

            /// <summary>
            /// Combines only the name and the ARGB value, so it stays consistent with Equals, which
            /// ignores Components.
            /// </summary>
            public override int GetHashCode()
            {
                return m_sName.GetHashCode() ^ m_iRGBColor.GetHashCode();
            }

            /// <summary>
            /// Two plain snapshots are equal when their name and ARGB match, even if their
            /// component arrays differ, for example DeviceRGB operands that parse to the same ARGB.
            /// If the other object is a pattern snapshot, the result is always false, so a plain
            /// color never matches a pattern fill.
            /// </summary>
            public override bool Equals(object obj)
            {
                var pAttr = obj as ColorSpaceEdit;
                if (pAttr == null)
                {
                    return false;
                }

                if (pAttr as ColorSpacePatternEdit != null)
                {
                    return false;
                }

                return m_sName == pAttr.Name && m_iRGBColor == pAttr.RGBColor;
            }

            /// <summary>
            /// Copies the components array, so the clone's values can be changed without touching
            /// this instance. The pattern subclass overrides this because it has no components to
            /// copy.
            /// </summary>
            public virtual ColorSpaceEdit Clone()
            {
                return new ColorSpaceEdit(m_sName, (float[])m_fComponents.Clone(), m_iRGBColor);
            }

            #endregion
        }

        /// <summary>
        /// Fill snapshot for a pattern color. The name is fixed to Pattern, the components are null
        /// and the ARGB value is 0, so the pattern resource name is the only data that tells two of
        /// these apart.
        /// </summary>
        internal class ColorSpacePatternEdit : ColorSpaceEdit
        {
            protected string m_sPattern;

            /// <summary>
            /// The base receives null components and ARGB 0, so the inherited Components property
            /// returns null for every pattern snapshot.
            /// </summary>
            public ColorSpacePatternEdit(string pPattern)
                : base("Pattern", null, 0)
            {
                m_sPattern = pPattern;
            }

            public string Pattern
            {
                get { return m_sPattern; }
            }

            #region Overrides

            /// <summary>
            /// Name and ARGB are constants for this type, so every pattern snapshot has the same
            /// hash. Snapshots that Equals treats as equal therefore hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Equal only to another pattern snapshot with the same pattern name; a plain
            /// ColorSpaceEdit argument gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                var pAttr = obj as ColorSpacePatternEdit;
                if (pAttr == null)
                {
                    return false;
                }

                return m_sPattern == pAttr.Pattern;
            }

            /// <summary>
            /// Rebuilds the snapshot from the pattern name alone, because the base Clone would call
            /// Clone on the null components array.
            /// </summary>
            public override ColorSpaceEdit Clone()
            {
                return new ColorSpacePatternEdit(m_sPattern);
            }

            #endregion
        }

        /// <summary>
        /// Passes an empty clip rectangle to the base; for a nested form, RunProcessBeginForm later
        /// sets m_rClippy from the form BBox. Nothing is parsed here, so RunProcess does nothing
        /// until ParseCleanseData succeeds.
        /// </summary>
        internal PDFContentCleanseEditText(DocObject pDocObject, List<PDFStream> pPDFStreamList,
            PDFTextData pTextData, int pProgressID, HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            m_oTextData = pTextData;
            m_bParseSuccessful = false;
            // Stays identity until a parse records the matrix that was in force when it started.
            m_oBaseCtm = BBMatrix.Identity;

            // m_oContent wraps the same content stream, and the drawing commands built while
            // parsing are stored in it through the CommandList property.
            m_oContent = new PDFContent(null, null);
            m_oContent.Initialize(m_oContentStream, true, 1024);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every Draw call links its token to this source. The source is never recreated, so once
        /// CancelAll has run it stays cancelled and every later Draw starts with a cancelled token.
        /// </summary>
        private readonly CancellationTokenSource _activeDrawCancellationSource = new CancellationTokenSource();
        /// <summary>
        /// Set only by the parameterless ParseCleanseData; RunProcess checks it, so cleansing runs
        /// only after a parse that returned true.
        /// </summary>
        private bool m_bParseSuccessful;
        /// <summary>
        /// Transform in force when parsing began: identity for a page parse, or the caller's CTM
        /// combined with the form matrix for a nested form.
        /// </summary>
        internal BBMatrix BaseCtm => m_oBaseCtm;
        private BBMatrix m_oBaseCtm;
        private PDFTextData m_oTextData;
        private PDFContent m_oContent;

        /// <summary>
        /// Drawing command list stored on m_oContent. RunProcessBeginForm replaces it, so a form's
        /// commands start from an empty list, and Draw replays whatever it holds.
        /// </summary>
        private List<GCommand> CommandList
        {
            get { return m_oContent.CommandList; }
            set { m_oContent.CommandList = value; }
        }
        #endregion

        /// <summary>
        /// Stops parsing through the base cancel and trips the draw source, which also cancels any
        /// Draw that is running through its linked token.
        /// </summary>
        public void CancelAll()
        {
            CancelProcess();
            _activeDrawCancellationSource.Cancel();
        }

        /// <summary>
        /// Creates the child instance for a form XObject. It shares m_oTextData, so edits and BBox
        /// caches from every nesting level go to one place. It also shares the m_oParentFormPtrs
        /// set, so the loop check in Do sees every form on the current path.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            PDFContentCleanseEditText cleanser = new PDFContentCleanseEditText(formObject, formObject.StreamList,
                m_oTextData, m_iProgressID, m_oParentFormPtrs);
            // The child uses the parent's resource pointer manager instead of building its own.
            cleanser.SetResourcePtrManager(m_oResourcePtrManager);
            return cleanser;
        }

        #region Functions

        /// <summary>
        /// Does work only after ParseCleanseData has returned true. CleanseData applies the text
        /// edits and SaveData writes the result, and both must return true for the method to return
        /// true.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            if (m_bParseSuccessful)
            {
                try
                {
                    if (CleanseData())
                    {
                        if (SaveData())
                        {
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    // Exceptions from editing or saving are reported and become a false result
                    // instead of reaching the caller.
                    PDFUtil.Report.Err(ex);
                    return false;
                }
                finally
                {
                    // Runs whatever the outcome: it releases the stream data and drops both parse
                    // lists. Each RunProcess therefore needs a fresh ParseCleanseData before it.
                    m_oContentStream.DataStreamRelease();
                    m_oProgressUpdate.ProgressReset();
                    m_oParseCmdItemList = null;
                    m_oParseCmdItemSubList = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Entry point for a page-level parse. It resets cancellation, the completion flag, the q
        /// depth, both parse lists and the current matrix to identity, then parses with no
        /// inherited color spaces, so stroke and fill both start as DeviceGray.
        /// </summary>
        internal bool ParseCleanseData()
        {
            try
            {
                ResetCancel();
                m_bParseComplete = false;
                m_iStackCount = 0;
                m_bRequiresPageReload = false;
                m_oParseCmdItemList = new List<ParseCommandItem>();
                m_oParseCmdItemSubList = new List<ParseCommandItem>();
                m_oCurrentMatrix = BBMatrix.Identity;
                m_oHitTester = null;
                // The stored result gates RunProcess. Any exception, including the Edit-mode check
                // inside the parse, is reported by the catch below and leaves the flag false.
                m_bParseSuccessful = ParseCleanseData(null, null);
                return m_bParseSuccessful;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                m_bParseSuccessful = false;
                return false;
            }
        }

        /// <summary>
        /// Prepares this instance to parse a form that a parent stream has invoked. The command
        /// list is wrapped in PushGS and PopGS, so the form's state changes stay out of the
        /// parent's drawing. The form matrix is applied both as a drawing command and to the parse
        /// matrix.
        /// </summary>
        internal override bool RunProcessBeginForm(FormObject pFormObject, BBMatrix pCTM, float pUserUnit)
        {
            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseDataForm");

                // A fresh list, so the form's commands are kept apart from any earlier content of
                // m_oContent.
                CommandList = new List<GCommand>(32);

                CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.Full));
                CommandList.Add(new GCommand(GCommandEnum.CGMatrix, pFormObject.Matrix, true));

                // pCTM is cloned before the form matrix is prepended, so the parent's own matrix
                // is left as it was.
                m_oCurrentMatrix = pCTM.Clone();
                m_oCurrentMatrix.MultiplyPrepend(pFormObject.Matrix);
                // The BBox is looked up through the xref. If it is an array, it becomes four
                // corners that are transformed by the form matrix and reduced to their bounding
                // box, so a rotated form gets an axis-aligned clip. Without a BBox array the clip
                // stays as the constructor set it.
                PDFArray arr = m_oDoc.GetXRefItem(pFormObject.PDFDict["BBox"]) as PDFArray;
                if (arr != null)
                {
                    BBPointF[] points = PDFRectangle.RectangleFToPointFArray(
                        PDFRectangle.ArrayToRectangleF(m_oDoc, arr));
                    GraphicUtil.TransformPoints(pFormObject.Matrix, points);
                    m_rClippy = GraphicUtil.FindBoundingBoxPoints(points);
                }

                AColorSpace csStroke = null, csFill = null;
                // Stroke and fill color spaces taken from the form's group, when set, replace the
                // DeviceGray defaults for this parse.
                PDFContentStream.InitializeFromGroup(m_oContent, pFormObject, ref csStroke, ref csFill);

                // The form parse starts with no open q levels and empty parse lists of its own.
                m_iStackCount = 0;
                m_oParseCmdItemList = new List<ParseCommandItem>();
                m_oParseCmdItemSubList = new List<ParseCommandItem>();

                bool result = ParseCleanseData(csStroke, csFill);
                // Added whenever the parse returns, even with false, so PushGS and PopGS stay
                // paired in the command list.
                CommandList.Add(new GCommand(GCommandEnum.PopGS));
                return result;
            }
            finally
            {
                PDFUtil.Report.TimerEnd("Cleanse.ParseDataForm");
            }
        }

        /// <summary>
        /// Main tokenizer loop. Operands collect in pTokenBlock until an operator arrives. The
        /// operator reads its operands from the top of that buffer, where iStackCount - 1 is the
        /// last one, records a parse item and usually a drawing command, and updates the tracked
        /// state. The operand count then resets to zero. The method returns false when there is no
        /// stream data, loading fails or the user cancels; otherwise it returns true, even if
        /// single operators failed.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            if (!m_oContentStream.HasDataStream())
            {
                return false;
            }

            if (!m_oContentStream.DataStreamLoad(_cancellationToken))
            {
                return false;
            }

            // Source of the DeviceGray, DeviceRGB and DeviceCMYK spaces used as defaults and by
            // the device color operators.
            var factory = PDFFactory.Internal.GetColorSpaceFactory();

            int parseCount = 0;
            // Color snapshots that q saves and Q restores, alongside the graphics, text and matrix
            // stacks.
            Stack<ColorSpaceEdit> stackColorStroke = new Stack<ColorSpaceEdit>();
            Stack<ColorSpaceEdit> stackColorfill = new Stack<ColorSpaceEdit>();
            // Names of the last cs and CS operands. A later SC/SCN snapshot is labeled with them,
            // and Q restores them from the popped snapshots.
            string sPatternAttrFill = "DeviceGray";
            string sPatternAttrStroke = "DeviceGray";
            ColorSpaceEdit colorSpaceAttrFill = new ColorSpaceEdit(sPatternAttrFill, new float[1], 000000);
            ColorSpaceEdit colorSpaceAttrStroke = new ColorSpaceEdit(sPatternAttrFill, new float[1], 000000);

            // Tracks line width and the current stroke and fill color spaces, and writes into
            // CommandList; without inherited spaces both color spaces start as DeviceGray.
            var currentGState = new BuildGraphicsStates(CommandList,
                pDefaultStrockCS != null ? pDefaultStrockCS : factory.CreateDeviceGray(),
                pDefaultFillCS != null ? pDefaultFillCS : factory.CreateDeviceGray());
            Stack<BuildGraphicsStates> gsStack = new Stack<BuildGraphicsStates>(32);
            Stack<PDFTextState> tsStack = null;
            PDFTextState curTS = new PDFTextState();
            // The initial text state sits at the bottom of this stack and Q never pops it, because
            // Q pops only while m_iStackCount is positive.
            tsStack = new Stack<PDFTextState>(64);
            tsStack.Push(curTS);

            // Most recent show-text item still waiting for a positioning operator. Td, TD, T*, Tm
            // and the quote operators link to it and then clear it, and a form Do clears it
            // without linking.
            ParseCommandItemTextEdit editOpCode = null;
            // Checked before any state is pushed or timed; the exception reaches the caller's
            // catch.
            if (m_oTextData.Mode != PDFTextData.TextDataModeEnum.Edit)
            {
                throw new Exception("TextData must be in Edit mode");
            }

            // Gather data from text state
            Stack<BBMatrix> ctmStack = new Stack<BBMatrix>(64);
            // curCTM starts as the same object as m_oCurrentMatrix, and cm updates it through
            // MultiplyPrepend. The base CTM saved next is a clone, so those later updates do not
            // reach it.
            BBMatrix curCTM = m_oCurrentMatrix;

            // Preserve base CTM
            m_oBaseCtm = m_oCurrentMatrix.Clone();

            // Holds the parse item of each open q. Q pops it, which keeps this stack's depth equal
            // to m_iStackCount.
            Stack<ParseCommandItem> inXObject = new Stack<ParseCommandItem>(64);

            // Stack data
            int iStackCount = 0;
            // Operand buffer reused for every operator. Once it is full, further operands are
            // discarded until the next operator resets the count.
            PDFBlockStream[] pTokenBlock = PDFContentStream.BuildBlockDataArray();

            // A cancel that arrived before parsing started returns at once, before the timer
            // starts or the form path is marked.
            if (m_bCancelParseUser)
            {
                return false;
            }

            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseData");

                // Marks this stream as on the current form path for the loop check in Do. The
                // finally block removes it, so a sibling Do may still draw the same form.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);

                // Progress is measured in bytes, from the stream length and the current read
                // position.
                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

                int tBTCount = 0;
                while (true)
                {
                    // parseCount grows only after an operator is handled or fails. While operands
                    // arrive at a multiple of 100, the progress update therefore repeats for each
                    // operand token.
                    if (parseCount % 100 == 0)
                    {
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                    }
                    // The loop has no other normal exit: it stops when the completion flag is set
                    // or when a user cancel returns false.
                    if (m_bParseComplete)
                    {
                        break;
                    }

                    if (m_bCancelParseUser)
                    {
                        return false;
                    }

                    // Null or empty blocks are skipped without touching the operand buffer.
                    PDFBlockStream block = GetToken();
                    if (block == null)
                    {
                        continue;
                    }

                    int blockSize = block.Count;
                    if (blockSize == 0)
                    {
                        continue;
                    }

                    // Tokens longer than three bytes are never matched against the operator
                    // switch; they go straight onto the operand buffer. Shorter tokens are looked
                    // up and fall to the default branch when they match no operator.
                    if (blockSize > 3)
                    {
                        if (iStackCount < pTokenBlock.Length)
                        {
                            pTokenBlock[iStackCount++] = block;
                        }
                        continue;
                    }

                    try
                    {
                        // The short token is turned into an integer key and compared with the
                        // OPConstant values.
                        int iOpCode = block.ToIntBin4();
                        switch (iOpCode)
                        {
                            // The width is stored in the graphics state so that later show-text
                            // items capture it as their line width; q and Q restore it with the
                            // state.
                            case (int)OPConstant.w:
                                currentGState.SetLineWidthNoAdd(pTokenBlock[iStackCount - 1].ToFloat());
                                AddCmdItem((int)OPConstant.w, iStackCount, 1, pTokenBlock);
                                break;

                            // J, j, M, d, ri and i only record a parse item with their operand
                            // counts; d takes two, the dash array and the phase.
                            case (int)OPConstant.J:
                                AddCmdItem((int)OPConstant.J, iStackCount, 1, pTokenBlock);
                                break;

                            case (int)OPConstant.j:
                                AddCmdItem((int)OPConstant.j, iStackCount, 1, pTokenBlock);
                                break;
                            case (int)OPConstant.M:
                                AddCmdItem((int)OPConstant.M, iStackCount, 1, pTokenBlock);
                                break;

                            case (int)OPConstant.d:
                                AddCmdItem((int)OPConstant.d, iStackCount, 2, pTokenBlock);
                                break;

                            case (int)OPConstant.ri:
                                AddCmdItem((int)OPConstant.ri, iStackCount, 1, pTokenBlock);
                                break;

                            case (int)OPConstant.i:
                                AddCmdItem((int)OPConstant.i, iStackCount, 1, pTokenBlock);
                                break;

                            // The named extended state is recorded as a parse item only and is not
                            // applied to currentGState here.
                            case (int)OPConstant.gs: //Extended Graphics State
                                AddCmdItem((int)OPConstant.gs, iStackCount, 1, pTokenBlock);
                                break;

                            // Pushes everything Q must restore: the current graphics state object
                            // itself, copies of the text state and the CTM, and the two color
                            // snapshots. m_iStackCount counts the open q levels.
                            case (int)OPConstant.q:
                                inXObject.Push(AddCmdItem((int)OPConstant.q));
                                //add
                                gsStack.Push(currentGState);
                                // A clone becomes current, so changes made after q never touch the
                                // saved object.
                                currentGState = currentGState.Clone();
                                tsStack.Push(curTS.Clone());
                                ctmStack.Push(curCTM.Clone());
                                stackColorStroke.Push(colorSpaceAttrStroke);
                                stackColorfill.Push(colorSpaceAttrFill);
                                m_iStackCount++;
                                break;

                            // An unmatched Q is reported and leaves every stack untouched, so a
                            // malformed stream cannot pop the initial state. Otherwise PreparePOP
                            // is told whether a BT block is open before the saved state replaces
                            // the current one.
                            case (int)OPConstant.Q:
                                if (m_iStackCount > 0)
                                {
                                    m_iStackCount--;
                                    inXObject.Pop();
                                    //pop
                                    currentGState.PreparePOP(tBTCount > 0);
                                    AddCmdItem((int)OPConstant.Q);
                                    currentGState = gsStack.Pop();
                                    curTS = tsStack.Pop();
                                    colorSpaceAttrFill = stackColorfill.Pop();
                                    // The color space labels are restored from the popped
                                    // snapshots, so an SC/SCN after Q is labeled with the space
                                    // that was in effect at q.
                                    sPatternAttrFill = colorSpaceAttrFill.Name;
                                    colorSpaceAttrStroke = stackColorStroke.Pop();
                                    sPatternAttrStroke = colorSpaceAttrStroke.Name;
                                    //pop
                                    curCTM = ctmStack.Pop();
                                }
                                else
                                {
                                    PDFUtil.Report.Msg("ParseCleanseGraphicsStack", "Missmatch push pop");
                                }
                                break;

                            case (int)OPConstant.cm:

                                // Operands are read from the top down: the last one is f, and the
                                // sixth from the top is a. For example, 1 0 0 1 50 20 cm builds a
                                // translation by (50, 20), which is prepended to curCTM and also
                                // emitted as a CGMatrix command.
                                currentGState.GSCloneType = GSCloneEnum.Matrix;
                                float cm6 = pTokenBlock[iStackCount - 1].ToFloat();
                                float cm5 = pTokenBlock[iStackCount - 2].ToFloat();
                                float cm4 = pTokenBlock[iStackCount - 3].ToFloat();
                                float cm3 = pTokenBlock[iStackCount - 4].ToFloat();
                                float cm2 = pTokenBlock[iStackCount - 5].ToFloat();
                                float cm1 = pTokenBlock[iStackCount - 6].ToFloat();

                                var newMatrix = new BBMatrix(cm1, cm2, cm3, cm4, cm5, cm6);
                                curCTM.MultiplyPrepend(newMatrix);
                                CommandList.Add(new GCommand(GCommandEnum.CGMatrix, newMatrix, false));

                                AddCmdItem((int)OPConstant.cm, iStackCount, 6, pTokenBlock);
                                break;

                            // Path construction goes to the sub-item list with its operand count:
                            // two for m and l, six for c, four for v, y and re, and none for h.
                            case (int)OPConstant.m:
                                AddSubCmdItem((int)OPConstant.m, iStackCount, 2, pTokenBlock);
                                break;
                            case (int)OPConstant.l:
                                AddSubCmdItem((int)OPConstant.l, iStackCount, 2, pTokenBlock);
                                break;
                            case (int)OPConstant.c:
                                AddSubCmdItem((int)OPConstant.c, iStackCount, 6, pTokenBlock);
                                break;
                            case (int)OPConstant.v:
                                AddSubCmdItem((int)OPConstant.v, iStackCount, 4, pTokenBlock);
                                break;
                            case (int)OPConstant.y:
                                AddSubCmdItem((int)OPConstant.y, iStackCount, 4, pTokenBlock);
                                break;
                            case (int)OPConstant.h:
                                AddSubCmdItem((int)OPConstant.h);
                                break;
                            case (int)OPConstant.re:
                                AddSubCmdItem((int)OPConstant.re, iStackCount, 4, pTokenBlock);
                                break;

                            // Painting and clipping operators are recorded through the flagged
                            // overload with no operands.
                            case (int)OPConstant.S:
                                AddCmdItem((int)OPConstant.S, true);
                                break;

                            case (int)OPConstant.s:
                                AddCmdItem((int)OPConstant.s, true);
                                break;

                            // F and f are both recorded with the f code.
                            case (int)OPConstant.f:
                            case (int)OPConstant.F:
                                AddCmdItem((int)OPConstant.f, true);
                                break;

                            case (int)OPConstant.fs:
                                AddCmdItem((int)OPConstant.fs, true);
                                break;

                            case (int)OPConstant.B:
                                AddCmdItem((int)OPConstant.B, true);
                                break;

                            case (int)OPConstant.Bs:
                                AddCmdItem((int)OPConstant.Bs, true);
                                break;

                            case (int)OPConstant.b:
                                AddCmdItem((int)OPConstant.b, true);
                                break;

                            case (int)OPConstant.bs:
                                AddCmdItem((int)OPConstant.bs, true);
                                break;

                            case (int)OPConstant.n:
                                AddCmdItem((int)OPConstant.n, true);
                                break;

                            case (int)OPConstant.W:
                                AddCmdItem((int)OPConstant.W, true);
                                break;

                            case (int)OPConstant.Ws:
                                AddCmdItem((int)OPConstant.Ws, true);
                                break;

                            // tBTCount counts the open text objects; Q passes whether it is
                            // positive to PreparePOP.
                            case (int)OPConstant.BT:
                                curTS.BeginText();
                                tBTCount++;
                                CommandList.Add(new GCommand(GCommandEnum.BeginText));
                                AddCmdItem((int)OPConstant.BT);
                                break;

                            // Marks the pending show-text item as the last one of its block.
                            // editOpCode is not cleared here, so a positioning operator after ET
                            // and before the next show-text still links to that item.
                            case (int)OPConstant.ET:
                                if (editOpCode != null)
                                {
                                    editOpCode.EndOfBlock = true;
                                }
                                curTS.EndText();
                                tBTCount--;
                                CommandList.Add(new GCommand(GCommandEnum.EndText));
                                AddCmdItem((int)OPConstant.ET);
                                break;

                            // Tc and Tw each read one operand and store it both in a drawing
                            // command and in the text state that later show-text items capture.
                            case (int)OPConstant.Tc:
                                AddCmdItem((int)OPConstant.Tc, iStackCount, 1, pTokenBlock);
                                float setCharSpace = pTokenBlock[iStackCount - 1].ToFloat();
                                CommandList.Add(new GCommand(GCommandEnum.TextCharSpace, setCharSpace));
                                curTS.CharSpace = setCharSpace;
                                break;

                            case (int)OPConstant.Tw:
                                AddCmdItem((int)OPConstant.Tw, iStackCount, 1, pTokenBlock);
                                float setWordSpace = pTokenBlock[iStackCount - 1].ToFloat();
                                CommandList.Add(new GCommand(GCommandEnum.TextWordSpace, setWordSpace));
                                curTS.WordSpace = setWordSpace;
                                break;

                            // The operand is a percentage: Tz 150 becomes a scale of 1.5 in both
                            // the command and the text state.
                            case (int)OPConstant.Tz:
                                AddCmdItem((int)OPConstant.Tz, iStackCount, 1, pTokenBlock);
                                float setHorzScale = pTokenBlock[iStackCount - 1].ToFloat();
                                CommandList.Add(new GCommand(GCommandEnum.TestHorizScale, setHorzScale / 100));
                                curTS.Scale = setHorzScale / 100;
                                break;

                            // Leading is stored negated: TL 12 stores -12, and a following T*
                            // moves the line by (0, -12).
                            case (int)OPConstant.TL:
                                AddCmdItem((int)OPConstant.TL, iStackCount, 1, pTokenBlock);
                                float setLeading = pTokenBlock[iStackCount - 1].ToFloat();
                                CommandList.Add(new GCommand(GCommandEnum.TextLeading, setLeading * -1));
                                curTS.Leading = setLeading * -1;
                                break;

                            // The parse item is added before the font loads, so it stays even if
                            // the load fails. A failed load is reported, adds no font commands,
                            // and leaves the previous font and size in the text state. The name
                            // operand sits just below the size.
                            case (int)OPConstant.Tf:
                                AddCmdItem((int)OPConstant.Tf, iStackCount, 2, pTokenBlock);
                                try
                                {
                                    float setTextSize = pTokenBlock[iStackCount - 1].ToFloat();
                                    PDFName setFontName =
                                        new PDFName(pTokenBlock[iStackCount - 2].ToString(), true);
                                    // The font is resolved through the document's font catalog for
                                    // this stream's object, using the name value without its
                                    // slash.
                                    PDFFont font = m_oDoc.FontCatalog.Load(m_oDocObject, setFontName.Value, false,
                                        false);
                                    curTS.PDFFont = font;
                                    curTS.FontSize = setTextSize;
                                    CommandList.Add(new GCommand(GCommandEnum.TextFontSize, setTextSize,
                                        setFontName.Value));
                                    CommandList.Add(new GCommand(GCommandEnum.TextFontSizeLoad, setTextSize,
                                        setFontName.Value));
                                }
                                catch (Exception e)
                                {
                                    PDFUtil.Report.Err(e);
                                }

                                break;

                            // The render mode is read as an integer, stored on the text state that
                            // later show-text items capture, and the graphics state clone type is
                            // set to Matrix.
                            case (int)OPConstant.Tr:
                                AddCmdItem((int)OPConstant.Tr, iStackCount, 1, pTokenBlock);
                                currentGState.GSCloneType = GSCloneEnum.Matrix;
                                int setRender = pTokenBlock[iStackCount - 1].ToInt();
                                CommandList.Add(new GCommand(GCommandEnum.TextRenderMode, setRender));
                                curTS.Render = setRender;
                                break;

                            case (int)OPConstant.Ts:
                                AddCmdItem((int)OPConstant.Ts, iStackCount, 1, pTokenBlock);
                                float rise = pTokenBlock[iStackCount - 1].ToFloat();
                                CommandList.Add(new GCommand(GCommandEnum.TextRise, rise));
                                curTS.Rise = rise;
                                break;

                            // Works like Td but also sets the leading to the y offset; the leading
                            // command is emitted before the newline item. For example, 0 -14 TD
                            // stores a leading of -14, so a later T* moves by (0, -14).
                            case (int)OPConstant.TD:
                                {
                                    float setTransY = pTokenBlock[iStackCount - 1].ToFloat();
                                    float setTransX = pTokenBlock[iStackCount - 2].ToFloat();
                                    CommandList.Add(new GCommand(GCommandEnum.TextLeading, setTransY));
                                    // The newline item captures the CTM and the text matrix as
                                    // they were before the move is applied to the text state.
                                    ParseCommandItemTextNewline pCmd = new ParseCommandItemTextNewline((int)OPConstant.TD,
                                        iStackCount, 2, pTokenBlock, setTransX, setTransY, curCTM, curTS.TM);
                                    m_oParseCmdItemList.Add(pCmd);
                                    if (editOpCode != null)
                                    {
                                        // The pending show-text item is linked to the newline that
                                        // follows it and stops being pending, so each item links
                                        // to at most one positioning operator.
                                        editOpCode.SetCommandNewLine(pCmd);
                                        editOpCode = null;
                                    }

                                    CommandList.Add(new GCommand(GCommandEnum.TextNewLineCommand, pCmd));
                                    curTS.Leading = setTransY;
                                    curTS.TextNewLine(setTransX, setTransY);
                                    break;
                                }
                            // Moves to the next line by (x, y) without changing the leading.
                            case (int)OPConstant.Td:
                                {
                                    float setTransY = pTokenBlock[iStackCount - 1].ToFloat();
                                    float setTransX = pTokenBlock[iStackCount - 2].ToFloat();
                                    ParseCommandItemTextNewline pCmd = new ParseCommandItemTextNewline((int)OPConstant.Td,
                                        iStackCount, 2, pTokenBlock, setTransX, setTransY, curCTM, curTS.TM);
                                    m_oParseCmdItemList.Add(pCmd);
                                    if (editOpCode != null)
                                    {
                                        editOpCode.SetCommandNewLine(pCmd);
                                        editOpCode = null;
                                    }

                                    CommandList.Add(new GCommand(GCommandEnum.TextNewLineCommand, pCmd));
                                    curTS.TextNewLine(setTransX, setTransY);
                                    break;
                                }
                            // Takes no operands and moves by the stored leading, so after TL 12
                            // the move is (0, -12).
                            case (int)OPConstant.TStar:
                                {
                                    ParseCommandItemTextNewline pCmd =
                                        new ParseCommandItemTextNewline((int)OPConstant.TStar, iStackCount, 0,
                                            pTokenBlock, 0, curTS.Leading, curCTM, curTS.TM);
                                    m_oParseCmdItemList.Add(pCmd);
                                    if (editOpCode != null)
                                    {
                                        editOpCode.SetCommandNewLine(pCmd);
                                        editOpCode = null;
                                    }

                                    CommandList.Add(new GCommand(GCommandEnum.TextNewLineCommand, pCmd));
                                    curTS.TextNewLine(0, curTS.Leading);
                                    break;
                                }
                            // The six operands are read from the top down, with f last and a sixth
                            // from the top.
                            case (int)OPConstant.Tm:
                                {
                                    float f = pTokenBlock[iStackCount - 1].ToFloat();
                                    float e = pTokenBlock[iStackCount - 2].ToFloat();
                                    float d = pTokenBlock[iStackCount - 3].ToFloat();
                                    float c = pTokenBlock[iStackCount - 4].ToFloat();
                                    float b = pTokenBlock[iStackCount - 5].ToFloat();
                                    float a = pTokenBlock[iStackCount - 6].ToFloat();

                                    // Near-zero entries are set to 0 before the matrix is built.
                                    // When |a| < |b| the a and c entries are checked, otherwise b
                                    // and d, each against 0.0005. For example, 1 0.0002 -0.0003 1
                                    // 72 700 Tm takes the else branch: b becomes 0, d stays 1 and
                                    // c keeps -0.0003.
                                    float abs_a = Math.Abs(a);
                                    float abs_b = Math.Abs(b);
                                    if (abs_a < abs_b)
                                    {
                                        float abs_c = Math.Abs(c);
                                        if (abs_a < 0.0005f)
                                        {
                                            a = 0;
                                        }

                                        if (abs_c < 0.0005f)
                                        {
                                            c = 0;
                                        }
                                    }
                                    else
                                    {
                                        float abs_d = Math.Abs(d);
                                        if (abs_b < 0.0005f)
                                        {
                                            b = 0;
                                        }

                                        if (abs_d < 0.0005f)
                                        {
                                            d = 0;
                                        }
                                    }

                                    BBMatrix matrix = new BBMatrix(a, b, c, d, e, f);
                                    // The parse item, the drawing command and the text state all
                                    // receive the matrix after this near-zero cleanup, not the raw
                                    // operands.
                                    ParseCommandItemTextMatrix item = new ParseCommandItemTextMatrix(
                                        (int)OPConstant.Tm, iStackCount,
                                        6, pTokenBlock, matrix,
                                        curCTM);
                                    m_oParseCmdItemList.Add(item);
                                    if (editOpCode != null)
                                    {
                                        editOpCode.SetCommandMatrix(item);
                                        editOpCode = null;
                                    }

                                    CommandList.Add(new GCommand(GCommandEnum.TextMatrixCommand, item));
                                    curTS.TextMatrix(matrix);
                                    break;
                                }
                            // Handled as T*, then spacing, then show-text. It reads three
                            // operands: word spacing at iStackCount - 3, character spacing at
                            // iStackCount - 2 and the string at the top.
                            case (int)OPConstant.DoubleQuote:
                                {
                                    // The newline is recorded under the T* code, and any show-text
                                    // item still pending is linked to it before the new item
                                    // replaces it.
                                    ParseCommandItemTextNewline pCmd =
                                        new ParseCommandItemTextNewline((int)OPConstant.TStar, iStackCount, 0,
                                            pTokenBlock, 0, curTS.Leading, curCTM, curTS.TM);
                                    m_oParseCmdItemList.Add(pCmd);
                                    if (editOpCode != null)
                                    {
                                        editOpCode.SetCommandNewLine(pCmd);
                                        editOpCode = null;
                                    }

                                    CommandList.Add(new GCommand(GCommandEnum.TextNewLineCommand, pCmd));
                                    curTS.TextNewLine(0, curTS.Leading);

                                    //Set spacing - char and word
                                    float spaceChar = pTokenBlock[iStackCount - 2].ToFloat();
                                    float spaceWord = pTokenBlock[iStackCount - 3].ToFloat();

                                    CommandList.Add(new GCommand(GCommandEnum.TextCharSpace, spaceChar));
                                    CommandList.Add(new GCommand(GCommandEnum.TextWordSpace, spaceWord));
                                    curTS.CharSpace = spaceChar;
                                    curTS.WordSpace = spaceWord;

                                    // Handle Show Text
                                    editOpCode = new ParseCommandItemTextEdit(this, m_oTextData,
                                        (int)OPConstant.Backslash,
                                        iStackCount, 3, pTokenBlock, curTS, curCTM, colorSpaceAttrFill,
                                        currentGState.LineWidth, colorSpaceAttrStroke);

                                    m_oParseCmdItemList.Add(editOpCode);
                                    CommandList.Add(new GCommand(GCommandEnum.ShowTextCommand, editOpCode));
                                    break;
                                }
                            // T* followed by a one-operand show-text, recorded under the T* and
                            // Backslash codes.
                            case (int)OPConstant.Quote:
                                {
                                    ParseCommandItemTextNewline pCmd =
                                        new ParseCommandItemTextNewline((int)OPConstant.TStar, iStackCount, 0,
                                            pTokenBlock, 0, curTS.Leading, curCTM, curTS.TM);
                                    m_oParseCmdItemList.Add(pCmd);
                                    if (editOpCode != null)
                                    {
                                        editOpCode.SetCommandNewLine(pCmd);
                                        editOpCode = null;
                                    }

                                    CommandList.Add(new GCommand(GCommandEnum.TextNewLineCommand, pCmd));
                                    curTS.TextNewLine(0, curTS.Leading);
                                    // Handle Show Text
                                    editOpCode = new ParseCommandItemTextEdit(this, m_oTextData, (int)OPConstant.Backslash,
                                        iStackCount, 1, pTokenBlock, curTS, curCTM, colorSpaceAttrFill,
                                        currentGState.LineWidth,
                                        colorSpaceAttrStroke);
                                    m_oParseCmdItemList.Add(editOpCode);
                                    CommandList.Add(new GCommand(GCommandEnum.ShowTextCommand, editOpCode));
                                    break;
                                }
                            // Show-text with one operand. The new item replaces any pending one
                            // without linking it, so only the newest item can be linked to a later
                            // positioning operator.
                            case (int)OPConstant.Backslash:
                                // Handle Show Text
                                editOpCode = new ParseCommandItemTextEdit(this, m_oTextData, (int)OPConstant.Backslash,
                                    iStackCount, 1, pTokenBlock, curTS, curCTM, colorSpaceAttrFill,
                                    currentGState.LineWidth,
                                    colorSpaceAttrStroke);
                                m_oParseCmdItemList.Add(editOpCode);
                                CommandList.Add(new GCommand(GCommandEnum.ShowTextCommand, editOpCode));
                                break;

                            case (int)OPConstant.SingleQuote:
                                // When no operand is stacked, nothing is added and the previous
                                // item stays pending.
                                if (iStackCount >= 1 && iStackCount <= pTokenBlock.Length)
                                {
                                    editOpCode = new ParseCommandItemTextEdit(this, m_oTextData,
                                        (int)OPConstant.SingleQuote, iStackCount, 1, pTokenBlock, curTS, curCTM,
                                        colorSpaceAttrFill, currentGState.LineWidth,
                                        colorSpaceAttrStroke);
                                    m_oParseCmdItemList.Add(editOpCode);
                                    CommandList.Add(new GCommand(GCommandEnum.ShowTextCommand, editOpCode));
                                }

                                break;

                            // d0 and d1 record glyph metrics with two and six operands; no state
                            // is tracked for them.
                            case (int)OPConstant.d0:
                                AddCmdItem((int)OPConstant.d0, iStackCount, 2, pTokenBlock);
                                break;

                            case (int)OPConstant.d1: //Type3 Font Glyph
                                AddCmdItem((int)OPConstant.d1, iStackCount, 6, pTokenBlock);
                                break;

                            // The operand is a resource name resolved through the document object
                            // into the current stroke space. Its Value labels later SC/SCN
                            // snapshots, and no color command is added until a color is set.
                            case (int)OPConstant.CS: //Set colorspace stroke
                                {
                                    AddCmdItem((int)OPConstant.CS, iStackCount, 1, pTokenBlock);

                                    PDFName pdfName = new PDFName(pTokenBlock[iStackCount - 1].ToString(), true);
                                    currentGState.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject,
                                        pdfName);
                                    sPatternAttrStroke = pdfName.Value;
                                    break;
                                }
                            // Same as CS, but for the fill space and the fill label.
                            case (int)OPConstant.cs: //Set colorspace Fill
                                {
                                    AddCmdItem((int)OPConstant.cs, iStackCount, 1, pTokenBlock);

                                    PDFName pdfName = new PDFName(pTokenBlock[iStackCount - 1].ToString(), true);
                                    currentGState.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject,
                                        pdfName);
                                    sPatternAttrFill = pdfName.Value;
                                    break;
                                }
                            case (int)OPConstant.SETCOLOR_STROKE:
                            case (int)OPConstant.SCN_STROKE:
                                {
                                    // SC and SCN take a variable number of operands, so every
                                    // stacked operand is passed as the item's operand count.
                                    AddCmdItem(block.ToIntBin4(), iStackCount, iStackCount, pTokenBlock); //blocksize

                                    currentGState.GSCloneType = GSCloneEnum.Full;
                                    AColorSpace cs = currentGState.CurrentStrokeColorSpace;
                                    int iCnt = cs.ComponentCount;
                                    float[] oColors = new float[iCnt];

                                    // Components are read from the top ComponentCount operands,
                                    // and the index is clamped to 0 when fewer were given. For
                                    // example, a DeviceRGB space with only two operands reads
                                    // [op0, op0, op1].
                                    for (int n = iCnt; n > 0; n--)
                                    {
                                        int ind = iStackCount - n;
                                        if (ind < 0)
                                        {
                                            ind = 0;
                                        }

                                        oColors[(iCnt - n)] = pTokenBlock[ind].ToFloat();
                                    }

                                    // The parsed color becomes both the ARGB value of the new
                                    // stroke snapshot and the StrokeColor command.
                                    var color = cs.ParseColor(oColors);
                                    colorSpaceAttrStroke = new ColorSpaceEdit(sPatternAttrStroke, oColors,
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.StrokeColor, color));
                                }
                                break;
                            case (int)OPConstant.SETCOLOR_FILL:
                            case (int)OPConstant.SCN_FILL:
                                {
                                    AddCmdItem(block.ToIntBin4(), iStackCount, iStackCount, pTokenBlock); //blocksize

                                    currentGState.GSCloneType = GSCloneEnum.Full;
                                    AColorSpace cs = currentGState.CurrentFillColorSpace;

                                    // For a Pattern fill space the top operand is the pattern
                                    // name. An uncolored tiling pattern, PaintType 2, also takes
                                    // color components below the name, counted in the base space,
                                    // or in the pattern space itself when it has no base. For
                                    // example, a base DeviceRGB with 0.1 0.2 0.3 /P1 and
                                    // iStackCount 4 reads indexes 0, 1 and 2.
                                    if (cs is CSPattern)
                                    {
                                        CSPattern ccs = cs as CSPattern;
                                        PDFName iPatTex = new PDFName(pTokenBlock[iStackCount - 1].ToString(), true);
                                        ccs.SetPattern(m_oDocObject, iPatTex, true, null);

                                        if (ccs.Pattern is PatternTiling &&
                                            (ccs.Pattern as PatternTiling).PaintType == 2)
                                        {
                                            var useCS = ccs.BaseColorSpace ?? cs;
                                            float[] tColor = new float[useCS.ComponentCount];

                                            for (int n = tColor.Length; n > 0; n--)
                                            {
                                                tColor[tColor.Length-n] = pTokenBlock[iStackCount - n - 1].ToFloat();
                                            }

                                            ccs.SetFillColor(tColor, useCS);
                                        }
                                        // Build runs after the pattern and any tint are set. This
                                        // path adds no FillColor command, and the snapshot records
                                        // only the pattern name.
                                        ccs.Build(null);
                                        colorSpaceAttrFill = new ColorSpacePatternEdit(iPatTex.Value);
                                    }
                                    else
                                    {
                                        // Non-pattern fill uses the same clamped reading as the
                                        // stroke case and labels the snapshot with the last cs
                                        // name.
                                        int iCnt = cs.ComponentCount;
                                        float[] oColors = new float[iCnt];

                                        for (int n = iCnt; n > 0; n--)
                                        {
                                            int ind = iStackCount - n;
                                            if (ind < 0)
                                            {
                                                ind = 0;
                                            }

                                            oColors[(iCnt - n)] = pTokenBlock[ind].ToFloat();
                                        }
                                        
                                        var color = cs.ParseColor(oColors);
                                        colorSpaceAttrFill = new ColorSpaceEdit(sPatternAttrFill, oColors,
                                            color.ToArgb());
                                        CommandList.Add(new GCommand(GCommandEnum.FillColor, color));
                                    }
                                }
                                break;
                            // Each device color operator carries its own space. The current stroke
                            // space is replaced with DeviceGray and the snapshot is named
                            // DeviceGray, whatever CS set earlier; sPatternAttrStroke is not
                            // changed.
                            case (int)OPConstant.G: //Stroke colorspace gray
                                {
                                    AddCmdItem((int)OPConstant.G, iStackCount, 1, pTokenBlock);

                                    AColorSpace cs = factory.CreateDeviceGray();
                                    currentGState.CurrentStrokeColorSpace = cs;

                                    float gray = pTokenBlock[iStackCount - 1].ToFloat();
                                    var color = currentGState.CurrentStrokeColorSpace.ParseColor(new float[] { gray });
                                    colorSpaceAttrStroke = new ColorSpaceEdit("DeviceGray", new float[] { gray },
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.StrokeColor, color));
                                }
                                break;
                            // Fill counterpart of G: the fill space becomes DeviceGray and the
                            // snapshot is named DeviceGray.
                            case (int)OPConstant.g: //Fill colorspace gray
                                {
                                    AddCmdItem((int)OPConstant.g, iStackCount, 1, pTokenBlock);

                                    AColorSpace cs = factory.CreateDeviceGray();
                                    currentGState.CurrentFillColorSpace = cs;

                                    float gray = pTokenBlock[iStackCount - 1].ToFloat();
                                    var color = currentGState.CurrentFillColorSpace.ParseColor(new float[] { gray });
                                    colorSpaceAttrFill = new ColorSpaceEdit("DeviceGray", new float[] { gray },
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.FillColor, color));
                                }
                                break;
                            // The three operands are read bottom to top as r, g and b, and the
                            // stroke space becomes DeviceRGB.
                            case (int)OPConstant.RG: //Stroke Colorspace RGB
                                {
                                    AddCmdItem((int)OPConstant.RG, iStackCount, 3, pTokenBlock);

                                    AColorSpace cs = factory.CreateDeviceRGB();
                                    currentGState.CurrentStrokeColorSpace = cs;

                                    float r = pTokenBlock[iStackCount - 3].ToFloat();
                                    float g = pTokenBlock[iStackCount - 2].ToFloat();
                                    float b = pTokenBlock[iStackCount - 1].ToFloat();
                                    var color = currentGState.CurrentStrokeColorSpace.ParseColor(new float[] { r, g, b });
                                    colorSpaceAttrStroke = new ColorSpaceEdit("DeviceRGB", new float[] { r, g, b },
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.StrokeColor, color));

                                }
                                break;
                            // Fill counterpart of RG: the fill space becomes DeviceRGB.
                            case (int)OPConstant.rg: //Fill Colorspace RGB
                                {
                                    AddCmdItem((int)OPConstant.rg, iStackCount, 3, pTokenBlock);

                                    AColorSpace cs = factory.CreateDeviceRGB();
                                    currentGState.CurrentFillColorSpace = cs;

                                    float r = pTokenBlock[iStackCount - 3].ToFloat();
                                    float g = pTokenBlock[iStackCount - 2].ToFloat();
                                    float b = pTokenBlock[iStackCount - 1].ToFloat();
                                    var color = currentGState.CurrentFillColorSpace.ParseColor(new float[] { r, g, b });
                                    colorSpaceAttrFill = new ColorSpaceEdit("DeviceRGB", new float[] { r, g, b },
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.FillColor, color));
                                }
                                break;
                            // The four operands are read bottom to top as c, m, y and k, and the
                            // stroke space becomes DeviceCMYK.
                            case (int)OPConstant.K: //Stroke Colorspace CMYK
                                {
                                    AddCmdItem((int)OPConstant.K, iStackCount, 4, pTokenBlock);
                                    AColorSpace cs = factory.CreateDeviceCMYK();
                                    currentGState.CurrentStrokeColorSpace = cs;

                                    float c = pTokenBlock[iStackCount - 4].ToFloat();
                                    float m = pTokenBlock[iStackCount - 3].ToFloat();
                                    float y = pTokenBlock[iStackCount - 2].ToFloat();
                                    float k = pTokenBlock[iStackCount - 1].ToFloat();
                                    var color =
                                        currentGState.CurrentStrokeColorSpace.ParseColor(new float[] { c, m, y, k });
                                    colorSpaceAttrStroke = new ColorSpaceEdit("DeviceCMYK", new float[] { c, m, y, k },
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.StrokeColor, color));
                                }
                                break;
                            // Fill counterpart of K: the fill space becomes DeviceCMYK.
                            case (int)OPConstant.k: //Fill Colorspace CMYK
                                {
                                    AddCmdItem((int)OPConstant.k, iStackCount, 4, pTokenBlock);

                                    AColorSpace cs = factory.CreateDeviceCMYK();
                                    currentGState.CurrentFillColorSpace = cs;

                                    float c = pTokenBlock[iStackCount - 4].ToFloat();
                                    float m = pTokenBlock[iStackCount - 3].ToFloat();
                                    float y = pTokenBlock[iStackCount - 2].ToFloat();
                                    float k = pTokenBlock[iStackCount - 1].ToFloat();
                                    var color =
                                        currentGState.CurrentFillColorSpace.ParseColor(new float[] { c, m, y, k });
                                    colorSpaceAttrFill = new ColorSpaceEdit("DeviceCMYK", new float[] { c, m, y, k },
                                        color.ToArgb());
                                    CommandList.Add(new GCommand(GCommandEnum.FillColor, color));
                                }
                                break;

                            // The shading name is recorded as a parse item only; no drawing
                            // command is added.
                            case (int)OPConstant.sh: //Shading
                                AddCmdItem((int)OPConstant.sh, iStackCount, 1, pTokenBlock);
                                break;

                            // The inline image data is read from the stream itself by
                            // GetInlineImage and recorded with an identity matrix; no drawing
                            // command is added for it.
                            case (int)OPConstant.BI: //InLine Clean
                                var iImage = new ParseCommandItemInLine(m_oContentStream.GetInlineImage(),
                                    BBMatrix.Identity, null);
                                m_oParseCmdItemList.Add(iImage);
                                break;

                            case (int)OPConstant.Do:
                                {
                                    PDFName pPDFName = new PDFName(pTokenBlock[iStackCount - 1].ToString(), true);
                                    // Resolved by name in the XObject resources; an entry that is
                                    // not a stream is only reported.
                                    PDFObject pPDFEntry = m_oDocObject.GetResource(ResourceType.XObject.ToString(), pPDFName.Value);
                                    // call subentry to parse


                                    if (pPDFEntry is PDFStream)
                                    {
                                        PDFStream pPDFStream = pPDFEntry as PDFStream;
                                        // A stream without a Subtype name makes this line throw;
                                        // the per-operator catch reports it and clears the
                                        // operands.
                                        string sSubType = (pPDFStream["Subtype"] as PDFName).Value;

                                        switch (sSubType)
                                        {
                                            case "Image":
                                                {
                                                    // Image XObjects are recorded as a parse item only.
                                                    AddCmdItem((int)OPConstant.Do, iStackCount, 1, pTokenBlock);
                                                    break;
                                                }
                                            case "Form":
                                                {
                                                    // A form already on the current path, this stream or
                                                    // any parent, is skipped with a debug message, which
                                                    // stops endless recursion through forms that refer
                                                    // to themselves.
                                                    if (m_oParentFormPtrs.Contains(pPDFStream.PDFXRefPtr))
                                                    {
                                                        PDFUtil.Report.Debug(
                                                            nameof(PDFContentCleanseEditText) + ".ParseCleanseData",
                                                            "XObject reference loop found");
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // The pending text item is dropped, so positioning
                                                        // after the form never links to text shown before
                                                        // it. The graphics state, CTM and text state are
                                                        // saved around the child parse.
                                                        editOpCode = null;
                                                        gsStack.Push(currentGState);
                                                        currentGState.GSCloneType = GSCloneEnum.Full;
                                                        ctmStack.Push(curCTM.Clone());
                                                        tsStack.Push(curTS.Clone());
                                                        pPDFStream.TrimToLength(m_oDoc, false);
                                                        FormObject pFormObject = new FormObject(m_oDocObject, pPDFStream);
                                                        // Both BBox caches start with the form's current
                                                        // box, keyed by the FormObject. CleanseData later
                                                        // writes the BBoxCacheNew value back into the form
                                                        // dictionary.
                                                        m_oTextData.BBoxCacheOld[pFormObject] = pFormObject.BBox;
                                                        m_oTextData.BBoxCacheNew[pFormObject] = pFormObject.BBox;
                                                        PDFContentCleanseBase formCleanse =
                                                            GetFormCleanse(pFormObject);

                                                        if (formCleanse != null)
                                                        {
                                                            // The child parses right away with the current CTM
                                                            // and a user unit of 1, before the parent reads its
                                                            // next token.
                                                            formCleanse.RunProcessBeginForm(pFormObject, curCTM, 1);
                                                        }

                                                        // The child's content, its own command list wrapped
                                                        // in PushGS and PopGS, is drawn as a single command.
                                                        // The cleanser object itself is added only when it
                                                        // is not of this class.
                                                        PDFContent tContent =
                                                            (formCleanse as PDFContentCleanseEditText)?.m_oContent;
                                                        if (tContent != null)
                                                        {
                                                            CommandList.Add(new GCommand(GCommandEnum.PageContentDraw,
                                                                tContent));
                                                        }
                                                        else
                                                        {
                                                            CommandList.Add(new GCommand(GCommandEnum.PageContentDraw,
                                                                formCleanse));
                                                        }

                                                        // The form item holds the name operand, the CTM and
                                                        // the child cleanser, which CleanseData uses to
                                                        // recurse into the form.
                                                        ParseCommandItemFormObject pItem =
                                                            new ParseCommandItemFormObject(pTokenBlock[iStackCount - 1],
                                                                curCTM, formCleanse, true);

                                                        m_oParseCmdItemList.Add(pItem);
                                                        // Restores the state saved before the child parse;
                                                        // curCTM returns to the clone taken before the form
                                                        // ran.
                                                        if (gsStack.Count > 0)
                                                        {
                                                            currentGState = gsStack.Pop();
                                                            curTS = tsStack.Pop();
                                                            curCTM = ctmStack.Pop();
                                                        }
                                                    }
                                                    break;
                                                }
                                            default:
                                                {
                                                    // Other XObject subtypes are only reported, and
                                                    // their name operand is discarded.
                                                    PDFUtil.Report.Msg("XObject//Found", "Found : " + sSubType + "");
                                                    break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                    }
                                    break;
                                }
                            // Marked content and compatibility operators are recorded with their
                            // operand counts and change no tracked state.
                            case (int)OPConstant.MP: //Internals
                                AddCmdItem((int)OPConstant.MP, iStackCount, 1, pTokenBlock);
                                break;

                            case (int)OPConstant.DP: //Internals
                                AddCmdItem((int)OPConstant.DP, iStackCount, 2, pTokenBlock);
                                break;

                            case (int)OPConstant.BMC: //Internals
                                AddCmdItem((int)OPConstant.BMC, iStackCount, 1, pTokenBlock);
                                break;

                            case (int)OPConstant.BDC: //Internals
                                AddCmdItem((int)OPConstant.BDC, iStackCount, 2, pTokenBlock);
                                break;

                            case (int)OPConstant.EMC: //Internals
                                AddCmdItem((int)OPConstant.EMC);
                                break;

                            case (int)OPConstant.BX: //Compatibility
                                AddCmdItem((int)OPConstant.BX);
                                break;

                            case (int)OPConstant.EX: //Compatibility
                                AddCmdItem((int)OPConstant.EX);
                                break;

                            // Short tokens that match no operator are treated as operands, for
                            // example 0, 12 or /F1. continue skips both the operand reset and
                            // parseCount.
                            default:
                                if (iStackCount < pTokenBlock.Length)
                                {
                                    pTokenBlock[iStackCount++] = block;
                                }
                                continue;
                        }

                        // Every handled operator consumes the buffer, even one that ignores its
                        // operands.
                        iStackCount = 0;
                    }
                    catch (Exception oE)
                    {
                        // A failing operator is reported, its operands are discarded, and parsing
                        // continues with the next token, so one bad operator does not stop the
                        // stream.
                        iStackCount = 0;
                        PDFUtil.Report.Err(oE);
                    }

                    parseCount++;
                }
            }
            finally
            {
                if (gsStack != null)
                {
                    // Records how many q levels, plus any unfinished form saves, were still open
                    // when the loop ended.
                    m_iStackCount = gsStack.Count;
                }

                m_oContentStream.DataStreamRelease();
                pTokenBlock = null;
                currentGState = null;
                gsStack = null;
                // Leaves the form path as it was before this stream, so the parent's loop check
                // sees only its own ancestors.
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }

            return true;
        }

        /// <summary>
        /// Works in two passes over the parse items. The first pass gathers, per font item, the
        /// characters that every text edit item needs, and cleanses each form item. The second pass
        /// runs only after all character sets are known and calls Edit on each text item, with both
        /// maps shared across all of them.
        /// </summary>
        protected internal override bool CleanseData()
        {
            var fontItemMap = new Dictionary<AFontItem, PDFFontItem>();
            var fontItemCharsetMap = new Dictionary<AFontItem, HashSet<char>>();
            var sortedList = new List<ParseCommandItemTextEdit>();

            int commandItemCount = m_oParseCmdItemList.Count;

            // Run Parse Command Items
            for (int index = 0; index < commandItemCount; index++)
            {
                var commandItem = m_oParseCmdItemList[index];

                if (commandItem as ParseCommandItemTextEdit != null)
                {
                    var pCommand = commandItem as ParseCommandItemTextEdit;
                    // Only collects characters; nothing is edited until every item, including
                    // those in later forms of this stream, has added its characters.
                    pCommand.GatherCharsets(fontItemCharsetMap);
                    sortedList.Add(pCommand);
                    continue;
                }

                if (commandItem as ParseCommandItemFormObject != null)
                {
                    var pCmdForm = commandItem as ParseCommandItemFormObject;

                    // The child form is cleansed first, depth first. If BBoxCacheNew then holds an
                    // entry for the form, the form dictionary is opened for editing and its BBox
                    // is replaced with that box, which is the original box if nothing changed it.
                    pCmdForm.CleanseData();
                    var formObj = pCmdForm.FormObject;
                    if (formObj != null &&
                        m_oTextData.BBoxCacheNew.TryGetValue(formObj, out BBRectangleF newBox))
                    {
                        m_oDoc.Edit(formObj.PDFDict.PDFXRefPtr);
                        formObj.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(newBox);
                    }
                    continue;
                }
            }

            // Edit
            foreach (var textCommand in sortedList)
            {
                // Items are edited in stream order, all sharing fontItemMap and the completed
                // character-set map.
                textCommand.Edit(fontItemMap, fontItemCharsetMap);
            }

            // The graphics-state correction and the optional-content step run only after every
            // text edit.
            CleanseDataGSCorrection();

            CleanseDataOptionalContent();
            
            // Always true; failures surface as exceptions that RunProcess catches.
            return true;
        }
        #endregion

        #region Draw

        /// <summary>
        /// Replays the command list built during parsing, including the content of nested forms,
        /// onto the given graphics. Either the caller's token or CancelAll stops the draw, and the
        /// linked source is disposed when it returns.
        /// </summary>
        public bool Draw(APDFGraphics apdfGraphics, BBRectangleF pRectangle, CancellationToken cancel,
            int pProgressID, DrawParams drawParams)
        {
            using (var linkedCancelSource = CancellationTokenSource.CreateLinkedTokenSource(_activeDrawCancellationSource.Token, cancel))
            {
                // The progress id is turned into a reporter for this page that observes the same
                // linked token.
                var progress = DocumentProgressReporter.MigrateFromProgressID(m_oPage, pProgressID,
                    linkedCancelSource.Token);
                return m_oContent.Draw(apdfGraphics, pRectangle, linkedCancelSource.Token, progress, drawParams, null);
            }
        }
        #endregion
    }
}
