/*
 * PSString holds a PostScript string as decoded text, built from bytes read off the interpreter's
 * execution stack after an opening delimiter, from a .NET string, or as a run of NUL characters. A
 * '(' delimiter leads to literal parsing with nested parentheses and backslash escapes, and '<'
 * leads to hex-pair decoding. Any other delimiter leaves the text unset. A hex parse that meets a
 * non-hex, non-whitespace character marks the object invalid and keeps that character, which
 * IsString and LastChar expose to the caller. Executing the object pushes it onto the operand
 * stack before deferring to the base behaviour.
 */
using System;
using System.IO;

using Mirilix.Fonts;
using Mirilix.PostScript.Support;


namespace Mirilix.PostScript.PSTypes
{
    public class PSString : PSObject
    {
		#region Public
		public enum PSStringType {
            Regular,
            Hex,
            ASCII85
        }
        #endregion

		#region Constructor
		/// <summary>
		/// The execution stack must already be past the opening delimiter, because both parsers
		/// read only the string's contents and its closing character.
		/// </summary>
		internal PSString(PSInterpreter pInterpreter, char pDelimeter)
        {
            m_bExecutable = false;
            m_bInvalid = false;
            m_iLastChar = 0;

            switch(pDelimeter)
            {
                case '(':
                    ParseRegularString(pInterpreter);
                    break;
                case '<':
                    ParseHexString(pInterpreter);
                    break;
            }
        }

        public PSString(string pString)
        {
            m_bExecutable = false;
            m_bInvalid = false;
            m_iLastChar = 0;

            m_sDecoded = pString;
        }

        /// <summary>
        /// m_bInvalid keeps its default of false, so the result counts as a valid string; a
        /// negative pLength makes the StringBuilder constructor throw.
        /// </summary>
        public PSString(int pLength)
        {
            m_bExecutable = false;
            m_iLastChar = 0;
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder(pLength);

            for(int i = 0; i < pLength; i++)
            {
                sBuilder.Append('\0');
            }

            m_sDecoded = sBuilder.ToString();
        }

        /// <summary>
        /// Copies only the text and the string type; the clone is always non-executable and starts
        /// with LastChar 0. Because .NET strings are immutable and the indexer replaces m_sDecoded,
        /// writes to the clone never reach the original.
        /// </summary>
        private PSString(PSString pString)
        {
            m_bExecutable = false;
            m_sDecoded = pString.m_sDecoded;
            m_eType = pString.m_eType;
        }
		#endregion

		#region Properties
		public string Decoded
        {
            get
            {
                return m_sDecoded;
            }
        }

        public int Length
        {
            get
            {
                return m_sDecoded.Length;
            }
        }

        internal bool IsString
        {
            get
            {
                return !m_bInvalid;
            }
        }

        internal int LastChar
        {
            get
            {
                return m_iLastChar;
            }
        }
        #endregion

		#region Member Variables
		PSStringType m_eType;		 
        string m_sDecoded;
        bool m_bInvalid;
        int m_iLastChar;
		#endregion

		#region Operators
		public char this[int pIndex]
        {
            get
            {
                return this.m_sDecoded[pIndex];
            }
            set
            {
                // Each write builds two new strings, so it costs time proportional to the length;
                // an index outside the text makes Remove throw.
                this.m_sDecoded = m_sDecoded.Remove(pIndex, 1);
                this.m_sDecoded = m_sDecoded.Insert(pIndex, new String(value, 1));
            }
        }
        #endregion

