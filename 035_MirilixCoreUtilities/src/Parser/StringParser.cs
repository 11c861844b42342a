using System;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// String parser.
	/// </summary>
	public class StringParser : Parser
	{
		#region Member Variables

		private string m_str;
		#endregion

		#region Member Properties
		public bool CanContinue {
			get;
			set;
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref = "StringParser"/> class.
		/// </summary>
		/// <param name = "str">String to parse out of the tokens</param>
		public StringParser(string str)
		{
			this.m_str = str;
		}
		#endregion

		#region Member Functions
		/// <summary>
		/// Matches the whole string or nothing; a partial match rewinds to the start.
		/// </summary>
		public virtual bool Parse(ParseState toks, out object output)
		{
			int previous_position = toks.Position;
			int index = 0;
			var parsed_str = string.Empty;

			CanContinue = false;

			while(!toks.IsComplete && index < m_str.Length && toks.Token == m_str[index])
			{
				index++;
				parsed_str += toks.Token.ToString();
				toks.IncrementPosition();
			}

			// CanContinue is set when input ran out, even on a mismatch, so a truncated prefix
			// like "ab" for "abc" reads as possibly incomplete.
			if(toks.IsComplete)
			{
				CanContinue = true;
			}

			if(parsed_str == m_str)
			{
				output = parsed_str;
				return true;
			}

			toks.Position = previous_position;
			output = null;
			return false;
		}
		#endregion
	}
}
