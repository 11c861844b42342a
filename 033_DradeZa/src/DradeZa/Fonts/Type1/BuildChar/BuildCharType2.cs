/*
 * Decodes a Type 2 (CFF) charstring byte stream into the glyph outline held in m_oGraphicsPath and
 * sets the advance width in m_fWidth. Parse reads one byte at a time: bytes that encode numbers
 * are pushed onto the shared operand stack m_oStack, and operator bytes consume those operands to
 * move the current point m_oCurrentPoint, add lines or curves, count stem hints, or run
 * subroutines. Init must run first so the width starts at the font's default and the stem count
 * starts at zero. Subroutine calls go through CallSubr, which re-enters parsing with the same
 * stack, current point and path, and caps the nesting depth. An endchar with four operands builds
 * two more glyphs with new BuildCharType2 instances and merges their paths.
 */
using System;
using System.IO;

using Mirilix.PostScript.PSTypes;

namespace DradeZa.Fonts.Type1.BuildChar
{
    /// <summary>
    /// Type 2 charstring interpreter built on ABuildChar, whose fields (operand stack, graphics
    /// path, current point, width, font dictionary) it reads and updates while parsing.
    /// </summary>
    internal class BuildCharType2 : DradeZa.Fonts.Type1.BuildChar.ABuildChar
    {
        #region Private Variables
        
        /// <summary>
        /// Number of stem hints declared so far in the glyph; hintmask and cntrmask use it to work
        /// out how many mask bytes follow them in the stream. Init resets it to zero for each
        /// glyph.
        /// </summary>
        private int m_iStemCount;

        /// <summary>
        /// Current nesting depth of subroutine calls
        /// </summary>
        private int m_iSubrDepth;

        /// <summary>
        /// Maximum subroutine nesting depth allowed by the Type 2 charstring format
        /// </summary>
        private const int MaxSubrDepth = 10;

        #endregion
        
        #region Public Methods
        /// <summary>
        /// Builds an ordinary glyph, passing false for the seac flag to the base class.
        /// </summary>
        public BuildCharType2(Type1Font pFont, Mirilix.PostScript.PSTypes.PSArray pEncodings, int pCode) : base(pFont, pEncodings, pCode, false)
        {
        }
        
        /// <summary>
        /// Lets the caller set the seac flag; endchar uses this with true to build the base and
        /// accent glyphs of a composite character.
        /// </summary>
        public BuildCharType2(Type1Font pFont, Mirilix.PostScript.PSTypes.PSArray pEncodings, int pCode, bool pSeac) : base(pFont, pEncodings, pCode, pSeac)
        {
        }

        #endregion
        
        #region Protected Methods
        
        /// <summary>
        /// This function is called after the graphic path has been cleared. It sets
        /// the default width and resets the stem count
        /// </summary>
        protected override void Init()
        {
            // Used when no charstring operator supplies an explicit width; any width operand found
            // later replaces this value with NominalWidthX plus that operand.
            m_fWidth = m_oType1Dict.DefaultWidthX();
            m_iStemCount = 0;
        }
        
        /// <summary>
        /// Adds the Type 2 subroutine bias to a stored subroutine operand, choosing the bias from
        /// the size of the subroutine array. For example, with 500 subroutines the bias is 107, so
        /// operand -107 gives index 0; with 2000 subroutines it is 1131; with 40000 it is 32768.
        /// </summary>
        internal override int Bias(PSArray pSubrs, int pIndex)
        {
            // The count is compared against the two size limits below, and the first limit the
            // array falls under decides the bias.
            int lCount = (int)pSubrs.Count;
            
            if (lCount < 1240)
                return pIndex + 107;
            
            if (lCount < 33900)
                return pIndex + 1131;
            
            return pIndex + 32768;
        }
        
        /// <summary>
        /// Runs a local or global subroutine, keeping the nesting within the format's limit
        /// </summary>
        private void CallSubr(int pIndex, bool pGlobal)
        {
            // Once the depth reaches MaxSubrDepth, the call is reported and skipped instead of
            // parsed, and any operands on the stack stay there for the next operator.
            if (m_iSubrDepth >= MaxSubrDepth)
            {
                DradeZa.Util.PDFUtil.Report.MsgSilent("Fonts\\CFF", "BuildCharType2 Subroutine Nesting Too Deep" + pIndex);
                return;
            }

            // The depth goes up before parsing and comes back down in the finally block. This
            // keeps the count right even if parsing throws, so a failed subroutine does not leave
            // later calls looking deeper than they are.
            m_iSubrDepth++;
            try
            {
                // Runs the subroutine through the Parse overload that takes an index and a global
                // flag. The subroutine shares the operand stack, current point and path with the
                // caller, so operands it leaves behind are still there when control comes back.
                Parse(pIndex, pGlobal);
            }
            finally
            {
                m_iSubrDepth--;
            }
        }
        
