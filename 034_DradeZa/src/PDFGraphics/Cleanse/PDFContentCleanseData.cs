/*
 * Parses a content stream into a list of command items while tracking graphics state, then
 * rewrites that list by dropping, replacing or merging items. RunProcess runs the base process
 * inside a document transaction and resets the image, form and font resource counters before and
 * after it. ParseCleanseData and CleanseData override the base class: the first fills
 * m_oParseCmdItemList, and the second walks that list with its own stack of transparency state.
 * While parsing, saved color state and CTM live on parallel stacks, form XObjects are cleansed at
 * once through GetFormCleanse, and the hyperlink manager receives fill colors and rectangles.
 * CleanseData groups runs of aligned images and passes each run to CombinedInlineImages, which
 * replaces it with a solid fill or one composited image, or leaves it as it is.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Util;
using DradeZa.Properties;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Specialisation of PDFContentCleanseBase that drives the parse and repair passes. One
    /// instance handles one document object, and each form XObject it meets gets a child instance
    /// created through GetFormCleanse.
    /// </summary>
    internal class PDFContentCleanseData
      : PDFContentCleanseBase
    {
        /// <summary>
        /// Images wider or taller than this many pixels are skipped by the solid-color check in the
        /// path of CombinedInlineImages that does not combine images.
        /// </summary>
        private const int MAX_IMAGE_DEMINTION = 8192;
        /// <summary>
        /// Upper limit on the length of one run of adjacent images. Once a run holds this many, the
        /// next image cannot join it, so the run is flushed and a new one starts.
        /// </summary>
        private const int MAX_ADJACENT_IMAGES = 2048;


        /// <summary>
        /// Options that switch on each repair: hyperlink post-processing, clipping simplification,
        /// text clip removal, striped image fixes, solid-color optimisation and mask handling. They
        /// are handed unchanged to every child form cleanse.
        /// </summary>
        private PDFContentCleanseOptions m_oPDFContentCleanseOptions;
        /// <summary>
        /// May be null. ReportWriteLine checks it before writing anything.
        /// </summary>
        private DocumentProcessReport m_oDocumentProcessReport;
        /// <summary>
        /// Created on first use by GetExtendedGraphicsStateNoTrans, so this instance adds at most
        /// one opaque, normal-blend graphics state resource.
        /// </summary>
        private PDFExtendedGraphicsState m_oExtendedGSNoTrans;

        #region Basic Structure
        /// <summary>
        /// Returns whether the base process changed the content. The transaction is committed when
        /// the content changed or a nested form asked for a page reload, and cancelled otherwise.
        /// The resource counters are reset again in the finally block, so they are restored even
        /// when the base process throws.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            bool lModified = false;
           
            try
            {
                // All three counters are reset with true before any parsing. They are reset again
                // with false once the work is done.
                ParseCommandItemImage.ResetResourceCounter(true);
                ParseCommandItemFormObject.ResetResourceCounter(true);
                ParseCommandItemTextFont.ResetResourceCounter(true);

                // Every change made during this run belongs to one transaction, so an unchanged
                // run can be rolled back as a whole.
                m_oDoc.TransactionStart("Repair Content");
                lModified = base.RunProcess(pDoUnload);
                // m_bRequiresPageReload is raised by child form cleanses during parsing. A page
                // whose own stream is untouched still commits, and is marked Redacted, when one of
                // its forms changed.
                if (lModified || m_bRequiresPageReload)
                {
                    if (m_bRequiresPageReload)
                        m_oDoc.Redacted = true;
                    
                    m_oDoc.TransactionEnd();
                }
                else
                    m_oDoc.TransactionCancel(true);
            }
            finally
            {
                ParseCommandItemImage.ResetResourceCounter(false);
                ParseCommandItemFormObject.ResetResourceCounter(false);
                ParseCommandItemTextFont.ResetResourceCounter(false);
            }            
            return lModified;
        }
        /// <summary>
        /// Bounds are always BBRectangleF.Empty here. pParentFormPtrs is optional, and a child
        /// instance receives its parent's set so that form reference loops can be seen across
        /// nesting levels.
        /// </summary>
        internal PDFContentCleanseData(DocObject pDocObject,
                                       List<PDFStream> pPDFStreamList,
                                       PDFContentCleanseOptions pPDFContentCleanseOptions,
                                       DocumentProcessReport pDocumentProcessReport,
                                       int pProgressID,
                                       HashSet<PDFXRefPtr> pParentFormPtrs = null
            )
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            m_oDocumentProcessReport = pDocumentProcessReport;
            m_oPDFContentCleanseOptions = pPDFContentCleanseOptions;
            m_oExtendedGSNoTrans = null;
        }
        /// <summary>
        /// A child gets progress ID -1 and the same options, report and parent-form set. It also
        /// shares this instance's resource pointer manager, so resources can be tracked across the
        /// page and its forms.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            PDFContentCleanseData childCleanse = new PDFContentCleanseData(formObject, formObject.StreamList, m_oPDFContentCleanseOptions, m_oDocumentProcessReport, -1, m_oParentFormPtrs);
            childCleanse.SetResourcePtrManager(m_oResourcePtrManager);
            return childCleanse;
        }
        #endregion

        #region
        /// <summary>
        /// Operand tokens pile up in lParameters at lCommandIndex until a short token matches one
        /// of the cases. That case reads its operands backwards from lCommandIndex and records an
        /// item, after which lCommandIndex goes back to 0. Returns false when there is no data
        /// stream, the stream fails to load, parsing was already complete, the user cancelled, or
        /// any exception is thrown. Returns true when the loop ends because parsing completed.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            // The stream length is checked and rebuilt before loading, because progress reporting
            // and the load itself both use it.
            m_oContentStream.CheckRebuildLength(m_oDoc);

            if (!m_oContentStream.HasDataStream() || !m_oContentStream.DataStreamLoad(_cancellationToken))
                return false;

            var imageGraphicsFactory = PDFFactory.Internal.GetColorSpaceFactory();

            int lResourceComponentCount = 0;
            BBColor lFillColor = default(BBColor);
            // When the caller passes no default stroke or fill color space, DeviceGray is used, so
            // the components of a color operator can always be parsed.
            BuildGraphicsStates oColorState = new BuildGraphicsStates(null, (pDefaultStrockCS != null ? pDefaultStrockCS : imageGraphicsFactory.CreateDeviceGray()), (pDefaultFillCS != null ? pDefaultFillCS : imageGraphicsFactory.CreateDeviceGray()));
            // The color-state stack and oStackMatrix are pushed and popped together, so at every
            // save level one color state pairs with one CTM.
            Stack<BuildGraphicsStates> oStackColorState = new Stack<BuildGraphicsStates>(32);
            Stack<BBMatrix> oStackMatrix = new Stack<BBMatrix>(64);

            BBMatrix lCTM = BBMatrix.Identity;
            
            // Holds the item recorded for each save, so that the matching restore can mark that
            // item droppable when the pair has no effect.
            Stack<ParseCommandItem> oLastMatrixCmd = new Stack<ParseCommandItem>(64);
            ParseCommandItem lMatrixCmdItem;
            int lCommandIndex = 0;
            // All operands of the current operator are stored here. Its size is set by
            // BuildBlockDataArray.
            PDFBlockStream[] lParameters = PDFContentStream.BuildBlockDataArray();
            PDFBlockStream lParseToken;
            int lTotalTokenCount;
            HyperlinkInfo lHyperlink;

            // Parsing stops early on an earlier completion or a user cancel, releasing the
            // loaded stream.
            if (m_bParseComplete || m_bCancelParseUser)
            {
                m_oContentStream.DataStreamRelease();
                return false;
            }

            try
            {
                PDFUtil.Report.TimerStart("Cleanse.ParseData");
                // This object's reference is in the parent set only while its own stream is
                // parsed, and it is removed in the finally block. A form that refers back to an
                // object in this set is skipped as a loop.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);


                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

                bool lPath = false;
                BBRectangleF lRectangle = BBRectangleF.Empty;
                int lMarkedContentLevel = 0;
                // An unbounded hit tester is created for every parse and passed to each referenced
                // image item.
                m_oHitTester = WinHitTestFactory.CreateInfinite();
                while (true)
                {
                    // Progress is reported when no operator has been handled yet and after every
                    // 100 handled operators, because lResourceComponentCount only counts
                    // operators, not operands.
                    if ((lResourceComponentCount % 100) == 0)
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position,true);
                    if (m_bParseComplete)
                        break;
                    if (m_bCancelParseUser)
                        return false;

                    // Null or empty tokens are skipped and do not change lCommandIndex.
                    lParseToken = GetToken();
                    if (lParseToken == null)
                        continue;

                    lTotalTokenCount = lParseToken.Count;
                    if (lTotalTokenCount == 0)
                        continue;

                    // A fresh HyperlinkInfo is made for every token. Only the rectangle case
                    // replaces it.
                    lHyperlink = new HyperlinkInfo();
                    
                    
                    // Only tokens of at most three bytes can be operators. They are turned into an
                    // integer code and matched against the cases below, and longer tokens always
                    // go onto the operand list.
                    if (lTotalTokenCount <= 3)
                    {
                        try
                        {
                            
                            int lOperatorCode = lParseToken.ToIntBin4();
                            switch (lOperatorCode)
                            {
                                // Pattern used throughout: AddCmdItem(code, index, n, params)
                                // records the operator together with its last n operands. A setter
                                // that follows reads the same last operand at lCommandIndex - 1 to
                                // update oColorState.
                                case 119:
                                    AddCmdItem(119, lCommandIndex, 1, lParameters);
                                    oColorState.SetLineWidth((lParameters[lCommandIndex - 1]).ToFloat());
                                    break;
                                case 74:
                                    AddCmdItem(74, lCommandIndex, 1, lParameters);
                                    oColorState.SetLineCap((lParameters[lCommandIndex - 1]).ToInt());
                                    break;
                                case 106:
                                    AddCmdItem(106, lCommandIndex, 1, lParameters);
                                    oColorState.SetLineJoin((lParameters[lCommandIndex - 1]).ToInt());
                                    break;
                                case 77:
                                    AddCmdItem(77, lCommandIndex, 1, lParameters);
                                    oColorState.SetMiterLimit((lParameters[lCommandIndex - 1]).ToFloat());
                                    break;
                                // Cases 100 and 29289 change nothing that is tracked here. They
                                // only force a full clone type on the current state.
                                case 100:
                                    oColorState.GSCloneType = GSCloneEnum.Full;
                                    AddCmdItem(100, lCommandIndex, 2, lParameters);
                                    break;
                                case 29289:
                                    oColorState.GSCloneType = GSCloneEnum.Full;
                                    AddCmdItem(29289, lCommandIndex, 1, lParameters);
                                    break;
                                case 105:
                                    AddCmdItem(105, lCommandIndex, 1, lParameters);
                                    break;
                                // Looks up the named ExtGState resource and copies its LW, LC, LJ
                                // and ML values into the line state. D, Font, BM, CA and ca only
                                // force a full clone type, and any other key is ignored. When the
                                // name does not resolve to a dictionary, only the recorded item
                                // and the full clone type remain.
                                case 26483:
                                    AddCmdItem(26483, lCommandIndex, 1, lParameters);
                                    oColorState.GSCloneType = GSCloneEnum.Full;
                                    PDFName lGSCmdName = new PDFName(lParameters[lCommandIndex - 1].ToString(), true);
                                    PDFDictionary lGS = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ExtGState", lGSCmdName.Value)) as PDFDictionary;
                                    if (lGS != null)
                                    {
                                        foreach (string lKey in lGS.GetKeys())
                                        {
                                            PDFObject lGSVal = lGS[lKey];
                                            if (lGSVal != null)
                                            {
                                                // BM, CA, ca, D
                                                switch (lKey)
                                                {
                                                    case "LW":
                                                        oColorState.SetLineWidth((float)((PDFNumber)lGSVal).ValueFloat);
                                                        continue;
                                                    case "LC":
                                                        oColorState.SetLineCap((int)((PDFNumber)lGSVal).ValueInt);
                                                        continue;
                                                    case "LJ":
                                                        oColorState.SetLineJoin(((PDFNumber)lGSVal).ValueInt);
                                                        continue;
                                                    case "ML":
                                                        oColorState.SetMiterLimit((float)((PDFNumber)lGSVal).ValueFloat);
                                                        continue;
                                                    case "D":
                                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                                        continue;
                                                    case "Font":
                                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                                        PDFUtil.Report.Msg("Reactor\\GraphicsState", "Found Font Entry");
                                                        continue;
                                                    case "BM":
                                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                                        continue;
                                                    case "CA":
                                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                                        continue;
                                                    case "ca":
                                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                                        continue;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // The current color state is pushed and then replaced by a clone,
                                // so changes made after the save cannot alter the pushed copy. A
                                // clone of the CTM is pushed as well, and the recorded save item
                                // is kept for its matching restore.
                                case 113:
                                    oLastMatrixCmd.Push(AddCmdItemMatrix(113, lCTM.Clone()));
                                    oStackColorState.Push(oColorState);
                                    oColorState = oColorState.Clone();
                                    oStackMatrix.Push(lCTM.Clone());
                                    break;
                                // A restore with nothing saved is ignored and is not recorded.
                                // When PreparePOP reports that nothing needs restoring (it is told
                                // whether marked content is open), the matching save item is
                                // marked droppable and no restore item is added, so the pair
                                // vanishes. Otherwise a restore item is recorded. In both cases
                                // the saved state and CTM are popped.
                                case 81:
                                    if (oStackColorState.Count > 0)
                                    {
                                        lMatrixCmdItem = (ParseCommandItem)oLastMatrixCmd.Pop();
                                        if (oColorState.PreparePOP(lMarkedContentLevel > 0))
                                            lMatrixCmdItem.Droppable = true;
                                        else
                                            AddCmdItem(81);
                                        oColorState = oStackColorState.Pop();
                                        lCTM = oStackMatrix.Pop();
                                    }
                                    break;
                                // Six operands are read in order, oldest first, as a to f, and
                                // prepended onto the CTM. For operands 1 0 0 1 10 20, la=1, lb=0,
                                // lc=0, ld=1, le=10, lf=20: a translation by (10, 20) applied
                                // ahead of the current CTM.
                                case 25453:
                                    {
                                        oColorState.GSCloneType = GSCloneEnum.Matrix;
                                        float lf = (lParameters[lCommandIndex - 1]).ToFloat();
                                        float le = (lParameters[lCommandIndex - 2]).ToFloat();
                                        float ld = (lParameters[lCommandIndex - 3]).ToFloat();
                                        float lc = (lParameters[lCommandIndex - 4]).ToFloat();
                                        float lb = (lParameters[lCommandIndex - 5]).ToFloat();
                                        float la = (lParameters[lCommandIndex - 6]).ToFloat();
                                        var lTransformMatrix = new BBMatrix(la, lb, lc, ld, le, lf);
                                        lCTM.MultiplyPrepend(lTransformMatrix);
                                        AddCmdItemMatrix(25453, lTransformMatrix, lCommandIndex, 6, lParameters);
                                        break;
                                    }
                                // Path construction operators go through AddSubCmdItem with
                                // operand counts 2, 2, 6, 4, 4 and 0, instead of being recorded as
                                // items of their own.
                                case 109:
                                    AddSubCmdItem(109, lCommandIndex, 2, lParameters);
                                    break;
                                case 108:
                                    AddSubCmdItem(108, lCommandIndex, 2, lParameters);
                                    break;
                                case 99:
                                    AddSubCmdItem(99, lCommandIndex, 6, lParameters);
                                    break;
                                case 118:
                                    AddSubCmdItem(118, lCommandIndex, 4, lParameters);
                                    break;
                                case 121:
                                    AddSubCmdItem(121, lCommandIndex, 4, lParameters);
                                    break;
                                case 104:
                                    AddSubCmdItem(104);
                                    break;
                                // Four operands are read as x, y, w, h. The rectangle runs from
                                // (x, y) to (x+w, y+h) and is mapped by the CTM; for example, 10
                                // 20 30 40 gives (10, 20) and (40, 60) before mapping. lRectangle
                                // and lPath let the fill that follows become a shape item. When
                                // the hyperlink manager asks for a drop, the rectangle is not
                                // recorded, but its bounds are still computed and handed to
                                // UpdateHyperlink together with the captured fill color.
                                case 29285:
                                    lPath = true;
                                    //Hyperlink Postprocessing        
                                    bool lHyperlinkPostProcessingEnabled = m_oPDFContentCleanseOptions.HyperlinkMgr.PostProcessHyperlinks();
                                    if (lHyperlinkPostProcessingEnabled)
                                        lHyperlink = m_oPDFContentCleanseOptions.HyperlinkMgr.GetHyperlinkInfo(lFillColor);
                                    if (!lHyperlinkPostProcessingEnabled || !lHyperlink.Drop)
                                        AddSubCmdItem(29285, lCommandIndex, 4, lParameters);

                                    float lH = (lParameters[lCommandIndex - 1]).ToFloat();
                                    float lW = (lParameters[lCommandIndex - 2]).ToFloat();
                                    float lY = (lParameters[lCommandIndex - 3]).ToFloat();
                                    float lX = (lParameters[lCommandIndex - 4]).ToFloat();
                                    BBPointF rtTopLeft = new BBPointF(lX, lY);
                                    BBPointF rtBottomRight = new BBPointF(lX + lW, lY + lH);
                                    lRectangle = PDFRectangle.TransformRectangle(lCTM, PDFRectangle.GetRectangle(rtTopLeft, rtBottomRight));

                                    //Hyperlink Postprocessing - Remap Hyperlink on Cleanse
                                    if (lHyperlinkPostProcessingEnabled)
                                        m_oPDFContentCleanseOptions.HyperlinkMgr.UpdateHyperlink(lFillColor, lRectangle);
                                    break;
                                // Painting operators are recorded as items that end the path, and
                                // each clears lPath, so a later fill is not taken as a rectangle
                                // fill.
                                case 83:
                                    AddCmdItem(83, true);
                                    lPath = false;
                                    break;
                                case 115:
                                    AddCmdItem(115, true);
                                    lPath = false;
                                    break;
                                // Codes 70 and 102 are both recorded as 102. When a rectangle came
                                // just before, the fill is recorded as a shape item carrying the
                                // CTM-mapped rectangle.
                                case 70:
                                case 102:
                                    if (lPath)
                                        AddCmdItemShape(102, lRectangle);
                                    else
                                        AddCmdItem(102, true);
                                    lPath = false;
                                    break;
                                case 26154:
                                    if (lPath)
                                        AddCmdItemShape(26154, lRectangle);
                                    else
                                        AddCmdItem(26154, true);
                                    lPath = false;
                                    break;
                                case 66:
                                    AddCmdItem(66, true);
                                    lPath = false;
                                    break;
                                case 16938:
                                    AddCmdItem(16938, true);
                                    lPath = false;
                                    break;
                                case 98:
                                    AddCmdItem(98, true);
                                    lPath = false;
                                    break;
                                case 25130:
                                    AddCmdItem(25130, true);
                                    lPath = false;
                                    break;
                                case 110:
                                    AddCmdItem(110, true);
                                    lPath = false;
                                    break;
                                // Both clipping codes record a path item with the current CTM.
                                // Later, CleanseData may simplify the path or drop the clip.
                                case 87:
                                    AddCmdItemPath(87, lCTM);
                                    lPath = false;
                                    oColorState.GSCloneType = GSCloneEnum.Matrix;
                                    break;
                                case 22314:
                                    AddCmdItemPath(22314, lCTM);
                                    lPath = false;
                                    oColorState.GSCloneType = GSCloneEnum.Matrix;
                                    break;
                                // Counts marked-content depth for PreparePOP. The count is not
                                // clamped, so an unmatched closing code can make it negative.
                                case 16980:
                                    ++lMarkedContentLevel;
                                    AddCmdItem(16980);
                                    break;
                                case 17748:
                                    --lMarkedContentLevel;
                                    AddCmdItem(17748);
                                    break;
                                // Text and related operators are only recorded, with the number of
                                // operands shown. Only 21618 also changes the clone type.
                                case 21603:
                                    AddCmdItem(21603, lCommandIndex, 1, lParameters);
                                    break;
                                case 21623:
                                    AddCmdItem(21623, lCommandIndex, 1, lParameters);
                                    break;
                                case 21626:
                                    AddCmdItem(21626, lCommandIndex, 1, lParameters);
                                    break;
                                case 21580:
                                    AddCmdItem(21580, lCommandIndex, 1, lParameters);
                                    break;
                                case 21606:
                                    AddCmdItem(21606, lCommandIndex, 2, lParameters);
                                    break;
                                case 21618:
                                    oColorState.GSCloneType = GSCloneEnum.Matrix;
                                    AddCmdItem(21618, lCommandIndex, 1, lParameters);
                                    break;
                                case 21619:
                                    AddCmdItem(21619, lCommandIndex, 1, lParameters);
                                    break;
                                case 21572:
                                    AddCmdItem(21572, lCommandIndex, 2, lParameters);
                                    break;
                                case 21604:
                                    AddCmdItem(21604, lCommandIndex, 2, lParameters);
                                    break;
                                case 21546:
                                    AddCmdItem(21546);
                                    break;
                                case 21613:
                                    AddCmdItem(21613, lCommandIndex, 6, lParameters);
                                    break;
                                case 34:
                                    AddCmdItem(34, lCommandIndex, 3, lParameters);
                                    break;
                                case 39:
                                    AddCmdItem(39, lCommandIndex, 1, lParameters);
                                    break;
                                case 21610:
                                    AddCmdItem(21610, lCommandIndex, 1, lParameters);
                                    break;
                                // This case alone checks that at least one operand exists and that
                                // the index fits the array before recording.
                                case 21578:
                                    if ((lCommandIndex >= 1) && (lCommandIndex <= lParameters.Length))
                                        AddCmdItem(21578, lCommandIndex, 1, lParameters);
                                    break;
                                case 25648:
                                    AddCmdItem(25648, lCommandIndex, 2, lParameters);
                                    break;
                                case 25649:
                                    AddCmdItem(25649, lCommandIndex, 6, lParameters);
                                    break;
                                // Sets the current stroke color space from the resource named by
                                // the last operand. The stroke color cases below use that space to
                                // parse components.
                                case 17235:
                                    {
                                        AddCmdItem(17235, lCommandIndex, 1, lParameters);
                                        PDFName colName = new PDFName(lParameters[lCommandIndex - 1].ToString(), true);
                                        oColorState.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, colName);
                                        break;
                                    }
                                // Fill-side version of the case above. It updates the color space
                                // used by the fill color cases.
                                case 25459:
                                    {
                                        AddCmdItem(25459, lCommandIndex, 1, lParameters);
                                        PDFName colName = new PDFName(lParameters[lCommandIndex - 1].ToString(), true);
                                        oColorState.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, colName);
                                        break;
                                    }
                                // With a pattern space, every operand gathered so far is recorded
                                // without being parsed as a color. With no stroke space, neither
                                // the operator nor its operands are recorded. Otherwise the last
                                // ComponentCount operands are read in order, and negative indexes
                                // clamp to 0. For example, with 3 components and lCommandIndex 5,
                                // indexes 2, 3 and 4 are read; with lCommandIndex 2, indexes 0, 0
                                // and 1 are read.
                                case 21315:
                                case 5456718:
                                    {
                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                        AColorSpace csSC = oColorState.CurrentStrokeColorSpace;
                                        if (csSC is CSPattern)
                                        {
                                            AddCmdItem(lParseToken.ToIntBin4(), lCommandIndex, lCommandIndex, lParameters);
                                            break;
                                        }
                                        if (csSC == null)
                                            break;
                                        int lSCCompCount = csSC.ComponentCount;
                                        float[] lSCFloats = new float[lSCCompCount];
                                        for (int lSCInd = lSCCompCount; lSCInd > 0; lSCInd--)
                                        {
                                            int lSCParmInd = lCommandIndex - lSCInd;
                                            if (lSCParmInd < 0) lSCParmInd = 0;
                                            lSCFloats[lSCCompCount - lSCInd] = (lParameters[lSCParmInd]).ToFloat();
                                        }
                                        AddCmdItemColor(lParseToken.ToIntBin4(), lCommandIndex, lCommandIndex, lParameters, csSC.ParseColor(lSCFloats));
                                        break;
                                    }
                                // Fill-side version of the case above. It reads the current fill
                                // color space and records a color item that CleanseData uses to
                                // track the current fill color.
                                case 29539:
                                case 7562094:
                                    {
                                        oColorState.GSCloneType = GSCloneEnum.Full;
                                        AColorSpace csSC = oColorState.CurrentFillColorSpace;
                                        if (csSC is CSPattern)
                                            AddCmdItem(lParseToken.ToIntBin4(), lCommandIndex, lCommandIndex, lParameters);
                                        else if (csSC != null)
                                        {
                                            int lSCCompCount = csSC.ComponentCount;
                                            float[] lSCFloats = new float[lSCCompCount];
                                            for (int lSCInd = lSCCompCount; lSCInd > 0; lSCInd--)
                                            {
                                                int lSCParmInd = lCommandIndex - lSCInd;
                                                if (lSCParmInd < 0) lSCParmInd = 0;
                                                lSCFloats[lSCCompCount - lSCInd] = (lParameters[lSCParmInd]).ToFloat();
                                            }
                                            BBColor lSCColor = csSC.ParseColor(lSCFloats);
                                            AddCmdItemColor(lParseToken.ToIntBin4(), lCommandIndex, lCommandIndex, lParameters, lSCColor);
                                        }
                                        break;
                                    }
                                // These operators switch the stroke or fill space to DeviceGray
                                // and parse one component, so later component-based color cases
                                // use the right count.
                                case 71:
                                    oColorState.CurrentStrokeColorSpace = imageGraphicsFactory.CreateDeviceGray();
                                    AddCmdItemColor(71, lCommandIndex, 1, lParameters, oColorState.CurrentStrokeColorSpace.ParseColor(new float[] { (lParameters[lCommandIndex - 1]).ToFloat() }));
                                    break;
                                case 103:
                                    oColorState.CurrentFillColorSpace = imageGraphicsFactory.CreateDeviceGray();
                                    AddCmdItemColor(103, lCommandIndex, 1, lParameters, oColorState.CurrentFillColorSpace.ParseColor(new float[] { (lParameters[lCommandIndex - 1]).ToFloat() }));
                                    break;
                                // Sets DeviceRGB as the stroke space and parses three components
                                // in operand order.
                                case 21063:
                                    oColorState.CurrentStrokeColorSpace = imageGraphicsFactory.CreateDeviceRGB();
                                    AddCmdItemColor(21063, lCommandIndex, 3, lParameters, oColorState.CurrentStrokeColorSpace.ParseColor(new float[] { (lParameters[lCommandIndex - 3]).ToFloat(), (lParameters[lCommandIndex - 2]).ToFloat(), (lParameters[lCommandIndex - 1]).ToFloat() }));
                                    break;
                                // Sets DeviceRGB as the fill space. When hyperlink post-processing
                                // is on, the three components are also kept in lFillColor, and the
                                // next rectangle is matched against that color.
                                case 29287:
                                    {
                                        oColorState.CurrentFillColorSpace = imageGraphicsFactory.CreateDeviceRGB();
                                        float lr = (lParameters[lCommandIndex - 3]).ToFloat();
                                        float lg = (lParameters[lCommandIndex - 2]).ToFloat();
                                        float lb = (lParameters[lCommandIndex - 1]).ToFloat();

                                        //Hyperlink Postprocessor - Capture Hyperlink data stream
                                        if (m_oPDFContentCleanseOptions.HyperlinkMgr.PostProcessHyperlinks())
                                            lFillColor = HyperlinkManager.HyperlinkColor(lr, lg, lb);

                                        var lNewCol = oColorState.CurrentFillColorSpace.ParseColor(new float[] { lr, lg, lb });
                                        AddCmdItemColor(29287, lCommandIndex, 3, lParameters, lNewCol);
                                        break;
                                    }
                                // Sets DeviceCMYK as the stroke or fill space and parses four
                                // components in operand order.
                                case 75:
                                    oColorState.CurrentStrokeColorSpace = imageGraphicsFactory.CreateDeviceCMYK();
                                    AddCmdItemColor(75, lCommandIndex, 4, lParameters, oColorState.CurrentStrokeColorSpace.ParseColor(new float[]{ (lParameters[lCommandIndex - 4]).ToFloat(), (lParameters[lCommandIndex - 3]).ToFloat(), (lParameters[lCommandIndex - 2]).ToFloat(), (lParameters[lCommandIndex - 1]).ToFloat()}));                                    
                                    break;
                                case 107:
                                    oColorState.CurrentFillColorSpace = imageGraphicsFactory.CreateDeviceCMYK();
                                    AddCmdItemColor(107, lCommandIndex, 4, lParameters, oColorState.CurrentFillColorSpace.ParseColor(new float[] { (lParameters[lCommandIndex - 4]).ToFloat(), (lParameters[lCommandIndex - 3]).ToFloat(), (lParameters[lCommandIndex - 2]).ToFloat(), (lParameters[lCommandIndex - 1]).ToFloat() }));
                                    break;
                                // Records one operand and forces a full clone type. No other state
                                // changes.
                                case 29544:
                                    AddCmdItem(29544, lCommandIndex, 1, lParameters);
                                    oColorState.GSCloneType = GSCloneEnum.Full;
                                    break;
                                // The inline image is read straight from the content stream and
                                // added to the list with the current CTM and no hit tester. No
                                // operands from lParameters are used.
                                case 16969:
                                    {
                                        ParseCommandItemInLine lInLineCmd = new ParseCommandItemInLine(m_oContentStream.GetInlineImage(), lCTM, null);
                                        m_oParseCmdItemList.Add(lInLineCmd);
                                        break;
                                    }
                                // Looks up the XObject named by the last operand. An image becomes
                                // an image item at the current CTM. A form is recorded and
                                // cleansed at once by a child instance, whose result is ORed into
                                // m_bRequiresPageReload. A form already in the parent set, any
                                // other subtype, or a non-stream object is only logged and is not
                                // recorded.
                                case 17519:
                                    {
                                        PDFName lName = new PDFName(lParameters[lCommandIndex - 1].ToString(), true);
                                        PDFObject lObj = m_oDocObject.GetResource("XObject", lName.Value);
                                        if (lObj is PDFStream)
                                        {
                                            PDFStream lStrm = lObj as PDFStream;
                                            string lSubtype = ((PDFName)lStrm["Subtype"]).Value;
                                            switch (lSubtype)
                                            {
                                                case "Image":
                                                    ParseCommandItemImage lImage = new ParseCommandItemImage(new PDFImage(m_oDocObject, lStrm), lParameters[lCommandIndex - 1], lCTM, m_oHitTester, false);
                                                    m_oParseCmdItemList.Add(lImage);
                                                    break;
                                                case "Form":
                                                    if (m_oParentFormPtrs.Contains(lStrm.PDFXRefPtr))
                                                    {
                                                        PDFUtil.Report.Debug("PDFContentCleanseData.ParseCleanseData", "XObject reference loop found");
                                                        break;
                                                    }
                                                    AddCmdItem(17519, lCommandIndex, 1, lParameters);
                                                    var lPDFFormObject = new FormObject(m_oDocObject, lStrm);
                                                    PDFContentCleanseBase lPDFFormCleanse = GetFormCleanse(lPDFFormObject);
                                                    if (lPDFFormCleanse != null)
                                                        m_bRequiresPageReload |= lPDFFormCleanse.RunProcess();
                                                    break;
                                                default:
                                                    PDFUtil.Report.Msg("XObject//Found", "Found : " + lSubtype);
                                                    break;
                                            }
                                        }
                                        else
                                            PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                    }
                                    break;
                                case 19792:
                                    AddCmdItem(19792, lCommandIndex, 1, lParameters);
                                    break;
                                case 17488:
                                    AddCmdItem(17488, lCommandIndex, 2, lParameters);
                                    break;
                                case 4345155:
                                    AddCmdItem(4345155, lCommandIndex, 1, lParameters);
                                    break;
                                case 4342851:
                                    AddCmdItem(4342851, lCommandIndex, 2, lParameters);
                                    break;
                                case 4541763:
                                    AddCmdItem(4541763);
                                    break;
                                case 16984:
                                    AddCmdItem(16984);
                                    break;
                                case 17752:
                                    AddCmdItem(17752);
                                    break;
                                // Unknown short tokens are kept as operands. The continue skips
                                // both the reset of lCommandIndex and the operator count.
                                default:
                                    lParameters[lCommandIndex++] = lParseToken;
                                    continue;
                            }
                            // Every recognised operator consumes all gathered operands, even when
                            // it used fewer than were stored.
                            lCommandIndex = 0;
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                            return false;
                        }
                        lResourceComponentCount++;
                        continue;
                    }
                    // Tokens longer than three bytes are always operands.
                    lParameters[lCommandIndex++] = lParseToken;
                    continue;
                }

            }
            finally
            {
                // The number of saves still open when the parse ends is kept in m_iStackCount.
                if (oStackColorState != null)
                    m_iStackCount = oStackColorState.Count;
                m_oContentStream.DataStreamRelease();
                
                lParameters = null;
                oColorState = null;
                oStackColorState = null;                
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);

                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            return true;
        }
        /// <summary>
        /// On the first call this creates a graphics state with both alphas at 1 and normal
        /// blending, adds it to the resources, and returns the name AddToResource gives. Later
        /// calls return the stored ResourceName. Repairs insert it ahead of content that must draw
        /// opaquely.
        /// </summary>
        internal PDFName GetExtendedGraphicsStateNoTrans()
        {
            if (m_oExtendedGSNoTrans == null)
            {
                m_oExtendedGSNoTrans = new PDFExtendedGraphicsState
                {
                    AlphaFill = 1.0f,
                    AlphaStroke = 1.0f,
                    BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal
                };
                return m_oExtendedGSNoTrans.AddToResource(m_oDocObject);
            }
            else
                return m_oExtendedGSNoTrans.ResourceName;
        }
        #endregion

        /// <summary>
        /// Snapshot of fill alpha, stroke alpha and non-normal blending, used by CleanseData. One
        /// copy is pushed per save item and restored on the matching restore.
        /// </summary>
        private class GSDataState
        {
            public GSDataState()
            {
                TransparencyFill = 1.0f;
                TransparencyStroke = 1.0f;
                Blending = false;
            }
            /// <summary>
            /// Private copy constructor used only by Clone, so that pushed snapshots never share an
            /// instance with the live state.
            /// </summary>
            private GSDataState(GSDataState pCopy)
            {
                TransparencyFill = pCopy.TransparencyFill;
                TransparencyStroke = pCopy.TransparencyStroke;
                Blending = pCopy.Blending;
            }
            internal GSDataState Clone()
            {
                return new GSDataState(this);
            }

            public float TransparencyFill;
            public float TransparencyStroke;
            public bool Blending;

            /// <summary>
            /// Alpha below 0.99 counts as transparent. For example, 0.98 counts and 0.995 does not.
            /// Any non-normal blend mode counts as well.
            /// </summary>
            public bool HasTransparency()
            {
                return Blending || TransparencyFill < 0.99f || TransparencyStroke < 0.99f;
            }
        }

        /// <summary>
        /// Normal and Transparent are chosen per image from its own transparency, and None means no
        /// run has started. BackgroundOnly is passed to ProcessDrop to drop only the background
        /// fill in front of an image.
        /// </summary>
        private enum CombineImageType
        {
            None,
            Normal,
            Transparent,
            BackgroundOnly
        }

        /// <summary>
        /// Does nothing when no report was supplied.
        /// </summary>
        private void ReportWriteLine(string pMessage)
        {
            if (m_oDocumentProcessReport != null)
                m_oDocumentProcessReport.WriteLn(m_oDoc, m_oPage, pMessage);
        }

        #region Cleanse Post Process
        /// <summary>
        /// Single pass over the parsed items. It tracks the current and previous fill colors, keeps
        /// a transparency state per save level, and collects runs of adjacent images. Any item
        /// outside the colour, fill, clip and image placement group ends the current run, which is
        /// then flushed through CombinedInlineImages. Returns true when anything was changed,
        /// including a hyperlink recolor on its own.
        /// </summary>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");
            ParseCommandItem lTmp;
            int lCount = m_oParseCmdItemList.Count;
            int lCleanseCount = 0;

            bool lHyperlinkRequiresReload = false;

            GSDataState lDataState = new GSDataState();
            Stack<GSDataState> lDataStateStack = new Stack<GSDataState>(32);
            CombineImageType lPreviousCombineImageType = CombineImageType.None, lCombineImageType = CombineImageType.None;
            AdjacentType lPreviousAdjType = AdjacentType.None;

            BBRectangleF lPreviousImageRect = BBRectangleF.Empty;
            List<int> lImageInLineAdjSet = new List<int>();
            

            BBColor lCurrentFillColor = BBColor.Black;
            BBColor lPreviousFillColor = BBColor.Black;
            BBColor lHyperlinkCapture = default(BBColor);

            
            // lCount is read once before the loop. Items may be replaced in place by index, but
            // the loop itself never changes the list length.
            for (int i = 0; i < lCount; i++)
            {
                lTmp = m_oParseCmdItemList[i];
                // Dropped items are skipped entirely. A save dropped during parsing has no
                // restore, so the stack of lDataState stays balanced.
                if (lTmp.Droppable)
                    continue;

                bool lEndAdjacentSet = false;
                switch (lTmp.Command)
                {
                    // Only parsed color items move the fill colors. Pattern fills are plain items
                    // and leave them unchanged. These commands end the current image run.
                    case 29539:
                    case 7562094:
                        {
                            var lScnCommand = lTmp as ParseCommandItemColor;
                            if (lScnCommand != null)
                            {
                                lPreviousFillColor = lCurrentFillColor;
                                lCurrentFillColor = lScnCommand.Color;
                            }
                            lEndAdjacentSet = true;
                            break;
                        }
                    // These fill color commands do not end an image run. With hyperlink
                    // post-processing on, the RGB color is matched to a hyperlink: a restore color
                    // other than white recolors the item and requires a reload, and the drop flag
                    // is copied onto the item.
                    case 103:
                    case 107:
                    case 29287:
                        {
                            var lSCNCmd = lTmp as ParseCommandItemColor;
                            if (lSCNCmd != null)
                            {
                                //Hyperlink Post Processing - Restore orginal color
                                if (m_oPDFContentCleanseOptions.HyperlinkMgr.PostProcessHyperlinks())
                                {
                                    lHyperlinkCapture = HyperlinkManager.HyperlinkColor(lSCNCmd.Color.R / 255.0f, lSCNCmd.Color.G / 255.0f, lSCNCmd.Color.B / 255.0f);
                                    HyperlinkInfo lHyperlink = m_oPDFContentCleanseOptions.HyperlinkMgr.GetHyperlinkInfo(lHyperlinkCapture);
                                    //Decide if this hyperlink is important
                                    if (lHyperlink.RestoreColor != BBColor.White)
                                    {
                                        lSCNCmd.ChangeColor(lHyperlink.RestoreColor);
                                        lHyperlinkRequiresReload = true;
                                    }
                                    lTmp.Droppable = lHyperlink.Drop;
                                }                                
                                
                                lPreviousFillColor = lCurrentFillColor;
                                lCurrentFillColor = lSCNCmd.Color;
                            }                        
                            break;
                        }
                    // A fill is dropped when the hyperlink for the last captured color has a white
                    // restore color and a page other than 0. Fills do not end an image run.
                    case 102:
                        { 
                            //Hyperlink Post Processing - Drop Button Decor
                            if (m_oPDFContentCleanseOptions.HyperlinkMgr.PostProcessHyperlinks())
                            {
                                //If hyperlinkType is Button drop "f" off the end of it.
                                HyperlinkInfo lHyperlink = m_oPDFContentCleanseOptions.HyperlinkMgr.GetHyperlinkInfo(lHyperlinkCapture);
                                if (lHyperlink.RestoreColor == BBColor.White && lHyperlink.Page != 0)
                                    lTmp.Droppable = true;
                            }                       
                            break;
                        }
                    // The pushed clone lets changes made inside the saved level be undone by the
                    // matching restore.
                    case 113:
                        lDataStateStack.Push(lDataState.Clone());
                        break;
                    case 81:
                        lDataState = lDataStateStack.Pop();
                        break;
                    // A graphics state name that does not resolve is dropped and counted.
                    // Otherwise BM values other than Normal and Compatible set Blending, and CA
                    // and ca set stroke and fill alpha. Later images use these values to decide
                    // GSHasTransparency.
                    case 26483:
                        {
                            PDFName lGSCmdName = new PDFName(lTmp.GetParameter(0).ToString(), true);
                            PDFDictionary lGS = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ExtGState", lGSCmdName.Value)) as PDFDictionary;
                            if (lGS == null)
                            {
                                lTmp.Droppable = true;
                                lCleanseCount++;
                            }
                            else
                            {
                                var lKeys = lGS.GetKeys();
                                

                                PDFObject lObj = lGS["BM"];
                                if (lObj != null)
                                {
                                    PDFName lBM = m_oDoc.GetXRefItem(lGS["BM"]) as PDFName;
                                    if (lBM != null)
                                        lDataState.Blending = (lBM.Value != "Normal" && lBM.Value != "Compatible");
                                }
                                lObj = lGS["CA"];
                                if (lObj != null)
                                    lDataState.TransparencyStroke = ((PDFNumber)lObj).ValueFloat;
                                lObj = lGS["ca"];
                                if (lObj != null)
                                    lDataState.TransparencyFill = ((PDFNumber)lObj).ValueFloat;
                            }
                        }
                        lEndAdjacentSet = true;
                        break;
                    // Clip paths with more than 10 sub-commands are simplified when the option is
                    // on. This clipping code does not end an image run.
                    case 22314:
                        if (m_oPDFContentCleanseOptions.ReduceClippingComplexity)
                        {
                            if (lTmp.SubCommands.Count > 10 && ReduceClippingComplexity(lTmp, i))
                            {
                                lCleanseCount++;
                                ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportSimplifiedClipping);
                            }
                        }
                        break;
                    // After optional simplification, the next six items are scanned when at least
                    // seven follow. For example, at i=10 the items 10 as index 11 through 16 are
                    // checked. A restore stops the scan. Finding code 16980 first drops this clip
                    // and counts it.
                    case 87:
                        if (m_oPDFContentCleanseOptions.ReduceClippingComplexity && lTmp.SubCommands != null && lTmp.SubCommands.Count > 10 && ReduceClippingComplexity(lTmp, i))
                        {
                            lCleanseCount++;
                            ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportSimplifiedClipping);
                        }
                        if (i + 7 < lCount)
                        {
                            if (m_oPDFContentCleanseOptions.RemoveTextClipping)
                            {
                                bool lHasText = false;
                                for (int j = i + 1; j < (i + 7); j++)
                                {
                                    ParseCommandItem lFollowingItem = m_oParseCmdItemList[j];
                                    if (lFollowingItem.Command == 81)
                                        break;
                                    else if (lFollowingItem.Command == 16980)
                                    {
                                        lHasText = true;
                                        lCleanseCount++;
                                        break;
                                    }
                                }
                                lTmp.Droppable = lHasText;
                                if (lHasText)
                                    ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportRemovedTextClipping);
                            }
                        }
                        lEndAdjacentSet = true;
                        break;
                    //Skip over image and image placement commands
                    case 16969:
                    // Image and placement commands leave lEndAdjacentSet false, so the run they
                    // belong to can go on growing.
                    case 70: case 29285: case 26154: case 25453:
                    case 17519:
                        break;
                    default:
                        lEndAdjacentSet = true;
                        break;
                }

                // The flush comes before the image handling, and the continue skips it. Items that
                // end a run are never images.
                if (lEndAdjacentSet && lImageInLineAdjSet.Count > 0)
                {
                    lCleanseCount += CombinedInlineImages(lPreviousAdjType, lPreviousCombineImageType, lImageInLineAdjSet, lCurrentFillColor);
                    lPreviousCombineImageType = CombineImageType.None;
                    lPreviousAdjType = AdjacentType.None;
                    lImageInLineAdjSet.Clear();
                    lPreviousImageRect = BBRectangleF.Empty;
                    continue;
                }
                
                if (lTmp is ParseCommandItemImageBase)
                {
                    // Runs CheckImageRectangleFill, which may drop a fill rectangle placed in
                    // front of this image.
                    if (m_oPDFContentCleanseOptions.FixStripedImageTransparency && CheckImageRectangleFill(i, lCurrentFillColor, lPreviousFillColor))
                    {
                        lCleanseCount++; 
                        ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportFixedStripedImagesTransparency);
                    }

                    ParseCommandItemImageBase iCmd = lTmp as ParseCommandItemImageBase;                    
                    // Images drawn while alpha or blending is in effect are flagged, so the
                    // wipeout repair can insert the opaque graphics state before them.
                    if (lDataState.HasTransparency())
                        iCmd.GSHasTransparency = true;

                    if (CheckMaskIntegrityAndClearn(iCmd))
                        lCleanseCount++;

                    // 16969 unoptimized inline image
                    // 17519 referenced image
                    switch (lTmp.Command)
                    {
                        case 16969:
                            if (iCmd.ContainsTransparentcy())
                                lCombineImageType = CombineImageType.Transparent;
                            else
                                lCombineImageType = CombineImageType.Normal;
                            break;
                        case 17519:
                            if (iCmd.ContainsTransparentcy())
                                lCombineImageType = CombineImageType.Transparent;
                            else
                                lCombineImageType = CombineImageType.Normal;
                            break;
                        default:
                            continue;
                    }


                    // Images at index 4 or lower never join a run. This keeps the look-backs to
                    // i-5 in ProcessDrop inside the list.
                    if (i > 4)
                    {
                        int lCurrentCMRotation = iCmd.Rotation;

                        //Striped Image Drop
                        AdjacentType lInlineAdjacent = AdjacentType.None;
                        
                        // With striped image combining off, adjacency stays None. Each new image
                        // then flushes the one before it as a one-image run, which can still
                        // receive the solid-color optimisation.
                        if (m_oPDFContentCleanseOptions.CombineStripedImages)
                            lInlineAdjacent = PDFRectangle.IsAdjacentAligned(lPreviousImageRect, iCmd.BBox, lCurrentCMRotation);

                        // The first image of a run records its combine type and its adjacency to
                        // lPreviousImageRect. That rectangle may still hold the last image of a
                        // run flushed earlier, or be Empty.
                        if (lImageInLineAdjSet.Count == 0)
                        {
                            lPreviousCombineImageType = lCombineImageType;
                            lPreviousAdjType = lInlineAdjacent;
                            lImageInLineAdjSet.Add(i);
                        }
                        else
                        {
                            bool lAddedToSet = false;
                            // An image joins the run only when it is adjacent, the run is below
                            // MAX_ADJACENT_IMAGES, the direction matches or is not yet set, and
                            // the combine type matches or is not yet set.
                            if (lInlineAdjacent != AdjacentType.None && lImageInLineAdjSet.Count < MAX_ADJACENT_IMAGES)
                                if (lPreviousAdjType == lInlineAdjacent || lPreviousAdjType == AdjacentType.None)
                                    if (lCombineImageType == lPreviousCombineImageType || lPreviousCombineImageType == CombineImageType.None)
                                    {
                                        lPreviousCombineImageType = lCombineImageType;
                                        lPreviousAdjType = lInlineAdjacent;
                                        lImageInLineAdjSet.Add(i);
                                        lAddedToSet = true;
                                    }

                            // An image that cannot join flushes the run. It then starts the next
                            // run unless its rotation is -1.
                            if (!lAddedToSet && lImageInLineAdjSet.Count > 0)
                            {
                                lCleanseCount += CombinedInlineImages(lPreviousAdjType, lPreviousCombineImageType, lImageInLineAdjSet, lCurrentFillColor);
                                lPreviousCombineImageType = CombineImageType.None;
                                lPreviousAdjType = AdjacentType.None;
                                lImageInLineAdjSet.Clear();
                                //If we are rotated don't start again
                                if (lCurrentCMRotation != -1)
                                    lImageInLineAdjSet.Add(i);
                            }
                        }
                        // Updated for every grouped image, so adjacency is always measured against
                        // the image just before.
                        lPreviousImageRect = iCmd.BBox;
                    }
                }
            }

            //Clean up loop issues
            if (lImageInLineAdjSet.Count > 0)
            {
                lCleanseCount += CombinedInlineImages(lPreviousAdjType, lPreviousCombineImageType, lImageInLineAdjSet, lCurrentFillColor);
                lImageInLineAdjSet.Clear();
            }

            //General Cleanse
            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();
            if (CleanseDataGSCorrection())
                lCleanseCount++;            

            // CheckDroppedCmds is asked only when nothing else was changed.
            if (lCleanseCount == 0 && CheckDroppedCmds(m_oParseCmdItemList))
                lCleanseCount++;

            // A hyperlink recolor alone is enough to report a change.
            if (lCleanseCount == 0)
                if (lHyperlinkRequiresReload)
                    lCleanseCount++;

            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
            if (lCleanseCount > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same mask check and report line as CheckMaskIntegrityAndClearn, but returns 1 or 0
        /// instead of a bool.
        /// </summary>
        private int CheckMaskIntegrity(ParseCommandItemImageBase pImageCmd)
        {
            if (pImageCmd.PDFImage.CheckAndRepairMask())
            {
                ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportRemovedInvalidImageMask);
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns true, and writes a report line, when CheckAndRepairMask reports that it repaired
        /// the image's mask.
        /// </summary>
        private bool CheckMaskIntegrityAndClearn(ParseCommandItemImageBase pImageCmd)
        {
            if (pImageCmd.PDFImage.CheckAndRepairMask())
            {
                ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportRemovedInvalidImageMask);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only path items are handled. Simplify uses the matrix stored on the item, and the
        /// command is rebuilt only when the path changed.
        /// </summary>
        private bool ReduceClippingComplexity(ParseCommandItem pCmdItem, int pIndex)
        {
            if (pCmdItem is ParseCommandItemPath)
            {
                PDFPath lPath = (pCmdItem as ParseCommandItemPath).Path;
                if (lPath != null)
                {
                    // True is returned, and the command rebuilt, only when Simplify made a change.
                    bool lSimplified = lPath.Simplify((pCmdItem as ParseCommandItemPath).Matrix);
                    if (lSimplified)
                        (pCmdItem as ParseCommandItemPath).BuildNewCommand();
                    return lSimplified;
                }
            }
            return false;
        }

        /// <summary>
        /// Expects the image to be preceded by a matrix item at i-1 and a save item at i-2. It then
        /// scans i-3, i-4 and i-5 for fill colors, stopping at the first rectangle fill. Rectangle
        /// at i-5, color at i-4 and something else at i-3 gives one color and lRectPos 5. Rectangle
        /// at i-3 gives zero colors and no match. With exactly one color before the rectangle and
        /// FlipTransparentcy succeeding, the rectangle is dropped.
        /// </summary>
        private bool CheckImageRectangleFill(int pIndex, BBColor pCurrentFillColor, BBColor pPreviousFillColor)
        {
            if (pIndex < 5 || !(m_oParseCmdItemList[pIndex] is ParseCommandItemImageBase))
                return false;

            if (m_oParseCmdItemList[pIndex-1].Command != 25453 || m_oParseCmdItemList[pIndex-2].Command != 113)
                return false;

            ParseCommandItemImageBase lImage = m_oParseCmdItemList[pIndex] as ParseCommandItemImageBase;

            int lCount = 0;
            int lRectPos = -1;

            for (int j = 3; j <= 5; j++)
                if (lRectPos == -1)
                    switch (m_oParseCmdItemList[pIndex - j].Command)
                    {
                        case 103:
                        case 107:
                        case 29287:
                            lCount++;
                            break;
                        case 102:
                        case 26154:
                            if (m_oParseCmdItemList[pIndex - j].IsFillRect())
                                lRectPos = j;
                            break;
                    }

            if (lRectPos != -1 && lCount == 1 && lImage.FlipTransparentcy(pCurrentFillColor, pPreviousFillColor))
            {
                m_oParseCmdItemList[pIndex - lRectPos].Droppable = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the commands around an image as droppable. Normal drops save, matrix, image and
        /// restore (i-2 to i+1). Transparent also drops the background at i-4 and i-3, and a color
        /// item at i-5, unless the image is in pPartialTransparency. BackgroundOnly drops only i-5
        /// (when it is a color) and i-4. The structure is assumed to have been checked by
        /// CombinedInlineImages.
        /// </summary>
        private void ProcessDrop(List<int> pPartialTransparency, CombineImageType pCombineImageType, int pImageIndex)
        {
            if (m_oParseCmdItemList[pImageIndex] is ParseCommandItemImageBase)
            {
                switch (pCombineImageType)
                {
                    case CombineImageType.Normal:
                        m_oParseCmdItemList[pImageIndex - 2].Droppable = true;
                        m_oParseCmdItemList[pImageIndex - 1].Droppable = true;
                        m_oParseCmdItemList[pImageIndex].Droppable = true;
                        m_oParseCmdItemList[pImageIndex + 1].Droppable = true;
                        break;
                    case CombineImageType.Transparent:
                        if (pPartialTransparency.Contains(pImageIndex) == false)
                        {
                            if (m_oParseCmdItemList[pImageIndex - 5] is ParseCommandItemColor)
                                m_oParseCmdItemList[pImageIndex - 5].Droppable = true;
                            m_oParseCmdItemList[pImageIndex - 4].Droppable = true;
                            m_oParseCmdItemList[pImageIndex - 3].Droppable = true;
                        }
                        m_oParseCmdItemList[pImageIndex - 2].Droppable = true;
                        m_oParseCmdItemList[pImageIndex - 1].Droppable = true;
                        m_oParseCmdItemList[pImageIndex].Droppable = true;
                        m_oParseCmdItemList[pImageIndex + 1].Droppable = true;
                        break;
                    case CombineImageType.BackgroundOnly:
                        if (pPartialTransparency.Contains(pImageIndex) == false)
                        {
                            if (m_oParseCmdItemList[pImageIndex - 5] is ParseCommandItemColor)
                                m_oParseCmdItemList[pImageIndex - 5].Droppable = true;
                            m_oParseCmdItemList[pImageIndex - 4].Droppable = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The first pass gathers the union bounds, builds the combined pixel size and checks the
        /// structure. Normal and Transparent images must sit between save plus matrix and a
        /// restore, or 0 is returned and nothing changes. Images without a fill rectangle or line
        /// plus fill color at i-4 and i-3 are kept as partially transparent, so their backgrounds
        /// stay. Then either each image is repaired alone or the run is composited. Returns how
        /// many changes were made.
        /// </summary>
        private int CombinedInlineImages(AdjacentType pAdjType, CombineImageType pCombineImageType, List<int> pInLineAdjSet, BBColor pFillColor)
        {
            ParseCommandItemImageBase ilic = null;
            int imageWidth = 0;
            int imageHeight = 0;
            BBColor lColor;
            float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
            BBRectangleF imageRect;

            //Keep track of image mask we can't need to drop.
            List<int> lPartialTransparency = new List<int>();

            //Deal with cases where we can be run over differing shapes.
            Dictionary<int, int> lSidePixelCounterDictionary = new Dictionary<int, int>();

            foreach (int i in pInLineAdjSet)
            {
                //Get Image and Image Bound Box
                ilic = (m_oParseCmdItemList[i] as ParseCommandItemImageBase);
                BBRectangleF lImageBBox = ilic.BBox;
                
                PDFImage lImage = ilic.PDFImage;
                // Parse is called before Width, Height and ImageType are read from the image.
                lImage.Parse();

                #region Calc New Page Boundary Box
			    // Both edges on each axis update both limits, starting from MaxValue and MinValue.
			    // Left and top become the minimum, right and bottom the maximum, whatever the
			    // orientation of the box.
			    if (lImageBBox.Left < left)
					left = lImageBBox.Left;
                if (lImageBBox.Left > right)
                    right = lImageBBox.Left;
				if (lImageBBox.Top < top)
					top = lImageBBox.Top;
				if (lImageBBox.Top > bottom)
					bottom = lImageBBox.Top;
                if (lImageBBox.Right < left)
                    left = lImageBBox.Right;
                if (lImageBBox.Right > right)
                    right = lImageBBox.Right;
                if (lImageBBox.Bottom < top)
                    top = lImageBBox.Bottom;
                if (lImageBBox.Bottom > bottom)
                    bottom = lImageBBox.Bottom;
			    #endregion

                // Along the run direction the pixel lengths add up, while the cross side is
                // counted per value. For example, vertical strips of 100x10, 100x10 and 100x12
                // give height 32 and width 100.
                switch (pAdjType)
                {
                    case AdjacentType.HorizontalLeft:
                    case AdjacentType.HorizontalRight:
                        int lIH = lImage.Height;
                        if (lSidePixelCounterDictionary.ContainsKey(lIH))
                            lSidePixelCounterDictionary[lIH] = lSidePixelCounterDictionary[lIH] + 1;
                        else
                            lSidePixelCounterDictionary[lIH] = 1;
                        imageWidth += lImage.Width;
                        imageHeight = lIH;
                        break;
                    case AdjacentType.VerticalUp:
                    case AdjacentType.VerticalDown:
                        int lIW = lImage.Width;
                        if (lSidePixelCounterDictionary.ContainsKey(lIW))
                            lSidePixelCounterDictionary[lIW] = lSidePixelCounterDictionary[lIW] + 1;
                        else
                            lSidePixelCounterDictionary[lIW] = 1;
                        imageWidth = lIW;
                        imageHeight += lImage.Height;
                        break;
                }

                // Partial transparency is recorded for Transparent, BackgroundOnly and None runs.
                // Normal runs only get the structure check.
                switch (pCombineImageType)
                {
                    case CombineImageType.Normal:
                        if (m_oParseCmdItemList[i - 2].Command != 113 || m_oParseCmdItemList[i - 1].Command != 25453 || m_oParseCmdItemList[i + 1].Command != 81)
                            return 0;
                        break;
                    case CombineImageType.Transparent:
                        if (m_oParseCmdItemList[i - 2].Command != 113 || m_oParseCmdItemList[i - 1].Command != 25453 || m_oParseCmdItemList[i + 1].Command != 81)
                            return 0;
                        if ((m_oParseCmdItemList[i - 4].IsFillRect() || m_oParseCmdItemList[i - 4].IsFillLine()) && m_oParseCmdItemList[i - 3].IsFillColor())
                            break;
                        lPartialTransparency.Add(i);
                        break;
                    case CombineImageType.BackgroundOnly:
                    case CombineImageType.None:                        
                        if ((m_oParseCmdItemList[i - 4].IsFillRect() || m_oParseCmdItemList[i - 4].IsFillLine()) && m_oParseCmdItemList[i - 3].IsFillColor())
                            break;
                        lPartialTransparency.Add(i);
                        break;
                }
            }
            //Get the pixel count that defines the combined rectangle
            int lSidePixelLength = -1, lCount = 0;
            // The most frequent cross-side length wins. On a tie, the first key enumerated with
            // the highest count is kept, because the comparison is strict.
            foreach (int key in lSidePixelCounterDictionary.Keys)
                if (lSidePixelCounterDictionary[key] > lCount)
                {
                    lSidePixelLength = key;
                    lCount = lSidePixelCounterDictionary[key];
                }
            if (lSidePixelLength != -1)
                switch (pAdjType)
                {
                    case AdjacentType.HorizontalLeft:
                    case AdjacentType.HorizontalRight:
                        imageHeight = lSidePixelLength;
                        break;
                    case AdjacentType.VerticalUp:
                    case AdjacentType.VerticalDown:
                        imageWidth = lSidePixelLength;
                        break;
                }

            //Great now we have bounding box
            imageRect = new BBRectangleF(left, top, right - left, bottom - top);


            lCount = 0;
            //If we have only captured one item or are not aligned then outside of optimization skip.
            if (pInLineAdjSet.Count == 1 || pAdjType == AdjacentType.None || imageWidth < 16 || imageHeight < 16 || (long)imageWidth * imageHeight > (1<<26))
            {
                // Each image is handled alone. Images within MAX_IMAGE_DEMINTION are checked for a
                // single color, and transparent images not in the partial set may get wipeout
                // repairs.
                foreach (int i in pInLineAdjSet)
                {
                    ParseCommandItemImageBase lIBlock = m_oParseCmdItemList[i] as ParseCommandItemImageBase;
                    //Do Not Bother with Huge images
                    if (lIBlock.PDFImage.Width <= MAX_IMAGE_DEMINTION && lIBlock.PDFImage.Height <= MAX_IMAGE_DEMINTION)
                    {
                        PDFBitmap lPDFBitmap = lIBlock.LoadImage(true);
                        // A single-color image becomes a filled rectangle. An image mask whose
                        // color is black is painted white inside a save with the opaque graphics
                        // state, closed by a restore. Otherwise the fill color of the pass is set
                        // again after the fill, so later content keeps its color.
                        if (m_oPDFContentCleanseOptions.OptimizeSolidColorImages && lPDFBitmap != null && lPDFBitmap.IsSolidColor(out lColor, 1, true))
                        {
                            bool lDropColour = false;
                            List<ParseCommandItem> lSolidColourRepair = new List<ParseCommandItem>();

                            if (m_oPDFContentCleanseOptions.ProcessMasks && lIBlock.PDFImage.ImageMask)    
                            {
                                if (lColor.ToArgb() == BBColor.Black.ToArgb())
                                {
                                    lColor = BBColor.White;
                                    PDFName lTransparentResource = GetExtendedGraphicsStateNoTrans();
                                    ParseCommandItem lCmd = new ParseCommandItem(26483, new string[] { lTransparentResource.ToPDFString() });
                                    lSolidColourRepair.Add(new ParseCommandItem(113));
                                    lSolidColourRepair.Add(lCmd);
                                    lDropColour = true;
                                }
                            }

                            // Color channels are scaled from 0 to 255 down to 0 to 1 and written
                            // with PDFUtil.NFI, so the decimal separator does not depend on the
                            // culture.
                            string[] lColorCommand = new string[] { (lColor.R / 255.0f).ToString(PDFUtil.NFI), (lColor.G / 255.0f).ToString(PDFUtil.NFI), (lColor.B / 255.0f).ToString(PDFUtil.NFI) };
                            lSolidColourRepair.Add(new ParseCommandItem(29287, lColorCommand));
                            
                            // The inverted CTM from the save item at i-2 maps the device box back
                            // to the coordinate space of that save, where the inserted commands
                            // will run. The box is then inflated by 1 along the run direction so
                            // neighbouring fills overlap.
                            BBMatrix lCMI = (m_oParseCmdItemList[i - 2] as ParseCommandItemMatrix).Matrix;
                            lCMI.Invert();

                            imageRect = PDFRectangle.TransformRectangle(lCMI, lIBlock.BBox);
                            switch (pAdjType)
                            {
                                case AdjacentType.HorizontalLeft:
                                case AdjacentType.HorizontalRight:
                                    imageRect.Inflate(1, 0);
                                    break;
                                case AdjacentType.VerticalUp:
                                case AdjacentType.VerticalDown:
                                    imageRect.Inflate(0, 1);
                                    break;
                            }
                            string[] lRectangleCommand = new string[] { PDFNumber.ToString(imageRect.X), PDFNumber.ToString(imageRect.Y), PDFNumber.ToString(imageRect.Width), PDFNumber.ToString(imageRect.Height) };
                            lSolidColourRepair.Add(new ParseCommandItem(29285, lRectangleCommand));
                            lSolidColourRepair.Add(new ParseCommandItem(102));

                            if (lDropColour)
                                lSolidColourRepair.Add(new ParseCommandItem(81));
                            else
                            {
                                lColorCommand = new string[] { (pFillColor.R / 255.0f).ToString(PDFUtil.NFI), (pFillColor.G / 255.0f).ToString(PDFUtil.NFI), (pFillColor.B / 255.0f).ToString(PDFUtil.NFI) };
                                lSolidColourRepair.Add(new ParseCommandItem(29287, lColorCommand));
                            }
                            // The image resource is dropped, the wrapping commands are marked
                            // droppable, and the image slot is replaced by the repair commands.
                            lIBlock.DropResource();
                            ProcessDrop(lPartialTransparency, pCombineImageType, i);
                            m_oParseCmdItemList[i] = new ParseCommandItemInsertCmds(lSolidColourRepair);
                            lCount++;
                            ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportOptimizedSolidColorImages);
                        }
                        else if (m_oPDFContentCleanseOptions.ProcessMasks && lIBlock.ContainsTransparentcy() && lPartialTransparency.Contains(i) == false)
                        {
                            // A 1-pixel-wide or 1-pixel-tall bitmap that is solid black (loose
                            // check) is a wipeout, so only its background fill is dropped.
                            if (lPDFBitmap != null && (lPDFBitmap.Width == 1 || lPDFBitmap.Height == 1))
                                if (lPDFBitmap.IsSolidColor(out lColor, 1, false))
                                    if (lColor.ToArgb() == BBColor.Black.ToArgb())
                                    {
                                        ProcessDrop(lPartialTransparency, CombineImageType.BackgroundOnly, i);
                                        lCount++;
                                        ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportRepairedWipeouts);
                                    }
                            // Images drawn while transparency is in effect are wrapped behind the
                            // opaque graphics state, so they draw without alpha or blending.
                            if (lIBlock.GSHasTransparency)
                            {
                                PDFName lTransparentResource = GetExtendedGraphicsStateNoTrans();
                                ParseCommandItem lCmd = new ParseCommandItem(26483, new string[] { lTransparentResource.ToPDFString() });
                                ParseCommandItemInsertCmds lRepair = new ParseCommandItemInsertCmds(new ParseCommandItem[] { lCmd, lIBlock });
                                m_oParseCmdItemList[i] = lRepair;
                                lCount++;
                                ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportRepairedWipeouts);
                            }
                        }
                    }
                }
                return lCount;
            }

            //otherwise combine images
            PDFObject lPDFObject = null;
            ImageTypeEnum lImageType = ImageTypeEnum.None;
            // Mask state, image type and starting rotation come from the first image of the run.
            var lICon = m_oParseCmdItemList[pInLineAdjSet[0]] as ParseCommandItemImageBase;
            bool lImageMask = lICon.PDFImage.ImageMask;
            int lImageCMRotation = lICon.Rotation;
            IPDFGraphicsFactory lGraphicsFactory = PDFFactory.Worker.GetActiveGraphicsFactory();

            // The composite is an ARGB bitmap of the combined pixel size, cleared to white and
            // drawn with nearest-neighbour sampling so strip edges do not blur.
            PDFBitmap lBmp = new PDFBitmap(imageWidth, imageHeight, PDFPixelFormat.Format32bppArgb);
            lBmp.AsPDFGraphics(lGraphicsFactory, delegate(APDFGraphics pdfGraphics)
                {
                    pdfGraphics.Clear(BBColor.White);
                    pdfGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;

                    BBPointF[] pTVertexes = new BBPointF[3];
                    foreach (int i in pInLineAdjSet)
                    {
                        ilic = (m_oParseCmdItemList[i] as ParseCommandItemImageBase);
                        PDFImage lImage = ilic.PDFImage;
                        BBMatrix lIctm = (m_oParseCmdItemList[i - 2] as ParseCommandItemMatrix).Matrix;
                        BBMatrix lIImageCM = (m_oParseCmdItemList[i - 1] as ParseCommandItemMatrix).Matrix.Clone();
                        // The sum of the CTM rotation and the image matrix rotation, in 90-degree
                        // steps, chooses the corners of imageRect that map to the bitmap origin
                        // and axes. Any value other than 0, 90, 180 or 270 reuses the vertices
                        // from the previous image.
                        int lInCM = GraphicUtil.MatrixRotationBy90(lIctm);
                        lImageCMRotation = GraphicUtil.MatrixRotationBy90(lIImageCM);
                        switch ((lImageCMRotation + lInCM) % 360)
                        {
                            case 0:
                                pTVertexes= new BBPointF[]{ new BBPointF(imageRect.Left, imageRect.Bottom),
								                                new BBPointF(imageRect.Right, imageRect.Bottom),
								                                new BBPointF(imageRect.Left, imageRect.Top) };
                                break;
                            case 90:
                                pTVertexes = new BBPointF[]{ new BBPointF(imageRect.Left, imageRect.Top),
								                                new BBPointF(imageRect.Left, imageRect.Bottom),
								                                new BBPointF(imageRect.Right, imageRect.Top) };
                                break;
                            case 180:
                                pTVertexes = new BBPointF[]{ new BBPointF(imageRect.Right, imageRect.Top),
								                                new BBPointF(imageRect.Left, imageRect.Top),
								                                new BBPointF(imageRect.Right, imageRect.Bottom) };
                                break;
                            case 270:
                                pTVertexes = new BBPointF[]{ new BBPointF(imageRect.Right, imageRect.Bottom),
								                                new BBPointF(imageRect.Right, imageRect.Top),
								                                new BBPointF(imageRect.Left, imageRect.Bottom) };
                                break;
                        }
                        BBMatrix lBBM;

                        switch (pAdjType)
                        {
                            case AdjacentType.HorizontalLeft:
                            case AdjacentType.HorizontalRight:
                                // lBBM maps a pixel rectangle onto the device box. Inverted, it
                                // turns device coordinates into bitmap pixels. After the CTM and
                                // image matrix are multiplied in, each image's unit square lands
                                // at its place in the bitmap.
                                lBBM = new BBMatrix((BBRectangleF)new BBRectangle(0, 0, imageWidth, lImage.Height), pTVertexes);
                                break;
                            default:
                                lBBM = new BBMatrix((BBRectangleF)new BBRectangle(0, 0, lImage.Width, imageHeight), pTVertexes);
                                break;
                        }

                        lBBM.Invert();
                        pdfGraphics.Transform = (lBBM.Clone());
                        pdfGraphics.MultiplyTransform(lIctm);
                        pdfGraphics.MultiplyTransform(lIImageCM);

                        PDFBitmap lBitmap = ilic.LoadImage(true);
                        // The first image's type is taken once and later becomes the type of the
                        // new image.
                        if (lImageType == ImageTypeEnum.None)
                            lImageType = lICon.PDFImage.ImageType;
                        if (lBitmap != null)
                        {
                            using (var lRenderableBmp = pdfGraphics.PDFGraphicsFactory.CreateRenderableBitmap(lBitmap))
                            {
                                pdfGraphics.DrawImage(lRenderableBmp, null);
                            }
                        }
                    }
            }, APDFGraphicsType.Normal);
            
            // When the composite is one color, the whole run becomes one filled rectangle, built
            // as in the single-image path but inflated by 2. It goes into the first slot of the
            // run, and every image is dropped with its wrapping commands. Returns the run length.
            if (m_oPDFContentCleanseOptions.OptimizeSolidColorImages && lBmp.IsSolidColor(out lColor, 1, true))
            {
                bool lDropColour = false;
                List<ParseCommandItem> lSolidColourRepair = new List<ParseCommandItem>();

                if (m_oPDFContentCleanseOptions.ProcessMasks && lImageMask)
                {
                    if (lColor.ToArgb() == BBColor.Black.ToArgb())
                    {
                        lColor = BBColor.White;
                        PDFName lTransparentResource = GetExtendedGraphicsStateNoTrans();
                        ParseCommandItem lCmd = new ParseCommandItem(26483, new string[] { lTransparentResource.ToPDFString() });
                        lSolidColourRepair.Add(new ParseCommandItem(113));
                        lSolidColourRepair.Add(lCmd);
                        lDropColour = true;
                    }
                }

                string[] lColorCommand = new string[] { (lColor.R / 255.0f).ToString(PDFUtil.NFI), (lColor.G / 255.0f).ToString(PDFUtil.NFI), (lColor.B / 255.0f).ToString(PDFUtil.NFI) };
                lSolidColourRepair.Add(new ParseCommandItem(29287, lColorCommand));

                // Only the first image's save matrix is inverted. The whole run is assumed to
                // share that space.
                BBMatrix lCMI = (m_oParseCmdItemList[pInLineAdjSet[0] - 2] as ParseCommandItemMatrix).Matrix;
                lCMI.Invert();

                imageRect = PDFRectangle.TransformRectangle(lCMI, imageRect);
                switch (pAdjType)
                {
                    case AdjacentType.HorizontalLeft:
                    case AdjacentType.HorizontalRight:
                        imageRect.Inflate(2, 0);
                        break;
                    case AdjacentType.VerticalUp:
                    case AdjacentType.VerticalDown:
                        imageRect.Inflate(0, 2);
                        break;
                }
                string[] lRectangleCommand = new string[] { PDFNumber.ToString(imageRect.X), PDFNumber.ToString(imageRect.Y), PDFNumber.ToString(imageRect.Width), PDFNumber.ToString(imageRect.Height) };
                lSolidColourRepair.Add(new ParseCommandItem(29285, lRectangleCommand));
                lSolidColourRepair.Add(new ParseCommandItem(102));

                if (lDropColour)
                    lSolidColourRepair.Add(new ParseCommandItem(81));
                else
                {
                    lColorCommand = new string[] { (pFillColor.R / 255.0f).ToString(PDFUtil.NFI), (pFillColor.G / 255.0f).ToString(PDFUtil.NFI), (pFillColor.B / 255.0f).ToString(PDFUtil.NFI) };
                    lSolidColourRepair.Add(new ParseCommandItem(29287, lColorCommand));
                }
                foreach (int i in pInLineAdjSet)
                {
                    (m_oParseCmdItemList[i] as ParseCommandItemImageBase).DropResource();
                    ProcessDrop(lPartialTransparency, pCombineImageType, i);
                }
                m_oParseCmdItemList[pInLineAdjSet[0]] = new ParseCommandItemInsertCmds(lSolidColourRepair);
                if (pInLineAdjSet.Count > 0)
                    ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportCombineImages);
                return pInLineAdjSet.Count;
            }
            else if (!lImageMask)
            {
                List<ParseCommandItem> lImageRepair = new List<ParseCommandItem>();
                lImageRepair.Add(new ParseCommandItem(113));

                BBMatrix lCMI = (m_oParseCmdItemList[pInLineAdjSet[0] - 2] as ParseCommandItemMatrix).Matrix;
                lCMI.Invert();

                int lOriginalImageCMRotation = GraphicUtil.MatrixRotationBy90(lCMI);

                BBPointF[] lV = null;
                switch ((lImageCMRotation - lOriginalImageCMRotation + 360) % 360)
                {
                    case 0:
                        lV = new BBPointF[]{  new BBPointF(imageRect.Left, imageRect.Top),
                                                            new BBPointF(imageRect.Right, imageRect.Top),
                                                            new BBPointF(imageRect.Left, imageRect.Bottom) };
                        break;
                    case 90:
                        lV = new BBPointF[]{  new BBPointF(imageRect.Right, imageRect.Top),
                                                            new BBPointF(imageRect.Right, imageRect.Bottom),
                                                            new BBPointF(imageRect.Left, imageRect.Top) };
                        break;
                    case 180:
                        lV = new BBPointF[]{  new BBPointF(imageRect.Right, imageRect.Bottom),
                                                            new BBPointF(imageRect.Left, imageRect.Bottom),
                                                            new BBPointF(imageRect.Right, imageRect.Top) };
                        break;
                    case 270:
                        lV = new BBPointF[]{  new BBPointF(imageRect.Left, imageRect.Bottom),
                                                            new BBPointF(imageRect.Left, imageRect.Top),
                                                            new BBPointF(imageRect.Right, imageRect.Bottom) };
                        break;
                }

                BBMatrix lBBM = new BBMatrix(new BBRectangleF(0, 0, 1, 1), lV);
                lCMI.MultiplyPrepend(lBBM);

                string[] lCommand = new string[] { lCMI.Elements[0].ToString(PDFUtil.NFI), lCMI.Elements[1].ToString(PDFUtil.NFI), 
                                                       lCMI.Elements[2].ToString(PDFUtil.NFI), lCMI.Elements[3].ToString(PDFUtil.NFI), 
                                                       lCMI.Elements[4].ToString(PDFUtil.NFI), lCMI.Elements[5].ToString(PDFUtil.NFI) };
                lImageRepair.Add(new ParseCommandItem(25453, lCommand));

                // A fresh XObject name with prefix img avoids clashing with the names already in
                // the resources.
                string lName = m_oDocObject.GenerateUniqueResourceName("XObject", "img");
                if (lImageType == ImageTypeEnum.None)
                    lImageType = ImageTypeEnum.Bitmap;
                // No existing PDF object is reused. The image is built from the composite bitmap,
                // and the type falls back to Bitmap when none was found.
                PDFImage lPDFImage = new PDFImage(m_oDocObject, lBmp, lName, lImageType, lPDFObject, false);                    
                lImageRepair.Add(new ParseCommandItemImage(lPDFImage, new PDFBlockStream("/" + lName), lBBM, null, false));
                lImageRepair.Add(new ParseCommandItem(81));

                foreach (int i in pInLineAdjSet)
                {
                    ( m_oParseCmdItemList[i] as ParseCommandItemImageBase).DropResource();
                    ProcessDrop(lPartialTransparency, pCombineImageType, i);
                }
                m_oParseCmdItemList[pInLineAdjSet[pInLineAdjSet.Count - 1]] = new ParseCommandItemInsertCmds(lImageRepair);
                if (pInLineAdjSet.Count > 0)
                    ReportWriteLine(DradeZa.Properties.Resources.StrRepairReportCombineImages);
                return pInLineAdjSet.Count;
            }
            // An image-mask run whose composite is not a single color is left unchanged, and no
            // change is counted.
            return 0;
        }
        #endregion
    }
}
