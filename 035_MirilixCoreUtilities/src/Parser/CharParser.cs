using System;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Char parser.
	/// </summary>
	public class CharParser : Parser
	{
		#region Member Variables
		
		protected char m_char;

		Func<char, bool> m_funcPredicate;

		#endregion

		#region Member Properties

		public bool CanContinue
		{
			get{ return false; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CharParser"/> class.
		/// </summary>
		/// <param name="ch">Character to match.</param>
		public CharParser(char ch = '\0')
		{
			m_char = ch;

			m_funcPredicate = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CharParser"/> class.
		/// This contructor provides a more general method for matching a char, e.g. parse all digits
		/// </summary>
		/// <param name="predicate">Predicate.</param>
		public CharParser(Func<char, bool> predicate)
		{
			m_char = '\0';

			m_funcPredicate = predicate;
		}

		#endregion

		#region Member Functions
	
		/// <summary>
		/// A predicate, when given, replaces the single-char match entirely.
		/// </summary>
		bool IsAcceptableChar(char character)
		{
			if (m_funcPredicate != null)
			{
				return m_funcPredicate(character);
			}

			return (character == m_char);
		}
		
		/// <summary>
		/// Consumes exactly one char on success; on failure it does not move, so no rewind is
		/// needed.
		/// </summary>
		public bool Parse(ParseState toks, out object output)
		{
			if (!toks.IsComplete && IsAcceptableChar(toks.Token))
			{
				output = Char.ToString(toks.Token);

				toks.IncrementPosition();
			
				return true;
			}

			output = null;
			return false;
		}

		#endregion
	}
}