        /// <summary>
        /// Parse each of the type 2 charstring commands
        /// </summary>
        protected override void Parse(System.IO.Stream pStream)
        {
            // Set by endchar and return; it stops this loop, so a return inside a subroutine hands
            // control back to the calling level.
            bool lEnd = false;
            
            while (!lEnd)
            {
                // Reaching the end of the stream ends the glyph without closing the last figure,
                // unlike endchar.
                int lInt = pStream.ReadByte();
                
                if (lInt == -1)
                    return;
                
                byte lByte = (byte)lInt;
                
                // Single-byte integers: the byte minus 139, covering -107 to 107.
                if (lByte >= 32 && lByte <= 246)
                {
                    // For example, byte 139 gives 0, 32 gives -107 and 246 gives 107.
                    int a = lByte - 0x8B;
                    
                    PushDouble(a);
                }
                else if (lByte >= 247 && lByte <= 250)
                {
                    // Reads the second byte of a two-byte positive integer.
                    byte b = (byte)pStream.ReadByte();
                    // Covers 108 to 1131. For example, bytes 247 0 give 108, and bytes 250 255
                    // give 3*256 + 255 + 108 = 1131.
                    int a = ((lByte - 247) * 0x100) + b + 108;

                    PushDouble(a);
                }
                else if (lByte >= 251 && lByte <= 254)
                {
                    byte b = (byte)pStream.ReadByte();
                    // Mirror of the positive case, covering -108 to -1131. For example, bytes 251
                    // 0 give -108.
                    int a = -((lByte- 251) * 0x100) - b - 108;

                    PushDouble(a);
                }
                else if (lByte == 255)
                {
#region long int
                    // These four reads follow byte 255 in order: the integer part's high and low
                    // bytes, then the fraction's high and low bytes.
                    int a = pStream.ReadByte();
                    
                    int c = pStream.ReadByte();
                    
                    int c1 = pStream.ReadByte();
                    
                    int c2 = pStream.ReadByte();
                    
                    // The four bytes form a signed 16.16 fixed-point value: the first two are the
                    // signed integer part, the last two the fraction. Example: bytes 00 01 80 00
                    // give 1 + 32768/65536, 1.5.
                    short lInteger = (short)((a << 8) + c);
                    // The fraction part is unsigned, so it only ever adds between 0 and just under
                    // 1 to the signed integer part.
                    ushort lFraction = (ushort)((c1 << 8) + c2);
                
                    double d = lInteger + (lFraction / 65536.0);

                    PushDouble(d);
#endregion
                }
                else if (lByte == 28)
                {
#region short int
                    // Byte 28 is followed by a big-endian signed 16-bit integer.
                    int b = pStream.ReadByte();
                    int c = pStream.ReadByte();
                    
                    // The cast to short makes the high bit the sign. For example, bytes FF FE give
                    // -2.
                    short a = (short)((b << 8) + c);

                    PushDouble(a);
#endregion
                }
                else
                
                switch (lByte)
                {
                    case 14:    /* endchar */
                    {
#region endchar
                        // An endchar normally takes either 0 or 4 operands, so a remainder of 1
                        // when dividing by 4 means an extra leading width operand. It is removed
                        // first so that the 4-operand test below sees only the composite
                        // arguments.
                        if (((m_oStack.Count % 4) == 1))
                        {
                            float a = (float)PopBottomDouble();
                            m_fWidth = a + m_oType1Dict.NominalWidthX();
                        }

                        // Four operands make a composite glyph: a horizontal and vertical offset
                        // for the accent, then the character codes of the base glyph and the
                        // accent glyph.
                        if (m_oStack.Count == 4)
                        {
                            float a = (float)PopBottomDouble();
                            float b = (float)PopBottomDouble();
                    
                            int c1 = (int)PopBottomDouble();
                            int c2 = (int)PopBottomDouble();
                
                            // The base and accent are each built as separate glyphs with the seac
                            // flag set, and their paths are read through the GraphicsPath
                            // property.
                            BuildCharType2 bc1 = new BuildCharType2(m_oFont, m_oEncodings, c1, true);
                    
                            BuildCharType2 bc2 = new BuildCharType2(m_oFont, m_oEncodings, c2, true);
                    
                            System.Drawing.Drawing2D.GraphicsPath gp1 = bc1.GraphicsPath;
                            System.Drawing.Drawing2D.GraphicsPath gp2 = bc2.GraphicsPath;
                    
                            // The two outlines are merged only when both have points; if either is
                            // empty, neither is added.
                            if (gp1.PointCount > 0 && gp2.PointCount > 0)
                            {
                                // Pure translation by (a, b), applied to the accent's path only,
                                // so the base glyph stays at the origin.
                                System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, a, b);
                        
                                gp2.Transform(m);
                        
                                // The matrix is only needed for the one Transform call, so it is
                                // disposed right away.
                                m.Dispose();
                        
                                // Passing false for the connect argument keeps each added figure
                                // separate instead of joining it to the previous one.
                                m_oGraphicsPath.AddPath(gp1, false);
                                m_oGraphicsPath.AddPath(gp2, false);
                            }
                        }
                    
                        lEnd = true;
                        // Closes the last contour, since no further moveto will do it.
                        m_oGraphicsPath.CloseFigure();
                        break;
#endregion
                    }
                    case 22:    /* hmoveto */
                    {
#region hmoveto
                        // hmoveto takes one operand, so a count of 2 means the first is a width.
                        if (m_oStack.Count == 2)
                        {
                            float a = (float)PopBottomDouble();
                            m_fWidth = a + m_oType1Dict.NominalWidthX();
                        }
                    
                        // Every moveto closes the current figure first, so the next segment starts
                        // a new contour. The move itself only changes m_oCurrentPoint and adds no
                        // point to the path.
                        m_oGraphicsPath.CloseFigure();
                    
                        float d = (float)PopBottomDouble();

                        m_oCurrentPoint.X += d;
                        
                        break;
#endregion
                    }
                    case 6:    /* hlineto */
                    {
#region hlineto
                        // With an odd count the sequence starts with a lone horizontal line, then
                        // alternates vertical and horizontal in pairs. With an even count it
                        // alternates horizontal and vertical from the start. For example, operands
                        // 10 20 30 draw right 10, up 20, then right 30.
                        if (m_oStack.Count % 2 == 1)
                        {
                            float d1 = (float)PopBottomDouble();
                            m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + d1, m_oCurrentPoint.Y);
                            m_oCurrentPoint.X += d1;
                
                            // After the first horizontal line an even number of operands remains,
                            // so each pass takes exactly one vertical and one horizontal delta.
                            while (m_oStack.Count > 0)
                            {
                                float d2 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X, m_oCurrentPoint.Y + d2);
                                m_oCurrentPoint.Y += d2;
                        
                                float d3 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + d3, m_oCurrentPoint.Y);
                                m_oCurrentPoint.X += d3;
                            }
                        }
                        else
                        {
                            while (m_oStack.Count > 0)
                            {
                                float d1 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + d1, m_oCurrentPoint.Y);
                                m_oCurrentPoint.X += d1;
                        
                                float d2 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X, m_oCurrentPoint.Y + d2);
                                m_oCurrentPoint.Y += d2;
                            }
                        }
                    
                        break;
