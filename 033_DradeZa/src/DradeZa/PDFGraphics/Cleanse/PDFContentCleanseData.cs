/*
 * Parses a PDF content stream into a list of command items and then rewrites that list to repair
 * the page's content. The rewrite drops clipping paths that wrap text and recolours or drops
 * hyperlink fills. It also merges runs of adjacent image strips into one new image, or replaces
 * them with a solid-colour rectangle. RunProcess wraps the base run in a document transaction and
 * sets soft-mask flags on three command-item classes while it runs. ParseCleanseData fills
 * m_oParseCmdItemList, tracking the graphics state and CTM through q/Q stacks, and cleanses each
 * form XObject it meets with a nested instance. CleanseData then walks the list, marks items
 * Droppable and hands each collected image run to CleanseImages.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
    using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
    using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
    using DradeZa.PDFGraphics.ColorSpace;
    using DradeZa.PDFGraphics.DrawImage;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    using Mirilix.Utilities.Redline;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    internal class PDFContentCleanseData : PDFContentCleanseBase
    {
        #region Enums

        /// <summary>
        /// Used to determine what actions need to be take when image sequences are parsed.
        /// </summary>
        private enum CombineImageType
        {
            /// <summary>
            /// No image run has been classified yet; a run with this type joins with the next image
            /// whatever that image's type is.
            /// </summary>
            None = 0,
            /// <summary>
            /// The run holds opaque images, each framed as q, cm, image, Q; DropImageCommands drops
            /// exactly those four items per image.
            /// </summary>
            Normal = 1,
            /// <summary>
            /// The run holds transparent images; besides q, cm, image and Q, DropImageCommands also
            /// drops the shape fill and transparency items before them, unless the image is on the
            /// no-cleanse list.
            /// </summary>
            Transparent = 2,
            /// <summary>
            /// Used only for single transparent one-pixel images. DropImageCommands removes just
            /// the background fill (and its colour item) before the image and keeps the image
            /// itself.
            /// </summary>
            BackgroundOnly = 3,
        }

        #endregion

        #region Variables

        /// <summary>
        /// Options that switch each repair on or off (text clipping, striped image combining,
        /// solid-colour images, masks) and supply the HyperlinkMgr. The same object is handed
        /// unchanged to nested form cleanses.
        /// </summary>
        private PDFContentCleanseOptions m_oCleanseOptions;
        /// <summary>
        /// ExtGState with full opacity and Normal blending. It is created and added as a resource
        /// on first use by GetDefaultGState and then reused, so one instance adds at most one such
        /// resource.
        /// </summary>
        private PDFExtendedGraphicsState m_oDefaultGState;

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the base process inside a "Repair Content" transaction. The transaction is
        /// committed when the base run completes or when a nested form cleanse asked for a page
        /// reload, and cancelled otherwise. The returned value is the base result alone, so a
        /// reload request by itself does not make this return true.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            bool lComplete = false;
            try
            {
                // The three soft-mask flags are static on their classes and stay true only for
                // this run; the finally block sets them back to false even when the base run
                // throws.
                ParseCommandItemImage.SetSoftMask(true);
                ParseCommandItemFormObject.SetSoftMask(true);

                ParseCommandItemTextFont.SetSoftMask(true);

                m_oDoc.TransactionStart("Repair Content");
                lComplete = base.RunProcess(pDoUnload);
                // m_bRequiresPageReload is set during parsing when a form XObject's own cleanse
                // reported success. Such a change is committed even if this stream itself changed
                // nothing.
                if (lComplete || this.m_bRequiresPageReload)
                {
                    if (this.m_bRequiresPageReload)
                    {
                        // The page is reloaded before the transaction ends, so the reload happens
                        // inside the committed transaction.
                        m_oDoc.ThreadSoftReloadPage(true);
                    }
                    
                    m_oDoc.TransactionEnd();
                }
                else
                {
                    // Nothing changed here or in any nested form, so the transaction is rolled
                    // back.
                    m_oDoc.TransactionCancel(true);
                }

            }
            finally
            {
                ParseCommandItemImage.SetSoftMask(false);
                ParseCommandItemFormObject.SetSoftMask(false);
                ParseCommandItemTextFont.SetSoftMask(false);
            }
            return lComplete;
        }

        #endregion

        #region Protected\Internal Methods

        /// <summary>
        /// The base class gets RectangleF.Empty as its region. The default ExtGState starts as null
        /// so that GetDefaultGState creates it on first demand.
        /// </summary>
        internal PDFContentCleanseData(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, PDFContentCleanseOptions pPDFContentCleanseOptions, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, RectangleF.Empty, pProgressID)
        {
            m_oCleanseOptions = pPDFContentCleanseOptions;
            m_oDefaultGState = null;
        }

        /// <summary>
        /// Builds the cleanse for a form XObject met by a Do operator. It uses the form's own data
        /// streams and the same options, and passes progress ID -1. This instance's resource
        /// pointer manager is handed on so the nested and outer cleanses work with one manager.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            PDFContentCleanseBase cleanse = new PDFContentCleanseData(m_oDoc, formObject, formObject.GetDataStreamList(), m_oCleanseOptions, -1);
            cleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return cleanse;
        }

        /// <summary>
        /// Parses the content stream to build command items and perform minor updates to the parse.
        /// </summary>
        /// <returns>Returns if succeeded.</returns>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            // Operand tokens accumulate in lTokens through StoreToken until a short token matches
            // an operator. The operator's case reads its operands backwards from
            // lCurrentTokenIndex, emits a command item and updates the tracked state, and the
            // index is then reset to 0. The method returns false when there is no stream, when the
            // stream fails to load, on cancel, when the operand buffer is full or on any
            // exception. It returns true once m_bParseComplete ends the loop.
            CheckRebuildLength(m_oDoc);

            if (!HasDataStream() || !DataStreamLoad())
            {
                return false;
            }

            // Size of the operand buffer. An operator preceded by more than 64 operands makes
            // StoreToken fail, and the whole parse then returns false.
            const int cMaxTokenCount = 64;

            // Counts operators only, not operands; it drives the progress update below.
            int lCommandCount = 0;
            // Hyperlink colour key taken from the last rg fill colour. It is set only while
            // hyperlinks are post-processed, and re uses it to look up and update hyperlink info.
            Color lURIColor = default(Color);
            // Tracked graphics state for the current q level. When the caller passes no default
            // colour space, stroke and fill both start as 8-bit DeviceGray.
            BuildGraphicsStates lBGStates = new BuildGraphicsStates(null,
                                                                    (pDefaultStrockCS != null) ? pDefaultStrockCS : new DeviceGray(8),
                                                                    (pDefaultFillCS != null) ? pDefaultFillCS : new DeviceGray(8));
            // lFromGStack, lMatrixGStack and lCommandItemQStack are pushed together on q and
            // popped together on Q, so their counts stay equal and a Q always finds its own q
            // item, state and CTM.
            Stack<BuildGraphicsStates> lFromGStack = new Stack<BuildGraphicsStates>(32);
            Stack<Matrix> lMatrixGStack = new Stack<Matrix>(64);

            // Current transformation matrix, updated by each cm and restored from lMatrixGStack on
            // Q.
            Matrix lCurrentMatrix = new Matrix();

            Stack<ParseCommandItem> lCommandItemQStack = new Stack<ParseCommandItem>(64);
            ParseCommandItem lCQRestore;

            int lCurrentTokenIndex = 0;

            PDFBlock[] lTokens = BuildBlockDataArray(cMaxTokenCount);

            // Stop before the try block when parsing has already finished or the user cancelled;
            // the stream loaded above is released here because the finally block is not yet in
            // effect.
            if (m_bParseComplete || m_bCancelParseUser)
            {
                DataStreamRelease();
                return false;
            }

            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseData");
                ProgressInitalize(m_iProgressID);

                // lHasHLRect is set by re and cleared by every path-painting or clipping operator.
                // While it is set, the next f or f* is emitted as a shape item carrying lHLRect.
                // lAnnotationIndex goes up on BT and down on ET, so it is above zero inside a text
                // object.
                bool lHasHLRect = false;
                RectangleF lHLRect = RectangleF.Empty;
                int lAnnotationIndex = 0;

                // Loop thru the tokens
                while (true)
                {
                    // The check runs on every token, operands included, so while the operator
                    // count sits at a multiple of 100 the progress is updated for each token. For
                    // example, every token before the first operator triggers an update while the
                    // count is still 0.
                    if (lCommandCount % 100 == 0)
                    {
                        ProgressUpdateLoad(true);
                    }

                    // Normal end of the stream leaves the loop and returns true. A user cancel
                    // returns false instead, with the finally block still releasing the stream.
                    if (m_bParseComplete)
                    {
                        break;
                    }

                    if (m_bCancelParseUser)
                    {
                        return false;
                    }

                    // Null and empty tokens are skipped without touching the operand buffer.
                    PDFBlock lToken = GetToken();

                    if (lToken != null)
                    {
                        int lTokenLength = lToken.Count;
                        int lTokenValue;

                        if (lTokenLength > 0)
                        {
                            // A fresh HyperlinkInfo for each token; only the re case fills and
                            // reads it.
                            HyperlinkInfo tHyperlinkInfo = new HyperlinkInfo();

                            // Only tokens of one to three bytes can be operators. Longer tokens,
                            // and short ones matching no case, are stored as operands.
                            if (lTokenLength <= 3)
                            {
                                try
                                {
                                    // The token bytes become an integer key that is compared with
                                    // the case labels, each of which carries its operator in a
                                    // trailing comment.
                                    lTokenValue = lToken.ToIntBin4();

                                    switch (lTokenValue)
                                    {
                                        case 100: //d
                                            // Operators that change dash, rendering intent,
                                            // ExtGState entries, colour or shading set GSCloneType
                                            // to Full, while cm, Tr and clipping set it to Matrix.
                                            // Operators that leave it alone do not change the
                                            // value set earlier at this q level.
                                            lBGStates.GSCloneType = GSCloneEnum.Full;
                                            // AddCmdItem takes the last N stored operands with the
                                            // operator. For "[3] 0 d" the index is 2 and both
                                            // slots 0 and 1 go into the item.
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 29289: //ri
                                            lBGStates.GSCloneType = GSCloneEnum.Full;
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 99: //c
                                            // Path construction goes through AddSubCmdItem rather
                                            // than AddCmdItem. The count is the operator's fixed
                                            // operand count, so c takes six coordinates.
                                            AddSubCmdItem(lTokenValue, lCurrentTokenIndex, 6, lTokens);
                                            break;

                                        case 119: //w
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            // lCurrentTokenIndex - 1 is the last operand stored.
                                            // In "2 w" the index is 1 and lTokens[0] holds "2".
                                            // Any exception in operator handling, such as a
                                            // missing operand making the index negative, is
                                            // reported by the catch below and fails the parse.
                                            lBGStates.SetLineWidth(lTokens[lCurrentTokenIndex - 1].ToFloat());
                                            break;

                                        case 074: //J
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            lBGStates.SetLineCap(lTokens[lCurrentTokenIndex - 1].ToInt());
                                            break;

                                        case 106: //j
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            lBGStates.SetLineJoin(lTokens[lCurrentTokenIndex - 1].ToInt());
                                            break;

                                        case 077: //M
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            lBGStates.SetMiterLimit(lTokens[lCurrentTokenIndex - 1].ToFloat());
                                            break;

                                        case 105: //i
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 109: //m
                                            AddSubCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 108: //l
                                            AddSubCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 118: //v
                                            AddSubCmdItem(lTokenValue, lCurrentTokenIndex, 4, lTokens);
                                            break;

                                        case 121: //y
                                            AddSubCmdItem(lTokenValue, lCurrentTokenIndex, 4, lTokens);
                                            break;

                                        case 104: //h
                                            AddSubCmdItem(lTokenValue);
                                            break;

                                        case 26483: //gs
                                            {
                                                // The gs item is emitted before the lookup, so it
                                                // stays in the list even when the named ExtGState is
                                                // missing. Only LW, LC, LJ and ML are copied into
                                                // the tracked state; the other listed keys only
                                                // force a Full clone.
                                                AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                                lBGStates.GSCloneType = GSCloneEnum.Full;

                                                PDFName lResourceName = new PDFName(lTokens[lCurrentTokenIndex - 1].ToString(), true);
                                                // The ExtGState entry is dereferenced, so both
                                                // direct and indirect dictionaries are handled;
                                                // anything that is not a dictionary ends the case.
                                                PDFDictionary lExtGState = m_oDoc.DereferenceObject(m_oDocObject.GetResource("ExtGState", lResourceName.Value)) as PDFDictionary;

                                                if (lExtGState == null)
                                                {
                                                    break;
                                                }

                                                ICollection<string> lKeys = lExtGState.GetKeys();

                                                foreach (String lKey in lKeys)
                                                {
                                                    PDFObject lValue = lExtGState[lKey];
                                                    if (lValue != null)
                                                    {
                                                        switch (lKey)
                                                        {
                                                            case "LW": //line width
                                                                // A value that is not a PDFNumber gives a null here,
                                                                // and the resulting exception fails the parse
                                                                // through the catch below.
                                                                lBGStates.SetLineWidth((lValue as PDFNumber).ValueFloat);
                                                                break;

                                                            case "LC": //line cap
                                                                lBGStates.SetLineCap((lValue as PDFNumber).ValueInt);
                                                                break;

                                                            case "LJ": //line join
                                                                lBGStates.SetLineJoin((lValue as PDFNumber).ValueInt);
                                                                break;

                                                            case "ML": //miter limit
                                                                lBGStates.SetMiterLimit((lValue as PDFNumber).ValueFloat);
                                                                break;

                                                            case "D": //dashed lines
                                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                                break;

                                                            case "Font": //font
                                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                                PDFUtil.Report.MsgSilent("Reactor\\GraphicsState", "Found Font Entry");
                                                                break;

                                                            case "BM": //blending mode
                                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                                break;
                                                            case "CA": //alpha for stroking operations
                                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                                break;

                                                            case "ca": //alpha for non-stroking operations
                                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                            break;

                                        case 113: //q
                                            // On q, the command item is stored with a clone of the
                                            // current CTM, and the current state object is saved.
                                            // Parsing continues with a clone of that state, so
                                            // changes inside q...Q leave the saved object
                                            // untouched until Q restores it.
                                            lCommandItemQStack.Push(AddCmdItemMatrix(lTokenValue, lCurrentMatrix.Clone()));
                                            lFromGStack.Push(lBGStates);
                                            lBGStates = lBGStates.Clone();
                                            lMatrixGStack.Push(lCurrentMatrix.Clone());
                                            break;

                                        case 081: //Q
                                            // A Q with no open q is ignored entirely; no item is
                                            // emitted for it.
                                            if (lFromGStack.Count > 0)
                                            {
                                                lCQRestore = lCommandItemQStack.Pop();

                                                // GSDrawRequired is asked whether a text object is
                                                // open. When it returns true, the matching q item is
                                                // marked Droppable and no Q item is emitted, so
                                                // neither half of the pair is kept. Otherwise the Q
                                                // item is added normally.
                                                if (lBGStates.GSDrawRequired(lAnnotationIndex > 0))
                                                {
                                                    lCQRestore.Droppable = true;
                                                }
                                                else
                                                {
                                                    AddCmdItem(lTokenValue);
                                                }

                                                lBGStates = lFromGStack.Pop();
                                                // The matrix being replaced is disposed before the
                                                // saved clone takes its place. Because q pushed
                                                // clones, later cm operations never altered the
                                                // saved copy.
                                                lCurrentMatrix.Dispose();
                                                lCurrentMatrix = lMatrixGStack.Pop();
                                            }

                                            break;

                                        case 25453: //cm
                                            lBGStates.GSCloneType = GSCloneEnum.Matrix;
                                            // Operands a b c d e f are stored in that order, so f
                                            // is the last operand and a is six back.
                                            float lF = lTokens[lCurrentTokenIndex - 1].ToFloat();
                                            float lE = lTokens[lCurrentTokenIndex - 2].ToFloat();
                                            float ld = lTokens[lCurrentTokenIndex - 3].ToFloat();
                                            float lc = lTokens[lCurrentTokenIndex - 4].ToFloat();
                                            float lb = lTokens[lCurrentTokenIndex - 5].ToFloat();
                                            float la = lTokens[lCurrentTokenIndex - 6].ToFloat();
                                            Matrix lTransform = new Matrix(la, lb, lc, ld, lE, lF);
                                            // Matrix.Multiply uses prepend order by default, so
                                            // the CTM becomes lTransform × CTM, the same order PDF
                                            // uses for cm. After "1 0 0 1 10 20 cm" under
                                            // identity, the CTM translates by (10, 20).
                                            lCurrentMatrix.Multiply(lTransform);
                                            // The cm item carries only this operator's matrix,
                                            // while q items carry the CTM accumulated at q.
                                            // CleanseImages relies on that split when it reads the
                                            // items two and one places before an image.
                                            AddCmdItemMatrix(lTokenValue, lTransform, lCurrentTokenIndex, 6, lTokens);
                                            break;

                                        case 17235: //CS - stroking colorspace
                                            {
                                                AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                                PDFName lName = new PDFName(lTokens[lCurrentTokenIndex - 1].ToString(), true);
                                                // The name is resolved against this object's
                                                // resources. Later SC/SCN operators read the
                                                // component count of the result.
                                                lBGStates.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, lName);
                                                break;
                                            }

                                        case 25459: //cs - non-stroking colorspace
                                            {
                                                AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                                PDFName lName = new PDFName(lTokens[lCurrentTokenIndex - 1].ToString(), true);
                                                lBGStates.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, lName);
                                                break;
                                            }

                                        case 21315: //SC
                                        case 5456718: //SCN
                                            {
                                                // Pattern colour spaces keep all stored operands,
                                                // which may include a pattern name, without parsing
                                                // a colour. A null colour space breaks out before
                                                // any item is added, so the operator is left out of
                                                // the list.
                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                AColorSpace lColorSpace;
                                                lColorSpace = lBGStates.CurrentStrokeColorSpace;

                                                if (lColorSpace is CSPattern)
                                                {
                                                    AddCmdItem(lToken.ToIntBin4(), lCurrentTokenIndex, lCurrentTokenIndex, lTokens);
                                                    break;
                                                }

                                                if (lColorSpace == null)
                                                {
                                                    break;
                                                }

                                                int lComponentCount = lColorSpace.ComponentCount;
                                                float[] lValues = new float[lComponentCount];

                                                //Because we can't go thru the lTokens backwards we need to loop thru this backwards to get them in the right order
                                                for (int i = lComponentCount; i > 0; i--)
                                                {
                                                    int lIndex = (lCurrentTokenIndex - i) < 0 ? 0 : lCurrentTokenIndex - i;
                                                    lValues[lComponentCount - i] = lTokens[lIndex].ToFloat();
                                                }
                                                // The item takes every stored operand (the count is
                                                // lCurrentTokenIndex) together with the parsed
                                                // colour.
                                                AddCmdItemColor(lToken.ToIntBin4(), lCurrentTokenIndex, lCurrentTokenIndex, lTokens, lColorSpace.ParseColor(lValues));
                                                break;
                                            }

                                        case 29539: //sc
                                        case 7562094: //scn
                                            {
                                                lBGStates.GSCloneType = GSCloneEnum.Full;
                                                AColorSpace lColorSpace;
                                                lColorSpace = lBGStates.CurrentFillColorSpace;

                                                if (lColorSpace is CSPattern)
                                                {
                                                    AddCmdItem(lToken.ToIntBin4(), lCurrentTokenIndex, lCurrentTokenIndex, lTokens);
                                                    break;
                                                }

                                                if (lColorSpace == null)
                                                {
                                                    break;
                                                }

                                                int lComponentCount = lColorSpace.ComponentCount;
                                                float[] lValues = new float[lComponentCount];

                                                //Because we can't go thru the lToken list backwards we need to loop thru this backwards to get them in the right order
                                                for (int i = lComponentCount; i > 0; i--)
                                                {
                                                    int lIndex = (lCurrentTokenIndex - i) < 0 ? 0 : lCurrentTokenIndex - i;
                                                    lValues[lComponentCount - i] = lTokens[lIndex].ToFloat();
                                                }

                                                Color lColor = lColorSpace.ParseColor(lValues);

                                                AddCmdItemColor(lToken.ToIntBin4(), lCurrentTokenIndex, lCurrentTokenIndex, lTokens, lColor);
                                                break;
                                            }

                                        case 71: //G
                                            {
                                                // G, g, RG, rg, K and k set the device colour space
                                                // that matches their operand count, so a later SC/sc
                                                // parses values in that space. Their items carry the
                                                // parsed Color, which CleanseData reads.
                                                lBGStates.CurrentStrokeColorSpace = new DeviceGray(8);
                                                AddCmdItemColor(lTokenValue, lCurrentTokenIndex, 1, lTokens, lBGStates.CurrentStrokeColorSpace.ParseColor(new float[] { lTokens[lCurrentTokenIndex - 1].ToFloat() }));
                                            }
                                            break;

                                        case 103: //g
                                            {
                                                lBGStates.CurrentFillColorSpace = new DeviceGray(8);
                                                AddCmdItemColor(lTokenValue, lCurrentTokenIndex, 1, lTokens, lBGStates.CurrentFillColorSpace.ParseColor(new float[] { lTokens[lCurrentTokenIndex - 1].ToFloat() }));
                                            }
                                            break;

                                        case 21063: //RG
                                            {
                                                lBGStates.CurrentStrokeColorSpace = new DeviceRGB();
                                                AddCmdItemColor(lTokenValue, lCurrentTokenIndex, 3, lTokens, lBGStates.CurrentStrokeColorSpace.ParseColor(new float[] { lTokens[lCurrentTokenIndex - 3].ToFloat(), lTokens[lCurrentTokenIndex - 2].ToFloat(), lTokens[lCurrentTokenIndex - 1].ToFloat() }));
                                            }
                                            break;

                                        case 29287: //rg
                                            {
                                                lBGStates.CurrentFillColorSpace = new DeviceRGB();

                                                float lRed = lTokens[lCurrentTokenIndex - 3].ToFloat();
                                                float lGreen = lTokens[lCurrentTokenIndex - 2].ToFloat();
                                                float lBlue = lTokens[lCurrentTokenIndex - 1].ToFloat();
                                                // Only rg records the hyperlink colour key. It is
                                                // taken from the raw operands before ParseColor, and
                                                // a later re looks it up.
                                                if (m_oCleanseOptions.HyperlinkMgr.PostProcessHyperlinks())
                                                {
                                                    lURIColor = HyperlinkManager.HyperlinkColor(lRed, lGreen, lBlue);
                                                }
                                                AddCmdItemColor(lTokenValue, lCurrentTokenIndex, 3, lTokens, lBGStates.CurrentFillColorSpace.ParseColor(new float[] { lRed, lGreen, lBlue }));
                                            }
                                            break;

                                        case 75: //K
                                            {
                                                lBGStates.CurrentStrokeColorSpace = new DeviceCMYK();
                                                AddCmdItemColor(lTokenValue, lCurrentTokenIndex, 4, lTokens, lBGStates.CurrentStrokeColorSpace.ParseColor(new float[] { lTokens[lCurrentTokenIndex - 4].ToFloat(), lTokens[lCurrentTokenIndex - 3].ToFloat(), lTokens[lCurrentTokenIndex - 2].ToFloat(), lTokens[lCurrentTokenIndex - 1].ToFloat() }));
                                            }
                                            break;

                                        case 107: //k
                                            {
                                                lBGStates.CurrentFillColorSpace = new DeviceCMYK();
                                                AddCmdItemColor(lTokenValue, lCurrentTokenIndex, 4, lTokens, lBGStates.CurrentFillColorSpace.ParseColor(new float[] { lTokens[lCurrentTokenIndex - 4].ToFloat(), lTokens[lCurrentTokenIndex - 3].ToFloat(), lTokens[lCurrentTokenIndex - 2].ToFloat(), lTokens[lCurrentTokenIndex - 1].ToFloat() }));
                                            }
                                            break;

                                        case 16969: //BI - inline image
                                            {
                                                // No operand tokens are used. The inline image gets
                                                // its item with the current CTM object and no
                                                // region, and it is added straight to the list
                                                // rather than through AddCmdItem.
                                                PDFInlineImage lInLineImage = GetInlineImage();
                                                ParseCommandItemInLine lInLineImageCommand = new ParseCommandItemInLine(lInLineImage, lCurrentMatrix, null);
                                                m_oParseCmdItemList.Add(lInLineImageCommand);
                                                break;
                                            }

                                        case 17519: //Do
                                            {
                                                PDFName lResourceName = new PDFName(lTokens[lCurrentTokenIndex - 1].ToString(), true);
                                                // Unlike ExtGState, the XObject resource is not
                                                // dereferenced here, and a non-stream value is only
                                                // logged and produces no item.
                                                PDFObject lXObject = m_oDocObject.GetResource("XObject", lResourceName.Value);

                                                if (lXObject is PDFStream)
                                                {
                                                    PDFStream lStream = lXObject as PDFStream;
                                                    string lStreamSubtype = (lStream[CMD_DO_SUBTYPE] as PDFName).Value;
                                                    switch (lStreamSubtype)
                                                    {
                                                        case "Image": //image
                                                            {
                                                                // Image XObjects become image items holding the name
                                                                // operand, the current CTM and m_oIncludeRegion.
                                                                // CleanseData later groups these items into runs.
                                                                PDFImage lPDFImage = new PDFImage(m_oPage, m_oDocObject, lStream);
                                                                ParseCommandItemImage lImageCommand = new ParseCommandItemImage(lPDFImage, lTokens[lCurrentTokenIndex - 1], lCurrentMatrix, m_oIncludeRegion, false);
                                                                m_oParseCmdItemList.Add(lImageCommand);
                                                            }
                                                            break;

                                                        case "Form": //form object
                                                            {
                                                                // The Do item is kept for forms. The form's own
                                                                // content is then cleansed right away by a nested
                                                                // instance, before parsing of this stream continues.
                                                                AddCmdItem(17519, lCurrentTokenIndex, 1, lTokens); //Place Do Back In the Code Stream

                                                                FormObject lForm = new FormObject(m_oDoc, m_oDocObject, lStream);
                                                                PDFContentCleanseBase cleanse = GetFormCleanse(lForm);

                                                                if (cleanse == null)
                                                                {
                                                                    break;
                                                                }

                                                                // The flag is ORed, so once any form reports success
                                                                // it stays set for the rest of this parse and
                                                                // RunProcess reloads the page.
                                                                this.m_bRequiresPageReload |= cleanse.RunProcess(true);
                                                            }
                                                            break;

                                                        default:
                                                            {
                                                                // Subtypes other than Image and Form are only
                                                                // logged, and their Do produces no item.
                                                                PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + lStreamSubtype);
                                                            }
                                                            break;

                                                    }

                                                }
                                                else
                                                {
                                                    PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                                }
                                            }
                                            break;

                                        case 19792: //MP
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 29544: //sh
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            lBGStates.GSCloneType = GSCloneEnum.Full;
                                            break;

                                        case 17488: //DP
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 4345155: //BMC
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 4342851: //BDC
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 4541763: //EMC
                                            AddCmdItem(lTokenValue);
                                            break;

                                        case 16984: //BX
                                            AddCmdItem(lTokenValue);
                                            break;

                                        case 17752: //EX
                                            AddCmdItem(lTokenValue);
                                            break;

                                        case 34: // "
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 3, lTokens);
                                            break;

                                        case 39: // '
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21580: // TL
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21578: // TJ
                                            // A TJ with no stored operand is not emitted.
                                            if (lCurrentTokenIndex >= 1 && lCurrentTokenIndex <= lTokens.Length)
                                            {
                                                AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            }
                                            break;

                                        case 25648: // d0
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 25649: // d1
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 6, lTokens);
                                            break;

                                        case 21603: // Tc
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21623: // Tw
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21626: // Tz
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21606: // Tf
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 21618: // Tr
                                            lBGStates.GSCloneType = GSCloneEnum.Matrix;
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21619: // Ts
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 21572: // TD
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 21604: // Td
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 2, lTokens);
                                            break;

                                        case 21546: // T*
                                            AddCmdItem(lTokenValue);
                                            break;

                                        case 21613: // Tm
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 6, lTokens);
                                            break;

                                        case 21610: // Tj
                                            AddCmdItem(lTokenValue, lCurrentTokenIndex, 1, lTokens);
                                            break;

                                        case 70: //F
                                        case 102: //f
                                            // F is stored under the f code, so later stages see
                                            // one fill operator. When re has just been seen, the
                                            // fill becomes a shape item carrying the transformed
                                            // rectangle, which CleanseProcessAlt and CleanseImages
                                            // test with IsShape.
                                            if (lHasHLRect)
                                            {
                                                AddCmdItemShape(102, lHLRect);
                                            }
                                            else
                                            {
                                                AddCmdItem(102, true);
                                            }
                                            // The pending rectangle applies to one fill only.
                                            lHasHLRect = false;
                                            break;

                                        case 26154: //f*
                                            if (lHasHLRect)
                                            {
                                                AddCmdItemShape(lTokenValue, lHLRect);
                                            }
                                            else
                                            {
                                                AddCmdItem(lTokenValue, true);
                                            }
                                            lHasHLRect = false;
                                            break;

                                        case 83: //S
                                            // Every painting and clipping operator clears the
                                            // pending rectangle, so a later f never carries a
                                            // stale re.
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 115: //s
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 66: //B
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 16938: //B*
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 98: //b
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 25130: //b*
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 110: //n
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            break;

                                        case 87: //W
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            // Clipping only changes the matrix part of the state,
                                            // so GSCloneType is set to Matrix, as for cm.
                                            lBGStates.GSCloneType = GSCloneEnum.Matrix;
                                            break;

                                        case 22314: //W*
                                            AddCmdItem(lTokenValue, true);
                                            lHasHLRect = false;
                                            lBGStates.GSCloneType = GSCloneEnum.Matrix;
                                            break;

                                        case 16980: //BT
                                            // BT and ET keep lAnnotationIndex above zero inside a
                                            // text object; the Q case passes that to
                                            // GSDrawRequired.
                                            lAnnotationIndex++;
                                            AddCmdItem(lTokenValue);
                                            break;

                                        case 17748: //ET
                                            lAnnotationIndex--;
                                            AddCmdItem(lTokenValue);
                                            break;

                                        case 29285: //re
                                            {
                                                // re always sets the pending rectangle, even when
                                                // the re item itself is left out because the
                                                // hyperlink info for lURIColor says Drop. The
                                                // following f then still emits a shape item.
                                                lHasHLRect = true;
                                                bool lProcessHandled = m_oCleanseOptions.HyperlinkMgr.PostProcessHyperlinks();
                                                if (lProcessHandled)
                                                {
                                                    tHyperlinkInfo = m_oCleanseOptions.HyperlinkMgr.GetHyperlinkInfo(lURIColor);
                                                }
                                                if (!lProcessHandled || 
                                                    !tHyperlinkInfo.Drop)
                                                {
                                                    AddSubCmdItem(lTokenValue, lCurrentTokenIndex, 4, lTokens);
                                                }

                                                // Operands are x y w h, with h stored last. The
                                                // corners (x, y) and (x + w, y + h) are mapped
                                                // through the CTM, so "10 20 30 40 re" under
                                                // identity gives the rectangle from (10, 20) to (40,
                                                // 60).
                                                float lParam_HE1 = lTokens[lCurrentTokenIndex - 1].ToFloat();
                                                float lParam_HE2 = lTokens[lCurrentTokenIndex - 2].ToFloat();
                                                float lParam_HE3 = lTokens[lCurrentTokenIndex - 3].ToFloat();
                                                float lParam_HE4 = lTokens[lCurrentTokenIndex - 4].ToFloat();

                                                PointF lPoint1 = new PointF(lParam_HE4, lParam_HE3);
                                                PointF lPoint2 = new PointF(lParam_HE4 + lParam_HE2, lParam_HE3 + lParam_HE1);

                                                lHLRect = PDFRectangle.TransformRectangle(lCurrentMatrix, PDFRectangle.GetRectangle(lPoint1, lPoint2));

                                                if (lProcessHandled)
                                                {
                                                    // The device-space rectangle is recorded against the
                                                    // current hyperlink colour key.
                                                    m_oCleanseOptions.HyperlinkMgr.UpdateHyperlink(lURIColor, lHLRect);
                                                }
                                            }
                                            break;

                                        default:
                                            // A short token that is not an operator, such as "12"
                                            // or "/F1", is stored as an operand. continue skips
                                            // the index reset and the operator count, and a full
                                            // buffer fails the parse.
                                            if (!StoreToken(lTokens, ref lCurrentTokenIndex, lToken))
                                            {
                                                return false;
                                            }
                                            continue;
                                    }

                                    // Operands belong to one operator only, so the buffer starts
                                    // again after each one.
                                    lCurrentTokenIndex = 0;
                                }
                                catch (Exception e)
                                {
                                    // Any failure in operator handling, including bad operand
                                    // counts or types, is reported and ends the parse with false;
                                    // the finally block still releases the stream.
                                    PDFUtil.Report.Err(e);
                                    return false;
                                }

                                lCommandCount++;
                            }
                            else
                            {
                                // Tokens longer than three bytes are never operators and are
                                // always stored as operands.
                                if (!StoreToken(lTokens, ref lCurrentTokenIndex, lToken))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lFromGStack != null)
                {
                    // The value is the number of q operators left open at the end; for example, a
                    // stream with q q Q leaves 1.
                    m_iStackCount = lFromGStack.Count; //Also used to determine that parse finished or failed.
                }

                // We must free our parser in this call
                DataStreamRelease();
                // Free memory
                lTokens = null;
                lBGStates = null;
                lFromGStack = null;
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            return true;
        }

        /// <summary>
        /// Stores an operand token, returning false when the operand buffer is full.
        /// </summary>
        private static bool StoreToken(PDFBlock[] pTokens, ref int pIndex, PDFBlock pToken)
        {
            // The index must lie within 0 to Length - 1. With 64 slots, storing at index 64 fails,
            // and on success the index is advanced past the new token.
            if (pIndex < 0 || pIndex >= pTokens.Length)
            {
                return false;
            }

            pTokens[pIndex++] = pToken;
            return true;
        }

        #endregion

        /// <summary>
        /// Data state management during Parse.
        /// </summary>
        private class GSDataState
        {
            #region Variables

            /// <summary>
            /// Fill and stroke alpha come from the ca and CA entries, and Blending from BM. The
            /// defaults of 1.0 and false mean opaque, normal drawing.
            /// </summary>
            public float TransparencyFill;
            public float TransparencyStroke;
            public bool Blending;

            #endregion

            #region Constructors

            public GSDataState()
            {
                TransparencyFill = 1.0f;
                TransparencyStroke = 1.0f;
                Blending = false;
            }

            /// <summary>
            /// Private copy constructor used only through Clone, so each q gets its own copy.
            /// </summary>
            private GSDataState(GSDataState pCopy)
            {
                TransparencyFill = pCopy.TransparencyFill;
                TransparencyStroke = pCopy.TransparencyStroke;
                Blending = pCopy.Blending;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Called on q so that later gs changes alter only the current copy and Q can restore
            /// the earlier one.
            /// </summary>
            internal GSDataState Clone()
            {
                return new GSDataState(this);
            }

            public bool HasTransparency()
            {
                // Alphas within 0.01 of opaque do not count: ca 0.995 is treated as opaque, while
                // ca 0.98 is transparent.
                return (Blending || TransparencyFill < 0.99f || TransparencyStroke < 0.99f);
            }

            #endregion
        }

        #region Load Data

        /// <summary>
        /// Returns the resource name of the default ExtGState. The first call builds it with alpha
        /// 1 for fill and stroke and Normal blending and adds it to m_oDocObject. Later calls
        /// return the name of that same object, so the resource is added only once per instance.
        /// </summary>
        internal PDFName GetDefaultGState()
        {
            if (m_oDefaultGState == null)
            {
                m_oDefaultGState = new PDFExtendedGraphicsState();
                m_oDefaultGState.AlphaFill = 1.0f;
                m_oDefaultGState.AlphaStroke = 1.0f;
                m_oDefaultGState.BlendMode = BlendModeEnum.Normal;
                return m_oDefaultGState.AddResource(m_oDocObject);
            }

            return m_oDefaultGState.GetResourceName();
        }

        /// <summary>
        /// Walks the parsed items in order, tracking fill colours and transparency, and marks items
        /// Droppable or replaces them. Images are gathered into runs, and any item that ends a run
        /// hands it to CleanseImages. Text, graphics-state and dropped-command passes follow. The
        /// result is true when at least one change was counted.
        /// </summary>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");
            ParseCommandItem lParseCommandItem;
            int lParseCmdCount = m_oParseCmdItemList.Count;
            int lCleanseCount = 0;
            bool lLinkFound = false;
            // A GSDataState stack mirrors q/Q in the item list, so each image sees the
            // transparency in force at its position.
            GSDataState lCurrentGSDataState = new GSDataState();
            Stack<GSDataState> lGSDataStateStack = new Stack<GSDataState>(32);
            // lImageCommands holds list indices of the current image run. lImageCombineType is the
            // run's type and lImageCombineCurrentType the type of the image being examined.
            // lAdjacentType is the side on which the run's images touch, and lLastRectangle is the
            // previous image's BBox.
            List<int> lImageCommands = new List<int>();
            CombineImageType lImageCombineType = CombineImageType.None;
            CombineImageType lImageCombineCurrentType = CombineImageType.None;
            AdjacentType lAdjacentType = AdjacentType.None;
            RectangleF lLastRectangle = RectangleF.Empty;

            // lColorRun is the latest fill colour and lColorState the one before it. After rg red
            // then rg blue, lColorState is red and lColorRun blue; lColorRun is also the
            // background colour restored by CleanseImages.
            Color lColorState = Color.Black;
            Color lColorRun = Color.Black;
            // Hyperlink colour key of the last g/k/rg fill; the f case uses it to look up
            // hyperlink info.
            Color lHLColor = default(Color);

            for (int i = 0; i < lParseCmdCount; i++)
            {
                lParseCommandItem = m_oParseCmdItemList[i];

                // Items already Droppable are skipped entirely: they neither end a run nor change
                // any tracked state. A q dropped during parsing has no emitted Q, so the state
                // stack stays balanced.
                if (!lParseCommandItem.Droppable)
                {
                    bool lEndsImageRun = false;

                    switch (lParseCommandItem.Command)
                    {
                        // These operators, along with q, Q and the g/k/rg colour operators, leave
                        // an image run open, since each strip usually sits in q, cm, image, Q,
                        // possibly after a re and a fill.
                        case 70: // F
                        case 16969: // BI
                        case 17519: // Do
                        case 25453: // cm
                        case 26154: // f*
                        case 29285: // re
                            break;

                        case 102: // f
                            // With hyperlink post-processing on, a fill is dropped when the info
                            // for the last fill colour has a White restore colour and a nonzero
                            // page.
                            if (m_oCleanseOptions.HyperlinkMgr.PostProcessHyperlinks())
                            {
                                HyperlinkInfo lHyperlinkInfo = m_oCleanseOptions.HyperlinkMgr.GetHyperlinkInfo(lHLColor);
                                if (lHyperlinkInfo.RestoreColor == Color.White && lHyperlinkInfo.Page != 0)
                                {
                                    lParseCommandItem.Droppable = true;
                                }
                            }
                            break;

                        case 103: // g
                        case 107: // k
                        case 29287: // rg
                            {
                                ParseCommandItemColor lColorCommand = lParseCommandItem as ParseCommandItemColor;
                                if (lColorCommand == null)
                                {
                                    break;
                                }

                                // A link colour is swapped for its restore colour unless that is
                                // White. The item's Droppable flag is then set to the info's Drop
                                // value either way.
                                if (m_oCleanseOptions.HyperlinkMgr.PostProcessHyperlinks())
                                {
                                    lHLColor = HyperlinkManager.HyperlinkColor(lColorCommand.Color.R / 255f, lColorCommand.Color.G / 255f, lColorCommand.Color.B / 255f);
                                    HyperlinkInfo lHyperlinkInfo = m_oCleanseOptions.HyperlinkMgr.GetHyperlinkInfo(lHLColor);
                                    if (lHyperlinkInfo.RestoreColor != Color.White)
                                    {
                                        lColorCommand.ChangeColor(lHyperlinkInfo.RestoreColor);
                                        lLinkFound = true;
                                    }
                                    lParseCommandItem.Droppable = lHyperlinkInfo.Drop;
                                }

                                lColorState = lColorRun;
                                lColorRun = lColorCommand.Color;
                                break;
                            }

                        case 113: // q
                            // q saves a copy of the current transparency state and Q restores it.
                            lGSDataStateStack.Push(lCurrentGSDataState.Clone());
                            break;

                        case 81: // Q
                            lCurrentGSDataState = lGSDataStateStack.Pop();
                            break;

                        case 26483: // gs
                            {
                                // gs ends an image run. A gs naming no ExtGState dictionary is
                                // dropped and counted as a change.
                                lEndsImageRun = true;

                                PDFName lResourceName = new PDFName(lParseCommandItem.GetParameter(0).ToString(), true);
                                PDFDictionary lExtGState = m_oDoc.DereferenceObject(m_oDocObject.GetResource("ExtGState", lResourceName.Value)) as PDFDictionary;

                                if (lExtGState == null)
                                {
                                    lParseCommandItem.Droppable = true;
                                    lCleanseCount++;
                                    break;
                                }

                                PDFObject lValue = lExtGState["BM"];
                                if (lValue != null)
                                {
                                    PDFName lBlendMode = m_oDoc.DereferenceObject(lExtGState["BM"]) as PDFName;
                                    if (lBlendMode != null)
                                    {
                                        // Any named blend mode other than Normal or Compatible
                                        // counts as blending; a BM that is not a single name
                                        // leaves the flag unchanged.
                                        lCurrentGSDataState.Blending = lBlendMode.Value != "Normal" && lBlendMode.Value != "Compatible";
                                    }
                                }

                                lValue = lExtGState["CA"];
                                if (lValue != null)
                                {
                                    lCurrentGSDataState.TransparencyStroke = (lValue as PDFNumber).ValueFloat;
                                }

                                lValue = lExtGState["ca"];
                                if (lValue != null)
                                {
                                    lCurrentGSDataState.TransparencyFill = (lValue as PDFNumber).ValueFloat;
                                }
                                break;
                            }

                        case 87: // W
                            // W ends an image run. With RemoveTextClipping on and at least seven
                            // items after it, the next six items are scanned. A BT before any Q
                            // marks this W Droppable, so in "W n BT" the W is dropped but the n
                            // stays. Otherwise the flag is set to false.
                            lEndsImageRun = true;
                            if (i + 7 < lParseCmdCount && m_oCleanseOptions.RemoveTextClipping)
                            {
                                bool lDrop = false;
                                for (int j = i + 1; j < i + 7; j++)
                                {
                                    ParseCommandItem lCmd = m_oParseCmdItemList[j];
                                    if (lCmd.Command == 81)
                                    {
                                        break;
                                    }
                                    else if (lCmd.Command == 16980) //BT
                                    {
                                        lDrop = true;
                                        lCleanseCount++;
                                        break;
                                    }
                                }
                                lParseCommandItem.Droppable = lDrop;
                            }
                            break;

                        case 29539: // sc
                        case 7562094: // scn
                            {
                                // sc/scn end an image run but still shift the fill colours, which
                                // g/k/rg update without ending the run.
                                lEndsImageRun = true;
                                ParseCommandItemColor lColorCommand = lParseCommandItem as ParseCommandItemColor;
                                if (lColorCommand != null)
                                {
                                    lColorState = lColorRun;
                                    lColorRun = lColorCommand.Color;
                                }
                                break;
                            }

                        default:
                            // Any other operator ends the current image run.
                            lEndsImageRun = true;
                            break;
                    }

                    // The run is flushed before the current item is looked at. continue is enough
                    // here, because items that end a run are never image items.
                    if (lEndsImageRun && lImageCommands.Count > 0)
                    {
                        lCleanseCount += CleanseImages(lAdjacentType, lImageCombineType, lImageCommands, lColorRun);
                        lImageCombineType = CombineImageType.None;
                        lAdjacentType = AdjacentType.None;
                        lImageCommands.Clear();
                        lLastRectangle = RectangleF.Empty;
                        continue;
                    }

                    ParseCommandItemImageBase lImgCmd;

                    if (lParseCommandItem is ParseCommandItemImageBase)
                    {
                        // Each image is first checked for a separate background fill acting as its
                        // mask, using the two tracked colours.
                        if (m_oCleanseOptions.FixStripedImageTransparency &&
                            CleanseProcessAlt(i, lColorRun, lColorState))
                        {
                            lCleanseCount++;
                        }

                        lImgCmd = lParseCommandItem as ParseCommandItemImageBase;

                        //If the image contains transparency set it.
                        if (lCurrentGSDataState.HasTransparency())
                        {
                            // Transparency set through gs is passed on to the image.
                            lImgCmd.SetHasTransparency(true);
                        }

                        // Only BI and Do items are classified and can join a run; any other
                        // image-base item stops processing here.
                        switch (lParseCommandItem.Command)
                        {
                            case 16969: // BI
                                if (lImgCmd.IsTransparent())
                                {
                                    lImageCombineCurrentType = CombineImageType.Transparent;
                                }
                                else
                                {
                                    lImageCombineCurrentType = CombineImageType.Normal;
                                }
                                break;
                            case 17519: // Do
                                if (lImgCmd.IsTransparent())
                                {
                                    lImageCombineCurrentType = CombineImageType.Transparent;
                                }
                                else
                                {
                                    lImageCombineCurrentType = CombineImageType.Normal;
                                }
                                break;
                            default:
                                continue;
                        }

                        //Determine if this image that currently has been parsed can be combine with a previous image
                        if (i > 4)
                        {
                            int lObjectNumber = lImgCmd.GetRotation();
                            AdjacentType lAdjType = AdjacentType.None;

                            // With CombineStripedImages off, lAdjType stays None, so each later
                            // image flushes the run and starts a new one. Each run then holds a
                            // single image and takes the single-image path in CleanseImages.
                            if (m_oCleanseOptions.CombineStripedImages)
                            {
                                lAdjType = PDFRectangle.FindAdjacentSide(lLastRectangle, lImgCmd.BBox, lObjectNumber);
                            }

                            // The first image of a run sets the run's type and side. The very
                            // first image is compared against an empty last rectangle.
                            if (lImageCommands.Count == 0)
                            {
                                lImageCombineType = lImageCombineCurrentType;
                                lAdjacentType = lAdjType;
                                lImageCommands.Add(i);
                            }
                            else //If we have the same Matrix and the images are on the boundary
                            {
                                const int cMaxCombineCount = 2048; // Combine at most this many

                                // An image joins when it touches the previous image, the run has
                                // fewer than 2048 images, it touches on the same side as the run
                                // (or the run has no side yet) and its type matches (or the run
                                // has none). Three strips each below the last join; a fourth to
                                // the right flushes the run.
                                if ((lAdjType != AdjacentType.None && lImageCommands.Count < cMaxCombineCount) &&
                                    (lAdjacentType == lAdjType || lAdjacentType == AdjacentType.None) &&
                                    (lImageCombineCurrentType == lImageCombineType || lImageCombineType == CombineImageType.None))
                                {
                                    lImageCombineType = lImageCombineCurrentType;
                                    lAdjacentType = lAdjType;
                                    lImageCommands.Add(i);
                                }
                                else
                                {
                                    //If these images are not next to each other Cleanse the ones before it and start combining again to any next to each other
                                    if (lImageCommands.Count > 0)
                                    {
                                        lCleanseCount += CleanseImages(lAdjacentType, lImageCombineType, lImageCommands, lColorRun);
                                        lImageCombineType = CombineImageType.None;
                                        lAdjacentType = AdjacentType.None;
                                        lImageCommands.Clear();

                                        // After a flush, the current image starts a new run only
                                        // when GetRotation is not -1. Its type and side are not
                                        // recorded, so the next adjacent image decides them.
                                        if (lObjectNumber != -1)
                                        {
                                            lImageCommands.Add(i);
                                        }
                                    }
                                }
                            }

                            // The previous BBox is kept for the next comparison whether or not
                            // this image joined a run.
                            lLastRectangle = lImgCmd.BBox;
                        }
                    }
                }
            }

            // A run still open at the end of the list is flushed here.
            if (lImageCommands.Count > 0)
            {
                lCleanseCount += CleanseImages(lAdjacentType, lImageCombineType, lImageCommands, lColorRun);
                lImageCommands.Clear();
            }

            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();

            // Each of these final passes counts as at most one change; CheckDroppedCmds is
            // consulted only when nothing else has been counted so far.
            if (CleanseDataGSCorrection())
            {
                lCleanseCount++;
            }

            if (lCleanseCount == 0 && CheckDroppedCmds(m_oParseCmdItemList))
            {
                ++lCleanseCount;
            }

            if (lCleanseCount == 0)
            {
                // Recoloured hyperlinks count as a change only when nothing else has changed.
                if (lLinkFound)
                {
                    lCleanseCount++;
                }
            }

            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
            if (lCleanseCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Processes an image that has it's mask encoded as a separate image by the client
        /// application. There are a fairly narrow but common set of cases that this operation will drop.
        /// </summary>
        /// <param name="pIndex">
        /// The image operator we are processing. This index maps to the m_oParseCmdItemList, and for
        /// these operations to work the item must be of type ParseCommandItemImageBase.
        /// </param>
        private bool CleanseProcessAlt(int pIndex, Color pColorState, Color pColorRun)
        {
            // The image at pIndex must follow the items q and cm, with at least five items before
            // it; otherwise nothing is done.
            if (pIndex < 5 || !(m_oParseCmdItemList[pIndex] is ParseCommandItemImageBase))
            {
                return false;
            }

            // First, confirm that we're using a transform
            if (m_oParseCmdItemList[pIndex - 1].Command != 25453 || m_oParseCmdItemList[pIndex - 2].Command != 113)
            {
                return false;
            }

            ParseCommandItemImageBase lImage = m_oParseCmdItemList[pIndex] as ParseCommandItemImageBase;
            int lFillSwitchIndex = -1;
            int lF = 0;

            // Find the command item that actually fills the shape.
            for (int i = 3; i <= 5 && lFillSwitchIndex == -1; ++i)
            {
                int lCommand = m_oParseCmdItemList[pIndex - i].Command;

                switch (lCommand)
                {
                    case 103: // g
                    case 107: // k
                    case 29287: // rg - sets a fill color
                        ++lF;
                        break;

                    case 102: // f
                    case 26154: // f*
                        {
                            ParseCommandItem lShapeCommand = m_oParseCmdItemList[pIndex - i];
                            if (lShapeCommand.IsShape())
                            {
                                lFillSwitchIndex = i;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            // The fill is dropped only when a shape fill was found, exactly one fill colour was
            // set between it and the q, and the image accepts the two colours as its mask colours.
            if (lFillSwitchIndex != -1 && lF == 1 && lImage.CheckMaskColors(pColorState, pColorRun))
            {
                m_oParseCmdItemList[pIndex - lFillSwitchIndex].Droppable = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the items around one image as Droppable. The layout assumed is: a colour item five
        /// back, a shape fill four back, a transparency item three back, then q, cm, the image and
        /// Q. Items on the no-cleanse list keep their background items, and a non-image index is
        /// left alone.
        /// </summary>
        private void DropImageCommands(List<int> pNoCleanseCommands, CombineImageType pCombineType, int pIndex)
        {
            if (!(m_oParseCmdItemList[pIndex] is ParseCommandItemImageBase))
            {
                return;
            }

            switch (pCombineType)
            {
                case CombineImageType.Normal:
                    m_oParseCmdItemList[pIndex - 2].Droppable = true;
                    m_oParseCmdItemList[pIndex - 1].Droppable = true;
                    m_oParseCmdItemList[pIndex].Droppable = true;
                    m_oParseCmdItemList[pIndex + 1].Droppable = true;
                    break;

                case CombineImageType.Transparent:
                    if (!pNoCleanseCommands.Contains(pIndex))
                    {
                        if (m_oParseCmdItemList[pIndex - 5] is ParseCommandItemColor)
                        {
                            m_oParseCmdItemList[pIndex - 5].Droppable = true;
                        }
                        m_oParseCmdItemList[pIndex - 4].Droppable = true;
                        m_oParseCmdItemList[pIndex - 3].Droppable = true;
                    }
                    m_oParseCmdItemList[pIndex - 2].Droppable = true;
                    m_oParseCmdItemList[pIndex - 1].Droppable = true;
                    m_oParseCmdItemList[pIndex].Droppable = true;
                    m_oParseCmdItemList[pIndex + 1].Droppable = true;
                    break;

                case CombineImageType.BackgroundOnly:
                    if (!pNoCleanseCommands.Contains(pIndex))
                    {
                        if (m_oParseCmdItemList[pIndex - 5] is ParseCommandItemColor)
                        {
                            m_oParseCmdItemList[pIndex - 5].Droppable = true;
                        }
                        m_oParseCmdItemList[pIndex - 4].Droppable = true;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces a run of images with a merged image or a solid fill, or, for a single image or
        /// a run that cannot be merged, cleanses each image alone. It returns the number of
        /// changes, and 0 when the run is left as it was.
        /// </summary>
        private int CleanseImages(AdjacentType pAdjacentType, CombineImageType pCombineType, List<int> pImageCommands, Color pBackgroundColor)
        {
            ParseCommandItemImageBase lImageCommand = null;
            Color lImageColor;
            int lCleanseCount = 0;
            int lMaxClipWidth = 0;
            int lMaxClipHeight = 0;
            float lMinLeft = float.MaxValue;
            float lMinTop = float.MaxValue;
            float lMaxRight = float.MinValue;
            float lMaxBottom = float.MinValue;

            //Used to determine the most common width or height which ever is appropriate
            List<int> lNoCleanseCommands = new List<int>();
            Dictionary<int, int> lFrequencyMap = new Dictionary<int, int>();

            //inspect all the image commands for sizes and find "strange sized" images to remove
            foreach (int i in pImageCommands)
            {
                lImageCommand = m_oParseCmdItemList[i] as ParseCommandItemImageBase;
                RectangleF lActualRect = lImageCommand.BBox;

                PDFImage lPDFImage = lImageCommand.GetImage();
                lPDFImage.Parse();

                // Left and Right are both tested against the minimum and the maximum, and so are
                // Top and Bottom, so the result is the union box. Strips (0,0,100,10) and
                // (0,10,100,10) give (0,0,100,20).
                if (lActualRect.Left < lMinLeft)
                {
                    lMinLeft = lActualRect.Left;
                }

                if (lActualRect.Left > lMaxRight)
                {
                    lMaxRight = lActualRect.Left;
                }

                if (lActualRect.Top < lMinTop)
                {
                    lMinTop = lActualRect.Top;
                }

                if (lActualRect.Top > lMaxBottom)
                {
                    lMaxBottom = lActualRect.Top;
                }

                if (lActualRect.Right < lMinLeft)
                {
                    lMinLeft = lActualRect.Right;
                }

                if (lActualRect.Right > lMaxRight)
                {
                    lMaxRight = lActualRect.Right;
                }

                if (lActualRect.Bottom < lMinTop)
                {
                    lMinTop = lActualRect.Bottom;
                }

                if (lActualRect.Bottom > lMaxBottom)
                {
                    lMaxBottom = lActualRect.Bottom;
                }

                // For vertically stacked strips, widths are tallied and heights summed; horizontal
                // runs do the reverse. Strips of 200x50, 200x50 and 198x40 give a height of 140
                // and widths {200: 2, 198: 1}.
                switch (pAdjacentType)
                {
                    case AdjacentType.VerticalUp:
                    case AdjacentType.VerticalDown:
                        {
                            int lWidth = lPDFImage.Width;
                            if (lFrequencyMap.ContainsKey(lWidth))
                            {
                                lFrequencyMap[lWidth] = lFrequencyMap[lWidth] + 1;
                            }
                            else
                            {
                                lFrequencyMap[lWidth] = 1;
                            }
                            lMaxClipWidth = lWidth;
                            lMaxClipHeight += lPDFImage.Height;
                        }
                        break;
                    case AdjacentType.HorizontalLeft:
                    case AdjacentType.HorizontalRight:
                        {
                            int lHeight = lPDFImage.Height;
                            if (lFrequencyMap.ContainsKey(lHeight))
                            {
                                lFrequencyMap[lHeight] = lFrequencyMap[lHeight] + 1;
                            }
                            else
                            {
                                lFrequencyMap[lHeight] = 1;
                            }

                            lMaxClipWidth += lPDFImage.Width;
                            lMaxClipHeight = lHeight;
                        }
                        break;
                }

                switch (pCombineType)
                {
                    case CombineImageType.Normal:
                        // A single image outside the q, cm, image, Q frame abandons the whole run
                        // and returns 0, since later steps read those neighbours as matrix items.
                        if (m_oParseCmdItemList[i - 2].Command != 113 ||
                            m_oParseCmdItemList[i - 1].Command != 25453 ||
                            m_oParseCmdItemList[i + 1].Command != 81)
                        {
                            return 0;
                        }
                        break;

                    case CombineImageType.Transparent:
                        if (m_oParseCmdItemList[i - 2].Command != 113 ||
                            m_oParseCmdItemList[i - 1].Command != 25453 ||
                            m_oParseCmdItemList[i + 1].Command != 81)
                        {
                            return 0;
                        }
                        // Transparent images without a shape fill four back and a transparency
                        // item three back go on the no-cleanse list, so their background items are
                        // not dropped.
                        if (!m_oParseCmdItemList[i - 4].IsShape() || !m_oParseCmdItemList[i - 3].IsTransparent())
                        {
                            lNoCleanseCommands.Add(i);
                        }
                        break;

                    default:
                        if (!m_oParseCmdItemList[i - 4].IsShape() || !m_oParseCmdItemList[i - 3].IsTransparent())
                        {
                            lNoCleanseCommands.Add(i);
                        }
                        break;
                }
            }

            // The most frequent width or height becomes the clip size on the other axis, so
            // odd-sized strips do not widen the result. In the example above the width becomes
            // 200; ties go to whichever key the dictionary enumerates first.
            int lCorrectPixelSize = -1;
            int lCorrectPixelFrequency = -1;
            foreach (int lKey in lFrequencyMap.Keys)
            {
                if (lFrequencyMap[lKey] > lCorrectPixelFrequency)
                {
                    lCorrectPixelSize = lKey;
                    lCorrectPixelFrequency = lFrequencyMap[lKey];
                }
            }

            if (lCorrectPixelSize != -1)
            {
                switch (pAdjacentType)
                {
                    case AdjacentType.VerticalUp:
                    case AdjacentType.VerticalDown:
                        lMaxClipWidth = lCorrectPixelSize;
                        break;
                    case AdjacentType.HorizontalLeft:
                    case AdjacentType.HorizontalRight:
                        lMaxClipHeight = lCorrectPixelSize;
                        break;
                }
            }

            RectangleF lImageRect = new RectangleF(lMinLeft, lMinTop, lMaxRight - lMinLeft, lMaxBottom - lMinTop);

            // Merging needs more than one image, a known side, both clip sides above 15 pixels and
            // the total pixel count within the cap. Without a side, the clip sizes stay 0, so such
            // runs always take the per-image path.
            if (pImageCommands.Count != 1 && pAdjacentType != AdjacentType.None && lMaxClipWidth > 15 && lMaxClipHeight > 15 && lMaxClipWidth * lMaxClipHeight <= 67108864)
            {
                ParseCommandItemImageBase lFirstImageCommand = m_oParseCmdItemList[pImageCommands[0]] as ParseCommandItemImageBase;
                // Mask state and image type come from the first image only and stand for the whole
                // run.
                bool lImageMaskState = lFirstImageCommand.GetImage().ImageMask;
                ImageTypeEnum lImageType = ImageTypeEnum.None;

                int lMatrixFromMax = lFirstImageCommand.GetRotation();

                ADrawImage lDestImage = ADrawImage.Create(null, null, lMaxClipWidth, lMaxClipHeight, false, PixelFormat.Format32bppArgb, true);

                unsafe
                {
                    // The locked pixel buffer is pinned, wrapped as a bitmap and cleared to white.
                    // Nearest-neighbour drawing copies strip pixels without smoothing across their
                    // edges.
                    fixed (byte* lImgData = lDestImage.LockBits(lDestImage.PixelFormat))
                    {
                        System.Drawing.Bitmap lImgTarget = lDestImage.GetBitmap(new IntPtr(lImgData));
                        APDFGraphics lGraphics = APDFGraphics.FromImage(lImgTarget, APDFGraphicsType.Normal);

                        lGraphics.Clear(Color.White);
                        lGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;

                        PointF[] lPoints = new PointF[3];

                        foreach (int i in pImageCommands)
                        {
                            lImageCommand = m_oParseCmdItemList[i] as ParseCommandItemImageBase;
                            PDFImage lPDFImage = lImageCommand.GetImage();
                            // The item two before the image is the q carrying the CTM at q, and
                            // the item just before it is the image's own cm; their 90-degree
                            // rotations together choose the corner mapping.
                            var lImageMatrix = (m_oParseCmdItemList[i - 2] as ParseCommandItemMatrix).Matrix;
                            var lImageSpaceCorrection = (m_oParseCmdItemList[i - 1] as ParseCommandItemMatrix).Matrix.Clone();
                            int lImageMatrixModulo90 = GraphicUtil.MatrixRotationBy90(lImageMatrix);
                            lMatrixFromMax = GraphicUtil.MatrixRotationBy90(lImageSpaceCorrection);

                            // The three points are the targets of the bitmap's upper-left,
                            // upper-right and lower-left corners. For 0, bitmap row 0 lands on the
                            // union's Bottom edge (its larger y), a vertical flip; the other cases
                            // turn that mapping in 90-degree steps.
                            switch ((lMatrixFromMax + lImageMatrixModulo90) % 360)
                            {
                                case 0:
                                    lPoints = new PointF[] { new PointF(lImageRect.Left, lImageRect.Bottom), new PointF(lImageRect.Right, lImageRect.Bottom), new PointF(lImageRect.Left, lImageRect.Top) };
                                    break;
                                case 90:
                                    lPoints = new PointF[] { new PointF(lImageRect.Left, lImageRect.Top), new PointF(lImageRect.Left, lImageRect.Bottom), new PointF(lImageRect.Right, lImageRect.Top) };
                                    break;
                                case 180:
                                    lPoints = new PointF[] { new PointF(lImageRect.Right, lImageRect.Top), new PointF(lImageRect.Left, lImageRect.Top), new PointF(lImageRect.Right, lImageRect.Bottom) };
                                    break;
                                case 270:
                                    lPoints = new PointF[] { new PointF(lImageRect.Right, lImageRect.Bottom), new PointF(lImageRect.Right, lImageRect.Top), new PointF(lImageRect.Left, lImageRect.Bottom) };
                                    break;
                            }

                            Matrix lfMat;
                            switch (pAdjacentType)
                            {
                                case AdjacentType.HorizontalLeft:
                                case AdjacentType.HorizontalRight:
                                    // The mapped source rectangle uses the full clip size on the
                                    // joined axis and this strip's pixels on the other.
                                    lfMat = new Matrix(new Rectangle(0, 0, lMaxClipWidth, lPDFImage.Height), lPoints);
                                    break;

                                default:
                                    lfMat = new Matrix(new Rectangle(0, 0, lPDFImage.Width, lMaxClipHeight), lPoints);
                                    break;
                            }

                            // The inverse takes page space back to bitmap pixels; multiplying in
                            // the image's q-level and cm matrices then places each strip where it
                            // sits inside the union.
                            lfMat.Invert();


                            lGraphics.Transform = lfMat.Clone();

                            lGraphics.MultiplyTransform(lImageMatrix);
                            lGraphics.MultiplyTransform(lImageSpaceCorrection);

                            ADrawImage lPDFDrawImage = lImageCommand.GetDrawImage(true);
                            // The image type is taken from the first image.
                            if (lImageType == ImageTypeEnum.None)
                            {
                                lImageType = lFirstImageCommand.GetImage().ImageType;
                            }

                            if (lPDFDrawImage != null)
                            {
                                // An image with no drawable form is skipped, leaving white pixels
                                // in its place.
                                lGraphics.DrawImage(lPDFDrawImage);
                            }
                        }
                        // This call deletes our bitmap
                        lImgTarget.Dispose();
                    }
                }

                // Unlocked only after the fixed block has ended and the wrapping bitmap has been
                // disposed.
                lDestImage.UnlockBits();

                //Find Solid Colors and only put down one set of commands
                if (this.m_oCleanseOptions.OptimizeSolidColorImages)
                {
                    if (lDestImage.IsSolidColor(out lImageColor, 1, true))
                    {
                        //Because we don't know if there is an image mask in our images set we can just take the color and write it over the WHOLE THING
                        bool lCarryOn = false;
                        List<ParseCommandItem> lNewParseCommands = new List<ParseCommandItem>();

                        if (m_oCleanseOptions.ProcessMasks)
                        {
                            if (lImageMaskState) //If we found an image mask at one point in the images we need to set the Non stroking color
                            {
                                // With ProcessMasks on, a black result from a run whose first
                                // image is a mask is painted white inside q plus the default
                                // ExtGState, and a Q is added after the fill.
                                if (lImageColor.ToArgb() == Color.Black.ToArgb())
                                {
                                    lImageColor = Color.White;

                                    //add the gs command
                                    PDFName m_oDefaultGStateApply = GetDefaultGState();
                                    ParseCommandItem lGSCmd = new ParseCommandItem(26483, //gs
                                                                                   m_oDefaultGStateApply.ToPDFString());

                                    lNewParseCommands.Add(new ParseCommandItem(113)); //q
                                    lNewParseCommands.Add(lGSCmd);
                                    lCarryOn = true;
                                }
                            }
                        }

                        lNewParseCommands.Add(new ParseCommandItem(29287, (lImageColor.R / 255f).ToString(PDFUtil.NFI), (lImageColor.G / 255f).ToString(PDFUtil.NFI), (lImageColor.B / 255f).ToString(PDFUtil.NFI))); //rg

                        // The inverted q-level matrix of the first image takes the union box back
                        // into the space where the run's operators execute.
                        Matrix lRectTransform = (m_oParseCmdItemList[pImageCommands[0] - 2] as ParseCommandItemMatrix).Matrix;
                        lRectTransform.Invert();
                        lImageRect = PDFRectangle.TransformRectangle(lRectTransform, lImageRect);
                        switch (pAdjacentType)
                        {
                            case AdjacentType.VerticalUp:
                            case AdjacentType.VerticalDown:
                                // Inflate(0, 2) moves Y down by 2 and grows the height by 4, so a
                                // height of 140 becomes 144.
                                lImageRect.Inflate(0, 2); //because if we have horizonal white lines within images you can see them
                                break;
                            case AdjacentType.HorizontalLeft:
                            case AdjacentType.HorizontalRight:
                                lImageRect.Inflate(2, 0);
                                break;
                        }

                        lNewParseCommands.Add(new ParseCommandItem(29285, PDFNumber.ToString(lImageRect.X), PDFNumber.ToString(lImageRect.Y), PDFNumber.ToString(lImageRect.Width), PDFNumber.ToString(lImageRect.Height))); //re
                        lNewParseCommands.Add(new ParseCommandItem(102)); //f
                        if (lCarryOn) //restore graphicstate
                        {
                            lNewParseCommands.Add(new ParseCommandItem(81));
                        }
                        else
                        {
                            // Without the q/Q wrap, the inserted rg changes the fill colour, so a
                            // second rg restores the colour in effect before the run for the
                            // operators that follow.
                            lNewParseCommands.Add(new ParseCommandItem(29287, (pBackgroundColor.R / 255f).ToString(PDFUtil.NFI), (pBackgroundColor.G / 255f).ToString(PDFUtil.NFI), (pBackgroundColor.B / 255f).ToString(PDFUtil.NFI))); //rg
                        }

                        //Drop all the previous parse commands
                        foreach (int i in pImageCommands)
                        {
                            // Every image's resource and frame items are dropped first. The
                            // replacement is then stored at the first image's index as a new
                            // object, so it is not marked Droppable.
                            lImageCommand = m_oParseCmdItemList[i] as ParseCommandItemImageBase;
                            lImageCommand.DropResource();
                            DropImageCommands(lNoCleanseCommands, pCombineType, i);
                        }

                        m_oParseCmdItemList[pImageCommands[0]] = new ParseCommandItemInsertCmds(lNewParseCommands);

                        return pImageCommands.Count;
                    }
                }

                // Non-mask runs that are not one solid colour get a new image. Mask runs that are
                // not solid fall through to return 0 and stay unchanged.
                if (!lImageMaskState)
                {
                    // Insert a q before the transform.
                    List<ParseCommandItem> lNewParseCommands = new List<ParseCommandItem>();
                    lNewParseCommands.Add(new ParseCommandItem(113));// q
                    Matrix lRectTransform = (m_oParseCmdItemList[pImageCommands[0] - 2] as ParseCommandItemMatrix).Matrix;
                    lRectTransform.Invert();

                    int lDiffRot = GraphicUtil.MatrixRotationBy90(lRectTransform);
                    PointF[] lPoints = null;
                    // lMatrixFromMax still holds the last image's cm rotation; the difference is
                    // brought into 0 to 359. For 90 and 180 it gives (−90 + 360) % 360 = 270.
                    int lRotationAmount = ((lMatrixFromMax - lDiffRot) + 360) % 360;
                    switch (lRotationAmount)
                    {
                        case 0:
                            lPoints = new PointF[] { new PointF(lImageRect.Left, lImageRect.Top), new PointF(lImageRect.Right, lImageRect.Top), new PointF(lImageRect.Left, lImageRect.Bottom) };
                            break;
                        case 90:
                            lPoints = new PointF[] { new PointF(lImageRect.Right, lImageRect.Top), new PointF(lImageRect.Right, lImageRect.Bottom), new PointF(lImageRect.Left, lImageRect.Top) };
                            break;
                        case 180:
                            lPoints = new PointF[] { new PointF(lImageRect.Right, lImageRect.Bottom), new PointF(lImageRect.Left, lImageRect.Bottom), new PointF(lImageRect.Right, lImageRect.Top) };
                            break;
                        case 270:
                            lPoints = new PointF[] { new PointF(lImageRect.Left, lImageRect.Bottom), new PointF(lImageRect.Left, lImageRect.Top), new PointF(lImageRect.Right, lImageRect.Bottom) };
                            break;
                    }

                    // lTransform maps the unit square onto the union box in the chosen
                    // orientation. Multiply prepends, so the emitted cm applies lTransform first
                    // and the inverted q-level matrix second. Concatenated onto a CTM equal to
                    // that q-level matrix, the net effect is lTransform alone.
                    Matrix lTransform = new Matrix(new RectangleF(0, 0, 1, 1), lPoints);
                    lRectTransform.Multiply(lTransform);

                    // Matrix.Elements is ordered m11, m12, m21, m22, dx, dy, matching the a b c d
                    // e f operand order of cm.
                    string[] lConcatParams = new string[] { lRectTransform.Elements[0].ToString(PDFUtil.NFI), lRectTransform.Elements[1].ToString(PDFUtil.NFI), lRectTransform.Elements[2].ToString(PDFUtil.NFI), lRectTransform.Elements[3].ToString(PDFUtil.NFI), lRectTransform.Elements[4].ToString(PDFUtil.NFI), lRectTransform.Elements[5].ToString(PDFUtil.NFI) };
                    lNewParseCommands.Add(new ParseCommandItem(25453, lConcatParams)); //concat

                    // Create new image
                    String lNewImageName = m_oDocObject.GenerateUniqueResourceName("XObject", "img");

                    // Image type falls back to Bitmap when the first image had none.
                    if (lImageType == ImageTypeEnum.None)
                    {
                        lImageType = ImageTypeEnum.Bitmap;
                    }
                    PDFImage lPDFImage = new PDFImage(m_oPage, m_oDocObject, lDestImage, lNewImageName, lImageType, null, false);


                    //Insert new Do command
                    lNewParseCommands.Add(new ParseCommandItemImage(lPDFImage, new PDFBlock(@"/" + lNewImageName), lTransform, null, false));
                    lNewParseCommands.Add(new ParseCommandItem(81)); // Q

                    //Drop all the previous parse commands
                    foreach (int i in pImageCommands)
                    {
                        lImageCommand = m_oParseCmdItemList[i] as ParseCommandItemImageBase;
                        lImageCommand.DropResource();
                        DropImageCommands(lNoCleanseCommands, pCombineType, i);
                    }
                    // The merged image replaces the last image's item, unlike the solid path,
                    // which uses the first.
                    m_oParseCmdItemList[pImageCommands[pImageCommands.Count - 1]] = new ParseCommandItemInsertCmds(lNewParseCommands);
                    return pImageCommands.Count;
                }
            }
            else
            {
                // Per-image path: each image up to 8192 pixels per side is checked alone. Solid
                // images become a fill, and transparent images may lose their background or gain
                // the default ExtGState.
                const int cMaxSmallImageSide = 8192;

                foreach (int i in pImageCommands)
                {
                    lImageCommand = m_oParseCmdItemList[i] as ParseCommandItemImageBase;
                    if (lImageCommand.GetImage().Width <= cMaxSmallImageSide && lImageCommand.GetImage().Height <= cMaxSmallImageSide)
                    {
                        ADrawImage lDrawImage = lImageCommand.GetDrawImage(true);
                        if (m_oCleanseOptions.OptimizeSolidColorImages && lDrawImage != null && lDrawImage.IsSolidColor(out lImageColor, 1, true))
                        {
                            bool lCarryOn = false;
                            List<ParseCommandItem> lNewParseCommands = new List<ParseCommandItem>();

                            if (m_oCleanseOptions.ProcessMasks && lImageCommand.GetImage().ImageMask)
                            {
                                if (lImageColor.ToArgb() == Color.Black.ToArgb())
                                {
                                    lImageColor = Color.White;

                                    //add the gs command
                                    PDFName lDefaultGStateApply = GetDefaultGState();
                                    ParseCommandItem lGSCmd = new ParseCommandItem(26483, //gs
                                                                                   lDefaultGStateApply.ToPDFString());

                                    lNewParseCommands.Add(new ParseCommandItem(113)); //q
                                    lNewParseCommands.Add(lGSCmd);
                                    lCarryOn = true;
                                }
                            }

                            lNewParseCommands.Add(new ParseCommandItem(29287, (lImageColor.R / 255f).ToString(PDFUtil.NFI), (lImageColor.G / 255f).ToString(PDFUtil.NFI), (lImageColor.B / 255f).ToString(PDFUtil.NFI))); //rg

                            // Each image's own q-level matrix, inverted, takes its BBox back into
                            // the space where its operators execute.
                            Matrix lRectTransform = (m_oParseCmdItemList[i - 2] as ParseCommandItemMatrix).Matrix;
                            lRectTransform.Invert();
                            lImageRect = PDFRectangle.TransformRectangle(lRectTransform, lImageCommand.BBox);
                            switch (pAdjacentType)
                            {
                                case AdjacentType.VerticalUp:
                                case AdjacentType.VerticalDown:
                                    // Single images grow by 1 unit on the stacking axis, half the
                                    // margin used for merged runs.
                                    lImageRect.Inflate(0, 1);
                                    break;
                                case AdjacentType.HorizontalLeft:
                                case AdjacentType.HorizontalRight:
                                    lImageRect.Inflate(1, 0);
                                    break;
                            }

                            lNewParseCommands.Add(new ParseCommandItem(29285, PDFNumber.ToString(lImageRect.X), PDFNumber.ToString(lImageRect.Y), PDFNumber.ToString(lImageRect.Width), PDFNumber.ToString(lImageRect.Height))); //re
                            lNewParseCommands.Add(new ParseCommandItem(102)); //f
                            if (lCarryOn) //restore graphicstate
                            {
                                lNewParseCommands.Add(new ParseCommandItem(81));
                            }
                            else
                            {
                                lNewParseCommands.Add(new ParseCommandItem(29287, (pBackgroundColor.R / 255f).ToString(PDFUtil.NFI), (pBackgroundColor.G / 255f).ToString(PDFUtil.NFI), (pBackgroundColor.B / 255f).ToString(PDFUtil.NFI))); //rg
                            }

                            lImageCommand.DropResource();
                            DropImageCommands(lNoCleanseCommands, pCombineType, i);
                            // Stored after DropImageCommands, so the replacement item is not
                            // marked Droppable.
                            m_oParseCmdItemList[i] = new ParseCommandItemInsertCmds(lNewParseCommands);
                            lCleanseCount++;
                        }
                        else if (m_oCleanseOptions.ProcessMasks && lImageCommand.IsTransparent() && !lNoCleanseCommands.Contains(i))
                        {
                            // A transparent image one pixel wide or high that is solid black,
                            // tested without the flag used above, loses only its background fill
                            // and colour, and the image itself stays.
                            if (lDrawImage != null && (lDrawImage.Width == 1 || lDrawImage.Height == 1))
                            {
                                if (lDrawImage.IsSolidColor(out lImageColor, 1, false) && lImageColor.ToArgb() == Color.Black.ToArgb())
                                {
                                    DropImageCommands(lNoCleanseCommands, CombineImageType.BackgroundOnly, i);
                                    lCleanseCount++;
                                }
                            }

                            if (lImageCommand.NeedsDefaultGState())
                            {
                                PDFName lDefaultGStateApply = GetDefaultGState();
                                ParseCommandItem lGSCmd = new ParseCommandItem(26483, //gs
                                                                               lDefaultGStateApply.ToPDFString());
                                // The gs is placed just before the original image item inside one
                                // insert item, so the image draws with full opacity and Normal
                                // blending.
                                m_oParseCmdItemList[i] = new ParseCommandItemInsertCmds(new ParseCommandItem[] { lGSCmd, lImageCommand });
                                lCleanseCount++;
                            }
                        }
                    }
                }

                return lCleanseCount;
            }

            // Reached when a merge-sized mask run was neither solid nor replaced; nothing was
            // changed.
            return 0;
        }

        #endregion
    }
}
