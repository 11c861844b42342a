using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Kleene star or equivalently zero or more matches parser.
	/// </summary>
	public class KleeneStarParser : Parser
	{
		private Parser m_parser;
		private Func<List<object>, object> m_funcCreate;

		/// <summary>
		/// Initializes a new instance of the <see cref="KleeneStarParser"/> class.
		/// </summary>
		/// <param name="parser">Parser.</param>
		/// <param name="funcCreate">Create function. The pass in list is a list of all of the parsed tokens</param>
		public KleeneStarParser(Parser parser, Func<List<object>, object> funcCreate = null)
		{
			m_parser = parser;

			m_funcCreate = funcCreate;
		}

		public bool CanContinue
		{
			get{ return true; }
		}

		/// <summary>
		/// Always succeeds unless ValidateOutput rejects; zero matches yields an empty list, not a
		/// failure.
		/// </summary>
		public virtual bool Parse(ParseState toks, out object output)
		{

			int iInitialStartPosition = toks.Position;

			List<object> listOutputParsed = new List<object>();

			object parserOutput;
			
			//Try to parse as many chars out as long as the parse is successful
			while (m_parser.Parse(toks, out parserOutput))
			{
				//Add output from the parser to our output list only when the parser successfully parses tokens
				
				listOutputParsed.Add(parserOutput);
			}

			// Only subclasses that override ValidateOutput can make this fail and rewind.
			if (ValidateOutput(listOutputParsed))
			{
				output = (m_funcCreate != null) ? m_funcCreate(listOutputParsed) : listOutputParsed;

				return true;
			}

			//Restore position to where the toks we on when we got into the function
			toks.Position = iInitialStartPosition;

			output = null;

			return false;
		}

		public virtual bool ValidateOutput(List<object> results)
		{
			return true;
		}
	}
}
