/*
 * Parses one PDF content stream into a list of command items while tracking the graphics state,
 * text state and current transformation matrix, and records every color-setting operator in a
 * dictionary keyed by ARGB value. Forms drawn with Do, and tiling patterns with PaintType 1, are
 * parsed by child instances from GetFormCleanse. The children share the dictionary, the
 * parent-pointer set and the resource manager, so colors from nested content land in the same
 * entries. Children are started with RunProcessBegin while the parent parses, and finished with
 * RunProcessEnd from CleanseData. CleanseData lets each color entry apply its change, drops items
 * painted with the removal color, rewrites images according to the configured settings, and may
 * insert default black colors and a background rectangle before the base cleanup passes run. The
 * image setters forward only to subforms already collected, so they reach nested forms only if
 * they are called after parsing.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
    using Mirilix.Core.Graphics;
    using DradeZa.Dependencies;
    using DradeZa.Fonts;
    using DradeZa.Fonts.TextData;
    using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
    using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
    using DradeZa.PDFGraphics.ColorSpace;
    using DradeZa.PDFGraphics.ColorSpace.Patterns;
    using DradeZa.PDFGraphics.PathBuilder;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.PDFTypes;
    using DradeZa.Util;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class for cleansing color from PDF documents.
    /// </summary>
    internal class PDFContentCleanseColor : PDFContentCleanseBase
    {
        /// <summary>
        /// Shared by reference with every child from GetFormCleanse, so all nesting levels add to
        /// one map. The key is BBColor.ToArgb of the parsed color. Two operators whose operands
        /// parse to the same color share one entry even if they use different operators or color
        /// spaces.
        /// </summary>
        private Dictionary<int, CleanseColorItem> m_oCleanseColorItemDict;

        /// <summary>
        /// When non-null, CleanseData rewrites every image through this interpolation. This takes
        /// priority over the hue/luminosity/saturation adjustment and over mask-color replacement.
        /// </summary>
        private ColorInterpolation m_oImageColorInterpolation;
        /// <summary>
        /// Chooses monochrome output instead of grayscale or color scale while an interpolation is
        /// set. It also forces the image type passed to SetImage to BitmapMono.
        /// </summary>
        private bool m_bMonchrome;
        /// <summary>
        /// The hue, luminosity and saturation values are only used when no interpolation is set. If
        /// any one of the three is non-zero, each image goes through AdjustHueLuminositySaturation.
        /// </summary>
        private float m_fImageHue;
        private float m_fImageLuminosity;
        private float m_fImageSaturation;
        /// <summary>
        /// Tells whether a stroke color is known in the current graphics state. It is saved on q
        /// and restored on Q, and copied into child forms so they inherit the parent's state at the
        /// point of Do. CheckStroke also sets it the first time a stroke happens without a color.
        /// </summary>
        private bool m_bSetStrokeColor;
        /// <summary>
        /// Same role as m_bSetStrokeColor, but for the fill color. Besides the fill color operators
        /// it is set by cs, sh and CheckFill.
        /// </summary>
        private bool m_bSetFillColor;
        /// <summary>
        /// Holds -1 until the first stroke with no known stroke color. It then holds the
        /// command-list count at that moment. CleanseData only tests whether it is above -1.
        /// </summary>
        private int m_iNeedStrokeColorAt;
        /// <summary>
        /// Holds -1 until the first fill, text show or image mask with no known fill color. It then
        /// holds the command-list count at that moment.
        /// </summary>
        private int m_iNeedFillColorAt;

        /// <summary>
        /// Lowest-priority image operation. It applies only when neither an interpolation nor any
        /// hue/luminosity/saturation value is set.
        /// </summary>
        private bool m_bImageMasking;
        private BBColor m_oImageMaskColor;
        /// <summary>
        /// Tolerance in percent, divided by 100 before use. For example, 25 is passed to
        /// BuildColorMask as 0.25.
        /// </summary>
        private int m_iImageMaskTolerance;
        /// <summary>
        /// Transparent means no background. CleanseData compares ARGB values, so only a color with
        /// exactly the transparent ARGB value turns the background off.
        /// </summary>
        private BBColor m_oBackgroundColor;

        /// <summary>
        /// Passes an empty clip rectangle to the base class. It starts with every image operation
        /// off, the background transparent, and neither stroke nor fill color known.
        /// </summary>
        internal PDFContentCleanseColor(DocObject pDocObject, List<PDFStream> pPDFStreamList, Dictionary<int, CleanseColorItem> pCleanseColorItemDict, int pProgressID, HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            // Created here rather than during parsing, so the setters can iterate the list safely
            // even before any form has been found.
            m_oPDFContentCleanseSubForms = new List<PDFContentCleanseBase>();
            m_oCleanseColorItemDict = pCleanseColorItemDict;

            m_oImageColorInterpolation = null;
            m_bMonchrome = false;
            m_fImageHue = 0;
            m_fImageLuminosity = 0;
            m_fImageSaturation = 0;
            m_bImageMasking = false;
            m_oBackgroundColor = BBColor.Transparent;
            m_oImageMaskColor = BBColor.Transparent;
            m_iImageMaskTolerance = 0;

            m_bSetStrokeColor = false;
            m_bSetFillColor = false;
            m_iNeedStrokeColorAt = -1;
            m_iNeedFillColorAt = -1;
        }

        /// <summary>
        /// Creates a new SubForm CleanseObject
        /// </summary>
        /// <param name="formObject">FormObject</param>  
        /// <returns>PDFContentCleanseBase</returns>
        override protected PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The child receives the same color dictionary, progress id and parent-pointer set, so
            // loop detection sees the whole chain of enclosing forms. Image settings, masking and
            // background color are not copied and start at their defaults.
            var child = new PDFContentCleanseColor(formObject, formObject.StreamList, m_oCleanseColorItemDict, m_iProgressID, m_oParentFormPtrs);
            // Children share this instance's resource pointer manager instead of making their own.
            child.SetResourcePtrManager(m_oResourcePtrManager);
            return child;
        }

        /// <summary>
        /// Stores the settings and repeats the call on each collected subform, which repeats it on
        /// its own subforms. The cast holds because GetFormCleanse only ever creates
        /// PDFContentCleanseColor instances.
        /// </summary>
        internal void SetColorScaleImage(ColorInterpolation pColorInterp, bool pMonchrome)
        {
            this.m_bMonchrome = pMonchrome;
            this.m_oImageColorInterpolation = pColorInterp;

            foreach (var subForm in m_oPDFContentCleanseSubForms)
            {
                ((PDFContentCleanseColor)subForm).SetColorScaleImage(pColorInterp, pMonchrome);
            }
        }

        /// <summary>
        /// Forwards recursively like SetColorScaleImage. It has an effect only when no
        /// interpolation is set, because CleanseData checks the interpolation first.
        /// </summary>
        internal void SetLuminositySaturationImage(float pHue, float pLuminosity, float pSaturation)
        {
            this.m_fImageHue = pHue;
            this.m_fImageLuminosity = pLuminosity;
            this.m_fImageSaturation = pSaturation;

            foreach (var subForm in m_oPDFContentCleanseSubForms)
            {
                ((PDFContentCleanseColor)subForm).SetLuminositySaturationImage(pHue, pLuminosity, pSaturation);
            }
        }

        /// <summary>
        /// Switches masking on for this instance and every subform already collected. Nothing in
        /// this class switches it off again.
        /// </summary>
        internal void SetImageMaskColor(BBColor pMaskColor, int pImageMaskTolerance)
        {
            this.m_bImageMasking = true;
            this.m_oImageMaskColor = pMaskColor;
            this.m_iImageMaskTolerance = pImageMaskTolerance;

            foreach (var subForm in m_oPDFContentCleanseSubForms)
            {
                ((PDFContentCleanseColor)subForm).SetImageMaskColor(pMaskColor, pImageMaskTolerance);
            }
        }

        /// <summary>
        /// Unlike the image setters, this is not forwarded to subforms. It is applied only in
        /// CleanseData, and only when the instance has a page.
        /// </summary>
        internal void SetBackgroundColor(BBColor pBackgroundColor)
        {
            this.m_oBackgroundColor = pBackgroundColor;
        }

        /// <summary>
        /// Groups color operators by ARGB value. The first operator with a given color creates the
        /// entry, seeded with that operator. Later operators with the same color are appended to
        /// it.
        /// </summary>
        private void AddColorItem(ParseCommandItemColor pParseCommandItemColor)
        {
            int _lColorValue = pParseCommandItemColor.Color.ToArgb();
            CleanseColorItem _lColorItem;
            if (m_oCleanseColorItemDict.TryGetValue(_lColorValue, out _lColorItem) == true)
            {
                _lColorItem.Add(pParseCommandItemColor);
            }
            else
            {
                m_oCleanseColorItemDict.Add(_lColorValue, new CleanseColorItem(pParseCommandItemColor, _lColorValue));
            }
        }

        /// <summary>
        /// Registers a shading operator under both of its end colors, so changing either color
        /// affects it. If both colors are equal, the first step creates the entry and the second
        /// step adds the same item to it again.
        /// </summary>
        private void AddColorShadingItem(ParseCommandItemShadingColors pParseCommandItemShadingColor)
        {
            int _lColorValue = pParseCommandItemShadingColor.Color.ToArgb();
            int _lColorValue2 = pParseCommandItemShadingColor.Color2.ToArgb();

            CleanseColorItem _lColorItem;
            if (m_oCleanseColorItemDict.TryGetValue(_lColorValue, out _lColorItem) == true)
            {
                _lColorItem.Add(pParseCommandItemShadingColor);
            }
            else
            {
                m_oCleanseColorItemDict.Add(_lColorValue, new CleanseColorItem(pParseCommandItemShadingColor, _lColorValue));
            }

            if (m_oCleanseColorItemDict.TryGetValue(_lColorValue2, out _lColorItem) == true)
            {
                _lColorItem.Add(pParseCommandItemShadingColor);
            }
            else
            {
                m_oCleanseColorItemDict.Add(_lColorValue2, new CleanseColorItem(pParseCommandItemShadingColor, _lColorValue2));
            }
        }

        /// <summary>
        /// The static counters for images, forms and fonts are reset with true before the base
        /// begins, and RunProcessEnd resets them with false afterwards. Children are started with
        /// false, so they never reset counters while their parent is running.
        /// </summary>
        public override bool RunProcessBegin(BBMatrix pCurrentMatrix, bool pResourceCount)
        {
            if (pResourceCount)
            {
                ParseCommandItemImage.ResetResourceCounter(true);
                ParseCommandItemFormObject.ResetResourceCounter(true);
                ParseCommandItemTextFont.ResetResourceCounter(true);
            }
            return base.RunProcessBegin(pCurrentMatrix, pResourceCount);
        }

        /// <summary>
        /// Calls the base first, so the counters are reset with false only after the base work that
        /// uses them has finished.
        /// </summary>
        public override bool RunProcessEnd(bool pResourceCount, bool pDoUnload = true)
        {
            bool _lRetVal = base.RunProcessEnd(pResourceCount, pDoUnload);
            if (pResourceCount)
            {
                ParseCommandItemImage.ResetResourceCounter(false);
                ParseCommandItemFormObject.ResetResourceCounter(false);
                ParseCommandItemTextFont.ResetResourceCounter(false);
            }

            return _lRetVal;
        }

        /// <summary>
        /// Unlike RunProcessBegin, this always resets the counters. It marks the document as
        /// redacted when any subform's RunProcessBegin reported that the page needs reloading.
        /// </summary>
        public override bool RunProcess(bool pDoUnload = true)
        {
            ParseCommandItemImage.ResetResourceCounter(true);
            ParseCommandItemFormObject.ResetResourceCounter(true);
            ParseCommandItemTextFont.ResetResourceCounter(true);

            bool _lRetVal = base.RunProcess(pDoUnload);

            if (m_bRequiresPageReload)
            {
                m_oDoc.Redacted = true;
            }

            ParseCommandItemImage.ResetResourceCounter(false);
            ParseCommandItemFormObject.ResetResourceCounter(false);
            ParseCommandItemTextFont.ResetResourceCounter(false);

            return _lRetVal;
        }


        /// <summary>
        /// Tokenizes the stream, collecting operands in a fixed buffer until an operator token
        /// consumes them. Each operator becomes a command item, and the state it changes is
        /// updated. Returns false if there is no data, the load fails, the user cancels or any
        /// exception occurs. Returns true only when the token loop ends through m_bParseComplete.
        /// The finally block always releases the stream and removes this object's pointer from the
        /// shared parent set, even on failure.
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            // The stored length is checked before HasDataStream and DataStreamLoad, so both see
            // the corrected length.
            m_oContentStream.CheckRebuildLength(m_oDoc);

            if (!m_oContentStream.HasDataStream())
            {
                return false;
            }

            if (m_oContentStream.DataStreamLoad(_cancellationToken) == false)
            {
                return false;
            }

            // Counts handled operators only. It is used to throttle progress updates.
            int _lCount = 0;
            IColorspaceFactory _lColorFactory = PDFFactory.Internal.GetColorSpaceFactory();
            // The starting stroke and fill color spaces come from the caller, falling back to
            // DeviceGray when null.
            BuildGraphicsStates _lGSCurrent = new BuildGraphicsStates(null, (pDefaultStrockCS != null) ? pDefaultStrockCS : _lColorFactory.CreateDeviceGray(), (pDefaultFillCS != null) ? pDefaultFillCS : _lColorFactory.CreateDeviceGray());
            // Holds graphics states saved by q, and those saved briefly around a form Do.
            Stack<BuildGraphicsStates> _lStackGs = new Stack<BuildGraphicsStates>(32);

            Stack<PDFTextState> _lStackTextMatrixState = new Stack<PDFTextState>(64);
            PDFTextState _lTextState = new PDFTextState();
            // Seeded with the initial state, so the text stack always holds one more entry than
            // the graphics-state stack.
            _lStackTextMatrixState.Push(_lTextState);

            // A single text-data object is shared by every text item created from this stream.
            PDFTextData _lPDFTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);

            Stack<BBMatrix> _lStackMatrix = new Stack<BBMatrix>(64);
            // Current transformation matrix. It starts at identity, cm prepends to it, and q/Q
            // save and restore it.
            BBMatrix _lBBMatrix = BBMatrix.Identity;

            // Holds the q command item for each open q, so the matching Q can mark it droppable.
            Stack<ParseCommandItem> _lStackCmdItem = new Stack<ParseCommandItem>(64);

            // Each q pushes two flags, stroke first and fill second, so Q pops fill first and
            // stroke second.
            Stack<bool> _lStackColorSet = new Stack<bool>();

            PDFBlockStream[] _lParsePDFBlockStreamArr;

            int _lParseDataArrLength = 0;

            // The operand count is reset to 0 after every handled operator, so each operator only
            // sees the operands written since the previous one.
            _lParsePDFBlockStreamArr = PDFContentStream.BuildBlockDataArray();

            // Escape if this page is completed or has been canceled.
            if (m_bParseComplete || m_bCancelParseUser)
            {
                m_oContentStream.DataStreamRelease();
                return false;
            }

            PDFUtil.Report.TimerStart("Cleanse.ParseData");

            //Looping command parser for the PDF token set.

            try
            {
                // Add docobject to parent set prevents a reference loop.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);

                // Initalize progress.
                m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

                // Text Command Check
                int _lTCWCount = 0;

                while (true)
                {
                    // Update progress and check for cancellation periodically
                    if (_lCount % 100 == 0)
                    {
                        // _lCount only grows after a handled operator. While it sits on a multiple
                        // of 100, each operand token read also triggers an update.
                        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
                    }

                    // Escape if this page is completed or has been canceled.
                    if (m_bParseComplete)
                    {
                        // This flag is the only exit that returns true. The loop otherwise ends
                        // through cancellation or an exception.
                        break;
                    }

                    if (m_bCancelParseUser)
                    {
                        return false;
                    }

                    // Get the next token in the PDF content stream. Usually this is either an operator or an operand.
                    // See section 7.8.2 Content Streams in veraison 2.0 
                    var _lCmdToken = GetToken();

                    if (_lCmdToken == null)
                    {
                        // Empty or missing tokens are skipped without touching the operand buffer
                        // or the operator count.
                        continue;
                    }

                    int _lTokenLength = _lCmdToken.Count;
                    if (_lTokenLength == 0)
                    {
                        continue;
                    }

                    // All valid command tokens will have length  >= 1 and <= 3.
                    // The token length indicates how to map the PDF token char sequence into a 32-bit int.
                    if (_lTokenLength > 3)
                    {
                        // We have got a bogus(?) token, push the bogus token onto the parse token buffer and continue with next token.
                        _lParseDataArrLength = PushOperand(_lParsePDFBlockStreamArr, _lParseDataArrLength, _lCmdToken);
                        continue;
                    }
                    else
                    {
                        try
                        {
                            // The labels pack characters with the first character highest. For
                            // example, "scn" is ('s'<<16)+('c'<<8)+'n' and "cm" is ('c'<<8)+'m'.
                            // Names, numbers and strings fall to default and are buffered as
                            // operands.
                            switch (_lCmdToken.ToIntBin4())
                            {
                                    #region Ordinal Values

                                    #region Draw

                                case ('w' << 0):
                                    // AddCmdItem with a count takes that many operands from the
                                    // end of the buffer. The state setter then reads the last
                                    // operand directly. For example, "2 w" stores 2 as the line
                                    // width.
                                    AddCmdItem('w', _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.SetLineWidth(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat());
                                    break;

                                case ('J' << 0):
                                    AddCmdItem('J', _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.SetLineCap(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToInt());
                                    break;

                                case ('j' << 0):
                                    AddCmdItem('j', _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.SetLineJoin(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToInt());
                                    break;

                                case ('M' << 0):
                                    AddCmdItem('M', _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.SetMiterLimit(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat());
                                    break;

                                case ('d' << 0):
                                    // The dash operator takes two operands, the array and the
                                    // phase. Like ri and gs, it marks the graphics state for a
                                    // full clone.
                                    AddCmdItem('d', _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Full;
                                    break;

                                case ('r' << 8) + ('i' << 0):
                                    AddCmdItem(('r' << 8) + ('i' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Full;
                                    break;

                                case ('i' << 0):
                                    AddCmdItem('i' << 0, _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    break;

                                case ('g' << 8) + ('s' << 0):
                                    AddCmdItem(('g' << 8) + ('s' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Full;
                                    break;

                                case ('q' << 0):
                                    // The q item is saved with a copy of the matrix and kept on
                                    // its own stack for the matching Q. The graphics state is
                                    // pushed and then cloned, so later changes affect only the
                                    // copy.
                                    _lStackCmdItem.Push(AddCmdItemMatrix('q' << 0, _lBBMatrix.Clone()));

                                    _lStackGs.Push(_lGSCurrent);
                                    _lGSCurrent = _lGSCurrent.Clone();

                                    _lStackTextMatrixState.Push(_lTextState.Clone());

                                    _lStackMatrix.Push(_lBBMatrix.Clone());

                                    _lStackColorSet.Push(m_bSetStrokeColor);
                                    _lStackColorSet.Push(m_bSetFillColor);

                                    break;

                                case ('Q' << 0):
                                    // A Q with no open q is ignored and not recorded, so the
                                    // output never gains an unmatched Q.
                                    if (_lStackGs.Count > 0)
                                    {
                                        var _lCommandQ = _lStackCmdItem.Pop();

                                        // When PreparePOP reports that the state changed nothing
                                        // worth keeping, the q is marked droppable and this Q is
                                        // never emitted, so the pair disappears together.
                                        // Otherwise the Q is recorded and the pair stays balanced.
                                        if (_lGSCurrent.PreparePOP((_lTCWCount > 0)))
                                        {
                                            _lCommandQ.Droppable = true;
                                        }
                                        else
                                        {
                                            AddCmdItem(_lCmdToken.ToIntBin4()); // push 'Q'
                                        }

                                        _lGSCurrent = _lStackGs.Pop();

                                        _lTextState = _lStackTextMatrixState.Pop();

                                        _lBBMatrix = _lStackMatrix.Pop();

                                        // Restores the color flags in reverse push order, so a
                                        // color set inside q...Q is forgotten after Q.
                                        m_bSetFillColor = _lStackColorSet.Pop();
                                        m_bSetStrokeColor = _lStackColorSet.Pop();
                                    }

                                    break;

                                case ('c' << 8) + ('m' << 0):
                                    // Matrix-level clone marking. The same marking is used by the
                                    // clip operators and Tr.
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Matrix;

                                    // concat 'cm' operand assembly
                                    float _lM1 = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                    // Operands are read from the end. The first matrix value, a,
                                    // is therefore the sixth operand from the end.
                                    float _lM2 = _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat();
                                    float _lM3 = _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat();
                                    float _lM4 = _lParsePDFBlockStreamArr[_lParseDataArrLength - 4].ToFloat();
                                    float _lM5 = _lParsePDFBlockStreamArr[_lParseDataArrLength - 5].ToFloat();
                                    float _lM6 = _lParsePDFBlockStreamArr[_lParseDataArrLength - 6].ToFloat();

                                    // For "2 0 0 2 10 20 cm" this builds (2, 0, 0, 2, 10, 20) and
                                    // prepends it, so new coordinates are scaled by 2 and moved by
                                    // (10, 20) before the existing transform applies.
                                    BBMatrix _lBBMatrixR = new BBMatrix(_lM6, _lM5, _lM4, _lM3, _lM2, _lM1);
                                    _lBBMatrix.MultiplyPrepend(_lBBMatrixR);


                                    AddCmdItemMatrix(('c' << 8) + ('m' << 0), _lBBMatrixR, _lParseDataArrLength, 6, _lParsePDFBlockStreamArr);

                                    break;

                                #endregion

                                #region Shapes

                                case ('m' << 0):
                                    // Path segments go through AddSubCmdItem with their operand
                                    // counts: m and l take 2, c takes 6, v, y and re take 4, and h
                                    // takes none.
                                    AddSubCmdItem('m' << 0, _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);
                                    break;

                                case ('l' << 0):
                                    AddSubCmdItem('l' << 0, _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);
                                    break;

                                case ('c' << 0):
                                    AddSubCmdItem('c' << 0, _lParseDataArrLength, 6, _lParsePDFBlockStreamArr);
                                    break;

                                case ('v' << 0):
                                    AddSubCmdItem('v' << 0, _lParseDataArrLength, 4, _lParsePDFBlockStreamArr);
                                    break;

                                case ('y' << 0):
                                    AddSubCmdItem('y' << 0, _lParseDataArrLength, 4, _lParsePDFBlockStreamArr);
                                    break;

                                case ('h' << 0):
                                    AddSubCmdItem('h' << 0);
                                    break;

                                case ('r' << 8) + ('e' << 0):
                                    AddSubCmdItem(('r' << 8) + ('e' << 0), _lParseDataArrLength, 4, _lParsePDFBlockStreamArr);
                                    break;

                                #endregion

                                #region Shape Fills and Strokes

                                case ('S' << 0):
                                    // Runs before the item is added, so an index recorded by
                                    // CheckStroke is the position the paint item is about to
                                    // occupy.
                                    CheckStroke();
                                    AddCmdItem('S' << 0, true);
                                    break;

                                case ('s' << 0):
                                    CheckStroke();
                                    AddCmdItem('s' << 0, true);
                                    break;

                                case ('f' << 0):
                                // F is recorded under the f code, so CleanseData only ever sees f.
                                case ('F' << 0):
                                    CheckFill();
                                    AddCmdItem('f' << 0, true);
                                    break;

                                case ('f' << 8) + ('*' << 0):
                                    CheckFill();
                                    AddCmdItem(('f' << 8) + ('*' << 0), true);
                                    break;

                                case ('B' << 0):
                                    // Operators that both fill and stroke check both colors.
                                    // CheckStroke runs first, so a missing stroke is recorded
                                    // before a missing fill.
                                    CheckStroke();
                                    CheckFill();
                                    AddCmdItem('B' << 0, true);
                                    break;

                                case ('B' << 8) + ('*' << 0):
                                    CheckStroke();
                                    CheckFill();
                                    AddCmdItem(('B' << 8) + ('*' << 0), true);
                                    break;

                                case ('b' << 0):
                                    CheckStroke();
                                    CheckFill();
                                    AddCmdItem('b' << 0, true);
                                    break;

                                case ('b' << 8) + ('*' << 0):
                                    CheckStroke();
                                    CheckFill();
                                    AddCmdItem(('b' << 8) + ('*' << 0), true);
                                    break;

                                case ('n' << 0):
                                    AddCmdItem('n' << 0, true);
                                    break;


                                case ('W' << 0):
                                    // Clip operators are recorded as they are, and CleanseData
                                    // later skips over them.
                                    AddCmdItem('W' << 0, true);
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Matrix;
                                    break;


                                case ('W' << 8) + ('*' << 0):
                                    AddCmdItem(('W' << 8) + ('*' << 0), true);
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Matrix;
                                    break;

                                #endregion

                                #region Text Support

                                case ('B' << 8) + ('T' << 0):
                                    // BT begins a fresh text state in the text tracker and raises
                                    // the nesting count that Q uses.
                                    _lTextState.BeginText();
                                    ++_lTCWCount;
                                    AddCmdItem(('B' << 8) + ('T' << 0));
                                    break;

                                case ('E' << 8) + ('T' << 0):
                                    _lTextState.EndText();
                                    --_lTCWCount;
                                    AddCmdItem(('E' << 8) + ('T' << 0));
                                    break;


                                case ('T' << 8) + ('c' << 0): // char space
                                    AddCmdItem(('T' << 8) + ('c' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);

                                    float _lFCharSpace = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                    _lTextState.CharSpace = _lFCharSpace;
                                    break;

                                case ('T' << 8) + ('w' << 0): // word space
                                    AddCmdItem(('T' << 8) + ('w' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);

                                    float _lFWordSpace = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                    _lTextState.WordSpace = _lFWordSpace;

                                    break;

                                case ('T' << 8) + ('z' << 0): // scaling
                                    AddCmdItem(('T' << 8) + ('z' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);

                                    float _lFSScaleSpace = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                    // Tz is a percentage. "50 Tz" stores a scale of 0.5.
                                    _lTextState.Scale = _lFSScaleSpace / 100.0f;
                                    break;

                                case ('T' << 8) + ('L' << 0): // Leading
                                    AddCmdItem(('T' << 8) + ('L' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);

                                    float _lFLeading = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                    // Leading is stored negated. "12 TL" stores -12, so T* moves
                                    // by TextNewLine(0, -12).
                                    _lTextState.Leading = _lFLeading * -1.0f;
                                    break;

                                case ('T' << 8) + ('f' << 0):
                                    // Takes two operands, the font resource name and the size, and
                                    // is added directly instead of through AddCmdItem.
                                    ParseCommandItemTextFont _lParserCommandFont = new ParseCommandItemTextFont(_lParsePDFBlockStreamArr[_lParseDataArrLength - 2],
                                        _lParsePDFBlockStreamArr[_lParseDataArrLength - 1], this);

                                    m_oParseCmdItemList.Add(_lParserCommandFont);
                                    try
                                    {
                                        // A font that fails to load is reported and parsing
                                        // continues. The text state then keeps its previous font
                                        // and size.
                                        PDFFont _lPDFFont = m_oDoc.FontCatalog.Load(m_oDocObject, _lParserCommandFont.ResourceName.Value, false, false);
                                        _lTextState.PDFFont = _lPDFFont;
                                        _lTextState.FontSize = _lParserCommandFont.FontSize;
                                    }
                                    catch (Exception _lE)
                                    {
                                        PDFUtil.Report.Err(_lE);
                                    }

                                    break;

                                case ('T' << 8) + ('r' << 0):
                                    AddCmdItem(('T' << 8) + ('r' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    _lGSCurrent.GSCloneType = GSCloneEnum.Matrix;
                                    int _lRenderMode = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToInt();
                                    _lTextState.Render = _lRenderMode;

                                    break;

                                case ('T' << 8) + ('s' << 0):
                                    AddCmdItem(('T' << 8) + ('s' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);

                                    float _lFRise = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                    _lTextState.Rise = _lFRise;
                                    break;

                                // Positioning

                                case ('T' << 8) + ('D' << 0):
                                    {
                                        // TD is rewritten as TL followed by Td. For "0 -14 TD"
                                        // this emits "14 TL" and "0 -14 Td" and stores a leading
                                        // of -14, the same as "14 TL" would store.
                                        float _lTy_TD = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                        float _lTx_TD = _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat();

                                        AddCmdItem(('T' << 8) + ('L' << 0), new string[] { new PDFNumberFloat(-_lTy_TD).ToPDFString() });

                                        AddCmdItem(('T' << 8) + ('d' << 0), _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);

                                        _lTextState.Leading = _lTy_TD;
                                        _lTextState.TextNewLine(_lTx_TD, _lTy_TD);
                                    }
                                    break;

                                case ('T' << 8) + ('d' << 0):
                                    {
                                        // Td moves to the next line without changing the leading.
                                        AddCmdItem(('T' << 8) + ('d' << 0), _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);

                                        float _lTy_Td = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();
                                        float _lTx_Td = _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat();

                                        _lTextState.TextNewLine(_lTx_Td, _lTy_Td);
                                    }
                                    break;

                                case ('T' << 8) + ('*' << 0):
                                    // T* uses the stored leading, which is already negated.
                                    AddCmdItem(('T' << 8) + ('*' << 0));
                                    _lTextState.TextNewLine(0, _lTextState.Leading);
                                    break;

                                case ('T' << 8) + ('m' << 0):
                                    {
                                        // The command is recorded with the raw operands before the
                                        // snapping below, so the near-zero cleanup affects only
                                        // the tracked text matrix.
                                        AddCmdItem(('T' << 8) + ('m' << 0), _lParseDataArrLength, 6, _lParsePDFBlockStreamArr);
                                        float _lMatrixA = _lParsePDFBlockStreamArr[_lParseDataArrLength - 6].ToFloat();
                                        float _lMatrixB = _lParsePDFBlockStreamArr[_lParseDataArrLength - 5].ToFloat();
                                        float _lMatrixC = _lParsePDFBlockStreamArr[_lParseDataArrLength - 4].ToFloat();
                                        float _lMatrixD = _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat();
                                        float _lMatrixE = _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat();
                                        float _lMatrixF = _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat();

                                        float _lMatrixAAbs = Math.Abs(_lMatrixA);
                                        float _lMatrixBAbs = Math.Abs(_lMatrixB);

                                        // If b outweighs a, the matrix is mostly rotated, and a
                                        // and d below 0.0005 are snapped to zero. Otherwise b and
                                        // c are snapped. For example, "1 0.0001 -0.0002 1 0 0"
                                        // becomes an exact identity-scale matrix.
                                        if (_lMatrixAAbs < _lMatrixBAbs)
                                        {
                                            float _lMatrixDAbs = Math.Abs(_lMatrixD);

                                            if (_lMatrixAAbs < .0005f)
                                            {
                                                _lMatrixA = 0.0f;
                                            }

                                            if (_lMatrixDAbs < .0005f)
                                            {
                                                _lMatrixD = 0.0f;
                                            }
                                        }
                                        else
                                        {
                                            float _lMatrixCAbs = Math.Abs(_lMatrixC);

                                            if (_lMatrixBAbs < .0005f)
                                            {
                                                _lMatrixB = 0.0f;
                                            }

                                            if (_lMatrixCAbs < .0005f)
                                            {
                                                _lMatrixC = 0.0f;
                                            }
                                        }

                                        BBMatrix _lTextLineBBMatrix = new BBMatrix(_lMatrixA, _lMatrixB, _lMatrixC, _lMatrixD, _lMatrixE, _lMatrixF);

                                        _lTextState.TextMatrix(_lTextLineBBMatrix);
                                    }
                                    break;


                                // Text Show
                                case (int)'"':
                                    {
                                        // " is rewritten as Tw, Tc and then '. Its operands are
                                        // word spacing, character spacing and the string, so the
                                        // spacing operands sit two and three places from the end.
                                        CheckFill();
                                        _lTextState.TextNewLine(0, _lTextState.Leading);
                                        // Neither of the next ops changes the current point.

                                        float _lCharSpace = _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat();
                                        float _lWordSpace = _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat();

                                        _lTextState.CharSpace = _lCharSpace;
                                        _lTextState.WordSpace = _lWordSpace;

                                        // An item built with end index len-2 and count 1 takes the
                                        // word-spacing operand, and the next one takes the
                                        // character-spacing operand. The ' item then takes the
                                        // string.
                                        m_oParseCmdItemList.Add(new ParseCommandItem(('T' << 8) + ('w' << 0), _lParseDataArrLength - 2, 1, _lParsePDFBlockStreamArr));
                                        m_oParseCmdItemList.Add(new ParseCommandItem(('T' << 8) + ('c' << 0), _lParseDataArrLength - 1, 1, _lParsePDFBlockStreamArr));

                                        m_oParseCmdItemList.Add(new ParseCommandItemText(_lPDFTextData, '\'', _lParseDataArrLength, 1, _lParsePDFBlockStreamArr, _lTextState, _lBBMatrix, m_oHitTester));
                                    }
                                    break;

                                case (int)'\'':
                                    {
                                        // ' moves to the next line using the stored leading before
                                        // showing text, which matches T* followed by Tj.
                                        CheckFill();
                                        _lTextState.TextNewLine(0, _lTextState.Leading);
                                        m_oParseCmdItemList.Add(new ParseCommandItemText(_lPDFTextData, '\'', _lParseDataArrLength, 1, _lParsePDFBlockStreamArr, _lTextState, _lBBMatrix, m_oHitTester));
                                    }
                                    break;

                                case ('T' << 8) + ('j' << 0):
                                    CheckFill();
                                    // The text item receives the current text state and matrix, so
                                    // its position is fixed at parse time.
                                    m_oParseCmdItemList.Add(new ParseCommandItemText(_lPDFTextData, ('T' << 8) + ('j' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr, _lTextState, _lBBMatrix, m_oHitTester));
                                    break;

                                case ('T' << 8) + ('J' << 0):
                                    CheckFill();
                                    // TJ is only recorded when the operand count is within the
                                    // buffer. Otherwise nothing is recorded, although CheckFill
                                    // has already run.
                                    if (_lParseDataArrLength > 0 && _lParseDataArrLength <= _lParsePDFBlockStreamArr.Length)
                                    {
                                        m_oParseCmdItemList.Add(new ParseCommandItemText(_lPDFTextData, ('T' << 8) + ('J' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr, _lTextState, _lBBMatrix, m_oHitTester));
                                    }
                                    break;

                                #endregion

                                #region Type 3 Glyphs

                                case ('d' << 8) + ('0' << 0):
                                    // Type 3 glyph width operators: d0 takes 2 operands and d1
                                    // takes 6.
                                    AddCmdItem(('d' << 8) + ('0' << 0), _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);
                                    break;

                                case ('d' << 8) + ('1' << 0):
                                    AddCmdItem(('d' << 8) + ('1' << 0), _lParseDataArrLength, 6, _lParsePDFBlockStreamArr);
                                    break;

                                #endregion

                                #region Color

                                case ('C' << 8) + ('S' << 0):

                                    {
                                        // The color space is resolved from the operand name
                                        // through the current resources and becomes the stroke
                                        // space used by later SC and SCN.
                                        AddCmdItem(('C' << 8) + ('S' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);

                                        PDFName _lPDFName = new PDFName(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToString(), true);

                                        _lGSCurrent.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, _lPDFName);
                                        m_bSetStrokeColor = true;
                                    }
                                    break;

                                case ('c' << 8) + ('s' << 0):

                                    {
                                        // The flag is set before the color space is resolved, so
                                        // it stays set even if the lookup throws.
                                        m_bSetFillColor = true;
                                        AddCmdItem(('c' << 8) + ('s' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                        PDFName _lPDFName = new PDFName(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToString(), true);
                                        _lGSCurrent.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, _lPDFName);
                                        break;
                                    }

                                case ('S' << 8) + ('C' << 0):
                                case ('S' << 16) + ('C' << 8) + ('N' << 0):
                                    {
                                        // SC and SCN read as many operands as the stroke space has
                                        // components.
                                        m_bSetStrokeColor = true;
                                        _lGSCurrent.GSCloneType = GSCloneEnum.Full;
                                        AColorSpace _lColorSpaceSC = _lGSCurrent.CurrentStrokeColorSpace;
                                        int _lCCSC = _lColorSpaceSC.ComponentCount;
                                        float[] _lDSCArr = new float[_lCCSC];
                                        for (int _lIndex = _lCCSC; _lIndex > 0; --_lIndex)
                                        {
                                            int _lIndex2 = _lParseDataArrLength - _lIndex;
                                            // With fewer operands than components, negative
                                            // indexes are clamped to 0. For example, a
                                            // three-component space given one operand reads that
                                            // operand three times.
                                            if (_lIndex2 < 0)
                                            {
                                                _lIndex2 = 0;
                                            }
                                            _lDSCArr[_lCCSC - _lIndex] = _lParsePDFBlockStreamArr[_lIndex2].ToFloat();
                                        }
                                        // The item keeps all buffered operands, including a
                                        // trailing name for SCN. It is then registered in the
                                        // color dictionary under the parsed color.
                                        AddColorItem(AddCmdItemColor(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr, _lColorSpaceSC.ParseColor(_lDSCArr)));
                                        break;
                                    }

                                case ('s' << 8) + ('c' << 0):
                                case ('s' << 16) + ('c' << 8) + ('n' << 0):
                                    {
                                        m_bSetFillColor = true;

                                        _lGSCurrent.GSCloneType = GSCloneEnum.Full;
                                        AColorSpace _lColorSpaceSC = _lGSCurrent.CurrentFillColorSpace;

                                        // For a Pattern fill space, the last operand is the
                                        // pattern name. Any numbers before it are component
                                        // values.
                                        if (_lColorSpaceSC is CSPattern)
                                        {
                                            CSPattern _lP1 = (_lColorSpaceSC as CSPattern);

                                            int _lIntPDFName = 0;
                                            PDFName _lPDFName = PDFName.ParseData(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1], ref _lIntPDFName);

                                            _lP1.SetPattern(m_oDocObject, _lPDFName, true, null);

                                            if (_lP1.Pattern is PatternTiling)
                                            {
                                                PatternTiling _lP2T = (_lP1.Pattern as PatternTiling);
                                                // PaintType 2 is an uncolored tiling pattern. Its
                                                // color is read from the operands before the name,
                                                // in the base color space, or in the pattern space
                                                // itself when no base is set.
                                                if (_lP2T.PaintType == 2)
                                                {
                                                    var _lP2BC = _lP1.BaseColorSpace;
                                                    if (_lP2BC == null)
                                                    {
                                                        _lP2BC = _lColorSpaceSC;
                                                    }
                                                    float[] _lP2BCArr = new float[_lP2BC.ComponentCount];
                                                    for (int _lIndex = _lP2BCArr.Length; _lIndex > 0; --_lIndex)
                                                    {
                                                        // The offset of -1 skips the name operand. For one
                                                        // component, this reads the operand just before the
                                                        // name.
                                                        _lP2BCArr[_lP2BCArr.Length - _lIndex] = _lParsePDFBlockStreamArr[_lParseDataArrLength - _lIndex - 1].ToFloat();
                                                    }
                                                    _lP1.SetFillColor(_lP2BCArr, _lP2BC);
                                                }
                                                else if (_lP2T.PaintType == 1)
                                                {
                                                    // PaintType 1 carries its own colors, so the
                                                    // pattern's content is parsed as a child form
                                                    // starting at identity. The child inherits the
                                                    // current color flags.
                                                    FormObject _lFormObject = _lP2T.BuildFormObject();
                                                    var _lPDFContentCleanse = GetFormCleanse(_lFormObject);
                                                    if (_lPDFContentCleanse != null)
                                                    {
                                                        (_lPDFContentCleanse as PDFContentCleanseColor).m_bSetFillColor = this.m_bSetFillColor;
                                                        (_lPDFContentCleanse as PDFContentCleanseColor).m_bSetStrokeColor = this.m_bSetStrokeColor;

                                                        m_oPDFContentCleanseSubForms.Add(_lPDFContentCleanse);
                                                        m_bRequiresPageReload |= _lPDFContentCleanse.RunProcessBegin(BBMatrix.Identity, false);
                                                    }
                                                }
                                            }

                                            _lP1.Build(null);

                                            if (_lP1.Pattern is PatternShading)
                                            {
                                                List<BBColor> _lColors = (_lP1.Pattern as PatternShading).GetColors();
                                                if (_lColors != null && _lColors.Count > 1)
                                                {
                                                    // Only shading patterns with at least two colors are
                                                    // registered, under their first two colors. Any
                                                    // other pattern fill is recorded as a plain item and
                                                    // kept out of the dictionary.
                                                    AddColorShadingItem(AddCmdItemShadingColor(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr, _lColors[0], _lColors[1], _lP1));
                                                }
                                                else
                                                {
                                                    AddCmdItem(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr);
                                                }
                                            }
                                            else
                                            {
                                                AddCmdItem(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr);
                                            }
                                        }
                                        else
                                        {
                                            int _lCCSC = _lColorSpaceSC.ComponentCount;
                                            float[] _lDSCArr = new float[_lCCSC];
                                            // Same component reading and clamping as SC.
                                            for (int _lIndex = _lCCSC; _lIndex > 0; --_lIndex)
                                            {
                                                int _lIndex2 = _lParseDataArrLength - _lIndex;
                                                if (_lIndex2 < 0)
                                                {
                                                    _lIndex2 = 0;
                                                }
                                                _lDSCArr[_lCCSC - _lIndex] = _lParsePDFBlockStreamArr[_lIndex2].ToFloat();
                                            }

                                            BBColor _lColor = _lColorSpaceSC.ParseColor(_lDSCArr);
                                            AddColorItem(AddCmdItemColor(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr, _lColor));
                                        }
                                    }

                                    break;


                                // Blind assignment of device color spaces
                                // Wrestling with pattern CS to Device colorspaces
                                case ('G' << 0):
                                    m_bSetStrokeColor = true;
                                    // The device operators set their color space directly,
                                    // whatever was set before. For example, "0.5 g" switches the
                                    // fill space to DeviceGray and parses one component.
                                    _lGSCurrent.CurrentStrokeColorSpace = _lColorFactory.CreateDeviceGray();
                                    AddColorItem(AddCmdItemColor('G' << 0, _lParseDataArrLength, 1, _lParsePDFBlockStreamArr, _lGSCurrent.CurrentStrokeColorSpace.ParseColor(new float[] { _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat() })));
                                    break;

                                case ('g' << 0):
                                    m_bSetFillColor = true;
                                    _lGSCurrent.CurrentFillColorSpace = _lColorFactory.CreateDeviceGray();
                                    AddColorItem(AddCmdItemColor('g' << 0, _lParseDataArrLength, 1, _lParsePDFBlockStreamArr, _lGSCurrent.CurrentFillColorSpace.ParseColor(new float[] { _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat() })));
                                    break;

                                case ('R' << 8) + ('G' << 0):
                                    m_bSetStrokeColor = true;
                                    _lGSCurrent.CurrentStrokeColorSpace = _lColorFactory.CreateDeviceRGB();
                                    // RG and rg read three operands and K and k read four, taken
                                    // from the end in their original order.
                                    AddColorItem(AddCmdItemColor(('R' << 8) + ('G' << 0), _lParseDataArrLength, 3, _lParsePDFBlockStreamArr, _lGSCurrent.CurrentStrokeColorSpace.ParseColor(new float[] { _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat() })));
                                    break;

                                case ('r' << 8) + ('g' << 0):
                                    m_bSetFillColor = true;
                                    _lGSCurrent.CurrentFillColorSpace = _lColorFactory.CreateDeviceRGB();
                                    AddColorItem(AddCmdItemColor(('r' << 8) + ('g' << 0), _lParseDataArrLength, 3, _lParsePDFBlockStreamArr, _lGSCurrent.CurrentFillColorSpace.ParseColor(new float[] { _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat() })));
                                    break;

                                case ('K' << 0):
                                    m_bSetStrokeColor = true;
                                    _lGSCurrent.CurrentStrokeColorSpace = _lColorFactory.CreateDeviceCMYK();
                                    AddColorItem(AddCmdItemColor('K' << 0, _lParseDataArrLength, 4, _lParsePDFBlockStreamArr, _lGSCurrent.CurrentStrokeColorSpace.ParseColor(new float[] { _lParsePDFBlockStreamArr[_lParseDataArrLength - 4].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat() })));
                                    break;

                                case ('k' << 0):
                                    m_bSetFillColor = true;
                                    _lGSCurrent.CurrentFillColorSpace = _lColorFactory.CreateDeviceCMYK();
                                    AddColorItem(AddCmdItemColor('k' << 0, _lParseDataArrLength, 4, _lParsePDFBlockStreamArr, _lGSCurrent.CurrentFillColorSpace.ParseColor(new float[] { _lParsePDFBlockStreamArr[_lParseDataArrLength - 4].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 3].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 2].ToFloat(), _lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToFloat() })));
                                    break;


                                // Currently, absent defined device CS operands color is black.
                                case ('s' << 8) + ('h' << 0):
                                    {
                                        // sh paints with a shading, so it counts as setting the
                                        // fill color.
                                        m_bSetFillColor = true;
                                        _lGSCurrent.GSCloneType = GSCloneEnum.Full;
                                        int _lCI = 0;

                                        PDFName _lPDFName = PDFName.ParseData(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1], ref _lCI);
                                        CSPattern _lCSP = new CSPattern(m_oDoc, m_oDocObject, null);
                                        if (_lCSP != null)
                                        {
                                            // The shading is built against the current stroke and
                                            // fill spaces. It is registered under its first two
                                            // colors when it has at least two, and recorded
                                            // plainly otherwise.
                                            _lCSP.SetPatternColors(_lGSCurrent.CurrentStrokeColorSpace, _lGSCurrent.CurrentFillColorSpace);
                                            _lCSP.SetShading(m_oDocObject, _lPDFName);
                                            _lCSP.Build(null);
                                        }

                                        if (_lCSP.Pattern is PatternShading)
                                        {
                                            List<BBColor> _lColors = (_lCSP.Pattern as PatternShading).GetColors();
                                            if (_lColors != null && _lColors.Count > 1)
                                            {
                                                AddColorShadingItem(AddCmdItemShadingColor(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr, _lColors[0], _lColors[1], _lCSP));
                                            }
                                            else
                                            {
                                                AddCmdItem(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr);
                                            }
                                        }
                                        else
                                        {
                                            AddCmdItem(_lCmdToken.ToIntBin4(), _lParseDataArrLength, _lParseDataArrLength, _lParsePDFBlockStreamArr);
                                        }

                                    }
                                    break;
                                #endregion

                                #region Inline-Image

                                case ('B' << 8) + ('I' << 0):
                                    // BI takes its image data from the content stream itself
                                    // rather than from the operand buffer.
                                    ParseCommandItemInLine _lParsCmdItemILImg = new ParseCommandItemInLine(m_oContentStream.GetInlineImage(), _lBBMatrix, null);
                                    m_oParseCmdItemList.Add(_lParsCmdItemILImg);
                                    break;

                                #endregion

                                #region XObject

                                case ('D' << 8) + ('o' << 0):

                                    // The last operand names an entry in the XObject resources of
                                    // the current object.
                                    PDFName _lPDFNameXObject = new PDFName(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1].ToString(), true);


                                    PDFObject _lPDFObjectXObject = m_oDocObject.GetResource("XObject", _lPDFNameXObject.Value);

                                    if (_lPDFObjectXObject is PDFStream)
                                    {
                                        PDFStream _lPDFStreamXObject = _lPDFObjectXObject as PDFStream;

                                        // A stream without a Subtype name throws here, which ends
                                        // the parse with false through the catch below.
                                        PDFName _lPDFNameSubType = _lPDFStreamXObject["Subtype"] as PDFName;

                                        switch (_lPDFNameSubType.Value)
                                        {
                                            case "Image":
                                                {
                                                    PDFImage _lPDFImage = new PDFImage(m_oDocObject, _lPDFStreamXObject);
                                                    var _lParsCmdItemImg = new ParseCommandItemImage(_lPDFImage, _lParsePDFBlockStreamArr[_lParseDataArrLength - 1], _lBBMatrix, m_oHitTester, false);
                                                    m_oParseCmdItemList.Add(_lParsCmdItemImg);

                                                    // An image mask paints with the fill color, so it
                                                    // counts as a fill for default-color tracking.
                                                    if (_lPDFImage.CheckImageMask())
                                                    {
                                                        CheckFill();
                                                    }

                                                    break;
                                                }
                                            case "Form":
                                                // The shared set holds this stream and every
                                                // enclosing form, so a form that draws itself
                                                // directly or through another form is skipped and
                                                // not recorded.
                                                if (m_oParentFormPtrs.Contains(_lPDFStreamXObject.PDFXRefPtr))
                                                {
                                                    PDFUtil.Report.Debug("PDFContentCleanseColor.ParseCleanseData", "XObject reference loop found");
                                                    break;
                                                }

                                                // The state is saved and restored within this case,
                                                // so the stack depth is the same before and after a
                                                // Do.
                                                _lStackGs.Push(_lGSCurrent);
                                                _lGSCurrent.GSCloneType = GSCloneEnum.Full;

                                                _lStackMatrix.Push(_lBBMatrix.Clone());

                                                _lStackTextMatrixState.Push(_lTextState.Clone());

                                                // After FDF operation the form could have been updated with needing actions (such as flatten formfields)
                                                // so we have to update the stream length field as it might have changed
                                                _lPDFStreamXObject.TrimToLength(m_oDoc, false);

                                                FormObject _lFormObject = new FormObject(m_oDocObject, _lPDFStreamXObject);

                                                // The child parses the form with its own instance.
                                                // The parent records a single form item that refers
                                                // to the child.
                                                var _lPDFContentCleanse = GetFormCleanse(_lFormObject);

                                                if (_lPDFContentCleanse != null)
                                                {
                                                    (_lPDFContentCleanse as PDFContentCleanseColor).m_bSetFillColor = this.m_bSetFillColor;
                                                    (_lPDFContentCleanse as PDFContentCleanseColor).m_bSetStrokeColor = this.m_bSetStrokeColor;

                                                    m_oPDFContentCleanseSubForms.Add(_lPDFContentCleanse);
                                                    // The child starts with the current matrix. A true
                                                    // result means the page needs reloading, which
                                                    // RunProcess turns into the document's redacted
                                                    // flag.
                                                    m_bRequiresPageReload |= _lPDFContentCleanse.RunProcessBegin(_lBBMatrix, false);
                                                }

                                                // The form item is added even when no child was
                                                // created.
                                                var _lParsCmdItemForm = new ParseCommandItemFormObject(_lParsePDFBlockStreamArr[_lParseDataArrLength - 1], _lBBMatrix, _lPDFContentCleanse, false);
                                                m_oParseCmdItemList.Add(_lParsCmdItemForm);

                                                if (_lStackGs.Count > 0)
                                                {
                                                    _lGSCurrent = _lStackGs.Pop();

                                                    _lTextState = _lStackTextMatrixState.Pop();

                                                    _lBBMatrix = _lStackMatrix.Pop();
                                                }
                                                break;

                                            default:
                                                // XObject subtypes other than Image and Form are
                                                // only reported.
                                                PDFUtil.Report.Msg("XObject//Found", "Found : " + _lPDFNameSubType.Value);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                    }

                                    break;


                                #endregion

                                #region Marked Content              // Not using MC stuff at this time.

                                case ('B' << 16) + ('M' << 8) + ('C' << 0):
                                    // Marked-content and compatibility operators are recorded with
                                    // their operand counts and do not change any state.
                                    AddCmdItem(('B' << 16) + ('M' << 8) + ('C' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    break;

                                case ('B' << 16) + ('D' << 8) + ('C' << 0):
                                    AddCmdItem(('B' << 16) + ('D' << 8) + ('C' << 0), _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);
                                    break;

                                case ('E' << 16) + ('M' << 8) + ('C' << 0):
                                    AddCmdItem(('E' << 16) + ('M' << 8) + ('C' << 0));
                                    break;

                                case ('M' << 8) + ('P' << 0):
                                    AddCmdItem(('M' << 8) + ('P' << 0), _lParseDataArrLength, 1, _lParsePDFBlockStreamArr);
                                    break;

                                case ('D' << 8) + ('P' << 0):
                                    AddCmdItem(('D' << 8) + ('P' << 0), _lParseDataArrLength, 2, _lParsePDFBlockStreamArr);
                                    break;

                                #endregion

                                #region Compatibility

                                case ('B' << 8) + ('X' << 0):
                                    AddCmdItem(('B' << 8) + ('X' << 0));
                                    break;

                                case ('E' << 8) + ('X' << 0):
                                    AddCmdItem(('E' << 8) + ('X' << 0));
                                    break;

                                #endregion

                                default:
                                    // Non-operator tokens are buffered. The continue skips both
                                    // the operand reset and the operator count.
                                    _lParseDataArrLength = PushOperand(_lParsePDFBlockStreamArr, _lParseDataArrLength, _lCmdToken);
                                    continue;
                            }

                            #endregion

                            // Every handled operator clears the operand buffer, so leftover
                            // operands never reach the next operator.
                            _lParseDataArrLength = 0;
                        }
                        catch (Exception _lError)
                        {
                            // Any error inside an operator is reported and stops the whole parse
                            // with false. The finally block still releases the stream.
                            PDFUtil.Report.Err(_lError);
                            return false;
                        }
                    }
                    _lCount++;

                }
            }
            finally
            {
                if (_lStackGs != null)
                {
                    // Records how many graphics states were still open when the parse stopped.
                    m_iStackCount = _lStackGs.Count;
                }

                m_oContentStream.DataStreamRelease();

                _lParsePDFBlockStreamArr = null;
                _lGSCurrent = null;
                _lStackGs = null;

                _lPDFTextData = null;

                // Remove docobject to keep a balanced set.
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);

                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            return true;
        }

        /// <summary>
        /// Appends a token and returns the new count. When the buffer is full, the oldest entry is
        /// shifted out. For a full buffer [a,b,c,d], pushing e gives [b,c,d,e] and returns 4, so an
        /// operator always sees the most recent operands.
        /// </summary>
        private static int PushOperand(PDFBlockStream[] pOperands, int pLength, PDFBlockStream pToken)
        {
            if (pLength >= pOperands.Length)
            {
                // Keep the most recent operands when the buffer is full.
                Array.Copy(pOperands, 1, pOperands, 0, pOperands.Length - 1);
                pLength = pOperands.Length - 1;
            }
            pOperands[pLength] = pToken;
            return pLength + 1;
        }

        /// <summary>
        /// Records only the first fill made with no known color, because once the index is set it
        /// is never reset. The flag is set as well, so later fills in the same state do not count
        /// again. The index equals the list count before the paint item is added, so it points at
        /// that item.
        /// </summary>
        private void CheckFill()
        {
            if (!m_bSetFillColor)
            {
                if (m_iNeedFillColorAt < 0)
                {
                    m_bSetFillColor = true;
                    m_iNeedFillColorAt = m_oParseCmdItemList.Count;
                }
            }
        }

        /// <summary>
        /// Same rule as CheckFill, applied to strokes and m_iNeedStrokeColorAt.
        /// </summary>
        private void CheckStroke()
        {
            if (!m_bSetStrokeColor)
            {
                if (m_iNeedStrokeColorAt < 0)
                {
                    m_bSetStrokeColor = true;
                    m_iNeedStrokeColorAt = m_oParseCmdItemList.Count;
                }
            }
        }

        /// <summary>
        /// Runs the color entries and the children first, then walks the command list once to drop
        /// or rewrite items and process images. It then inserts the default black colors and the
        /// background, and finally runs the base cleanup passes. Returns false on cancellation.
        /// Otherwise it returns whether anything changed, and CheckDroppedCmds decides only when
        /// nothing else did.
        /// </summary>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseData");
            if (m_bCancelParseUser)
            {
                return false;
            }

            bool _lModified = false;

            foreach (CleanseColorItem _lCleanseColorItem in m_oCleanseColorItemDict.Values)
            {
                // Each entry receives the document and reports whether it changed anything. The
                // results are ORed together, so a single true is enough.
                _lModified |= _lCleanseColorItem.Update(m_oDoc);
            }

            foreach (var _lCleanseObject in m_oPDFContentCleanseSubForms)
            {
                // Children are ended with a false resource flag, so they leave the shared counters
                // alone.
                _lModified |= _lCleanseObject.RunProcessEnd(false);
            }

            if (m_bCancelParseUser)
            {
                return false;
            }

            int _lCmdListCount = m_oParseCmdItemList.Count;
            m_oProgressUpdate.ProgressInitalize(_lCmdListCount);

            ParseCommandItem _lParseCommandItem;
            ParseCommandItemColor _lParseCommandItemColor;
            int _lCmd;

            // Tracks whether the current fill and stroke are to be removed. It is saved at q and
            // restored at Q, like the graphics state.
            GSColorData _lGSColorData = new GSColorData();

            Stack<GSColorData> _lGSRemoveStack = new Stack<GSColorData>(32);

            // Handle cases where Stroke and Fill are undefined for cleansing purposes (largely undefined fill).
            CleanseColorItem _lColorItemK;
            // If the black entry is set and transparent, both flags start on. Paints made before
            // any color operator use the default black, so they are dropped too.
            if (m_oCleanseColorItemDict.TryGetValue(BBColor.Black.ToArgb(), out _lColorItemK) == true && _lColorItemK.IsSet && _lColorItemK.IsTransparent)
            {
                _lGSColorData.StrokeRemove = true;
                _lGSColorData.FillRemove = true;
            }

            for (int _lCmdLCIdx = 0; _lCmdLCIdx < _lCmdListCount; ++_lCmdLCIdx)
            {
                if (_lCmdLCIdx % 100 == 0)
                {
                    m_oDoc.Documents.DoProgressDoc(m_oDoc, (float)_lCmdLCIdx / _lCmdListCount, m_iProgressID);
                }

                if (m_bCancelParseUser)
                {
                    return false;
                }

                _lParseCommandItem = m_oParseCmdItemList[_lCmdLCIdx];

                if (_lParseCommandItem.Droppable)
                {
                    continue;
                }

                _lCmd = _lParseCommandItem.Command;

                switch (_lCmd)
                {
                    case ('W' << 0):
                        // Clip items need no color handling and skip the image and text checks
                        // below.
                        continue;

                    case 'g':    // g: B/W
                    case 'k':    // k: CMYK
                    case ('r' << 8) + ('g' << 0):    // rg: RGB
                    case ('s' << 8) + ('c' << 0):
                    case ('s' << 16) + ('c' << 8) + ('n' << 0):
                        {
                            _lParseCommandItemColor = _lParseCommandItem as ParseCommandItemColor;
                            if (_lParseCommandItemColor != null)
                            {
                                // The fill-removal flag becomes true only when the color's ARGB is
                                // exactly 0x00FFFFFF, which has zero alpha and full RGB. Opaque
                                // white is 0xFFFFFFFF and does not match. A matching operator is
                                // dropped, and any other color turns removal off.
                                if (!(_lGSColorData.FillRemove = (_lParseCommandItemColor.Color.ToArgb() == 0xFFFFFF)))
                                {
                                    continue;
                                }
                                _lParseCommandItemColor.Droppable = true;
                            }
                            else
                            {
                                // Fill items recorded without a parsed color, such as non-shading
                                // pattern fills, turn removal off, so what they paint is kept.
                                _lGSColorData.FillRemove = false;
                            }
                            continue;
                        }

                    case 'G':
                    case 'K':
                    case ('R' << 8) + ('G' << 0):
                    case ('S' << 8) + ('C' << 0):
                    case ('S' << 16) + ('C' << 8) + ('N' << 0):
                        {
                            _lParseCommandItemColor = _lParseCommandItem as ParseCommandItemColor;
                            if (_lParseCommandItemColor != null)
                            {
                                // Same test for stroke colors. It sets the stroke-removal flag and
                                // drops the operator when it matches.
                                if (!(_lGSColorData.StrokeRemove = (_lParseCommandItemColor.Color.ToArgb() == 0xFFFFFF)))
                                {
                                    continue;
                                }
                                _lParseCommandItemColor.Droppable = true;
                            }
                            else
                            {
                                _lGSColorData.StrokeRemove = false;
                            }
                            continue;
                        }


                    case ('C' << 8) + ('S' << 0):
                    case ('c' << 8) + ('s' << 0):
                        {
                            // Non-pattern color-space operators are dropped. Pattern spaces fall
                            // through to the image and text checks, which do not apply to them.
                            PDFName _lPDFName = new PDFName(_lParseCommandItem.GetParameter(0).ToString(), true);
                            AColorSpace _lAColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, _lPDFName);
                            if (!(_lAColorSpace is CSPattern))       // Only CSPattern is cleansable
                            {
                                _lParseCommandItem.Droppable = true;
                                continue;
                            }
                            break;
                        }

                    case 'S':
                    case 's':
                        // Strokes follow only the stroke flag, and plain fills follow only the
                        // fill flag.
                        _lParseCommandItem.Droppable = _lGSColorData.StrokeRemove;
                        continue;

                    case 'f':
                    case 'F':
                    case ('f' << 8) + ('*' << 0):
                        _lParseCommandItem.Droppable = _lGSColorData.FillRemove;
                        continue;

                    case ('B' << 0):
                        // When both flags agree, the item is dropped or kept whole. When only fill
                        // is removed, the item becomes a stroke, and when only stroke is removed,
                        // it becomes a fill with the same winding rule. For example, B* with only
                        // stroke removed becomes f*.
                        if (_lGSColorData.FillRemove == _lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.Droppable = _lGSColorData.FillRemove;
                        }
                        else if (_lGSColorData.FillRemove)
                        {
                            _lParseCommandItem.ChangeCommand('S' << 0);
                        }
                        else if (_lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.ChangeCommand('f' << 0);
                        }
                        continue;

                    case ('B' << 8) + ('*' << 0):
                        if (_lGSColorData.FillRemove == _lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.Droppable = _lGSColorData.FillRemove;
                        }
                        else if (_lGSColorData.FillRemove)
                        {
                            _lParseCommandItem.ChangeCommand('S' << 0);
                        }
                        else if (_lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.ChangeCommand(('f' << 8) + ('*' << 0));
                        }
                        continue;

                    case ('b' << 0):
                        // b and b* follow the same rule, but a kept stroke becomes s.
                        if (_lGSColorData.FillRemove == _lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.Droppable = _lGSColorData.FillRemove;
                        }
                        else if (_lGSColorData.FillRemove)
                        {
                            _lParseCommandItem.ChangeCommand('s' << 0);
                        }
                        else if (_lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.ChangeCommand('f' << 0);
                        }
                        continue;

                    case ('b' << 8) + ('*' << 0):
                        if (_lGSColorData.FillRemove == _lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.Droppable = _lGSColorData.FillRemove;
                        }
                        else if (_lGSColorData.FillRemove)
                        {
                            _lParseCommandItem.ChangeCommand('s' << 0);
                        }
                        else if (_lGSColorData.StrokeRemove)
                        {
                            _lParseCommandItem.ChangeCommand(('f' << 8) + ('*' << 0));
                        }
                        continue;

                    case ('q' << 0):
                        // The current flags are saved as a copy. Droppable q items were skipped
                        // above and their Q was never emitted, so every pop here has a matching
                        // push.
                        _lGSRemoveStack.Push(_lGSColorData.Clone());
                        continue;

                    case ('Q' << 0):
                        _lGSColorData = _lGSRemoveStack.Pop();
                        continue;

                    default:
                        break;
                }

                if (_lParseCommandItem is ParseCommandItemImageBase)
                {
                    try
                    {
                        ParseCommandItemImageBase _lParseCmdItemImg = _lParseCommandItem as ParseCommandItemImageBase;
                        PDFImage _lPDFImage = _lParseCmdItemImg.PDFImage;
                        // The image operations are exclusive in this order: interpolation, then
                        // hue/luminosity/saturation, then mask color. Only the first one
                        // configured is applied.
                        if (_lPDFImage != null)
                        {
                            if (m_oImageColorInterpolation != null)
                            {
                                _lModified = true;

                                bool _lIsInverted = false;

                                var _lPDFBitmap = (new PDFBitmapBuilder()).GetImage(_lPDFImage);
                                if (_lPDFImage.ImageType == ImageTypeEnum.BitmapMono)
                                {
                                    var _lPaletteEntries = _lPDFBitmap.PaletteEntries;
                                    // A 1-bit image counts as inverted when its first palette
                                    // entry is lighter than its second. The result is passed to
                                    // SetImage with the new palette.
                                    _lIsInverted = _lPaletteEntries != null
                                        && _lPaletteEntries.Length >= 2
                                        && (DeviceGray.ToGrayScale(_lPaletteEntries[0]) > DeviceGray.ToGrayScale(_lPaletteEntries[1]));
                                    _lPDFBitmap.Build1BitScalePalette(m_oImageColorInterpolation);
                                }
                                else
                                {
                                    // A grayscale interpolation makes the image monochrome or
                                    // grayscale. Otherwise the image is either made monochrome and
                                    // given a two-color scale palette, or fully color-scaled.
                                    if (m_oImageColorInterpolation.IsGrayScale)
                                    {
                                        if (m_bMonchrome)
                                        {
                                            _lPDFBitmap.ConvertToMonochrome();
                                        }
                                        else
                                        {
                                            _lPDFBitmap.ConvertToGrayscale();
                                        }
                                    }
                                    else
                                    {
                                        if (m_bMonchrome)
                                        {
                                            _lPDFBitmap.ConvertToMonochrome();
                                            _lPDFBitmap.Build1BitScalePalette(m_oImageColorInterpolation);
                                        }
                                        else
                                        {
                                            _lPDFBitmap.ConvertToColorScale(m_oImageColorInterpolation);
                                        }

										if (_lParseCmdItemImg is ParseCommandItemInLine)
                                        {
                                            // Some viewing scale calcs use Format24bppRgb for non-single channel images only.
                                            _lPDFBitmap.ConvertPixelFormat(PDFPixelFormat.Format24bppRgb);
                                        }
                                    }
                                }

                                _lPDFBitmap.IsDisposable = true;
                                // When monochrome is requested, the image type is forced to
                                // BitmapMono. Otherwise the original type is kept.
                                _lPDFImage.SetImage(_lPDFBitmap, null, (m_bMonchrome ? ImageTypeEnum.BitmapMono : _lPDFImage.ImageType), false, _lIsInverted);
                            }
                            else if (m_fImageLuminosity != 0.0 || m_fImageSaturation != 0.0 || m_fImageHue != 0.0)
                            {
                                _lModified = true;
                                var _lPDFBitmap = (new PDFBitmapBuilder()).GetImage(_lPDFImage);
                                _lPDFBitmap.AdjustHueLuminositySaturation(m_fImageHue, m_fImageLuminosity, m_fImageSaturation);
                                _lPDFImage.SetImage(_lPDFBitmap, null, _lPDFImage.ImageType, false);
                            }
                            else if (m_bImageMasking) // Mask replacement color for eraser.
                            {
                                _lModified = true;
                                // The tolerance percentage becomes a fraction, so 10 is passed as
                                // 0.1.
                                _lPDFImage.BuildColorMask(m_oImageMaskColor, m_iImageMaskTolerance / 100.0f);
                            }
                        }
                    }
                    catch (Exception _lE)
                    {
                        // A failed image is reported and the loop moves on, so one bad image
                        // leaves the rest of the page unaffected.
                        PDFUtil.Report.Err(_lE);
                    }
                }

                if (_lGSColorData.FillRemove)
                {
                    // Text shown while fill is being removed is passed to Redact with its index
                    // and a 1 by 1 rectangle placed at float.MinValue. Items already marked
                    // droppable are left alone.
                    if (_lParseCommandItem is ParseCommandItemText && !_lParseCommandItem.Droppable)
                    {
                        (_lParseCommandItem as ParseCommandItemText).Redact(this.m_oParseCmdItemList, _lCmdLCIdx, null, new BBRectangleF(float.MinValue, float.MinValue, 1.0f, 1.0f));
                        continue;
                    }
                }
            }

            // Black
            if (m_oCleanseColorItemDict.TryGetValue(BBColor.Black.ToArgb(), out _lColorItemK) == true && _lColorItemK.IsSet && !_lColorItemK.IsTransparent)
            {
                // If the black entry keeps a visible color and some paint lacked a color, its
                // destination color is inserted at the very start of the list, not at the recorded
                // index. Stroke is inserted second, so RG ends up before rg.
                if (m_iNeedFillColorAt > -1)
                {
                    ParseCommandItem _lParseCommandItemColorBlack1 = new ParseCommandItem(('r' << 8) + ('g' << 0), _lColorItemK.DestColorArr);
                    m_oParseCmdItemList.Insert(0, _lParseCommandItemColorBlack1);
                    _lModified = true;
                }

                if (m_iNeedStrokeColorAt > -1)
                {
                    ParseCommandItem _lParseCommandItemColorBlack1 = new ParseCommandItem(('R' << 8) + ('G' << 0), _lColorItemK.DestColorArr);
                    m_oParseCmdItemList.Insert(0, _lParseCommandItemColorBlack1);
                    _lModified = true;
                }
            }

            // Apply background color
            if (m_oPage != null)
            {
                // Only a page-level instance with a non-transparent background draws a background.
                if (m_oBackgroundColor.ToArgb() != BBColor.Transparent.ToArgb())
                {
                    BBRectangleF _lBBRectBlackF = m_oPage.CropBox;

                    // Find location for background color command set. Creation of background color space.
                    int _lIndex = 0;
                    // Leading droppable and q items are skipped, so the background is drawn inside
                    // those q levels and before any other content.
                    while (m_oParseCmdItemList.Count > _lIndex && (m_oParseCmdItemList[_lIndex].Droppable || m_oParseCmdItemList[_lIndex].Command == 'q'))
                    {
                        ++_lIndex;
                    }

                    // Components are written as 0 to 1 fractions with PDFUtil.NFI. For example,
                    // R=255, G=128, B=0 gives 1, about 0.502, and 0.
                    ParseCommandItem _lParseCommandItemColorRectS1 = new ParseCommandItemColor(('r' << 8) + ('g' << 0), 3, 3, new PDFBlockStream[] {
                        new PDFBlockStream((m_oBackgroundColor.R / 255.0f).ToString(PDFUtil.NFI)),
                        new PDFBlockStream((m_oBackgroundColor.G / 255.0f).ToString(PDFUtil.NFI)),
                        new PDFBlockStream((m_oBackgroundColor.B / 255.0f).ToString(PDFUtil.NFI))},
                        m_oBackgroundColor);

                    //Construct a 'clear mask' and colorized rectangle.
                    PDFPathBuilder _lPathBuilderRect = new PDFPathBuilder();
                    _lPathBuilderRect.Rectangle(_lBBRectBlackF);
                    // The crop box becomes a filled rectangle path. An re sub-command with the
                    // box's X, Y, width and height is attached so the path writes as re followed
                    // by f.
                    PDFPath _lPDFPathRect = _lPathBuilderRect.CreateFillAlternate();

                    ParseCommandItemPath _lParseCommandItemPath6R1 = new ParseCommandItemPath('f' << 0, _lPDFPathRect, BBMatrix.Identity, null);

                    ParseCommandItem _lParseCommandItemR1 = new ParseCommandItem(('r' << 8) + ('e' << 0), 4, 4, new PDFBlockStream[] {
                        new PDFBlockStream(_lBBRectBlackF.X.ToString(PDFUtil.NFI)),
                        new PDFBlockStream(_lBBRectBlackF.Y.ToString(PDFUtil.NFI)),
                        new PDFBlockStream(_lBBRectBlackF.Width.ToString(PDFUtil.NFI)),
                        new PDFBlockStream(_lBBRectBlackF.Height.ToString(PDFUtil.NFI)),

                    });

                    _lParseCommandItemPath6R1.AddSubCmd(_lParseCommandItemR1);

                    // Fill is reset to black after the rectangle, matching the default fill that
                    // following content expects.
                    ParseCommandItem _lParseCommandItemColorRectS2 = new ParseCommandItemColor(('r' << 8) + ('g' << 0), 3, 3, new PDFBlockStream[] {
                        new PDFBlockStream("0"),
                        new PDFBlockStream("0"),
                        new PDFBlockStream("0"),
                       }, BBColor.Black);


                    ParseCommandItemInsertCmds _lParseCommandItemIncCmds = new ParseCommandItemInsertCmds(new ParseCommandItem[]{
                        _lParseCommandItemColorRectS1,
                        _lParseCommandItemPath6R1,
                        _lParseCommandItemColorRectS2,
                    });

                    // The three commands go in as one inserted item at the chosen position.
                    m_oParseCmdItemList.Insert(_lIndex, _lParseCommandItemIncCmds);

                    _lModified = true;
                }
            }

            PDFUtil.Report.TimerEnd("Cleanse.CleanseData");

            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();
            // Only the graphics-state correction pass reports changes. The text, general and
            // optional-content passes run for their side effects.
            _lModified |= CleanseDataGSCorrection();

            CleanseDataOptionalContent();

            if (!_lModified)
            {
                // CheckDroppedCmds runs only when nothing above reported a change, as a last check
                // for dropped items.
                _lModified |= CheckDroppedCmds(m_oParseCmdItemList);
            }


            return _lModified;
        }

        /// <summary>
        /// Removal flags for the current graphics state, used only by CleanseData.
        /// </summary>
        private class GSColorData
        {
            public bool FillRemove = false;
            public bool StrokeRemove = false;

            /// <summary>
            /// Returns an independent copy, so later changes to the current flags do not alter the
            /// state saved at q.
            /// </summary>
            public GSColorData Clone()
            {
                return new GSColorData()
                {
                    FillRemove = this.FillRemove,
                    StrokeRemove = this.StrokeRemove,
                };
            }
        }
    }
}
