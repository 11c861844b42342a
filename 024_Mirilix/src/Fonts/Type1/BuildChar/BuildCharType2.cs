/*
 * Reads a Type 2 (CFF) charstring byte stream and turns it into outline calls on an IGlyphBuilder.
 * Parse reads one byte at a time. Operand bytes are decoded to numbers and pushed onto the shared
 * operand stack. Every other byte is an operator that takes its operands from the bottom of that
 * stack, moves the current point held in m_fCurrentX and m_fCurrentY, and emits lines, curves or
 * figure closes. Stem and mask operators count hints in m_iHintCount so the mask operators can
 * skip the right number of mask bytes, several operators accept an optional leading width operand
 * that sets m_fWidth, and subroutine calls re-enter the base Parse overload.
 */
using Mirilix.PostScript.PSTypes;
using System;
using System.Collections.Generic;
using System.IO;
namespace Mirilix.Fonts.Type1.BuildChar
{
    /// <summary>
    /// BuildCharType2 class, used to build a glyph from Compact Fonts Type2 program
    /// </summary>
    internal class BuildCharType2 : ABuildChar
    {
        /// <summary>
        /// The count of hint.
        /// </summary>
        private int m_iHintCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildCharType2"/> class.
        /// </summary>
        /// <param name="pFont">The P font.</param>
        /// <param name="pEncodings">The P encodings.</param>
        /// <param name="pBuilder">The P builder.</param>
        /// <param name="pCode">The P code.</param>
        /// <param name="inProgressParses">Previously executed subroutines for stack overflow protection.</param>
        public BuildCharType2(
            Type1Font pFont,
            PSArray pEncodings,
            IGlyphBuilder pBuilder,
            int pCode,
            List<int> inProgressParses = null)
            : base(pFont, pEncodings, pBuilder, pCode, false, inProgressParses)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildCharType2"/> class.
        /// </summary>
        /// <param name="pFont">The P font.</param>
        /// <param name="pEncodings">The P encodings.</param>
        /// <param name="pBuilder">The P builder.</param>
        /// <param name="pCode">The P code.</param>
        /// <param name="pSeac">if set to <c>true</c> [P seac].</param>
        /// <param name="inProgressParses">Previously executed subroutines for stack overflow protection.</param>
        public BuildCharType2(
            Type1Font pFont,
            PSArray pEncodings,
            IGlyphBuilder pBuilder,
            int pCode,
            bool pSeac,
            List<int> inProgressParses)
            : base(pFont, pEncodings, pBuilder, pCode, pSeac, inProgressParses)
        {
        }

        /// <summary>
        /// Inits this instance.
        /// </summary>
        protected override void Init()
        {
            // The width starts at DefaultWidthX and is replaced only when an operator finds the
            // optional leading width operand, which is then added to NominalWidthX.
            m_fWidth = m_oType1Dict.DefaultWidthX;
            // Hints are counted from zero for each glyph because the hintmask-style operators size
            // their mask data from this count.
            m_iHintCount = 0;
        }

        /// <summary>
        /// Returns the specified parameter integer biased from the entries count
        /// </summary>
        /// <param name="pSubrs">Subrs to check against</param>
        /// <param name="pIndex">Index that needs biased</param>
        /// <returns>Biased index</returns>
        internal override int Bias(PSArray pSubrs, int pIndex)
        {
            // The bias depends only on the size of the subroutine array, so small sets can be
            // addressed with one-byte operands. Example: with 500 entries an operand of -107 gives
            // 0 and 107 gives 214.
            var subrsCount = pSubrs.Count;
            if (subrsCount < 1240)
            {
                // Fewer than 1240 subroutines use a bias of 107, which matches the single-byte
                // operand range -107..107.
                return pIndex + 107;
            }

            // From 1240 up to 33899 entries the bias is 1131, the size of the largest two-byte
            // operand, so -1131 maps to index 0.
            if (subrsCount < 33900)
            {
                return pIndex + 1131;
            }

            // With 33900 entries or more the bias is 32768, so the signed 16-bit range
            // -32768..32767 maps onto 0..65535.
            return pIndex + 32768;
        }

