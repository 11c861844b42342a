/*
 * Base type for PostScript values. It holds the access and executable flags each object carries, a
 * default Execute that does nothing, and shared marker instances. It also provides static helpers
 * that classify characters while PostScript text is scanned.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.PostScript.PSTypes
{
    class PSObject
    {
        static int[] ourWhitespace = new int[] { 0, 9, 10, 12, 13, 32 };
        static readonly string ourWhitespaceString;
        static readonly string ourSpecialCharacterString;

        /// <summary>
        /// Builds the whitespace lookup string from the character codes in ourWhitespace; the
        /// static constructor runs before either helper can be called.
        /// </summary>
        static PSObject()
        {
            foreach (int whitespaceValue in ourWhitespace)
                ourWhitespaceString += (char)whitespaceValue;

            // PostScript delimiter characters, which end a token just as whitespace does.
            ourSpecialCharacterString = "()<>[]{}/%";
        }

        static internal bool IsWhitespaceCharacter(char pDataChar)
        {
            return ourWhitespaceString.IndexOf(pDataChar) > -1;
        }

        static internal bool IsSpecialCharacter(char pDataChar)
        {
            return ourSpecialCharacterString.IndexOf(pDataChar) > -1;
        }

        /// <summary>
        /// Marker objects told apart by reference, since PSObject does not override Equals.
        /// </summary>
        internal static PSObject Mark = new PSObject();
        internal static PSObject LBrace = new PSObject();
        internal static PSObject RBrace = new PSObject();
        internal static PSObject LSquareBracket = new PSObject();
        internal static PSObject RSquareBracket = new PSObject();
        internal static PSObject Null = new PSObject();

        internal static int RecursionDepth = 0;

        internal PSObject()
        {
        }

        protected bool m_bExecutable;
        protected bool m_bReadOnly;
        protected bool m_bExecuteOnly;
        protected bool m_bNoAccess;

        public bool Executable
        {
            get { return m_bExecutable; }
            set { m_bExecutable = true; }
        }

        /// <summary>
        /// Once set to true, ReadOnly cannot be cleared.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_bReadOnly; }
            set
            {
                if (m_bReadOnly)
                    return;

                m_bReadOnly = value;
            }
        }

        public bool ExecuteOnly
        {
            get { return m_bExecuteOnly; }
            set { m_bExecuteOnly = value; }
        }

        public bool NoAccess
        {
            get { return m_bNoAccess; }
            set { m_bNoAccess = value; }
        }

        /// <summary>
        /// Subclasses that do something when executed override this; plain objects return None.
        /// </summary>
        public virtual ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            return ExecuteReturnEnum.None;
        }

        /// <summary>
        /// Shallow copy: flags are copied, while referenced objects are shared with the original.
        /// </summary>
        public virtual PSObject Clone()
        {
            return this.MemberwiseClone() as PSObject;
        }

        public virtual void AddTreeNodes(TreeNode pTreeNode)
        {
        }

        public enum ExecuteReturnEnum
        {
            None,
            Exit,
            Stop
        }
    }
}
