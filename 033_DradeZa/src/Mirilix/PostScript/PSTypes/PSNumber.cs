/*
 * Holds a PostScript number as a double plus an integer flag, built from text, from a value, or by
 * copying. ValidNumber is the parser shared with PSInterpreter. A small state machine walks the
 * characters once, collecting whole, fraction, exponent or radix digits, and a final switch on the
 * state it ended in computes the value. ToString follows the integer flag, while equality looks
 * only at the value.
 */
using System;
using System.Windows.Forms;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace Mirilix.PostScript.PSTypes
{
	internal class PSNumber : PSObject
	{
        /// <summary>
        /// Begin reads an optional sign; FindingInt collects whole digits; FindingReal collects
        /// fraction and exponent digits after a dot or an e; FindingRadix collects the digits after
        /// base#.
        /// </summary>
        enum NumberParseState
        {
            Begin, FindingReal, FindingInt, FindingRadix
        }
        /// <summary>
        /// Source text, kept only by the string constructor and by copies of such numbers.
        /// </summary>
        private string m_sVal1;
        /// <summary>
        /// False only when text given to the string constructor failed ValidNumber; the value is
        /// then 0 and the number is not an integer.
        /// </summary>
        private bool m_bValid;
        private double m_dVal;
        private bool m_bInteger;

		internal PSNumber(string pVal)
        {
            m_sVal1 = pVal;
            m_bExecutable = false;
            m_bInteger = true;
            m_bValid = ValidNumber(m_sVal1, out m_dVal, out m_bInteger);
        }
		internal PSNumber(double pVal, bool pIsInteger)
		{
			m_sVal1 = null;
			m_bExecutable = false;
			m_bValid = true;
            m_dVal = pVal;
            m_bInteger = pIsInteger;
		}

        internal PSNumber(double pVal)
        {
            m_sVal1 = null;
            m_bExecutable = false;
            m_bValid = true;
            m_dVal = pVal;
            // The number is an integer when it has no fractional part: 3.0 is an integer, while
            // 2.5 and -2.5 are not, since -2.5 minus -2 is -0.5.
            m_bInteger = m_dVal - (int)(m_dVal) == 0.0;
        }


		// Copy constructor
		private PSNumber(PSNumber pNum)
		{
            m_sVal1 = pNum.m_sVal1;
			m_bExecutable = false;
			m_bValid = pNum.m_bValid;
            m_dVal = pNum.m_dVal;
            m_bInteger = pNum.m_bInteger;
		}

        /// <summary>
        /// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public int ValueInt { get { return (int)m_dVal; } }

        public double ValueDouble { get { return m_dVal; } }

        public float ValueFloat { get { return (float)m_dVal; } }

        internal bool Valid { get { return m_bValid; } }

        internal bool Integer
        {
            get { return m_bInteger; }
            // Setting true also truncates the value, so 3.7 becomes 3; setting false keeps the
            // value.
            set
            {
                m_bInteger = value;
                if (m_bInteger)
                    m_dVal = (int)m_dVal;
            }
        }

        /// <summary>
        /// Parses sign, digits, '.', an exponent, or base#digits. Example: "-1.5e2" gives -150.
        /// "16#FF" gives 255.
        /// </summary>
        internal static bool ValidNumber(string pString, out double pNum, out bool pIsInteger)
        {
            // pNum stays 0.0 and pIsInteger stays false on every false return, since both are
            // assigned only on the success paths below.
            NumberParseState oState = NumberParseState.Begin;
            bool bNeg = false;
            // bHasSignE records that an exponent marker e or E has been seen; bNegE records that a
            // minus followed it.
            bool bHasSignE = false;
            bool bNegE = false;

            pNum = 0.0;
            pIsInteger = false;

            // oFull gathers the whole-number digits, oFractionalStr the digits after the dot, and
            // oExponentStr either the exponent digits or the digits after # in radix form.
            StringBuilder oFull = null;
            StringBuilder oFractionalStr = null;
            StringBuilder oExponentStr = null;

            for(int i=0; i<pString.Length; i++) {
                char c = pString[i];
                switch (oState)
                {
                    case NumberParseState.Begin:
                        switch (c)
                        {
                            // A leading '+' is ignored. A sign after the first character is refused.
                            case '+':
                                if (i != 0)
                                    return false;
                                break;
                            case '-':
                                if (i != 0)
                                    return false;
                                // The state stays Begin after a sign, so a sign alone leaves oFull
                                // null and is rejected below.
                                bNeg = true;
                                break;
                            case '.':
                                // A number that starts with a dot gets 0 as its whole part, so .5
                                // parses as 0.5.
                                oFull = new StringBuilder();
                                oFractionalStr = new StringBuilder();
                                oExponentStr = new StringBuilder();
                                oFull.Append('0');
                                oState = NumberParseState.FindingReal;
                                break;
                            default:
                                if (Char.IsDigit(c))
                                {
                                    oFull = new StringBuilder();
                                    oFull.Append(c);
                                    oState = NumberParseState.FindingInt;
                                }
                                else
                                    return false;
                                break;
                        }
                        break;
                    case NumberParseState.FindingReal:
                        switch (c)
                        {
                            case 'E':
                            case 'e':
                                // A second exponent marker rejects the text, so 1e2e3 fails.
                                if (!bHasSignE)
                                    bHasSignE = true;
                                else
                                    return false;
                                break;
                            case '-':
                                // A minus is accepted only right after the marker and before any
                                // exponent digit: 1e-3 is valid, while 1-3 and 1e3-4 are not.
                                if (bHasSignE)
                                {
                                    if (oExponentStr.Length == 0)
                                        bNegE = true;
                                    else
                                        return false;
                                }
                                else
                                    return false;
                                break;
                            case '+':
                                if (bHasSignE)
                                {
                                    if (oExponentStr.Length == 0)
                                        break;
                                    else
                                        return false;
                                }
                                else
                                    return false;
                            default:
                                if (Char.IsDigit(c))
                                {
                                    if (bHasSignE)
                                        oExponentStr.Append(c);
                                    else
                                        oFractionalStr.Append(c);
                                }
                                else
                                    return false;
                                break;
                        }
                        break;
                    case NumberParseState.FindingInt:
                        switch (c)
                        {
                            case '#':
                                // A negative radix number is refused: -16#FF returns false.
                                if (bNeg)
                                    return false;
                                oExponentStr = new StringBuilder();
                                oState = NumberParseState.FindingRadix;
                                break;
                            case 'E':
                            case 'e':
                                // An e straight after the whole digits, as in 5e2, switches to
                                // real parsing with the exponent already started.
                                oExponentStr = new StringBuilder();
                                oFractionalStr = new StringBuilder();
                                bHasSignE = true;
                                oState = NumberParseState.FindingReal;
                                break;
                            case '.':
                                // 5. reaches the end in the real state with no fraction digits, so
                                // it parses as the real 5.0, not as an integer.
                                oExponentStr = new StringBuilder();
                                oFractionalStr = new StringBuilder();
                                oState = NumberParseState.FindingReal;
                                break;
                            default:
                                if (Char.IsDigit(c))
                                    oFull.Append(c);
                                else
                                    return false;
                                break;
                        }
                        break;
                    case NumberParseState.FindingRadix:
                        // Any decimal digit is taken, but letters only when the base text is
                        // exactly 16, so 16#FF collects FF while 8#FF fails at the F.
                        if (Char.IsDigit(c) || (Uri.IsHexDigit(c) && oFull.ToString() == "16"))
                            oExponentStr.Append(c);
                        else
                            return false;
                        break;
                }
            }

            // Empty text, or text with only a sign, never sets oFull.
            if (oFull == null)
                return false;

            // Example: "5e2" reaches this point as a real, with an empty fractional part.
            double dBase = double.Parse(oFull.ToString(), PDFUtil.NFI);
            // nBase is 0 when the whole part exceeds int.MaxValue; the integer branch returns
            // before using it in that case.
            int nBase = (dBase <= int.MaxValue) ? (int)dBase : 0;

            switch (oState)
            {
                case NumberParseState.FindingInt:
                    // Whole numbers above int.MaxValue, such as 3000000000, come back as a real
                    // with pIsInteger false, keeping their double value.
                    if (dBase > int.MaxValue)
                    {
                        pNum = dBase * ((bNeg) ? -1.0 : 1.0);
                        return true;
                    }
                    if (bNeg)
                        nBase *= -1;
                    pNum = (double)nBase;
                    pIsInteger = true;
                    return true;
                case NumberParseState.FindingReal:
                    double dDecimals = 0.0;
                    // Fraction digits are parsed as one whole number and scaled by their count, so
                    // leading zeros matter: .05 gives 5 scaled by two places, which is 0.05.
                    if (oFractionalStr.Length > 0)
                        dDecimals = double.Parse(oFractionalStr.ToString(), PDFUtil.NFI) * PDFNumber.GetInvPow10f(oFractionalStr.Length);
                    double dPower = 1.0;
                    // Exponent digits become a power-of-ten factor, inverted when the exponent was
                    // negative; with no exponent digits the factor stays 1.
                    if (oExponentStr.Length > 0)
                        dPower = PDFNumber.GetPow10f(int.Parse(oExponentStr.ToString())); 
                    if (bNegE)
                        dPower = 1.0 / dPower;
                    // The sign applies to the whole result, after scaling.
                    pNum = (dBase + dDecimals) * dPower * ((bNeg) ? -1.0 : 1.0); 
                    pIsInteger = false;
                    return true;
                case NumberParseState.FindingRadix:
                    // Bases 2, 8, 10 and 16 go through Convert.ToInt32, so 8#17 gives 15. Any
                    // other base is reported through MsgSilent and yields 0, yet still returns
                    // true as an integer, so 7#10 gives 0.
                    switch (nBase)
                    {
                        case 2:
                        case 8: 
                        case 10:
                        case 16:
                            pNum = Convert.ToInt32(oExponentStr.ToString(), nBase);
                            break;
                        default:
                            PDFUtil.Report.MsgSilent("Postscript\\Radix", "Unsupported Base " + nBase.ToString());
                            pNum = 0.0; 
                            break;
                    }
                    pIsInteger = true;
                    return true;
                default:
                    PDFUtil.Report.MsgSilent("Postscript\\Number", "Illegal Number");
                    return false;
            }
        }

        public override string ToString()
        {
            // Integer numbers print through an int cast, without a decimal point, and reals use
            // the double format; both use PDFUtil.NFI.
            if (m_bInteger)
                return ((int)m_dVal).ToString(PDFUtil.NFI);
            else
                return m_dVal.ToString(PDFUtil.NFI);
        }

        public override PSObject.ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            // Numbers are literal, so executing one just pushes it.
            pInterpreter.OperandStack.Push(this);
            return base.Execute(pInterpreter, pDirect);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PSNumber))
                return false;
            // Only the value counts, so the integer 2 equals the real 2.0.
            return (m_dVal == ((PSNumber)obj).m_dVal);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override PSObject Clone()
		{
			return new PSNumber(this);
		}

		public override void AddTreeNodes(TreeNode pTreeNode)
		{
            TreeNode node = new TreeNode("Number: " + m_dVal.ToString(PDFUtil.NFI));
			pTreeNode.Nodes.Add(node);
		}
	}
}
