/*
 * Reads an unsigned decimal number as a float: an optional integer part, then a separator followed
 * by decimal digits, a lone separator, or nothing. The parts are kept as strings and joined before
 * conversion.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Positive real parser.
	/// </summary>
	public class PositiveRealParser : SequenceParser
	{
		#region Member Variables
		
		float m_maxValue;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PositiveRealParser"/> class.
		/// </summary>
		/// <param name="maxDigits">Max digits.</param>
		public PositiveRealParser(int maxDigits, int maxDecDigits, float maxValue = float.MaxValue) :
			base (new List<Parser>
			      {
					new OptionalParser(new PositiveIntegerParser(maxDigits, true)), 
					new DisjunctionParser
					(
						new List<Parser>
						{
							new SequenceParser (new List<Parser>
							                    {
													new DecimalSeparatorParser(),
													new PositiveIntegerParser(maxDecDigits, true) 
												},
											   list => list[0] + (string)list[1]) , 
							new CharParser(NumberUtil.DecimalSeparator), 
							new NullParser()
						}
					)}, 
				list => CreateReal(list))
			{
				m_maxValue = maxValue;
			}
	
		#endregion
		
		#region Member Functions

		static object CreateReal(List<object> list)
		{
			// A missing integer part becomes "0", so ".5" is converted as "0.5", and for "3" the
			// null from NullParser appends nothing.
			var str = list[0] != null ? (string)list[0] : "0";
				        
			return Convert.ToSingle((list.Count == 1) ? str : str + (string)list[1]);
		}
	
		
		/// <summary>
		/// Input with no digits on either side, such as "" or ".", fails here; otherwise the value
		/// must be strictly below m_maxValue.
		/// </summary>
		public override bool ValidateOutput(List<object> results)
		{
			// at least one part must have been read
			if (results[0] == null && (results.Count == 1 || results[1] == null))
				return false;
			return ((float)CreateReal(results)) < m_maxValue;
		}

		#endregion
	}
}
