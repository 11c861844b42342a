/*
 * Reads a fraction written as digits, digits and a slash, or digits, a slash and digits, and
 * produces a KeyValuePair of numerator and denominator. Each digit run is limited to two digits
 * and there is no sign. "10/64" gives (10, 64), while "5/" and "5" both give (5, 1).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mirilix.Core.Utilities.Parser
{
    public class FractionParser : DisjunctionParser
    {
        public FractionParser() 
            : base(new List<Parser>
                   {
                        // Matches forms of "10/64", "5", "5/", with a numerator from 1 to 99 and a denominator from 1 to 99
                        new SequenceParser(new List<Parser>
                        {
                            new PositiveIntegerParser(2,false),
                            new CharParser('/'),
                            new PositiveIntegerParser(2,false),
                        },list => new KeyValuePair<int,int>((int)list[0],(int)list[2])),
                    
                        new SequenceParser(new List<Parser>
                        {
                             new PositiveIntegerParser(2,false),
                             new CharParser('/'),
                         },list => new KeyValuePair<int,int>((int)list[0],(int)1)),

                        new SequenceParser(new List<Parser>
                        {
                             new PositiveIntegerParser(2,false)
                         },list => new KeyValuePair<int,int>((int)list[0],(int)1))
                   },result =>
                   {
                       // The builder passes a pair through and turns any other output into null;
                       // the assert only fires in debug builds.
                       Debug.Assert(result is KeyValuePair<int, int> || result == null);

                       if (result is KeyValuePair<int, int>)
                       {
                           return result;
                       }

                       return null;
                   })
        {}

        /// <summary>
        /// Rejects "3/0" and "0/4". Output that is not a pair, such as null, is accepted.
        /// </summary>
        public override bool ValidateOutput(Object output)
        {
            if(output is KeyValuePair<int, int>)
            {
                var fraction = (KeyValuePair<int, int>)output;

                if(fraction.Value == 0) // No dividing by zero!
                {
                    return false;
                }

                if (fraction.Key == 0) // key should always be greater than zero because we're not supporting "-"
                {
                    return false;
                }
            }

            return true;
        }
    }
}
