using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Real parser.
	/// </summary>
	public class RealParser : SequenceParser
	{
		#region Member Properties

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RealParser"/> class.
		/// </summary>
		public RealParser(int maxDigits, int maxDecDigits) : 
			base(new List<Parser>
			    {
					new OptionalParser(new CharParser('-')), 
					new PositiveRealParser(maxDigits, maxDecDigits, float.MaxValue)
				}, 
				list => 
				{
					 // The optional minus yields a non-null string when present, so negation
					 // depends only on null.
					 var result = (float)list[1];
	
					 result = (list[0]  != null) ? -result : result;

					return result;
				}
			)
		{
		}

		#endregion
		#region Member Functions
		#endregion
	}
}
