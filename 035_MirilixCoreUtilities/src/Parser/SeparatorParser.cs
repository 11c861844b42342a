using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Separator parser - either whitespace or dash
	/// </summary>
	public class SeparatorParser : DisjunctionParser
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SeparatorParser"/> class.
		/// </summary>
		public SeparatorParser()
			: base(new List<Parser>{new CharParser(' '), new CharParser('-')})
		{ }

		#endregion
	}
}
