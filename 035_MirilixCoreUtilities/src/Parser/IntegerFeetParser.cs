using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Interger feet parser.
	/// </summary>
	public class IntegerFeetParser : SequenceParser
	{
		#region Member Properties

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="IntegerFeetParser"/> class.
		/// </summary>
		public IntegerFeetParser() : base(
			new List<Parser>
		    {
                new IntegerParser(5), 
				new OptionalParser(new CharParser('\'')) 
			},
			list => list[0])
		{}

		#endregion
	}
}
