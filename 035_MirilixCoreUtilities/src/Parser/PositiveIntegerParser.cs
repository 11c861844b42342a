using System;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Positive integer parser.
	/// </summary>
	public class PositiveIntegerParser : Parser
	{
		#region Member Variables

		int m_maxDigits;
		
		bool m_outputString;
		
		int m_maxValue;

		#endregion

		#region Member Properties

		public bool CanContinue
		{
			get{ return false; }
		}

		#endregion

		#region Constrcutor

		/// <summary>
		/// Initializes a new instance of the <see cref="PositiveIntegerParser"/> class.
		/// </summary>
		/// <param name="maxDigits">Max digits</param>
		/// <param name="outputString">If it is true, output string else output int.</param>
		public PositiveIntegerParser(int maxDigits, bool outputString, int maxValue = int.MaxValue)
		{
			m_maxDigits = maxDigits;
			
			m_outputString = outputString;
	
			m_maxValue = maxValue;
		}

		#endregion
		
		#region Member Functions

		public virtual bool Parse(ParseState toks, out object output)
		{
			string strParsed = "";
			
			int iPreviousPosition = toks.Position;
			
			// Digits are consumed greedily, so "123456" with maxDigits 4 fails rather than taking
			// four digits.
			while (!toks.IsComplete && Char.IsDigit(toks.Token))
			{
				strParsed += toks.Token.ToString();
				
				toks.IncrementPosition();
			}
			
			// The bound is strict: with maxValue 100, "100" fails and "99" passes. An empty match
			// fails without converting.
			if ((strParsed.Length > 0) && (strParsed.Length <= m_maxDigits) && Convert.ToInt32(strParsed) < m_maxValue)
			{
				if (m_outputString)
				{
					// String output keeps leading zeros, which matters for decimal digits like
					// "05".
					output = strParsed;
				}
				else
				{
					output = Convert.ToInt32(strParsed);
				}
				
				return true;
			}
			
			toks.Position = iPreviousPosition;
			output = null;
			
			return false;
		}

		#endregion
	}
}
