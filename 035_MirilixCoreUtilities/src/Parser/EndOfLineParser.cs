namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// End of line parser.
	/// </summary>
	public class EndOfLineParser : Parser
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EndOfLineParser"/> class.
		/// </summary>
		public EndOfLineParser()
		{ }

		#endregion

		public bool CanContinue { get{ return false; } }

		/// <summary>
		/// Succeeds only at end of input and consumes nothing.
		/// </summary>
		public bool Parse(ParseState state, out object output)
		{
			output = null;
			
			return state.IsComplete;
		}
	}
}
