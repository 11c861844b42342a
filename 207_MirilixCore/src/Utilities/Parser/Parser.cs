/*
 * Parse reports success and sets output from a ParseState; CanContinue tells whether more parsing
 * may follow.
 */
using System;

namespace Mirilix.Core.Utilities.Parser
{
	public interface Parser
	{
		bool Parse(ParseState state, out Object output);
		bool CanContinue { get; }
	}
}