#endregion
                    }
                    case 5:    /* rlineto */
                    {
#region rlineto
                        // Takes operands two at a time as a dx, dy pair; each line starts where
                        // the previous one ended.
                        while (m_oStack.Count > 0)
                        {
                            float a = (float)PopBottomDouble();
                            float b = (float)PopBottomDouble();

                            m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y,  m_oCurrentPoint.X + a, m_oCurrentPoint.Y + b);

                            m_oCurrentPoint.X += a;
                            m_oCurrentPoint.Y += b;
                        }
                        break;
#endregion
                    }
                    case 21:    /* rmoveto */
                    {
#region rmoveto
                        // rmoveto takes two operands, so a count of 3 means the first is a width.
                        if (m_oStack.Count == 3) {
                            float a = (float)PopBottomDouble();
                            m_fWidth = a + m_oType1Dict.NominalWidthX();
                        }
                    
                        m_oGraphicsPath.CloseFigure();
                    
                        float b = (float)PopBottomDouble();
                        float c = (float)PopBottomDouble();

                        // The move is relative, so both deltas add to the current point.
                        m_oCurrentPoint.X += b;
                        m_oCurrentPoint.Y += c;

                        break;
#endregion
                    }
                    case 7:    /* vlineto */
                    {
#region vlineto
                        // The mirror of hlineto: an odd count starts with a lone vertical line,
                        // and an even count alternates vertical then horizontal from the start.
                        if (m_oStack.Count % 2 == 1)
                        {
                            float d1 = (float)PopBottomDouble();
                            m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X, m_oCurrentPoint.Y + d1);
                            m_oCurrentPoint.Y += d1;
                
                            while (m_oStack.Count > 0)
                            {
                                float d2 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + d2, m_oCurrentPoint.Y);
                                m_oCurrentPoint.X += d2;
                        
                                float d3 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X, m_oCurrentPoint.Y + d3);
                                m_oCurrentPoint.Y += d3;
                            }
                        }
                        else
                        {
                            while (m_oStack.Count > 0)
                            {
                                float d1 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X, m_oCurrentPoint.Y + d1);
                                m_oCurrentPoint.Y += d1;
                        
                                float d2 = (float)PopBottomDouble();
                                m_oGraphicsPath.AddLine (m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + d2, m_oCurrentPoint.Y);
                                m_oCurrentPoint.X += d2;
                            }
                        }
                    
                        break;
