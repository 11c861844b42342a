/*
 * Parses a page or form content stream into a list of command items and rewrites its text
 * positioning so that runs of text on one visual line are linked by relative moves rather than
 * absolute matrices. The public ParseCleanseData resets state and calls the protected overload,
 * which reads tokens, tracks the graphics state, text state and matrix through save and restore,
 * and links each shown-text item to the matrix, newline and begin-text items before it. Form
 * XObjects get a nested instance that shares the text data, progress id and ancestor set.
 * RunProcess then runs CleanseData, which decides per text item whether to keep, drop or replace
 * its positioning, and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Parser and rewriter for text positioning; it must be parsed through ParseCleanseData before
    /// RunProcess does anything, because RunProcess checks the flag that parse sets.
    /// </summary>
    class PDFContentCleanseTextPositioning : PDFContentCleanseBase
    {
        /// <summary>
        /// Set only by the public ParseCleanseData; RunProcess returns false at once while it is
        /// false.
        /// </summary>
        bool _parsedSuccessfully;
        /// <summary>
        /// Text data shared with every nested form instance, so that all items of a page and its
        /// forms resolve text commands and form bounding boxes against one store.
        /// </summary>
        PDFTextData m_oTextData;
        /// <summary>
        /// Maps each text command to the parse item created for it, so that following a text
        /// command's Previous link leads back to its item. Dictionary.Add throws on a repeated key,
        /// and that exception lands in the per-operator catch in the parse loop.
        /// </summary>
        Dictionary<Fonts.TextData.TextCommand.APDFTextCommand, ParseCommandItemTextPositioning> _textCommandToParseItemMap;

        #region Construction

        /// <summary>
        /// The clip rectangle passed to the base starts empty; RunProcessBeginForm sets it from the
        /// form BBox for nested forms. pParentFormPtrs holds the forms already being parsed up the
        /// call chain.
        /// </summary>
        internal PDFContentCleanseTextPositioning(DocObject pDocObject, List<PDFStream> pPDFStreamList, PDFTextData pTextData, int pProgressID, HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, Mirilix.Core.Graphics.BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            m_oTextData = pTextData;
            _parsedSuccessfully = false;
            _textCommandToParseItemMap = new Dictionary<Fonts.TextData.TextCommand.APDFTextCommand, ParseCommandItemTextPositioning>();
        }

        /// <summary>
        /// Creates the nested instance for a form XObject, handing on the same text data, progress
        /// id and ancestor pointer set, plus this instance's resource pointer manager, so nested
        /// parses share loop detection and resource tracking with the page.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            var formCleanse = new PDFContentCleanseTextPositioning(formObject, formObject.StreamList, m_oTextData, m_iProgressID, m_oParentFormPtrs);
            formCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return formCleanse;
        }

        #endregion Construction

        /// <summary>
        /// Runs CleanseData and then SaveData on the list built by an earlier parse. Whatever the
        /// outcome, the finally block releases the stream data, resets progress and drops both item
        /// lists, so a second call needs a fresh parse; the result is false when parsing did not
        /// succeed, cleansing returned false, or an exception was reported.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            if (_parsedSuccessfully)
            {
                try
                {
                    // SaveData runs only when CleanseData reports success; its result becomes the
                    // result of RunProcess.
                    if (CleanseData())
                    {
                        return SaveData();
                    }
                }
                catch (Exception e)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e);
                }
                finally
                {
                    // This cleanup runs even after SaveData has returned, because return inside
                    // try still passes through finally.
                    m_oContentStream.DataStreamRelease();
                    m_oProgressUpdate.ProgressReset();
                    m_oParseCmdItemList = null;
                    m_oParseCmdItemSubList = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for a top-level parse: clears cancel, completion and stack counters, creates
        /// new item lists, starts from the identity matrix with no hit tester, and runs the
        /// protected overload with null default colour spaces so both default to DeviceGray. Any
        /// exception is reported and counts as failure.
        /// </summary>
        internal bool ParseCleanseData()
        {
            try
            {
                ResetCancel();

                m_bParseComplete = false;
                m_iStackCount = 0;
                
                m_bRequiresPageReload = false;
                m_oParseCmdItemList = new List<PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem>();
                m_oParseCmdItemSubList = new List<PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem>();

                // Top-level content starts in unit space; nested forms instead start from the
                // caller's matrix set in RunProcessBeginForm.
                m_oCurrentMatrix = BBMatrix.Identity;
                m_oHitTester = null;

                _parsedSuccessfully = ParseCleanseData( null, null );
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.Err(e);
                _parsedSuccessfully = false;
            }
            return _parsedSuccessfully;
        }

        /// <summary>
        /// Prepares a nested form parse called from the parent's form case: the starting matrix is
        /// the caller's matrix with the form Matrix prepended, the clip comes from the form BBox,
        /// and default colour spaces come from the form's group. The timer is closed in finally
        /// even when parsing throws.
        /// </summary>
        internal override bool RunProcessBeginForm(FormObject pFormObject, BBMatrix pCTM, float pUserUnit)
        {
            try
            {
                DradeZa.Util.PDFUtil.Report.TimerStart("Cleanse.ParseDataForm");

                // Cloned before MultiplyPrepend so the caller's matrix object is left unchanged.
                m_oCurrentMatrix = pCTM.Clone();
                m_oCurrentMatrix.MultiplyPrepend(pFormObject.Matrix);

                // BBox is looked up through the cross-reference table so an indirect reference
                // also resolves to the array; when it is absent or not an array the clip keeps its
                // previous value.
                var formBBoxObj = m_oDoc.GetXRefItem(pFormObject.PDFDict["BBox"]) as PDFArray;
                if (formBBoxObj != null)
                {
                    var clipping = PDFRectangle.ArrayToRectangleF(m_oDoc, formBBoxObj);
                    // The rectangle becomes corner points so it can go through the matrix; the
                    // bounding box of the moved points is then taken, which stays axis-aligned
                    // even if the matrix rotates. The points are moved by the form's own Matrix
                    // only, not by pCTM.
                    var clippingPoints = PDFRectangle.RectangleFToPointFArray(clipping);
                    DradeZa.Util.GraphicUtil.TransformPoints(pFormObject.Matrix, clippingPoints);
                    m_rClippy = DradeZa.Util.GraphicUtil.FindBoundingBoxPoints(clippingPoints);
                }

                AColorSpace defaultCSStroking = null;
                AColorSpace defaultCSFilling = null;

                // Both colour spaces start null and are filled from the form's group when it gives
                // one; any left null fall back to DeviceGray in the overload.
                PDFContentStream.InitializeFromGroup(null, pFormObject, ref defaultCSStroking, ref defaultCSFilling);

                m_iStackCount = 0;
                // Fresh lists so the nested instance never appends to items left over from an
                // earlier run.
                m_oParseCmdItemList = new List<PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem>(); ;
                m_oParseCmdItemSubList = new List<PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem>(); ;

                return ParseCleanseData(defaultCSStroking, defaultCSFilling);
            }
            finally
            {
                DradeZa.Util.PDFUtil.Report.TimerEnd("Cleanse.ParseDataForm");
            }
        }

        /// <summary>
        /// Main parse loop. Tokens that are not operators pile up in objParseData, indexed by
        /// iSize; when an operator arrives it reads its operands backward from iSize - 1, records
        /// items, updates the tracked state, and iSize returns to zero. Returns false when the
        /// stream has no data, cannot be loaded or the user cancels; returns true once the stream
        /// ends, even if single operators failed and were reported.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            if (!m_oContentStream.HasDataStream() || !m_oContentStream.DataStreamLoad(_cancellationToken)) // Load 
            {
                return false;
            }
            // The factory supplies the DeviceGray, DeviceRGB and DeviceCMYK spaces that the colour
            // cases install.
            var factory = PDFFactory.Internal.GetColorSpaceFactory();
            var count = 0;

            //BuildGraphicsStates init strokeCS and fillCS to DeviceGray excepted the caller omited to pass valid ones
            var tmpGSClone = new BuildGraphicsStates(null, (pDefaultStrockCS != null) ? pDefaultStrockCS : factory.CreateDeviceGray(), (pDefaultFillCS != null) ? pDefaultFillCS : factory.CreateDeviceGray());

            // Three parallel stacks (graphics state, text state, matrix) are pushed together by
            // the save case and the form case and popped together, so their depths always match.
            Stack<BuildGraphicsStates> pgStkGSClone;
            Stack<PDFTextState> pgStkTSClone;
            PDFTextState tmpTSClone;
            {
                pgStkGSClone = new Stack<BuildGraphicsStates>(32);

                tmpTSClone = new PDFTextState();

                pgStkTSClone = new Stack<PDFTextState>(64);
                // A base text state is pushed under the working one; with the 64 slot capacity
                // this is only an initial size, and the stacks grow past it.
                pgStkTSClone.Push(tmpTSClone);
            }

            // These locals carry links between operators: the last begin-text item, the pending
            // text-matrix item and the pending newline item wait here until the next shown-text
            // item takes them or a later operator flags them droppable.
            ParseCommandItemTextPositioning posCommandItem = null;
            ParseCommandItem beginTextMarker = null;
            ParseCommandItemTextMatrix objMatrixCommandItem = null;
            ParseCommandItemTextNewline objNewlineCommandItem = null;

            var gStackMatrix = new Stack<BBMatrix>(64);
            // localTM is the running transformation matrix; each shown-text and positioning item
            // gets it at creation time, and the save and restore cases snapshot and bring it back.
            BBMatrix localTM = m_oCurrentMatrix;
            var gStackParseCommand = new Stack<ParseCommandItem>(64);   // Used to pair q and Q 

            int iSize = 0;

            // Operand buffer reused across operators; iSize is the count of operands collected
            // since the last operator.
            var objParseData = PDFContentStream.BuildBlockDataArray();
            if (m_bCancelParseUser) { m_oContentStream.DataStreamRelease(); return false; }

            try
            {
                DradeZa.Util.PDFUtil.Report.TimerStart("Cleanse.ParseData");

                // This object is added to the ancestor set for the length of the parse so a form
                // that draws itself, directly or further down, is caught by the form case; finally
                // removes it again.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);

                m_oProgressUpdate.ProgressInitalize((int) m_oContentStream.Length);

                // Nesting depth of begin and end text, passed to PreparePOP so a restore inside a
                // text object can be told apart.
                int textDepth = 0;

                while (true)
                {
                    // count advances only after operators, so while it sits on a multiple of 100
                    // the progress update fires for every operand token read as well.
                    if (count % 100 == 0) { m_oProgressUpdate.ProgressUpdateLoad((int) m_oContentStream.Position, true); }
                    // Completion is set outside this loop, so the loop ends only through this flag
                    // or a cancel.
                    if (m_bParseComplete) { break; }
                    if (m_bCancelParseUser) { return false; }     // Cancel

                    PDFBlockStream blockstream = GetToken();

                    // Null or empty tokens are skipped without touching the operand buffer or
                    // count.
                    if (blockstream == null) continue;

                    var uiStreamDataSize = blockstream.Count;

                    if (uiStreamDataSize == 0) continue;
                    // Tokens longer than three bytes are never tested as operators; they go
                    // straight into the operand buffer.
                    if (uiStreamDataSize > 3)
                    {
                        // Skip it...
                        objParseData[iSize++] = blockstream;
                        continue;
                    }
                    else
                    {
                        try
                        {
                            // Watch closely here!  There used to be a GetBits() calls in here but for performance reasons, they are now
                            // replacd with directly accessing the element and properly typecaste them.
                            var uiCommandBin4Bit = blockstream.ToIntBin4();

                            // Each case reads its operands by offset from iSize, e.g. a
                            // one-operand case reads objParseData[iSize - 1]. The path and
                            // clipping cases only record items, while the others below also update
                            // tracked state. Reaching the end of a case falls through to the reset
                            // of iSize below, which discards the operands.
                            switch (uiCommandBin4Bit)
                            {
                                #region Graphics - Path Construction + Clipping
                                case 0x77:
                                    {
                                        // Line width is stored in the tracked graphics state as
                                        // well as recorded, taken from the single preceding
                                        // operand.
                                        tmpGSClone.SetLineWidthNoAdd(objParseData[iSize - 1].ToFloat());
                                        AddCmdItem(0x77, iSize, 1, objParseData);

                                        break;
                                    }
                                case 0x4A:
                                    {
                                        // This is a clipping thing
                                        // This field is not used with the script, but we do not want to lose it.
                                        AddCmdItem(0x4A, iSize, 1, objParseData);
                                        break;
                                    }
                                case 0x6A:
                                    {
                                        // now a dumb close path... lol
                                        AddCmdItem(0x6A, iSize, 1, objParseData);
                                        break;
                                    }
                                case 0x4D:
                                    {
                                        AddCmdItem(0x4D, iSize, 1, objParseData);
                                        break;
                                    }
                                // Path construction and clipping
                                case 0x64:
                                    {
                                        // This is a clipping thing
                                        // This field is not used with the script, but we do not want to lose it.
                                        AddCmdItem(0x64, iSize, 2, objParseData);
                                        break;
                                    }
                                case 29289:
                                    {
                                        AddCmdItem(29289, iSize, 1, objParseData);
                                        break;
                                    }
                                case 0x69:
                                    {
                                        AddCmdItem(0x69, iSize, 1, objParseData);
                                        break;
                                    }
                                case 0x6773:
                                    {
                                        AddCmdItem(0x6773, iSize, 1, objParseData);
                                        break;
                                    }
                                // Graphic State Operators
                                case 0x71:
                                    {
                                        // State save: the recorded item is pushed for pairing, the
                                        // current graphics state object goes on the stack and work
                                        // carries on with a clone of it, and text state and matrix
                                        // are pushed as clones, so later changes leave the saved
                                        // copies alone.
                                        gStackParseCommand.Push(AddCmdItem(0x71));

                                        pgStkGSClone.Push(tmpGSClone);
                                        tmpGSClone = tmpGSClone.Clone();

                                        pgStkTSClone.Push(tmpTSClone.Clone());
                                        gStackMatrix.Push(localTM.Clone());

                                        ++m_iStackCount;

                                        break;
                                    }
                                case 0x51:
                                    {
                                        // State restore when a save is open: PreparePOP runs on
                                        // the state about to be thrown away before the restore
                                        // item is recorded, then all three stacks pop. With no
                                        // open save, only a message is reported and no item is
                                        // recorded for this operator.
                                        if (0 < m_iStackCount)
                                        {
                                            --m_iStackCount;

                                            gStackParseCommand.Pop();

                                            tmpGSClone.PreparePOP(textDepth > 0);

                                            AddCmdItem(0x51);

                                            tmpGSClone = pgStkGSClone.Pop();
                                            tmpTSClone = pgStkTSClone.Pop();
                                            localTM = gStackMatrix.Pop();
                                        }
                                        else
                                        {
                                            DradeZa.Util.PDFUtil.Report.Msg("ParseCleanseGraphicsStack", "Missmatch push pop");
                                        }
                                        break;
                                    }
                                // Special Graphics State
                                case 25453 /*Matrix*/:
                                    {
                                        tmpGSClone.GSCloneType = GSCloneEnum.Matrix;

                                        // The six operands are read from the end, so d holds the
                                        // last and f the first; the constructor call then lists
                                        // them in stream order, e.g. operands 2 0 0 2 10 20 give
                                        // BBMatrix(2, 0, 0, 2, 10, 20).
                                        var d = objParseData[iSize - 1].ToFloat();
                                        var c = objParseData[iSize - 2].ToFloat();
                                        var b = objParseData[iSize - 3].ToFloat();
                                        var a = objParseData[iSize - 4].ToFloat();
                                        var e = objParseData[iSize - 5].ToFloat();
                                        var f = objParseData[iSize - 6].ToFloat();
                                        var cm = new BBMatrix(f, e, a, b, c, d);

                                        // Prepending keeps localTM as the matrix that later text
                                        // and form items see, so every positioning item captures
                                        // the matrix in force at its own point in the stream.
                                        localTM.MultiplyPrepend(cm);

                                        AddCmdItem(0x636D, iSize, 6, objParseData); // Hot path, optimized

                                        break;
                                    }
                                // Path Construction
                                // Path Painting Operator
                                case 0x6D:
                                    {
                                        // Path building operators go in as sub-items through
                                        // AddSubCmdItem, unlike the painting and other operators,
                                        // which use AddCmdItem.
                                        AddSubCmdItem(0x6D, iSize, 2, objParseData);
                                        break;
                                    }
                                case 0x6C:
                                    {
                                        AddSubCmdItem(0x6C, iSize, 2, objParseData);
                                        break;
                                    }
                                case 0x63:
                                    {
                                        AddSubCmdItem(0x63, iSize, 6, objParseData);
                                        break;
                                    }
                                case 0x76:
                                    {
                                        AddSubCmdItem(0x76, iSize, 4, objParseData);
                                        break;
                                    }
                                case 0x79:
                                    {
                                        AddSubCmdItem(0x79, iSize, 4, objParseData);
                                        break;
                                    }
                                case 0x68:
                                    {
                                        AddSubCmdItem(0x68);
                                        break;
                                    }
                                case 29285:
                                    {
                                        AddSubCmdItem(29285, iSize, 4, objParseData);
                                        break;
                                    }
                                case 0x53:
                                    {
                                        AddCmdItem(0x53, true);
                                        break;
                                    }
                                case 0x73:
                                    {
                                        AddCmdItem(0x73, true);
                                        break;
                                    }
                                // Both of these codes are recorded under the single code 0x66.
                                case 0x46:
                                case 0x66:
                                    {
                                        AddCmdItem(0x66, true);
                                        break;
                                    }
                                case 0x662A:
                                    {
                                        AddCmdItem(0x662A, true);
                                        break;
                                    }
                                case 0x42:
                                    {
                                        AddCmdItem(0x42, true);
                                        break;
                                    }
                                case 16938:
                                    {
                                        AddCmdItem(16938, true);
                                        break;
                                    }
                                case 0x62:
                                    {
                                        AddCmdItem(0x62, true);
                                        break;
                                    }
                                case 25130:
                                    {
                                        AddCmdItem(25130, true);
                                        break;
                                    }
                                case 0x6E:
                                    {
                                        AddCmdItem(0x6E, true);
                                        break;
                                    }
                                case 0x57:
                                    {
                                        AddCmdItem(0x57, true);
                                        break;
                                    }
                                case 22314:
                                    {
                                        AddCmdItem(22314, true);
                                        break;
                                    }
                                // Text Commands
                                case 16980:
                                    {
                                        // Begin text: the text state starts a new text object and
                                        // the item is kept so the next shown-text item can link to
                                        // it; CleanseData never merges a text item that carries
                                        // this link.
                                        tmpTSClone.BeginText();

                                        ++textDepth;

                                        beginTextMarker = AddCmdItem(16980);

                                        // Pending newline and matrix items from before this text
                                        // object are flagged droppable and cleared, so positioning
                                        // never links across a text object boundary.
                                        if (objNewlineCommandItem != null)
                                        {
                                            objNewlineCommandItem.Droppable = true;
                                            objNewlineCommandItem = null;
                                        }

                                        if (objMatrixCommandItem != null)
                                        {
                                            objMatrixCommandItem.Droppable = true;
                                            objMatrixCommandItem = null;
                                        }

                                        break;
                                    }
                                case 17748:
                                    {
                                        // End text mirrors begin text: depth drops and any
                                        // positioning not yet claimed by shown text is flagged
                                        // droppable, since no shown text in this text object will
                                        // claim it.
                                        tmpTSClone.EndText();

                                        --textDepth;

                                        AddCmdItem(17748);

                                        if (objNewlineCommandItem != null)
                                        {
                                            objNewlineCommandItem.Droppable = true;
                                            objNewlineCommandItem = null;
                                        }

                                        if (objMatrixCommandItem != null)
                                        {
                                            objMatrixCommandItem.Droppable = true;
                                            objMatrixCommandItem = null;
                                        }

                                        break;
                                    }
                                case 21603 /*Tc*/:
                                    {
                                        AddCmdItem(21603, iSize, 1, objParseData);

                                        // Character spacing is recorded and also stored in the
                                        // text state, which each shown-text item later takes as
                                        // its TextState.
                                        var charSpace = objParseData[iSize - 1].ToFloat();
                                        tmpTSClone.CharSpace = charSpace;

                                        break;
                                    }
                                case 21623 /*Tw*/:
                                    {
                                        AddCmdItem(21623, iSize, 1, objParseData);

                                        var wordSpace = objParseData[iSize - 1].ToFloat();
                                        tmpTSClone.WordSpace = wordSpace;

                                        break;
                                    }
                                case 21626 /*Tz*/:
                                    {
                                        AddCmdItem(21626, iSize, 1, objParseData);

                                        var scale = objParseData[iSize - 1].ToFloat();
                                        // The operand is a percentage, stored as a factor: Tz 150
                                        // gives Scale 1.5.
                                        tmpTSClone.Scale = scale / 100.0f;

                                        break;
                                    }
                                case 21580 /*TL*/:
                                    {
                                        AddCmdItem(21580, iSize, 1, objParseData);

                                        var leading = objParseData[iSize - 1].ToFloat();
                                        // Leading is stored negated, so TL 14 leaves Leading at
                                        // -14; the move-with-leading and quote cases then pass it
                                        // as the vertical offset.
                                        tmpTSClone.Leading = leading * (-1.0f);

                                        break;
                                    }
                                case 21606 /*Tf*/:
                                    {
                                        AddCmdItem(21606, iSize, 2, objParseData);
                                        try
                                        {
                                            var fontSize = objParseData[iSize - 1].ToFloat();
                                            var fontName = new PDFName(objParseData[iSize - 2].ToString(), true);

                                            var pdfFont = m_oDoc.FontCatalog.Load(m_oDocObject, fontName.Value, false, false);
                                            tmpTSClone.PDFFont = pdfFont;
                                            tmpTSClone.FontSize = fontSize;
                                        }
                                        catch (Exception e)
                                        {
                                            DradeZa.Util.PDFUtil.Report.Err(e);
                                        }
                                        break;
                                    }
                                case 21618 /*Tr*/:
                                    {
                                        AddCmdItem(21618, iSize, 1, objParseData);

                                        tmpGSClone.GSCloneType = GSCloneEnum.Matrix;

                                        var render = objParseData[iSize - 1].ToInt();

                                        tmpTSClone.Render = render;

                                        break;
                                    }
                                case 21619 /*Ts*/:
                                    {
                                        AddCmdItem(21619, iSize, 1, objParseData);

                                        var rise = objParseData[iSize - 1].ToFloat();
                                        tmpTSClone.Rise = rise;

                                        break;
                                    }
                                case 21572 /*TD*/:
                                    {
                                        // TD operands: tx is the first of two, and the second,
                                        // here named leading, is the vertical move.
                                        var leading = objParseData[iSize - 1].ToFloat();
                                        var tx = objParseData[iSize - 2].ToFloat();

                                        // Consecutive moves with no shown text between them merge
                                        // into one item: after a move of (10, 0), a following TD 5
                                        // -12 flags the first item droppable and records one item
                                        // with offsets (15, -12), recorded under the same code as
                                        // the Td case.
                                        if (objNewlineCommandItem == null)
                                        {
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21604, iSize, 2, objParseData, tx, leading, localTM, tmpTSClone.TM);
                                        }
                                        else
                                        {
                                            // Calc and create New
                                            var o1 = tx + objNewlineCommandItem.XOffset;
                                            var o2 = leading + objNewlineCommandItem.YOffset;

                                            objNewlineCommandItem.Droppable = true; // Old CMD Marked Done
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21604, iSize, 2, objParseData, o1, o2, localTM, tmpTSClone.TM);

                                            objNewlineCommandItem.XOffset = o1;
                                            objNewlineCommandItem.YOffset = o2;
                                        }

                                        this.m_oParseCmdItemList.Add(objNewlineCommandItem);
                                        // Current only ever appends, therefore it is always in order

                                        // Post Setting
                                        tmpTSClone.Leading = leading; // Conditionally executed as it is not obvious

                                        // The text state advances by this operator's own operands,
                                        // not by the merged totals kept in the item.
                                        tmpTSClone.TextNewLine(tx, leading);

                                        break;
                                    }
                                case 21604: // Td
                                    {
                                        var tx = objParseData[iSize - 2].ToFloat();
                                        var ty = objParseData[iSize - 1].ToFloat();

                                        // Same merging as the TD case: Td 10 0 followed by Td 5
                                        // -12 leaves one live item with XOffset 15 and YOffset
                                        // -12, the first being flagged droppable.
                                        if (objNewlineCommandItem == null)
                                        {
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21604, iSize, 2, objParseData, tx, ty, localTM, tmpTSClone.TM);
                                        }
                                        else
                                        {
                                            // Calc and create New
                                            var o1 = tx + objNewlineCommandItem.XOffset;
                                            var o2 = ty + objNewlineCommandItem.YOffset;

                                            objNewlineCommandItem.Droppable = true; // Old CMD Marked Done
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21604, iSize, 2, objParseData, o1, o2, localTM, tmpTSClone.TM);

                                            objNewlineCommandItem.XOffset = o1;
                                            objNewlineCommandItem.YOffset = o2;
                                        }

                                        this.m_oParseCmdItemList.Add(objNewlineCommandItem);
                                        // Current only ever appends, therefore it is always in order

                                        tmpTSClone.TextNewLine(tx, ty);

                                        break;
                                    }
                                case 21546 /*T*/:
                                    {
                                        // Also execute the comment parse here!
                                        objNewlineCommandItem = new ParseCommandItemTextNewline(21546, iSize, 0, objParseData, 0, tmpTSClone.Leading, localTM, tmpTSClone.TM);

                                        this.m_oParseCmdItemList.Add(objNewlineCommandItem);
                                        tmpTSClone.TextNewLine(0, tmpTSClone.Leading);

                                        break;
                                    }
                                case 21613 /*Tm*/:
                                    {
                                        // A new text matrix replaces all pending positioning: any
                                        // pending newline is dropped and cleared, and any pending
                                        // matrix item is flagged droppable before being replaced
                                        // below.
                                        if (objNewlineCommandItem != null)
                                        {
                                            objNewlineCommandItem.Droppable = true;
                                            objNewlineCommandItem = null;
                                        }

                                        if (objMatrixCommandItem != null)
                                        {
                                            objMatrixCommandItem.Droppable = true;
                                        }

                                        var f = objParseData[iSize - 1].ToFloat();
                                        var e = objParseData[iSize - 2].ToFloat();
                                        var d = objParseData[iSize - 3].ToFloat();
                                        var c = objParseData[iSize - 4].ToFloat();
                                        var b = objParseData[iSize - 5].ToFloat();
                                        var a = objParseData[iSize - 6].ToFloat();

                                        // Matrix entries below 0.0005 in size are set to zero on
                                        // one diagonal only. When |a| is less than |b| the matrix
                                        // is taken as mainly rotated, so tiny a and d are zeroed;
                                        // otherwise tiny b and c are. For example a = 0.0003, b =
                                        // 1, c = -1, d = 0.0002 becomes a pure 90 degree turn with
                                        // a and d set to zero.
                                        var fa = System.Math.Abs(a);
                                        var fb = System.Math.Abs(b);

                                        // Distort only one side, closer to the other one
                                        if (fa < fb)
                                        {
                                            var fc = System.Math.Abs(d);
                                            if (fa < 0.0005f)
                                            {
                                                a = 0;
                                            }
                                            if (fc < 0.0005f)
                                            {
                                                d = 0;
                                            }
                                        }
                                        else
                                        {
                                            var fd = System.Math.Abs(c);
                                            if (fb < 0.0005f)
                                            {
                                                b = 0;
                                            }
                                            if (fd < 0.0005f)
                                            {
                                                c = 0;
                                            }
                                        }

                                        // The matrix item keeps the cleaned matrix and the current
                                        // localTM; the text state gets the same cleaned matrix, so
                                        // later text positions agree with what the item will
                                        // write.
                                        var tm = new BBMatrix(a, b, c, d, e, f);

                                        objMatrixCommandItem = new ParseCommandItemTextMatrix(21613, iSize, 6, objParseData, tm, localTM);

                                        this.m_oParseCmdItemList.Add(objMatrixCommandItem);

                                        tmpTSClone.TextMatrix(tm);

                                        break;
                                    }
                                case 34 /*"*/:
                                    {
                                        // This quote operator has three operands ahead of it: word
                                        // spacing at iSize - 3, character spacing at iSize - 2 and
                                        // the string at iSize - 1. Both spacings go into the text
                                        // state and are recorded as separate Tc and Tw items.
                                        tmpTSClone.CharSpace = objParseData[iSize - 2].ToFloat();
                                        tmpTSClone.WordSpace = objParseData[iSize - 3].ToFloat();

                                        AddCmdItem(21603, iSize - 1, 1, objParseData);
                                        AddCmdItem(21623, iSize - 2, 1, objParseData);
                                        
                                        // Also execute the comment parse here!
                                        if (objNewlineCommandItem == null)
                                        {
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21546, iSize, 0, objParseData, 0, tmpTSClone.Leading, localTM, tmpTSClone.TM);
                                        }
                                        else
                                        {
                                            var o1 = objNewlineCommandItem.XOffset;
                                            var o2 = tmpTSClone.Leading + objNewlineCommandItem.YOffset;

                                            objNewlineCommandItem.Droppable = true; // Old CMD Marked Done
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21546, iSize, 0, objParseData, o1, o2, localTM, tmpTSClone.TM);

                                            objNewlineCommandItem.XOffset = o1;
                                            objNewlineCommandItem.YOffset = o2;
                                        }

                                        this.m_oParseCmdItemList.Add(objNewlineCommandItem);
                                        tmpTSClone.TextNewLine(0, tmpTSClone.Leading);

                                        // The string is recorded under the same code as the plain
                                        // show case below, with the updated text state and current
                                        // matrix. An item whose text command is missing or has no
                                        // characters is dropped and nothing is linked or recorded.
                                        posCommandItem = new ParseCommandItemTextPositioning(m_oTextData, 21610, iSize, 1, objParseData, tmpTSClone, localTM, m_oHitTester);
                                        if (posCommandItem.TextCommand == null || posCommandItem.TextCommand.Chars.Count == 0)
                                        {
                                            posCommandItem = null; // Write nothing
                                        }
                                        else
                                        {
                                            // Only a non-empty item takes the pending begin-text
                                            // and newline links; unlike the plain show case, no
                                            // matrix link is taken here.
                                            _textCommandToParseItemMap.Add(posCommandItem.TextCommand, posCommandItem);
                                            
                                            if (beginTextMarker != null)
                                            {
                                                posCommandItem.BeginTextItem = beginTextMarker;
                                                beginTextMarker = null;
                                            }

                                            if (objNewlineCommandItem != null)
                                            {
                                                posCommandItem.PrecedingNewlineCommand = objNewlineCommandItem;
                                                objNewlineCommandItem = null;
                                            }

                                            this.m_oParseCmdItemList.Add(posCommandItem);
                                        }

                                        break;
                                    }
                                case 39 /*'*/:
                                    {
                                        // Also execute the comment parse here!
                                        if (objNewlineCommandItem == null)
                                        {
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21546, iSize, 0, objParseData, 0, tmpTSClone.Leading, localTM, tmpTSClone.TM);
                                        }
                                        else
                                        {
                                            var o1 = objNewlineCommandItem.XOffset;
                                            var o2 = tmpTSClone.Leading + objNewlineCommandItem.YOffset;

                                            objNewlineCommandItem.Droppable = true; // Old CMD Marked Done
                                            objNewlineCommandItem = new ParseCommandItemTextNewline(21546, iSize, 0, objParseData, o1, o2, localTM, tmpTSClone.TM);

                                            objNewlineCommandItem.XOffset = o1;
                                            objNewlineCommandItem.YOffset = o2;
                                        }

                                        this.m_oParseCmdItemList.Add(objNewlineCommandItem);
                                        // Current only ever appends, therefore it is always in order
                                        tmpTSClone.TextNewLine(0, tmpTSClone.Leading);

                                        // As in the double quote case, only items with characters
                                        // are mapped, linked and recorded.
                                        posCommandItem = new ParseCommandItemTextPositioning(m_oTextData, 21610, iSize, 1, objParseData, tmpTSClone, localTM, m_oHitTester);
                                        if (posCommandItem.TextCommand == null || posCommandItem.TextCommand.Chars.Count == 0)
                                        {
                                            posCommandItem = null; // Write nothing
                                        }
                                        else
                                        {
                                            _textCommandToParseItemMap.Add(posCommandItem.TextCommand, posCommandItem);

                                            if (beginTextMarker != null)
                                            {
                                                posCommandItem.BeginTextItem = beginTextMarker;
                                                beginTextMarker = null;
                                            }

                                            if (objNewlineCommandItem != null)
                                            {
                                                posCommandItem.PrecedingNewlineCommand = objNewlineCommandItem;
                                                objNewlineCommandItem = null;
                                            }

                                            this.m_oParseCmdItemList.Add(posCommandItem);
                                        }

                                        break;
                                    }
                                // Plain show: the item takes every pending link (matrix, newline,
                                // begin text), each of which is then cleared so it is used only
                                // once. CleanseData relies on these links to decide whether the
                                // item starts a line.
                                case 21610:
                                    {
                                        posCommandItem = new ParseCommandItemTextPositioning(m_oTextData, 21610, iSize, 1, objParseData, tmpTSClone, localTM, m_oHitTester);

                                        if (posCommandItem.TextCommand == null || posCommandItem.TextCommand.Chars.Count == 0)
                                        {
                                            // Do not even mark it as placable, EMPTY!
                                            posCommandItem = null;
                                        }
                                        else
                                        {
                                            _textCommandToParseItemMap.Add(posCommandItem.TextCommand, posCommandItem);

                                            // When a Tm directly precedes this text, the link lets
                                            // CleanseData later try to replace the absolute matrix
                                            // with a relative move.
                                            if (objMatrixCommandItem != null)
                                            {
                                                posCommandItem.PrecedingMatrixCommand = objMatrixCommandItem;
                                                objMatrixCommandItem = null;
                                            }

                                            if (objNewlineCommandItem != null)
                                            {
                                                posCommandItem.PrecedingNewlineCommand = objNewlineCommandItem;
                                                objNewlineCommandItem = null;
                                            }

                                            if (beginTextMarker != null)
                                            {
                                                posCommandItem.BeginTextItem = beginTextMarker;
                                                beginTextMarker = null;
                                            }

                                            this.m_oParseCmdItemList.Add(posCommandItem);
                                        }

                                        break;
                                    }
                                case 21578 /*TJ*/:
                                    {
                                        // Guards the backward read of the array operand; with no
                                        // operand collected the operator records nothing.
                                        if ((1 <= iSize) && (iSize <= objParseData.Length))
                                        {
                                            posCommandItem = new ParseCommandItemTextPositioning(m_oTextData, 21578, iSize, 1, objParseData, tmpTSClone, localTM, m_oHitTester);

                                            // Unlike the single-string cases, a TJ item is kept
                                            // whenever it has a text command, even one with no
                                            // characters.
                                            if (posCommandItem.TextCommand == null)
                                            {
                                                posCommandItem = null;
                                            }
                                            else
                                            {
                                                _textCommandToParseItemMap.Add(posCommandItem.TextCommand, posCommandItem);

                                                if (objMatrixCommandItem != null)
                                                {
                                                    posCommandItem.PrecedingMatrixCommand = objMatrixCommandItem;
                                                    objMatrixCommandItem = null;
                                                }

                                                if (objNewlineCommandItem != null)
                                                {
                                                    posCommandItem.PrecedingNewlineCommand = objNewlineCommandItem;
                                                    objNewlineCommandItem = null;
                                                }

                                                if (beginTextMarker != null)
                                                {
                                                    posCommandItem.BeginTextItem = beginTextMarker;
                                                    beginTextMarker = null;
                                                }

                                                m_oParseCmdItemList.Add(posCommandItem);
                                            }
                                        }
                                        break;
                                    }
                                #endregion
                                #region Colour Commands
                                case 0x6430:
                                    {
                                        // These two codes are recorded with two and six operands
                                        // respectively and change no tracked state.
                                        AddCmdItem(25648, iSize, 2, objParseData);
                                        break;
                                    }
                                case 0x6431:
                                    {
                                        AddCmdItem(25649, iSize, 6, objParseData);
                                        break;
                                    }
                                case 0x4353:
                                    {
                                        // Selecting a stroke colour space both records the item
                                        // and resolves the name through the page resources, so
                                        // later colour operators know how many components to read.
                                        AddCmdItem(0x4353, iSize, 1, objParseData);

                                        var strCSName = new PDFName(objParseData[iSize - 1].ToString(), true);
                                        tmpGSClone.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, strCSName);

                                        break;
                                    }
                                case 0x6373:
                                    {
                                        AddCmdItem(0x6373, iSize, 1, objParseData);

                                        var strCSName = new PDFName(objParseData[iSize - 1].ToString(), true);
                                        tmpGSClone.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, strCSName);

                                        break;
                                    }
                                case 0x5343:
                                case 0x53434E:
                                    {
                                        // The operand count passed here is iSize, so every operand
                                        // collected since the last operator belongs to this item.
                                        AddCmdItem(uiCommandBin4Bit, iSize, iSize, objParseData);

                                        tmpGSClone.GSCloneType = GSCloneEnum.Full;

                                        var cs = tmpGSClone.CurrentStrokeColorSpace;
                                        // For a pattern space the last operand names the pattern
                                        // and Build runs; no components are parsed in this branch.
                                        if (cs is CSPattern)
                                        {
                                            var csPattern = cs as CSPattern;
                                            csPattern.SetPattern(m_oDocObject, new PDFName(objParseData[iSize - 1].ToString(), true), true);
                                            csPattern.Build();
                                            break;
                                        }
                                        // Components are taken from the last compCount operands in
                                        // order: with compCount 3 and iSize 3 the indices are 0,
                                        // 1, 2. An index below zero is clamped to 0, so with iSize
                                        // 2 the first operand is read twice.
                                        var compCount = cs.ComponentCount;
                                        var comps = new float[compCount];
                                        for (var z = compCount; z > 0; z--)
                                        {
                                            var idx = iSize - z;
                                            if (idx < 0) idx = 0; // Should never go below zero, but miss match indices are know to exist when parsing files...could be poor seperator detection...

                                            comps[compCount - z] = objParseData[idx].ToFloat(); // COMPLETE FUCKING HOT SPOT - Got smarter here
                                        }
                                        cs.ParseColor(comps); // Is color picked up by hittester? => YES

                                        // Fixed parse hot spot...Also trace this call!               
                                        break;
                                    }
                                case 0x7363:
                                case 0x73636E:
                                    {
                                        AddCmdItem(uiCommandBin4Bit, iSize, iSize, objParseData);

                                        tmpGSClone.GSCloneType = GSCloneEnum.Full;

                                        var csb = tmpGSClone.CurrentFillColorSpace;

                                        // For a pattern fill space the last operand is the pattern
                                        // name; it is set before PaintType is checked, because
                                        // Pattern is read from the space after SetPattern.
                                        if (csb is CSPattern) // this case handles Type 1 and Type 2 patterns
                                        {
                                            var csPattern = csb as CSPattern;
                                            var patCSName = new PDFName(objParseData[iSize - 1].ToString(), true); // uh-oh hotspot

                                            // PatternPop seting the used pattern and if none is colored in,... will throw an exception, caught...
                                            csPattern.SetPattern(m_oDocObject, patCSName, true);

                                            // if is a type 2 pattern, try to set the fill color for the pattern
                                            if ((csPattern.Pattern is DradeZa.PDFGraphics.ColorSpace.Patterns.PatternTiling) && ((csPattern.Pattern as DradeZa.PDFGraphics.ColorSpace.Patterns.PatternTiling).PaintType == 2))
                                            {
                                                // Components sit before the name operand: with an
                                                // RGB base and iSize 4 (r g b /P), j runs 3, 2, 1
                                                // and reads indices 0, 1, 2. With no base space, the
                                                // pattern space itself sets the count.
                                                var newBaseCS = csPattern.BaseColorSpace;
                                                if (newBaseCS == null)
                                                    newBaseCS = csb; //have to reapply the same colorspace
                                                var fillColor = new float[newBaseCS.ComponentCount];
                                                for (int j = fillColor.Length; j > 0; j--)
                                                {
                                                    fillColor[fillColor.Length - j] = objParseData[iSize - j - 1].ToFloat();
                                                }
                                                csPattern.SetFillColor(fillColor, newBaseCS);
                                            }
                                            
                                            // Fixed parse hot spot...
                                            csPattern.Build( /* Should be redundent, good errhandling */);
                                        }
                                        else
                                        {
                                            // Fixed parse hot spot...
                                            var compCount = csb.ComponentCount;
                                            var comps = new float[compCount];
                                            for (var z = compCount; z > 0; z--)
                                            {
                                                var idx = iSize - z;
                                                if (idx < 0) idx = 0;  // Should never go below zero, but miss match indices are know to exist when parsing files...could be poor separator detection...

                                                comps[compCount - z] = objParseData[idx].ToFloat();  // COMPLETE FUCKING HOT SPOT - Got smarter here
                                            }
                                            csb.ParseColor(comps); // Is color picked up by hittester? => YES

                                            // Fixed parse hot spot...                            
                                        }

                                        break;
                                    }
                                // Color Attachment
                                case 0x47:
                                    {
                                        AddCmdItem(0x47, iSize, 1, objParseData);

                                        // Each of the gray, RGB and CMYK cases installs a new
                                        // device space of the matching kind in place of the
                                        // current one before parsing its fixed number of
                                        // components, so a later component operator reads that
                                        // many values.
                                        var csGrey = factory.CreateDeviceGray();

                                        // Added all this because he could not fucking take care of himself...and I was lazy
                                        tmpGSClone.CurrentStrokeColorSpace = csGrey;
                                        var value = objParseData[iSize - 1].ToFloat();
                                        var comps = new float[] { value };
                                        tmpGSClone.CurrentStrokeColorSpace.ParseColor(comps);
                                        break;
                                    }
                                case 0x67:
                                    {
                                        AddCmdItem(0x67, iSize, 1, objParseData);

                                        var csGrey = factory.CreateDeviceGray();

                                        // Added all this because he could not fucking take care of himself...and I was lazy
                                        tmpGSClone.CurrentFillColorSpace = csGrey;
                                        var value = objParseData[iSize - 1].ToFloat();
                                        var comps = new float[] { value };
                                        tmpGSClone.CurrentFillColorSpace.ParseColor(comps);
                                        break;
                                    }
                                case 0x5247:
                                    {
                                        AddCmdItem(0x5247, iSize, 3, objParseData);

                                        var csRGB = factory.CreateDeviceRGB();
                                        var comps = new float[3];

                                        // Added all this because he could not fucking take care of himself...and I was lazy
                                        tmpGSClone.CurrentStrokeColorSpace = csRGB;
                                        comps[0] = objParseData[iSize - 3].ToFloat();
                                        comps[1] = objParseData[iSize - 2].ToFloat();
                                        comps[2] = objParseData[iSize - 1].ToFloat();
                                        tmpGSClone.CurrentStrokeColorSpace.ParseColor(comps);
                                        break;
                                    }
                                case 0x7267:
                                    {
                                        AddCmdItem(0x7267, iSize, 3, objParseData);

                                        var csRGB = factory.CreateDeviceRGB();
                                        var comps = new float[3];

                                        // Added all this because he could not fucking take care of himself...and I was lazy
                                        tmpGSClone.CurrentFillColorSpace = csRGB;
                                        comps[0] = objParseData[iSize - 3].ToFloat();
                                        comps[1] = objParseData[iSize - 2].ToFloat();
                                        comps[2] = objParseData[iSize - 1].ToFloat();
                                        tmpGSClone.CurrentFillColorSpace.ParseColor(comps);
                                        break;
                                    }
                                case 0x4B:
                                    {
                                        AddCmdItem(0x4B, iSize, 4, objParseData);

                                        var csCMYK = factory.CreateDeviceCMYK();
                                        var comps = new float[4];

                                        // Added all this because he could not fucking take care of himself...and I was lazy
                                        tmpGSClone.CurrentStrokeColorSpace = csCMYK;
                                        comps[0] = objParseData[iSize - 4].ToFloat();
                                        comps[1] = objParseData[iSize - 3].ToFloat();
                                        comps[2] = objParseData[iSize - 2].ToFloat();
                                        comps[3] = objParseData[iSize - 1].ToFloat();
                                        tmpGSClone.CurrentStrokeColorSpace.ParseColor(comps);

                                        break;
                                    }
                                case 0x6B:
                                    {
                                        AddCmdItem(0x6B, iSize, 4, objParseData);

                                        var csCMYK = factory.CreateDeviceCMYK();
                                        var comps = new float[4];

                                        // Added all this because he could not fucking take care of himself...and I was lazy
                                        tmpGSClone.CurrentFillColorSpace = csCMYK;
                                        comps[0] = objParseData[iSize - 4].ToFloat();
                                        comps[1] = objParseData[iSize - 3].ToFloat();
                                        comps[2] = objParseData[iSize - 2].ToFloat();
                                        comps[3] = objParseData[iSize - 1].ToFloat();
                                        tmpGSClone.CurrentFillColorSpace.ParseColor(comps);

                                        break;
                                    }
                                // Shading Operator
                                case 0x7368 /*sh*/:
                                    {
                                        // Shading is recorded with its one name operand and
                                        // changes no tracked state.
                                        AddCmdItem(0x7368, iSize, 1, objParseData);

                                        break;
                                    }
                                // Inline Image Operator
                                case 0x4249: // BI=>ID=>ImgStreamData=>EI
                                    {
                                        // SRC: "Inline images".."Inline image objects are not themselves stream objects;
                                        // rather, they are too small to justify the overhead of separate stream objects."
                                        var inlineCmd = new ParseCommandItemInLine(m_oContentStream.GetInlineImage(), BBMatrix.Identity, null);
                                        m_oParseCmdItemList.Add(inlineCmd);

                                        break;
                                    }
                                // XObject Operator
                                case 0x446F: // "Do"
                                    {
                                        // The operand names an entry in the XObject resources;
                                        // anything that is not a stream is only reported.
                                        var xName = new PDFName(objParseData[iSize - 1].ToString(), true);
                                        var obj = m_oDocObject.GetResource("XObject", xName.Value);

                                        if (obj is PDFStream)
                                        {
                                            var objXObject = obj as PDFStream;
                                            // Subtype is cast straight to PDFName; a missing or
                                            // mistyped entry throws, and the per-operator catch
                                            // handles it.
                                            var subType = (objXObject["Subtype"] as PDFName).Value;

                                            switch (subType)
                                            {
                                                case "Image":
                                                    {
                                                        AddCmdItem(0x446F, iSize, 1, objParseData);

                                                        break;
                                                    }
                                                case "Form":
                                                    {
                                                        // A form already in the ancestor set would recurse
                                                        // forever, so it is skipped with a debug message and
                                                        // no item is recorded.
                                                        if (m_oParentFormPtrs.Contains(objXObject.PDFXRefPtr))
                                                        {
                                                            DradeZa.Util.PDFUtil.Report.Debug("PDFContentCleanseTextPositioning.ParseCleanseData", "XObject reference loop found");
                                                            break;
                                                        }

                                                        // Mark it as done, dont resave
                                                        posCommandItem = null;

                                                        // State is saved around the nested form so anything
                                                        // the nested parse changes on the shared objects is
                                                        // undone by the pops in finally.
                                                        pgStkGSClone.Push(tmpGSClone);
                                                        tmpGSClone.GSCloneType = GSCloneEnum.Full;

                                                        gStackMatrix.Push(localTM.Clone());
                                                        pgStkTSClone.Push(tmpTSClone.Clone());
                                                        try
                                                        {

                                                        // TrimToLength runs before the form wrapper is
                                                        // built, so FormObject reads the stream as trimmed.
                                                        objXObject.TrimToLength(m_oDoc, false);

                                                        var formObance = new DradeZa.FormObject(m_oDocObject, objXObject);

                                                        // Both caches start at the form's current BBox;
                                                        // CleanseData later writes the New entry back into
                                                        // the form dictionary, so work during cleansing can
                                                        // replace it.
                                                        m_oTextData.BBoxCacheOld[formObance] = formObance.BBox;
                                                        m_oTextData.BBoxCacheNew[formObance] = formObance.BBox;

                                                        var formCleanse = GetFormCleanse(formObance);

                                                        if (formCleanse != null)
                                                        {
                                                            // The nested parse starts from the current localTM
                                                            // with a user unit of 1.
                                                            formCleanse.RunProcessBeginForm(formObance, localTM, 1.0f);
                                                        }

                                                        // The form item holds the nested instance so
                                                        // CleanseData can run its cleansing in turn.
                                                        var oDoObj = new ParseCommandItemFormObject(objParseData[iSize - 1], localTM, formCleanse, true);

                                                        this.m_oParseCmdItemList.Add(oDoObj);
                                                        }
                                                        finally
                                                        {

                                                        // Pops only when something is on the stack; the
                                                        // pushes above happen before this try, so each is
                                                        // matched here even if the nested parse throws.
                                                        if (0 < pgStkGSClone.Count)
                                                        {
                                                            tmpGSClone = pgStkGSClone.Pop();

                                                            tmpTSClone = pgStkTSClone.Pop();
                                                            localTM = gStackMatrix.Pop();
                                                        }
                                                        }
                                                        break;
                                                    }
                                                default:
                                                    DradeZa.Util.PDFUtil.Report.Msg("XObject//Found", "Found : " + subType);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            DradeZa.Util.PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                        }

                                        break;
                                    }
                                // Marked Content
                                case 0x4D50: // MP
                                    {
                                        AddCmdItem(0x4D50, iSize, 1, objParseData);

                                        break;
                                    }
                                case 0x4450: // DP
                                    {
                                        AddCmdItem(0x4450, iSize, 2, objParseData);

                                        break;
                                    }
                                case 0x424D43: // BMC
                                    {
                                        AddCmdItem(0x424D43, iSize, 1, objParseData);

                                        break;
                                    }
                                case 0x424443: // BDC
                                    {
                                        AddCmdItem(0x424443, iSize, 2, objParseData);

                                        break;
                                    }
                                case 0x454D43: // EMC
                                    {
                                        AddCmdItem(0x454D43);

                                        break;
                                    }
                                case 0x4258: // BX
                                    {
                                        AddCmdItem(0x4258);

                                        break;
                                    }
                                case 0x4558: // EX
                                    {
                                        AddCmdItem(0x4558);

                                        break;
                                    }
                                default:
                                    {
                                        // Any token that is not a known operator is kept as an
                                        // operand; continue skips the reset of iSize and the count
                                        // increment.
                                        objParseData[iSize++] = blockstream;
                                        continue;
                                    }
                            }

                            #endregion

                            // Operands never carry over from one operator to the next.
                            iSize = 0;
                        }
                        catch (Exception e)
                        {
                            // An error in one operator is reported and parsing carries on. iSize
                            // is reset in that case too, so that operator's operands are dropped
                            // from the stack.
                            DradeZa.Util.PDFUtil.Report.Err(e);
                            // An error in one operator is reported and parsing carries on.
                            iSize = 0;
                        }
                    }

                    // Runs only after an operator or a caught error, never after an operand.
                    ++count;
                }
            }
            finally
            {
                // What is left on the graphics state stack becomes the stack count, so saves that
                // were never restored remain visible after the parse.
                if (pgStkGSClone != null) m_iStackCount = pgStkGSClone.Count;
                m_oContentStream.DataStreamRelease();
                objParseData = null;

                tmpGSClone = null;
                pgStkGSClone = null;

                // Removed on every exit, including cancel and errors, so a sibling form elsewhere
                // in the page is not mistaken for a loop.
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);

                DradeZa.Util.PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }

            return true;
        }

        /// <summary>
        /// Walks back through text commands, via the map, until it reaches an item that has a
        /// matrix or newline link, which marks the start of its line. The walk also stops when the
        /// previous command is null or has no item in this instance's map; either way the last item
        /// reached is returned, which may be the input itself.
        /// </summary>
        public ParseCommandItemTextPositioning GetLineStartCommandItem(ParseCommandItemTextPositioning pCommandItem)
        {
            var commandItem = pCommandItem;

            while (commandItem.PrecedingMatrixCommand == null && commandItem.PrecedingNewlineCommand == null)
            {
                var precedingTextCommand = commandItem.TextCommand.Previous;
                ParseCommandItemTextPositioning precedingCommandItem;
                if (precedingTextCommand != null && _textCommandToParseItemMap.TryGetValue(precedingTextCommand, out precedingCommandItem))
                {
                    commandItem = precedingCommandItem;
                }
                else
                {
                    break;
                }
            }

            return commandItem;
        }

        /// <summary>
        /// Second pass over the parsed items. Text items may trade an absolute matrix for a
        /// relative move or the reverse; form items cleanse their own items and get their bounding
        /// box written back. The base then runs graphics state and optional content correction.
        /// Always returns true; exceptions pass on to RunProcess.
        /// </summary>
        protected override internal bool CleanseData()
        {
            var count = m_oParseCmdItemList.Count;
            for (var i = 0; i < count; i++)
            {
                var commandItem = m_oParseCmdItemList[i];
                if (commandItem is ParseCommandItemTextPositioning)
                {
                    // If the text command has a matrix or newline command attached to it, then
                    // check if this line continues (based on X position) the current line. If not,
                    // this can happen due to apps like ABBYY that create lines in column order instead of
                    // resloving to reading order, then re-write it as a newline command instead.
                    var posCommandItem = commandItem as ParseCommandItemTextPositioning;
                    // Matrix case: compares this command's text position matrix with the line
                    // start of the text just before it. The product with the inverse, with
                    // translation removed, is close to identity when both share rotation and
                    // scale.
                    if (posCommandItem.PrecedingMatrixCommand != null)
                    {
                        var txtCommand = posCommandItem.TextCommand;
                        var prevTxtCommand = txtCommand.Previous;
                        ParseCommandItemTextPositioning prevCommandItem;
                        if (prevTxtCommand != null && _textCommandToParseItemMap.TryGetValue(prevTxtCommand, out prevCommandItem))
                        {
                            var lineStart = GetLineStartCommandItem(prevCommandItem);
                            var lineStartCommand = lineStart.TextCommand;
                            var commandMatrix = txtCommand.TextPositionMatrix;
                            var lineStartLineMatrixInv = BBMatrix.Invert(lineStartCommand.TextPositionMatrix);
                            var combMatrix = BBMatrix.Multiply(commandMatrix, lineStartLineMatrixInv);
                            // Translation is removed on purpose, so a shift along the same line or
                            // to another place still passes.
                            combMatrix.Translate(-combMatrix.OffsetX, -combMatrix.OffsetY);
                            var done = combMatrix.IsCloseToIdentity;
                            // The text states are compared with ==, so the merge needs the same
                            // TextState value on both items.
                            var sameTextState = (posCommandItem.TextState == lineStart.TextState);
                            // The merge also needs no begin text between the items, and either a
                            // line start that is not marked end of line or an earlier matching
                            // line start found with a 0.075 tolerance.
                            if (done && (posCommandItem.BeginTextItem == null) && sameTextState && (!lineStartCommand.EndOfLine || (txtCommand.FindPreviousMatchingLineStartCommand(0.075f) != null)))
                            {
                                posCommandItem.PrecedingMatrixCommand.Droppable = true;
                                if (posCommandItem.PrecedingNewlineCommand != null)
                                {
                                    posCommandItem.PrecedingNewlineCommand.Droppable = true;
                                    posCommandItem.PrecedingNewlineCommand = null;
                                }
                                // Both start points go into the line start's text space, so the
                                // offset is relative to that line: a line start at (100, 700) and
                                // this command at (250, 700) under an identity matrix give an
                                // offset of (150, 0).
                                var lineStartPt = lineStartLineMatrixInv.TransformPoint(lineStartCommand.StartPoint);
                                var commandStartPt = lineStartLineMatrixInv.TransformPoint(txtCommand.StartPoint);
                                var xOffset = commandStartPt.X - lineStartPt.X;
                                var yOffset = commandStartPt.Y - lineStartPt.Y;

                                // The relative newline is built with the line start's CTM and text
                                // matrix, the frame its offset was measured in.
                                posCommandItem.AddSubCmd(new ParseCommandItemTextNewline(xOffset, yOffset, lineStart.CTM, lineStartCommand.TM));
                            }
                        }
                    }
                    else if (posCommandItem.PrecedingNewlineCommand != null)
                    {
                        var newlineCommand = posCommandItem.PrecedingNewlineCommand;
                        var txtCommand = posCommandItem.TextCommand;
                        // Newline case: a move that does not continue the current line and has no
                        // matching earlier line start is turned back into an absolute text matrix
                        // built from the item's CTM and the command's TM.
                        if (!newlineCommand.ContinuesCurrentLine && txtCommand.FindPreviousMatchingLineStartCommand(0.075f) == null)
                        {
                            newlineCommand.Droppable = true;
                            posCommandItem.AddSubCmd(new ParseCommandItemTextMatrix(posCommandItem.CTM, txtCommand.TM));
                        }
                    }
                }
                else if (commandItem is ParseCommandItemFormObject)
                {
                    var formCommandItem = commandItem as ParseCommandItemFormObject;
                    // The nested items are cleansed first, and only then is the bounding box
                    // written back from the New cache.
                    formCommandItem.CleanseData();

                    var formObj = formCommandItem.FormObject;

                    BBRectangleF newBbox;
                    if (formObj != null && m_oTextData.BBoxCacheNew.TryGetValue(formObj, out newBbox))
                    {
                        // Edit is called on the form's dictionary reference before BBox is
                        // replaced.
                        m_oDoc.Edit(formObj.PDFDict.PDFXRefPtr);
                        formObj.PDFDict["BBox"] = DradeZa.PDFTypes.Extended.PDFRectangle.RectangleFToArray(newBbox);
                    }
                }
            }

            // Graphics state correction runs before optional content, once all text and form items
            // have been handled.
            CleanseDataGSCorrection();
            CleanseDataOptionalContent();

            return true;
        }
    }
}
