/*
 * Parses a fraction such as "3/4", "3/" or "3" into a KeyValuePair of numerator and denominator,
 * each of at most two digits. The three sequences are tried in order and the first match wins, so
 * "3/4" yields (3,4), while "3/" and a bare "3" both yield (3,1).
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
	/// <summary>
	/// Fraction parser.
	/// </summary>
	public class FractionParser : DisjunctionParser
	{ 
		#region Member Variables

		#endregion

		#region Member Properties

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FractionParser"/> class.
		/// </summary>
		public FractionParser() : base(
			new List<Parser>
			{
				new SequenceParser(new List<Parser>
				                   {
				   				    new PositiveIntegerParser(2, false), 
								    new CharParser('/'), 
								    new PositiveIntegerParser(2, false)
								   },
								    list => new KeyValuePair<int, int>((int)list[0], (int) list[2])),
				new SequenceParser(new List<Parser>
				                   {
				   				    new PositiveIntegerParser(2, false), 
								    new CharParser('/')
								   },
								    list => new KeyValuePair<int, int>((int)list[0], 1)),
				new SequenceParser(new List<Parser>
				                   {
				   				    new PositiveIntegerParser(2, false)
								   },
								    list => new KeyValuePair<int, int>((int)list[0], 1))
			},
			result => (result is KeyValuePair<int,int>) ? result : null)
		{ }

		#endregion
		
		#region Member Functions

		/// <summary>
		/// DisjunctionParser calls this only for the first alternative that parses, and a false
		/// result fails the whole parse without trying later alternatives, so "3/0" is rejected
		/// rather than being read as "3/".
		/// </summary>
		public override bool ValidateOutput(object output)
		{
			if (output is KeyValuePair<int,int>)
			{
				var frac = (KeyValuePair<int,int>)output;
				
				if (frac.Value == 0)
					return false;

				if (frac.Key == 0)
					return false;
			}
		
			return true;
		}

		#endregion
	
	}
}