#endregion
                    }
                    case 8:    /* rrcurveto */
                    {
#region rrcurveto
                        // Takes operands in groups of six: the relative offsets of the two control
                        // points and the end point of each curve, handed to RRCurveTo.
                        while (m_oStack.Count > 0)
                        {
                            float a = (float)PopBottomDouble();
                            float a1 = (float)PopBottomDouble();
                    
                            float d = (float)PopBottomDouble();
                            float d1 = (float)PopBottomDouble();
                    
                            float f = (float)PopBottomDouble();
                            float f1 = (float)PopBottomDouble();
                    
				            RRCurveTo (a, a1, d, d1, f, f1);
                        }
                        break;
#endregion
                    }
                    case 24:    /* rcurveline */
                    {
#region rcurveline

                        // Every group of six except the last two operands is a curve; the two left
                        // over form one final line.
                        while (m_oStack.Count > 2)
                        {
                            float a = (float)PopBottomDouble();
                            float a1 = (float)PopBottomDouble();
                    
                            float c = (float)PopBottomDouble();
                            float c1 = (float)PopBottomDouble();
                    
                            float d = (float)PopBottomDouble();
                            float d1 = (float)PopBottomDouble();

                            RRCurveTo (a, a1, c, c1, d, d1);                            
                        }

                        // lineto
                        float b = (float)PopBottomDouble();
                        float b1 = (float)PopBottomDouble();

                        m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + b, m_oCurrentPoint.Y + b1);

                        m_oCurrentPoint.X += b;
                        m_oCurrentPoint.Y += b1;
                        break;
#endregion
                    }
                    case 25:    /* rlinecurve */
                    {
#region rlinecurve

                        // Mirror of rcurveline: pairs are lines while more than six operands
                        // remain, and the last six are one curve.
                        while (m_oStack.Count > 6)
                        {
                            float a = (float)PopBottomDouble();
                            float a1 = (float)PopBottomDouble();

                            m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + a, m_oCurrentPoint.Y + a1);

                            m_oCurrentPoint.X += a;
                            m_oCurrentPoint.Y += a1;
                        }

                        float b = (float)PopBottomDouble();
                        float b1 = (float)PopBottomDouble();
                        float b2 = (float)PopBottomDouble();
                        float b3 = (float)PopBottomDouble();
                        float b4 = (float)PopBottomDouble();
                        float b5 = (float)PopBottomDouble();

                        RRCurveTo(b, b1, b2, b3, b4, b5);
                        break;
