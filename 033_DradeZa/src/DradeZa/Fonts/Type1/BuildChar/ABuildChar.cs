/*
 * Base class for turning one glyph's charstring into a GraphicsPath and an advance width. The
 * constructor finds the charstring through the encoding and the font's private dictionary, and
 * decrypts it when the font is encrypted. It then passes the charstring to the subclass's Parse.
 * That method runs operators against the shared operand stack and current point, and calls back
 * into Parse(int, bool) for subroutines. Init and Parse are called from this constructor, so they
 * run before any derived constructor body. When parsing ends, the path is mapped through the font
 * matrix. Seac components are the exception: the composite they are merged into applies the matrix
 * once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Support;
using Mirilix.PostScript.Streams;


namespace DradeZa.Fonts.Type1.BuildChar
{
	/// <summary>
	/// Summary description for ABuildChar.
	/// </summary>
	internal abstract class ABuildChar
	{
		# region Instance Variables

		protected Type1Font			m_oFont;
		protected PSArray			m_oEncodings;
		/// <summary>
		/// This is the character code being built. It indexes m_oEncodings, or the standard
		/// encoding for seac components.
		/// </summary>
		protected int				m_iCode;
		/// <summary>
		/// Operand stack of boxed ints or doubles. Each operator reads its operands from the bottom
		/// or from the top, depending on the operator.
		/// </summary>
		protected ArrayList			m_oStack;
		protected GraphicsPath		m_oGraphicsPath;
		/// <summary>
		/// The pen position in charstring units. Lines and curves start here and move it forward.
		/// </summary>
		protected PointF			m_oCurrentPoint;
		protected float				m_fWidth;
		/// <summary>
		/// True for a base or accent component of a composite glyph. Such a glyph resolves its code
		/// through the standard encoding and skips the font-matrix transform.
		/// </summary>
		protected bool				m_bSeac;
		protected Type1Dict			m_oType1Dict;

		# endregion Instance Variables


		# region Character codes

		/// <summary>
		/// Codes ending in 12 are matched against the byte after the SECONDBYTE escape, so they can
		/// share values with one-byte codes (HSTEM and VSTEM312 are both 1).
		/// </summary>
		protected const int CALLOTHERSUBR12	= 16;
        protected const int CALLGSUBR = 29;
        protected const int CALLSUBR		= 10;
		protected const int CLOSEPATH		= 9;
        protected const int CNTRMASK = 20;
		protected const int DIV12			= 12;
		protected const int DOTSECTION12	= 0;
        protected const int ENDCHAR = 14;
        protected const int HFLEX12			= 34;
		protected const int FLEX12			= 35;
		protected const int HFLEX112		= 36;
		protected const int FLEX112			= 37;
        protected const int HINTMASK = 19;
        protected const int HLINETO			= 6;
        protected const int HMOVETO			= 22;
        protected const int HSBW			= 13;
        protected const int HSTEM			= 1;
		protected const int HSTEM312		= 2;
		protected const int HSTEMHM = 18;
        protected const int HVCURVETO		= 31;
        protected const int POP12 = 17;
        protected const int RCURVELINE = 24;
        protected const int RLINECURVE = 25;
        protected const int RLINETO			= 5;
        protected const int RMOVETO			= 21;
        protected const int RRCURVETO = 8;
        protected const int RETURN			= 11;
        protected const int SBW12			= 7;
		protected const int SEAC12			= 6;
        protected const int SECONDBYTE		= 12;
		protected const int SETCURRENTPOINT12 = 33;
		protected const int VHCURVETO		= 30;
        protected const int VLINETO			= 7;
        protected const int VMOVETO			= 4;
        protected const int VSTEM			= 3;
		protected const int VSTEM312		= 1;
        protected const int VSTEMHM = 23;
        protected const int VVCURVETO = 26;
        protected const int HHCURVETO = 27;

// unimplemented codes:
		protected const int AND12			= 3;
		protected const int OR12			= 4;
		protected const int NOT12			= 5;
		protected const int ABS12			= 9;
		protected const int ADD12			= 10;
		protected const int SUB12			= 11;
		protected const int NEG12			= 14;
		protected const int EQ12			= 15;
		protected const int DROP12			= 18;
		protected const int PUT12			= 20;
		protected const int GET12			= 21;
		protected const int IFELSE12		= 22;
		protected const int RANDOM12		= 23;
		protected const int MUL12			= 24;
		protected const int SQRT12			= 26;
		protected const int DUP12			= 27;
		protected const int EXCH12			= 28;
		protected const int INDEX12			= 29;
		protected const int ROLL12			= 30;

		# endregion Character codes

		// *****************************************************************************
		public ABuildChar(Type1Font pFont, PSArray pEncoding, int pCode, bool pSeac)
		{
			m_oFont				= pFont;
			m_oEncodings		= pEncoding;
			m_iCode				= pCode;
			m_bSeac				= pSeac;
			m_oStack			= new ArrayList();
			m_oGraphicsPath		= new GraphicsPath();
			m_oCurrentPoint		= new PointF(0, 0);
			m_fWidth			= 0.0F;
			// The dictionary is fetched before Init and Parse, because parsing reads the private
			// Subrs and the lenIV from it.
			m_oType1Dict		= m_oFont.GetType1Dict(pCode);
			Init();
			Parse();
			// The composite that adds a seac component's path transforms the combined path itself.
			if (!m_bSeac)  // For the libFontType1.pdf bug
				m_oGraphicsPath.Transform(m_oType1Dict.GetFontMatrix());
		}

		// *****************************************************************************
		public GraphicsPath GraphicsPath
		{
			get
			{
				return m_oGraphicsPath;
			}
		}

		// *****************************************************************************
		public float Width
		{
			get
			{
				return m_fWidth;
			}
		}

		# region Stack Functions

		// *****************************************************************************
        protected int PopBottom()
		{
			// Takes the oldest operand, so operands come out in the order they were pushed, and
			// the rest shift down. It throws on an empty stack, and the int unboxing throws if the
			// entry was pushed as a double.
			int val	= (int)m_oStack[0];
			for (int i = 0; i < m_oStack.Count - 1; i++)
				m_oStack[i]	= m_oStack[i + 1];
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return val;
		}

		// *****************************************************************************
        protected int PopTop()
		{
            // Takes the most recently pushed operand, which is where subroutine numbers and
            // othersubr counts sit.
            int val = (int)m_oStack[m_oStack.Count - 1];
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return val;
		}

		// *****************************************************************************
        protected double PopBottomDouble()
		{
			double val	= (double)m_oStack[0];
			for (int i = 0; i < m_oStack.Count - 1; i++)
				m_oStack[i]	= m_oStack[i + 1];
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return val;
		}

		// *****************************************************************************
        protected double PopTopDouble()
		{
			double val = (double)m_oStack[m_oStack.Count - 1];
			m_oStack.RemoveAt(m_oStack.Count - 1);
			return val;
		}

		// *****************************************************************************
        protected void PushDouble(double pVal)
		{
			m_oStack.Add(pVal);
		}

		// *****************************************************************************
        protected void PushInt(int pVal)
		{
			m_oStack.Add(pVal);
		}

		# endregion Stack Functions

		// *****************************************************************************
        protected Stream GetStream(int pCode)
		{
			// The glyph is chosen by m_iCode. A code outside the encoding array gives no stream,
			// so the glyph's path stays empty.
			if (m_iCode < 0 || m_iCode >= m_oEncodings.Count)
				return null;

            PSName charName = null;

			// Seac components look up their codes in the standard encoding rather than in the
			// font's own encoding.
			if (m_bSeac)
                charName             = Encodings.StandardEncoding[m_iCode] as PSName;
            else
                charName             = (PSName)m_oEncodings[m_iCode];

            if (charName != null)
			{
				// Charstrings are looked up by glyph name. A missing name falls back to "mu1" only
				// for "mu"; otherwise no stream is returned.
				PSString str		= (PSString)m_oFont.PrivateDict[charName];

				if (str == null)
				{
					switch(charName.Name)
					{
                        case "mu":
                            str = (PSString)m_oFont.PrivateDict["mu1"];
                            break;
                    }
					if (str == null)
						return null;
				}
				// Encrypted charstrings are decrypted with the dictionary's lenIV, the number of
				// leading bytes to discard.
				if (m_oFont.IsEncrypted())
					return DecryptCharString(str);
					return str.GetStream();
			}
			return null;
		}

		// *****************************************************************************
        protected void Parse()
		{
			// Called once from the constructor. A glyph with no charstring leaves the path empty.
			Stream stream	= GetStream(m_iCode);
			if (stream != null)
				Parse(stream);
		}
		
		// *****************************************************************************
        protected void Parse(int pIndex, bool pGlobal)
		{
			PSArray subrs;
			// Global calls use the font's Subrs, and local calls use the Subrs array in the
			// private dictionary. A missing array, an out-of-range index or an empty entry returns
			// without drawing.
			if (pGlobal)
				subrs	= m_oFont.Subrs;
			else
			{
				PSDictionary privateDict	= m_oType1Dict.Private;
				if (privateDict == null)
					return;
				subrs	= (PSArray)privateDict["Subrs"];
			}
			if (subrs == null)
				return;
			// Bias lets a subclass map the operand to an array index; here it is returned
			// unchanged.
			int biasedIndex			= Bias(subrs, pIndex);
			if (biasedIndex < 0 || biasedIndex >= subrs.Count)
				return;
			PSString subr		= (PSString)subrs[biasedIndex];
			if (subr == null)
				return;
			// The subroutine runs on the same stack, path and current point, so its drawing
			// continues the caller's.
			if (m_oFont.IsEncrypted())
				Parse(DecryptCharString(subr));
			else
				Parse(subr.GetStream());
		}

		// *****************************************************************************
        virtual internal int Bias(PSArray pSubrs, int pIndex)
		{
			return pIndex;
		}

		// *****************************************************************************
        private Stream DecryptCharString(PSString s)
		{
			return PSEexecReadStream.DecryptCharString(s, m_oType1Dict.GetLenIV());
		}

		# region Curve functions

		// *****************************************************************************
        protected void RRCurveTo(int dx1, int dy1, int dx2, int dy2, int dx3, int dy3)
		{
			RRCurveTo((float) dx1, (float) dy1, (float) dx2, (float) dy2, (float) dx3, (float) dy3);
		}

		// *****************************************************************************
        protected void RRCurveTo(float dx1, float dy1, float dx2, float dy2, float dx3, float dy3)
		{

			// The deltas accumulate, each control point relative to the one before it. For
			// example, from (10, 0) with deltas (5,0), (0,5), (5,5), the points are (15,0), (15,5)
			// and (20,10), and the current point ends at (20,10).
			float x1					= dx1;
			float y1					= dy1;
			float x2					= dx1 + dx2;
			float y2					= dy1 + dy2;
			float x3					= dx1 + dx2 + dx3;
			float y3					= dy1 + dy2 + dy3;

			m_oGraphicsPath.AddBezier(	m_oCurrentPoint.X, 
								m_oCurrentPoint.Y,
								m_oCurrentPoint.X + x1,
								m_oCurrentPoint.Y + y1,
								m_oCurrentPoint.X + x2,
								m_oCurrentPoint.Y + y2,
								m_oCurrentPoint.X + x3,
								m_oCurrentPoint.Y + y3
				);
			m_oCurrentPoint.X			+= x3;
			m_oCurrentPoint.Y			+= y3;
		}

		# endregion Curve Functions


		// *****************************************************************************
        virtual protected void	Init()
		{
		}
		// *****************************************************************************
        abstract protected void Parse(Stream pStream);
	}
}
