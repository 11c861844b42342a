using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Disjunction parser.
	/// </summary>
	public class DisjunctionParser : Parser
	{
		#region Member Variables

		protected List<Parser> m_listParsers;
		
		protected Func<object, object> m_funcCreate;

		#endregion

		#region Member Properties

		public bool CanContinue { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DisjunctionParser"/> class.
		/// </summary>
		public DisjunctionParser()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="DisjunctionParser"/> class.
		/// </summary>
		/// <param name="listParsers">List parsers.</param>
		/// <param name="funcCreate">Func create.</param>
		public DisjunctionParser(List<Parser> listParsers, Func<object, object> funcCreate = null)
		{
			m_listParsers = listParsers;
			m_funcCreate = funcCreate;
		}

		#endregion
		
		#region Member Functions

		/// <summary>
		/// Tries each alternative in list order and returns the first success, so order sets
		/// priority. CanContinue is true if any tried alternative reported it could continue.
		/// </summary>
		public virtual bool Parse(ParseState toks, out object output) 
		{
			int iPreviousPosition = toks.Position;

			CanContinue = false;

			foreach (Parser parser in m_listParsers)
			{
				object objResult;

				// Each failed alternative is followed by a reset to iPreviousPosition, so every
				// alternative starts from the same position.
				bool bParseSucessfull = parser.Parse(toks, out objResult);

				if (parser.CanContinue)
				{
					CanContinue = true;
				}

				if (bParseSucessfull)
				{
					//Parsing was successful. Lets validate the output just to be safe.
					
					if (!ValidateOutput(objResult))
					{
						// A successful parse whose output fails validation rejects the whole
						// disjunction; later alternatives are not tried.
						toks.Position = iPreviousPosition;
						
						output = null;
						
						return false;
					}

					if (m_funcCreate == null)
					{
						output = objResult;
					}
					else
					{
						// The create function is applied only to the winning alternative's output.
						output = m_funcCreate(objResult);
					}
						
					return true;
				}
				
				
				//Refresh parse state for this attempt
				toks.Position = iPreviousPosition;
			}

			//Return the parser to their original position and return null

			output = null;
			return false;
		}

		public virtual bool ValidateOutput(object output)
		{
			return true;
		}

		#endregion
	}
}