#endregion
                    }
                    case 4:    /* vmoveto */
                    {
#region vmoveto
                        // vmoveto takes one operand, so a count of 2 means the first is a width.
                        if (m_oStack.Count == 2)
                        {
                            float a = (float)PopBottomDouble();
                            m_fWidth = a + m_oType1Dict.NominalWidthX();
                        }
                    
                        m_oGraphicsPath.CloseFigure();
                    
                        float d = (float)PopBottomDouble();

                        m_oCurrentPoint.Y += d;
                        
                        break;
#endregion
                    }
                    case 1:    /* hstem */
                    {
#region hstem
                        // Stem operands come in pairs (position and width), so an odd count means
                        // a leading width operand.
                        if (m_oStack.Count % 2 != 0)
                        {
                            float d = (float)PopBottomDouble();
                            m_fWidth = d + m_oType1Dict.NominalWidthX();
                        }

                        // The hint values are discarded; only the number of stems is kept, because
                        // it decides the size of later hint masks.
                        PopBottomDouble();
                        PopBottomDouble();
                        m_iStemCount++;
                        
                        // Each further pair adds one more stem.
                        while (m_oStack.Count > 0)
                        {
                            PopBottomDouble();
                            PopBottomDouble();
                            m_iStemCount++;
                        }
                        break;
#endregion
                    }
                    case 3:    /* vstem */
                    {
#region vstem
                        if (m_oStack.Count % 2 != 0)
                        {
                            float d = (float)PopBottomDouble();
                            m_fWidth = d + m_oType1Dict.NominalWidthX();
                        }

                        PopBottomDouble();
                        PopBottomDouble();
                        m_iStemCount++;
                        
                        while (m_oStack.Count > 0)
                        {
                            PopBottomDouble();
                            PopBottomDouble();
                            m_iStemCount++;
                        }
                        break;
#endregion
                    }
                    case 18:    /* hstemhm */
                    {
#region hstemhm
                        if (m_oStack.Count % 2 != 0)
                        {
                            float d = (float)PopBottomDouble();
                            m_fWidth = d + m_oType1Dict.NominalWidthX();
                        }

                        PopBottomDouble();
                        PopBottomDouble();
                        m_iStemCount++;
                        
                        while (m_oStack.Count > 0)
                        {
                            PopBottomDouble();
                            PopBottomDouble();
                            m_iStemCount++;
                        }
                        
                        break;
#endregion
                    }
                    case 19:    /* hintmask */
                    {
#region hintmask
                        // An odd count means a leading width operand, by the same even-pair rule
                        // as the stem operators.
                        if (m_oStack.Count % 2 != 0)
                        {
                            float d = (float)PopBottomDouble();
                            m_fWidth = d + m_oType1Dict.NominalWidthX();
                        }

                        // Operand pairs still on the stack before a hintmask count as extra stems,
                        // so they add to the stem total before the mask size is computed.
                        while (m_oStack.Count > 0)
                        {
                            PopBottomDouble();
                            PopBottomDouble();
                            m_iStemCount++;
                        }

                        // One mask bit per stem, rounded up to whole bytes. For example, 9 stems
                        // need (9 + 7) / 8 = 2 bytes.
                        int lMaskBytes = (m_iStemCount + 7) / 8;

                        // The mask bytes are skipped because this code does not apply hinting, but
                        // they must be read so the next byte is an operator or number.
                        for (int i = 0; i < lMaskBytes; i++)
                            pStream.ReadByte();

                        break;
#endregion
                    }
                    case 20:    /* cntrmask */
                    {
#region cntrmask
                        if (m_oStack.Count % 2 != 0)
                        {
                            float d = (float)PopBottomDouble();
                            m_fWidth = d + m_oType1Dict.NominalWidthX();
                        }

                        // cntrmask counts leftover pairs as stems and skips its mask bytes the
                        // same way hintmask does.
                        while (m_oStack.Count > 0)
                        {
                            PopBottomDouble();
                            PopBottomDouble();
                            m_iStemCount++;
                        }

                        int lMaskBytes = (m_iStemCount + 7) / 8;

                        for (int i = 0; i < lMaskBytes; i++)
                            pStream.ReadByte();

                        break;
#endregion
                    }
                    case 23:    /* vstemhm */
                    {
#region vstemhm
                        // Same handling as hstemhm: an optional width, then one stem counted for
                        // every operand pair.
                        if (m_oStack.Count % 2 != 0)
                        {
                            float d = (float)PopBottomDouble();
                            m_fWidth = d + m_oType1Dict.NominalWidthX();
                        }

                        PopBottomDouble();
                        PopBottomDouble();
                        m_iStemCount++;
                        
                        while (m_oStack.Count > 0)
                        {
                            PopBottomDouble();
                            PopBottomDouble();
                            m_iStemCount++;
                        }
                        break;
#endregion
                    }
                    case 26:    /* vcurveto */
                    {
#region vcurveto
                        // A count that is not a multiple of 4 means an extra leading horizontal
                        // delta, which is used only as the first control point's dx of the first
                        // curve.
                        float b = 0;
                
                        if((m_oStack.Count % 4) != 0)                        
                            b = (float)PopBottomDouble();
                    
                        while (m_oStack.Count > 0)
                        {
                            float a = (float)PopBottomDouble();
                            float a1 = (float)PopBottomDouble();
                    
                            float c = (float)PopBottomDouble();
                            float c1 = (float)PopBottomDouble();
                    
                            // Each curve starts and ends vertically: the end point's dx is 0, and
                            // b is zero for every curve after the first.
                            RRCurveTo (b, a, a1, c, 0, c1);
                        
                            b = 0;
                        }
                    
                        break;
#endregion
                    }
                    case 27:    /* hcurveto */
                    {
#region hcurveto
                        // Mirror of the case above: the optional leading value is a vertical delta
                        // for the first control point only.
                        float b = 0;
                
                        if((m_oStack.Count % 4) != 0)
                            b = (float)PopBottomDouble();
                        
                        while (m_oStack.Count > 0)
                        {
                            float a = (float) PopBottomDouble();
                            float a1 = (float) PopBottomDouble();
                    
                            float c = (float) PopBottomDouble();
                            float c1 = (float) PopBottomDouble();
                    
                            // Each curve starts and ends horizontally: the end point's dy is 0.
                            RRCurveTo (a, b, a1, c, c1, 0);
                        
                            b = 0;
                        }
                        break;
#endregion
                    }
                    case 30:    /* vhcurveto */
                    {
#region vhcurveto
                        // A count of 8n or 8n+1 is read as pairs of curves that start vertical and
                        // then alternate direction. A count of 4 or 4 plus a multiple of 8 (with
                        // an optional extra operand) is read as one vertical-start curve, then
                        // pairs that start horizontal.
                        if (m_oStack.Count % 8 == 0 || (m_oStack.Count - 1) % 8 == 0)
                        {
                            while (m_oStack.Count > 0)
                            {
                                float b2 = (float) PopBottomDouble();
                                float b3 = (float) PopBottomDouble();
                                float b4 = (float) PopBottomDouble();
                                float b5 = (float) PopBottomDouble();
                                // First curve of the pair: starts vertical (dx1 = 0) and ends
                                // horizontal (dy3 = 0).
                                RRCurveTo (0, b2, b3, b4, b5, 0);
                        
                                float c2 = (float) PopBottomDouble();
                                float c3 = (float) PopBottomDouble();
                                float c4 = (float) PopBottomDouble();
                                float c5 = (float) PopBottomDouble();
                        
                                float c6 = 0;
                        
                                // An optional extra operand is taken only when exactly one value
                                // is left, so it can only affect the last curve, giving it a
                                // non-zero end dx.
                                if(m_oStack.Count == 1)
                                    c6 = (float) PopBottomDouble();

                                // Second curve: starts horizontal (dy1 = 0) and ends vertical,
                                // with c6 as the optional end dx.
                                RRCurveTo (c2, 0, c3, c4, c6, c5);                        
                            }
                        }
                        else
                        {
                            float b2 = (float) PopBottomDouble();
                            float b3 = (float) PopBottomDouble();
                            float b4 = (float) PopBottomDouble();
                            float b5 = (float) PopBottomDouble();
                            float b6 = 0;
                    
                            // When only one operand remains after these four, this curve is the
                            // last one, and the extra value becomes its end dy.
                            if(m_oStack.Count == 1)
                                b6 = (float) PopBottomDouble();
                        
                            RRCurveTo (0, b2, b3, b4, b5, b6);
                        
                            while (m_oStack.Count > 0)
                            {
                                float a = (float) PopBottomDouble();
                                float a1 = (float) PopBottomDouble();
                                float a2 = (float) PopBottomDouble();
                                float a3 = (float) PopBottomDouble();
                        
                                // Inside the loop each pair begins with a horizontal-start,
                                // vertical-end curve.
                                RRCurveTo (a, 0, a1, a2, 0, a3);
                        
                                float d = (float) PopBottomDouble();
                                float d1 = (float) PopBottomDouble();
                                float d2 = (float) PopBottomDouble();
                                float d3 = (float) PopBottomDouble();
                        
                                float d4 = 0;
                        
                                if(m_oStack.Count == 1)
                                    d4 = (float) PopBottomDouble();
                                    
                                // The following curve starts vertical and ends horizontal, with
                                // the optional last operand as its end dy.
                                RRCurveTo (0, d, d1, d2, d3, d4);
                            }
                        }
                        
                        break;
#endregion
                    }
                    case 31:    /* hvcurveto */
                    {
#region hvcurveto
                        // Same grouping rules as vhcurveto, but the first curve starts horizontal
                        // instead of vertical.
                        if (m_oStack.Count % 8 == 0 || (m_oStack.Count - 1) % 8 == 0)
                        {
                            while (m_oStack.Count > 0)
                            {
                                float b = (float) PopBottomDouble();
                                float b1 = (float) PopBottomDouble();
                                float b2 = (float) PopBottomDouble();
                                float b3 = (float) PopBottomDouble();
                        
                                // Starts horizontal (dy1 = 0) and ends vertical (dx3 = 0).
                                RRCurveTo (b, 0, b1, b2, 0, b3);
                        
                                float c = (float) PopBottomDouble();
                                float c1 = (float) PopBottomDouble();
                                float c2 = (float) PopBottomDouble();
                                float c3 = (float) PopBottomDouble();
                        
                                float c4 = 0;
                        
                                if(m_oStack.Count == 1)
                                    c4 = (float) PopBottomDouble();
                        
                                // Starts vertical and ends horizontal; the optional single
                                // leftover operand becomes the end dy.
                                RRCurveTo (0, c, c1, c2, c3, c4);
                            }
                        }
                        else
                        {
                            float b = (float) PopBottomDouble();
                            float b1 = (float) PopBottomDouble();
                            float b2 = (float) PopBottomDouble();
                            float b3 = (float) PopBottomDouble();
                            float b4 = 0;
                    
                            if(m_oStack.Count == 1)
                                b4 = (float) PopBottomDouble();
                        
                            // The optional value, read when exactly one operand remains, is passed
                            // as the end dx of this only or first curve.
                            RRCurveTo (b, 0, b1, b2, b4, b3);
                    
                            while (m_oStack.Count > 0)
                            {
                                float a = (float) PopBottomDouble();
                                float a1 = (float) PopBottomDouble();
                                float a2 = (float) PopBottomDouble();
                                float a3 = (float) PopBottomDouble();
                        
                                RRCurveTo (0, a, a1, a2, a3, 0);
                        
                                float d = (float) PopBottomDouble();
                                float d1 = (float) PopBottomDouble();
                                float d2 = (float) PopBottomDouble();
                                float d3 = (float) PopBottomDouble();
                        
                                float d4 = 0;
                        
                                if(m_oStack.Count == 1)
                                    d4 = (float) PopBottomDouble();

                                // Closes each pair with a horizontal-start curve whose optional
                                // end dx comes from a single leftover operand.
                                RRCurveTo (d, 0, d1, d2, d4, d3);

                            }
                        }
                    
                        break;
#endregion
                    }
                    case 29:
#region globalsubr
                    {
                        // The subroutine number is popped with PopTopDouble, while every other
                        // operator here pops with PopBottomDouble. The raw value is passed to
                        // CallSubr with no bias added in this method.
                        int local = (int) PopTopDouble();
                        CallSubr (local, true);
                        break;
#endregion
                    }
                    case 10:
#region subr
                    {
                        // Same as the global call, but with the flag set to false to select the
                        // local subroutines.
                        int local = (int) PopTopDouble();
                        CallSubr(local, false);
                        break;
#endregion
                    }
                    case 11: /* return */
#region return
                    {
                        // Ends only this level of parsing; the glyph continues in the code that
                        // called the subroutine.
                        lEnd = true;
                        break;
#endregion
                    }
                    case 12:    /* escaped byte */
                    {
#region escaped byte
                        // Opcode 12 is followed by a second byte that picks the actual operator.
                        byte lNextByte = (byte)pStream.ReadByte();
                
                        switch (lNextByte)
                        {
                            // No operands are used, so nothing changes.
                            case 0:    /* dotsection */
                                break;
                            case 5:    /* not */
                            {
                                // Logical not: pushes 1 when the operand is 0 and pushes 0
                                // otherwise.
                                float c10 = (float) PopBottomDouble();
                                
                                if (c10 != 0)
                                {
                                    PushDouble(0);
                                    break; 
                                }

                                PushDouble(1);
                                break;
                            }
                            case 35:    /* flex */
                            {
                                // flex takes twelve deltas for two curves, then a thirteenth
                                // operand.
                                float a2 = (float) PopBottomDouble();
                                float a3 = (float) PopBottomDouble();
                                float a4 = (float) PopBottomDouble();
                                float a5 = (float) PopBottomDouble();
                                float a6 = (float) PopBottomDouble();
                                float a7 = (float) PopBottomDouble();
                                float a8 = (float) PopBottomDouble();
                                float a9 = (float) PopBottomDouble();
                                float a10 = (float) PopBottomDouble();
                                float a11 = (float) PopBottomDouble();
                                float a12 = (float) PopBottomDouble();
                                float a13 = (float) PopBottomDouble();

                                // The thirteenth operand is removed and not used; both curves are
                                // always drawn.
                                PopBottomDouble();

                                RRCurveTo(a2, a3, a4, a5, a6, a7);
                                RRCurveTo(a8, a9, a10, a11, a12, a13);
                                break;
                            }
                            case 34:    /* hflex */
                            {
                                float a = (float) PopBottomDouble();
                                float a1 = (float) PopBottomDouble();
                                float a2 = (float) PopBottomDouble();
                                float a3 = (float) PopBottomDouble();
                                float a4 = (float) PopBottomDouble();
                                float a5 = (float) PopBottomDouble();
                                float a6 = (float) PopBottomDouble();
                                    
                                // hflex takes seven operands. The first curve's second control
                                // point rises by a2, and the end points of both curves have dy 0.
                                RRCurveTo(a, 0, a1, a2, a3, 0);
                                // Passing -a2 as the second curve's second control dy brings the
                                // outline back to its starting height. For example, a2 = 5 gives
                                // dy values of 5 then -5.
                                RRCurveTo(a4, 0, a5, -a2, a6, 0);
                                break;
                            }    
                            case 36:    /* hflex1 */
                            {
                                float a = (float) PopBottomDouble();
                                float a1 = (float) PopBottomDouble();
                                float a2 = (float) PopBottomDouble();
                                float a3 = (float) PopBottomDouble();
                                float a4 = (float) PopBottomDouble();
                                float a5 = (float) PopBottomDouble();
                                float a6 = (float) PopBottomDouble();
                                float a7 = (float) PopBottomDouble();
                                float a8 = (float) PopBottomDouble();
                                float y = m_oCurrentPoint.Y;
                                // Works out to -(a1 + a3 + a7), since y cancels. It is the end dy
                                // that brings the second curve back to the starting height. For
                                // example, a1 = 2, a3 = 3, a7 = -1 give d6 = -4.
                                float d6 = y - (y + a1 + a3 + a7);

                                // The first curve's end point takes dy 0, and the second curve's
                                // first control point takes dy 0, as set by the arguments passed
                                // to RRCurveTo.
                                RRCurveTo(a, a1, a2, a3, a4, 0);
                                RRCurveTo(a5, 0, a6, a7, a8, d6);
                                break;
                            }
                            case 37:    /* flex1 */
                            {
                                float a = (float) PopBottomDouble();
                                float a1 = (float) PopBottomDouble();
                                float a2 = (float) PopBottomDouble();
                                float a3 = (float) PopBottomDouble();
                                float a4 = (float) PopBottomDouble();
                                float a5 = (float) PopBottomDouble();
                                float a6 = (float) PopBottomDouble();
                                float a7 = (float) PopBottomDouble();
                                float a8 = (float) PopBottomDouble();
                                float a9 = (float) PopBottomDouble();
                                float a10 = (float) PopBottomDouble();

                                float c = 0;
                                float d = 0;
                                // flex1's last operand lies along whichever axis has the larger
                                // total travel; the other axis returns to the start. A tie puts
                                // it on y.
                                float c9 = a + a2 + a4 + a6 + a8;
                                // Both totals sum the five dx values and the five dy values that
                                // come before the last operand. For example, x deltas of 10 each
                                // (total 50) against y deltas summing to 2: 50 is larger, so the
                                // last operand becomes the end dx and the end dy is -2.
                                float d2 = a1 + a3 + a5 + a7 + a9;

                                if(System.Math.Abs(c9) > System.Math.Abs(d2))
                                {
                                    c = a10;
                                    d = -d2;
                                }
                                else
                                {
                                    c = -c9;
                                    d = a10;
                                }

                                // The first curve uses the first six deltas directly; the second
                                // uses the next four plus the end point worked out above.
                                RRCurveTo(a, a1, a2, a3, a4, a5);
                                RRCurveTo(a6, a7, a8, a9, c, d);    
                                break;
                            }
                            default: 
                                // Any other escaped operator is reported and ignored; its operands
                                // stay on the stack for the next operator.
                                DradeZa.Util.PDFUtil.Report.MsgSilent("Fonts\\CFF", "BuildCharType2 2BYTE Command Not Implemented" + lNextByte);
                                break;
                        }
                        break;
#endregion
                    }
                    default:
                        // Unknown one-byte operators are also reported and skipped while parsing
                        // continues. Operands already pushed are not cleared.
                        DradeZa.Util.PDFUtil.Report.MsgSilent("Fonts\\CFF", "BuildCharType2 Command Not Implemented" + lByte);
                        break;
                }    
            }
        }
        #endregion
    }
}