        /// <summary>
        /// Parses the specified pStream.
        /// </summary>
        /// <param name="pStream">The p stream.</param>
        /// <param name="inProgressParses">Previously executed subroutines for stack overflow protection.</param>
        protected override void Parse(Stream pStream, List<int> inProgressParses)
        {
            // stop is set by endchar and by the return operator. Running out of bytes also ends
            // the loop, through the break below.
            bool stop = false;
            while (!stop)
            {
                // ReadByte gives -1 at the end of the stream, so the value is checked as an int
                // before it is narrowed to a byte.
                int intOpcode = pStream.ReadByte();
                // A truncated charstring simply stops here, and the last figure is then not closed
                // by this method, since CloseFigure is reached only through endchar and the move
                // operators.
                if (intOpcode == -1)
                {
                    break;
                }
                byte opcode = (byte)intOpcode;
                // Bytes 32 to 246 are complete one-byte operands. Example: 139 gives 0, 32 gives
                // -107 and 246 gives 107.
                if (opcode >= 32 && opcode <= 246)
                {
                    int value = opcode - 139;
                    PushDouble(value);
                }
                else if (opcode >= 247 && opcode <= 250)
                {
                    // Bytes 247 to 250 start a positive two-byte operand with the value (b0 - 247)
                    // * 256 + b1 + 108. Example: 247, 0 gives 108, and 250, 255 gives 3 * 256 +
                    // 255 + 108 = 1131, so this range continues right after the one-byte range.
                    byte data2 = (byte)pStream.ReadByte();
                    int value = (opcode - 247) * 256 + data2 + 108;
                    PushDouble(value);
                }
                else if (opcode >= 251 && opcode <= 254)
                {
                    // Bytes 251 to 254 mirror the previous range for negative values. Example:
                    // 251, 0 gives -108 and 254, 255 gives -1131.
                    byte data2 = (byte)pStream.ReadByte();
                    int value = -(opcode - 251) * 256 - data2 - 108;
                    PushDouble(value);
                }
                else if (opcode == 255) // 5 byte fixed as integer / 65536
                {
                    // Operand 255 is a 16.16 fixed-point number: the next two bytes form a signed
                    // integer part and the two after that an unsigned fraction in 65536ths.
                    short integerPart = 0;
                    ushort fractionPart = 0;
                    int x1 = pStream.ReadByte();
                    int x2 = pStream.ReadByte();
                    int x3 = pStream.ReadByte();
                    int x4 = pStream.ReadByte();
                    // The high byte is shifted by 8 and cast to short, which makes the integer
                    // part signed. Example: bytes 0xFF, 0xFF give -256 + 255 = -1.
                    integerPart += (short)(x1 << 8);
                    integerPart += (short)x2;
                    fractionPart += (ushort)(x3 << 8);
                    fractionPart += (ushort)x4;
                    // Example: bytes 0x00, 0x01, 0x80, 0x00 give 1 + 32768 / 65536 = 1.5, and
                    // bytes 0xFF, 0xFF, 0x80, 0x00 give -1 + 0.5 = -0.5.
                    double result = integerPart + (fractionPart / 65536.0);
                    PushDouble(result);
                }
                else if (opcode == 28) // 3 byte signed int
                {
                    // Operand 28 is followed by a big-endian signed 16-bit integer, built the same
                    // way as the fixed-point integer part. Example: 0x01, 0x00 gives 256, and
                    // 0xFF, 0xFE gives -256 + 254 = -2.
                    short value = 0;
                    int x1 = pStream.ReadByte();
                    int x2 = pStream.ReadByte();
                    value += (short)(x1 << 8);
                    value += (short)x2;
                    PushDouble(value);
                }
				else
				{
					// Every remaining byte is an operator. Operators take their arguments with
					// PopBottomDouble, so they read them in the order they were pushed, and the
					// drawing operators loop until the stack is empty.
					switch (opcode)
					{
                        // endchar (0x0e) finishes the glyph. A stack count of 1 modulo 4 means a
                        // width comes first, and if exactly four operands are left after that,
                        // they ask for a glyph built from two other characters.
                        case 0x0e: // endchar
							int outcome = m_oStack.Count % 4 == 1 ? 1 : 0;
                            if (outcome == 1)
                            {
                                // Example: with NominalWidthX 500, a width operand of -20 gives an
                                // m_fWidth of 480.
                                float wx = (float)PopBottomDouble();
                                m_fWidth = wx + m_oType1Dict.NominalWidthX;
                            }
                            // The four composite operands are read after any width has been
                            // removed, in this order: ady, adx, first character code, second
                            // character code.
                            if (m_oStack.Count == 4)
                            {
                                float ady = (float)PopBottomDouble();
                                float adx = (float)PopBottomDouble();
                                int achar1 = (int)PopBottomDouble();
                                int achar2 = (int)PopBottomDouble();
                                // Both component glyphs are drawn into one child builder rather
                                // than into m_oBuilder. That way each can be built as a separate
                                // glyph, and the second can be moved before it is added.
                                IGlyphBuilder afb = m_oBuilder.NewBuilder();
                                afb.Initialize();
                                // Constructing the BuildCharType2 is what draws the component,
                                // since afb.Empty is read straight afterwards with no other call.
                                // pSeac is true here, and inProgressParses is passed on so the
                                // subroutine list spans both components.
                                BuildCharType2 bc = new BuildCharType2(m_oFont, m_oEncodings, afb, achar1, true, inProgressParses);
                                // If the first component is empty, nothing is added. If the second
                                // comes out empty, the already built first glyph is not added
                                // either.
                                if (!afb.Empty)
                                {
                                    IGlyph ag = afb.Build();
                                    // The builder is reset after Build so the second outline does
                                    // not also contain the first.
                                    afb.Initialize();
                                    BuildCharType2 bc2 = new BuildCharType2(m_oFont, m_oEncodings, afb, achar2, true, inProgressParses);
                                    if (!afb.Empty)
                                    {
                                        // The second outline is shifted by a pure translation
                                        // (identity 2x2 part) made from the two offset operands.
                                        // Both glyphs then go into the main builder, the first one
                                        // first.
                                        afb.Transform(1, 0, 0, 1, ady, adx);
                                        IGlyph ah = afb.Build();
                                        m_oBuilder.Add(ag);
                                        m_oBuilder.Add(ah);
                                    }

                                }
                            }
                            // Setting stop ends this Parse loop even if more bytes follow, and
                            // closing the figure finishes the last open contour.
                            stop = true;
                            m_oBuilder.CloseFigure();
                            break;
                        // hmoveto (0x16) takes one dx, or a width followed by dx when exactly two
                        // operands are present. Apart from closing the figure, it only updates the
                        // current point.
                        case 0x16: // hmoveto
                            if (m_oStack.Count == 2)
                            {
                                float wd = (float)PopBottomDouble();
                                m_fWidth = wd + m_oType1Dict.NominalWidthX;
                            }
                            // The current figure is closed before the move, so each moveto starts
                            // a new contour, including the first move of the glyph.
                            m_oBuilder.CloseFigure();
                            float doubleValue2 = (float)PopBottomDouble();
                            m_fCurrentX += doubleValue2;
                            break;
                        // hlineto draws alternating horizontal and vertical lines, starting with a
                        // horizontal one. With an odd count the first horizontal line is drawn
                        // alone and the rest come in vertical-horizontal pairs. Example: 10, 20,
                        // 30 draws right 10, up 20, right 30.
                        case 0x06://hlineto
                            if (m_oStack.Count % 2 == 1)
                            {
                                float hlinex1 = (float)PopBottomDouble();
                                m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                    m_fCurrentX + hlinex1, m_fCurrentY);
                                m_fCurrentX += hlinex1;
                                // Each pass pops two operands, so after the lone first value the
                                // remaining count is expected to be even.
                                while (m_oStack.Count > 0)
                                {
                                    float hlineysn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX, m_fCurrentY + hlineysn);
                                    m_fCurrentY += hlineysn;

                                    float hlinexn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX + hlinexn, m_fCurrentY);
                                    m_fCurrentX += hlinexn;
                                }
                            }
                            else
                            {
                                // With an even count the pairs are horizontal-vertical. Example:
                                // 10, 20 draws right 10, then up 20.
                                while (m_oStack.Count > 0)
                                {
                                    float hlinexn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX + hlinexn, m_fCurrentY);
                                    m_fCurrentX += hlinexn;

                                    float hlineyn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX, m_fCurrentY + hlineyn);
                                    m_fCurrentY += hlineyn;
                                }
                            }
                            break;

