/*
 * Decodes Type 1 charstring bytes into drawing calls: bytes from 32 up encode numbers pushed on
 * the shared stack, and lower bytes are operators that mostly take arguments from the bottom of
 * the stack and move the current point. Subroutines re-enter the base class on the same stack,
 * seac builds two component glyphs in a fresh builder and adds them to this one, and othersubrs 1,
 * 2 and 0 collect flex points and then draw them as two curves. Hint operators only discard their
 * operands.
 */
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Support;

namespace Mirilix.Fonts.Type1.BuildChar
{
	class BuildCharType1 : ABuildChar
	{
		/// <summary>
		/// Flex points as x,y pairs; pair 0 is recorded but not drawn, and pairs 1 to 6 become the
		/// two curves.
		/// </summary>
		private float[] m_fFlexHintArray;
		private int m_iFlexHintPos;
		private float m_fStartFlexX;
		private float m_fStartFlexY;
		/// <summary>
		/// Side bearing from hsbw or sbw; seac offsets the accent by it.
		/// </summary>
		private int m_iSbx;
		private int m_iSby;

        public BuildCharType1(Type1Font pFont, PSArray pEncodings, IGlyphBuilder pBuilder, int pCode, System.Collections.Generic.List<int> inProgressParses = null)
            : base(pFont, pEncodings, pBuilder, pCode, false, inProgressParses)
		{
			m_iSbx = 0;
			m_iSby = 0;
        }

        public BuildCharType1(Type1Font pFont, PSArray pEncodings, IGlyphBuilder pBuilder, int pCode, bool pSeac, System.Collections.Generic.List<int> inProgressParses)
            : base(pFont, pEncodings, pBuilder, pCode, pSeac, inProgressParses)
		{
			m_iSbx = 0;
			m_iSby = 0;
        }

		/// <summary>
		/// Called from the base constructor before parsing starts, which is why the flex state is
		/// reset here.
		/// </summary>
		protected override void Init()
		{
			m_fFlexHintArray = null;
			m_iFlexHintPos = 0;
			m_fStartFlexX = 0;
			m_fStartFlexY = 0;
		}
	

