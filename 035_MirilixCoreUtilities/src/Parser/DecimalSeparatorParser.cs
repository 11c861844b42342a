using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Parser to parse decimal separator corresponding to the NumberUtil
	/// </summary>
	public class DecimalSeparatorParser : CharParser
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DecimalSeparatorParser"/> class.
		/// </summary>
		public DecimalSeparatorParser() : base()
		{
			// Matches the separator from NumberUtil instead of a fixed '.', so input follows that
			// setting.
			m_char = NumberUtil.DecimalSeparator;
		}
	}
}
