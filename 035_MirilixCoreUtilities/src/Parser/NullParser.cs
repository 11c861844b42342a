namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Null parser. Used as a placeholder for optional parser, DisjunctionParser, e.g. the unit parser.
	/// </summary>
	public class NullParser : Parser
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NullParser"/> class.
		/// </summary>
		public NullParser()
		{ }

		#endregion

		public bool CanContinue { get{ return false; } }
		
		public bool Parse(ParseState toks, out object result)
		{
			// Consumes nothing and always succeeds, so as the last alternative it makes a
			// disjunction optional.
			result = null;
			return true;
		}
	}
}