		#region Misc Functions
		/// <summary>
		/// Reads hex pairs up to '&gt;', skipping whitespace. Example "&lt;4A 6&gt;" gives 0x4A
		/// ('J') and 0x60; the lone trailing 6 is padded with a zero digit.
		/// </summary>
		private void ParseHexString(PSInterpreter pInterpreter)
        {
            m_eType = PSStringType.Hex;
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

            bool bSecondDigit = false;
            bool bDone = false;
            int iCurrent = 0;
            byte bByte = 0; ;
            byte bLast = 0;

            while(!bDone)
            {
                iCurrent = pInterpreter.ExecutionStack.ReadByte();

                switch(iCurrent)
                {
                    case '0':
                        bByte = 0;
                        break;
                    case '1':
                        bByte = 1;
                        break;
                    case '2':
                        bByte = 2;
                        break;
                    case '3':
                        bByte = 3;
                        break;
                    case '4':
                        bByte = 4;
                        break;
                    case '5':
                        bByte = 5;
                        break;
                    case '6':
                        bByte = 6;
                        break;
                    case '7':
                        bByte = 7;
                        break;
                    case '8':
                        bByte = 8;
                        break;
                    case '9':
                        bByte = 9;
                        break;
                    case 'a':
                    case 'A':
                        bByte = 10;
                        break;
                    case 'b':
                    case 'B':
                        bByte = 11;
                        break;
                    case 'c':
                    case 'C':
                        bByte = 12;
                        break;
                    case 'd':
                    case 'D':
                        bByte = 13;
                        break;
                    case 'e':
                    case 'E':
                        bByte = 14;
                        break;
                    case 'f':
                    case 'F':
                        bByte = 15;
                        break;
                    // '>' still falls through to the pair logic below as a zero digit, so a lone
                    // pending digit becomes a byte with low nibble 0.
                    case '>':
                        bDone = true;
                        bByte = 0;
                        break;
                    default:
                        // Whitespace skips the digit toggle, so a pair may be split: "4 A" still
                        // decodes to 0x4A.
                        if (IsWhiteSpace((char)iCurrent))
                            continue;

                        // Returns before m_sDecoded is assigned and records the offending
                        // character for the caller.
                        m_bInvalid = true;
                        m_iLastChar = iCurrent;
                        return;
                }
                // When '>' arrives with no digit pending, it only stores 0 here, so "<4A>" yields
                // exactly one character.
                if(!bSecondDigit)
                {
                    bLast = bByte;
                }
                else
                {
                    // The first digit is the high nibble: "7E" gives 7*16+14 = 126, the character
                    // '~'.
                    sBuilder.Append((char)(bByte + (bLast * 16)));
                }

                bSecondDigit = !bSecondDigit;
            }

            m_sDecoded = sBuilder.ToString();
        }

        private void ParseRegularString(PSInterpreter pInterpreter)
        {
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
            int iCurrent = 0;
            // Starts at 1 for the opening parenthesis the caller already consumed.
            int iOpen = 1;
            bool bSlash = false;

			#region Disable Warning 162
#pragma warning disable 162
			while (true)
			{
				iCurrent = pInterpreter.ExecutionStack.ReadByte();

				// Reaching the end of input before the closing parenthesis counts as an error.
				if (iCurrent == -1)
					throw new Exception(Errors.INVALID_EXCEPTION_TEXT);

				if (bSlash)
				{
					// The character after a backslash is appended as it stands, with no
					// translation of escape letters or octal codes. An escaped parenthesis leaves
					// the nesting count unchanged, and only a '\n' directly after the backslash is
					// dropped as a line continuation.
					bSlash = false;

					if (iCurrent == '\n')
						continue;
				}
				else
				{
					if (iCurrent == '\\')
					{
						bSlash = true;
						continue;
					}
					else if (iCurrent == '(')
					{
						iOpen++;
					}
					else if (iCurrent == ')')
					{
						iOpen--;

						// Balanced inner parentheses stay in the text and only the final one is
						// dropped: "a(b)c)" gives "a(b)c".
						if (iOpen == 0)
							break;
					}
				}

				sBuilder.Append((char)iCurrent);
			}
#pragma warning restore 162
			#endregion

			// The type is recorded only after a successful close; the throw above leaves it unset.
			m_eType = PSStringType.Regular;
            m_sDecoded = sBuilder.ToString();
        }

        public Stream GetStream()
        {
            // Each character is cast to a byte, which keeps only its low 8 bits.
            byte[] bytes = new byte[m_sDecoded.Length];

            for(int i = 0; i < m_sDecoded.Length; i++)
                bytes[i] = (byte)m_sDecoded[i];

            MemoryStream stm = new MemoryStream(bytes);
            stm.Position = 0;
            return stm;
        }

        public override PSObject.ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            pInterpreter.OperandStack.Push(this);
            return base.Execute(pInterpreter, pDirect);
        }

        public override string ToString()
        {
            return m_sDecoded;
        }

        public override PSObject Clone()
        {
            return new PSString(this);
        }

        #endregion

        public override void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
            // Adds one child node labelled with the decoded text.
            var node = pFactory.Create($"String: {m_sDecoded}");
            pTreeNode.AddChild(node);
        }
    }
}