		protected override void Parse(System.IO.Stream pStream, System.Collections.Generic.List<int> inProgressParses)
		{
			// Set by a moveto; the operator right after it, unless callsubr or return, first
			// closes the builder's current figure so the move starts a new one.
			bool firstPoint = false;
			bool end = false;
		
			while(!end)
			{
				int tByte = pStream.ReadByte(); 
				
				if (tByte == -1)
					break;
		
				byte curByte = (byte)tByte;
				
				// Example: byte 139 pushes 0, 32 pushes -107 and 246 pushes 107.
				if (curByte >= 32 && curByte <= 246)
				{
					int tVal = curByte - 139;
					PushInt(tVal);
				}
				else if (curByte >= 247 && curByte <= 250)
				{
					byte temp = (byte)pStream.ReadByte();
					// Covers 108 to 1131: bytes 247,0 give 108 and 250,255 give 3*256+255+108 =
					// 1131.
					int tVal = (curByte - 247) * 256 + temp + 108;
					PushInt(tVal);
				}
				else if (curByte >= 251 && curByte <= 254)
				{
					byte temp = (byte)pStream.ReadByte();
					// Negative mirror: 251,0 gives -108 and 254,255 gives -1131.
					int tVal = -((curByte- 251) * 256) - temp - 108;
					PushInt(tVal);
				}
				else if (curByte == 255)
				{
					// Four bytes form a big-endian 32-bit value; a first byte of 128 or more lands
					// in the sign bit, so 255,255,255,255 gives -1.
					int tVal = 0;
					int b0 = pStream.ReadByte();
					int b1 = pStream.ReadByte();
					int b2 = pStream.ReadByte();
					int b3 = pStream.ReadByte();
					tVal += b0 << 24;
					tVal += b1 << 16;
					tVal += b2 << 8;
					tVal += b3 << 0;
					PushInt(tVal);
				}
				else
				{
					if (firstPoint && curByte != CALLSUBR && curByte != RETURN)
						m_oBuilder.CloseFigure();
						
					firstPoint = false;
					
					switch(curByte)
					{
					case ENDCHAR:
						end = true;
						break;
                    // Arguments are read in written order, side bearing x then advance width; the
                    // current point starts at the side bearing.
                    case HSBW:
                        int sbx = PopBottom();
                        m_iSbx = sbx;
                        int w = PopBottom();
                        m_fCurrentX = m_iSbx;
                        m_fWidth = w;
                        break;
                    case CLOSEPATH:
                        m_oBuilder.CloseFigure();
                        break;
                    case HLINETO: 
                        int temp = PopBottom(); 
                        m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY, m_fCurrentX+temp, m_fCurrentY);
                        m_fCurrentX = m_fCurrentX+temp; 
                        break;
                    case HMOVETO:  
                        firstPoint = true; 
                        int val = PopBottom();
                        m_fCurrentX = m_fCurrentX + val;
                        break;
                    case RLINETO: 
                        int dx = PopBottom(); 
                        int dy = PopBottom();
                        m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY, m_fCurrentX+dx, m_fCurrentY+dy); 
                        m_fCurrentX = m_fCurrentX + dx; 
                        m_fCurrentY = m_fCurrentY + dy; 
                        break;
                    case RMOVETO:   
                        firstPoint = true; 
                        int dx1 = PopBottom(); 
                        int dy1 = PopBottom();
                        m_fCurrentX = m_fCurrentX + dx1;
                        m_fCurrentY = m_fCurrentY + dy1; 
                        break;
                    case RRCURVETO: 
                        int dx11 = PopBottom();    
                        int dy11 = PopBottom();   
                        int dx22 = PopBottom();
                        int dy22 = PopBottom();
                        int dx33 = PopBottom();
                        int dy33 = PopBottom();
                        RRCurveTo( dx11, dy11, dx22, dy22, dx33, dy33); 
                        break;
                    case HVCURVETO: 
                        int dx111 = PopBottom();    
                        int dx222 = PopBottom();     
                        int dy222 = PopBottom();
                        int dy333 = PopBottom();
                        RRCurveTo( dx111, 0, dx222, dy222, 0, dy333);	
                        break;
                    case VHCURVETO:    
                        int dy111 = PopBottom();    
                        int dx2222 = PopBottom();   
                        int dy2222 = PopBottom();
                        int dx3333 = PopBottom();
                        RRCurveTo( 0, dy111, dx2222, dy2222, dx3333, 0);
                        break;
                    case VLINETO: 
                        int dyv = PopBottom();
                        m_oBuilder.AddLine(m_fCurrentX, m_fCurrentY, m_fCurrentX, m_fCurrentY+dyv);
                        m_fCurrentY = m_fCurrentY+dyv; 
                        break;
                    case VMOVETO:  
                        firstPoint = true; 
                        int val1 = PopBottom();
                        m_fCurrentY = m_fCurrentY + val1;
                        break;
                    // Stem hints are not used; their operands are popped so they do not reach
                    // later operators.
                    case HSTEM: 
                        int tTemp1 = PopBottom(); 
                        int tTemp2 = PopBottom(); 
                        break;
                    case VSTEM: 
                        int tTemp3 = PopBottom(); 
                        int tTemp4 = PopBottom(); 
                        break;
                    // The index is the last operand pushed, so it comes from the top; the
                    // arguments below it stay for the subroutine.
                    case CALLSUBR:
                        int index = PopTop();
                        Parse(index, false, inProgressParses);
                        break;
                    case RETURN: 
                        end = true; 
                        break;
                    case SECONDBYTE:
                        byte nextByte = (byte)pStream.ReadByte();
                        switch (nextByte)
                        {
                        case DOTSECTION12:
                            break;
                        case VSTEM312:
                            PopValues(6);
                            break;
                        case HSTEM312:
                            PopValues(6);
                            break;
                        case SEAC12:
                            CloseSeac12(pStream, inProgressParses);
                            end = true;
                            break;
                        case SBW12: 
                            Read12SBW12(pStream);
                            break;
                        case DIV12: 
                            VisitDiv12(); 
                            break;
                        case CALLOTHERSUBR12: 
                            VisitCallOtherSubr12(); 
                            break;
                        case POP12: 
                            VisitPop12(); 
                            break;
                        case SETCURRENTPOINT12: 
                            VisitSetCurrentPoint12(); 
                            break;
                        default:
                            break;
                        }
                        break;
                    default: 
                        break;
                    }
				}
			}
		}

		private void PopValues(int pCount)
		{
			for (int i = 0; i < pCount; i++)
				PopBottom();
		}

		/// <summary>
		/// Pops asb, adx, ady, base code and accent code in written order, then builds each
		/// component with its own BuildCharType1, whose constructor parses into fNewBuilder,
		/// re-initializing the builder between the two. The accent is shifted by (sbx + adx - asb,
		/// sby + ady): sbx 20, adx 100, asb 30 and ady 0 move it by (90, 0).
		/// </summary>
		private void CloseSeac12(System.IO.Stream pStream, System.Collections.Generic.List<int> inProgressParses)
		{
			int asb = PopBottom();
			int adx = PopBottom();
			int ady = PopBottom();
			int bchar = PopBottom();
			int achar = PopBottom();
			IGlyphBuilder fNewBuilder = m_oBuilder.NewBuilder();
			
			fNewBuilder.Initialize();
			
			// pSeac true makes the code a StandardEncoding index and leaves the font matrix to
			// this glyph's constructor; inProgressParses carries the cycle check into the
			// component.
			BuildCharType1 tGA = new BuildCharType1(m_oFont, m_oEncodings, fNewBuilder, bchar, true, inProgressParses);

			IGlyph tTempChar;
			
			tTempChar = fNewBuilder.Build();
			fNewBuilder.Initialize();

            BuildCharType1 tGB = new BuildCharType1(m_oFont, m_oEncodings, fNewBuilder, achar, true, inProgressParses);
            float tSbx = m_iSbx;
            float tSby = m_iSby;
            fNewBuilder.Transform(1, 0, 0, 1, tSbx + adx - asb, tSby + ady);
            IGlyph tTemp = fNewBuilder.Build();
            m_oBuilder.Add(tTempChar);
            m_oBuilder.Add(tTemp);
		}

		/// <summary>
		/// Operands are sbx, sby, wx, wy; only wx becomes the width, and the current point moves to
		/// the side bearing.
		/// </summary>
		private void Read12SBW12(System.IO.Stream pStream)
		{
			m_iSbx = PopBottom();
			m_iSby = PopBottom();
			int w = PopBottom();
			int h = PopBottom();
			m_fWidth = w;
			m_fCurrentX = m_iSbx;
			m_fCurrentY = m_iSby;
		}

		/// <summary>
		/// The divisor is the last value pushed: operands 10 3 pop 3 then 10 and push 3 by integer
		/// truncation; a zero divisor throws DivideByZeroException.
		/// </summary>
		private void VisitDiv12()
		{
			int val1 = PopTop();
			int val2 = PopTop();
			val2 = val2 / val1;
			PushInt(val2);
		}

		/// <summary>
		/// Pops the othersubr number from the top, then the argument count, which must fit in what
		/// remains on the stack.
		/// </summary>
		private void VisitCallOtherSubr12()
		{
			int argIndex = PopTop();
			int numArgs = PopTop();
			if (numArgs < 0 || numArgs > m_oStack.Count)
				throw new System.Exception("Invalid argument count for othersubr call");
			bool checkBias = argIndex >= 4;
			int[] args = new int[numArgs];

			// For numbers 4 and above args[0] is the topmost operand; below 4 the array fills from
			// the end, so args[0] is the deepest argument.
			if (checkBias == true)
				for(int i = 0; i < numArgs; i++)
					args[i] = PopTop();
			else
				for(int i = numArgs-1; i >= 0; i--)
					args[i] = PopTop();
			m_oFont.CallOtherSubr(m_oType1Dict, argIndex, checkBias, args);
					
			switch(argIndex)
			{
			case 3:
				break;
			// Ends a flex by drawing from the start point through points 1 to 3, then from point 3
			// through points 4 to 6; with no open flex it does nothing.
			case 0:
				if (m_fFlexHintArray == null)
					break;
				m_oBuilder.AddBezier(m_fStartFlexX, m_fStartFlexY ,m_fFlexHintArray[2], m_fFlexHintArray[3] ,m_fFlexHintArray[4], m_fFlexHintArray[5] ,m_fFlexHintArray[6], m_fFlexHintArray[7]);
				m_oBuilder.AddBezier(m_fFlexHintArray[6], m_fFlexHintArray[7] ,m_fFlexHintArray[8], m_fFlexHintArray[9] ,m_fFlexHintArray[10], m_fFlexHintArray[11] ,m_fFlexHintArray[12], m_fFlexHintArray[13]);
				m_fFlexHintArray = null;
				break;
			case 1:
				// Room for seven points, starting from the current point.
				m_fFlexHintArray = new float[14];
				m_iFlexHintPos = 0;
				m_fStartFlexX = m_fCurrentX;
				m_fStartFlexY = m_fCurrentY;
				break;
			case 2:
				// Points beyond the seventh, or without an open flex, are ignored.
				if (m_fFlexHintArray == null || m_iFlexHintPos * 2 + 1 >= m_fFlexHintArray.Length)
					break;
				m_fFlexHintArray[m_iFlexHintPos*2] = m_fCurrentX;
				m_fFlexHintArray[m_iFlexHintPos*2+1] = m_fCurrentY;
				m_iFlexHintPos++;
				break;
			}
		}

		/// <summary>
		/// Moves a value returned by the font's Pop onto this glyph's operand stack so later
		/// operators can use it.
		/// </summary>
		private void VisitPop12()
		{
			int pop = m_oFont.Pop();
			PushInt(pop);
		}

		/// <summary>
		/// Takes x then y from the bottom of the stack as the new current point, without drawing.
		/// </summary>
		private void VisitSetCurrentPoint12()
		{
			m_fCurrentX = PopBottom();
			m_fCurrentY = PopBottom();
		}
	}
}
