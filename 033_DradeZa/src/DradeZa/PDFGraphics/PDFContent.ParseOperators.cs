/*
 * Turns a PDF content stream into a list of GCommand drawing commands. Parse pulls tokens from
 * GetToken and collects operands in a fixed 64-slot array through AppendOperand. When a token of
 * one to three bytes matches a packed ContentOperator value, Parse reads that operator's operands
 * from the end of the array and then clears them. Each operator updates the graphics-state
 * builder, the path builder or the tracked matrix, and appends commands to m_oCommandList. q and Q
 * push and pop three parallel stacks: the state, a copy of the matrix, and the command-list
 * position. Marked content keeps its own stack of optional content groups. Form XObjects are
 * parsed into child PDFContent objects, and a per-thread set stops a form from re-entering itself.
 */
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Utilities.Redline;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// PDF content class for dealing with parsing the PDF Contents.
    /// </summary>
    internal partial class PDFContent : APDFContent, IDisposable
    {
        /// <summary>
        /// Content stream operators, packed big-endian from their ASCII bytes.
        /// </summary>
        private enum ContentOperator
        {
            /// <summary>
            /// Single-character operators use their ASCII code directly, so the double and single
            /// quote operators are 34 and 39 and B is 66.
            /// </summary>
            DoubleQuote = 34,
            Quote = 39,
            B = 66,
            F = 70,
            G = 71,
            J = 74,
            K = 75,
            M = 77,
            Q = 81,
            S = 83,
            W = 87,
            b = 98,
            c = 99,
            d = 100,
            f = 102,
            g = 103,
            h = 104,
            i = 105,
            j = 106,
            k = 107,
            l = 108,
            m = 109,
            n = 110,
            q = 113,
            s = 115,
            v = 118,
            w = 119,
            y = 121,
            /// <summary>
            /// Two-character operators pack as first byte times 256 plus second byte, so BT is
            /// 66*256+84 = 16980. A trailing * (42) gives the names ending in an underscore: B* is
            /// 66*256+42 = 16938, and T*, W*, b* and f* follow the same pattern.
            /// </summary>
            B_ = 16938,
            BI = 16969,
            BT = 16980,
            BX = 16984,
            CS = 17235,
            DP = 17488,
            Do = 17519,
            ET = 17748,
            EX = 17752,
            MP = 19792,
            RG = 21063,
            SC = 21315,
            T_ = 21546,
            TD = 21572,
            TJ = 21578,
            TL = 21580,
            Tc = 21603,
            Td = 21604,
            Tf = 21606,
            Tj = 21610,
            Tm = 21613,
            Tr = 21618,
            Ts = 21619,
            Tw = 21623,
            Tz = 21626,
            W_ = 22314,
            b_ = 25130,
            cm = 25453,
            cs = 25459,
            d0 = 25648,
            d1 = 25649,
            f_ = 26154,
            gs = 26483,
            re = 29285,
            rg = 29287,
            ri = 29289,
            sc = 29539,
            sh = 29544,
            /// <summary>
            /// Three-character operators pack their bytes the same way, so BDC is 66*65536 + 68*256
            /// + 67 = 4342851.
            /// </summary>
            BDC = 4342851,
            BMC = 4345155,
            EMC = 4541763,
            SCN = 5456718,
            scn = 7562094
        }

        /// <summary>
        /// Form XObject streams currently being parsed on this thread.
        /// </summary>
        [ThreadStatic]
        private static HashSet<PDFStream> s_activeForms;

        /// <summary>
        /// Appends an operand, discarding the oldest one when the array is full.
        /// </summary>
        private static int AppendOperand(PDFBlock[] operands, int count, PDFBlock data)
        {
            // When the array is full, every element shifts one slot toward the front and
            // operands[0] is lost. The new operand then goes into the last slot, so only the most
            // recent operands.Length operands survive and count never exceeds the length. With 64
            // slots and count 64, elements 1..63 move to 0..62, count becomes 63, data lands in
            // slot 63, and 64 is returned. Operators read from the end, so losing the oldest
            // operands does not change what they see.
            if (count >= operands.Length)
            {
                Array.Copy(operands, 1, operands, 0, operands.Length - 1);
                count = operands.Length - 1;
            }
            operands[count++] = data;
            return count;
        }

        /// <summary>
        /// Parses a PDF Stream.
        /// </summary>
        /// <param name="totalBytes">Total Size of the data located in the stream (to calculate % complete).  If left unknown, enter any number.</param>
        /// <returns>Number of processed operators, or -1 when parsing was cancelled.</returns>
        private int Parse(int totalBytes, ColorSpace.AColorSpace strokeColorSpace, ColorSpace.AColorSpace fillColorSpace, float[] ctm, bool isType3Glyph)
        {
            // Cancellation is checked before the stream is loaded, so a cancelled parse returns -1
            // without touching any data. A content object that has no stream, or whose stream
            // fails to load, reports 0 operators instead of an error.
            if (m_bCancelParseUser)
            {
                return -1;
            }

            if (!HasDataStream() || !DataStreamLoad())
            {
                return 0;
            }

            // ret counts the operators handled, and it is the value returned when parsing
            // completes.
            int ret = 0;
            // When the caller passes no colour space, both the stroke and the fill side start as
            // DeviceGray. gs is the mutable state that the operators below change, and it is
            // constructed with the same m_oCommandList that receives this method's commands.
            BuildGraphicsStates gs = new BuildGraphicsStates(m_oCommandList, strokeColorSpace != null ? strokeColorSpace : new DeviceGray(8), fillColorSpace != null ? fillColorSpace : new DeviceGray(8));
            // stk, dz and stkCommandList act as one save stack split by field. Each q pushes the
            // state, a copy of ctm and the current command count, and each Q pops all three
            // together. The capacities given here are only starting sizes.
            Stack<BuildGraphicsStates> stk = new Stack<BuildGraphicsStates>(32);
            // Holds one entry for each open BMC or BDC, with null for marked content that is not
            // an optional content group. This lets EMC tell whether it must emit PopOCState.
            Stack<IOCGroup> ocStack = new Stack<IOCGroup>();

            // Collects segments from m, l, c, v, y, h and re until a painting operator, n, or a
            // clip test reads or ends the path.
            PDFPathBuilder pb = new PDFPathBuilder();
            Stack<float[]> dz = new Stack<float[]>(64);
            Stack<int> stkCommandList = new Stack<int>(64);

            // A counter rather than a flag: BT increments it and ET decrements it, and only a
            // value above zero counts as inside a text object. An ET without a matching BT drives
            // it below zero, which then reads as outside.
            int isInTextObject = 0;
            // The number of operands collected since the last operator, always between 0 and
            // param.Length because only AppendOperand and the reset after each operator change it.
            int paramCount = 0;
            PDFBlock[] param = BuildBlockDataArray(64);

            // This second cancel check comes after the stream has been loaded but before the
            // try/finally that releases it, so the release has to be done here by hand.
            if (m_bCancelParseUser)
            { // do not repack if parse has canceled
                DataStreamRelease();
                return -1;
            }

            // Set only by d1 inside a Type3 glyph and never cleared during this call. Once set,
            // every colour-setting operator below is ignored.
            bool colorOperatorsLocked = false;
            // Set when W or W* is applied to an empty path. The next n then skips to the matching
            // Q. It is cleared by n with a non-empty path, by Q, and after such a skip.
            bool repackRequired = false;
            try
            {
                // Nothing in this method sets m_bParseComplete to true. The loop relies on that
                // happening outside this method to finish normally.
                this.m_bParseComplete = false;
                // totalBytes only scales the percentage shown, so a made-up total affects progress
                // reporting but not parsing.
                ProgressInitalize(totalBytes);
                ProgressUpdateLoad(true);
                // The loop ends in only three ways: through the m_bParseComplete check, through
                // the cancel break after an operator, or through an exception that reaches the
                // outer catch.
                while (true == true)
                {
                    // Returning from inside the try still runs the finally block, so a completed
                    // parse also releases the stream and resets progress.
                    if (this.m_bParseComplete == true)
                    {
                        return ret;
                    }

                    PDFBlock data;
                    // A null token is skipped and the loop asks for the next one. Nothing else
                    // happens, so completion is seen only through m_bParseComplete.
                    if ((data = GetToken()) != null)
                    {
                        int tokenLength;
                        // A zero-length token is neither an operand nor an operator. It is dropped
                        // without touching param or ret.
                        if ((tokenLength = (data.Count)) != 0)
                        { //Checks to blank Tokens. Help to remove unneeded memory overhead.
                            // Only tokens of one to three bytes can match an operator. Longer
                            // tokens always go to the operand array in the else branch, without
                            // the integer conversion or the switch.
                            if (tokenLength <= (3))
                            { //Checks for 3-letter tokens which are array aligned by Big Endianness
                                // Each operator runs inside this try, so a malformed operator is
                                // reported and parsing goes on with the next token. Too few
                                // operands make an index such as param[paramCount - 6] negative,
                                // which throws. Operands are always read from the end: the last
                                // one is param[paramCount - 1], and extra leading operands are
                                // ignored.
                                try
                                {
                                    // ToIntBin4 turns the token bytes into the integer that is
                                    // matched against the packed ContentOperator values. A short
                                    // token that matches no case falls to default and is kept as
                                    // an operand.
                                    switch ((ContentOperator)data.ToIntBin4())
                                    {
                                        case ContentOperator.w:  //w
                                            // w, J, j and M each read only the last operand, as a
                                            // float or an int. Anything collected before that
                                            // operand is discarded with the reset after the
                                            // switch.
                                            gs.SetLineWidth(param[paramCount - 1].ToFloat());
                                            break;
                                        case ContentOperator.J:  //J
                                            gs.SetLineCap(param[paramCount - 1].ToInt());
                                            break;
                                        case ContentOperator.j:  //j
                                            gs.SetLineJoin(param[paramCount - 1].ToInt());
                                            break;
                                        case ContentOperator.M:  //M
                                            gs.SetMiterLimit(param[paramCount - 1].ToFloat());
                                            break;
                                        case ContentOperator.d:  //d
                                            // The dash array is param[paramCount - 2] and the
                                            // phase is param[paramCount - 1]. GSCloneType is set
                                            // to Full before anything else, so it changes even
                                            // when the solid-line shortcut below is taken.
                                            gs.GSCloneType = GSCloneEnum.Full;
                                            var _seg = new PDFArray(param[paramCount - 2]);
                                            int len = _seg.Length;

                                            // A two-entry array whose second entry is below
                                            // 0.0001, such as [4 0], counts as a solid line. An
                                            // empty dash array with phase 0 is emitted, and
                                            // SetDashed is not called.
                                            if (len == 2 && (_seg[1] as PDFNumber).ValueFloat < 0.0001F)
                                            {
                                                m_oCommandList.Add(new GCommand(GCommandEnum.SetDashStyle, new PDFArray(), 0f));
                                                break;
                                            }
                                            // A single entry stands for equal dash and gap
                                            // lengths, so [3] becomes [3 3] before the checks
                                            // below.
                                            if (len == 1)
                                            {
                                                _seg.Add(_seg[0]);
                                            }

                                            // An empty array [] gives SetDashed(false), but the
                                            // code still goes on to emit SetDashStyle with the
                                            // empty array and the given phase.
                                            gs.SetDashed(_seg.Length != 0);
                                            // Entries below 0.0001, including zero and negative
                                            // values, are raised to 0.0001 so that no dash or gap
                                            // is zero long. For example, [0 2] becomes [0.0001 2].
                                            for (int j = 0; j < _seg.Length; j++)
                                            {
                                                if ((_seg[j] as PDFNumber).ValueFloat < 0.0001F)
                                                {
                                                    (_seg[j] as PDFNumber).ValueFloat = 0.0001F;
                                                }
                                            }

                                            // The phase is read only after the array has been
                                            // normalised, and it goes into the same SetDashStyle
                                            // command.
                                            float _start = param[paramCount - 1].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetDashStyle, _seg, _start));
                                            break;
                                        case ContentOperator.gs:  //gs
                                            // The operand is parsed as a name and looked up in the
                                            // ExtGState resources. It is then resolved to a
                                            // dictionary, whose entries are applied one at a time
                                            // in the order GetKeys returns them.
                                            int julianDay = 0;
                                            PDFName pfd = PDFName.ParseData(param[paramCount - 1], ref julianDay);

                                            PDFDictionary m = m_oDoc.ResolveObject(m_oDocObject.GetResource("ExtGState", pfd.Value)) as PDFDictionary;
                                            var keys = m.GetKeys();
                                            foreach (var n in keys)
                                            {
                                                var obj = m[n];
                                                // Null entries are skipped. Each recognised key
                                                // changes gs or emits a command, and keys with no
                                                // case here have no effect.
                                                if (obj != null)
                                                {
                                                    switch (n)
                                                    {
                                                        // Here continue moves on to the next key, which has
                                                        // the same effect as break.
                                                        case "Type":
                                                            continue;
                                                        // LW, LC, LJ and ML use the same setters as the w,
                                                        // J, j and M operators, so a value set through an
                                                        // ExtGState and one set by the operator end up in
                                                        // the same place.
                                                        case "LW":
                                                            gs.SetLineWidth((obj as PDFNumber).ValueFloat);//bug #15842, bug #16202
                                                            break;
                                                        case "LC":
                                                            gs.SetLineCap((obj as PDFNumber).ValueInt);
                                                            break;
                                                        case "LJ":
                                                            gs.SetLineJoin((obj as PDFNumber).ValueInt);
                                                            break;
                                                        case "ML":
                                                            gs.SetMiterLimit((obj as PDFNumber).ValueFloat);
                                                            break;
                                                        case "D":
                                                            // The D entry is laid out as [dashArray phase], so
                                                            // element 0 is the array and element 1 is the phase.
                                                            // Unlike the d operator, this path has no solid-line
                                                            // shortcut and does not call SetDashed. The
                                                            // single-entry duplication and the 0.0001 floor work
                                                            // the same way.
                                                            gs.GSCloneType = GSCloneEnum.Full;
                                                            var _set = obj as PDFArray;
                                                            PDFArray _val = _set[0] as PDFArray;

                                                            if (_val.Length == 1)
                                                            {
                                                                _val.Add(_val[0]);
                                                            }

                                                            for (int j = 0; j < _val.Length; j++)
                                                            {
                                                                PDFNumber _num = _val[j] as PDFNumber;
                                                                if (_num.ValueFloat < 0.0001f)
                                                                {
                                                                    _num.ValueFloat = 0.0001f;
                                                                }
                                                            }

                                                            var _initPhase = (_set[1] as PDFNumber).ValueFloat;
                                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetDashStyle, _val, _initPhase));
                                                            break;
                                                        // RI, OP, op and OPM are accepted but produce no
                                                        // command and leave gs unchanged.
                                                        case "RI":
                                                            break;
                                                        case "OP":
                                                            break;
                                                        case "op":
                                                            break;
                                                        case "OPM":
                                                            break;
                                                        case "Font":
                                                            // A Font entry is only logged, and GSCloneType is
                                                            // raised. The font itself is not applied here.
                                                            gs.GSCloneType = GSCloneEnum.Full;
                                                            PDFUtil.Report.MsgSilent("Reactor\\GraphicsState", "Found Font Entry");
                                                            break;
                                                        case "BM":
                                                            gs.GSCloneType = GSCloneEnum.Full;
                                                            // The BM value is resolved again from the dictionary
                                                            // rather than taken from obj. A value that does not
                                                            // resolve to a name emits nothing.
                                                            PDFName _pdfName = m_oDoc.ResolveObject(m["BM"]) as PDFName;
                                                            string bM = _pdfName != null ? _pdfName.Value : null;
                                                            if (bM != null)
                                                            {
                                                                // Any mode other than Normal or Compatible enables
                                                                // blending on the attached page. Because the |= adds
                                                                // the result of m_oPage != null, m_bUsesBlending is
                                                                // raised only when a page is attached.
                                                                if (!bM.Equals("Normal") && !bM.Equals("Compatible"))
                                                                {
                                                                    m_bUsesBlending |= m_oPage != null;
                                                                    if (m_oPage != null)
                                                                    {
                                                                        m_oPage.EnableBlending = true;
                                                                    }
                                                                }
                                                                // Enum.Parse needs the name to match a BlendModeEnum
                                                                // member exactly. An unknown name throws, the
                                                                // per-operator catch reports it, and the keys after
                                                                // BM in this dictionary are then not applied.
                                                                m_oCommandList.Add(new GCommand(GCommandEnum.BlendMode, Enum.Parse(typeof(BlendModeEnum), bM)));
                                                            }
                                                            break;
                                                        case "SMask":
                                                            gs.GSCloneType = GSCloneEnum.Full;
                                                            // A name of None clears the soft mask, and any other
                                                            // name is only logged. A dictionary goes into
                                                            // SetSMaskGS unchanged and sets m_bUsesBlending even
                                                            // when no page is attached. Any other resolved type
                                                            // emits nothing. The break for a name exits the
                                                            // switch exactly as reaching the final break does.
                                                            PDFObject pdfObject = m_oDoc.ResolveObject(m["SMask"]);
                                                            {
                                                                if (pdfObject is PDFName)
                                                                {
                                                                    if ((pdfObject as PDFName).Value.Equals("None"))
                                                                    {
                                                                        m_oCommandList.Add(new GCommand(GCommandEnum.ClearSMaskGS));
                                                                    }
                                                                    else
                                                                    {
                                                                        PDFUtil.Report.MsgSilent("GS", "SMask : " + pdfObject);
                                                                    }
                                                                    break;
                                                                }
                                                                else if (pdfObject is PDFDictionary)
                                                                {
                                                                    m_oCommandList.Add(new GCommand(GCommandEnum.SetSMaskGS, pdfObject));
                                                                    m_bUsesBlending = true;
                                                                    if (null != m_oPage)
                                                                    {
                                                                        m_oPage.EnableBlending = true;
                                                                        m_oPage.HasGSSMask = true;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        case "CA":  //bug #20481
                                                            gs.GSCloneType = GSCloneEnum.Full;
                                                            // The alpha value moves from the 0..1 range to
                                                            // 0..255 by truncation, so 0.5 gives 127 (from
                                                            // 127.5) and 1 gives 255. Transparency is flagged
                                                            // only for values other than exactly 1 and only when
                                                            // a page is attached, but the command is emitted in
                                                            // every case.
                                                            float sCA = (obj as PDFNumber).ValueFloat;
                                                            if (sCA != 1.0f && m_oPage != null)
                                                            {
                                                                m_bHasTransparency = m_oPage.HasTransparency = true;
                                                            }
                                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetStrokeAlpha, (int)(sCA * 255f)));
                                                            break;
                                                        case "ca":  //bug #20481
                                                            // Uses the same conversion and the same transparency
                                                            // rule as CA, but applies them to non-stroking
                                                            // alpha.
                                                            gs.GSCloneType = GSCloneEnum.Full;
                                                            float nsCA = (obj as PDFNumber).ValueFloat;
                                                            if (nsCA != 1.0f && m_oPage != null)
                                                            {
                                                                m_bHasTransparency = m_oPage.HasTransparency = true;
                                                            }
                                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetNonStrokeAlpha, (int)(nsCA * 255f)));
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                        case ContentOperator.q:  //q
                                            // The pushed object becomes the saved state, and
                                            // parsing continues on its clone, so nothing changed
                                            // before the matching Q reaches the saved copy. ctm is
                                            // saved as a copy so the pushed matrix keeps its value
                                            // at q. The command count marks where this group's
                                            // commands start.
                                            stk.Push(gs);
                                            gs = gs.Clone();
                                            dz.Push((float[])(ctm.Clone()));
                                            stkCommandList.Push(m_oCommandList.Count);

                                            break;
                                        case ContentOperator.Q:  //Q
                                            // An unmatched Q, with nothing saved, is ignored.
                                            // Otherwise ctm returns to its value at q.
                                            // TryCollapseGraphicsState receives the still-current
                                            // inner state, whether a text object is open, and the
                                            // command count recorded at q. EmitRestore is called
                                            // only when that returns false, so exactly one of the
                                            // two handles the restore before the saved state
                                            // becomes current again.
                                            if (stk.Count > (0))
                                            {
                                                ctm = dz.Pop();
                                                if (!TryCollapseGraphicsState(gs, (isInTextObject > 0), stkCommandList.Pop()))
                                                {
                                                    gs.EmitRestore(isInTextObject > 0);
                                                }

                                                gs = stk.Pop();
                                                // Once its q group is closed, a clip that was
                                                // deferred on an empty path no longer triggers the
                                                // skip at n.
                                                repackRequired = false; //we don't need to go backwards anymore
                                            }
                                            break;
                                        case ContentOperator.cm:  //cm
                                            // The six operands a b c d e f form msi. The tracked
                                            // ctm is combined with msi through MatrixMultiply and
                                            // is used later for image bounds and nested forms. The
                                            // SetCTM command, however, carries only msi and not
                                            // the combined matrix.
                                            gs.GSCloneType = GSCloneEnum.Matrix;

                                            float[] msi = new float[]
                                            {
                                                param[paramCount - 6].ToFloat(), param[paramCount - 5].ToFloat(), param[paramCount - 4].ToFloat(),
                                                param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat()
                                            };

                                            ctm = GraphicUtil.MatrixMultiply(ctm, msi);
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetCTM, msi, false));
                                            break;
                                        case ContentOperator.m:  //m
                                            // m and l read the last two operands as x and y.
                                            pb.MoveTo(param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat());
                                            break;
                                        case ContentOperator.l:  //l
                                            pb.LineTo(param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat());
                                            break;
                                        // Ignore the variable names: the call receives the six
                                        // operands in the order they appear in the stream, first
                                        // to last.
                                        case ContentOperator.c:  //c
                                            float x3 = param[paramCount - 1].ToFloat();
                                            float x2 = param[paramCount - 2].ToFloat();
                                            float x1 = param[paramCount - 3].ToFloat();
                                            float y3 = param[paramCount - 4].ToFloat();
                                            float y2 = param[paramCount - 5].ToFloat();
                                            float y1 = param[paramCount - 6].ToFloat();
                                            pb.CurveTo(y1, y2, y3, x1, x2, x3);

                                            break;
                                        case ContentOperator.v:  //v
                                            // v also passes its four operands to the path builder
                                            // in stream order, first to last.
                                            float __x4 = param[paramCount - 1].ToFloat();
                                            float __x3 = param[paramCount - 2].ToFloat();
                                            float __y4 = param[paramCount - 3].ToFloat();
                                            float __y3 = param[paramCount - 4].ToFloat();
                                            pb.CurveToV(__y3, __y4, __x3, __x4);

                                            break;
                                        case ContentOperator.y:  //y
                                            // y likewise passes its four operands in stream order.
                                            // Only the CurveTo variant used differs from v.
                                            float _x4 = param[paramCount - 1].ToFloat();
                                            float _x3 = param[paramCount - 2].ToFloat();
                                            float _y4 = param[paramCount - 3].ToFloat();
                                            float _y3 = param[paramCount - 4].ToFloat();
                                            pb.CurveToY(_y3, _y4, _x3, _x4);

                                            break;
                                        case ContentOperator.h:  //h
                                            // h closes the current subpath in the builder and
                                            // emits nothing by itself.
                                            pb.ClosePath();
                                            break;
                                        case ContentOperator.re:  //re
                                            // re passes x, y, width and height in stream order.
                                            pb.AppendRectangle(param[paramCount - 4].ToFloat(), param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat());
                                            break;
                                        case ContentOperator.S:  //S
                                            // The stroke operators S and s pass the stroke colour
                                            // space. Every fill and fill-and-stroke operator below
                                            // passes only the fill colour space. Whatever the path
                                            // builder returns is wrapped in a DrawPath command.
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.StrokePath(gs.CurrentStrokeColorSpace)));
                                            break;
                                        case ContentOperator.s:  //s
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.CloseAndStrokePath(gs.CurrentStrokeColorSpace)));
                                            break;
                                        case ContentOperator.f:  //f
                                        case ContentOperator.F:  //F
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.FillPath(gs.CurrentFillColorSpace)));
                                            break;
                                        case ContentOperator.f_:  //f*
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.FillPathEvenOdd(gs.CurrentFillColorSpace)));
                                            break;
                                        case ContentOperator.B:  //B
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.FillAndStrokePath(gs.CurrentFillColorSpace)));
                                            break;
                                        case ContentOperator.B_:  //B*
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.FillAndStrokePathEvenOdd(gs.CurrentFillColorSpace)));
                                            break;
                                        case ContentOperator.b:  //b
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.CloseFillAndStrokePath(gs.CurrentFillColorSpace)));
                                            break;
                                        case ContentOperator.b_:  //b*
                                            m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.CloseFillAndStrokePathEvenOdd(gs.CurrentFillColorSpace)));
                                            break;
                                        case ContentOperator.n:  //n
                                            // With segments present, the path ended by n is still
                                            // emitted as a DrawPath, and any pending empty clip is
                                            // cancelled. With no segments, EndPath is still called
                                            // so the builder starts clean.
                                            if (pb.GetSegmentCount() > 0)
                                            {
                                                m_oCommandList.Add(new GCommand(GCommandEnum.DrawPath, pb.EndPath()));
                                                repackRequired = false;
                                            }
                                            else
                                            {
                                                pb.EndPath();
                                                // W or W* on an empty path followed by n leaves an
                                                // empty clipping region, so nothing painted before
                                                // the matching Q can show. The tokens up to that Q
                                                // are read and thrown away without emitting commands
                                                // or counting operators.
                                                if (repackRequired)
                                                {
                                                    repackRequired = false;

                                                    // lvl counts the open q groups, starting at 1 for
                                                    // the group the clip belongs to, and only tokens of
                                                    // one to three bytes are examined. After n, the
                                                    // tokens q 1 0 0 RG Q Q move lvl to 2, then 1, then
                                                    // 0, and the final Q is consumed here.
                                                    int lvl = 1;
                                                    while (lvl > 0)
                                                    {
                                                        // Only completion is checked while skipping, not
                                                        // cancellation. If the stream ends before the
                                                        // matching Q, the method returns the count reached
                                                        // so far.
                                                        if (this.m_bParseComplete == true)
                                                        {
                                                            return ret;
                                                        }
                                                        if ((data = GetToken()) != null)
                                                        {
                                                            int skipLength = data.Count;
                                                            if (skipLength != 0 && skipLength <= 3)
                                                            {
                                                                switch ((ContentOperator)data.ToIntBin4())
                                                                {
                                                                    case ContentOperator.Q:  //Q
                                                                        lvl--;
                                                                        break;
                                                                    case ContentOperator.q:  //q
                                                                        lvl++;
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    //bug #20454
                                                    if (stk.Count > 0)
                                                    {
                                                        // The Q that ended the skip was consumed by the
                                                        // loop, so its restore is done here exactly as in
                                                        // the Q case. If the clip was outside any q, nothing
                                                        // is popped and only the skip takes place.
                                                        ctm = dz.Pop();
                                                        if (!TryCollapseGraphicsState(gs, (isInTextObject > 0), stkCommandList.Pop()))
                                                        {
                                                            gs.EmitRestore(isInTextObject > 0);
                                                        }

                                                        gs = stk.Pop();
                                                        repackRequired = false;
                                                    }
                                                }
                                            }
                                            break;
                                        case ContentOperator.W:  //W
                                            gs.GSCloneType = GSCloneEnum.Matrix;
                                            // When the path has segments, W emits ClipZ
                                            // immediately, before the painting operator that
                                            // follows. When the path is empty, it emits nothing
                                            // and sets repackRequired so that the next n skips
                                            // ahead to the matching Q.
                                            repackRequired = (pb.GetSegmentCount() == 0);
                                            if (!repackRequired)
                                            {
                                                m_oCommandList.Add(new GCommand(GCommandEnum.ClipZ));
                                            }
                                            break;
                                        case ContentOperator.W_:  //W*
                                            // W* follows the same rule as W but emits ClipZ_Star
                                            // for the even-odd clip.
                                            gs.GSCloneType = GSCloneEnum.Matrix;
                                            repackRequired = (pb.GetSegmentCount() == 0);
                                            if (!repackRequired)
                                            {
                                                m_oCommandList.Add(new GCommand(GCommandEnum.ClipZ_Star));
                                            }
                                            break;
                                        case ContentOperator.BT:
                                            // BT and ET only bracket the text commands and adjust
                                            // the counter that is passed to the restore logic.
                                            m_oCommandList.Add(new GCommand(GCommandEnum.StartTextClip));
                                            isInTextObject++;//bug #16276
                                            break;
                                        case ContentOperator.ET:
                                            m_oCommandList.Add(new GCommand(GCommandEnum.FinishTextClip));
                                            isInTextObject--;
                                            break;
                                        case ContentOperator.Tc:
                                            // Tc and Tw pass the character and word spacing
                                            // through unchanged. Like most text-state operators,
                                            // they raise GSCloneType to MatrixwText.
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            float tc_ = param[paramCount - 1].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetCharacterSpaceSeparation, tc_));
                                            break;
                                        case ContentOperator.Tw:
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            float tw_ = param[paramCount - 1].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetSpaceCharacterSeparation, tw_));
                                            break;
                                        case ContentOperator.Tz:
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            // Tz is given as a percentage and is emitted as a
                                            // factor, so 100 becomes 1 and 50 becomes 0.5.
                                            float tz = param[paramCount - 1].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetHScaleNormal, tz / 100f));
                                            break;
                                        case ContentOperator.TL:
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            // The leading is negated. TL 12 emits -12, and TD
                                            // below passes its y operand without negation, so 0
                                            // -12 TD also emits -12. Both keep SetTextLeading in
                                            // the same sign convention.
                                            float tL = param[paramCount - 1].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetTextLeading, tL * -1));
                                            break;
                                        case ContentOperator.Tf:
                                            // Tf has its own try, so a bad font operand is
                                            // reported here and the switch still breaks normally,
                                            // which clears the operands. The size is the last
                                            // operand and the name is the one before it. Both
                                            // commands receive the same size and name.
                                            try
                                            {
                                                gs.GSCloneType = GSCloneEnum.MatrixwText;
                                                float tf = param[paramCount - 1].ToFloat();
                                                int juliandate = 0;
                                                PDFName tf_ = PDFName.ParseData(param[paramCount - 2], ref juliandate);

                                                m_oCommandList.Add(new GCommand(GCommandEnum.SetTextFont, tf, tf_.Value));
                                                m_oCommandList.Add(new GCommand(GCommandEnum.AssignSubTextState, tf, tf_.Value));
                                            }
                                            catch (Exception ex)
                                            {
                                                PDFUtil.Report.Err(ex);
                                            }
                                            break;
                                        case ContentOperator.Tr:
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            // Tr reads the render mode as an integer from the last
                                            // operand.
                                            int tr = param[paramCount - 1].ToInt();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetTextRenderMode, tr));
                                            break;
                                        case ContentOperator.Ts:
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            // Ts passes the text rise through as a float.
                                            float ts = param[paramCount - 1].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetTextRise, ts));
                                            break;
                                        case ContentOperator.TD:
                                            // TD sets the leading from ty first and then moves by
                                            // (tx, ty), so the move command follows the leading
                                            // command.
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            float tdOffsetY = param[paramCount - 1].ToFloat();
                                            float tdOffsetX = param[paramCount - 2].ToFloat();

                                            m_oCommandList.Add(new GCommand(GCommandEnum.SetTextLeading, tdOffsetY));
                                            m_oCommandList.Add(new GCommand(GCommandEnum.MoveTextPosition, tdOffsetX, tdOffsetY));
                                            break;
                                        case ContentOperator.Td:
                                            // Td only moves the text position and, unlike TD,
                                            // leaves GSCloneType unchanged.
                                            float tdY = param[paramCount - 1].ToFloat();
                                            float tdX = param[paramCount - 2].ToFloat();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.MoveTextPosition, tdX, tdY));
                                            break;
                                        case ContentOperator.T_:
                                            // T* takes no operands and emits only NextLine.
                                            m_oCommandList.Add(new GCommand(GCommandEnum.NextLine));
                                            break;
                                        case ContentOperator.Tm:
                                            gs.GSCloneType = GSCloneEnum.MatrixwText;
                                            // The six operands form tmpTda. Only the four linear
                                            // entries are cleaned up below; the translation e and
                                            // f is used exactly as given.
                                            float[] tmpTda = new float[]
                                            {
                                                param[paramCount - 6].ToFloat(), param[paramCount - 5].ToFloat(), param[paramCount - 4].ToFloat(),
                                                param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat()
                                            };

                                            float tmpTdaTx = tmpTda[4];
                                            float tmpTdaTy = tmpTda[5];

                                            // Tiny linear entries are snapped to zero, depending
                                            // on whether a or b dominates. If |b| exceeds |a|, the
                                            // matrix counts as mostly rotated, and a and d are
                                            // zeroed when they are below TEXT_MATRIX_EPSILON.
                                            // Otherwise b and c are tested instead. For example,
                                            // [tiny 1 -1 tiny] keeps b and c and drops the tiny a
                                            // and d, which leaves an exact quarter-turn.
                                            float tmpAbsTdaA = Math.Abs(tmpTda[0]);//bug #9754
                                            float tmpAbsTdaB = Math.Abs(tmpTda[1]);

                                            if (tmpAbsTdaA < tmpAbsTdaB)
                                            {
                                                float tmpAbsTdaD = Math.Abs(tmpTda[3]);
                                                if (tmpAbsTdaA < TEXT_MATRIX_EPSILON)
                                                {
                                                    tmpTda[0] = 0.0f;
                                                }
                                                if (tmpAbsTdaD < TEXT_MATRIX_EPSILON)
                                                {
                                                    tmpTda[3] = 0.0f;
                                                }
                                            }
                                            else
                                            {
                                                float tmpAbsTdaC = Math.Abs(tmpTda[2]);

                                                if (tmpAbsTdaB < TEXT_MATRIX_EPSILON)
                                                {
                                                    tmpTda[1] = 0.0f;
                                                }
                                                if (tmpAbsTdaC < TEXT_MATRIX_EPSILON)
                                                {
                                                    tmpTda[2] = 0.0f;
                                                }
                                            }

                                            // The System.Drawing Matrix constructor takes m11 m12
                                            // m21 m22 dx dy, which matches the PDF a b c d e f
                                            // order.
                                            Matrix matTm = new Matrix(tmpTda[0], tmpTda[1], tmpTda[2], tmpTda[3], tmpTdaTx, tmpTdaTy);
                                            m_oCommandList.Add(new GCommand(GCommandEnum.StartTextPage, matTm));

                                            break;
                                        case ContentOperator.DoubleQuote:
                                            {
                                                // For the double-quote operator, the word spacing is
                                                // the third-last operand, the character spacing is
                                                // the second-last, and the string is the last.
                                                // NextLine is emitted first, then both spacings,
                                                // then ShowText.
                                                gs.GSCloneType = GSCloneEnum.MatrixwText;
                                                m_oCommandList.Add(new GCommand(GCommandEnum.NextLine));

                                                int julianDate = 0;
                                                PDFString s = PDFString.ParseData(param[paramCount - 1], ref julianDate);
                                                float tc_Local = param[paramCount - 2].ToFloat();
                                                float tw_Local = param[paramCount - 3].ToFloat();
                                                m_oCommandList.Add(new GCommand(GCommandEnum.SetCharacterSpaceSeparation, tc_Local));
                                                m_oCommandList.Add(new GCommand(GCommandEnum.SetSpaceCharacterSeparation, tw_Local));
                                                m_oCommandList.Add(new GCommand(GCommandEnum.ShowText, s));
                                                break;
                                            }
                                        case ContentOperator.Quote:
                                            {
                                                // The single-quote operator emits NextLine followed
                                                // by ShowText. Unlike the double-quote operator, it
                                                // leaves GSCloneType unchanged.
                                                m_oCommandList.Add(new GCommand(GCommandEnum.NextLine));

                                                int julianDate = 0;
                                                PDFString s = PDFString.ParseData(param[paramCount - 1], ref julianDate);
                                                m_oCommandList.Add(new GCommand(GCommandEnum.ShowText, s));
                                                break;
                                            }
                                        case ContentOperator.Tj:
                                            {
                                                // Tj parses the last operand as a string and shows
                                                // it as one ShowText command.
                                                int julianDate = 0;
                                                PDFString s = PDFString.ParseData(param[paramCount - 1], ref julianDate);
                                                m_oCommandList.Add(new GCommand(GCommandEnum.ShowText, s));
                                                break;
                                            }
                                        case ContentOperator.TJ:
                                            {
                                                // When no operand has been collected, the operator
                                                // is skipped instead of reading param[-1]. Otherwise
                                                // the array is rebuilt from the last operand block
                                                // and shown as one ShowTextArray command.
                                                if (paramCount < 1 || paramCount > param.Length)
                                                {
                                                    break;
                                                }
                                                PDFArray ky = new PDFArray(param[paramCount - 1]);
                                                m_oCommandList.Add(new GCommand(GCommandEnum.ShowTextArray, ky));
                                                break;
                                            }
                                        case ContentOperator.d1:  //d1
                                            // Inside a Type3 glyph, d1 locks every colour-setting
                                            // operator (CS, cs, SC, SCN, sc, scn, G, g, RG, rg, K
                                            // and k) for the rest of this call, while sh is not
                                            // affected. Outside a glyph, d1 is only logged.
                                            if (isType3Glyph)
                                            {
                                                colorOperatorsLocked = true;
                                            }
                                            else
                                            {
                                                PDFUtil.Report.MsgSilent("PDFContent", "d1 command found outside of Type3 Glyph");
                                            }
                                            break;
                                        case ContentOperator.CS:  //CS
                                            // CS only replaces the current stroke colour space in
                                            // gs and emits no command. Later colour and painting
                                            // operators read that space.
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            int fjd = 0;
                                            PDFName strokeSpaceName = PDFName.ParseData(param[paramCount - 1], ref fjd);
                                            gs.CurrentStrokeColorSpace = ColorSpace.AColorSpace.FromPDFName(m_oDoc, m_oDocObject, strokeSpaceName);
                                            break;
                                        case ContentOperator.cs:  //cs
                                            // cs works like CS but for the fill side, and it too
                                            // is skipped while colours are locked.
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            int julien = 0;
                                            PDFName fillSpaceName = PDFName.ParseData(param[paramCount - 1], ref julien);
                                            gs.CurrentFillColorSpace = ColorSpace.AColorSpace.FromPDFName(m_oDoc, m_oDocObject, fillSpaceName);
                                            break;
                                        case ContentOperator.SC:  //SC
                                        case ContentOperator.SCN:  //SCN
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            // With a Pattern stroke space, the last operand names
                                            // the pattern, which is resolved through SetPattern
                                            // and then built. No command is emitted; later
                                            // painting operators receive this colour space object
                                            // through gs.
                                            ColorSpace.AColorSpace cksr = gs.CurrentStrokeColorSpace;
                                            if (cksr is ColorSpace.CSPattern)
                                            {
                                                gs.GSCloneType = GSCloneEnum.Full;
                                                ColorSpace.CSPattern strokePattern = cksr as ColorSpace.CSPattern;
                                                int julianity = 0;
                                                PDFName strokePatternName = PDFName.ParseData(param[paramCount - 1], ref julianity);
                                                strokePattern.SetPattern(m_oDocObject, strokePatternName, m_bReleaseStream);

                                                if (strokePattern.Pattern is PatternTiling)
                                                {
                                                    // Any tiling pattern sets usesTilingPattern and,
                                                    // when a page is attached, flags transparency,
                                                    // whether or not the pattern is uncoloured.
                                                    usesTilingPattern |= true;
                                                    PatternTiling ptiler = strokePattern.Pattern as PatternTiling;
                                                    // A PaintType 2 pattern takes its colour from the
                                                    // operands before the name. With N base components,
                                                    // slot N - x receives param[paramCount - x - 1]. For
                                                    // r g b /P0 SCN, with N = 3 and paramCount = 4,
                                                    // slots 0, 1 and 2 receive param[0], param[1] and
                                                    // param[2], and the name stays in param[3]. When the
                                                    // pattern has no base space, the pattern colour
                                                    // space itself sets N.
                                                    if (ptiler.PaintType == 2)
                                                    {
                                                        ColorSpace.AColorSpace strokeBaseSpace = strokePattern.BaseColorSpace;
                                                        if (strokeBaseSpace == null)
                                                        {
                                                            strokeBaseSpace = cksr;
                                                        }
                                                        float[] strokeBaseComponents = new float[strokeBaseSpace.ComponentCount];
                                                        for (int x = strokeBaseComponents.Length; x > 0; x--)
                                                        {
                                                            strokeBaseComponents[strokeBaseComponents.Length - x] = param[paramCount - x - 1].ToFloat();
                                                        }
                                                        strokePattern.SetUncoloredColor(strokeBaseComponents, strokeBaseSpace);
                                                    }
                                                    if (null != m_oPage)
                                                    {
                                                        m_bHasTransparency = m_oPage.HasTransparency = true;
                                                    }
                                                }
                                                strokePattern.Build();
                                                break;
                                            }


                                            // The last ComponentCount operands become the colour,
                                            // in stream order. An index that would go negative is
                                            // clamped to 0, so too few operands repeat the first
                                            // one. For example, 0.5 SC in DeviceRGB, with
                                            // paramCount 1, reads param[0] three times and gives
                                            // 0.5 0.5 0.5.
                                            gs.GSCloneType = GSCloneEnum.Value;
                                            int intS = cksr.ComponentCount;
                                            float[] strokeComponents = new float[intS];
                                            for (int x = intS; x > 0; x--)
                                            {
                                                int len1 = paramCount - x;
                                                if (len1 < 0)
                                                {
                                                    len1 = 0;
                                                }
                                                strokeComponents[intS - x] = param[len1].ToFloat();//It has to use StrokeColor
                                            }

                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceStroke, cksr.ParseColor(strokeComponents)));
                                            break;
                                        case ContentOperator.sc:  //sc
                                        case ContentOperator.scn:  //scn
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            // Mirrors SC and SCN for the fill side, using the fill
                                            // colour space and ColorSpaceFill. Here the uncoloured
                                            // test compares against
                                            // PatternTiling.paintType.Uncolored instead of the
                                            // literal 2.
                                            ColorSpace.AColorSpace hi = gs.CurrentFillColorSpace;
                                            if (hi is ColorSpace.CSPattern)
                                            {
                                                gs.GSCloneType = GSCloneEnum.Full;
                                                ColorSpace.CSPattern fillPattern = (hi as ColorSpace.CSPattern);
                                                int N = 0;
                                                PDFName fillPatternName = PDFName.ParseData(param[paramCount - 1], ref N);
                                                fillPattern.SetPattern(m_oDocObject, fillPatternName, m_bReleaseStream);

                                                if (fillPattern.Pattern is PatternTiling)
                                                {
                                                    usesTilingPattern |= true;
                                                    PatternTiling ptilerMini = fillPattern.Pattern as PatternTiling;
                                                    if (ptilerMini.PaintType == (int)PatternTiling.paintType.Uncolored)//bug #20406
                                                    {
                                                        ColorSpace.AColorSpace fillBaseSpace = fillPattern.BaseColorSpace;
                                                        if (fillBaseSpace == null)
                                                        {
                                                            fillBaseSpace = hi;
                                                        }
                                                        float[] fillBaseComponents = new float[fillBaseSpace.ComponentCount];
                                                        for (int x = fillBaseComponents.Length; x > 0; x--)
                                                        {
                                                            fillBaseComponents[fillBaseComponents.Length - x] = param[paramCount - x - 1].ToFloat();
                                                        }
                                                        fillPattern.SetUncoloredColor(fillBaseComponents, fillBaseSpace);
                                                    }
                                                    if (null != m_oPage)
                                                    {
                                                        m_bHasTransparency = m_oPage.HasTransparency = true;
                                                    }
                                                }
                                                fillPattern.Build();
                                                break;
                                            }

                                            gs.GSCloneType = GSCloneEnum.Value;
                                            // Uses the same operand layout and the same clamping
                                            // to index 0 as the stroke branch above.
                                            int fillCount = hi.ComponentCount;
                                            float[] fillComponents = new float[fillCount];
                                            for (int x = fillCount; x > 0; x--)
                                            {
                                                int len1 = paramCount - x;
                                                if (len1 < 0)
                                                {
                                                    len1 = 0;
                                                }
                                                fillComponents[fillCount - x] = param[len1].ToFloat();
                                            }
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceFill, hi.ParseColor(fillComponents)));
                                            break;
                                        case ContentOperator.G:  //G
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            // G, g, RG, rg, K and k each install a fresh device
                                            // colour space before parsing the colour, so a later
                                            // SC or sc uses that space's component count. Gray
                                            // reads one operand, RGB three and CMYK four, all
                                            // taken in stream order from the end.
                                            gs.CurrentStrokeColorSpace = new DeviceGray(8);
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceStroke, gs.CurrentStrokeColorSpace.ParseColor(param[paramCount - 1].ToFloat())));
                                            break;
                                        case ContentOperator.g:  //g
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            gs.CurrentFillColorSpace = new DeviceGray(8);
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceFill, gs.CurrentFillColorSpace.ParseColor(param[paramCount - 1].ToFloat())));
                                            break;
                                        case ContentOperator.RG:  //RG
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            gs.CurrentStrokeColorSpace = new DeviceRGB();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceStroke, gs.CurrentStrokeColorSpace.ParseColor(param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat())));
                                            break;
                                        case ContentOperator.rg:  //rg
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            gs.CurrentFillColorSpace = new DeviceRGB();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceFill, gs.CurrentFillColorSpace.ParseColor(param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat())));
                                            break;
                                        case ContentOperator.K:  //K
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            gs.CurrentStrokeColorSpace = new DeviceCMYK();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceStroke, gs.CurrentStrokeColorSpace.ParseColor(param[paramCount - 4].ToFloat(), param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat())));
                                            break;
                                        case ContentOperator.k:  //k
                                            if (colorOperatorsLocked)
                                            {
                                                break;
                                            }
                                            gs.CurrentFillColorSpace = new DeviceCMYK();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.ColorSpaceFill, gs.CurrentFillColorSpace.ParseColor(param[paramCount - 4].ToFloat(), param[paramCount - 3].ToFloat(), param[paramCount - 2].ToFloat(), param[paramCount - 1].ToFloat())));
                                            break;
                                        case ContentOperator.sh:  //sh
                                            // sh paints a named shading directly. A throwaway
                                            // CSPattern receives the current stroke and fill
                                            // spaces, loads the shading by name and is built, and
                                            // only its Pattern goes into the Shading command. sh
                                            // is not affected by colorOperatorsLocked.
                                            gs.GSCloneType = GSCloneEnum.Full;
                                            int shJulian = 0;
                                            PDFName shadingName = PDFName.ParseData(param[paramCount - 1], ref shJulian);
                                            ColorSpace.CSPattern shadingPattern = new ColorSpace.CSPattern(m_oDoc, m_oDocObject, null);
                                            shadingPattern.SetPatternColors(gs.CurrentStrokeColorSpace, gs.CurrentFillColorSpace);
                                            shadingPattern.SetShading(m_oDocObject, shadingName);
                                            shadingPattern.Build();
                                            m_oCommandList.Add(new GCommand(GCommandEnum.Shading, shadingPattern.Pattern));
                                            break;
                                        case ContentOperator.BMC:  //BMC
                                            // BMC pushes null so that its EMC pops an entry
                                            // without emitting PopOCState.
                                            ocStack.Push(null);
                                            break;
                                        case ContentOperator.BDC:  //BDC
                                            // Only a BDC whose tag operand reads /OC is looked up
                                            // as optional content, using the Properties resource
                                            // named by the last operand. The group is pushed even
                                            // when the lookup gives null, so every BDC pushes
                                            // exactly one entry. CheckOCState is emitted only for
                                            // a non-null group, and EMC emits PopOCState only for
                                            // that same entry, which keeps each pair matched.
                                            if (param[paramCount - 2].ToString() == "/OC")
                                            {
                                                int ocJulian = 0;
                                                PDFName ocName = PDFName.ParseData(param[paramCount - 1], ref ocJulian);
                                                PDFXRefPtr ocRef = m_oDocObject.GetResourceReference("Properties", ocName.Value);
                                                IOCGroup ocGroup = m_oDoc.DocCatalog.GetOptionalContentGroup(ocRef);
                                                ocStack.Push(ocGroup);
                                                if (ocGroup != null)
                                                {
                                                    // Groups are registered with the page only when one
                                                    // is attached.
                                                    if (m_oPage != null)
                                                    {
                                                        m_oPage.AddOptionalContentGroup(ocGroup);
                                                    }
                                                    m_oCommandList.Add(new GCommand(GCommandEnum.CheckOCState, ocGroup));
                                                }
                                            }
                                            else
                                            {
                                                ocStack.Push(null);
                                            }
                                            break;
                                        case ContentOperator.EMC:  //EMC
                                            // An EMC with no open marked content is ignored rather
                                            // than popping an empty stack.
                                            if (ocStack.Count > 0)
                                            {
                                                IOCGroup endGroup = ocStack.Pop();
                                                if (endGroup != null)
                                                {
                                                    m_oCommandList.Add(new GCommand(GCommandEnum.PopOCState));
                                                }
                                            }
                                            break;
                                        case ContentOperator.BI:  //BI
                                            // GetInlineImageData is called to read the inline
                                            // image. Its placement is the unit rectangle mapped
                                            // through the tracked ctm, the same bounds used for
                                            // image XObjects. A current fill pattern makes it a
                                            // PatternedImage, and the bounds are added to the page
                                            // only when one is attached.
                                            PDFInlineImageData tmpcmData = GetInlineImageData();
                                            RectangleF tmpRf = PDFRectangle.TransformRectangle(ctm, PDFImageData.UnitRectangle);
                                            if (gs.CurrentFillPattern != null)
                                            {
                                                m_oCommandList.Add(new GCommand(GCommandEnum.PatternedImage, tmpcmData, tmpRf, gs.CurrentFillPattern));
                                            }
                                            else
                                            {
                                                m_oCommandList.Add(new GCommand(GCommandEnum.Image, tmpcmData, tmpRf));
                                            }
                                            if (m_oPage != null)
                                            {
                                                m_oPage.AddContentBounds(tmpRf);
                                            }

                                            break;
                                        case ContentOperator.Do:  //Do
                                            int x_x = 0;
                                            // The name is resolved through the XObject resources,
                                            // and a result that is not a stream is only logged. An
                                            // OC entry given as a reference wraps whatever the
                                            // XObject emits in CheckOCState and PopOCState. The
                                            // closing PopOCState is emitted for every subtype,
                                            // including a form skipped for referencing itself.
                                            PDFName xObjectName = PDFName.ParseData(param[paramCount - 1], ref x_x);
                                            PDFObject xObject = m_oDocObject.GetResource("XObject", xObjectName.Value);
                                            if (xObject is PDFStream)
                                            {
                                                PDFStream _pdfStream = xObject as PDFStream;
                                                string _xobjectSubtype = (_pdfStream[CMD_DO_SUBTYPE] as PDFName).Value;
                                                PDFXRefPtr _ocgCatPtr = _pdfStream[CMD_DO_OC] as PDFXRefPtr;//Bug6511.
                                                IOCGroup _ocgGroup = _ocgCatPtr != null ? m_oDoc.DocCatalog.GetOptionalContentGroup(_ocgCatPtr) : null;//Bug6511.
                                                if (_ocgGroup != null)
                                                {
                                                    if (m_oPage != null)
                                                    {
                                                        m_oPage.AddOptionalContentGroup(_ocgGroup);
                                                    }
                                                    m_oCommandList.Add(new GCommand(GCommandEnum.CheckOCState, _ocgGroup));
                                                }

                                                switch (_xobjectSubtype)
                                                {
                                                    case "Image"://Just create image Object, and add Command( do not parse)
                                                        // An image XObject is not parsed here. The stream
                                                        // itself goes into the command with bounds taken
                                                        // from ctm, just as for an inline image.
                                                        RectangleF _rfTmp = PDFRectangle.TransformRectangle(ctm, PDFImageData.UnitRectangle);
                                                        if (gs.CurrentFillPattern != null)
                                                        {
                                                            m_oCommandList.Add(new GCommand(GCommandEnum.PatternedImageStream, _pdfStream, _rfTmp, gs.CurrentFillPattern));
                                                        }
                                                        else
                                                        {
                                                            m_oCommandList.Add(new GCommand(GCommandEnum.ImageStream, _pdfStream, _rfTmp));
                                                        }

                                                        if (null != m_oPage)
                                                        {
                                                            m_oPage.AddContentBounds(_rfTmp);
                                                        }
                                                        break;
                                                    case "Form"://Make form PDFObject, Store AST & Store Form in stack
                                                        // s_activeForms is ThreadStatic, so each thread has
                                                        // its own set, and the set has to be created on
                                                        // first use. A field initializer would run only for
                                                        // the first thread.
                                                        if (s_activeForms == null)
                                                        {
                                                            s_activeForms = new HashSet<PDFStream>();
                                                        }
                                                        // Add fails when this stream is already being parsed
                                                        // further up this thread's chain of nested forms,
                                                        // whether the form calls itself directly or through
                                                        // other forms. Such a form is logged and skipped,
                                                        // which prevents endless recursion. Using the same
                                                        // form twice side by side is still allowed, because
                                                        // the finally removes it once its own parse ends.
                                                        if (!s_activeForms.Add(_pdfStream))
                                                        {
                                                            PDFUtil.Report.MsgSilent("XObject//Found", "Found : Form referencing itself");
                                                            break;
                                                        }
                                                        try
                                                        {
                                                            // The form gets its own PDFContent, built with its
                                                            // form matrix and the same cancel, thread and
                                                            // stream-release settings. It is parsed through the
                                                            // Parse overload that takes the form object and the
                                                            // current ctm.
                                                            _pdfStream.TrimToLength(m_oDoc, false);
                                                            FormObject _formObj = new FormObject(m_oDoc, m_oDocObject, _pdfStream);
                                                            PDFContent _pdfContent = new PDFContent(m_oDoc, _formObj, _formObj.GetFormMatrix(), RectangleF.Empty, m_bCancelable, parsingThread, m_bReleaseStream);

                                                            // gs is pushed, and then GSCloneType is raised on
                                                            // that same object. Popping afterwards returns the
                                                            // same object, so the net effect is that the current
                                                            // state is marked Full, or FullwText when the form
                                                            // contains text.
                                                            stk.Push(gs);
                                                            if (_formObj.ContainsText)
                                                            {
                                                                gs.GSCloneType = GSCloneEnum.FullwText;
                                                            }
                                                            else
                                                            {
                                                                gs.GSCloneType = GSCloneEnum.Full;
                                                            }

                                                            _pdfContent.Parse(_formObj, ctm);
                                                            // Blending used inside the nested form carries up to
                                                            // this content. The finished child goes into one
                                                            // ParseForm command, so its commands stay in the
                                                            // child rather than being copied into this list.
                                                            if (_pdfContent.m_bUsesBlending == true)
                                                            {
                                                                m_bUsesBlending = true;
                                                            }
                                                            m_oCommandList.Add(new GCommand(GCommandEnum.ParseForm, _pdfContent));

                                                            if (stk.Count > 0)
                                                            {
                                                                gs = stk.Pop();
                                                            }
                                                        }
                                                        finally
                                                        {
                                                            // The stream is removed even when the nested parse
                                                            // throws, so that an error does not block later uses
                                                            // of the same form.
                                                            s_activeForms.Remove(_pdfStream);
                                                        }
                                                        break;
                                                    default:
                                                        // Any other subtype is only logged and emits
                                                        // nothing, apart from the optional content wrapper.
                                                        PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + _xobjectSubtype);
                                                        break;
                                                }
                                                if (_ocgGroup != null)
                                                {
                                                    m_oCommandList.Add(new GCommand(GCommandEnum.PopOCState));
                                                }
                                            }
                                            else
                                            {
                                                PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
                                            }
                                            break;
                                        case ContentOperator.i:
                                        // These operators are accepted and have no effect beyond
                                        // discarding the operands collected for them.
                                        case ContentOperator.ri:
                                        case ContentOperator.d0:
                                        case ContentOperator.BX:
                                        case ContentOperator.EX:
                                        case ContentOperator.DP:
                                        case ContentOperator.MP:
                                            break;
                                        default:
                                            // A short token that is not an operator, such as a
                                            // number, a short name like /F1 or an unknown
                                            // operator, becomes an operand. continue skips both
                                            // the operand reset and the operator count below.
                                            paramCount = AppendOperand(param, paramCount, data);
                                            continue;
                                    }

                                    //if we get here, we've processed a token and can kick it out of the param array.
                                    paramCount = 0;
                                }
                                catch (Exception ex)
                                {
                                    // A failing operator is reported, and parsing continues with
                                    // the next token. The operator still counts toward ret below.
                                    PDFUtil.Report.Err(ex);
                                }
                            }
                            else
                            { //On multi-character tokens (>3, aka less likely to be commands) will leave the string as-is.  This lowers 
                                //the amount of processed items in the for loop below.  Larger sets are much slower to run through
                                paramCount = AppendOperand(param, paramCount, data);
                                continue;
                            }

                            // ret counts the operators handled. Progress is refreshed every 256
                            // operators, whenever the low eight bits of ret wrap to zero (at 256,
                            // 512 and so on).
                            if ((++ret & (255)) == 0)
                            {
                                ProgressUpdateLoad(true);
                            }
                            // Cancellation is checked after each operator, not after each operand.
                            // The break leaves the loop and leads to the -1 return.
                            if (this.m_bCancelParseUser == true)
                            {
                                break;
                            }
                        }
                    }
                }
                // This line is reached only through the cancel break, and the finally block still
                // releases the stream before the method returns.
                return -1;
            }
            catch (Exception ex)
            {
                // An exception outside the per-operator handler, for example from GetToken, is
                // reported here. After the finally block runs, the count reached so far is
                // returned.
                PDFUtil.Report.Err(ex);

            }
            finally
            {
                // This block runs on every exit from the try, including the returns inside the
                // loop. It makes a last progress update, releases the stream to pair with
                // DataStreamLoad, and resets progress.
                ProgressUpdateLoad(true);
                DataStreamRelease();
                ProgressReset();
                param = null;
                gs = null;
                stk = null;
            }
            return ret;
        }
    }
}
