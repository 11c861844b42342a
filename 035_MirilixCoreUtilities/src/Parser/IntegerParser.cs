using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Integer parser.
	/// </summary>
	public class IntegerParser : SequenceParser
	{ 
		#region Member Properties

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="IntegerParser"/> class.
		/// </summary>
		/// <param name="maxDigits">Max digits.</param>
		public IntegerParser(int maxDigits) : base(
			new List<Parser>
			{
				new OptionalParser(new CharParser('-')), 
				new PositiveIntegerParser(maxDigits, false)
			}, 
			list => (list[0] != null) ? -(int)list[1] : list[1])
		{}

		#endregion

	}
}
