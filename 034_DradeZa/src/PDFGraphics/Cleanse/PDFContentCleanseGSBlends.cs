/*
 * Applies one blend mode and one fill and stroke opacity to a whole content stream and to every
 * form XObject it draws. ParseCleanseData reads tokens, gathers operands until an operator
 * arrives, and records each operator as a command item, tracking color spaces through q/Q on a
 * graphics-state stack. Forms drawn with Do are parsed at once by their own instance from
 * GetFormCleanse, which shares the parent-pointer set used to stop reference loops. After parsing,
 * CleanseData wraps the recorded commands in q, a gs naming a new ExtGState that holds the blend
 * values, and a closing Q. When wipeouts are respected, it also switches white fills to an opaque
 * Normal state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    ///  Base for Modiying Content Streams BuildBlendFlatten
    /// </summary>
    internal class PDFContentCleanseGSBlends : PDFContentCleanseBase
    {
        #region Inc
        /// <summary>
        /// Snapshot of the fill and stroke colors set most recently, used only by the wipeout pass
        /// in CleanseData. Snapshots are pushed on q and restored on Q, so tracked colors follow
        /// the stream's save/restore nesting.
        /// </summary>
        private class GSColorData
        {
            public BBColor FillColor;
            public BBColor StrokeColor;
            /// <summary>
            /// True only when both fill and stroke compare equal to BBColor.White. A white fill
            /// drawn with any other stroke color is not treated as a wipeout.
            /// </summary>
            public bool IsWipeout
            {
                get
                {
                    return this.FillColor == BBColor.White && this.StrokeColor == BBColor.White;
                }
            }
            /// <summary>
            /// Both colors start as black, the PDF initial color, so a fill painted before any
            /// color operator is never taken for a wipeout.
            /// </summary>
            public GSColorData()
            {
                this.FillColor = BBColor.Black;
                this.StrokeColor = BBColor.Black;
            }
            /// <summary>
            /// Returns a separate object so that color changes made after a q do not alter the
            /// snapshot already pushed on the stack.
            /// </summary>
            public GSColorData Clone()
            {
                GSColorData gs = new GSColorData();
                gs.FillColor = this.FillColor;
                gs.StrokeColor = this.StrokeColor;
                return gs;
            }
        }
        #endregion
        /// <summary>
        /// Values written into the generated ExtGState. The two opacities are kept within 0 to 1 by
        /// the constructor.
        /// </summary>
        private BlendModeEnum _BlendMode;
        private float _FillOpacity;
        private float _StrokeOpacity;
        /// <summary>
        /// Raised when the stream sets a stroke or fill color or color space. They are saved on q,
        /// restored on Q and copied into sub-form cleansers before those are parsed.
        /// </summary>
        private bool _SetStrokeColor;
        private bool _SetFillColor;
        /// <summary>
        /// When true, CleanseData paints white-on-white fills with Normal blending at full opacity
        /// instead of the requested blend and opacity.
        /// </summary>
        private bool _RespectWipeouts;

        #region Methods (4)

        // Internal Methods (1) 
        /// <summary>
        /// ctor for BuildBlendFlatten
        /// </summary>
        internal PDFContentCleanseGSBlends(DocObject pDocObject,
            List<PDFStream> pPDFStreamList,
            BlendModeEnum pBlendMode,
            float pFillOpacity,
            float pStrokeOpacity,
            bool pRespectWipeouts,
            int pProgressID,
            HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
        {
            // The blend mode and wipeout flag are stored unchanged; only the opacities are
            // range-checked.
            this._BlendMode = pBlendMode;
            this._RespectWipeouts = pRespectWipeouts;
            // Clamps fill opacity into 0..1. For example, 1.5 becomes 1, -0.2 becomes 0 and 0.4
            // stays 0.4.
            if (pFillOpacity > 1) this._FillOpacity = 1F;
            else if (pFillOpacity < 0F) this._FillOpacity = 0;
            else this._FillOpacity = pFillOpacity;

            // Stroke opacity gets the same clamp as fill opacity.
            if (pStrokeOpacity > 1) this._StrokeOpacity = 1F;
            else if (pStrokeOpacity < 0F) this._StrokeOpacity = 0;
            else this._StrokeOpacity = pStrokeOpacity;

        }
        // Protected Methods (3) 
        /// <summary>
        /// Get Apply Params from FormObject and Create New PDFContentCleanseGSBlends Object
        /// to cleanse the Form Object content stream
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // The nested-form cleanser gets the same blend, opacity, wipeout and progress
            // settings. It also gets this instance's parent-pointer set, so loop detection covers
            // every nesting level.
            PDFContentCleanseGSBlends res = new PDFContentCleanseGSBlends(formObject, formObject.StreamList,
                this._BlendMode, this._FillOpacity, this._StrokeOpacity, this._RespectWipeouts, this.m_iProgressID, this.m_oParentFormPtrs);

            // Shares this instance's resource pointer manager with the sub-form rather than
            // letting it start its own.
            res.SetResourcePtrManager(this.m_oResourcePtrManager);//Res Ptrs are required for the stream color shift

            return res;
        }


        /// <summary>
        /// Parse Data
        /// </summary>
        protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
        {
            // Parse the content stream and fill the color instruction list with the color commands
            this.m_oContentStream.CheckRebuildLength(this.m_oDoc);

            // Returns false, without parsing, if there is no data stream or the stream fails to
            // load.
            if (!this.m_oContentStream.HasDataStream() || !this.m_oContentStream.DataStreamLoad(this._cancellationToken))
            {
                return false;
            }

            // iCurrNum counts the operands stored in oArgs since the last operator. Every
            // recognized operator resets it to 0.
            int iCurrNum = 0;

            // The factory supplies the device color spaces that G, g, RG, rg, K and k switch to
            // below.
            IColorspaceFactory factoryCs = PDFFactory.Internal.GetColorSpaceFactory();

            // Missing default spaces fall back to DeviceGray, the PDF initial color space, so
            // SC/SCN and sc/scn always have a space whose component count can be read.
            BuildGraphicsStates gs = new BuildGraphicsStates(null,
                pDefaultStrockCS != null ? pDefaultStrockCS : factoryCs.CreateDeviceGray(),
                pDefaultFillCS != null ? pDefaultFillCS : factoryCs.CreateDeviceGray());

            // oGSStack mirrors q/Q nesting for color-space state. colorChangeStack holds two flags
            // per q: stroke is pushed first, then fill.
            Stack<BuildGraphicsStates> oGSStack = new Stack<BuildGraphicsStates>(32);
            Stack<bool> colorChangeStack = new Stack<bool>();

            int iCmdCount = 0;

            // oArgs is a reusable operand buffer, filled by position from index 0 up to iCurrNum.
            PDFBlockStream[] oArgs = PDFContentStream.BuildBlockDataArray();
            // If parsing already finished or the user cancelled, the loaded stream is released
            // here, because the try/finally that would otherwise release it has not been entered.
            if (this.m_bParseComplete || this.m_bCancelParseUser)
            {
                this.m_oContentStream.DataStreamRelease();
                return false;
            }


            // The timer is closed in the finally block, so it ends on every exit path from the
            // loop.
            PDFUtil.Report.TimerStart("Cleanse.ParseData");

            try
            {

                // Registers this object's reference so that a form drawing it again is detected as
                // a loop. The finally block removes it, leaving only the active ancestor chain in
                // the shared set.
                this.m_oParentFormPtrs.Add(this.m_oDocObject.PDFXRefPtr); //Add Top Document\Page Object
                // Progress is measured in stream bytes, so each update reports the current stream
                // position.
                this.m_oProgressUpdate.ProgressInitalize((int)this.m_oContentStream.Length);

                while (true)
                {
                    // Progress is reported whenever the operator count is a multiple of 100,
                    // including 0. Because the count advances only on operators, every operand
                    // token read at such a count also triggers an update.
                    if (iCmdCount % 100 == 0) this.m_oProgressUpdate.ProgressUpdateLoad((int)this.m_oContentStream.Position, true);

                    // A completed parse is the only path that leaves the loop and returns true.
                    // User cancellation returns false, and the finally block still releases the
                    // stream.
                    if (this.m_bParseComplete)
                    {
                        //Break Loop data complete
                        break;
                    }
                    else if (this.m_bCancelParseUser)
                    {
                        //User Cancel - No PreProcess Changes will be made closing the Transaction
                        return false;
                    }
                    // GetToken supplies the next token; it may return null or an empty token.
                    PDFBlockStream oBuff = this.GetToken();

                    // Null and empty tokens are skipped without touching oArgs or iCurrNum.
                    if (oBuff == null) continue;

                    int ibufflen = oBuff.Count;

                    if (ibufflen == 0) continue;

                    // Only tokens of up to three bytes can be operators. Longer tokens skip the
                    // switch and are stored as operands at the bottom of the loop.
                    if (ibufflen <= 3)
                    {
                        try
                        {
                            // Packs the token bytes into one int, which is compared against the
                            // CmdNameHelper codes.
                            int iMethod = oBuff.ToIntBin4();

                            //Explicit
                            switch (iMethod)
                            {
                                //// PATH CONSTRUCTION COMMANDS ////
                                case CmdNameHelper.w:

                                    // The count after iCurrNum is the number of operands the PDF
                                    // operator takes: 1 for w, J, j, M, ri, i and gs; 2 for d; 6
                                    // for cm.
                                    this.AddCmdItem(CmdNameHelper.w, iCurrNum, 1, oArgs); 

                                    break;
                                case CmdNameHelper.J:

                                    this.AddCmdItem(CmdNameHelper.J, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.j_:

                                    this.AddCmdItem(CmdNameHelper.j_, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.M:

                                    this.AddCmdItem(CmdNameHelper.M, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.d:

                                    this.AddCmdItem(CmdNameHelper.d, iCurrNum, 2, oArgs); 
                                    break;
                                case CmdNameHelper.ri:

                                    this.AddCmdItem(CmdNameHelper.ri, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.i:

                                    this.AddCmdItem(CmdNameHelper.i, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.gs:

                                    this.AddCmdItem(CmdNameHelper.gs, iCurrNum, 1, oArgs); 
                                    break; 
                                case CmdNameHelper.q:
                                    {

                                        // q saves the current color-space state by pushing it and
                                        // continuing on a clone. Changes inside the q/Q pair
                                        // therefore never reach the saved copy.
                                        this.AddCmdItem(CmdNameHelper.q);
                                        oGSStack.Push(gs);
                                        gs = gs.Clone();
                                        // Stroke is pushed before fill, so Q must pop fill first
                                        // and stroke second to put each value back in its own
                                        // field.
                                        colorChangeStack.Push(this._SetStrokeColor);
                                        colorChangeStack.Push(this._SetFillColor);

                                    }
                                    break; 
                                case CmdNameHelper.Q:
                                    {
                                        // An unmatched Q is dropped entirely: no item is recorded
                                        // and no stack is popped, so neither stack can underflow.
                                        if (oGSStack.Count > 0)
                                        {
                                            this.AddCmdItem(CmdNameHelper.Q);
                                            // Restores the color spaces that were current at the
                                            // matching q.
                                            gs = oGSStack.Pop();
                                            this._SetFillColor = colorChangeStack.Pop();
                                            this._SetStrokeColor = colorChangeStack.Pop();
                                        }

                                    }
                                    break; 
                                case CmdNameHelper.cm:

                                    // cm takes six matrix operands.
                                    this.AddCmdItem(CmdNameHelper.cm, iCurrNum, 6, oArgs); 
                                    break;

                                case CmdNameHelper.m:

                                    // Path construction operators go through AddSubCmdItem rather
                                    // than AddCmdItem. Their operand counts are 2 for m and l, 6
                                    // for c, 4 for v, y and re, and none for h.
                                    this.AddSubCmdItem(CmdNameHelper.m, iCurrNum, 2, oArgs); 
                                    break;

                                case CmdNameHelper.l:

                                    this.AddSubCmdItem(CmdNameHelper.l, iCurrNum, 2, oArgs); 
                                    break;
                                case CmdNameHelper.c:

                                    this.AddSubCmdItem(CmdNameHelper.c, iCurrNum, 6, oArgs); 
                                    break;
                                case CmdNameHelper.v:

                                    this.AddSubCmdItem(CmdNameHelper.v, iCurrNum, 4, oArgs); 
                                    break;
                                case CmdNameHelper.y:

                                    this.AddSubCmdItem(CmdNameHelper.y, iCurrNum, 4, oArgs); 
                                    break;
                                case CmdNameHelper.h:

                                    this.AddSubCmdItem(CmdNameHelper.h); 
                                    break;
                                case CmdNameHelper.re:

                                    this.AddSubCmdItem(CmdNameHelper.re, iCurrNum, 4, oArgs); 
                                    break;


                                case CmdNameHelper.S:

                                    // Painting and clipping operators take no operands and are
                                    // recorded with the flag true.
                                    this.AddCmdItem(CmdNameHelper.S, true); 
                                    break;
                                case CmdNameHelper.s:

                                    this.AddCmdItem(CmdNameHelper.s, true); 
                                    break;
                                case CmdNameHelper.F:
                                case CmdNameHelper.f:

                                    // F is recorded under the f code, so later passes see a single
                                    // code for both spellings.
                                    this.AddCmdItem(CmdNameHelper.f, true); 
                                    break;
                                case CmdNameHelper.fStar:

                                    this.AddCmdItem(CmdNameHelper.fStar, true); 
                                    break;
                                case CmdNameHelper.B:

                                    this.AddCmdItem(CmdNameHelper.B, true); 
                                    break;
                                case CmdNameHelper.BStar:

                                    this.AddCmdItem(CmdNameHelper.BStar, true); 
                                    break;
                                case CmdNameHelper.b:

                                    this.AddCmdItem(CmdNameHelper.b, true); 
                                    break;
                                case CmdNameHelper.bStar:

                                    this.AddCmdItem(CmdNameHelper.bStar, true); 
                                    break;
                                case CmdNameHelper.n:

                                    this.AddCmdItem(CmdNameHelper.n, true); 
                                    break;
                                case CmdNameHelper.W:

                                    this.AddCmdItem(CmdNameHelper.W, true); 
                                    break;
                                case CmdNameHelper.WStar:

                                    this.AddCmdItem(CmdNameHelper.WStar, true); 
                                    break;

                                //// TEXT COMMANDS ////
                                case CmdNameHelper.BT:
                                    // Begin Text object
                                    this.AddCmdItem(CmdNameHelper.BT); 
                                    break;
                                case CmdNameHelper.ET:
                                    // End Text object
                                    this.AddCmdItem(CmdNameHelper.ET); 
                                    break;
                                case CmdNameHelper.Tc:
                                    this.AddCmdItem(CmdNameHelper.Tc, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.Tw:
                                    this.AddCmdItem(CmdNameHelper.Tw, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.Tz:
                                    this.AddCmdItem(CmdNameHelper.Tz, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.TL:
                                    this.AddCmdItem(CmdNameHelper.TL, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.Tf:
                                    // Tf takes a font name and a size; Td and TD take two offsets;
                                    // Tm takes six matrix values.
                                    this.AddCmdItem(CmdNameHelper.Tf, iCurrNum, 2, oArgs); 
                                    break;
                                case CmdNameHelper.Tr:
                                    this.AddCmdItem(CmdNameHelper.Tr, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.Ts:
                                    this.AddCmdItem(CmdNameHelper.Ts, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.Td:
                                    this.AddCmdItem(CmdNameHelper.Td, iCurrNum, 2, oArgs); 
                                    break;
                                case CmdNameHelper.TD:
                                    this.AddCmdItem(CmdNameHelper.TD, iCurrNum, 2, oArgs); 
                                    break;
                                case CmdNameHelper.Tm:
                                    this.AddCmdItem(CmdNameHelper.Tm, iCurrNum, 6, oArgs); 
                                    break;
                                case CmdNameHelper.T_Star:
                                    this.AddCmdItem(CmdNameHelper.T_Star); 
                                    break;
                                case CmdNameHelper.Tj:
                                    this.AddCmdItem(CmdNameHelper.Tj, iCurrNum, 1, oArgs); 
                                    break;

                                case CmdNameHelper.TJ:
                                    // TJ is recorded only when at least one operand has been
                                    // collected and the count fits inside oArgs. Otherwise nothing
                                    // is recorded for it.
                                    if (iCurrNum >= 1 && iCurrNum <= oArgs.Length)
                                        this.AddCmdItem(CmdNameHelper.TJ, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.DQuote:
                                    // " takes word spacing, character spacing and a string, which
                                    // makes three operands; ' takes one string.
                                    this.AddCmdItem(CmdNameHelper.DQuote, iCurrNum, 3, oArgs); 
                                    break;
                                case CmdNameHelper.Quote:
                                    this.AddCmdItem(CmdNameHelper.Quote, iCurrNum, 1, oArgs); 
                                    break;

                                case CmdNameHelper.d0:
                                    // d0 and d1 set Type 3 glyph metrics, with 2 and 6 operands.
                                    this.AddCmdItem(CmdNameHelper.d0, iCurrNum, 2, oArgs);
                                    break;
                                case CmdNameHelper.d1:
                                    this.AddCmdItem(CmdNameHelper.d1, iCurrNum, 6, oArgs);
                                    break;

                                //// COLOR COMMANDS ////
                                
                                case CmdNameHelper.CS:
                                    {
                                        this.AddCmdItem(CmdNameHelper.CS, iCurrNum, 1, oArgs);
                                        // The color-space name is the last operand. It is resolved
                                        // against this object's resources and becomes the stroke
                                        // space whose component count SC/SCN use.
                                        PDFName oPDFName = new PDFName(oArgs[iCurrNum - 1].ToString(), true);
                                        gs.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, this.m_oDocObject, oPDFName);
                                        this._SetStrokeColor = true;

                                    }
                                    break;

                                case CmdNameHelper.cs:
                                    {
                                        this.AddCmdItem(CmdNameHelper.cs, iCurrNum, 1, oArgs);
                                        PDFName oPDFName = new PDFName(oArgs[iCurrNum - 1].ToString(), true);
                                        // The same resolution is done for the fill space, which
                                        // sc/scn and pattern handling use below.
                                        gs.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, this.m_oDocObject, oPDFName);
                                        this._SetFillColor = true;

                                    }
                                    break;

                                case CmdNameHelper.SCN:
                                case CmdNameHelper.SC_asterisk:
                                    {
                                        // SC and SCN read as many trailing operands as the current
                                        // stroke space has components.
                                        this._SetStrokeColor = true;
                                        gs.GSCloneType = GSCloneEnum.Full;

                                        AColorSpace strokeCS = gs.CurrentStrokeColorSpace;
                                        int iCompCount = strokeCS.ComponentCount;
                                        float[] values = new float[iCompCount];
                                        // Reads the last ComponentCount operands in order. With 3
                                        // components and iCurrNum 3 it reads oArgs[0], oArgs[1]
                                        // and oArgs[2]. If too few operands exist, indexes below 0
                                        // are held at 0, so with iCurrNum 1 all three values come
                                        // from oArgs[0].
                                        for (int i = iCompCount; i > 0; i--)
                                        {
                                            int a = iCurrNum - i;
                                            if (a < 0) a = 0;
                                            values[iCompCount - i] = oArgs[a].ToFloat();
                                        }

                                        // The item receives all iCurrNum collected operands plus
                                        // the parsed color. The wipeout pass in CleanseData reads
                                        // that color later.
                                        this.AddCmdItemColor(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs, strokeCS.ParseColor(values));
                                    }
                                    break;

                                case CmdNameHelper.scn:
                                case CmdNameHelper.sc_Small:
                                    {
                                        this._SetFillColor = true;
                                        gs.GSCloneType = GSCloneEnum.Full;

                                        AColorSpace fillCS = gs.CurrentFillColorSpace;
                                        // For a Pattern fill space the last operand is the pattern
                                        // name, not a color component.
                                        if (fillCS is CSPattern)
                                        {

                                            CSPattern pattern = fillCS as CSPattern;
                                            int iIndex = 0;
                                            PDFName oName = PDFName.ParseData(oArgs[iCurrNum - 1], ref iIndex);

                                            // Looks up the named pattern in this object's
                                            // resources before its fill color is set and it is
                                            // built.
                                            pattern.SetPattern(this.m_oDocObject, oName, true);

                                            //Underlying Colorspace
                                           if (pattern.Pattern is PatternTiling && (pattern.Pattern as PatternTiling).PaintType == 2)
                                            {
                                                AColorSpace patternFillCS = pattern.BaseColorSpace ?? fillCS;
                                                float[] patfillValues = new float[patternFillCS.ComponentCount];
                                                for (int i = patfillValues.Length; i > 0; i--)
                                                {
                                                    // The offsets skip the name in the last slot. With 3
                                                    // components and iCurrNum 4, the values come from
                                                    // oArgs[0], oArgs[1] and oArgs[2], and the name is
                                                    // oArgs[3].
                                                    patfillValues[patfillValues.Length - i] = oArgs[iCurrNum - i - 1].ToFloat();
                                                }
                                                pattern.SetFillColor(patfillValues, patternFillCS);
                                            }


                                            // Build runs after the pattern and any underlying
                                            // color are set, so the shading colors read next come
                                            // from the fully configured pattern.
                                            pattern.Build();

                                            //Clone over colors - if any
                                            if (pattern.Pattern is PatternShading)
                                            {
                                                List<BBColor> colors = (pattern.Pattern as PatternShading).GetColors();
                                                // A shading color item is recorded only when at
                                                // least two colors exist, and it takes the first
                                                // two. Otherwise the operator is recorded as a plain
                                                // item with no color.
                                                if (colors != null && colors.Count > 1)
                                                {
                                                    this.AddCmdItemShadingColor(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs, colors[0], colors[1], pattern);
                                                }
                                                else
                                                {
                                                    this.AddCmdItem(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs);
                                                }
                                            }
                                            else
                                            {

                                                // Non-shading patterns are recorded as plain items,
                                                // so the wipeout pass leaves the tracked fill color
                                                // unchanged for them.
                                                this.AddCmdItem(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs);
                                            }

                                        }
                                        else
                                        {

                                            // Non-pattern fill spaces use the same
                                            // trailing-operand read as the stroke case, including
                                            // the clamp at index 0.
                                            int iCompCount = fillCS.ComponentCount;
                                            float[] value = new float[iCompCount];
                                            for (int i = iCompCount; i > 0; i--)
                                            {
                                                int a = iCurrNum - i;
                                                if (a < 0) a = 0;
                                                value[iCompCount - i] = oArgs[a].ToFloat();
                                            }

                                            BBColor fillColor = fillCS.ParseColor(value);

                                            this.AddCmdItemColor(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs, fillColor);
                                        }

                                    }
                                    break;
                                case CmdNameHelper.G:

                                    // Gray, RGB and CMYK operators also switch the current space
                                    // to the matching device space. Later SC/sc therefore read 1,
                                    // 3 or 4 components.
                                    this._SetStrokeColor = true;
                                    gs.CurrentStrokeColorSpace = factoryCs.CreateDeviceGray();
                                    this.AddCmdItemColor(CmdNameHelper.G, iCurrNum, 1, oArgs, gs.CurrentStrokeColorSpace.ParseColor(new float[] { oArgs[iCurrNum - 1].ToFloat() }));
                                    break;

                                case CmdNameHelper.g:
                                    this._SetFillColor = true;
                                    gs.CurrentFillColorSpace = factoryCs.CreateDeviceGray();
                                    this.AddCmdItemColor(CmdNameHelper.g, iCurrNum, 1, oArgs, gs.CurrentFillColorSpace.ParseColor(new float[] { oArgs[iCurrNum - 1].ToFloat() }));
                                    break;
                                case CmdNameHelper.RG:
                                    this._SetStrokeColor = true;
                                    gs.CurrentStrokeColorSpace = factoryCs.CreateDeviceRGB();
                                    // RG takes the last three collected operands in order. For 0
                                    // 0.5 1 RG they are oArgs[0..2].
                                    this.AddCmdItemColor(CmdNameHelper.RG, iCurrNum, 3, oArgs, gs.CurrentStrokeColorSpace.ParseColor(new float[] { oArgs[iCurrNum - 3].ToFloat(), oArgs[iCurrNum - 2].ToFloat(), oArgs[iCurrNum - 1].ToFloat() }));
                                    break;
                                case CmdNameHelper.rg:
                                    this._SetFillColor = true;
                                    gs.CurrentFillColorSpace = factoryCs.CreateDeviceRGB();
                                    this.AddCmdItemColor(CmdNameHelper.rg, iCurrNum, 3, oArgs, gs.CurrentFillColorSpace.ParseColor(new float[] { oArgs[iCurrNum - 3].ToFloat(), oArgs[iCurrNum - 2].ToFloat(), oArgs[iCurrNum - 1].ToFloat() }));
                                    break;
                                case CmdNameHelper.K:
                                    this._SetStrokeColor = true;
                                    gs.CurrentStrokeColorSpace = factoryCs.CreateDeviceCMYK();
                                    // K and k take the last four operands as C, M, Y and K.
                                    this.AddCmdItemColor(CmdNameHelper.K, iCurrNum, 4, oArgs, gs.CurrentStrokeColorSpace.ParseColor(new float[] { oArgs[iCurrNum - 4].ToFloat(), oArgs[iCurrNum - 3].ToFloat(), oArgs[iCurrNum - 2].ToFloat(), oArgs[iCurrNum - 1].ToFloat() }));
                                    break;
                                case CmdNameHelper.k:
                                    this._SetFillColor = true;
                                    gs.CurrentFillColorSpace = factoryCs.CreateDeviceCMYK();
                                    this.AddCmdItemColor(CmdNameHelper.k, iCurrNum, 4, oArgs, gs.CurrentFillColorSpace.ParseColor(new float[] { oArgs[iCurrNum - 4].ToFloat(), oArgs[iCurrNum - 3].ToFloat(), oArgs[iCurrNum - 2].ToFloat(), oArgs[iCurrNum - 1].ToFloat() }));
                                    break;

                                case CmdNameHelper.sh:
                                    {
                                        // sh counts as a fill change for the color flags.
                                        this._SetFillColor = true;
                                        gs.GSCloneType = GSCloneEnum.Full;

                                        int myindex = 0;
                                        // sh takes a single operand, the shading resource name.
                                        PDFName oName = PDFName.ParseData(oArgs[iCurrNum - 1], ref myindex);

                                        // A temporary pattern is built from the named shading,
                                        // seeded with the current stroke and fill spaces, only to
                                        // extract its colors for the recorded item.
                                        CSPattern oPattern = new CSPattern(this.m_oDoc, this.m_oDocObject, null);
                                        if (oPattern != null)
                                        {
                                            oPattern.SetPatternColors(gs.CurrentStrokeColorSpace, gs.CurrentFillColorSpace);
                                            oPattern.SetShading(this.m_oDocObject, oName);
                                            oPattern.Build();
                                        }

                                        if (oPattern.Pattern is PatternShading)
                                        {
                                            List<BBColor> colors = (oPattern.Pattern as PatternShading).GetColors();
                                            // As in the pattern case, at least two colors give a
                                            // shading color item; fewer give a plain item.
                                            if (colors != null && colors.Count > 1)
                                                this.AddCmdItemShadingColor(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs, colors[0], colors[1], oPattern);
                                            else
                                                this.AddCmdItem(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs);
                                        }
                                        else
                                        {
                                            this.AddCmdItem(oBuff.ToIntBin4(), iCurrNum, iCurrNum, oArgs);
                                        }
                                    }
                                    break;
                                case CmdNameHelper.BI:
                                    {
                                        // The inline image data is read from the content stream
                                        // here. Its item gets an identity matrix and is added to
                                        // the list directly.
                                        ParseCommandItemInLine dpit = new ParseCommandItemInLine(this.m_oContentStream.GetInlineImage(), BBMatrix.Identity, null);
                                        this.m_oParseCmdItemList.Add(dpit);
                                    }
                                    break;
                                case CmdNameHelper.Do:
                                    {
                                        PDFName oName = new PDFName(oArgs[iCurrNum - 1].ToString(), true);
                                        // Looks up the name in this object's XObject resources.
                                        // Results that are not streams are only reported, and no
                                        // item is recorded.
                                        PDFObject oRes = this.m_oDocObject.GetResource("XObject", oName.Value);

                                        if (oRes is PDFStream)
                                        {
                                            PDFStream oXObject = oRes as PDFStream;

                                            string subType = ((PDFName)oXObject["Subtype"]).Value;

                                            switch (subType)
                                            {
                                                //Image Pass thru
                                                case "Image":
                                                    // Image XObjects are recorded unchanged.
                                                    this.AddCmdItem(CmdNameHelper.Do, iCurrNum, 1, oArgs);
                                                    break;
                                                case "Form": //Form Cleanse - Ref to self, or loop
                                                    // A form already on the current ancestor chain is
                                                    // skipped with a debug message. No item is recorded
                                                    // for it, so no recursion happens.
                                                    if (this.m_oParentFormPtrs.Contains(oXObject.PDFXRefPtr)) //Object reference look for next form
                                                    {
                                                        PDFUtil.Report.Debug("PDFContentCleanseGSBlends.ParseCleanseData", "XObject reference loop found");
                                                        break;
                                                    }

                                                    //Push Gs Stack
                                                    oGSStack.Push(gs);
                                                    oXObject.TrimToLength(this.m_oDoc); //Inconsistent Length length of extract stream from the next object. Reset the Length
                                                    // Wraps the form stream so it can be parsed with
                                                    // this document object as its parent.
                                                    FormObject oFormObject = new FormObject(m_oDocObject, oXObject);
                                                    PDFContentCleanseGSBlends oSubForm = this.GetFormCleanse(oFormObject) as PDFContentCleanseGSBlends;
                                                    if (oSubForm != null)
                                                    {
                                                        // The sub-form starts with the caller's color-set
                                                        // flags rather than clear ones.
                                                        oSubForm._SetFillColor = this._SetFillColor;
                                                        oSubForm._SetStrokeColor = this._SetStrokeColor;
                                                        // Keeps the sub-form cleanser so its own results
                                                        // stay reachable from this instance.
                                                        m_oPDFContentCleanseSubForms.Add(oSubForm);
                                                        // The sub-form is parsed now, recursively. Its
                                                        // reload request is OR-ed in, so any one sub-form
                                                        // needing a reload marks the whole page.
                                                        this.m_bRequiresPageReload |= oSubForm.RunProcessBegin(BBMatrix.Identity, false);
                                                    }
                                                    // The Do is recorded as a form item holding the name
                                                    // operand and the sub-form cleanser, which is null
                                                    // if the cast above failed.
                                                    ParseCommandItemFormObject cfor = new ParseCommandItemFormObject(oArgs[iCurrNum - 1], BBMatrix.Identity, oSubForm, false);

                                                    this.m_oParseCmdItemList.Add(cfor);

                                                    //Pop 
                                                    if (oGSStack.Count > 0) gs = oGSStack.Pop();
                                                    break;
                                                default:
                                                    // Other XObject subtypes are only reported; no item
                                                    // is recorded for them.
                                                    PDFUtil.Report.Msg("XObject//Found", String.Format("Found : {0}", subType));
                                                    break;
                                            }



                                        }
                                        else
                                        {
                                            PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                        }

                                    }
                                    break;


                                //// MARKED CONTENT POINT COMMANDS ////
                                case CmdNameHelper.MP: //Mark Point

                                    // MP and BMC take a tag; DP and BDC take a tag plus
                                    // properties; EMC takes none.
                                    this.AddCmdItem(CmdNameHelper.MP, iCurrNum, 1, oArgs); 
                                    break;
                                case CmdNameHelper.DP: //Define Point

                                    this.AddCmdItem(CmdNameHelper.DP, iCurrNum, 2, oArgs); 
                                    break;
                                case CmdNameHelper.BMC: //Marked Begin Content
                                    this.AddCmdItem(CmdNameHelper.BMC, iCurrNum, 1, oArgs);
                                    break;
                                case CmdNameHelper.BDC: //Marked Begin Content with properties
                                    this.AddCmdItem(CmdNameHelper.BDC, iCurrNum, 2, oArgs);
                                    break;
                                case CmdNameHelper.EMC: //Marked Content End
                                    this.AddCmdItem(CmdNameHelper.EMC);
                                    break;

                                //// SUPPRESSED COMMANDS ////
                                case CmdNameHelper.BX: // Compat Begin
                                    // BX and EX are recorded as they are, with no operands.
                                    this.AddCmdItem(CmdNameHelper.BX);
                                    break;
                                case CmdNameHelper.EX: // Compat End
                                    this.AddCmdItem(CmdNameHelper.EX);
                                    break;

                                // other

                                default:

                                    // An unrecognized short token becomes an operand, and the loop
                                    // continues without resetting iCurrNum. Short numbers such as
                                    // 12 or names such as /F1 collect here.
                                    oArgs[iCurrNum++] = oBuff;
                                    continue;


                            }

                            // After a recognized operator, the operand count is cleared and the
                            // operator count used for progress is advanced.
                            iCurrNum = 0;
                            iCmdCount++;
                            continue;

                        }
                        catch (Exception ex)
                        {
                            // Any error while handling an operator is reported and parsing stops
                            // with false. The finally block still releases the stream and the
                            // parent pointer.
                            PDFUtil.Report.Err(ex);
                            return false;
                        }
                    }

                    // Tokens longer than three bytes are always stored as operands.
                    oArgs[iCurrNum++] = oBuff;

                }
            }
            finally
            {
                // Stores how many q saves were still open when the stream ended.
                if (oGSStack != null) this.m_iStackCount = oGSStack.Count; //Stack needs to clear
                this.m_oContentStream.DataStreamRelease();
                oArgs = null;
                gs = null;
                oGSStack = null;
                // Removes this object's pointer, so sibling forms that draw the same object are
                // not mistaken for loops.
                this.m_oParentFormPtrs.Remove(this.m_oDocObject.PDFXRefPtr);

                PDFUtil.Report.TimerEnd("Cleanse.ParseData");
            }
            return true;
        }



        /// <summary>
        /// Cleanse the brush effects and redo the BlendMode
        /// Force Set ExGSState (Remove GS_xxx states)
        /// </summary>
        protected internal override bool CleanseData()
        {
            //
            // Correct GS for new context
            //
            bool cleansed = this.CleanseDataGSCorrection();

            // If there are no commands don't insert them
            if (this.m_oParseCmdItemList.Count == 0)
                return cleansed;

            // Prefix commands are collected into one insert item that takes the place of the first
            // recorded command, so the stream begins with q and gs.
            List<ParseCommandItem> cmds = new List<ParseCommandItem>();
            ParseCommandItemInsertCmds insert = new ParseCommandItemInsertCmds(cmds);

            // A fresh resource name with prefix BBGS is generated for each call, so the blend
            // state does not reuse an existing ExtGState name.
            PDFName extGSName = new PDFName(this.m_oPage.GenerateUniqueResourceName("ExtGState", "BBGS"), false);
            PDFExtendedGraphicsState extGS = this.m_oPage.GetExtendedGraphicsState(extGSName.Value);
            // The generated state carries the clamped opacities and the requested blend mode.
            extGS.BlendMode = this._BlendMode;
            extGS.AlphaFill = this._FillOpacity;
            extGS.AlphaStroke = this._StrokeOpacity;


            // The order is q, then gs, then the original first command. The blend applies inside
            // the q that the Q appended at the end closes.
            cmds.Add(new ParseCommandItem(CmdNameHelper.q));
            cmds.Add(new ParseCommandItem(CmdNameHelper.gs, extGSName.ToPDFString()));
            cmds.Add(this.m_oParseCmdItemList[0]);
            this.m_oParseCmdItemList[0] = insert;


            if (this._RespectWipeouts)
            {
                // Counted before the loop; replacements below are done in place, so the count and
                // indexes stay valid.
                int icount = this.m_oParseCmdItemList.Count;
                ParseCommandItem cmdItem;

                ParseCommandItemColor colorItem;
                // Colors start as black, matching the PDF initial state.
                GSColorData currentColorData = new GSColorData();
                Stack<GSColorData> colorDataStack = new Stack<GSColorData>(32);

                for (int i = 0; i < icount; i++)
                {
                    // Progress is reported every 100 items as the fraction done, e.g. item 200 of
                    // 800 gives 0.25. A cancel returns false before the closing Q is appended.
                    if (i % 100 == 0) this.m_oDoc.Documents.DoProgressDoc(this.m_oDoc, (float)i / icount, this.m_iProgressID);
                    if (this.m_bCancelParseUser) return false;

                    cmdItem = this.m_oParseCmdItemList[i];

                    // Droppable items are ignored by the wipeout pass.
                    if (cmdItem.Droppable == false)
                    {
                        switch (cmdItem.Command)
                        {
                            case CmdNameHelper.G:
                            case CmdNameHelper.K:
                            case CmdNameHelper.RG:
                            case CmdNameHelper.SCN:
                            case CmdNameHelper.SC_asterisk:
                                // Only color items carry a Color. Stroke operators recorded as
                                // plain items fail this cast and leave the tracked stroke color
                                // unchanged.
                                if ((colorItem = cmdItem as ParseCommandItemColor) != null)
                                    currentColorData.StrokeColor = colorItem.Color;
                                break;
                            case CmdNameHelper.g:
                            case CmdNameHelper.k:
                            case CmdNameHelper.rg:
                            case CmdNameHelper.scn:
                            case CmdNameHelper.sc_Small:
                                // Fill operators are handled the same way; pattern and shading
                                // items without a color keep the previous fill color.
                                if ((colorItem = cmdItem as ParseCommandItemColor) != null)
                                    currentColorData.FillColor = colorItem.Color;
                                break;
                            case CmdNameHelper.F:
                            case CmdNameHelper.f:
                            case CmdNameHelper.fStar:
                                // A fill painted while both colors are white is bracketed by a gs
                                // to an opaque Normal state and a gs back to the blended state, so
                                // the white area still covers what lies beneath.
                                if (currentColorData.IsWipeout)
                                {
                                    List<ParseCommandItem> wipeoutCmds = new List<ParseCommandItem>();
                                    ParseCommandItemInsertCmds wipinsert = new ParseCommandItemInsertCmds(wipeoutCmds);
                                    // Each wipeout fill gets its own newly named ExtGState.
                                    PDFName extWipGSName = new PDFName(this.m_oPage.GenerateUniqueResourceName("ExtGState", "BBGS"), false);
                                    PDFExtendedGraphicsState extWipGS = this.m_oPage.GetExtendedGraphicsState(extWipGSName.Value);
                                    extWipGS.BlendMode = BlendModeEnum.Normal;
                                    extWipGS.AlphaFill = 1f;
                                    extWipGS.AlphaStroke = 1f;

                                    wipeoutCmds.Add(new ParseCommandItem(CmdNameHelper.gs, extWipGSName.ToPDFString()));
                                    // The original fill item is moved inside the insert, between
                                    // the two gs commands.
                                    wipeoutCmds.Add(m_oParseCmdItemList[i]);
                                    wipeoutCmds.Add(new ParseCommandItem(CmdNameHelper.gs, extGSName.ToPDFString()));

                                    // The fill is replaced by the insert that contains it, which
                                    // keeps the list length unchanged.
                                    this.m_oParseCmdItemList[i] = wipinsert;

                                }
                                break;
                            case CmdNameHelper.q:
                                // A clone is pushed so that color changes after q do not alter the
                                // saved colors.
                                colorDataStack.Push(currentColorData.Clone());
                                break;
                            case CmdNameHelper.Q:
                                // An unmatched Q leaves the tracked colors as they are.
                                if (colorDataStack.Count > 0)
                                {
                                    currentColorData = colorDataStack.Pop();
                                }
                                break;
                        }
                    }
                }
            }

            // This closing Q pairs with the q inserted at the front and restores the state that
            // was current before the blended content.
            this.m_oParseCmdItemList.Add(new ParseCommandItem(CmdNameHelper.Q));


            // Once commands are inserted the method returns true, whatever the correction pass
            // reported. Only an empty command list returns that pass's result.
            return true;

        }
        #endregion Methods
    }
}
