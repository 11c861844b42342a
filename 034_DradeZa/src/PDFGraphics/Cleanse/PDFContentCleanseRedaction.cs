/*
 * Redacts a PDF content stream in two passes. ParseCleanseData reads the stream token by token and
 * tracks the graphics, text, clip and matrix state across q/Q. It turns each operator into a
 * ParseCommandItem in m_oParseCmdItemList, and paths, text, images, shadings and forms carry the
 * current matrix and a hit tester built from the redaction marks. Form XObjects go to child
 * instances of this class, which share the marks, options, clip rectangle and parent-form set.
 * CleanseData ends those children, asks each eligible shape or form to redact itself, spreads
 * drops from clip paths through their q/Q scope, and then runs the base cleanup passes.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Supplies the parse step, the cleanse step and the form-child factory on top of
    /// PDFContentCleanseBase. The redaction marks, options, clip rectangle and user unit are fixed
    /// at construction and handed unchanged to every form child.
    /// </summary>
    internal class PDFContentCleanseRedaction : PDFContentCleanseBase
    {
        /// <summary>
        /// redaction marks list
        /// </summary>
        private List<RedactItem> m_oRedactItems;

        //
        // Redaction Options
        //
        private RedactionOptions m_oRedactionOptions;

        /// <summary>
        /// visible clip rectangle. No redaction needed outside this region
        /// </summary>
        protected BBRectangleF m_oClipRect;
        /// <summary>
        /// Scales the starting matrix in ParseCleanseData and is divided out again from cm
        /// translations and from the matrix given to form children. It must not be zero, because
        /// those float divisions would then give infinite or NaN values.
        /// </summary>
        protected float m_fUserUnit;
        /// <summary>
        /// Passed to each ParseCommandItemImage built for a Do image. It stays false unless
        /// OnlySetImageIfSmaller is called before parsing.
        /// </summary>
        private bool m_bOnlySetImageIfSmaller;

        /// <summary> 
        /// Clean all tokens
        /// </summary> 
        /// <param name="pProgressID">Progress ID</param>
        internal PDFContentCleanseRedaction(DocObject pDocObject,
            List<PDFStream> pPDFStreamList,
            List<RedactItem> pRedactRectangles, RedactionOptions pRedactionOptions, BBRectangleF pClipRect,  float pUserUnit, 
            int pProgressID,
            HashSet<PDFXRefPtr> pParentFormPtrs = null) 
            : base(pDocObject,pPDFStreamList,  BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            // The base receives an empty clip rectangle, so the clip used for redaction exists
            // only in m_oClipRect. The redaction list is kept by reference, so this instance and
            // its form children all work on the same list object.
            m_oRedactItems = pRedactRectangles;
            m_oRedactionOptions = pRedactionOptions;
            m_oClipRect = pClipRect;
            m_fUserUnit = pUserUnit;
            // Only OnlySetImageIfSmaller changes this flag after construction.
            m_bOnlySetImageIfSmaller = false;
        }

        /// <summary>
        /// Sets the Image redaction to only set it if the new image is smaller than the old one, and leave it otherwise
        /// </summary>
        /// <param name="pEnable"></param>
        public void OnlySetImageIfSmaller(bool pEnable)
        {
            // Takes effect only if called before ParseCleanseData, because the flag is read as
            // each image item is created.
            m_bOnlySetImageIfSmaller = pEnable;
        }

        /// <summary>
        /// Returns a new instance of this class used to cleanse the FormObject
        /// </summary>
        /// <param name="formObject">The FormObject to get this classes instance for</param>
        /// <returns></returns>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The child gets this instance's redaction list, options, clip rectangle, user unit,
            // progress ID and parent-form set, so the Do loop check covers the whole chain of
            // nested forms. Because it is built through the constructor, its image-size flag
            // starts false instead of copying this instance's value.
            PDFContentCleanseRedaction redactionCleanse = new PDFContentCleanseRedaction(
                formObject,
                formObject.StreamList,
                m_oRedactItems,  m_oRedactionOptions, m_oClipRect,  m_fUserUnit, m_iProgressID, m_oParentFormPtrs);
            // Gives the child this instance's resource pointer manager, so parent and children
            // work with one manager.
            redactionCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return redactionCleanse;
        }

        /// <summary>
        /// Resets the three resource counters with true before the base run and with false after
        /// it, so all of base.RunProcess happens between the two resets. An exception from
        /// base.RunProcess skips the second set of resets.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            ParseCommandItemImage.ResetResourceCounter(true);
            ParseCommandItemFormObject.ResetResourceCounter(true);
            ParseCommandItemTextFont.ResetResourceCounter(true);
            var result = base.RunProcess(pDoUnload);
            // CleanseData ORs the RunProcessEnd results of the child forms into
            // m_bRequiresPageReload. When the flag is set, the document is marked as redacted.
            if (m_bRequiresPageReload)
            {
                m_oDoc.Redacted = true;
            }
            ParseCommandItemImage.ResetResourceCounter(false);
            ParseCommandItemFormObject.ResetResourceCounter(false);
            ParseCommandItemTextFont.ResetResourceCounter(false);
            return result;
        }

        /// <summary>
        /// Returns false when there is no data stream, when it fails to load, or when cancellation
        /// is seen, and true once parsing ends. Null default colour spaces fall back to DeviceGray.
        /// Each operator consumes the operands gathered since the previous operator.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            if (!m_oContentStream.HasDataStream())
                return false;
            if (!m_oContentStream.DataStreamLoad(_cancellationToken))
                return false;

            // Grows only after a token was handled as an operator (see the end of the loop), and
            // it paces the progress reports.
            int iCount = 0;

            // Setup our color mode
            IColorspaceFactory clrfact = PDFFactory.Internal.GetColorSpaceFactory();

            // Create the state machines

            BuildGraphicsStates gsc = new BuildGraphicsStates(null,
                pDefaultStrockCS != null ? pDefaultStrockCS : clrfact.CreateDeviceGray(),
                pDefaultFillCS != null ? pDefaultFillCS : clrfact.CreateDeviceGray());

            // The state stacks move in step: q pushes one entry on the graphics-state, clip,
            // text-state and matrix stacks, and Q pops them together.
            Stack<BuildGraphicsStates> gscStack = new Stack<BuildGraphicsStates>(32);
            Stack <PDFTextState> tstateStack = null;
            // The first text state is pushed before any q, so tstateStack always holds one more
            // entry than gscStack. Q pops only while gscStack is non-empty, so that base entry is
            // never removed.
            PDFTextState tstate = new PDFTextState();
            tstateStack = new Stack<PDFTextState>(64);
            tstateStack.Push(tstate);
            // One builder collects m, l, c, v, y, h and re. Each painting or clipping operator
            // turns the pending construction into a PDFPath.
            PDFPathBuilder pBuilder = new PDFPathBuilder();
            // Starts as an empty clip path. It is replaced by a W or W* that built at least one
            // command, restored on Q, and it is the path passed on to shading fills.
            PDFPath clipPath = pBuilder.CreateFillAlternate();
            Stack<PDFPath> clipStack = new Stack<PDFPath>(64);
            // One text data object is shared by every text item created from this stream.
            PDFTextData oTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);
            // ptLast holds the end point of the latest path segment. Lineto compares its new point
            // against it.
            var ptCurrent = BBPointF.Empty;
            var ptLast = BBPointF.Empty;

            // Setup matrix stuff
            Stack<BBMatrix> matrixStack = new Stack<BBMatrix>(64);
            // The tracked matrix starts from m_oCurrentMatrix scaled by the user unit. For
            // example, if m_oCurrentMatrix is the identity and the user unit is 2, content point
            // (10, 10) maps to (20, 20) before any cm.
            BBMatrix currentMatrix = m_oCurrentMatrix;
            currentMatrix.Scale(m_fUserUnit, m_fUserUnit);

            #region Parse Data

            // Holds the item recorded for each q, so the matching Q can mark that item droppable.
            Stack<ParseCommandItem> cmdStack = new Stack<ParseCommandItem>(64);
            ParseCommandItem cmdItem;
            int iTokenCount = 0;
            // A fixed-size operand array reused for every operator. PushOperand keeps only the
            // newest operands when it is full.
            PDFBlockStream[] tokenArray = PDFContentStream.BuildBlockDataArray();

            // Cancelling before parsing starts releases the loaded stream and returns false.
            if (m_bCancelParseUser)
            {
                m_oContentStream.DataStreamRelease();
                return false;
            }

            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseData");

                // This object is added to the parent-form set before parsing, so a Do that leads
                // back to it, directly or through nested forms, is recognised. The finally block
                // removes it again.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);

                // Progress is measured in stream bytes: it is set up with the stream length and
                // updated with the current position.
                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);
                int iBTCount = 0;

                // Builds the hit region. With a clip rectangle, an infinite region XORed with that
                // rectangle leaves only the area outside it. Without one, the region starts empty.
                // Each redaction mark is then unioned in with the identity matrix, so the tester
                // covers the area outside the visible rectangle plus every mark.
                if (!m_oClipRect.IsEmpty)
                {
                    m_oHitTester = WinHitTestFactory.CreateInfinite();
                    m_oHitTester.Xor(m_oClipRect);
                }
                else
                {
                    m_oHitTester = WinHitTestFactory.CreateEmpty();
                } 
                if (m_oRedactItems != null)
                {
                    foreach (RedactItem oRedactItem in m_oRedactItems)
                    {
                        oRedactItem.Union(m_oHitTester, BBMatrix.Identity, false);
                    }
                }    
                // Holds the path produced by the latest painting or clip operator.
                PDFPath pdfPathBuilt = null;

                while (true)
                {
                    // iCount grows only after operators, so while it sits on a multiple of 100,
                    // every operand token read in that stretch triggers another progress report.
                    if (iCount % 100 == 0)
                    {
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                    }
                    // The loop ends when m_bParseComplete is set, on cancellation, or when an
                    // exception escapes GetToken. The finally block runs in all three cases.
                    if (m_bParseComplete)
                    {
                        break;
                    }
                    // Check for cancel

                    if (m_bCancelParseUser)
                        return false;

                    // A null or empty token is skipped without touching the operands or iCount.
                    PDFBlockStream token = GetToken();
                    if (token == null)
                        continue;

                    int iTokenSize = token.Count;

                    if (iTokenSize == 0)
                        continue;

                    // The operators matched below are at most three characters long, so any longer
                    // token is stored as an operand and skips the switch.
                    if(iTokenSize>3)
                    {
                        iTokenCount = PushOperand(tokenArray, iTokenCount, token);
                        continue;
                    }
                    try
                    {
                        // The token is packed into an integer and matched against the Bin values
                        // of the operator constants. Operands are read backwards, starting at
                        // iTokenCount - 1, the last one pushed.
                        switch (token.ToIntBin4())
                        {
                            // Setting Graphics states. (Save reuse and nulling)

                            case CleanseConstants.cmdw.Bin: // Line width
                                // AddCmdItem records the operator together with the given number
                                // of trailing operands. The line width is also copied into the
                                // tracked graphics state.
                                AddCmdItem(CleanseConstants.cmdw.Bin, iTokenCount, 1, tokenArray);
                                gsc.SetLineWidth(tokenArray[iTokenCount - 1].ToFloat());
                                break;

                            case CleanseConstants.cmdJ.Bin:  // Line Cap
                                AddCmdItem(CleanseConstants.cmdJ.Bin, iTokenCount, 1, tokenArray);
                                gsc.SetLineCap(tokenArray[iTokenCount - 1].ToInt());
                                break;

                            case CleanseConstants.cmdj.Bin:  // Line Join
                                AddCmdItem(CleanseConstants.cmdj.Bin, iTokenCount, 1, tokenArray);
                                gsc.SetLineJoin(tokenArray[iTokenCount - 1].ToInt());
                                break;

                            case CleanseConstants.cmdM.Bin: // Miter limit
                                AddCmdItem(CleanseConstants.cmdM.Bin, iTokenCount, 1, tokenArray);
                                gsc.SetMiterLimit(tokenArray[iTokenCount - 1].ToFloat());
                                break;

                            case CleanseConstants.cmdd.Bin: // Dash pattern
                                // The dash operands (array and phase) are recorded but not
                                // tracked. The graphics state is only marked with clone type Full.
                                gsc.GSCloneType = GSCloneEnum.Full;
                                AddCmdItem(CleanseConstants.cmdd.Bin, iTokenCount, 2, tokenArray);
                                break;

                            // Recorded with its single operand, and the state is marked Full.
                            case 29289: // ri, rendering intent
                                gsc.GSCloneType = GSCloneEnum.Full;
                                AddCmdItem(29289, iTokenCount, 1, tokenArray);
                                break;

                            // Recorded with its operand only, and no tracked state changes.
                            case CleanseConstants.cmdi.Bin:
                                AddCmdItem(CleanseConstants.cmdi.Bin, iTokenCount, 1, tokenArray);
                                break;

                            // Looks up the ExtGState dictionary by the trimmed resource name. The
                            // LW, LC, LJ and ML keys are applied to gsc the same way as their
                            // operators. D, Font, BM, CA and ca mark the state Full, and all other
                            // keys are ignored.
                            case CleanseConstants.cmdgs.Bin: // Extended graphic state
                                AddCmdItem(CleanseConstants.cmdgs.Bin, iTokenCount, 1, tokenArray);
                                gsc.GSCloneType = GSCloneEnum.Full;
                                bool checkOP = false;
                                PDFName pdfGSExtRef = new PDFName(tokenArray[iTokenCount - 1].ToString(), true); // remove leading/trailing white space
                                PDFDictionary gsExtDict;
                                // If the resource is missing or is not a dictionary, gsExtDict is
                                // null and the key loop throws. The catch below then logs the
                                // error and clears the operands, while the gs item already
                                // recorded stays in the list.
                                gsExtDict = m_oDoc.GetXRefItem(m_oDocObject.GetResource(CleanseConstants.resource_ExtGState, pdfGSExtRef.Value)) as PDFDictionary;

                                foreach (string sKey in gsExtDict.GetKeys())
                                {
                                    PDFObject obj = gsExtDict[sKey];
                                    if (obj == null)
                                        continue;


                                    switch (sKey)
                                    {
                                        case "LW":
                                            gsc.SetLineWidth(((obj as PDFNumber).ValueFloat));
                                            continue;

                                        case "LC":
                                            gsc.SetLineCap(((obj as PDFNumber).ValueInt));
                                            continue;

                                        case "LJ":
                                            gsc.SetLineJoin(((obj as PDFNumber).ValueInt));
                                            continue;

                                        case "ML":
                                            gsc.SetMiterLimit(((obj as PDFNumber).ValueFloat));
                                            continue;

                                        case "D":  // Dash pattern
                                            gsc.GSCloneType = GSCloneEnum.Full;
                                            continue;

                                        case "OP":
                                        case "op":
                                        case "OPM":
                                            // checkOP makes the overprint keys be examined once
                                            // per gs, even when more than one of OP, op and OPM is
                                            // present.
                                            if (checkOP)
                                                continue;

                                            checkOP = true;
                                            bool fpMode = (gsExtDict["OP"] is PDFBool strOPBool) && strOPBool.Value;
                                            _ = (gsExtDict["op"] is PDFBool fillOPBool) && fillOPBool.Value;
                                            if ((gsExtDict["OPM"] is PDFNumber opmVal))
                                            {
                                                var opmMode = opmVal.ValueInt;
                                            }
                                            continue;

                                        // A Font entry is only reported and marks the state Full.
                                        // The font it names is not loaded into tstate.
                                        case "Font":
                                            gsc.GSCloneType = GSCloneEnum.Full;
                                            PDFUtil.Report.Msg("Reactor\\GraphicsState", "Found Font Entry");
                                            continue;


                                        case "BM": // blend mode
                                        case "CA": // Stroke alpha
                                            gsc.GSCloneType = GSCloneEnum.Full;
                                            continue;

                                        case "ca": // Non Stroke alpha
                                            gsc.GSCloneType = GSCloneEnum.Full;
                                            continue;


                                        default: // Ignore the rest of the keys
                                            continue;

                                    }

                                }

                                break;


                            // Graphics States
                            case CleanseConstants.cmdq.Bin: // Push graphics states on the stack
                                // The recorded q item goes on cmdStack. The current state is
                                // pushed and gsc is replaced by a clone, so later changes leave
                                // the saved state alone. The clip path can be pushed without
                                // copying, because W and W* assign a new path instead of changing
                                // the current one.
                                cmdStack.Push(AddCmdItem(CleanseConstants.cmdq.Bin));
                                gscStack.Push(gsc);
                                gsc = gsc.Clone();
                                clipStack.Push(clipPath);
                                tstateStack.Push(tstate.Clone());
                                matrixStack.Push(currentMatrix.Clone());
                                break;

                            case CleanseConstants.cmdQ.Bin: // Pop graphics states off the stack
                                // A Q with no saved state is ignored. Otherwise PreparePOP
                                // decides, given whether a text object is open, if the q/Q pair
                                // can be dropped. If so, the matching q item is marked droppable
                                // and no Q is recorded. If not, a Q item is recorded. Either way,
                                // every saved state is restored.
                                if (gscStack.Count > 0)
                                {
                                    cmdItem = cmdStack.Pop();
                                    if (gsc.PreparePOP(iBTCount > 0))
                                    {
                                        cmdItem.Droppable = true;
                                    }
                                    else
                                    {
                                        AddCmdItem(CleanseConstants.cmdQ.Bin); // Add Restore if commands passed through
                                    }
                                    gsc = gscStack.Pop();
                                    if (clipStack.Count > 0)
                                        clipPath = clipStack.Pop();
                                    tstate = tstateStack.Pop();
                                    currentMatrix = matrixStack.Pop();
                                }
                                break;

                            // Only the tracking matrix uses the divided translation, while the
                            // recorded cm item keeps the stream's operands. For example, with user
                            // unit 2, the operands e = 100 and f = 50 enter the prepended matrix
                            // as 50 and 25. The state is marked with clone type Matrix.
                            case CleanseConstants.cmdcm.Bin: // concat matrix
                                {
                                    gsc.GSCloneType = GSCloneEnum.Matrix;
                                    float fMatrix5 = tokenArray[iTokenCount - 1].ToFloat() / (float)m_fUserUnit;
                                    float fMatrix4 = tokenArray[iTokenCount - 2].ToFloat() / (float)m_fUserUnit;
                                    float fMatrix3 = tokenArray[iTokenCount - 3].ToFloat();
                                    float fMatrix2 = tokenArray[iTokenCount - 4].ToFloat();
                                    float fMatrix1 = tokenArray[iTokenCount - 5].ToFloat();
                                    float fMatrix0 = tokenArray[iTokenCount - 6].ToFloat();

                                    var matrix = new BBMatrix(fMatrix0, fMatrix1, fMatrix2, fMatrix3, fMatrix4, fMatrix5);                                    
                                    currentMatrix.MultiplyPrepend(matrix);

                                    AddCmdItem(CleanseConstants.cmdcm.Bin, iTokenCount, 6, tokenArray);
                                    break;
                                }


                            // Starts a subpath at (x, y), and that point becomes ptLast for the
                            // next lineto check.
                            case CleanseConstants.cmdm.Bin: //moveto
                                {
                                    AddSubCmdItem(CleanseConstants.cmdm.Bin, iTokenCount, 2, tokenArray);
                                    float fPosY1 = tokenArray[iTokenCount - 1].ToFloat();
                                    float fPosX1 = tokenArray[iTokenCount - 2].ToFloat();
                                    pBuilder.MoveTo(fPosX1, fPosY1);
                                    ptLast = new BBPointF(fPosX1, fPosY1);
                                }
                                break;

                            // ptCurrent is a reused local that receives the new end point.
                            case CleanseConstants.cmdl.Bin: //lineto
                                {
                                    AddSubCmdItem(CleanseConstants.cmdl.Bin, iTokenCount, 2, tokenArray);
                                    ptCurrent.Y = tokenArray[iTokenCount - 1].ToFloat();
                                    ptCurrent.X = tokenArray[iTokenCount - 2].ToFloat();
                                    // A lineto to the point just reached is nudged upward, so the
                                    // segment has length. For example, m 10 10 followed by l 10 10
                                    // draws to (10, 10.001).
                                    if (ptLast == ptCurrent)
                                        ptCurrent.Y += 0.001F;
                                    pBuilder.LineTo(ptCurrent);
                                    ptLast = ptCurrent;
                                }
                                break;

                            // Takes six operands: two control points and the end point. The end
                            // point becomes ptLast.
                            case CleanseConstants.cmdc.Bin:  // curveto original
                                {
                                    AddSubCmdItem(CleanseConstants.cmdc.Bin, iTokenCount, 6, tokenArray);
                                    float fPosY3 = tokenArray[iTokenCount - 1].ToFloat();
                                    float fPosX3 = tokenArray[iTokenCount - 2].ToFloat();
                                    float fPosY2 = tokenArray[iTokenCount - 3].ToFloat();
                                    float fPosX2 = tokenArray[iTokenCount - 4].ToFloat();
                                    float fPosY1 = tokenArray[iTokenCount - 5].ToFloat();
                                    float fPosX1 = tokenArray[iTokenCount - 6].ToFloat();
                                    pBuilder.CurveTo(fPosX1, fPosY1, fPosX2, fPosY2, fPosX3, fPosY3);
                                    ptLast = new BBPointF(fPosX3, fPosY3);
                                }

                                break;

                            // In v the first control point is the current point, so only the
                            // second control point and the end point are passed.
                            case CleanseConstants.cmdv.Bin:
                                {
                                    AddSubCmdItem(CleanseConstants.cmdv.Bin, iTokenCount, 4, tokenArray);
                                    float fPosY3 = tokenArray[iTokenCount - 1].ToFloat();
                                    float fPosX3 = tokenArray[iTokenCount - 2].ToFloat();
                                    float fPosY2 = tokenArray[iTokenCount - 3].ToFloat();
                                    float fPosX2 = tokenArray[iTokenCount - 4].ToFloat();
                                    pBuilder.CurveToV(fPosX2, fPosY2, fPosX3, fPosY3);
                                    ptLast = new BBPointF(fPosX3, fPosY3);
                                }
                                break;

                            // In y the second control point is the end point, so only the first
                            // control point and the end point are passed.
                            case CleanseConstants.cmdy.Bin:
                                {
                                    AddSubCmdItem(CleanseConstants.cmdy.Bin, iTokenCount, 4, tokenArray);
                                    float fPosY3 = tokenArray[iTokenCount - 1].ToFloat();
                                    float fPosX3 = tokenArray[iTokenCount - 2].ToFloat();
                                    float fPosY2 = tokenArray[iTokenCount - 3].ToFloat();
                                    float fPosX2 = tokenArray[iTokenCount - 4].ToFloat();
                                    pBuilder.CurveToY(fPosX2, fPosY2, fPosX3, fPosY3);
                                    ptLast = new BBPointF(fPosX3, fPosY3);
                                }
                                break;

                            // Closes the subpath without changing ptLast.
                            case CleanseConstants.cmdh.Bin: //close
                                AddSubCmdItem(CleanseConstants.cmdh.Bin);
                                pBuilder.CloseFigure();
                                break;

                            // The rectangle's origin (x, y) becomes ptLast.
                            case CleanseConstants.cmdre.Bin:// rectangleto
                                {
                                    AddSubCmdItem(CleanseConstants.cmdre.Bin, iTokenCount, 4, tokenArray);
                                    float fPosH = tokenArray[iTokenCount - 1].ToFloat();
                                    float fPosW = tokenArray[iTokenCount - 2].ToFloat();
                                    float fPosY = tokenArray[iTokenCount - 3].ToFloat();
                                    float fPosX = tokenArray[iTokenCount - 4].ToFloat();
                                    pBuilder.Rectangle(fPosX, fPosY, fPosW, fPosH);
                                    ptLast = new BBPointF(fPosX, fPosY);
                                }
                                break;

                            // path returns
                            case CleanseConstants.cmdS.Bin:
                                // Each painting operator turns the pending construction into a
                                // PDFPath and records it with the current matrix only if it has at
                                // least one command. An empty path records nothing.
                                pdfPathBuilt = pBuilder.Stroke();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdS.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            // s closes the figure before stroking it, so the stroke includes the
                            // closing segment.
                            case CleanseConstants.cmds.Bin:
                                pBuilder.CloseFigure();
                                pdfPathBuilt = pBuilder.Stroke();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmds.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            // F shares this case and is recorded under f's command, so either
                            // operator ends up recorded as f.
                            case CleanseConstants.cmdf.Bin: // fill with winding rule
                            case CleanseConstants.cmdF.Bin: // fill with winding rule 

                                pdfPathBuilt = pBuilder.FillWinding();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdf.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            case CleanseConstants.cmdfstar.Bin: // fill with alternating rule
                                pdfPathBuilt = pBuilder.FillAlternate();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdfstar.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            case CleanseConstants.cmdB.Bin: // Fill and stroke with winding rule 

                                pdfPathBuilt = pBuilder.FillStrokeWinding();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdB.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            case CleanseConstants.cmdBstar.Bin:  // Fill and stroke with alternate rule 
                                pdfPathBuilt = pBuilder.FillStrokeAlternate();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdBstar.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            case CleanseConstants.cmdb.Bin: // Fill and stroke and close with winding rule 
                                pdfPathBuilt = pBuilder.FillStrokeCloseWinding();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdb.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            case CleanseConstants.cmdbstar.Bin: // Fill and stroke and close with alternate rule 
                                pdfPathBuilt = pBuilder.FillStrokeCloseAlternate();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    AddCmdItemPath(CleanseConstants.cmdbstar.Bin, pdfPathBuilt, currentMatrix);
                                }
                                break;

                            // Unlike the painting operators, n is recorded even when the path is
                            // empty. The path ends without being painted.
                            case CleanseConstants.cmdn.Bin: // Not valid for cleanse just present meaning not a correct path return
                                pdfPathBuilt = pBuilder.Noop();
                                AddCmdItemPath(CleanseConstants.cmdn.Bin, pdfPathBuilt, currentMatrix);
                                break;

                            // A clip with at least one command makes a copy, transformed by the
                            // current matrix, the tracked clip used by sh. The recorded item gets
                            // the untransformed path plus the matrix. An empty W leaves the clip
                            // as it was and records nothing.
                            case CleanseConstants.cmdW.Bin: // Clip with winding rule
                                pdfPathBuilt = pBuilder.CreateFillWinding();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    clipPath = pdfPathBuilt.Clone();
                                    clipPath.Transform(currentMatrix);
                                    AddCmdItemPath(CleanseConstants.cmdW.Bin, pdfPathBuilt, currentMatrix);
                                    gsc.GSCloneType = GSCloneEnum.Matrix;
                                }
                                break;

                            case CleanseConstants.cmdWstar.Bin: // Clip with alternating rule
                                pdfPathBuilt = pBuilder.CreateFillAlternate();
                                if (pdfPathBuilt.CommandCount > 0)
                                {
                                    clipPath = pdfPathBuilt.Clone();
                                    clipPath.Transform(currentMatrix);
                                    AddCmdItemPath(CleanseConstants.cmdWstar.Bin, pdfPathBuilt, currentMatrix);
                                    gsc.GSCloneType = GSCloneEnum.Matrix;
                                }
                                break;

                            // iBTCount counts the open text objects. At Q it tells PreparePOP
                            // whether a text object is open.
                            case CleanseConstants.cmdBT.Bin: // BT Begin Text object
                                tstate.BeginText();
                                iBTCount++;
                                AddCmdItem(CleanseConstants.cmdBT.Bin);
                                break;

                            case CleanseConstants.cmdET.Bin: // End text
                                tstate.EndText();
                                iBTCount--;
                                AddCmdItem(CleanseConstants.cmdET.Bin);
                                break;

                            // Text state parameters are recorded as items and mirrored in tstate,
                            // which every later text item receives together with the current
                            // matrix.
                            case CleanseConstants.cmdTc.Bin: // Char Spacing
                                AddCmdItem(CleanseConstants.cmdTc.Bin, iTokenCount, 1, tokenArray);

                                float fCharSpace = tokenArray[iTokenCount - 1].ToFloat();
                                tstate.CharSpace = fCharSpace;
                                break;

                            case CleanseConstants.cmdTw.Bin: // Word space
                                AddCmdItem(CleanseConstants.cmdTw.Bin, iTokenCount, 1, tokenArray);
                                float fWordSpace = tokenArray[iTokenCount - 1].ToFloat();
                                tstate.WordSpace = fWordSpace;
                                break;

                            // Tz is a percentage stored as a fraction: Tz 100 gives 1.0, and Tz 50
                            // gives 0.5.
                            case CleanseConstants.cmdTz.Bin: // Scaling
                                AddCmdItem(CleanseConstants.cmdTz.Bin, iTokenCount, 1, tokenArray);
                                float fHScale = tokenArray[iTokenCount - 1].ToFloat();
                                tstate.Scale = fHScale / ((float)100);
                                break;

                            // Leading is stored negated, so TL 12 stores -12, and T* then calls
                            // TextNewLine(0, -12), moving one line down.
                            case CleanseConstants.cmdTL.Bin: // Leading
                                AddCmdItem(CleanseConstants.cmdTL.Bin, iTokenCount, 1, tokenArray);
                                float fleading = tokenArray[iTokenCount - 1].ToFloat();
                                tstate.Leading = fleading * -1;
                                break;

                            // The Tf item is added before the font is loaded. If loading fails,
                            // the error is logged and tstate keeps its previous font and size,
                            // while the Tf item stays recorded.
                            case CleanseConstants.cmdTf.Bin: // Set Font
                                ParseCommandItemTextFont cmdTfItem = new ParseCommandItemTextFont(tokenArray[iTokenCount - 2], tokenArray[iTokenCount - 1], this);
                                m_oParseCmdItemList.Add(cmdTfItem);

                                try
                                {
                                    PDFFont localFont = m_oDoc.FontCatalog.Load(m_oDocObject,cmdTfItem.ResourceName.Value,
                                                false,false);
                                    tstate.PDFFont = localFont;
                                    tstate.FontSize = cmdTfItem.FontSize;
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                }
                                break;

                            // The render mode goes into tstate for the text items, and the state
                            // is marked with clone type Matrix.
                            case CleanseConstants.cmdTr.Bin: // Render Mode
                                AddCmdItem(CleanseConstants.cmdTr.Bin, iTokenCount, 1, tokenArray);
                                gsc.GSCloneType = GSCloneEnum.Matrix;

                                int iMode = tokenArray[iTokenCount - 1].ToInt();
                                tstate.Render = iMode;
                                break;

                            case CleanseConstants.cmdTs.Bin:// Rise value
                                {
                                    AddCmdItem(CleanseConstants.cmdTs.Bin, iTokenCount, 1, tokenArray);
                                    float fRiseValue = tokenArray[iTokenCount - 1].ToFloat();
                                    tstate.Rise = fRiseValue;
                                }
                                break;

                            // TD is recorded as a TL followed by a Td. For example, TD 0 -14
                            // writes "14 TL" and "0 -14 Td". Storing Leading as -14 matches what
                            // TL 14 would store, so a later T* moves by the same amount.
                            case CleanseConstants.cmdTD.Bin:
                                {
                                    float fTDy = tokenArray[iTokenCount - 1].ToFloat();
                                    float fTDx = tokenArray[iTokenCount - 2].ToFloat();

                                    AddCmdItem(CleanseConstants.cmdTL.Bin, new string[] { new PDFNumberFloat(-fTDy).ToPDFString() });
                                    AddCmdItem(CleanseConstants.cmdTd.Bin, iTokenCount, 2, tokenArray);
                                    tstate.Leading = fTDy;
                                    tstate.TextNewLine(fTDx, fTDy);
                                }
                                break;

                            // Td moves to the next line by (tx, ty) without changing the leading.
                            case CleanseConstants.cmdTd.Bin:
                                AddCmdItem(CleanseConstants.cmdTd.Bin, iTokenCount, 2, tokenArray);
                                {
                                    float fTdy = tokenArray[iTokenCount - 1].ToFloat();
                                    float fTdx = tokenArray[iTokenCount - 2].ToFloat();
                                    tstate.TextNewLine(fTdx, fTdy);
                                }
                                break;

                            case CleanseConstants.cmdTstar.Bin:
                                AddCmdItem(CleanseConstants.cmdTstar.Bin);
                                tstate.TextNewLine(0, tstate.Leading);
                                break;

                            // The Tm item keeps the stream's operands, while the tracking copy has
                            // near-zero entries snapped to zero. For example, Tm 1 0.0001 -0.0002
                            // 1 50 700 tracks as 1 0 0 1 50 700.
                            case CleanseConstants.cmdTm.Bin:
                                {
                                    AddCmdItem(CleanseConstants.cmdTm.Bin, iTokenCount, 6, tokenArray);
                                    float fMatrix5 = tokenArray[iTokenCount - 1].ToFloat();
                                    float fMatrix4 = tokenArray[iTokenCount - 2].ToFloat();
                                    float fMatrix3 = tokenArray[iTokenCount - 3].ToFloat();
                                    float fMatrix2 = tokenArray[iTokenCount - 4].ToFloat();
                                    float fMatrix1 = tokenArray[iTokenCount - 5].ToFloat();
                                    float fMatrix0 = tokenArray[iTokenCount - 6].ToFloat();

                                    const float esp = 0.0005F;
                                    float m0a = Math.Abs(fMatrix0);
                                    float m1a = Math.Abs(fMatrix1);
                                    // When |a| is smaller than |b|, the matrix is closer to a
                                    // quarter turn, so a and d are snapped. Otherwise b and c are
                                    // snapped. Only values below 0.0005 change.
                                    if (m0a < m1a)
                                    {
                                        float p3a = Math.Abs(fMatrix3);
                                        if (m0a < esp)
                                        {
                                            fMatrix0 = (float)0;
                                        }
                                        if (p3a < esp)
                                        {
                                            fMatrix3 = (float)0;
                                        }
                                    }
                                    else
                                    {
                                        float p2a = Math.Abs(fMatrix2);
                                        if (m1a < esp)
                                        {
                                            fMatrix1 = (float)0;
                                        }
                                        if (p2a < esp)
                                        {
                                            fMatrix2 = (float)0;
                                        }
                                    }
                                    BBMatrix textMatrix = new BBMatrix(fMatrix0, fMatrix1, fMatrix2, fMatrix3, fMatrix4, fMatrix5);

                                    tstate.TextMatrix(textMatrix);
                                }
                                break;

                            // This operator takes word spacing, character spacing and a string. It
                            // moves to the next line, updates both spacings in tstate, and records
                            // a Tw, a Tc and then the string as a single-quote text item. The text
                            // item gets the hit tester so it can test glyphs against the redaction
                            // region.
                            case CleanseConstants.cmdQuote.Bin:
                                tstate.TextNewLine(0, tstate.Leading);
                                {
                                    float cSpace = tokenArray[iTokenCount - 2].ToFloat();
                                    float wSpace = tokenArray[iTokenCount - 3].ToFloat();

                                    tstate.CharSpace = cSpace;
                                    tstate.WordSpace = wSpace;

                                    m_oParseCmdItemList.Add((new ParseCommandItem(CleanseConstants.cmdTw.Bin, iTokenCount - 2, 1, tokenArray)));
                                    m_oParseCmdItemList.Add((new ParseCommandItem(CleanseConstants.cmdTc.Bin, iTokenCount - 1, 1, tokenArray)));
                                    m_oParseCmdItemList.Add((new ParseCommandItemText(oTextData,CleanseConstants.cmdSingleQuote.Bin,
                                        iTokenCount, 1, tokenArray, tstate, currentMatrix, m_oHitTester)));
                                }
                                break;

                            // Moves to the next line by the tracked leading before the string is
                            // recorded as a text item.
                            case CleanseConstants.cmdSingleQuote.Bin:
                                tstate.TextNewLine(0, tstate.Leading);
                                m_oParseCmdItemList.Add((new ParseCommandItemText(oTextData, CleanseConstants.cmdSingleQuote.Bin,
                                    iTokenCount, 1, tokenArray, tstate, currentMatrix, m_oHitTester)));
                                break;

                            // The text item gets the current text state, matrix and hit tester
                            // when it is created.
                            case CleanseConstants.cmdTj.Bin:
                                m_oParseCmdItemList.Add((new ParseCommandItemText(oTextData, CleanseConstants.cmdTj.Bin,
                                           iTokenCount, 1, tokenArray, tstate, currentMatrix, m_oHitTester)));
                                break;

                            // Only TJ checks that at least one operand is present and that the
                            // count fits the operand array before creating its item.
                            case CleanseConstants.cmdTJ.Bin:
                                if (iTokenCount >= 1 && iTokenCount <= tokenArray.Length)
                                {
                                    m_oParseCmdItemList.Add((new ParseCommandItemText(oTextData, CleanseConstants.cmdTJ.Bin, iTokenCount, 1, tokenArray, tstate,
                                                            currentMatrix, m_oHitTester)));

                                }
                                break;

                            // d0 and d1 are recorded with two and six operands, and no state
                            // changes.
                            case 25648: // d0, glyph width
                                AddCmdItem(25648, iTokenCount, 2, tokenArray);
                                break;

                            case 25649: // d1, glyph width and bounding box
                                AddCmdItem(25649, iTokenCount, 6, tokenArray);
                                break;

                            // The colour space is resolved from the trimmed name against this
                            // object's resources and kept as the current stroking colour space.
                            case CleanseConstants.cmdCS.Bin:
                                {
                                    AddCmdItem(CleanseConstants.cmdCS.Bin, iTokenCount, 1, tokenArray);
                                    PDFName pdfStrokeECSRef = new PDFName(tokenArray[iTokenCount - 1].ToString(), true); // remove leading/trailing white space
                                    gsc.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, pdfStrokeECSRef); // currentColorStrokeSpace
                                }
                                break;

                            case CleanseConstants.cmdcs.Bin:
                                {
                                    AddCmdItem(CleanseConstants.cmdcs.Bin, iTokenCount, 1, tokenArray);
                                    PDFName pdfFillECSRef = new PDFName(tokenArray[iTokenCount - 1].ToString(), true); // remove leading/trailing white space
                                    gsc.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, pdfFillECSRef); // currentColorFillSpace

                                }
                                break;

                            // SC and SCN take every pending operand, because their count depends
                            // on the colour space and on an optional pattern name.
                            case CleanseConstants.cmdSC.Bin:
                            case CleanseConstants.cmdSCN.Bin:
                                AddCmdItem(token.ToIntBin4(), iTokenCount, iTokenCount, tokenArray);
                                gsc.GSCloneType = GSCloneEnum.Full;
                                break;

                            case CleanseConstants.cmdsc.Bin:
                            case CleanseConstants.cmdscn.Bin:
                                AddCmdItem(token.ToIntBin4(), iTokenCount, iTokenCount, tokenArray);
                                gsc.GSCloneType = GSCloneEnum.Full;
                                break;

                            // G, g, RG, rg, K and k set the matching device colour space on gsc.
                            // Their component operands are recorded unchanged.
                            case CleanseConstants.cmdG.Bin: // Gray stroking color
                                {
                                    AddCmdItem(CleanseConstants.cmdG.Bin, iTokenCount, 1, tokenArray);
                                    AColorSpace cs = clrfact.CreateDeviceGray();
                                    gsc.CurrentStrokeColorSpace = cs;
                                    break;
                                }

                            case CleanseConstants.cmdg.Bin: // Gray fill color
                                {
                                    AddCmdItem(CleanseConstants.cmdg.Bin, iTokenCount, 1, tokenArray);
                                    AColorSpace cs = clrfact.CreateDeviceGray();
                                    gsc.CurrentFillColorSpace = cs;
                                    break;
                                }

                            case CleanseConstants.cmdRG.Bin: // RGB Stroking Color
                                {
                                    AddCmdItem(CleanseConstants.cmdRG.Bin, iTokenCount, 3, tokenArray);
                                    AColorSpace cs = clrfact.CreateDeviceRGB();
                                    gsc.CurrentStrokeColorSpace = cs;
                                    break;
                                }

                            case CleanseConstants.cmdrg.Bin:
                                {
                                    AddCmdItem(CleanseConstants.cmdrg.Bin, iTokenCount, 3, tokenArray);
                                    AColorSpace cs = clrfact.CreateDeviceRGB();
                                    gsc.CurrentFillColorSpace = cs;
                                    break;
                                }

                            case CleanseConstants.cmdK.Bin: // CMYK Stroking Color
                                {
                                    AddCmdItem(CleanseConstants.cmdK.Bin, iTokenCount, 4, tokenArray);
                                    AColorSpace cs = clrfact.CreateDeviceCMYK();
                                    gsc.CurrentStrokeColorSpace = cs;
                                    break;
                                }

                            case CleanseConstants.cmdk.Bin:
                                {
                                    AddCmdItem(CleanseConstants.cmdk.Bin, iTokenCount, 4, tokenArray);
                                    AColorSpace cs = clrfact.CreateDeviceCMYK();
                                    gsc.CurrentFillColorSpace = cs;
                                    break;
                                }

                            // The shading item gets the name operand and the clip path already
                            // transformed into the current space.
                            case CleanseConstants.cmdsh.Bin:
                                AddCmdItemShading(tokenArray[iTokenCount - 1], clipPath);
                                gsc.GSCloneType = GSCloneEnum.Full;
                                break;

                            // The inline image is taken from the content stream and gets a copy of
                            // nothing: it receives the current matrix and the hit tester directly.
                            case CleanseConstants.cmdBI.Bin:
                                {
                                    ParseCommandItemInLine cmdItemInLine = new ParseCommandItemInLine(m_oContentStream.GetInlineImage(),  currentMatrix, m_oHitTester);
                                    m_oParseCmdItemList.Add(cmdItemInLine);
                                }
                                break;

                            // Resolves the XObject by name. Images become image items, forms get a
                            // child cleanser, other subtypes are reported and skipped, and objects
                            // that are not streams are only reported.
                            case CleanseConstants.cmdDo.Bin:
                                {
                                    PDFName pdfXObjectRef = new PDFName(tokenArray[iTokenCount - 1].ToString(), true); // remove leading/trailing white space
                                    PDFObject obj = m_oDocObject.GetResource(PDFContentCleanseBase.resource_XObject, pdfXObjectRef.Value);

                                    if (obj is PDFStream)
                                    {
                                        PDFStream pdfStream = obj as PDFStream;
                                        string sSubtype = ((PDFName)pdfStream[CleanseConstants.Subtype_Key]).Value;

                                        if (sSubtype == CleanseConstants.Subtype_Image)
                                        {
                                            PDFImage image = new PDFImage(m_oDocObject, pdfStream);

                                            // The image keeps a clone of the matrix, so a later cm
                                            // does not move it.
                                            BBMatrix matrix = currentMatrix.Clone();

                                            ParseCommandItemImage cmdItemImage = new ParseCommandItemImage(image, tokenArray[iTokenCount - 1], matrix, 
                                                m_oHitTester, m_bOnlySetImageIfSmaller);
                                            m_oParseCmdItemList.Add(cmdItemImage);
                                            break;
                                        }
                                        else if (sSubtype == CleanseConstants.Subtype_Form)
                                        {
                                            // A form already on the current chain of parents is
                                            // skipped instead of being parsed again.
                                            if (m_oParentFormPtrs.Contains(pdfStream.PDFXRefPtr))
                                            {
                                                // This is not an error it is XObject reference back to itself
                                                // looping until resource dictionary limit is found
                                                PDFUtil.Report.Debug("PDFContentCleanseRedaction.ParseCleanseData", "XObject reference loop found");
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            PDFUtil.Report.Msg("XObject//Found", "Found : " + sSubtype);
                                            break;
                                        }


                                        // The state is saved before the form child is set up and
                                        // restored right after it, so the form does not alter the
                                        // state tracked for the rest of this stream.
                                        gscStack.Push(gsc);
                                        gsc.GSCloneType = GSCloneEnum.Full;
                                        matrixStack.Push(currentMatrix.Clone());
                                        tstateStack.Push(tstate.Clone());
                                        pdfStream.TrimToLength(m_oDoc);

                                        // Takes the user unit scale back out of the current
                                        // matrix. For example, with user unit 2 the form matrix is
                                        // scaled by 0.5. The child gets the user unit as a
                                        // separate argument.
                                        BBMatrix formMatrix = currentMatrix.Clone();
                                        formMatrix.Scale(1f / m_fUserUnit, 1f / m_fUserUnit);

                                        FormObject formObject = new FormObject(m_oDocObject, pdfStream);
                                        // The child begins parsing now. Its RunProcessEnd runs
                                        // later at the start of CleanseData, and its result feeds
                                        // m_bRequiresPageReload.
                                        var cleanseRedaction = GetFormCleanse(formObject);
                                        if (cleanseRedaction != null)
                                        {
                                            cleanseRedaction.RunProcessBeginForm(formObject, formMatrix, m_fUserUnit);
                                            m_oPDFContentCleanseSubForms.Add(cleanseRedaction);
                                        }

                                        // The form item holds the child cleanser, which is null
                                        // when GetFormCleanse returned none.
                                        ParseCommandItemFormObject cmdItemformObject = new ParseCommandItemFormObject(tokenArray[iTokenCount - 1], formMatrix, cleanseRedaction, false);
                                        m_oParseCmdItemList.Add(cmdItemformObject);

                                        if (gscStack.Count > 0)
                                        {
                                            gsc = gscStack.Pop();
                                            tstate = tstateStack.Pop();
                                            currentMatrix = matrixStack.Pop();
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                    }
                                }
                                break;

                            // Marked content private object

                            case CleanseConstants.cmdBMC.Bin:
                                // Marked content and compatibility operators are passed through
                                // with their operands.
                                AddCmdItem(CleanseConstants.cmdBMC.Bin, iTokenCount, 1, tokenArray);
                                break;

                            case CleanseConstants.cmdBDC.Bin:
                                AddCmdItem(CleanseConstants.cmdBDC.Bin, iTokenCount, 2, tokenArray);
                                break;

                            case CleanseConstants.cmdMP.Bin:
                                AddCmdItem(CleanseConstants.cmdMP.Bin, iTokenCount, 1, tokenArray);
                                break;

                            case CleanseConstants.cmdDP.Bin:
                                AddCmdItem(CleanseConstants.cmdDP.Bin, iTokenCount, 2, tokenArray);
                                break;

                            case CleanseConstants.cmdEMC.Bin:
                                AddCmdItem(CleanseConstants.cmdEMC.Bin);
                                break;

                            case CleanseConstants.cmdBX.Bin:
                                AddCmdItem(CleanseConstants.cmdBX.Bin);
                                break;

                            case CleanseConstants.cmdEX.Bin:
                                AddCmdItem(CleanseConstants.cmdEX.Bin);
                                break;

                            // Any other token of up to three characters, including short numbers
                            // and operators not listed, is stored as an operand. The continue
                            // skips the operand reset and iCount.
                            default:
                                iTokenCount = PushOperand(tokenArray, iTokenCount, token);
                                continue;
                        }

                        // After a handled operator the operands are cleared, even if it used fewer
                        // than were pushed.
                        iTokenCount = 0;
                    }
                    catch (Exception ex)
                    {
                        // An error in one operator is logged and parsing goes on with the next
                        // token. Its operands are discarded too.
                        PDFUtil.Report.Err(ex);
                        iTokenCount = 0;
                    }

                    iCount++;
                }
            }
            finally
            {
                // Do Form complete once
                m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);


                // Clean up
                if (gscStack != null)
                    m_iStackCount = gscStack.Count;

                m_oContentStream.DataStreamRelease();

                tokenArray = null;
                gsc = null;
                gscStack = null;
                oTextData = null;
                // Removing this object again means the same form drawn twice in a row is not taken
                // for a loop; only ancestors count.
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Appends an operand to the operand array, keeping the most recent operands when the array is full
        /// </summary>
        private static int PushOperand(PDFBlockStream[] pTokens, int pCount, PDFBlockStream pToken)
        {
            // With a zero-length array the token is dropped and 0 is returned. When the array is
            // full, the oldest operand is shifted out. For example, [a,b,c,d] plus e gives
            // [b,c,d,e], and 4 is returned.
            if (pTokens.Length == 0)
                return 0;
            if (pCount >= pTokens.Length)
            {
                Array.Copy(pTokens, 1, pTokens, 0, pTokens.Length - 1);
                pCount = pTokens.Length - 1;
            }
            pTokens[pCount] = pToken;
            return pCount + 1;
        }

        /// <summary>
        /// Ends the child forms first, then walks the items once, then runs four cleanup passes in
        /// fixed order. Cancellation stops only the walk, and the cleanup passes still run before
        /// false is returned.
        /// </summary>
        protected internal override bool CleanseData()
        {
            foreach (var item in m_oPDFContentCleanseSubForms)
            {
                // Each child ends with the arguments false and true, and its result is ORed into
                // the reload flag.
                m_bRequiresPageReload |= item.RunProcessEnd(false, true);
            }

            // bPathQState turns true once a clip path in the current q level is dropped. Every
            // later shape or form in that level is then dropped without being tested. q saves the
            // flag and Q restores the value saved by the latest q.
            Stack<bool> stackVal = new Stack<bool>();
            bool bPathQState = false;
            int count = m_oParseCmdItemList.Count;
            for (int i = 0; i < count; i++)
            {
                // Check for cancel
                if (m_bCancelParseUser)
                    break;

                ParseCommandItem item = m_oParseCmdItemList[i];

                // Eligible shapes depend on the options: text items need RedactText, images
                // RedactImage and paths RedactVector. A shape whose kind is switched off is left
                // untouched, even after a dropped clip.
                if (item is ParseCommandItemShape && item.Droppable == false)
                {

                    if ((!(item is ParseCommandItemText) || m_oRedactionOptions.RedactText) &&
                            (!(item is ParseCommandItemImageBase) || m_oRedactionOptions.RedactImage) &&
                            (!(item is ParseCommandItemPath) || m_oRedactionOptions.RedactVector))
                    {
                        ParseCommandItemShape shapeItem = item as ParseCommandItemShape;
                        
                        if (bPathQState)
                        {
                            shapeItem.Droppable = true;
                            continue;
                        }
                        // Redact receives the whole item list, this item's position, the marks and
                        // the clip rectangle.
                        shapeItem.Redact(m_oParseCmdItemList, i, m_oRedactItems, m_oClipRect);

                        // If the clip operator still interacts with any part of the rect
                        // all following operations should be marked as droppable as well
                        if (shapeItem is ParseCommandItemPath commandItemPath && commandItemPath.IsClip)
                        {
                            // This line is reached only with bPathQState false, so the flag
                            // becomes true exactly when this clip was dropped.
                            bPathQState = shapeItem.Droppable;
                        }
                    }

                    continue;
                }

                // Form items are dropped under a dropped clip. Otherwise they redact themselves
                // and get the options, because the per-kind filter above does not apply to them.
                if (item is ParseCommandItemFormObject)
                {
                    if (bPathQState)
                    {
                        item.Droppable = true;
                    }
                    else
                    {
                        (item as ParseCommandItemFormObject).Redact(m_oRedactionOptions, m_oRedactItems, m_oClipRect);
                    }
                    continue;
                }


                // Only q and Q items change bPathQState, and every other item is passed over.
                switch (item.Command)
                {
                    case CleanseConstants.cmdq.Bin:
                        {
                            stackVal.Push(bPathQState);
                            continue;
                        }
                    case CleanseConstants.cmdQ.Bin:
                        {
                            if (stackVal.Count > 0)
                            {
                                bPathQState = stackVal.Pop();
                            }

                        }
                        continue;
                    default:
                        continue;
                }
            }

            // The cleanup passes run in this order on the items as marked above.
            CleanseDataTextCleanup();

            CleanseDataGeneralGSCleanup();

            CleanseDataGSCorrection();

            CleanseDataOptionalContent();

            return !m_bCancelParseUser;
        }
    }
}
