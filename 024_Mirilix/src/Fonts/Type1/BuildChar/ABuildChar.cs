/*
 * Turns a glyph's charstring program into outlines sent to an IGlyphBuilder, and holds the operand
 * stack, current point and advance width that a subclass's byte-level Parse(Stream) updates. The
 * constructor resolves the glyph's font dictionary, runs Init, then Parse(List<int>), which finds
 * the charstring through GetStream, decrypts it when the font asks, and hands the stream to the
 * subclass. Subroutine calls re-enter through Parse(int, bool, List<int>) on the same instance, so
 * a subroutine sees the caller's operands and current point. The inProgressParses list is passed
 * through nested glyph builds to detect cyclic references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Streams;
using Mirilix.PostScript.Support;

namespace Mirilix.Fonts.Type1.BuildChar
{
	abstract class ABuildChar
	{
		/// <summary>
		/// Operator codes; names ending in 12 are second bytes read after the escape byte
		/// SECONDBYTE (12), so SEAC12 = 6 does not clash with the one-byte HLINETO = 6.
		/// </summary>
		protected const int ENDCHAR = 14;
		protected const int HSBW = 13;
		protected const int SEAC12 = 6;
		protected const int SBW12 = 7;
		protected const int CLOSEPATH = 9;
		protected const int HLINETO = 6;
		protected const int HMOVETO = 22;
		protected const int HVCURVETO = 31;
		protected const int RLINETO = 5;
		protected const int RMOVETO = 21;
		protected const int RRCURVETO = 8;
		protected const int VHCURVETO = 30;
		protected const int VLINETO = 7;
		protected const int VMOVETO = 4;
		protected const int DOTSECTION12 = 0;
		protected const int HSTEM = 1;
		protected const int HSTEM312 = 2;
		protected const int VSTEM = 3;
		protected const int VSTEM312 = 1;
		protected const int DIV12 = 12;
		protected const int CALLOTHERSUBR12 = 16;
		protected const int CALLSUBR = 10;
		protected const int POP12 = 17;
		protected const int RETURN = 11;
		protected const int SETCURRENTPOINT12 = 33;
		protected const int SECONDBYTE = 12;
		protected const int HSTEMHM = 18;
		protected const int HINTMASK = 19;
		protected const int CNTRMASK = 20;
		protected const int VSTEMHM = 23;
		protected const int RCURVELINE = 24;
		protected const int RLINECURVE = 25;
		protected const int VVCURVETO = 26;
		protected const int HHCURVETO = 27;
		protected const int CALLGSUBR = 29;
		protected const int AND12 = 3;
		protected const int OR12 = 4;
		protected const int NOT12 = 5;
		protected const int ABS12 = 9;
		protected const int ADD12 = 10;
		protected const int SUB12 = 11;
		protected const int NEG12 = 14;
		protected const int EQ12 = 15;
		protected const int DROP12 = 18;
		protected const int PUT12 = 20;
		protected const int GET12 = 21;
		protected const int IFELSE12 = 22;
		protected const int RANDOM12 = 23;
		protected const int MUL12 = 24;
		protected const int SQRT12 = 26;
		protected const int DUP12 = 27;
		protected const int EXCH12 = 28;
		protected const int INDEX12 = 29;
		protected const int ROLL12 = 30;
		protected const int HFLEX12 = 34;
		protected const int FLEX12 = 35;
		protected const int HFLEX112 = 36;
		protected const int FLEX112 = 37;

		protected Type1Font m_oFont;
		protected PSArray m_oEncodings;
		protected int m_iCode;
		/// <summary>
		/// Boxed int or double operands, read as a queue by PopBottom and as a stack by PopTop; a
		/// glyph and every subroutine it calls share this list.
		/// </summary>
		protected List<object> m_oStack;
		protected IGlyphBuilder m_oBuilder;
		/// <summary>
		/// Current point in charstring units, before the font matrix is applied; relative operators
		/// add their deltas to it.
		/// </summary>
		protected float m_fCurrentX;
		protected float m_fCurrentY;
		protected float m_fWidth;
		protected bool m_bSeac;
		protected Type1Dict m_oType1Dict;

		protected abstract void Parse(Stream pStream, List<int> inProgressParses);

		public ABuildChar( Type1Font pFont, PSArray pEncoding, IGlyphBuilder pBuilder, int pCode, bool pSeac, List<int> inProgressParses)
		{
			m_oFont = pFont;
			m_oEncodings = pEncoding;
			m_iCode = pCode;
			m_bSeac = pSeac;
			m_oStack = new List<object>();
			m_oBuilder = pBuilder;
			m_fCurrentX = 0;
			m_fCurrentY = 0;
			m_fWidth = 0;
			m_oType1Dict = m_oFont.GetType1Dict(pCode);

			// Init is virtual and runs before any derived constructor body, so a subclass must
			// reset its parse state in Init rather than in its constructor.
			Init();
			Parse(inProgressParses);

			// Seac components skip the font matrix here; the enclosing glyph's constructor calls
			// Transform after its own parse, which has already added those components to its
			// builder.
			if (!m_bSeac)
			{
				float[] matrix = m_oType1Dict.FontMatrix;
				m_oBuilder.Transform(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
			}
		}

		public float Width
		{
			get{ return m_fWidth; }
		}

		/// <summary>
		/// Removes the oldest operand and shifts the rest down, so operators read arguments in the
		/// order they were written. The loop unboxes every remaining entry as int, so any stored
		/// double throws InvalidCastException; an empty stack throws ArgumentOutOfRangeException.
		/// </summary>
		protected int PopBottom()
		{
			int vRet = (int)m_oStack[0];
			for (int i = 0; i < m_oStack.Count - 1; i++)
			{
				m_oStack[i] = (int)m_oStack[i + 1];
			}
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return vRet;
		}

		/// <summary>
		/// Removes the newest operand, for operands that sit next to the operator, such as a
		/// subroutine index.
		/// </summary>
		protected int PopTop()
		{
			int vRet = (int)m_oStack[m_oStack.Count - 1];
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return vRet;
		}

		protected double PopBottomDouble()
		{
			double vRet = (double)m_oStack[0];
			for (int i = 0; i < m_oStack.Count - 1; i++)
			{
				m_oStack[i] = (double)m_oStack[i + 1];
			}
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return vRet;
		}

		protected double PopTopDouble()
		{
			double vRet = (double)m_oStack[m_oStack.Count - 1];
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return vRet;
		}

		protected void PushDouble(double pVal)
		{
			m_oStack.Add(pVal);
		}

		protected void PushInt(int pVal)
		{
			m_oStack.Add(pVal);
		}

		/// <summary>
		/// Returns the charstring stream or null when none is found. Without an encoding array
		/// pCode indexes CharStringList directly; with one, m_iCode selects a name whose
		/// CharStrings entry is used, retrying through the font's own Encodings when that entry is
		/// null.
		/// </summary>
		protected Stream GetStream(int pCode)
		{
            if (m_oEncodings == null)
            {
                if (pCode >= m_oFont.CharStringList.Count)
                    return null;
                PSString charString = (PSString)m_oFont.CharStringList[pCode];
                if (charString == null)
                    return null;
				// A negative LenIV leaves the charstring unencrypted, so its stream is returned as
				// is.
				if (m_oFont.DecryptCharStrings && m_oType1Dict.LenIV >= 0)
                    return DecryptCharString(charString);
                else
                    return charString.GetStream();
            }
            else
            {
                if (m_iCode >= m_oEncodings.Count)
                    return null;
                PSName oName = null;
                if (m_bSeac)
                {
                    oName = Encodings.StandardEncoding[m_iCode] as PSName;
                }
                else
                {
                    oName = (PSName)m_oEncodings[m_iCode];
                }
                if (oName != null)
                {
                    PSString charString = (PSString)m_oFont.CharStrings[oName];
                    if (charString == null)
                    {
                        if (m_oFont.Encodings != null)
                        {
                            oName = (PSName)m_oFont.Encodings[m_iCode];
                            charString = (PSString)m_oFont.CharStrings[oName];
                        }
                        if (charString == null)
                            return null;
                    }

					if (m_oFont.DecryptCharStrings && m_oType1Dict.LenIV >= 0)
                        return DecryptCharString(charString);
                    else
                        return charString.GetStream();
                }
                else
                    return null;
            }
		}

        /// <summary>
        /// Marks m_iCode as in progress while its charstring runs; a nested glyph build that
        /// reaches a code already in the list throws instead of recursing forever, so A composed
        /// from B with B composed from A fails on the second visit of A. The code is removed
        /// afterwards, so a later, non-nested use of it is allowed.
        /// </summary>
        protected void Parse(List<int> inProgressParses = null)
        {
            if (inProgressParses == null)
            {
                inProgressParses = new List<int>() { m_iCode };
            }
            else
            {
                if (!inProgressParses.Contains(m_iCode))
                {
                    inProgressParses.Add(m_iCode);
                }
                else
                {
                    throw new Exception("Detected a cycle in character references");
                }
            }

			Stream stream = GetStream(m_iCode);
			if (stream != null)
				Parse(stream, inProgressParses);

            inProgressParses.Remove(m_iCode);
        }

        /// <summary>
        /// Runs a subroutine from the global list or from the Private dictionary's Subrs, falling
        /// back to the dictionary found by GID when this glyph's has none. The subroutine is parsed
        /// on this instance, so its return ends only that nested parse; a missing list or entry
        /// draws nothing.
        /// </summary>
        protected void Parse(int pIndex, bool pGlobal, List<int> inProgressParses)
        {
            PSArray vec = null;
            if (pGlobal)
            {
                vec = m_oFont.GlobalSubrs;
            }
            else
            {
                PSDictionary type1Dict = m_oType1Dict.Private;
                if (type1Dict == null)
                {
                    Type1Dict oTempType1Dict = m_oFont.GetType1DictFromGID(m_iCode);
                    type1Dict = oTempType1Dict.Private;

                    if (type1Dict == null)
                        return;
                }
                vec = (PSArray)type1Dict["Subrs"];
            }

            if (vec == null)
                return;

            int i = Bias(vec, pIndex);
            PSString charString = (PSString)vec[i];
            if (charString == null)
                return;
			if (m_oFont.DecryptCharStrings && m_oType1Dict.LenIV >= 0)
                Parse(DecryptCharString(charString), inProgressParses);
            else
                Parse(charString.GetStream(), inProgressParses);
        }

		/// <summary>
		/// Maps the operand to an array index; identity here, virtual so a subclass can offset it.
		/// </summary>
		internal virtual int Bias(PSArray pSubrs, int pIndex)
		{
			return pIndex;
		}		

		private Stream DecryptCharString(PSString pString)
		{
			return PSEexecReadStream.DecryptCharString(pString, m_oType1Dict.LenIV);
		}

		protected void RRCurveTo(int dx1, int dy1, int dx2, int dy2, int dx3, int dy3)
		{
			RRCurveTo((float)dx1, (float)dy1, (float)dx2, (float)dy2,(float)dx3, (float)dy3);
		}
		
		/// <summary>
		/// Each delta is relative to the previous control point, so they are summed into offsets
		/// from the start. Example: current point (10,0) and deltas (5,0, 5,5, 0,5) give control
		/// points (15,0), (20,5) and end (20,10), which becomes the new current point.
		/// </summary>
		protected void RRCurveTo(float dx1, float dy1, float dx2, float dy2, float dx3, float dy3)
		{
			float tDx1 = dx1;
			float tDy1 = dy1;
			float tDx2 = dx1 + dx2;
			float tDy2 = dy1 + dy2;
			float tDx3 = dx1 + dx2 + dx3;
			float tDy3 = dy1 + dy2 + dy3;
			
			m_oBuilder.AddBezier(m_fCurrentX, m_fCurrentY, m_fCurrentX + tDx1, m_fCurrentY + tDy1, 
					            m_fCurrentX + tDx2, m_fCurrentY + tDy2, m_fCurrentX + tDx3, m_fCurrentY + tDy3);
					            
			m_fCurrentX += tDx3;
			m_fCurrentY += tDy3;
		}

		protected virtual void Init()
		{
		}
	}
}
