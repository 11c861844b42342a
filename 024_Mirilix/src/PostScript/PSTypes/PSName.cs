/*
 * Represents a PostScript name, either built from text or read character by character from the
 * interpreter's input. Equality, hashing and ordering use only the name text, so an executable
 * name and a literal name with the same text compare equal. Executing a literal name pushes it
 * onto the operand stack. An executable name is instead looked up and run through the dictionary
 * stack.
 */
using Mirilix.PostScript.Dictionaries;
using System;
using System.Text;

using Mirilix.PostScript;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
    public class PSName : PSObject, IComparable
    {
		private string m_sName;

		public static bool operator==(PSName x, PSName y)
		{
			if (ReferenceEquals(x, null))
			{
				if (ReferenceEquals(y, null))
				{
					return true;
				}

				return false;
			}

			if (ReferenceEquals(y, null))
			{
				return false;
			}

			// When both are non-null this is an ordinal comparison of the texts; the executable
			// flag is ignored.
			return x.m_sName == y.m_sName;
		}

		public static bool operator!=(PSName x, PSName y)
		{
            if (ReferenceEquals(x, null))
            {
                if (ReferenceEquals(y, null))
                {
                    return false;
                }

                return true;
            }

            if (ReferenceEquals(y, null))
            {
                return true;
            }

            return x.m_sName != y.m_sName;
		}

		internal PSName(PSInterpreter pInterpreter, bool pExecutable)
		{
			m_bExecutable = pExecutable;

			if (m_bExecutable == true)
			{
				// Only literal names can be read from input; asking for an executable one throws.
				throw new NotImplementedException("Not literal string unimplemented");
			}
			else
			{
                ParseLiteralName(pInterpreter);
			}
		}

		public PSName(string pName)
		{
			// A name made from text alone defaults to executable.
			m_bExecutable = true;
			m_sName = pName;
		}

		public PSName(string pName, bool pExecutable)
		{
			m_bExecutable = pExecutable;
			m_sName = pName;
		}

		private PSName(PSName pName)
		{
			m_bExecutable = pName.m_bExecutable;
			m_sName = pName.m_sName;
		}

		public string Name
		{
			get
			{
				return m_sName;
			}
		}

        public int Length
        {
            get
            {
                return m_sName.Length;
            }
        }

        private void ParseLiteralName(PSInterpreter pInterpreter)
        {
            StringBuilder oVal = new StringBuilder();

            int iChar = 0;

            while (true)
            {
                // Reads until end of input (-1), whitespace or a delimiter. Whitespace is
                // consumed, but a delimiter goes to SetLastChar instead of being dropped, e.g.
                // reading "abc/def" yields "abc" and passes '/' on.
                iChar = pInterpreter.ExecutionStack.ReadByte();

                if (iChar == -1)
                {
                    break;
                }

                if (IsWhiteSpace((char)iChar) == true)
                {
                    break;
                }

                if (IsDelimeter((char)iChar) == true)
                {
                    pInterpreter.SetLastChar(iChar);
                    break;
                }

                oVal.Append((char)iChar);
            }

            m_sName = oVal.ToString();
        }

		public override string ToString()
		{
			return m_sName;
		}

		public override bool Equals(object obj)
		{
			if (obj is PSName == false)
			{
				return false;
			}

			return this == (PSName)obj;
		}

		public override int GetHashCode()
		{
			return m_sName.GetHashCode();
		}

        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            if (m_bExecutable == true)
            {
                return pInterpreter.DictionaryStack.ExecuteKey(pInterpreter, this);
            }

            pInterpreter.OperandStack.Push(this);

            return base.Execute(pInterpreter, pDirect);
        }

        public override PSObject Clone()
        {
            return new PSName(this);
        }

        public override void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
            ITreeNode oTreeNode = pFactory.Create("Name: " + m_sName);
            pTreeNode.AddChild(oTreeNode);
        }

        /// <summary>
        /// Any non-name object gives -1; names compare their text with String.CompareTo, which is
        /// culture-sensitive.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is PSName == false)
            {
                return -1;
            }

            return m_sName.CompareTo((obj as PSName).m_sName);
        }
    }
}
