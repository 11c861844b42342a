using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// A parser that can return and up to one match
	/// </summary>
	public class OptionalParser : DisjunctionParser
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OptionalParser"/> class.
		/// </summary>
		/// <param name="parser">
		/// The optional parser.
		/// </param>
		public OptionalParser(Parser parser)
			: base(new List<Parser>{parser, new NullParser()})
		{ }
	}
}
