/*
 * Rewrites one page or form content stream so that colours can be swapped, made transparent or
 * filtered, and images recoloured. ParseCleanseData tokenizes the stream into m_oParseCmdItemList
 * while it tracks the graphics state, text state and matrix through save and restore. It files
 * every colour it meets into a dictionary keyed by ARGB, and each form XObject gets a child
 * instance that shares that dictionary. The Cleanse* setters store options and pass most of them
 * to the children that parsing has already created. CleanseData then reads those options and the
 * dictionary entries. It drops or narrows paint commands whose colour became transparent,
 * recolours images, and inserts black-replacement and background commands.
 */
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Each instance handles one content stream; forms invoked from it are handled by child
    /// instances of this same class, collected in m_oPDFContentCleanseSubForms.
    /// </summary>
    internal class PDFContentCleanseColor : PDFContentCleanseBase
    {
        /// <summary>
        /// Shared table from Color.ToArgb() to the entry that gathers every command item producing
        /// that colour. GetFormCleanse hands the same reference to child forms, so colours from
        /// nested forms are grouped together with the parent's. CleanseData reads IsSet,
        /// IsTransparent and DestColorArr from these entries.
        /// </summary>
        private Dictionary<int, CleanseColorItem> m_oCleanseColorItemDict;

        /// <summary>
        /// When non-null, CleanseData uses it to recolour images, and it takes precedence over the
        /// hue/luminosity/saturation adjustment and over colorize.
        /// </summary>
        private ColorInterpolation m_oColorInterpolation;
        /// <summary>
        /// Only matters together with m_oColorInterpolation: it selects monochrome conversion, and
        /// the rewritten image is then stored as BitmapMono.
        /// </summary>
        private bool m_bUsingInvert;

        /// <summary>
        /// Images are adjusted only when at least one of these is non-zero and no colour
        /// interpolation is set.
        /// </summary>
        private float m_fHueAdjust, m_fLuminosityAdjust, m_fSaturationAdjust;

        /// <summary>
        /// True once this stream explicitly sets a stroke colour or stroke colour space. It is
        /// pushed on save and popped on restore. While it is false, a stroke paint counts as
        /// drawing with the default colour.
        /// </summary>
        private bool m_bStrokeChangeColorspace;
        /// <summary>
        /// Fill counterpart of the stroke flag, with the same save/restore behaviour. Text, fill
        /// paints and image masks check it.
        /// </summary>
        private bool m_bFillChangeColorspace;

        /// <summary>
        /// Index in m_oParseCmdItemList of the first stroke paint made before any stroke colour was
        /// set, or -1 if there was none. It is written once only, and CleanseData only tests
        /// whether it is set.
        /// </summary>
        private int m_iSpColorSpacePoint;
        /// <summary>
        /// Fill counterpart of the stroke index: the position of the first fill-type paint made
        /// while the fill colour was still the default, or -1 if there was none.
        /// </summary>
        private int m_iStColorSpacePoint;

        /// <summary>
        /// Set only by CleanseColorizeColor; nothing in this class clears it after the constructor.
        /// </summary>
        private bool m_bColorize;
        private Color m_oColorizeColor;
        /// <summary>
        /// A percentage. CleanseData divides it by 100, so 40 becomes an intensity of 0.4.
        /// </summary>
        private int m_iColorizeIntensity;

        /// <summary>
        /// The background rectangle is skipped only when this colour's ARGB equals
        /// Color.Transparent's ARGB. Any other fully transparent colour still produces a rectangle.
        /// </summary>
        private Color m_oBackgroundColor;

        /// <summary>
        /// Passes RectangleF.Empty as the region to the base class. The child-form list is created
        /// here so that the Cleanse* setters can loop over it before any parse has run.
        /// </summary>
        internal PDFContentCleanseColor(Document pDoc, DocObject pDocObject,
            List<PDFStream> pPDFStreamList, Dictionary<int, CleanseColorItem> pCleanseColorItemDict, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, RectangleF.Empty, pProgressID)
        {
            m_oPDFContentCleanseSubForms = new List<PDFContentCleanseBase>();

            m_oCleanseColorItemDict = pCleanseColorItemDict;

            m_oColorInterpolation = null;
            m_bUsingInvert = false;

            m_fHueAdjust = 0.0f; m_fLuminosityAdjust = 0.0f; m_fSaturationAdjust = 0.0f;

            m_bColorize = false;
            m_oColorizeColor = Color.Transparent;
            m_iColorizeIntensity = 0;

            m_oBackgroundColor = Color.Transparent;

            m_bStrokeChangeColorspace = false;
            m_bFillChangeColorspace = false;

            // -1 in both index fields means "no default-colour paint seen yet". NoBlack*Correction
            // relies on this value to record only the first occurrence.
            m_iSpColorSpacePoint = -1;
            m_iStColorSpacePoint = -1;
        }

        /// <summary>
        /// The child shares the document, the colour dictionary, the progress id and the resource
        /// pointer manager. This is why colours found inside forms appear in the parent's table.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The new child starts with both colour-space flags false; the form branch in
            // ParseCleanseData then copies the parent's current flags into it.
            PDFContentCleanseBase val = new PDFContentCleanseColor(m_oDoc, formObject, formObject.GetPDFStreamList(), m_oCleanseColorItemDict, m_iProgressID);
            val.SetResourcePtrMgr(m_oResourcePtrManager);
            return val;
        }

        /// <summary>
        /// Stores the interpolation and the monochrome switch, then recurses into every child form
        /// already parsed. Children created by a later parse do not receive these values.
        /// </summary>
        internal void CleanseInvertColor(ColorInterpolation pColorInterpolation, bool monochromeOn)
        {
            m_bUsingInvert = monochromeOn;
            m_oColorInterpolation = pColorInterpolation;
            foreach (PDFContentCleanseColor item in m_oPDFContentCleanseSubForms)
            {
                item.CleanseInvertColor(pColorInterpolation, monochromeOn);
            }
        }

        /// <summary>
        /// Stores the three image adjustments and recurses into existing child forms. The
        /// adjustment takes effect only while no colour interpolation is set.
        /// </summary>
        internal void CleanseAdjustColor(float pHueAdjust, float pLuminosityAdjust, float pSaturationAdjust)
        {
            m_fHueAdjust = pHueAdjust;
            m_fLuminosityAdjust = pLuminosityAdjust;
            m_fSaturationAdjust = pSaturationAdjust;
            foreach (PDFContentCleanseColor item in m_oPDFContentCleanseSubForms)
            {
                item.CleanseAdjustColor(pHueAdjust, pLuminosityAdjust, pSaturationAdjust);
            }
        }

        /// <summary>
        /// Turns colorize on and recurses into existing child forms. It is applied to images only
        /// when neither interpolation nor any hue/luminosity/saturation adjustment is active.
        /// </summary>
        internal void CleanseColorizeColor(Color color, int intensity)
        {
            m_bColorize = true;
            m_oColorizeColor = color;
            m_iColorizeIntensity = intensity;
            foreach (PDFContentCleanseColor item in m_oPDFContentCleanseSubForms)
            {
                item.CleanseColorizeColor(color, intensity);
            }
        }

        /// <summary>
        /// Unlike the other setters, this one is not passed to child forms, so only this stream
        /// receives the background rectangle.
        /// </summary>
        internal void CleanseBackgroundColor(Color color)
        {
            m_oBackgroundColor = color;
        }

        /// <summary>
        /// Groups command items by the ARGB of their parsed colour. For example, two fill commands
        /// that both resolve to opaque red share one entry, created by the first and extended by
        /// the second.
        /// </summary>
        private void ColorChangeColorItemAdd(ParseCommandItemColor pCmdItem)
        {
            int iColorARGB = pCmdItem.Color.ToArgb();
            if (m_oCleanseColorItemDict.TryGetValue(iColorARGB, out CleanseColorItem val))
            {
                val.ColorCmdItemAdd(pCmdItem);
            }
            else
            {
                m_oCleanseColorItemDict.Add(iColorARGB, new CleanseColorItem(pCmdItem, iColorARGB));
            }
        }

        /// <summary>
        /// A shading item is registered under both end colours, so changing either colour reaches
        /// it. When both ends have the same ARGB, the second lookup finds the entry just handled by
        /// the first, and that entry receives the item twice.
        /// </summary>
        private void ShadingColorChangeColorItemAdd(ParseCommandItemShadingColors pCmdItem)
        {
            Color color = pCmdItem.Color;
            int iColorARGB = color.ToArgb();
            int eColorARGB = pCmdItem.Color2.ToArgb();
            if (m_oCleanseColorItemDict.TryGetValue(iColorARGB, out CleanseColorItem val))
            {
                val.ColorCmdItemAdd(pCmdItem);
            }
            else
            {
                m_oCleanseColorItemDict.Add(iColorARGB, new CleanseColorItem(pCmdItem, iColorARGB));
            }
            if (m_oCleanseColorItemDict.TryGetValue(eColorARGB, out CleanseColorItem val2))
            {
                val2.ColorCmdItemAdd(pCmdItem);
            }
            else
            {
                m_oCleanseColorItemDict.Add(eColorARGB, new CleanseColorItem(pCmdItem, eColorARGB));
            }
        }

        /// <summary>
        /// Sets the three item-type clean flags before the base run so that parsing sees them.
        /// Child forms are started with pResourceCount false, so they leave these flags as the
        /// parent set them.
        /// </summary>
        public override bool RunProcessBegin(Matrix pCurrentMatrix, bool pResourceCount)
        {
            if (pResourceCount)
            {
                ParseCommandItemImage.SetForClean(true);
                ParseCommandItemFormObject.SetForClean(true);
                ParseCommandItemTextFont.SetForClean(true);
            }
            return base.RunProcessBegin(pCurrentMatrix, pResourceCount);
        }

        /// <summary>
        /// Runs the base step first and only then clears the flags, so the cleanse pass still runs
        /// with them on.
        /// </summary>
        public override bool RunProcessEnd(bool pResourceCount, bool pDoUnload = true)
        {
            bool result = base.RunProcessEnd(pResourceCount, pDoUnload);
            if (pResourceCount)
            {
                ParseCommandItemImage.SetForClean(false);
                ParseCommandItemFormObject.SetForClean(false);
                ParseCommandItemTextFont.SetForClean(false);
            }
            return result;
        }

        /// <summary>
        /// A full run always turns the flags on for its duration, whatever the caller passes.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            ParseCommandItemImage.SetForClean(true);
            ParseCommandItemFormObject.SetForClean(true);
            ParseCommandItemTextFont.SetForClean(true);
            bool result = base.RunProcess(pDoUnload);
            // The flag can also be raised during parsing by a child form's RunProcessBegin result
            // (see the form branch); the page is then reloaded.
            if (m_bRequiresPageReload)
            {
                m_oDoc.ReloadPage(true);
            }
            ParseCommandItemImage.SetForClean(false);
            ParseCommandItemFormObject.SetForClean(false);
            ParseCommandItemTextFont.SetForClean(false);
            return result;
        }

        /// <summary>
        /// Reads one token at a time. Operand tokens are buffered in array, and blockPoint counts
        /// them. A recognised command consumes the buffered operands and resets blockPoint to 0.
        /// Returns false on cancel, on operand overflow or on any exception in a handler. Only
        /// completion of the stream (m_bParseComplete) gives true.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            CheckRebuildLength(m_oDoc);
            if (!HasDataStream() || !DataStreamLoad())
            {
                return false;
            }

            int commandCount = 0;
            // When the caller supplies no default colour spaces, both stroke and fill start as
            // DeviceGray(8).
            BuildGraphicsStates buildGraphicsStates = new BuildGraphicsStates(null, pDefaultStrockCS ?? new DeviceGray(8), pDefaultFillCS ?? new DeviceGray(8));
            Stack<BuildGraphicsStates> gsps = new Stack<BuildGraphicsStates>(32);
            Stack<PDFTextState> tsps = new Stack<PDFTextState>(64);
            PDFTextState ts = new PDFTextState();
            // The text-state stack starts with the initial state, so it holds one more entry than
            // the graphics-state stack.
            tsps.Push(ts);
            m_oTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);
            Stack<Matrix> maps = new Stack<Matrix>(64);
            Matrix map = new Matrix();
            Stack<ParseCommandItem> cmdItemPointers = new Stack<ParseCommandItem>(64);
            ParseCommandItem cmdItemPointer;
            // Holds two entries per save: the stroke flag is pushed first and the fill flag
            // second, so restore pops fill first.
            Stack<bool> csChanges = new Stack<bool>();
            int blockPoint = 0;
            PDFBlock[] array = BuildBlockDataArray(64);
            // A stream that has already been parsed or cancelled is released without parsing
            // again.
            if (m_bParseComplete || m_bCancelParseUser)
            {
                DataStreamRelease();
                return false;
            }
            PDFUtil.Report.TimerStart("Cleanse.ParseData");
            try
            {
                ProgressInitalize(m_iProgressID);
                // Counts nested text-object begins minus ends. Restore passes textDepth > 0 to
                // CanRemoveItem.
                int textDepth = 0;
                while (true)
                {
                    // commandCount grows only after a recognised command, so between two multiples
                    // of 100 operand tokens do not advance it.
                    if (commandCount % 100 == 0)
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
                    PDFBlock pdfBlock = GetToken();
                    // Null and empty tokens are skipped without touching the operand buffer.
                    if (pdfBlock == null)
                    {
                        continue;
                    }
                    int count = pdfBlock.Count;
                    if (count == 0)
                    {
                        continue;
                    }
                    // Blocks with more than three elements are never matched as commands and
                    // always go into the operand buffer. If the buffer is full, the whole parse
                    // fails.
                    if (count > 3)
                    {
                        if (blockPoint >= array.Length)
                        {
                            return false;
                        }
                        array[blockPoint++] = pdfBlock;
                        continue;
                    }
                    try
                    {
                        // Packs the short token into an int that selects the case. A command that
                        // appears in two token forms, such as 70 and 102, can therefore be
                        // recorded under a single code.
                        int intBin = pdfBlock.ToIntBin4();
                        switch (intBin)
                        {
                            // This and the next three cases record the command with its one
                            // operand and copy the value into the tracked graphics state (line
                            // width, cap, join, mitre limit).
                            case 119:
                                AddCmdItem(119, blockPoint, 1, array);
                                buildGraphicsStates.SetLineWidth(array[blockPoint - 1].ToFloat());
                                break;
                            case 74:
                                AddCmdItem(74, blockPoint, 1, array);
                                buildGraphicsStates.SetLineCapStyle(array[blockPoint - 1].ToInt());
                                break;
                            case 106:
                                AddCmdItem(106, blockPoint, 1, array);
                                buildGraphicsStates.SetLineJoinStyle(array[blockPoint - 1].ToInt());
                                break;
                            case 77:
                                AddCmdItem(77, blockPoint, 1, array);
                                buildGraphicsStates.SetMitreLimit(array[blockPoint - 1].ToFloat());
                                break;
                            case 100:
                                AddCmdItem(100, blockPoint, 2, array);
                                // Marks the state so that a later clone copies it in full rather
                                // than only the matrix.
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                break;
                            case 29289:
                                AddCmdItem(29289, blockPoint, 1, array);
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                break;
                            case 105:
                                AddCmdItem(105, blockPoint, 1, array);
                                break;
                            case 26483:
                                AddCmdItem(26483, blockPoint, 1, array);
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                break;
                            // Save: the recorded save item is kept on cmdItemPointers so that the
                            // matching restore can drop it. Copies of the graphics state, text
                            // state, matrix and both colour-space flags are pushed; the live
                            // graphics state is replaced by a clone.
                            case 113:
                                cmdItemPointers.Push(AddCmdItemMatrix(113, map.Clone()));
                                gsps.Push(buildGraphicsStates);
                                buildGraphicsStates = buildGraphicsStates.Clone();
                                tsps.Push(ts.Clone());
                                maps.Push(map.Clone());
                                csChanges.Push(m_bStrokeChangeColorspace);
                                csChanges.Push(m_bFillChangeColorspace);
                                break;
                            case 81:
                                {
                                    // A restore with no matching save is ignored completely and is
                                    // not recorded.
                                    if (gsps.Count <= 0)
                                    {
                                        break;
                                    }
                                    cmdItemPointer = cmdItemPointers.Pop();
                                    // When CanRemoveItem says the saved state is not needed, the
                                    // save item is marked Droppable and the restore is never
                                    // added. The pair then disappears from the output while the
                                    // stacks stay balanced.
                                    if (buildGraphicsStates.CanRemoveItem(textDepth > 0))
                                    {
                                        cmdItemPointer.Droppable = true;
                                    }
                                    else
                                    {
                                        AddCmdItem(81);
                                    }
                                    buildGraphicsStates = gsps.Pop();
                                    ts = tsps.Pop();
                                    // The current matrix object is disposed before the saved copy
                                    // replaces it.
                                    map.Dispose();
                                    map = maps.Pop();
                                    // Pops in the reverse of the push order at save: fill first,
                                    // then stroke.
                                    m_bFillChangeColorspace = csChanges.Pop();
                                    m_bStrokeChangeColorspace = csChanges.Pop();
                                    break;
                                }
                            case 25453:
                                {
                                    // The operands are read from the end of the buffer. The six
                                    // operands, in stream order, become the six Matrix constructor
                                    // arguments in that order, whatever the local variable names
                                    // suggest.
                                    buildGraphicsStates.GSCloneType = GSCloneEnum.Matrix;
                                    float m32 = array[blockPoint - 1].ToFloat();
                                    float m22 = array[blockPoint - 2].ToFloat();
                                    float m21 = array[blockPoint - 3].ToFloat();
                                    float m11 = array[blockPoint - 4].ToFloat();
                                    float m12 = array[blockPoint - 5].ToFloat();
                                    float m31 = array[blockPoint - 6].ToFloat();
                                    Matrix matrix = new Matrix(m31, m12, m11, m21, m22, m32);
                                    // Matrix.Multiply without an order prepends. The new matrix
                                    // therefore applies before the transformation already
                                    // accumulated in map.
                                    map.Multiply(matrix);
                                    AddCmdItemMatrix(25453, matrix, blockPoint, 6, array);
                                    break;
                                }
                            // These cases record path-building commands through AddSubCmdItem with
                            // 2, 2, 6, 4, 4, 0 and 4 operands.
                            case 109:
                                AddSubCmdItem(109, blockPoint, 2, array);
                                break;
                            case 108:
                                AddSubCmdItem(108, blockPoint, 2, array);
                                break;
                            case 99:
                                AddSubCmdItem(99, blockPoint, 6, array);
                                break;
                            case 118:
                                AddSubCmdItem(118, blockPoint, 4, array);
                                break;
                            case 121:
                                AddSubCmdItem(121, blockPoint, 4, array);
                                break;
                            case 104:
                                AddSubCmdItem(104);
                                break;
                            case 29285:
                                AddSubCmdItem(29285, blockPoint, 4, array);
                                break;
                            // Paint commands first call the correction for each colour they use.
                            // The index recorded there is the position this paint item is about to
                            // take in the list.
                            case 83:
                                NoBlackStrokeCorrection();
                                AddCmdItem(83, true);
                                break;
                            case 115:
                                NoBlackStrokeCorrection();
                                AddCmdItem(115, true);
                                break;
                            // Both token forms are stored under 102, so CleanseData sees this fill
                            // as 102.
                            case 70:
                            case 102:
                                NoBlackFillCorrection();
                                AddCmdItem(102, true);
                                break;
                            case 26154:
                                NoBlackFillCorrection();
                                AddCmdItem(26154, true);
                                break;
                            case 66:
                                NoBlackStrokeCorrection();
                                NoBlackFillCorrection();
                                AddCmdItem(66, true);
                                break;
                            case 16938:
                                NoBlackStrokeCorrection();
                                NoBlackFillCorrection();
                                AddCmdItem(16938, true);
                                break;
                            case 98:
                                NoBlackStrokeCorrection();
                                NoBlackFillCorrection();
                                AddCmdItem(98, true);
                                break;
                            case 25130:
                                NoBlackStrokeCorrection();
                                NoBlackFillCorrection();
                                AddCmdItem(25130, true);
                                break;
                            // Ends the path without painting, so no default-colour correction is
                            // needed.
                            case 110:
                                AddCmdItem(110, true);
                                break;
                            // Records the command and marks the state for a matrix-only clone; the
                            // same applies to 22314.
                            case 87:
                                AddCmdItem(87, true);
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Matrix;
                                break;
                            case 22314:
                                AddCmdItem(22314, true);
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Matrix;
                                break;
                            case 29544:
                                // The current fill space is passed in so the pattern's colours can
                                // be resolved. Both end colours are recorded only when GetColors
                                // returns at least two colours.
                                m_bFillChangeColorspace = true;
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                {
                                    // The name operand is parsed from the last buffered block, and
                                    // a fresh pattern colour space is built from it.
                                    int ptr = 0;
                                    PDFName value = PDFName.ParseData(array[blockPoint - 1], ref ptr);
                                    CSPattern cSPattern = new CSPattern(m_oDoc, m_oDocObject, null);
                                    cSPattern.SetPatternColors(buildGraphicsStates.CurrentStrokeColorSpace, buildGraphicsStates.CurrentFillColorSpace);
                                    cSPattern.SetShading(m_oDocObject, value);
                                    cSPattern.Build();
                                    if (cSPattern.Pattern is PatternShading)
                                    {
                                        List<Color> colors = (cSPattern.Pattern as PatternShading).GetColors();
                                        if (colors != null && colors.Count > 1)
                                        {
                                            // Only the first two colours returned are filed; any
                                            // further colours in the shading are not entered into
                                            // the dictionary.
                                            ShadingColorChangeColorItemAdd(AddCmdItemShadingColor(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array, colors[0], colors[1], cSPattern));
                                        }
                                        else
                                        {
                                            // Shadings without two colours, and patterns that are
                                            // not shadings, are recorded as plain commands. They
                                            // then get no dictionary entry and cannot be
                                            // recoloured.
                                            AddCmdItem(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array);
                                        }
                                    }
                                    else
                                    {
                                        AddCmdItem(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array);
                                    }
                                    break;
                                }
                            // These three commands are recorded with 1, 2 and 0 operands and
                            // change no tracked state.
                            case 4345155:
                                AddCmdItem(4345155, blockPoint, 1, array);
                                break;
                            case 4342851:
                                AddCmdItem(4342851, blockPoint, 2, array);
                                break;
                            case 4541763:
                                AddCmdItem(4541763);
                                break;
                            // Text begin and end move both the text state and textDepth, and the
                            // commands are recorded without operands.
                            case 16980:
                                ts.BeginText();
                                textDepth++;
                                AddCmdItem(16980);
                                break;
                            case 17748:
                                ts.EndText();
                                textDepth--;
                                AddCmdItem(17748);
                                break;
                            case 17235:
                                {
                                    // Resolves the named stroke colour space so that a following
                                    // component-colour command knows how many operands to read.
                                    // CleanseData later drops this item unless the name resolves
                                    // to a pattern space.
                                    AddCmdItem(17235, blockPoint, 1, array);
                                    PDFName pDFName3 = new PDFName(array[blockPoint - 1].ToString(), true);
                                    buildGraphicsStates.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, pDFName3);
                                    m_bStrokeChangeColorspace = true;
                                    break;
                                }
                            // Fill counterpart of 17235. The flag is set before the item is
                            // recorded, and CleanseData drops the item in the same way unless the
                            // name resolves to a pattern.
                            case 25459:
                                m_bFillChangeColorspace = true;
                                AddCmdItem(25459, blockPoint, 1, array);
                                {
                                    PDFName pDFName = new PDFName(array[blockPoint - 1].ToString(), true);
                                    buildGraphicsStates.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, pDFName);
                                    break;
                                }
                            // Stroke colour in the current stroke space: the last ComponentCount
                            // operands are read as components. If fewer are buffered, the negative
                            // indices are clamped to 0. For example, CMYK with three operands a b
                            // c gives components a a b c.
                            case 21315:
                            case 5456718:
                                m_bStrokeChangeColorspace = true;
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                {
                                    AColorSpace currentStrokeColorSpace = buildGraphicsStates.CurrentStrokeColorSpace;
                                    int strokeComponentCount = currentStrokeColorSpace.ComponentCount;
                                    float[] strokeComponents = new float[strokeComponentCount];
                                    for (int k = strokeComponentCount; k > 0; k--)
                                    {
                                        int index = blockPoint - k;
                                        if (index < 0)
                                        {
                                            index = 0;
                                        }
                                        strokeComponents[strokeComponentCount - k] = array[index].ToFloat();
                                    }
                                    // The colour parsed in the current space is stored on the item
                                    // and filed under its ARGB for later replacement.
                                    ColorChangeColorItemAdd(AddCmdItemColor(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array, currentStrokeColorSpace.ParseColor(strokeComponents)));
                                    break;
                                }
                            case 7562094:
                            case 29539:
                                m_bFillChangeColorspace = true;
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                {
                                    AColorSpace currentFillColorSpace = buildGraphicsStates.CurrentFillColorSpace;
                                    // In a pattern fill space, the last operand is the pattern
                                    // name, and the matching pattern is loaded into the shared
                                    // space object.
                                    if (currentFillColorSpace is CSPattern cSPattern2)
                                    {
                                        int ptr2 = 0;
                                        PDFName value2 = PDFName.ParseData(array[blockPoint - 1], ref ptr2);
                                        cSPattern2.SetPattern(m_oDocObject, value2, m_bReleaseStream);
                                        if (cSPattern2.Pattern is PatternTiling patternTiling)
                                        {
                                            // For PaintType 2, the operands before the name are
                                            // the colour components in the base space. This branch
                                            // has no clamping: with operands 0.1 0.2 0.3 /P in an
                                            // RGB base, blockPoint is 4 and the indices are 0 to
                                            // 2. If fewer operands are buffered, the index goes
                                            // negative, and the catch below ends the parse.
                                            if (patternTiling.PaintType == 2)
                                            {
                                                AColorSpace aColorSpace = cSPattern2.BaseColorSpace;
                                                if (aColorSpace == null)
                                                {
                                                    // Without a base space, the component count comes
                                                    // from the pattern space itself.
                                                    aColorSpace = currentFillColorSpace;
                                                }
                                                float[] array2 = new float[aColorSpace.ComponentCount];
                                                for (int k = array2.Length; k > 0; k--)
                                                {
                                                    array2[array2.Length - k] = array[blockPoint - k - 1].ToFloat();
                                                }
                                                cSPattern2.SetColor(array2, aColorSpace);
                                            }
                                        }
                                        cSPattern2.Build();
                                        // As with the shading paint, only a shading with at least
                                        // two colours is filed under its first two colours. Other
                                        // patterns are recorded plainly.
                                        if (cSPattern2.Pattern is PatternShading)
                                        {
                                            List<Color> colors2 = (cSPattern2.Pattern as PatternShading).GetColors();
                                            if (colors2 != null && colors2.Count > 1)
                                            {
                                                ShadingColorChangeColorItemAdd(AddCmdItemShadingColor(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array, colors2[0], colors2[1], cSPattern2));
                                            }
                                            else
                                            {
                                                AddCmdItem(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array);
                                            }
                                        }
                                        else
                                        {
                                            AddCmdItem(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array);
                                        }
                                        break;
                                    }
                                    // For a non-pattern space, the components are read and clamped
                                    // exactly as for the stroke case above.
                                    int num4 = currentFillColorSpace.ComponentCount;
                                    float[] array3 = new float[num4];
                                    for (int k = num4; k > 0; k--)
                                    {
                                        int num2 = blockPoint - k;
                                        if (num2 < 0)
                                        {
                                            num2 = 0;
                                        }
                                        array3[num4 - k] = array[num2].ToFloat();
                                    }
                                    Color fillColor = currentFillColorSpace.ParseColor(array3);
                                    ColorChangeColorItemAdd(AddCmdItemColor(pdfBlock.ToIntBin4(), blockPoint, blockPoint, array, fillColor));
                                    break;
                                }
                            // The gray, RGB and CMYK shortcut commands also replace the tracked
                            // colour space. A later component-colour command then reads 1, 3 or 4
                            // operands from the space set here.
                            case 71:
                                m_bStrokeChangeColorspace = true;
                                // DeviceGray(8) parses a single operand; the parsed colour is
                                // filed like any other.
                                buildGraphicsStates.CurrentStrokeColorSpace = new DeviceGray(8);
                                ColorChangeColorItemAdd(AddCmdItemColor(71, blockPoint, 1, array, buildGraphicsStates.CurrentStrokeColorSpace.ParseColor(new float[] { array[blockPoint - 1].ToFloat() })));
                                break;
                            case 103:
                                m_bFillChangeColorspace = true;
                                buildGraphicsStates.CurrentFillColorSpace = new DeviceGray(8);
                                ColorChangeColorItemAdd(AddCmdItemColor(103, blockPoint, 1, array, buildGraphicsStates.CurrentFillColorSpace.ParseColor(new float[] { array[blockPoint - 1].ToFloat() })));
                                break;
                            case 21063:
                                m_bStrokeChangeColorspace = true;
                                // RGB operands are taken in stream order from the last three
                                // buffered blocks.
                                buildGraphicsStates.CurrentStrokeColorSpace = new DeviceRGB();
                                ColorChangeColorItemAdd(AddCmdItemColor(21063, blockPoint, 3, array, buildGraphicsStates.CurrentStrokeColorSpace.ParseColor(new float[] { array[blockPoint - 3].ToFloat(), array[blockPoint - 2].ToFloat(), array[blockPoint - 1].ToFloat() })));
                                break;
                            case 29287:
                                m_bFillChangeColorspace = true;
                                buildGraphicsStates.CurrentFillColorSpace = new DeviceRGB();
                                ColorChangeColorItemAdd(AddCmdItemColor(29287, blockPoint, 3, array, buildGraphicsStates.CurrentFillColorSpace.ParseColor(new float[] { array[blockPoint - 3].ToFloat(), array[blockPoint - 2].ToFloat(), array[blockPoint - 1].ToFloat() })));
                                break;
                            case 75:
                                m_bStrokeChangeColorspace = true;
                                // CMYK operands are taken in stream order from the last four
                                // buffered blocks.
                                buildGraphicsStates.CurrentStrokeColorSpace = new DeviceCMYK();
                                ColorChangeColorItemAdd(AddCmdItemColor(75, blockPoint, 4, array, buildGraphicsStates.CurrentStrokeColorSpace.ParseColor(new float[] { array[blockPoint - 4].ToFloat(), array[blockPoint - 3].ToFloat(), array[blockPoint - 2].ToFloat(), array[blockPoint - 1].ToFloat() })));
                                break;
                            case 107:
                                m_bFillChangeColorspace = true;
                                buildGraphicsStates.CurrentFillColorSpace = new DeviceCMYK();
                                ColorChangeColorItemAdd(AddCmdItemColor(107, blockPoint, 4, array, buildGraphicsStates.CurrentFillColorSpace.ParseColor(new float[] { array[blockPoint - 4].ToFloat(), array[blockPoint - 3].ToFloat(), array[blockPoint - 2].ToFloat(), array[blockPoint - 1].ToFloat() })));
                                break;
                            case 16969:
                                {
                                    // GetInlineImage reads the image data that follows in the
                                    // stream. The item carries the current matrix, so CleanseData
                                    // can recolour the image later.
                                    PDFInlineImage inlineImage = GetInlineImage();
                                    ParseCommandItemInLine item = new ParseCommandItemInLine(inlineImage, map, null);
                                    m_oParseCmdItemList.Add(item);
                                    break;
                                }
                            case 17519:
                                {
                                    PDFName rType = new PDFName(array[blockPoint - 1].ToString(), true);
                                    // The name is looked up in the parent's XObject resources. A
                                    // missing entry or a non-stream entry only produces a silent
                                    // message and adds nothing.
                                    PDFObject pDFObject2 = m_oDocObject.GetFromParentResource("XObject", rType.Value);
                                    if (pDFObject2 is PDFStream pDFStream)
                                    {
                                        string value3 = (pDFStream[CMD_DO_SUBTYPE] as PDFName).Value;
                                        switch (value3)
                                        {
                                            case "Image":
                                                {
                                                    PDFImage pdfImage = new PDFImage(m_oPage, m_oDocObject, pDFStream);
                                                    ParseCommandItemImage item2 = new ParseCommandItemImage(pdfImage, array[blockPoint - 1], map, m_oIncludeRegion, false);
                                                    m_oParseCmdItemList.Add(item2);
                                                    // When CheckImageMask is true, the image counts as a
                                                    // fill paint for default-colour tracking, just like
                                                    // a fill command.
                                                    if (pdfImage.CheckImageMask())
                                                    {
                                                        NoBlackFillCorrection();
                                                    }
                                                    break;
                                                }
                                            case "Form":
                                                {
                                                    // The live state object itself is pushed, not a
                                                    // clone. The GSCloneType change below therefore
                                                    // remains after the pop, while the matrix and text
                                                    // state are restored from copies.
                                                    gsps.Push(buildGraphicsStates);
                                                    buildGraphicsStates.GSCloneType = GSCloneEnum.Full;
                                                    maps.Push(map.Clone());
                                                    tsps.Push(ts.Clone());
                                                    // The stream is trimmed before the child form is
                                                    // built and parsed from it.
                                                    pDFStream.TrimToLength(m_oDoc, false);
                                                    FormObject formObject = new FormObject(m_oDoc, m_oDocObject, pDFStream);
                                                    PDFContentCleanseBase formCleanse = GetFormCleanse(formObject);
                                                    if (formCleanse != null)
                                                    {
                                                        (formCleanse as PDFContentCleanseColor).m_bFillChangeColorspace = m_bFillChangeColorspace;
                                                        (formCleanse as PDFContentCleanseColor).m_bStrokeChangeColorspace = m_bStrokeChangeColorspace;
                                                        m_oPDFContentCleanseSubForms.Add(formCleanse);
                                                        // Starts the child's parse at the current matrix.
                                                        // The true results accumulate and trigger a page
                                                        // reload at the end of RunProcess.
                                                        m_bRequiresPageReload |= formCleanse.RunProcessBegin(map, false);
                                                    }
                                                    // The form item is added even when no child cleanse
                                                    // was created, with formCleanse passed as null.
                                                    ParseCommandItemFormObject item3 = new ParseCommandItemFormObject(array[blockPoint - 1], map, formCleanse, false);
                                                    m_oParseCmdItemList.Add(item3);
                                                    // This undoes the pushes made at the top of this
                                                    // branch; the colour-space flags were not pushed and
                                                    // are left unchanged.
                                                    if (gsps.Count > 0)
                                                    {
                                                        buildGraphicsStates = gsps.Pop();
                                                        ts = tsps.Pop();
                                                        map.Dispose();
                                                        map = maps.Pop();
                                                    }
                                                    break;
                                                }
                                            default:
                                                PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + value3);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                    }
                                    break;
                                }
                            case 21626:
                                AddCmdItem(21626, blockPoint, 1, array);
                                {
                                    float horizontalScaling = array[blockPoint - 1].ToFloat();
                                    // Scaling arrives as a percentage, so 150 is stored as 1.5.
                                    ts.CurrentHorizontalScaling = horizontalScaling / 100.0f;
                                    break;
                                }
                            case 21580:
                                AddCmdItem(21580, blockPoint, 1, array);
                                {
                                    float textLeading = array[blockPoint - 1].ToFloat();
                                    // Leading is stored negated, so 12 becomes -12. The next-line
                                    // commands pass this value straight to TextNewLine as the
                                    // vertical move.
                                    ts.CurrentTextLeading = textLeading * -1.0f;
                                    break;
                                }
                            case 21603:
                                AddCmdItem(21603, blockPoint, 1, array);
                                ts.CurrentCharacterSpacing = array[blockPoint - 1].ToFloat();
                                break;
                            case 21623:
                                AddCmdItem(21623, blockPoint, 1, array);
                                ts.CurrentWordSpacing = array[blockPoint - 1].ToFloat();
                                break;
                            case 21606:
                                {
                                    // The font item takes the last two operands as resource name
                                    // and size. If font lookup fails, the error is reported, the
                                    // item stays in the list and the text state keeps its previous
                                    // font.
                                    ParseCommandItemTextFont fontItem = new ParseCommandItemTextFont(array[blockPoint - 2], array[blockPoint - 1], this);
                                    m_oParseCmdItemList.Add(fontItem);
                                    try
                                    {
                                        PDFFont font = m_oDoc.FontCatalog.GetFont(m_oDocObject, fontItem.ResourceName.Value, false);
                                        ts.CurrentFont = font;
                                        ts.CurrentFontSize = fontItem.FontSize;
                                    }
                                    catch (Exception fontEx)
                                    {
                                        PDFUtil.Report.Err(fontEx);
                                    }
                                    break;
                                }
                            case 21618:
                                AddCmdItem(21618, blockPoint, 1, array);
                                // A change of rendering mode also marks the state for a
                                // matrix-only clone.
                                buildGraphicsStates.GSCloneType = GSCloneEnum.Matrix;
                                ts.CurrentRenderingMode = array[blockPoint - 1].ToInt();
                                break;
                            case 21619:
                                AddCmdItem(21619, blockPoint, 1, array);
                                ts.CurrentRise = array[blockPoint - 1].ToFloat();
                                break;
                            // This move is recorded as two commands: a leading command whose
                            // operand is the negated ty, then a plain move. For operands 0 -14,
                            // the recorded leading operand is 14. The tracked leading becomes -14,
                            // the same value a leading command with operand 14 would store.
                            case 21572:
                                {
                                    float num11 = array[blockPoint - 1].ToFloat();
                                    float num12 = array[blockPoint - 2].ToFloat();
                                    AddCmdItem(21580, new string[] { new PDFNumber(0f - num11).ToPDFString() });
                                    AddCmdItem(21604, blockPoint, 2, array);
                                    ts.CurrentTextLeading = num11;
                                    ts.TextNewLine(num12, num11);
                                    break;
                                }
                            case 21604:
                                {
                                    AddCmdItem(21604, blockPoint, 2, array);
                                    // The last operand is the vertical move and the one before it
                                    // the horizontal move.
                                    float num9 = array[blockPoint - 1].ToFloat();
                                    float num10 = array[blockPoint - 2].ToFloat();
                                    ts.TextNewLine(num10, num9);
                                    break;
                                }
                            case 21546:
                                AddCmdItem(21546);
                                // Uses the stored (negated) leading as the vertical move.
                                ts.TextNewLine(0.0f, ts.CurrentTextLeading);
                                break;
                            case 21613:
                                {
                                    // Operands are read from the end of the buffer, so item9 to
                                    // item4 hold the six values in stream order. The recorded
                                    // command keeps the original operands; only the tracked text
                                    // matrix uses the values snapped below.
                                    float item4 = array[blockPoint - 1].ToFloat();
                                    float item5 = array[blockPoint - 2].ToFloat();
                                    float item6 = array[blockPoint - 3].ToFloat();
                                    float item7 = array[blockPoint - 4].ToFloat();
                                    float item8 = array[blockPoint - 5].ToFloat();
                                    float item9 = array[blockPoint - 6].ToFloat();
                                    AddCmdItem(21613, blockPoint, 6, array);
                                    float num6 = Math.Abs(item9);
                                    float num7 = Math.Abs(item8);
                                    // When the second value outweighs the first, the first and
                                    // fourth are snapped to 0 if they are below
                                    // TEXT_MATRIX_EPSILON. Otherwise the second and third are
                                    // snapped. Tiny values left over from near-axis rotations thus
                                    // become exact zeros in the text state.
                                    if (num6 < num7)
                                    {
                                        float num8 = Math.Abs(item6);
                                        if (num6 < TEXT_MATRIX_EPSILON)
                                        {
                                            item9 = 0.0f;
                                        }
                                        if (num8 < TEXT_MATRIX_EPSILON)
                                        {
                                            item6 = 0.0f;
                                        }
                                    }
                                    else
                                    {
                                        float num5 = Math.Abs(item7);
                                        if (num7 < TEXT_MATRIX_EPSILON)
                                        {
                                            item8 = 0.0f;
                                        }
                                        if (num5 < TEXT_MATRIX_EPSILON)
                                        {
                                            item7 = 0.0f;
                                        }
                                    }
                                    Matrix matrix2 = new Matrix(item9, item8, item7, item6, item5, item4);
                                    ts.TextMatrix(matrix2);
                                    break;
                                }
                            // This combined command is split into three items: word spacing from
                            // the third-last operand, character spacing from the second-last, and
                            // a plain text item. The end positions blockPoint - 2 and blockPoint -
                            // 1 match the operand each value was read from.
                            case 34:
                                NoBlackFillCorrection();
                                ts.TextNewLine(0.0f, ts.CurrentTextLeading);
                                {
                                    float characterSpacing = array[blockPoint - 2].ToFloat();
                                    float wordSpacing = array[blockPoint - 3].ToFloat();
                                    ts.CurrentCharacterSpacing = characterSpacing;
                                    ts.CurrentWordSpacing = wordSpacing;
                                    m_oParseCmdItemList.Add(new ParseCommandItem(21623, blockPoint - 2, 1, array));
                                    m_oParseCmdItemList.Add(new ParseCommandItem(21603, blockPoint - 1, 1, array));
                                    m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 39, blockPoint, 1, array, ts, map, m_oIncludeRegion));
                                    break;
                                }
                            // Text paints with the fill colour, so each text-showing command runs
                            // the fill correction. The new line is applied to the text state
                            // before the text item captures it.
                            case 39:
                                NoBlackFillCorrection();
                                ts.TextNewLine(0.0f, ts.CurrentTextLeading);
                                m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 39, blockPoint, 1, array, ts, map, m_oIncludeRegion));
                                break;
                            case 21610:
                                NoBlackFillCorrection();
                                m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 21610, blockPoint, 1, array, ts, map, m_oIncludeRegion));
                                break;
                            case 21578:
                                {
                                    NoBlackFillCorrection();
                                    // Without any buffered operand, this text command is not
                                    // recorded at all.
                                    if (blockPoint >= 1 && blockPoint <= array.Length)
                                    {
                                        m_oParseCmdItemList.Add(new ParseCommandItemText(m_oTextData, 21578, blockPoint, 1, array, ts, map, m_oIncludeRegion));
                                    }
                                    break;
                                }
                            // The remaining commands are recorded with their operand counts and
                            // change no tracked state.
                            case 16984:
                                AddCmdItem(16984);
                                break;
                            case 17752:
                                AddCmdItem(17752);
                                break;
                            case 25648:
                                AddCmdItem(25648, blockPoint, 2, array);
                                break;
                            case 25649:
                                AddCmdItem(25649, blockPoint, 6, array);
                                break;
                            case 17488:
                                AddCmdItem(17488, blockPoint, 2, array);
                                break;
                            case 19792:
                                AddCmdItem(19792, blockPoint, 1, array);
                                break;
                            // Unrecognised short tokens are treated as operands; they fail the
                            // parse only when the buffer is already full.
                            default:
                                if (blockPoint >= array.Length)
                                {
                                    return false;
                                }
                                array[blockPoint++] = pdfBlock;
                                continue;
                        }
                        // Every handled command consumes all buffered operands, including any that
                        // it did not read.
                        blockPoint = 0;
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        return false;
                    }
                    commandCount++;
                }
            }
            finally
            {
                if (gsps != null)
                {
                    // Stores how many saves were still open when parsing stopped.
                    m_iStackCount = gsps.Count;
                }
                DataStreamRelease();
                array = null;
                buildGraphicsStates = null;
                gsps = null;
                m_oTextData = null;
                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            return true;
        }

        /// <summary>
        /// Records only the first fill-type paint made before any explicit fill colour. Setting the
        /// flag prevents repeats within the current save level, and the index test prevents repeats
        /// after a restore brings back the old flag.
        /// </summary>
        private void NoBlackFillCorrection()
        {
            if (!m_bFillChangeColorspace && m_iStColorSpacePoint < 0)
            {
                m_bFillChangeColorspace = true;
                m_iStColorSpacePoint = m_oParseCmdItemList.Count;
            }
        }

        /// <summary>
        /// Stroke counterpart of the fill correction, recording into the stroke index field.
        /// </summary>
        private void NoBlackStrokeCorrection()
        {
            if (!m_bStrokeChangeColorspace && m_iSpColorSpacePoint < 0)
            {
                m_bStrokeChangeColorspace = true;
                m_iSpColorSpacePoint = m_oParseCmdItemList.Count;
            }
        }

        /// <summary>
        /// Works from the list built by ParseCleanseData and from the dictionary entries as they
        /// stand now. It returns true when anything was or may be changed: a cleansable colour
        /// entry, a changed child form, a recoloured image, inserted commands, or a result from the
        /// later cleanup passes.
        /// </summary>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");
            bool result = false;
            foreach (CleanseColorItem value in m_oCleanseColorItemDict.Values)
            {
                result |= value.IsCleansable();
            }
            // Child forms are finished first, and their results add to this stream's result.
            foreach (PDFContentCleanseBase subForm in m_oPDFContentCleanseSubForms)
            {
                result |= subForm.RunProcessEnd(pResourceCount: false);
            }
            int num = m_oParseCmdItemList.Count;
            ProgressInitalize(num, m_iProgressID);
            GSColorData gSColorData = new GSColorData();
            // The initial stroke and fill colour is black. If black was made transparent, any
            // painting before the first colour command is therefore removed.
            if (m_oCleanseColorItemDict.TryGetValue(Color.Black.ToArgb(), out CleanseColorItem value3) && value3.IsSet && value3.IsTransparent)
            {
                gSColorData.StrokeRemove = true;
                gSColorData.FillRemove = true;
            }
            // One entry is pushed per kept save and popped per kept restore. Dropped saves had
            // their restore left out during parsing, and dropped items are skipped here, so pushes
            // and pops stay paired.
            Stack<GSColorData> stack = new Stack<GSColorData>(32);
            for (int i = 0; i < num; i++)
            {
                if (i % 100 == 0)
                {
                    m_oDoc.Documents.OnCancellingFeedback(m_oDoc, (float)i / (float)num, m_iProgressID);
                }
                if (m_bCancelParseUser)
                {
                    return false;
                }
                ParseCommandItem parseCommandItem = m_oParseCmdItemList[i];
                // Items dropped earlier, such as removed save/restore pairs, leave the colour
                // state untouched.
                if (parseCommandItem.Droppable)
                {
                    continue;
                }
                switch (parseCommandItem.Command)
                {
                    // Fill colour commands: the item's current Color is compared by ARGB with
                    // Color.Transparent. On a match, later fills are removed and the colour
                    // command itself is dropped.
                    case 103:
                    case 107:
                    case 29287:
                    case 29539:
                    case 7562094:
                        {
                            if (parseCommandItem is ParseCommandItemColor item)
                            {
                                gSColorData.FillRemove = item.Color.ToArgb() == Color.Transparent.ToArgb();
                                if (gSColorData.FillRemove)
                                {
                                    parseCommandItem.Droppable = true;
                                }
                            }
                            else
                            {
                                // A fill colour item that carries no parsed colour, such as a
                                // plain pattern command, makes later fills visible again.
                                gSColorData.FillRemove = false;
                            }
                            break;
                        }
                    // Stroke counterpart: a colour whose ARGB equals Color.Transparent's removes
                    // later strokes and drops this item.
                    case 71:
                    case 75:
                    case 21063:
                    case 21315:
                    case 5456718:
                        {
                            if (parseCommandItem is ParseCommandItemColor item2)
                            {
                                gSColorData.StrokeRemove = item2.Color.ToArgb() == Color.Transparent.ToArgb();
                                if (gSColorData.StrokeRemove)
                                {
                                    parseCommandItem.Droppable = true;
                                }
                            }
                            else
                            {
                                gSColorData.StrokeRemove = false;
                            }
                            break;
                        }
                    case 25459:
                    case 17235:
                        {
                            // Colour-space commands are dropped unless their name resolves to a
                            // pattern space.
                            PDFName rType = new PDFName(parseCommandItem.GetBlock(0).ToString(), true);
                            if (!(AColorSpace.FromPDFName(m_oDoc, m_oDocObject, rType) is CSPattern))
                            {
                                parseCommandItem.Droppable = true;
                            }
                            break;
                        }
                    // For paints that both fill and stroke: if both parts are removed the item is
                    // dropped, and if neither is, it stays. If only the fill is removed, it
                    // becomes the stroke-only 115; if only the stroke is removed, it becomes the
                    // fill-only 26154.
                    case 25130:
                        {
                            if (gSColorData.FillRemove == gSColorData.StrokeRemove)
                            {
                                parseCommandItem.Droppable = gSColorData.FillRemove;
                            }
                            else if (gSColorData.FillRemove)
                            {
                                parseCommandItem.ChangeCommand(115);
                            }
                            else if (gSColorData.StrokeRemove)
                            {
                                parseCommandItem.ChangeCommand(26154);
                            }
                            break;
                        }
                    // Pure stroke paints are dropped exactly when the stroke colour is
                    // transparent.
                    case 83:
                    case 115:
                        {
                            parseCommandItem.Droppable = gSColorData.StrokeRemove;
                            break;
                        }
                    // Pure fill paints are dropped exactly when the fill colour is transparent.
                    // Parsing records both fill token forms as 102.
                    case 70:
                    case 102:
                    case 26154:
                        {
                            parseCommandItem.Droppable = gSColorData.FillRemove;
                            break;
                        }
                    // Same narrowing as 25130, using the stroke-only 83 and the fill-only 102.
                    case 66:
                        {
                            if (gSColorData.FillRemove == gSColorData.StrokeRemove)
                            {
                                parseCommandItem.Droppable = gSColorData.FillRemove;
                            }
                            else if (gSColorData.FillRemove)
                            {
                                parseCommandItem.ChangeCommand(83);
                            }
                            else if (gSColorData.StrokeRemove)
                            {
                                parseCommandItem.ChangeCommand(102);
                            }
                            break;
                        }
                    // Same narrowing again, using the stroke-only 83 and the fill-only 26154.
                    case 16938:
                        {
                            if (gSColorData.FillRemove == gSColorData.StrokeRemove)
                            {
                                parseCommandItem.Droppable = gSColorData.FillRemove;
                            }
                            else if (gSColorData.FillRemove)
                            {
                                parseCommandItem.ChangeCommand(83);
                            }
                            else if (gSColorData.StrokeRemove)
                            {
                                parseCommandItem.ChangeCommand(26154);
                            }
                            break;
                        }
                    // Same narrowing again, using the stroke-only 115 and the fill-only 102.
                    case 98:
                        {
                            if (gSColorData.FillRemove == gSColorData.StrokeRemove)
                            {
                                parseCommandItem.Droppable = gSColorData.FillRemove;
                            }
                            else if (gSColorData.FillRemove)
                            {
                                parseCommandItem.ChangeCommand(115);
                            }
                            else if (gSColorData.StrokeRemove)
                            {
                                parseCommandItem.ChangeCommand(102);
                            }
                            break;
                        }
                    case 87:
                        break;
                    // Save pushes a copy, so changes inside the block are undone by the matching
                    // restore.
                    case 113:
                        stack.Push(gSColorData.Clone());
                        break;
                    case 81:
                        gSColorData = stack.Pop();
                        break;
                    default:
                        {
                            // Image items are recoloured by the first active option only:
                            // interpolation, then hue/luminosity/saturation, then colorize. An
                            // exception for one image is reported, and the walk continues.
                            if (parseCommandItem is ParseCommandItemImageBase)
                            {
                                try
                                {
                                    ParseCommandItemImageBase imageItem = parseCommandItem as ParseCommandItemImageBase;
                                    PDFImage pDFImage = imageItem.GetImage();
                                    if (pDFImage != null)
                                    {
                                        if (m_oColorInterpolation != null)
                                        {
                                            result = true;
                                            bool invertPalette = false;
                                            ADrawImage image = pDFImage.GetImage(false);
                                            if (pDFImage.ImageType == ImageTypeEnum.BitmapMono)
                                            {
                                                int[] array = image.PaletteEntriesGet();
                                                // For 1-bit images, the palette counts as inverted
                                                // when its first entry is lighter than its second.
                                                // For example, entries white then black give true,
                                                // and the flag is passed on to SetImage.
                                                invertPalette = array != null && array.Length >= 2 && DeviceGray.ToGrayScale(array[0]) > DeviceGray.ToGrayScale(array[1]);
                                                image.Build1BitScalePalette(m_oColorInterpolation);
                                            }
                                            else if (m_oColorInterpolation.UsingGrayScale())
                                            {
                                                if (m_bUsingInvert)
                                                {
                                                    image.ConvertToMonochrome();
                                                }
                                                else
                                                {
                                                    image.ConvertToGrayscale();
                                                }
                                            }
                                            else
                                            {
                                                if (m_bUsingInvert)
                                                {
                                                    image.ConvertToMonochrome();
                                                    image.Build1BitScalePalette(m_oColorInterpolation);
                                                }
                                                else
                                                {
                                                    image.ConvertToColorScale(m_oColorInterpolation);
                                                }
                                                // In the colour-scale branch, inline images are also
                                                // converted to 24-bit RGB.
                                                if (imageItem is ParseCommandItemInLine)
                                                {
                                                    image.ConvertPixelFormat(PixelFormat.Format24bppRgb);
                                                }
                                            }
                                            image.IsDisposable = true;
                                            // With the invert switch on, the rewritten image is
                                            // stored as BitmapMono whatever its previous type.
                                            pDFImage.SetImage(image, null, m_bUsingInvert ? ImageTypeEnum.BitmapMono : pDFImage.ImageType, false, invertPalette);
                                        }
                                        else if (m_fLuminosityAdjust != 0.0f || m_fSaturationAdjust != 0.0f || m_fHueAdjust != 0.0f)
                                        {
                                            result = true;
                                            ADrawImage image2 = pDFImage.GetImage(false);
                                            image2.AdjustHueLuminositySaturation(m_fHueAdjust, m_fLuminosityAdjust, m_fSaturationAdjust);
                                            pDFImage.SetImage(image2, null, pDFImage.ImageType, false);
                                        }
                                        else if (m_bColorize)
                                        {
                                            result = true;
                                            // The stored percentage is passed as a fraction; for
                                            // example, 40 becomes 0.4.
                                            pDFImage.ColorizeImage(m_oColorizeColor, m_iColorizeIntensity / 100.0f);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                }
                            }
                            // While the fill colour is removed, text items and form items that
                            // reach this branch are passed to Redact with a 1 by 1 rectangle at
                            // float.MinValue. Text that has already been dropped is skipped.
                            if (gSColorData.FillRemove)
                            {
                                if (parseCommandItem is ParseCommandItemText && !parseCommandItem.Droppable)
                                {
                                    ParseCommandItemShape parseCommandItemShape = parseCommandItem as ParseCommandItemShape;
                                    parseCommandItemShape.Redact(m_oParseCmdItemList, i, null, new RectangleF(float.MinValue, float.MinValue, 1f, 1f));
                                }
                                else if (parseCommandItem is ParseCommandItemFormObject)
                                {
                                    ParseCommandItemFormObject parseCommandItemFormObject = parseCommandItem as ParseCommandItemFormObject;
                                    parseCommandItemFormObject.Redact(null, null, new RectangleF(float.MinValue, float.MinValue, 1f, 1f));
                                }
                            }
                            break;
                        }
                }
            }
            // If black was given a visible replacement and the stream painted with the default
            // colour, RGB colour commands with the replacement values are placed at the very
            // start.
            if (m_oCleanseColorItemDict.TryGetValue(Color.Black.ToArgb(), out CleanseColorItem value2) && value2.IsSet && !value2.IsTransparent)
            {
                if (m_iStColorSpacePoint > -1)
                {
                    // Fill is inserted first and stroke second, both at index 0, so the stroke
                    // command ends up first. Both go at the start, whatever index the corrections
                    // recorded.
                    m_oParseCmdItemList.Insert(0, new ParseCommandItem(29287, value2.DestColorArr));
                    result = true;
                }
                if (m_iSpColorSpacePoint > -1)
                {
                    m_oParseCmdItemList.Insert(0, new ParseCommandItem(21063, value2.DestColorArr));
                    result = true;
                }
            }
            // Puts a filled crop-box rectangle in the background colour behind all content of the
            // page.
            if (m_oPage != null && m_oBackgroundColor.ToArgb() != Color.Transparent.ToArgb())
            {
                RectangleF cropBox = m_oPage.CropBox;
                int num2;
                // Skips leading dropped items and saves. For example, a list starting save, save,
                // dropped item, matrix gives index 3. If the black replacement was inserted, index
                // 0 holds a colour command, so the background goes before it.
                for (num2 = 0; m_oParseCmdItemList.Count > num2 && (m_oParseCmdItemList[num2].Droppable || m_oParseCmdItemList[num2].Command == 113); num2++)
                {
                }
                // Components are scaled to 0..1 and formatted with PDFUtil.NFI, so R 255, G 128, B
                // 0 gives 1, about 0.502 and 0.
                float r = m_oBackgroundColor.R / 255f;
                float g = m_oBackgroundColor.G / 255f;
                float b = m_oBackgroundColor.B / 255f;
                ParseCommandItem item3 = new ParseCommandItemColor(29287, 3, 3, new PDFBlock[] { new PDFBlock(r.ToString(PDFUtil.NFI)), new PDFBlock(g.ToString(PDFUtil.NFI)), new PDFBlock(b.ToString(PDFUtil.NFI)) }, m_oBackgroundColor);
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddRectangle(cropBox);
                // The rectangle uses the crop box's X, Y, Width and Height as its four operands,
                // and the path carries an identity matrix.
                ParseCommandItemPath pathItem = new ParseCommandItemPath(102, graphicsPath, new Matrix(), null);
                ParseCommandItem item4 = new ParseCommandItem(29285, 4, 4, new PDFBlock[] { new PDFBlock(cropBox.X.ToString(PDFUtil.NFI)), new PDFBlock(cropBox.Y.ToString(PDFUtil.NFI)), new PDFBlock(cropBox.Width.ToString(PDFUtil.NFI)), new PDFBlock(cropBox.Height.ToString(PDFUtil.NFI)) });
                pathItem.AddSubCmd(item4);
                // After the rectangle, the fill is reset to black. Content that relies on the
                // default fill colour therefore still starts from black.
                ParseCommandItem item5 = new ParseCommandItemColor(29287, 3, 3, new PDFBlock[] { new PDFBlock("0"), new PDFBlock("0"), new PDFBlock("0") }, Color.Black);
                ParseCommandItemInsertCmds item6 = new ParseCommandItemInsertCmds(new ParseCommandItem[] { item3, pathItem, item5 });
                m_oParseCmdItemList.Insert(num2, item6);
                result = true;
            }
            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
            // These passes run on the list after all drops and insertions; only the GS correction
            // pass adds to the result.
            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();
            result |= CleanseDataGSCorrection();
            CleanseDataOptionalContent();
            // When nothing else reported a change, CheckDroppedCmds decides the result from the
            // items marked Droppable.
            if (!result)
            {
                result |= CheckDroppedCmds(m_oParseCmdItemList);
            }
            return result;
        }

        /// <summary>
        /// Tracks whether the current fill and stroke colours make painting disappear during the
        /// CleanseData walk. One copy is kept per open save level.
        /// </summary>
        private class GSColorData
        {
            public bool FillRemove;
            public bool StrokeRemove;

            /// <summary>
            /// Copies both flags so that changes after a save do not leak into the state restored
            /// by the matching restore.
            /// </summary>
            public GSColorData Clone()
            {
                return new GSColorData
                {
                    FillRemove = FillRemove,
                    StrokeRemove = StrokeRemove
                };
            }
        }
    }
}
