/*
 * Represents a PostScript integer or real, stored as a double with a flag saying whether it is an
 * integer. A number comes either from a token, which TryParse checks against PostScript number
 * syntax and converts, or from a computed value. TryParse is a character-by-character state
 * machine: an optional leading sign, an integer part, then a fraction and exponent or a radix
 * part. It collects each piece in a string builder and combines them at the end. Equality and
 * hashing use only the double value, and executing a number pushes it onto the operand stack.
 */
using System;
using System.Text;

using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
	public class PSNumber : PSObject
	{
        /// <summary>
        /// Begin expects a sign, a digit or '.'; FindingInt collects integer digits, FindingReal
        /// collects fraction and exponent digits, and FindingRadix collects the digits after '#'.
        /// </summary>
        private enum NumberParseState
        {
            Begin, FindingReal, FindingInt, FindingRadix
        }

		/// <summary>
		/// The original token text, or null when the number was built from a value.
		/// </summary>
		private string m_oVal;
		/// <summary>
		/// False when the token failed to parse; the value is then zero, as left by TryParse.
		/// </summary>
		private bool m_bIsNumber;

        private double m_dValue;
        private bool m_bIsInteger;

        public PSNumber(string pVal)
        {
            m_oVal = pVal;
            m_bExecutable = false;

            m_bIsInteger = true;

            // TryParse overwrites both out fields, so the true set just above is replaced; a
            // failed parse leaves the value 0 and the integer flag false.
            m_bIsNumber = TryParse(m_oVal, out m_dValue, out m_bIsInteger);
        }

        public PSNumber(double pVal, bool pIsInteger)
		{
			m_oVal = null;
			m_bExecutable = false;

            m_bIsNumber = true;

            m_dValue = pVal;
            m_bIsInteger = pIsInteger;
		}

        public PSNumber(double pVal)
		{
            m_oVal = null;
			m_bExecutable = false;

            m_bIsNumber = true;
            
            m_dValue = pVal;

            // The number counts as an integer when its fractional part is zero, e.g. 3.0 gives
            // true and 3.5 gives false.
            m_bIsInteger = (m_dValue - (int)m_dValue) == 0;
		}

        private PSNumber(PSNumber pNum)
		{
			m_oVal = pNum.m_oVal;
			// A copy always starts non-executable, whatever the source's flag.
			m_bExecutable = false;

			m_bIsNumber = pNum.m_bIsNumber;
            m_dValue = pNum.m_dValue;
            m_bIsInteger = pNum.m_bIsInteger;
		}

		public int ValueInt
		{
			get
			{
				// The cast truncates toward zero, e.g. 2.9 gives 2 and -2.9 gives -2.
				return (int)m_dValue;
			}
		}

        public double ValueDouble
        {
            get
            {
                return m_dValue;
            }
        }

        public float ValueFloat
        {
            get
            {
                return (float)m_dValue;
            }
        }

        internal bool IsNumber
        {
            get
            {
                return m_bIsNumber;
            }
        }

        internal bool IsInteger
        {
            get
            {
                return m_bIsInteger;
            }

            set
            {
                m_bIsInteger = value;

                // Setting the flag true also drops the fraction, e.g. 2.7 becomes 2; setting it
                // false keeps the value.
                if (m_bIsInteger == true)
                {
                    m_dValue = (int)m_dValue;
                }
            }
        }

        /*
         * Checks whether the number is valid as defined by the post script syntax: (integers) http://www.adobe.com/products/postscript/pdfs/PLRM.pdf
         * <int> ::= [<sign>]<digit>...<digit>
         * <int> ::= [<sign>]<digit>...<digit> | [<sign>]<radix>#<alphaNumeric><alphaNumeric>...<alphaNumeric>
         * <real> ::= [<sign>][<digit>...][.]<digit>...[<exponent>]
         * <real> ::= <int>.<digit>...[E[<sign>]<digit>...]                          
         */
        internal static bool TryParse(string pInput, out double pVal, out bool pIsInteger)
        {
            // On every false return the outputs stay 0 and false; empty input or a lone sign never
            // leaves Begin and is rejected after the loop.
            NumberParseState eParseState = NumberParseState.Begin;

            bool bIsNeg = false;
            bool bFindingExponent = false;
            bool bNegExponent = false;
            
            pVal = 0;
            pIsInteger = false;
            
            StringBuilder oNum = null;
            StringBuilder oHi = null;
            StringBuilder oLow = null;

            for (int iIter = 0; iIter < pInput.Length; iIter++)
            {
                char cChar = pInput[iIter];

                switch (eParseState)
                {
                    case NumberParseState.Begin:
                        {
                            switch (cChar)
                            {
                                // A sign is valid only as the first character, so "+-1" is
                                // rejected at the '-'.
                                case '+':
                                    {
                                        if (iIter != 0)
                                        {
                                            return false;
                                        }

                                        break;
                                    }

                                case '-':
                                    {
                                        if (iIter != 0)
                                        {
                                            return false;
                                        }

                                        bIsNeg = true;
                                        break;
                                    }

                                // A leading '.' starts a real whose integer part is "0", e.g. ".5"
                                // becomes 0 plus 0.5. The exponent builder is created empty here,
                                // which later lets an exponent sign be accepted.
                                case '.':
                                    {
                                        oNum = new StringBuilder();
                                        oHi = new StringBuilder();
                                        oLow = new StringBuilder();

                                        oNum.Append('0');
                                        eParseState = NumberParseState.FindingReal;

                                        break;
                                    }

                                default:
                                    {
                                        // The first digit starts the integer part and moves on to
                                        // FindingInt.
                                        if (char.IsDigit(cChar) == true)
                                        {
                                            oNum = new StringBuilder();
                                            oNum.Append(cChar);
                                            eParseState = NumberParseState.FindingInt;
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }
                            }

                            break;
                        }

                    case NumberParseState.FindingReal:
                        {
                            switch (cChar)
                            {
                                // Exponential Symbol
                                case 'E':
                                case 'e':
                                    {
                                        // Only one exponent marker is allowed, so "1e2e3" is
                                        // rejected at the second 'e'.
                                        if (bFindingExponent == false)
                                        {
                                            bFindingExponent = true;
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }

                                // Negative Symbol
                                case '-':
                                    {
                                        if (bFindingExponent == true)
                                        {
                                            // A minus is accepted only right after the exponent
                                            // marker and before any exponent digit: "1e-2" gives
                                            // about 0.01, while "1e2-" or "1.5-2" is rejected.
                                            if ((oLow != null) && (oLow.Length == 0))
                                            {
                                                bNegExponent = true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }

                                case '+':
                                    {
                                        if (bFindingExponent == true)
                                        {
                                            // A plus after the exponent marker is accepted only
                                            // before any exponent digit and changes nothing, so
                                            // "1e+2" equals "1e2".
                                            if ((oLow != null) && (oLow.Length != 0))
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }

                                // Default, Number Symbol Gather
                                default:
                                    {
                                        if (char.IsDigit(cChar) == true)
                                        {
                                            // Digits go to the exponent once the marker has been
                                            // seen and to the fraction before that, e.g. "1.25e3"
                                            // puts 25 in the fraction and 3 in the exponent.
                                            if ((bFindingExponent == true) && (oLow != null))
                                            {
                                                oLow?.Append(cChar);
                                            }
                                            else
                                            {
                                                oHi?.Append(cChar);
                                            }                                            
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }
                            }

                            break;
                        }

                    case NumberParseState.FindingInt:
                        {
                            switch (cChar)
                            {
                                // Exponential Symbol
                                case 'E':
                                case 'e':
                                    {
                                        if (bFindingExponent == false)
                                        {
                                            // An exponent right after integer digits, as in "1e3",
                                            // gets a fraction held as "0" and sends all later
                                            // digits to the exponent.
                                            bFindingExponent = true;
                                            oLow = new StringBuilder();

                                            oHi = new StringBuilder();
                                            oHi.Append('0');

                                            eParseState = NumberParseState.FindingReal;
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }

                                // Apparently Valid
                                case '.':
                                    {
                                        // The fraction and exponent start empty, and the integer
                                        // digits stay in oNum.
                                        oLow = new StringBuilder();
                                        oHi = new StringBuilder();

                                        eParseState = NumberParseState.FindingReal;

                                        break;
                                    }

                                // Apparently Valid
                                case '#':
                                    {
                                        // A radix number cannot carry a minus sign, so "-16#FF" is
                                        // rejected; the digits before '#' become the base.
                                        if (bIsNeg == true)
                                        {
                                            return false;
                                        }

                                        oLow = new StringBuilder();
                                        eParseState = NumberParseState.FindingRadix;

                                        break;
                                    }

                                // Default, Number Symbol Gather
                                default:
                                    {
                                        if (char.IsDigit(cChar) == true)
                                        {
                                            oNum?.Append(cChar);
                                        }
                                        else
                                        {
                                            return false;
                                        }

                                        break;
                                    }
                            }

                            break;
                        }

                    case NumberParseState.FindingRadix:
                        {
                            // Decimal digits pass for any base, and hex letters only when the base
                            // text is exactly "16", so "16#ff" and "16#FF" pass while "2#A" is
                            // rejected.
                            if (char.IsDigit(cChar) == true || (Uri.IsHexDigit(cChar) == true && oNum?.ToString() == "16"))
                            {
                                oLow?.Append(cChar);
                            }
                            else
                            {
                                return false;
                            }

                            break;
                        }
                }
            }

            long iNum = 0;

            // oNum is null only when parsing never left Begin, e.g. "" or "-"; a leading '.' has
            // already stored "0" in it.
            if (oNum != null)
            {
                // Integer digits are parsed as a long; a value too large for a long is rejected.
                if (long.TryParse(oNum.ToString(), out iNum) == false)
                {
                    return false;
                }
            }

            switch (eParseState)
            {
                case NumberParseState.FindingInt:
                    {
                        if (bIsNeg == true)
                        {
                            // The sign is applied only after the digits are parsed, so "-42"
                            // yields -42.
                            iNum *= -1;
                        }

                        pVal = iNum;
                        // Values outside the int range still parse but are flagged as not integer,
                        // e.g. "3000000000" gives 3e9 with the flag false, so ToString prints it
                        // through the double branch.
                        pIsInteger = (iNum >= int.MinValue) && (iNum <= int.MaxValue);
                        
                        return true;
                    }

                case NumberParseState.FindingReal:
                    {
                        double fFlHi = 0;
                        
                        if ((oHi != null) && (oHi.Length > 0))
                        {
                            // The fraction digits are read as a whole number and scaled by their
                            // count, which keeps leading zeros: "05" from "1.05" becomes 5 times
                            // 0.01, about 0.05. The scale is a float, so the result carries float
                            // rounding.
                            fFlHi = (double)double.Parse(oHi.ToString(), PSInterpreter.NFI) * (double)GetInvPow10f(oHi.Length);
                        }

                        // With no exponent digits the multiplier stays 1.
                        double fFlLow = 1;
                        
                        if ((oLow != null) && (oLow.Length > 0))
                        {
                            // The exponent digits become a power of ten, e.g. "3" gives 1000.
                            // GetPow10f returns a float, so the multiplier is bound by float range
                            // and precision.
                            fFlLow = GetPow10f(int.Parse(oLow.ToString()));
                        }

                        if (bNegExponent == true)
                        {
                            fFlLow = 1f / fFlLow;
                        }

                        // Traced for "-1.5e-2": integer 1, fraction 0.5, multiplier 1/100 and sign
                        // -1, giving about -0.015.
                        pVal = ((iNum + fFlHi) * fFlLow) * (bIsNeg == true ? -1 : 1);

                        // Any token that ends in this state is a real, even "2.0" or "1e3".
                        pIsInteger = false;                        

                        return true;
                    }

                case NumberParseState.FindingRadix:
                    {
                        switch (iNum)
                        {
                            // Only bases 2, 8, 10 and 16 are converted, e.g. "16#FF" gives 255 and
                            // "2#101" gives 5. Any other base logs a message and still returns
                            // true with the value 0.
                            case 2:
                            case 8:
                            case 10:
                            case 16:
                                {
                                    pVal = Convert.ToInt32(oLow?.ToString(), (int)iNum);
                                    break;
                                }

                            default:
                                {
                                    FontUtil.DebugMessage("Postscript\\Radix", "Unsupported Base " + iNum);
                                    pVal = 0;
                                    break;
                                }
                        }

                        // Radix results are always flagged as integers.
                        pIsInteger = true;

                        return true;
                    }

                default:
                    {
                        // Reached only when parsing never left Begin, that is, on empty input or a
                        // lone sign.
                        FontUtil.DebugMessage("Postscript\\Number", "Illegal Number");
                        return false;
                    }
            }
        }
        
        /// <summary>
        /// Returns ten to the given power as a float, from a table for 0 to 16 and through Math.Pow
        /// for any other value.
        /// </summary>
        private static float GetPow10f(int pSize)
        {
            switch (pSize)
            {
                case 0:
                    return 1;
                case 1:
                    return 10f;
                case 2:
                    return 100f;
                case 3:
                    return 1000f;
                case 4:
                    return 10000f;
                case 5:
                    return 100000f;
                case 6:
                    return 1000000f;
                case 7:
                    return 10000000f;
                case 8:
                    return 100000000f;
                case 9:
                    return 1000000000f;
                case 10:
                    return 10000000000f;
                case 11:
                    return 100000000000f;
                case 12:
                    return 1000000000000f;
                case 13:
                    return 10000000000000f;
                case 14:
                    return 100000000000000f;
                case 15:
                    return 1000000000000000f;
                case 16:
                    return 10000000000000000f;
                
                default:
                    return (float)Math.Pow(10, pSize);
            }
        }

        /// <summary>
        /// Returns ten to the minus given power as a float, e.g. 2 gives 0.01; TryParse uses it to
        /// scale fraction digits by their count.
        /// </summary>
        private static float GetInvPow10f(int pSize)
        {
            switch (pSize)
            {
                case 0:
                    return 1;
                case 1:
                    return 0.1f;
                case 2:
                    return 0.01f;
                case 3:
                    return 0.001f;
                case 4:
                    return 0.0001f;
                case 5:
                    return 0.00001f;
                case 6:
                    return 0.000001f;
                case 7:
                    return 0.0000001f;
                case 8:
                    return 0.00000001f;
                case 9:
                    return 0.000000001f;
                case 10:
                    return 0.0000000001f;
                case 11:
                    return 0.00000000001f;
                case 12:
                    return 0.000000000001f;
                case 13:
                    return 0.0000000000001f;
                case 14:
                    return 0.00000000000001f;
                case 15:
                    return 0.000000000000001f;
                case 16:
                    return 0.0000000000000001f;
                default:
                    return 1 / (float)Math.Pow(10, pSize);
            }
        }

        public override string ToString()
        {
            if (m_bIsInteger == true)
            {
                // Integers print through an int cast, so any fraction is hidden, e.g. a value 2.5
                // built with pIsInteger true prints 2.
                return ((int)m_dValue).ToString(PSInterpreter.NFI);
            }
            else
            {
                return m_dValue.ToString(PSInterpreter.NFI);
            }
        }

        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            pInterpreter.OperandStack.Push(this);

            return base.Execute(pInterpreter, pDirect);
        }

        public override bool Equals(object obj)
        {
            if (obj is PSNumber == false)
            {
                return false;
            }

            // Only the double value is compared, so integer 3 and real 3.0 are equal, and their
            // hashes match as well.
            return m_dValue == (obj as PSNumber).m_dValue;
        }

        public override int GetHashCode()
        {
            return m_dValue.GetHashCode();
        }

        public override PSObject Clone()
        {
            return new PSNumber(this);
        }

        public override void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
			// The tree label always shows the raw double, even for integers.
			ITreeNode oTreeNode = pFactory.Create("Number: " + m_dValue.ToString(PSInterpreter.NFI));
			pTreeNode.AddChild(oTreeNode);
        }
    }
}