                        // rlineto takes dx, dy pairs and draws one line per pair. The current
                        // point moves to the end of each line, so every line is relative to the
                        // one before it.
                        case 0x05://rlineto
                            while (m_oStack.Count > 0)
                            {
                                float lx1 = (float)PopBottomDouble();
                                float ly1 = (float)PopBottomDouble();
                                m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                    m_fCurrentX + lx1, m_fCurrentY + ly1);
                                m_fCurrentX += lx1;
                                m_fCurrentY += ly1;
                            }
                            break;

                        // rmoveto (0x15) takes dx, dy, with a width before them only when exactly
                        // three operands are present.
                        case 0x15://rmoveto
                            if (m_oStack.Count == 3)
                            {
                                float wd = (float)PopBottomDouble();
                                m_fWidth = wd + m_oType1Dict.NominalWidthX;
                            }
                            m_oBuilder.CloseFigure();
                            float rmovex1 = (float)PopBottomDouble();
                            float rmovey1 = (float)PopBottomDouble();
                            m_fCurrentX += rmovex1;
                            m_fCurrentY += rmovey1;
                            break;

                        // vlineto (0x07) is the vertical counterpart of hlineto: lines alternate
                        // starting with a vertical one. An odd count draws the first vertical line
                        // alone, and an even count goes in vertical-horizontal pairs. Example: 5,
                        // 6 draws up 5, then right 6.
                        case 0x07:
                            if (m_oStack.Count % 2 == 1)
                            {
                                float vlliney1 = (float)PopBottomDouble();
                                m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                    m_fCurrentX, m_fCurrentY + vlliney1);
                                m_fCurrentY += vlliney1;
                                while (m_oStack.Count > 0)
                                {
                                    float vllinexn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX + vllinexn, m_fCurrentY);
                                    m_fCurrentX += vllinexn;
                                    float vllineyn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX, m_fCurrentY + vllineyn);
                                    m_fCurrentY += vllineyn;
                                }

                            }
                            else
                            {
                                while (m_oStack.Count > 0)
                                {
                                    float vllineyn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX, m_fCurrentY + vllineyn);
                                    m_fCurrentY += vllineyn;
                                    float vllinexn = (float)PopBottomDouble();
                                    m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                        m_fCurrentX + vllinexn, m_fCurrentY);
                                    m_fCurrentX += vllinexn;
                                }

                            }
                            break;

                        // rrcurveto (0x08) takes groups of six relative deltas, dx1 dy1 dx2 dy2
                        // dx3 dy3, and draws one Bezier curve per group by passing them to
                        // RRCurveTo in that order.
                        case 0x08: // rrcurveto
                            while (m_oStack.Count > 0)
                            {
                                float rrc1x1 = (float)PopBottomDouble();
                                float rrc1y1 = (float)PopBottomDouble();
                                float rrc1x2 = (float)PopBottomDouble();
                                float rrc1y2 = (float)PopBottomDouble();
                                float rrc1x3 = (float)PopBottomDouble();
                                float rrc1y3 = (float)PopBottomDouble();

                                RRCurveTo(rrc1x1, rrc1y1, rrc1x2, rrc1y2, rrc1x3, rrc1y3);
                            }
                            break;

                        // 0x1f draws curves whose end tangents alternate between horizontal and
                        // vertical. Stack sizes of 8k or 8k+1 are used as pairs of curves from the
                        // start. Any other size, such as 4, 5, 12 or 13, first draws a single
                        // curve and then pairs.
                        case (0x1f):
                            if (m_oStack.Count % 8 == 0 || ((m_oStack.Count - 1) % 8 == 0))
                            {
                                while (m_oStack.Count > 0)
                                {
                                    // In this layout the first curve of each pair starts
                                    // horizontally (first dy is 0) and ends vertically (last dx is
                                    // 0). The second curve starts vertically and ends
                                    // horizontally.
                                    float dy4 = (float)PopBottomDouble();
                                    float dx5 = (float)PopBottomDouble();
                                    float dx6 = (float)PopBottomDouble();
                                    float dy5 = (float)PopBottomDouble();
                                    RRCurveTo(dy4, 0, dx5, dx6, 0, dy5);

                                    float dy7 = (float)PopBottomDouble();
                                    float dx8 = (float)PopBottomDouble();
                                    float dy8 = (float)PopBottomDouble();
                                    float dxF = (float)PopBottomDouble();
                                    float f = 0;
                                    // The last delta of the final curve comes from the stack only
                                    // when exactly one operand is left after a full group;
                                    // otherwise it is 0. Example: 9 operands draw two curves, and
                                    // the 9th operand becomes the final dy.
                                    if (m_oStack.Count == 1)
                                    {
                                        f = (float)PopBottomDouble();
                                    }
                                    RRCurveTo(0, dy7, dx8, dy8, dxF, f);
                                }
                            }
                            else
                            {
                                // A count of 4 modulo 8 begins with one lone curve that starts
                                // horizontally. With exactly five operands, the 5th is its
                                // optional final dx.
                                float dx6 = (float)PopBottomDouble();
                                float dy5 = (float)PopBottomDouble();
                                float dx7 = (float)PopBottomDouble();
                                float dy6 = (float)PopBottomDouble();
                                float f = 0;
                                if (m_oStack.Count == 1)
                                {
                                    f = (float)PopBottomDouble();
                                }
                                RRCurveTo(dx6, 0, dy5, dx7, f, dy6);

                                // After the lone curve, the remaining operands come in groups of
                                // eight, drawn as a vertical-start curve followed by a
                                // horizontal-start curve.
                                while (m_oStack.Count > 0)
                                {
                                    float dx8 = (float)PopBottomDouble();
                                    float dy8 = (float)PopBottomDouble();
                                    float dxA = (float)PopBottomDouble();
                                    float dyF = (float)PopBottomDouble();
                                    RRCurveTo(0, dx8, dy8, dxA, dyF, 0);

                                    float dyF1 = (float)PopBottomDouble();
                                    float dxF1 = (float)PopBottomDouble();
                                    float dyE = (float)PopBottomDouble();
                                    float dxE = (float)PopBottomDouble();
                                    f = 0;
                                    if (m_oStack.Count == 1)
                                    {
                                        f = (float)PopBottomDouble();
                                    }
                                    RRCurveTo(dyF1, 0, dxF1, dyE, f, dxE);
                                }
                            }
                            break;

                        // 0x1e mirrors 0x1f. It uses the same group sizes (8k or 8k+1 versus the
                        // rest), but the first curve of each layout starts vertically (first dx is
                        // 0) instead of horizontally.
                        case (0x1e):
                            if (m_oStack.Count % 8 == 0 || ((m_oStack.Count - 1) % 8 == 0))
                            {
                                while (m_oStack.Count > 0)
                                {
                                    float dx5 = (float)PopBottomDouble();
                                    float dy5 = (float)PopBottomDouble();
                                    float dy6 = (float)PopBottomDouble();
                                    float dx6 = (float)PopBottomDouble();
                                    RRCurveTo(0, dx5, dy5, dy6, dx6, 0);

                                    float dy8 = (float)PopBottomDouble();
                                    float dx8 = (float)PopBottomDouble();
                                    float dy9 = (float)PopBottomDouble();
                                    float dxF = (float)PopBottomDouble();
                                    float f = 0;
                                    if (m_oStack.Count == 1)
                                    {
                                        f = (float)PopBottomDouble();
                                    }
                                    RRCurveTo(dy8, 0, dx8, dy9, f, dxF);
                                }
                            }
                            else
                            {
                                float dx6 = (float)PopBottomDouble();
                                float dy5 = (float)PopBottomDouble();
                                float dy6 = (float)PopBottomDouble();
                                float dx7 = (float)PopBottomDouble();
                                float f = 0;
                                if (m_oStack.Count == 1)
                                {
                                    f = (float)PopBottomDouble();
                                }
                                // With exactly five operands the 5th becomes this curve's last
                                // argument, the final dy, so the curve need not end exactly
                                // horizontal.
                                RRCurveTo(0, dx6, dy5, dy6, dx7, f);

                                // The remaining groups of eight draw a horizontal-start curve and
                                // then a vertical-start curve. The optional extra delta can again
                                // only be the single operand left at the very end.
                                while (m_oStack.Count > 0)
                                {
                                    float dx8 = (float)PopBottomDouble();
                                    float dy8 = (float)PopBottomDouble();
                                    float dy9 = (float)PopBottomDouble();
                                    float dxA = (float)PopBottomDouble();
                                    RRCurveTo(dx8, 0, dy8, dy9, 0, dxA);

                                    float dx9 = (float)PopBottomDouble();
                                    float dyF = (float)PopBottomDouble();
                                    float dy7 = (float)PopBottomDouble();
                                    float dxE = (float)PopBottomDouble();
                                    f = 0;
                                    if (m_oStack.Count == 1)
                                    {
                                        f = (float)PopBottomDouble();
                                    }
                                    RRCurveTo(0, dx9, dyF, dy7, dxE, f);
                                }
                            }
                            break;

                        // vvcurveto (0x1a) draws curves from four operands each. A count not
                        // divisible by 4 carries a leading value that is used only as the first
                        // curve's first x delta. Example: 5 operands give one curve that uses the
                        // leading value; 8 operands give two curves with no leading value.
                        case (0x1a):
                            float dx = 0;
                            if (m_oStack.Count % 4 != 0)
                            {
                                dx = (float)PopBottomDouble();
                            }
                            while (m_oStack.Count > 0)
                            {
                                float dx1 = (float)PopBottomDouble();
                                float dx2 = (float)PopBottomDouble();
                                float dy2 = (float)PopBottomDouble();
                                float dy3 = (float)PopBottomDouble();
                                RRCurveTo(dx, dx1, dx2, dy2, 0, dy3);
                                // Resetting dx to 0 keeps the leading value from being applied to
                                // the later curves.
                                dx = 0;
                            }
                            break;

                        // hhcurveto (0x1b) is the horizontal counterpart: each group of four draws
                        // a curve whose final dy is 0. A leading value from a count not divisible
                        // by 4 is placed only in the first curve's first y delta.
                        case (0x1b):
                            float dy = 0;
                            if (m_oStack.Count % 4 != 0)
                            {
                                dy = (float)PopBottomDouble();
                            }
                            while (m_oStack.Count > 0)
                            {
                                float dy1 = (float)PopBottomDouble();
                                float dx1 = (float)PopBottomDouble();
                                float dx2 = (float)PopBottomDouble();
                                float dy2 = (float)PopBottomDouble();
                                RRCurveTo(dy1, dy, dx1, dx2, dy2, 0);
                                dy = 0;
                            }
                            break;

                        // rcurveline (0x18) draws six-operand curves while more than two operands
                        // remain, then one final line from the last two. Example: 8 operands give
                        // one curve and a line; 14 give two curves and a line.
                        case (0x18): // rcurveline
                            while (m_oStack.Count > 2)
                            {
                                float rclx1 = (float)PopBottomDouble();
                                float rcly1 = (float)PopBottomDouble();
                                float rclx2 = (float)PopBottomDouble();
                                float rcly2 = (float)PopBottomDouble();
                                float rclx3 = (float)PopBottomDouble();
                                float rcly3 = (float)PopBottomDouble();
                                RRCurveTo(rclx1, rcly1, rclx2, rcly2, rclx3, rcly3);
                            }
                            // The last two operands become a line relative to the end point of the
                            // last curve.
                            float rclx = (float)PopBottomDouble();
                            float rcly = (float)PopBottomDouble();
                            m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                m_fCurrentX + rclx, m_fCurrentY + rcly);
                            m_fCurrentX += rclx;
                            m_fCurrentY += rcly;
                            break;

                        // rlinecurve (0x19) is the reverse: it draws two-operand lines while more
                        // than six operands remain, then one curve from the last six. Example: 10
                        // operands give two lines and then a curve.
                        case (0x19): // rlinecurve
                            while (m_oStack.Count > 6)
                            {
                                float rlcdx = (float)PopBottomDouble();
                                float rlcdy = (float)PopBottomDouble();
                                m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY,
                                    m_fCurrentX + rlcdx, m_fCurrentY + rlcdy);
                                m_fCurrentX += rlcdx;
                                m_fCurrentY += rlcdy;
                            }
                            // The final six operands are drawn as a curve starting from the end of
                            // the last line.
                            float rlcx1 = (float)PopBottomDouble();
                            float rlcy1 = (float)PopBottomDouble();
                            float rlcx2 = (float)PopBottomDouble();
                            float rlcy2 = (float)PopBottomDouble();
                            float rlcx3 = (float)PopBottomDouble();
                            float rlcy3 = (float)PopBottomDouble();
                            RRCurveTo(rlcx1, rlcy1, rlcx2, rlcy2, rlcx3, rlcy3);
                            break;

                        // vmoveto (0x04) takes one dy, with a leading width only when exactly two
                        // operands are present. Like the other moves, it closes the current figure
                        // and then only moves the current point.
                        case 0x04: // vmoveto
                            if (m_oStack.Count == 2)
                            {
                                float wd = (float)PopBottomDouble();
                                m_fWidth = wd + m_oType1Dict.NominalWidthX;
                            }
                            m_oBuilder.CloseFigure();
                            float vmovey1 = (float)PopBottomDouble();
                            m_fCurrentY += vmovey1;
                            break;

                        // hstem (0x01) takes stem pairs, with an optional leading width when the
                        // count is odd. The stem values are not applied to the outline; each pair
                        // only raises m_iHintCount. Example: 5 operands give a width and 2 hints.
                        case 0x1:
                            float hstem = 0;
                            if (m_oStack.Count % 2 != 0)
                            {
                                hstem = (float)PopBottomDouble();
                                m_fWidth = hstem + m_oType1Dict.NominalWidthX;
                            }
                            float hstemy = (float)PopBottomDouble();
                            float y = (float)PopBottomDouble();
                            // The first pair is read outside the loop, so at least two operands
                            // are expected after any width.
                            m_iHintCount++;
                            while (m_oStack.Count > 0)
                            {
                                float hstemx = (float)PopBottomDouble();
                                float x = (float)PopBottomDouble();
                                m_iHintCount++;
                            }
                            break;

                        // vstem (0x03) is handled like hstem: an odd count gives a width, and each
                        // pair counts one hint.
                        case 0x3:
                            float vstem = 0;
                            if (m_oStack.Count % 2 != 0)
                            {
                                vstem = (float)PopBottomDouble();
                                m_fWidth = vstem + m_oType1Dict.NominalWidthX;
                            }
                            float vstemx = (float)PopBottomDouble();
                            float x2 = (float)PopBottomDouble();
                            m_iHintCount++;
                            while (m_oStack.Count > 0)
                            {
                                float vstemy = (float)PopBottomDouble();
                                float y3 = (float)PopBottomDouble();
                                m_iHintCount++;
                            }
                            break;

                        // 0x12 follows the same pattern: an odd count takes a width first, and
                        // each pair of operands counts as one hint.
                        case 0x12:
                            float hstem3 = 0;
                            if (m_oStack.Count % 2 != 0)
                            {
                                hstem3 = (float)PopBottomDouble();
                                m_fWidth = hstem3 + m_oType1Dict.NominalWidthX;
                            }
                            float hstemy2 = (float)PopBottomDouble();
                            float y2 = (float)PopBottomDouble();
                            m_iHintCount++;
                            while (m_oStack.Count > 0)
                            {
                                float hstemx3 = (float)PopBottomDouble();
                                float x3 = (float)PopBottomDouble();
                                m_iHintCount++;
                            }
                            break;

                        // 0x13 is followed in the stream by mask bytes, one bit per hint. Operands
                        // still on the stack are further stem pairs and are counted as hints
                        // before the mask length is worked out, with a width first if the count is
                        // odd.
                        case 0x13:
                            if (m_oStack.Count % 2 != 0)
                            {
                                float maskWidth = (float)PopBottomDouble();
                                m_fWidth = maskWidth + m_oType1Dict.NominalWidthX;
                            }
                            while (m_oStack.Count > 0)
                            {
                                float mhstemy2 = (float)PopBottomDouble();
                                float my2 = (float)PopBottomDouble();
                                m_iHintCount++;
                            }
                            // The mask length is the hint count rounded up to whole bytes.
                            // Example: 10 hints give (10 + 7) / 8 = 2 bytes, and 8 hints give 1
                            // byte. The bytes are read and discarded so the next read lands on the
                            // next operator.
                            int bytes = (m_iHintCount + 7) / 8;
                            for (int iX = 0; iX < bytes; iX++)
                            {
                                pStream.ReadByte();
                            }
                            break;

                        // 0x14 has the same layout as 0x13: pending operand pairs add hints, and
                        // then (m_iHintCount + 7) / 8 mask bytes are skipped.
                        case 0x14:
                            if (m_oStack.Count % 2 != 0)
                            {
                                float maskWidth = (float)PopBottomDouble();
                                m_fWidth = maskWidth + m_oType1Dict.NominalWidthX;
                            }
                            while (m_oStack.Count > 0)
                            {
                                float mvstemy2 = (float)PopBottomDouble();
                                float my2 = (float)PopBottomDouble();
                                m_iHintCount++;
                            }
                            int bytes2 = (m_iHintCount + 7) / 8;
                            for (int iX = 0; iX < bytes2; iX++)
                            {
                                pStream.ReadByte();
                            }
                            break;

                        // 0x17 follows the hstem pattern as well: an odd count means a width
                        // first, then every pair adds one hint.
                        case 0x17:
                            float hstem2 = 0;
                            if (m_oStack.Count % 2 != 0)
                            {
                                hstem2 = (float)PopBottomDouble();
                                m_fWidth = hstem2 + m_oType1Dict.NominalWidthX;
                            }
                            float hstemy1 = (float)PopBottomDouble();
                            float y1 = (float)PopBottomDouble();
                            m_iHintCount++;
                            while (m_oStack.Count > 0)
                            {
                                float hstemx1 = (float)PopBottomDouble();
                                float x1 = (float)PopBottomDouble();
                                m_iHintCount++;
                            }
                            break;

                        // 0x1d takes the subroutine number from the top of the stack (the last
                        // value pushed) and runs it through the base Parse overload with the flag
                        // true. inProgressParses is passed on so nested calls share the same list.
                        case 0x1d:
                            int intSubIndex = (int)PopTopDouble();
                            Parse(intSubIndex, true, inProgressParses);
                            break;

                        // 0x0a does the same with the flag false. Operands below the index are
                        // left on m_oStack.
                        case 0x0a:
                            int GSubIndex = (int)PopTopDouble();
                            Parse(GSubIndex, false, inProgressParses);
                            break;

                        // return (0x0b) ends this loop, and with it this Parse call.
                        case 0x0b:
                            stop = true;
                            break;

                        // 0x0c is an escape: the next byte selects a two-byte operator.
                        case 0x0c: // 2 BYTES OPCODE
                            byte opcode2 = (byte)pStream.ReadByte();
                            switch (opcode2)
                            {

                                // 0x0c 0x00 does nothing and leaves the stack as it is.
                                case 0x00:
                                    break;
                                // 0x0c 0x05 takes one operand and pushes 1 if it is zero,
                                // otherwise 0.
                                case (0x05):
                                    float notX = (float)PopBottomDouble();
                                    if (notX == 0)
                                    {
                                        PushDouble(1);
                                    }
                                    else
                                    {
                                        PushDouble(0);
                                    }
                                    break;

                                // 0x0c 0x23 takes thirteen operands. The first twelve are drawn as
                                // two consecutive curves in rrcurveto order; the thirteenth is
                                // removed from the stack but does not enter either curve.
                                case (0x23):
                                    float rrc1x1 = (float)PopBottomDouble();
                                    float rrc1y1 = (float)PopBottomDouble();
                                    float rrc1x2 = (float)PopBottomDouble();
                                    float rrc1y2 = (float)PopBottomDouble();
                                    float rrc1x3 = (float)PopBottomDouble();
                                    float rrc1y3 = (float)PopBottomDouble();
                                    float rrc2x1 = (float)PopBottomDouble();
                                    float rrc2y1 = (float)PopBottomDouble();
                                    float rrc2x2 = (float)PopBottomDouble();
                                    float rrc2y2 = (float)PopBottomDouble();
                                    float rrc2x3 = (float)PopBottomDouble();
                                    float rrc2y3 = (float)PopBottomDouble();
                                    float rrc3x1 = (float)PopBottomDouble();
                                    RRCurveTo(rrc1x1, rrc1y1, rrc1x2, rrc1y2, rrc1x3, rrc1y3);
                                    RRCurveTo(rrc2x1, rrc2y1, rrc2x2, rrc2y2, rrc2x3, rrc2y3);
                                    break;

                                // 0x0c 0x22 takes seven operands and draws two curves whose first
                                // and last y deltas are 0. The second curve's middle dy is the
                                // negative of the first's, so the pair ends at the starting
                                // height. Example: hFlex3 = 20 rises 20 in the first curve and
                                // falls 20 in the second.
                                case (0x22):

                                    float hFlex1 = (float)PopBottomDouble();
                                    float hFlex2 = (float)PopBottomDouble();
                                    float hFlex3 = (float)PopBottomDouble();
                                    float hFlex4 = (float)PopBottomDouble();
                                    float hFlex5 = (float)PopBottomDouble();
                                    float hFlex6 = (float)PopBottomDouble();
                                    float hFlex7 = (float)PopBottomDouble();

                                    RRCurveTo(hFlex1, 0, hFlex2, hFlex3, hFlex4, 0);
                                    RRCurveTo(hFlex5, 0, hFlex6, -hFlex3, hFlex7, 0);
                                    break;

                                // 0x0c 0x24 takes nine operands. The last y delta is worked out so
                                // that the second curve ends at the starting height.
                                case (0x24):

                                    float f1 = (float)PopBottomDouble();
                                    float f2 = (float)PopBottomDouble();
                                    float f3 = (float)PopBottomDouble();
                                    float f4 = (float)PopBottomDouble();
                                    float f5 = (float)PopBottomDouble();
                                    float f6 = (float)PopBottomDouble();
                                    float f7 = (float)PopBottomDouble();
                                    float f8 = (float)PopBottomDouble();
                                    float f9 = (float)PopBottomDouble();
                                    // This reduces to -(f2 + f4 + f8) and is computed before
                                    // either curve moves the current point. Example: f2 = 5, f4 =
                                    // 10, f8 = -3 give a final dy of -12, undoing the total rise
                                    // of 12.
                                    float result = m_fCurrentY - (m_fCurrentY + f2 + f4 + f8);
                                    RRCurveTo(f1, f2, f3, f4, f5, 0);
                                    RRCurveTo(f6, 0, f7, f8, f9, result);
                                    break;

                                // 0x0c 0x25 takes eleven operands: five dx, dy pairs and one last
                                // value, which is used along the axis with the larger total
                                // movement.
                                case (0x25):

                                    float fl1 = (float)PopBottomDouble();
                                    float fl2 = (float)PopBottomDouble();
                                    float fl3 = (float)PopBottomDouble();
                                    float fl4 = (float)PopBottomDouble();
                                    float fl5 = (float)PopBottomDouble();
                                    float fl6 = (float)PopBottomDouble();
                                    float fl7 = (float)PopBottomDouble();
                                    float fl8 = (float)PopBottomDouble();
                                    float fl9 = (float)PopBottomDouble();
                                    float fl10 = (float)PopBottomDouble();
                                    float fl11 = (float)PopBottomDouble();
                                    float fl12 = 0;
                                    float fl13 = 0;
                                    float fll = fl1 + fl3 + fl5 + fl7 + fl9;
                                    float flr = fl2 + fl4 + fl6 + fl8 + fl10;
                                    // If the summed x movement is larger in magnitude, the last
                                    // operand becomes the final dx and the final dy cancels the
                                    // summed y. Otherwise the last operand is the final dy and the
                                    // final dx cancels the summed x. Example: sums of 100 in x and
                                    // 5 in y give final deltas of fl11 and -5.
                                    if (Math.Abs(fll) > Math.Abs(flr))
                                    {
                                        fl12 = fl11;
                                        fl13 = -flr;
                                    }
                                    else
                                    {
                                        fl12 = -fll;
                                        fl13 = fl11;
                                    }

                                    RRCurveTo(fl1, fl2, fl3, fl4, fl5, fl6);
                                    RRCurveTo(fl7, fl8, fl9, fl10, fl12, fl13);
                                    break;

                                // Unknown escape operators are only reported through
                                // FontUtil.DebugMessage, and their operands stay on the stack.
                                default:
                                    FontUtil.DebugMessage("Fonts\\CFF",
                                        "BuildCharType2 2BYTE Command Not Implemented"
                                        + opcode2
                                        );
                                    break;
                            }
                            break;

                        // Unknown single-byte operators are reported the same way and also leave
                        // the stack untouched.
                        default:
                            FontUtil.DebugMessage("Fonts\\CFF",
                                "BuildCharType2 Command Not Implemented"
                                + opcode);
                            break;
                    }
				}
			}
		}
    }
}
