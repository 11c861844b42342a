/*
 * Base type for PostScript values: it carries the executable and access flags, shared character
 * tests for whitespace and delimiters, and a set of sentinel instances. Sentinels are plain
 * PSObject instances compared by reference, e.g. by PSArray.Parse to spot the closing bracket or
 * the end of input. Subclasses override Execute, Clone and AddTreeNodes; the base Execute does
 * nothing and returns None.
 */
using System;

using Mirilix.Fonts;
using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;

namespace Mirilix.PostScript.PSTypes
{
	public class PSObject
	{
		private static int[] WHITE_SPACE_ARRAY;
		private static readonly string WHITE_SPACE;
        private static readonly string DELIMETER;

        internal static PSObject EOF_OBJ = new PSObject();
        internal static PSObject END_PROCEDURE_DELIMETER = new PSObject();
        internal static PSObject END_ARRAY_DELIMETER = new PSObject();
		internal static PSObject BUILT_IN_COMMAND = new PSObject();
		internal static PSObject MARK = new PSObject();
		internal static PSObject MARK_DICTIONARY = new PSObject();

        internal static int INDENTION = 0;

        /// <summary>
        /// None lets a caller go on; any other value makes PSProcedure stop running its body and
        /// pass the value up.
        /// </summary>
        public enum ExecuteReturnEnum
		{
			None,
			Exit,
			Stop
		}

        protected bool m_bExecutable;
        protected bool m_bReadOnly;
        protected bool m_bExecuteOnly;
        protected bool m_bNoAccess;

		static PSObject()
		{
			// Whitespace is NUL, tab, line feed, form feed, carriage return and space, joined into
			// one string for IndexOf lookups.
			WHITE_SPACE_ARRAY = new int[] { '\0', '\t', '\n', '\f', '\r', ' ' };
			foreach (int iChar in WHITE_SPACE_ARRAY)
			{
				WHITE_SPACE += ((char)iChar).ToString();
			}

            // These characters end a name token, as PSName.ParseLiteralName relies on.
            DELIMETER = "()<>[]{}/%";
		}

        internal static bool IsWhiteSpace(char pChar)
        {
            return (WHITE_SPACE.IndexOf(pChar) > -1);
        }

        internal static bool IsDelimeter(char pChar)
        {
            return (DELIMETER.IndexOf(pChar) > -1);
        }

		internal PSObject()
		{ }

		public bool Executable
		{
			get
			{
				return m_bExecutable;
			}

			set
			{
				m_bExecutable = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return m_bReadOnly;
			}

			set
			{
				// Read-only is one-way: once set true, it can no longer be cleared.
				if (m_bReadOnly == false)
				{
					m_bReadOnly = value;
				}
			}
		}

		public bool ExecuteOnly
		{
			get
			{
				return m_bExecuteOnly;
			}

			set
			{
				m_bExecuteOnly = value;
			}
		}

		public bool NoAccess
		{
			get
			{
				return m_bNoAccess;
			}

			set
			{
				m_bNoAccess = value;
			}
		}

        public virtual ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            return ExecuteReturnEnum.None;
        }

        public virtual PSObject Clone()
        {
            // Only the flags are copied; subclasses override this to copy their own data.
            return new PSObject()
            {
                Executable = Executable,
                ReadOnly = ReadOnly,
                ExecuteOnly = ExecuteOnly,
                NoAccess = NoAccess
            };
        }

        public virtual void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
            // Do nothing here
        }
	}
}
