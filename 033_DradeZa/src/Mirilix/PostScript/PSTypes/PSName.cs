/*
 * Represents a PostScript name: text plus an executable flag. Names compare, hash and order by
 * text alone, ignoring the flag. Executing an executable name hands it to the execution stack's
 * ExecuteKey, while a literal name pushes itself. The parsing constructor reads a slash-name's
 * characters from the interpreter and hands a stand-alone delimiter back through SetObjValue.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.PostScript.PSTypes
{
	internal class PSName : PSObject, IComparable
	{
        private string m_sName;

        /// <summary>
        /// Null-aware text comparison: two nulls are equal, one null is not, and a literal abc
        /// equals an executable abc because the flag is ignored.
        /// </summary>
        public static bool operator==(PSName x, PSName y)
        {
            if ((object)x == null)
            {
                if ((object)y == null)
                    return true;
                return false;
            }

            if ((object)y == null)
                return false;

            return x.m_sName == y.m_sName;
        }

        public static bool operator!=(PSName x, PSName y)
        {

            if ((object)x == null)
            {
                if ((object)y == null)
                    return false;
                return true;
            }

            if ((object)y == null)
                return true;

            return x.m_sName != y.m_sName;
        }

		/// <summary>
		/// Only literal names can be parsed here; asking for an executable one throws
		/// NotImplementedException.
		/// </summary>
		internal PSName(PSInterpreter pInterpreter, bool pExecutable)
		{
			m_bExecutable = pExecutable;
			if (m_bExecutable)
			{
				// m_Parse executable strings { () () () { [ ( ) ] } }
				throw new NotImplementedException("Not literal string unimplemented");
			}
			else
			{
				m_Parse(pInterpreter);
			}
		}

        /// <summary>
        /// Names built from text default to executable, which is how ParseObject returns bare
        /// words.
        /// </summary>
        internal PSName(string pName)
        {
            m_bExecutable = true;
            m_sName = pName;
        }

        internal PSName(string pName, bool pExecutable)
        {
            m_bExecutable = pExecutable;
            m_sName = pName;
        }

		private PSName(PSName pName)
		{
			m_bExecutable = pName.m_bExecutable;
			m_sName = pName.m_sName;
		}

		private void m_Parse(PSInterpreter oInterpreter)
		{
			StringBuilder oSB = new StringBuilder();
			int n = -1;
			while(true)
			{
				n = oInterpreter.ExecutionStack.ReadByte();
				// An ordinary delimiter ends the name and is consumed. End of stream also ends it,
				// so a slash at the very end gives an empty name.
				if (n == -1 || PSObject.IsDelimeter((char)n))
					break;

				if (PSObject.IsStandAloneDelimeter((char)n))
				{
					// A stand-alone delimiter also ends the name, but it is handed back so
					// ParseObject still sees it as the start of the next object.
					oInterpreter.SetObjValue(n);
					break;
				}
				else
					oSB.Append((char)n);
			}
			m_sName = oSB.ToString();
		}

		public string Name { get { return m_sName; } }

		public int Length { get { return m_sName.Length; } }

        public override string ToString()
        {
            return m_sName;
        }
        public override bool Equals(object obj)
        {
            if (!(obj is PSName))
                return false;
            return (this == (PSName)obj);
        }
        public override int GetHashCode()
        {
            // The hash is by text, matching Equals, so equal names hash alike.
            return m_sName == null ? 0 : m_sName.GetHashCode();
        }
		public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
		{
			if (m_bExecutable)
				return pInterpreter.ExecutionStack.ExecuteKey(pInterpreter, this);
			else
			{
				pInterpreter.OperandStack.Push(this); 
				return base.Execute(pInterpreter, pDirect);
			}
		}

		public override PSObject Clone()
		{
			return new PSName(this);
		}

		/// <summary>
		/// Adds it self along with the classes contained in the object to the tree node for debugging
		/// </summary>
		/// <param name="pTreeNode"></param>
		public override void AddTreeNodes(TreeNode pTreeNode)
		{
			TreeNode node = new TreeNode("Name: " + m_sName);
			pTreeNode.Nodes.Add(node);
		}

		// IComparable
		public int CompareTo(object obj) 
		{
			// Anything that is not a PSName, including null, gives -1; otherwise the order follows
			// string.CompareTo, which is culture-sensitive.
			PSName that = obj as PSName;
            if (that == null)
                return -1;
            else
                return this.m_sName.CompareTo(that.m_sName);
		}
	}
}
