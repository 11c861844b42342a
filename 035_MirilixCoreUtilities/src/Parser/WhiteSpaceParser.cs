using System;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Parser that ignores white space
	/// </summary>
	public class WhiteSpaceParser : KleeneStarParser
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WhiteSpaceParser"/> class.
		/// </summary>
		public WhiteSpaceParser() 
			: base(new CharParser(char.IsWhiteSpace), list => null)
		{}
	}
}
