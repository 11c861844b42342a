/*
 * Interprets a Type 1 charstring byte by byte. Numbers are decoded onto the operand stack, and
 * drawing operators act on the current point and path held by the base class. Path operators take
 * their operands from the bottom of the stack, while subroutine, othersubr and div operators take
 * theirs from the top. Subroutine calls recurse through the base class's Parse(int, bool) up to a
 * depth limit. Flex is assembled across othersubr calls 1, 2 and 0, and seac builds two component
 * glyphs and merges their paths. Parsing stops on endchar, on return, or at the end of the stream.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Support;

namespace DradeZa.Fonts.Type1.BuildChar
{
	/// <summary>
	/// Summary description for BuildCharType1.
	/// </summary>
	internal class BuildCharType1 : ABuildChar
	{
		# region Instance Variables

        /// <summary>
        /// Flex state: 14 floats hold seven recorded (x, y) points, m_iFlexArgCount counts how many
        /// are filled, and m_oFlexStartPt is where the flex began.
        /// </summary>
        private float[] m_afFlexArgs;
        private int m_iFlexArgCount;
        private PointF m_oFlexStartPt;

        /// <summary>
        /// These hold the first operands of hsbw or sbw, the position drawing starts from; seac
        /// uses them to place the accent.
        /// </summary>
        private int m_iWidthX;
        private int m_iWidthY;

        // Type 1 subroutine nesting limit
        private const int MAX_SUBR_DEPTH = 10;
        /// <summary>
        /// Nesting level of subroutine calls. It is read during the base constructor, so it starts
        /// at the default 0.
        /// </summary>
        private int m_iSubrDepth;

		# endregion Instance Variables

		
		// *****************************************************************************
		public BuildCharType1(Type1Font pFont, PSArray pEncodings, int pCode)
			: base(pFont, pEncodings, pCode, false)
		{
            // This body runs after the base constructor has already parsed the glyph, so these
            // zeroes do not affect parsing.
            m_iWidthX = 0;
            m_iWidthY = 0;
        }
        
        // *****************************************************************************
		public BuildCharType1(Type1Font pFont, PSArray pEncodings, int pCode, bool pSeac)
			: base(pFont, pEncodings, pCode, pSeac)
		{
            // With pSeac true, the base class resolves the code through the standard encoding and
            // leaves the path untransformed.
            m_iWidthX = 0;
            m_iWidthY = 0;
        }

		// *****************************************************************************
		protected override void Init()
		{
			// Called by the base constructor just before Parse, so flex state must be reset here
			// rather than in a constructor body.
			m_afFlexArgs	= null;
            m_iFlexArgCount = 0;
            m_oFlexStartPt = PointF.Empty;
        }
        
        // *****************************************************************************
		protected override void Parse(Stream pStream)
		{
            // Set by a moveto. The next operator other than callsubr or return first closes the
            // current figure, so the moved-to point starts a new one.
            bool beginNewFigure = false;
			bool bEndChar				= false;
			while(!bEndChar)
			{
				int itmp		= pStream.ReadByte();
				if (itmp == -1)
				{
					return;
				}
				byte c			= (byte)itmp;
				if ( c >= 32 && c <= 246)
				{
					// One-byte numbers: 32 to 246 map to -107 to 107, so 139 gives 0.
					int val		= c - 139;
					PushInt(val);
				}
				else if (c >= 247 && c <= 250)
				{
					byte c2		= (byte)pStream.ReadByte();
					// Two-byte positive numbers cover 108 to 1131: 247 followed by 0 gives 108,
					// and 250 followed by 255 gives 3*256 + 255 + 108 = 1131.
					int val		= ((c - 247) * 256) + c2 + 108;
					PushInt(val);
				}
				else if (c >= 251 && c <= 254)
				{
					byte c2		= (byte)pStream.ReadByte();
					// The negative mirror: 251 followed by 0 gives -108, and 254 followed by 255
					// gives -1131.
					int val		= -((c - 251) * 256) - c2 - 108;
					PushInt(val);
				}
				else if (c == 255)
				{
					int val			= 0;
                    int b1 = pStream.ReadByte();
                    int b2 = pStream.ReadByte();
                    int b3 = pStream.ReadByte();
                    int b4 = pStream.ReadByte();

                    // Code 255 is followed by a 32-bit signed integer, high byte first.
                    val += b1 << 24;
                    val += b2 << 16;
                    val += b3 << 8;
                    val += b4;

                    PushInt(val);
                }
                else
                {
                    // From the spec, this is supposed to end any closed sections
                    if (beginNewFigure
                        && c != CALLSUBR	// Make sure that these two are still allowed
                        && c != RETURN	// when beginning a new figure!
                    )
                        m_oGraphicsPath.CloseFigure();

                    beginNewFigure = false;

					switch(c)
					{
						
						case ENDCHAR:
							bEndChar				= true;
							break;
						case HSBW:
							// For hsbw, the first operand sets the pen's starting x and the second
							// becomes Width.
							m_iWidthX				= PopBottom();
							int sbw				= PopBottom();
							m_oCurrentPoint.X	= (float)m_iWidthX;
							m_fWidth				= (float)sbw;
							break;
						case CLOSEPATH:
							m_oGraphicsPath.CloseFigure();
							break;
						case HLINETO:
                            int dx              = PopBottom();
							m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + dx, m_oCurrentPoint.Y);
							m_oCurrentPoint.X	+= dx;
							break;
						case HMOVETO:
                            beginNewFigure    = true;
							int x				= PopBottom();
							m_oCurrentPoint.X	+= x;
							break;
						case RLINETO:
                            int dxrel           = PopBottom();
                            int dyrel           = PopBottom();
							m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X + dxrel, m_oCurrentPoint.Y + dyrel);
							m_oCurrentPoint.X	+= dxrel;
							m_oCurrentPoint.Y	+= dyrel;
							break;
						case RMOVETO:
                            beginNewFigure    = true;
                            int dxmove          = PopBottom();
                            int dymove          = PopBottom();
                            m_oCurrentPoint.X	+= dxmove;
							m_oCurrentPoint.Y	+= dymove;
							break;
						case RRCURVETO: 
						{ 
							int dx1				= PopBottom();
                            int dy1             = PopBottom();
                            int dx2             = PopBottom();
                            int dy2             = PopBottom();
							int dx3				= PopBottom();
                            int dy3             = PopBottom();
							RRCurveTo(dx1, dy1, dx2, dy2, dx3, dy3);
							break;
						}
						case HVCURVETO:
						{
							int dx1				= PopBottom();
                            int dx2             = PopBottom();
                            int dy2             = PopBottom();
                            int dy3             = PopBottom();
							// hvcurveto starts horizontal and ends vertical, so dy1 and dx3 are
							// zero.
							RRCurveTo(dx1, 0, dx2, dy2, 0, dy3);
							break;
						}
						case VHCURVETO:
						{
							int dy1				= PopBottom();
                            int dx2             = PopBottom();
                            int dy2             = PopBottom();
                            int dx3             = PopBottom();
							// vhcurveto is the mirror case, with dx1 and dy3 zero.
							RRCurveTo(0, dy1, dx2, dy2, dx3, 0);
							break;
						}
						case VLINETO:
                            int dy				= PopBottom();
							m_oGraphicsPath.AddLine(m_oCurrentPoint.X, m_oCurrentPoint.Y, m_oCurrentPoint.X, m_oCurrentPoint.Y + dy);
							m_oCurrentPoint.Y += dy;
							break;
						case VMOVETO:
                            beginNewFigure    = true;
                            int y				= PopBottom();
							m_oCurrentPoint.Y+= y;
                            break;
						case HSTEM:
                        case VSTEM:
                            // Hints ignored
                            PopBottom();
                            PopBottom();
							break;                        

						case CALLSUBR:
						{
							int index			= PopTop();	// in the original spec, this used to be Pop
							// Past the depth limit, the index has still been popped, but the call
							// is skipped.
							if (m_iSubrDepth >= MAX_SUBR_DEPTH)
								break;
							m_iSubrDepth++;
							try
							{
								Parse(index, false);
							}
							finally
							{
								// The depth is restored even if the nested parse throws.
								m_iSubrDepth--;
							}
							break;
						}
						case RETURN:
							// Return ends only the current Parse loop, handing control back to the
							// loop that made the subroutine call. Endchar inside a subroutine
							// likewise ends only that level.
							bEndChar			= true;
							break;

                        case HINTMASK:
                        case CNTRMASK:
                            // The spec orders that this should also clear the stack, but
                            // since we never use the stack after you're done setting hints,
                            // we skip this step.
                            break;

						case SECONDBYTE:
						{
							// The real operator is the next byte, matched against the codes ending
							// in 12.
							byte c2				= (byte)pStream.ReadByte();
							switch(c2)
							{
								case DOTSECTION12:
									break;

                                case HSTEM312:
                                case VSTEM312:
                                    // Hints ignored
                                    PopBottom();
                                    PopBottom();
                                    PopBottom();
                                    PopBottom();
                                    PopBottom();
                                    PopBottom();
                                    break;

								// These operators do nothing and leave their operands on the
								// stack.
								case ABS12:
								case ADD12:
								case AND12:
								case DROP12:
								case DUP12:
								case EQ12:
								case EXCH12:
								case GET12:
								case IFELSE12:
								case INDEX12:
								case MUL12:
								case NEG12:
								case NOT12:
								case OR12:
								case PUT12:
								case RANDOM12:
								case ROLL12:
								case SQRT12:
								case SUB12:
									break;

								case CALLOTHERSUBR12:
									// The othersubr number and then the argument count are popped
									// from the top. The count is clamped to between 0 and the
									// current stack size.
									int othersubr					= PopTop();
									int n_args						= PopTop();
									if (n_args < 0)
										n_args						= 0;
									if (n_args > m_oStack.Count)
										n_args						= m_oStack.Count;
									// For othersubr 4 and above, arguments are stored in pop order
									// (top first); below 4 they go back into push order.
									Boolean rev						= othersubr >= 4;
									int[] args						= new int[n_args];
									if (rev)
									{
										for(int i = 0; i < n_args; i++)
											args[i]					= PopTop();	// in the spec, used to be Pop
									}
									else
									{
										for(int i = n_args - 1; i >= 0; i--)
											args[i]					= PopTop(); // in the spec, used to be Pop
									}
									m_oFont.RunOtherSubrs(m_oType1Dict, othersubr, rev, args);
									switch(othersubr)
									{
                                        case 0:
                                            if (m_afFlexArgs == null)
                                                break;
                                            // Ends a flex. Recorded point 0 is skipped. Points 1
                                            // to 3 form the first curve from the flex start, and
                                            // points 4 to 6 form the second, which starts from
                                            // point 3.
                                            m_oGraphicsPath.AddBezier(m_oFlexStartPt.X, m_oFlexStartPt.Y, m_afFlexArgs[2],  m_afFlexArgs[3],  m_afFlexArgs[4],  m_afFlexArgs[5],  m_afFlexArgs[6],  m_afFlexArgs[7]);
											m_oGraphicsPath.AddBezier(m_afFlexArgs[6], m_afFlexArgs[7], m_afFlexArgs[8],  m_afFlexArgs[9],  m_afFlexArgs[10], m_afFlexArgs[11], m_afFlexArgs[12], m_afFlexArgs[13]);
											m_afFlexArgs	= null;
											break;
										case 3:
											break;
										case 1:
											// Starts a flex by remembering the pen position and
											// allocating room for seven points.
											m_afFlexArgs	= new float[14];
											m_iFlexArgCount	= 0;
											m_oFlexStartPt	= m_oCurrentPoint;
											break;
										case 2:
											// Records the current pen position. Calls without a
											// started flex, or after seven points are stored, are
											// ignored.
											if (m_afFlexArgs == null || m_iFlexArgCount * 2 + 1 >= m_afFlexArgs.Length)
												break;
											m_afFlexArgs[m_iFlexArgCount * 2]		= m_oCurrentPoint.X;
											m_afFlexArgs[m_iFlexArgCount * 2 + 1]		= m_oCurrentPoint.Y;
											m_iFlexArgCount++;
											break;
									}									
									break;
						
								// Supposed to 'flush the PostScript operand stack, much as the
								// pop operator would do', but we don't bother because it's then
								// immediately pushed at the end of a previously handled SEAC
								case POP12:
								{
									// The font's value goes on top of the stack, where the next
									// callsubr or callothersubr pops its operand.
									int popVal = m_oFont.GetSubrNumber();
                                    PushInt(popVal);
									break;
								}
								case SBW12:
								{
									// sbw takes start x, start y, width x and width y; the last
									// operand is discarded.
									m_iWidthX				= PopBottom();
									m_iWidthY				= PopBottom();
									int sbwX				= PopBottom();
									PopBottom();
									m_fWidth				= sbwX;
									m_oCurrentPoint.X	= (float)m_iWidthX;
									m_oCurrentPoint.Y	= (float)m_iWidthY;
									break;
								}
								case SEAC12:
								{
                                    // The seac operands, in push order, are: accent side bearing,
                                    // accent x and y offset, base code, accent code.
                                    int  asb                = PopBottom();
									int  adx				= PopBottom();
									int  ady				= PopBottom();
									int  bchar				= PopBottom();
									int  achar				= PopBottom();
									if (m_bSeac)
									{
										// accent components are never themselves accented characters
										bEndChar			= true;
										break;
									}
                                    // Each component is parsed as a full glyph in seac mode, in
                                    // untransformed units.
                                    BuildCharType1 bChar    = new BuildCharType1(m_oFont, m_oEncodings, bchar, true);
									BuildCharType1 aChar	= new BuildCharType1(m_oFont, m_oEncodings, achar, true);
									GraphicsPath bGP		= bChar.GraphicsPath;
									GraphicsPath aGP		= aChar.GraphicsPath;
									// The accent moves by the start x plus adx minus asb: with a
									// start x of 20, asb 30 and adx 100, it moves right by 90.
									Matrix move				= new Matrix(1, 0, 0, 1, (float)(m_iWidthX + adx - asb), (float)(m_iWidthY + ady));
									aGP.Transform(move);
									move.Dispose();
									// The components are appended as separate figures, and the
									// base constructor then transforms the combined path.
									m_oGraphicsPath.AddPath(bGP, false);
									m_oGraphicsPath.AddPath(aGP, false);
									bEndChar			= true;
									break;
								}
								case SETCURRENTPOINT12:
								{
									int cx				= PopBottom();
									int cy				= PopBottom();
									m_oCurrentPoint		= new PointF(cx, cy);
									break;
								}

								// This is a special case operand that must, in this context, be
								// interpret as part of 'div'
								case DIV12:
								{	
									// The divisor is on top, so 7 2 div yields 3 by integer
									// division, truncating toward zero; a zero divisor gives 0.
									int div1			= PopTop();
									int div2			= PopTop();
									int div				= div1 != 0 ? div2 / div1 : 0;
									PushInt(div);
									break;
								}
							}
							break;
						}
						// Unknown one-byte operators are skipped. Their operands stay on the
						// stack, and the next bottom-popping operator reads them first.
						default:
						{
							break;
						}
					}
				}
			}
		}		
	}
}
